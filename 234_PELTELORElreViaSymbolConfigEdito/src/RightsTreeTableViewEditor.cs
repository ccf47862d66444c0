/*
 * Click-to-cycle editor for rights states. BeginEdit returns an invisible, zero-sized text box
 * that carries the current cell value in its Tag and reports the edit as already complete.
 * AcceptEdit then maps that value to the next state.
 */
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	class RightsTreeTableViewEditor : ITreeTableViewEditor
	{
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			TextBox textbox = new TextBox();
            textbox.Bounds = Rectangle.Empty;
			textbox.Tag = node.CellValues[nColumnIndex];
			bEditComplete = true;
			return textbox;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// Granted, Denied and Cleared rotate in that order, implicit states become Granted,
			// and any other state becomes Unknown. A tag that is not a State yields null.
			if ( control.Tag is State )
			{
				switch ( (State)control.Tag )
				{
					case State.Unknown:
						return State.Unknown;
					case State.Granted:
						return State.Denied;
					case State.Denied:
						return State.Cleared;
					case State.Cleared:
						return State.Granted;
					case State.Indeterminate:
						return State.Unknown;
					case State.GrantedImplicitly:
					case State.DeniedImplicitly:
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

        public static readonly ITreeTableViewEditor Singleton = new RightsTreeTableViewEditor();
	}
}
