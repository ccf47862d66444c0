/*
 * Maps each editor column to its localized header text from the Strings resources. The type is
 * registered under a fixed type GUID.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	[TypeGuid("{40F796E7-5084-481C-A0EA-B10B7A1E033B}")]
	public class HierarchicalEditorColumnTitleConverter : IHierarchicalEditorColumnTitleConverter
	{
		public string GetColumnTitle(EditorColumns column)
		{
			switch (column)
			{
				case EditorColumns.Name:
					return Strings.HierarchicalPropertiesColumn_Property;
				case EditorColumns.Text:
					return Strings.HierarchicalPropertiesColumn_Value;
				case EditorColumns.PropertyType:
					return Strings.HierarchicalPropertiesColumn_PropertyType;
				// The qualified property type column is titled as the variable type.
				case EditorColumns.PropertyTypeQualifiedType:
					return Strings.HierarchicalPropertiesColumn_VariableType;
				case EditorColumns.ValueTextId:
					return Strings.HierarchicalPropertiesColumn_TextID;
				case EditorColumns.ValueDescriptionId:
					return Strings.HierarchicalPropertiesColumn_DescriptionID;
				case EditorColumns.EditorType:
					return Strings.HierarchicalPropertiesColumn_EditorType;
				case EditorColumns.Variable:
					return Strings.HierarchicalPropertiesColumn_Variable;
				case EditorColumns.CallMethod:
					return Strings.HierarchicalPropertiesColumn_CallMethod;
			}
			// Any column value without a case above gets an empty title rather than an exception.
			return string.Empty;
		}
	}
}
