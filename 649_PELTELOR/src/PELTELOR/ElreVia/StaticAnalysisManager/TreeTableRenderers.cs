using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	/// <summary>
	/// Draws a SeveralCheckedStates cell as a check box (declared by no part; written from its callers in the
	/// rule and metrics settings): ticked for Checked and the two blue states, bold blue drawn pressed.
	/// </summary>
	public class SeveralCheckedStatesTreeTableViewRenderer : SmallImageBasedTreeTableViewRenderer
	{
		private static readonly SeveralCheckedStatesTreeTableViewRenderer s_checkBox = new SeveralCheckedStatesTreeTableViewRenderer();

		public static ITreeTableViewRenderer CheckBox
		{
			get { return s_checkBox; }
		}

		protected override Image GetImageByValue(object value)
		{
			SeveralCheckedStates state = (SeveralCheckedStates)value;
			CheckBoxState boxState = state == SeveralCheckedStates.Unchecked ? CheckBoxState.UncheckedNormal
				: state == SeveralCheckedStates.CheckedBoldBlue ? CheckBoxState.CheckedPressed : CheckBoxState.CheckedNormal;
			Bitmap image = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(image))
				CheckBoxRenderer.DrawCheckBox(g, new Point(1, 1), boxState);
			return image;
		}

		protected override bool IsValidValue(object value)
		{
			return value is SeveralCheckedStates;
		}
	}

	/// <summary>
	/// Draws a metric's value as text, in red where the value lies outside the metric's limits (declared by no
	/// part; written from the metrics table that creates it with its model).
	/// </summary>
	public class ColoredLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		private readonly MetricsModel _model;

		public ColoredLabelTreeTableViewRenderer(MetricsModel model)
			: base(false)
		{
			_model = model;
		}

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			MetricsResultNode resultNode = _model.GetModelNode(node);
			if (resultNode != null && !resultNode.CheckLimits(nColumnIndex))
				return Brushes.Red;
			return base.GetForeColorBrush(node, nColumnIndex);
		}
	}
}
