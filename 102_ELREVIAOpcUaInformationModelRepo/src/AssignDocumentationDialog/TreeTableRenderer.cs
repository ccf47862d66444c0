/*
 * Draws model rows in the tree table. Selected rows show white text on a fixed blue background,
 * whatever control has focus. A row's text is the model's display name, with its alias appended
 * through a format resource when one is set.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.OpcUaInformationModelRepository.AssignDocumentationDialog
{
	internal class TreeTableRenderer : IconLabelTreeTableViewRenderer
	{
		/// <summary>
		/// The color is opaque, with an alpha of 255.
		/// </summary>
		readonly Color SelectedBackground = Color.FromArgb(255, 0, 120, 215);

		internal TreeTableRenderer() : base(false)
		{ }

		protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			if (node != null && node.Selected)
				return new SolidBrush(SelectedBackground);
			return base.GetBackColorBrush(node, nColumnIndex);
		}
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			if (node != null && node.Selected)
				return new SolidBrush(Color.White);
			return base.GetForeColorBrush(node, nColumnIndex);
		}
		/// <summary>
		/// Returns null unless the cell label is a model identification.
		/// </summary>
		protected override string ConvertToString(object value)
		{
			IconLabelTreeTableViewCellData cellValue = value as IconLabelTreeTableViewCellData;
			if(cellValue?.Label is IOpcUaInformationModelIdentification == false)
			{
				return null;
			}
			IOpcUaInformationModelIdentification ident = cellValue.Label as IOpcUaInformationModelIdentification;
			string stResult = DisplayNameHelper.BuildDisplayName(ident);
			if (!string.IsNullOrEmpty(ident.Alias))
				stResult += string.Format(Resources.Strings.InformationModelAlias, ident.Alias);
			return stResult;
		}
	}
}
