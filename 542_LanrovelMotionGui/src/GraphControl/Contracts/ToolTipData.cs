/*
 * Holds the caption, value and unit text of a tooltip, each with its own font and foreground
 * colour. It is a mutable struct, so assigning it copies all nine fields. Setting a property on a
 * copy leaves the original unchanged. A default instance has null strings and fonts and
 * Color.Empty colours.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
	/// <summary>
	/// No Equals override exists, so comparisons fall back to the default field-by-field ValueType
	/// equality.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
	public struct ToolTipData
	{
		private string caption;
		private Font captionFont;
		private Color captionForeColor;

		private string value;
		private Font valueFont;
		private Color valueForeColor;

		private string unit;
		private Font unitFont;
		private Color unitForeColor;

		public string Caption
		{
			get { return caption; }
			set { caption = value; }
		}

		public Font CaptionFont
		{
			get { return captionFont; }
			set { captionFont = value; }
		}

		public Color CaptionForeColor
		{
			get { return captionForeColor; }
			set { captionForeColor = value; }
		}

		public string Value
		{
			get { return value; }
			// The field shares its name with the setter's value keyword, so this. is needed to
			// assign the field.
			set { this.value = value; }
		}

		public Font ValueFont
		{
			get { return valueFont; }
			set { valueFont = value; }
		}

		public Color ValueForeColor
		{
			get { return valueForeColor; }
			set { valueForeColor = value; }
		}

		public string Unit
		{
			get { return unit; }
			set { unit = value; }
		}

		public Font UnitFont
		{
			get { return unitFont; }
			set { unitFont = value; }
		}

		public Color UnitForeColor
		{
			get { return unitForeColor; }
			set { unitForeColor = value; }
		}
	}
}
