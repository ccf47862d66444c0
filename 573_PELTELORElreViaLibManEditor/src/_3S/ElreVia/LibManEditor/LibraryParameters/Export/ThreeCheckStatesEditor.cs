/*
 * Cell editor that toggles a three-state check value on a single click with no visible control.
 * BeginEdit returns a text box with empty bounds, puts the cell's current value in its Tag and
 * marks the edit done, and AcceptEdit turns that value into the next one.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export {
	
	internal class ThreeCheckStatesEditor : ITreeTableViewEditor {

		internal static readonly ThreeCheckStatesEditor Checkbox = new ThreeCheckStatesEditor();

		public object AcceptEdit(TreeTableViewNode node, Control control) {
			object tag = control == null ? null : control.Tag;
			
			// Example: a CheckedLightGrayed cell becomes Unchecked, and a second click makes it
			// Checked. CheckedLightGrayed is never produced here, and a tag that is not the enum
			// gives null.
			if (tag is EThreeCheckedStates) {
				EThreeCheckedStates eCheckedState = (EThreeCheckedStates) tag;
				
				if (eCheckedState == EThreeCheckedStates.Checked || eCheckedState ==
				    EThreeCheckedStates.CheckedLightGrayed) {
					return EThreeCheckedStates.Unchecked;
				} else if (eCheckedState == EThreeCheckedStates.Unchecked) {
					return EThreeCheckedStates.Checked;
				}
			}
			
			return null;
		}

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, 
								 ref bool bEditComplete) {
			TextBox control = new TextBox();
			control.Bounds = System.Drawing.Rectangle.Empty;
			control.Tag = node.CellValues[nColumnIndex];
			bEditComplete = true;

			return control;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) {
			return true;
		}
	}
}
