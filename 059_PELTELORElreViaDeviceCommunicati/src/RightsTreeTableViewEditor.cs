/*
 * Cell editor for the permission columns that opens no visible editing control. BeginEdit returns
 * a zero-sized text box carrying the cell's current value in its Tag and reports the edit complete
 * at once. AcceptEdit then turns that value into the next state of a fixed cycle, so each edit
 * steps the cell forward by one state.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor.Resources;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region Class RightsTreeTableViewEditor
	/// <summary>
	/// Provides an editor for the RightsTreeTableModel.
	/// </summary>
	internal class RightsTreeTableViewEditor:ITreeTableViewEditor
	{
		#region Public Data
		public static readonly ITreeTableViewEditor Singleton = new RightsTreeTableViewEditor();
		#endregion

		#region ITreeTableViewEditor Implementation
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			TextBox cb = new TextBox();
			cb.Bounds = System.Drawing.Rectangle.Empty;
			cb.Tag = node.CellValues[nColumnIndex];
			// Marking the edit complete immediately lets the view accept without waiting for input
			// into the hidden box.
			bEditComplete = true;
			return cb;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			if(control.Tag is State)
			{
                // Cycle: Granted becomes Denied, Denied becomes Cleared, and Cleared or either
                // implicit state becomes Granted; any other State becomes Unknown, and a non-State
                // tag yields null.
                switch ((State)control.Tag)
                {
                    case State.Granted: return State.Denied;
                    case State.Denied: return State.Cleared;
                    case State.Cleared:
                    case State.DeniedImplicitly:
                    case State.GrantedImplicitly:
                        return State.Granted;
                    default: return State.Unknown;
                }
			}
			return null;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
		#endregion
	}
	#endregion
}
