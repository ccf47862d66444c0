/*
 * Draws a three-state check value as one of three check images, with the preferred width taken
 * from the checked image. Values that are not the enum, or are unknown enum values, are drawn as
 * unchecked, while IsValidValue accepts only the enum type.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export {
	public class ThreeCheckedStatesTreeTableViewRenderer : SmallImageBasedTreeTableViewRenderer {
		
		private static readonly Image s_checkedImage = Icons.Checked;
		private static readonly Image s_checkedLightGrayedImage = Icons.CheckedLightGrayed;
		private static readonly Image s_uncheckedImage = Icons.Unchecked;
		
		internal static readonly ITreeTableViewRenderer CheckBox =
			new ThreeCheckedStatesTreeTableViewRenderer();

		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g) {
			return s_checkedImage.Width;
		}
		
		protected override Image GetImageByValue(object value) {
			if (value is EThreeCheckedStates) {
				var eValue = (EThreeCheckedStates) value;
				switch (eValue) {
					case EThreeCheckedStates.Unchecked:
						return s_uncheckedImage;
					case EThreeCheckedStates.Checked:
						return s_checkedImage;
					case EThreeCheckedStates.CheckedLightGrayed:
						return s_checkedLightGrayedImage;
					default:
						return s_uncheckedImage;
				}
			} else {
				return s_uncheckedImage;
			}
		}

		protected override bool IsValidValue(object value) {
			return value is EThreeCheckedStates;
		}

	}
}
