/*
 * The in-place text editor for the model column. Editing starts with the alias if one is set,
 * otherwise with ModelUri. The typed text is returned unchanged, and TreeTableNode.SetValue
 * decides whether it becomes the alias.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.OpcUaInformationModelRepository.AssignDocumentationDialog
{
	internal class TreeTableEditor : TextBoxTreeTableViewEditor
	{
		protected override string ConvertToString(object value)
		{
			IconLabelTreeTableViewCellData cellValue = value as IconLabelTreeTableViewCellData;
			// Returns null unless the cell label is a model identification.
			if (cellValue?.Label is IOpcUaInformationModelIdentification == false)
			{
				return null;
			}
			IOpcUaInformationModelIdentification ident = cellValue.Label as IOpcUaInformationModelIdentification;
			if (!string.IsNullOrEmpty(ident.Alias))
				return ident.Alias;
			return ident.ModelUri;
		}
		protected override object ConvertFromString(string stText, System.Type type)
		{
			return stText;
		}
	}
}
