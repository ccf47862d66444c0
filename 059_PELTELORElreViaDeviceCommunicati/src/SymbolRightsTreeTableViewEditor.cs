/*
 * Toggles a symbol-rights cell in a tree table without showing a visible editor. BeginEdit returns
 * a zero-size text box whose Tag holds the cell's current value and reports the edit as already
 * complete. AcceptEdit then reads that Tag and returns the next state. One shared instance is
 * exposed as Singleton.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.ModuleUtilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class SymbolRightsTreeTableViewEditor : ITreeTableViewEditor
    {
        public static readonly ITreeTableViewEditor Singleton = new SymbolRightsTreeTableViewEditor();

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TextBox edit = new TextBox();
            edit.Bounds = Rectangle.Empty;
            edit.Tag = node.CellValues[nColumnIndex];

            bEditComplete = true;
            return edit;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control.Tag is State)
            { 
                // Granted becomes Denied, and Denied, both implicit states and Cleared become
                // Granted, so repeated edits flip between Granted and Denied. Any other State
                // gives Unknown, and a Tag that is not a State gives null.
                switch ((State)control.Tag)
                {
                    case State.Granted:
                        return State.Denied;
                    case State.Denied:
                        return State.Granted;
                    case State.GrantedImplicitly:
                    case State.DeniedImplicitly:
                    case State.Cleared:
                        return State.Granted;
                    default:
                        return State.Unknown;		
                }
            }
            return null;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
