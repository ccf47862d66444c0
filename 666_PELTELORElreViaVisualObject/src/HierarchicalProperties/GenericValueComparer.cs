/*
 * Decides whether two hierarchical generic values are equal. Values with different editor types
 * never match. Two string values are compared by ordinal equality. Otherwise the editor type picks
 * the comparison: Boolean compares unboxed bools, Color compares the colors taken from each entry,
 * and Font compares the font descriptions.
 */
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.HierarchicalProperties
{
	class GenericValueComparer : IEqualityComparer<IHierarchicalGenericValue>
	{
		public bool Equals(IHierarchicalGenericValue x, IHierarchicalGenericValue y)
		{
			if (x.EditorType != y.EditorType)
			{
				return false;
			}
			// Both values must be strings for this shortcut; if only one is, the switch below
			// casts both by editor type.
			if (x.ValueIsString && y.ValueIsString)
			{
				return string.Equals(x.Value as string, y.Value as string);
			}
			switch (x.EditorType)
			{
			case EditorType.Boolean:
				// Both values are unboxed as bool, so a non-bool value under the Boolean editor
				// type throws InvalidCastException.
				return (bool)x.Value == (bool)y.Value;
			case EditorType.Color:
				Color color = VarInfoInterfaceHelper.GetColorFromDataEntry(x);
				Color color2 = VarInfoInterfaceHelper.GetColorFromDataEntry(y);
				return this.ColorEquals(color, color2);
			case EditorType.Font:
				VisualElem.IFontDescription fontX = (VisualElem.IFontDescription)x.Value;
				VisualElem.IFontDescription fontY = (VisualElem.IFontDescription)y.Value;
				return this.FontEquals(fontX, fontY);
			// Any other editor type ends here: debug builds assert, and the values count as
			// unequal.
			default:
				Debug.Assert(false, "GenericValueComparer");
				return false;
			}
		}

		public int GetHashCode(IHierarchicalGenericValue obj)
		{
			// The hash is the editor type's numeric value plus the value's own hash, wrapping on
			// overflow; a null Value throws NullReferenceException.
			return (int)obj.EditorType + obj.Value.GetHashCode();
		}

		private bool ColorEquals(Color colorX, Color colorY)
		{
			// ARGB and Name must both match, so a known color and an unnamed color with the same
			// ARGB compare unequal.
			return colorX.ToArgb() == colorY.ToArgb() && string.Equals(colorX.Name, colorY.Name);
		}

		private bool FontEquals(VisualElem.IFontDescription fontX, VisualElem.IFontDescription fontY)
		{
			// The color runtime types are checked first so the cast of fontY's color below matches
			// fontX's branch.
			if (string.Equals(fontX.Name, fontY.Name, StringComparison.Ordinal) && fontX.Style == fontY.Style && fontX.Size == fontY.Size && fontX.Color.GetType() == fontY.Color.GetType())
			{
				Color color;
				if (fontX.Color is Color)
				{
					color = (Color)fontX.Color;
					return this.ColorEquals(color, (Color)fontY.Color);
				}
				VisualElem.INamedStyleColor namedStyleColor = fontX.Color as INamedStyleColor;
				if (namedStyleColor != null)
				{
					VisualElem.INamedStyleColor namedStyleColor2 = (VisualElem.INamedStyleColor)fontY.Color;
					return this.ColorEquals(namedStyleColor.OriginalColor, namedStyleColor2.OriginalColor) && string.Equals(namedStyleColor.CanonicalName, namedStyleColor2.CanonicalName, StringComparison.Ordinal);
				}
			}
			// Reached when name, style, size or color type differ, or when the color is neither a
			// Color nor a named style color.
			return false;
		}

	}
}
