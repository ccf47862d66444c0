/*
 * Holds a visual element font's name, style, size and color. The constructor turns a numeric style
 * flag set into a single FontStyle value.
 */
using System;
using System.Security.Permissions;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;
using System.Drawing.Design;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using System.Windows.Forms;

using PELTELOR.ElreVia.VisuGenerated.VisualElement;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	internal class FontDescription : IFontDescription
	{
		private string _stName;
		private FontStyle _style;
		private int _iSize;
		/// <summary>
		/// Kept as an untyped object and returned unchanged through Color.
		/// </summary>
		private object _objColor;

		public FontDescription(string stName, uint style, int size, Object color)
		{
			_stName = stName;
			_style = DeriveStringFontStyle(style);
			_iSize = size;
			_objColor = color;
		}

		/// <summary>
		/// Collapses the flag set into one style. Bit value 2 gives Bold, otherwise bit value 1
		/// gives Italic, otherwise Regular. For example, 3 yields Bold and loses italic, and 4
		/// yields Regular.
		/// </summary>
		private static FontStyle DeriveStringFontStyle(uint uiValue)
		{		       
			// bold has got priority over italic
			if ((uiValue & 2u) != 0)
			{	// 1
				return FontStyle.Bold;
			}
			// bold is not set so it's only about italic
			else if ((uiValue & 1u) != 0)
			{
				// 2
				return FontStyle.Italic;
			}
			else
			{
				return FontStyle.Regular;
			}
		}

		#region IFontDescription implementation

		public string Name
		{
			get { return _stName; }
		}

		public FontStyle Style
		{
			get { return _style; }
		}

		public int Size
		{
			get { return _iSize; }
		}

		public object Color
		{
			get { return _objColor; }
		}

		#endregion
	}
}
