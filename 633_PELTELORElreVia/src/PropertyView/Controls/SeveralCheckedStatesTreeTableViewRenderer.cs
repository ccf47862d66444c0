/*
 * Renders a SeveralCheckedStates value as one of nine bitmaps. The bitmaps are loaded once from
 * resources in TreeTableView's assembly and shared by all instances. IsValidValue accepts only
 * values of that enum type, and GetImageByValue maps each supported member to its bitmap. The
 * preferred width is taken from the checked bitmap, which assumes every state image has the same
 * width. CheckBox exposes one shared instance.
 */
using System.Drawing;

using PELTELOR.ElreVia.UtilitiesContrib;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{

	public class SeveralCheckedStatesTreeTableViewRenderer : SmallImageBasedTreeTableViewRenderer
	{
		#region Methods (3)

		// Public Methods (1) 

		public override int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// The width comes from the checked image alone, whatever the cell's value.
			return s_checkedImage.Width;
		}

		// Protected Methods (2) 

		protected override Image GetImageByValue(object value)
		{
			// Unboxing throws InvalidCastException for a value of any other type. An enum value
			// without a case here ends in InvalidOperationException.
			switch ((SeveralCheckedStates)value)
			{
				case SeveralCheckedStates.Unchecked:
					return s_uncheckedImage;
				case SeveralCheckedStates.UncheckedGrayed:
					return s_uncheckedGrayedImage;
				case SeveralCheckedStates.Checked:
					return s_checkedImage;
				case SeveralCheckedStates.CheckedGrayed:
					return s_checkedGrayedImage;
				case SeveralCheckedStates.CheckedLightGrayed:
					return s_checkedLightGrayedImage;
				case SeveralCheckedStates.CheckedRed:
					return s_checkedRedImage;
        case SeveralCheckedStates.CheckedYellow:
          return s_checkedYellowImage;
        case SeveralCheckedStates.Crossed:
          return s_crossedImage;
        case SeveralCheckedStates.CrossedGrayed:
          return s_crossedGrayedImage;
				default:
					throw new System.InvalidOperationException("Unsupported Checked State");
			}
		}

		protected override bool IsValidValue(object value)
		{
			return value is SeveralCheckedStates;
		}


		#endregion Methods

		#region Fields (10)

		/// <summary>
		/// The static images are loaded during type initialization and reused by every instance and
		/// every draw.
		/// </summary>
		private static readonly Image s_checkedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.PropertyView.Checked.bmp", Point.Empty);
		private static readonly Image s_checkedRedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.PropertyView.CheckedRed.bmp", Point.Empty);
    private static readonly Image s_checkedYellowImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.PropertyView.CheckedYellow.bmp", Point.Empty);
    private static readonly Image s_checkedGrayedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.PropertyView.CheckedGrayed.bmp", Point.Empty);
    private static readonly Image s_checkedLightGrayedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.PropertyView.CheckedLightGrayed.bmp", Point.Empty);
    private static readonly Image s_uncheckedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.PropertyView.Unchecked.bmp", Point.Empty);
    private static readonly Image s_uncheckedGrayedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.PropertyView.UncheckedGrayed.bmp", Point.Empty);
    private static readonly Image s_crossedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.PropertyView.Crossed.bmp", Point.Empty);
    private static readonly Image s_crossedGrayedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.PropertyView.CrossedGrayed.bmp", Point.Empty);
    /// <summary>
    /// The shared renderer returned by CheckBox.
    /// </summary>
    private static readonly ITreeTableViewRenderer s_checkBox = new SeveralCheckedStatesTreeTableViewRenderer();

		#endregion Fields




    public static ITreeTableViewRenderer CheckBox { get { return s_checkBox; } }
	}
}
