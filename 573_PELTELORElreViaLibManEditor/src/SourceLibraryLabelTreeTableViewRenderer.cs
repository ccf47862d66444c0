/*
 * Draws source cells, showing a prompt in italics where the source is null or empty. This marks
 * the blank row at the end of the mapping table as the place to add a mapping.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	class SourceLibraryLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public SourceLibraryLabelTreeTableViewRenderer()
			: base(true)
		{
		}

		protected override System.String ConvertToString(System.Object value)
		{
			if (value == null || value is System.String && ((string)value).Length == 0)
				return ENTER_NEW_MAPPING_HERE;

			return value.ToString();
		}

		static private String ENTER_NEW_MAPPING_HERE = Strings.EnterNewMappingHere;

		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			ITreeTableNode modelnode = node.View.GetModelNode(node);
			object value = (modelnode != null) ? modelnode.GetValue(nColumnIndex) : null;
			// A source made only of spaces is not empty here, so it is drawn in the regular style
			// and as typed.
			if (value == null || value is System.String && ((string)value).Length == 0)
				return FontStyle.Italic;
			return FontStyle.Regular;
		}
	}
}
