// Members of the IEC text editor's own classes that their callers name and no part holds: written from those
// callers (the editor's double-click subscription and the diff viewer's token markers and painters).
using System.Windows.Forms;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public partial class IECTextEditor
    {
        /// <summary>
        /// A double click on an inline watch box lets the user prepare a new value for its variable through
        /// the change/force value service; the value the service returns becomes the variable's prepared value.
        /// </summary>
        private void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            WatchBox wb = GetWatchBox(e.X, e.Y);
            IChangeForceValueService cfs = wb != null ? APEnvironment.TryCreateChangeForceValueService() : null;
            if (cfs == null || wb.OnlineVarRef == null)
            {
                return;
            }
            object oPreparedValue = wb.OnlineVarRef.PreparedValue;
            string stExpression = wb.OnlineVarRef.Expression != null ? wb.OnlineVarRef.Expression.ToString() : string.Empty;
            if (ChangeForceValueServiceInvoke(cfs, stExpression, wb.VarRef.WatchExpression.Type, wb.GetValueString(), ref oPreparedValue, wb.OnlineVarRef.Forced, _onlineState.OnlineApplication))
            {
                wb.OnlineVarRef.PreparedValue = oPreparedValue;
            }
        }
    }

    public partial class IECEmbeddedDiffViewer
    {
        /// <summary>The state of a virtual line of the two-way diff, as its panes colour it.</summary>
        private void TextDiffCallback(int nVirtualLine, out DiffState diffState, out AcceptState acceptState)
        {
            GetLineState(_textDiff, nVirtualLine, out diffState, out acceptState);
        }

        /// <summary>The state of a virtual line of the merge diff, as the merge pane colours it.</summary>
        private void MergeTextDiffCallback(int nVirtualLine, out DiffState diffState, out AcceptState acceptState)
        {
            GetLineState(_mergeDiff, nVirtualLine, out diffState, out acceptState);
        }

        /// <summary>No difference and nothing accepted before a diff is calculated.</summary>
        private static void GetLineState(TextDiff textDiff, int nVirtualLine, out DiffState diffState, out AcceptState acceptState)
        {
            diffState = textDiff != null ? textDiff.GetDiffState(nVirtualLine) : DiffState.NoDiff;
            acceptState = textDiff != null ? textDiff.GetAcceptState(nVirtualLine) : AcceptState.NotAccepted;
        }
    }
}
