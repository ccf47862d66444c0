/*
 * Draws target cells, showing the localized ignore text in place of the "$ignore$" marker and any
 * other value as its string.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	class TargetLibaryLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public TargetLibaryLabelTreeTableViewRenderer()
			: base(false)
		{
		}

		protected override System.String ConvertToString(System.Object value)
		{
			if ((System.String)value == "$ignore$")
				return IGNORE;

			return value.ToString();
		}

		static private String IGNORE = Strings.Ignore;
	}
}
