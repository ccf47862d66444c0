/*
 * Converts between the editor type stored in a configuration entry and the index used in the
 * editor's dropdown. Basic mode uses the enum value unchanged. Other modes skip Text, Textlist and
 * Combobox, so the index is shifted down past those values in MapFromConfiguration and back up in
 * MapToConfiguration.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	internal static class HierarchicalEditorTypeMappingsProvider
	{
		private static bool NeedsMapping(HierarchicalPropertiesEditorMode editorMode)
		{
			return editorMode != HierarchicalPropertiesEditorMode.Basic;
		}

		internal static int MapFromConfiguration(HierarchicalPropertiesEditorMode editorMode, IHierarchicalPropertiesDataEntry dataEntry)
		{
			var returnValue = (int) dataEntry.GenericValue.EditorType;

			if (!NeedsMapping(editorMode))
			{
				return returnValue;
			}

			// Each skipped type at or below the entry's type lowers the index by one, and the
			// first step is clamped at zero.
			if (dataEntry.GenericValue.EditorType >= EditorType.Text)
			{
				returnValue = Math.Max(returnValue - 1, 0);
			}

			if (dataEntry.GenericValue.EditorType >= EditorType.Textlist)
			{
				returnValue--;
			}

			if (dataEntry.GenericValue.EditorType >= EditorType.Combobox)
			{
				returnValue--;
			}

			return returnValue;
		}

		internal static EditorType MapToConfiguration(HierarchicalPropertiesEditorMode editorMode, int iValue)
		{
			if (!NeedsMapping(editorMode))
			{
				return (EditorType) iValue;
			}

			if (iValue >= 0)
			{
				iValue++;
			}

			if (iValue >= (int) EditorType.Textlist)
			{
				iValue++;
			}

			if (iValue >= (int) EditorType.Combobox)
			{
				// Caps the result at the largest defined EditorType value, so an index past the
				// end still maps to a defined member.
				var maxValue = Enum.GetValues(typeof (EditorType)).Cast<int>().Max();
				iValue = Math.Min(iValue + 1, maxValue);
			}

			return (EditorType) iValue;
		}
	}
}
