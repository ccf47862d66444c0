using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor
{
	// The font size helpers and the object search by type of the editor's Utilities (moved unchanged from
	// Utilities.cs, which is out for now with the editor view): the property views' font editors and renderers and
	// the hierarchical properties editor use them.
	public abstract partial class Utilities
	{
		/// <summary>
		/// Ensures that the height of the text fits into the given rectangle.
		/// </summary>
		internal static Font LimitFontHeightToRectangle(string st, Font font, Graphics g, Rectangle rect)
		{
			if (st == null)
			{
				throw new ArgumentNullException("st");
			}

			if (font == null)
			{
				throw new ArgumentNullException("font");
			}

			if (g == null)
			{
				throw new ArgumentNullException("g");
			}

			// Keeps a 2-pixel margin. If the text is too tall, the method returns a new 11-pixel
			// font of the same face and style, which may still not fit. The caller owns the new
			// Font and must dispose it; when the original font is returned, no new object is
			// created.
			if (g.MeasureString(st, font).Height > rect.Height - 2)
			{
				return new Font(font.Name, 11, font.Style, GraphicsUnit.Pixel);
			}
			return font;
		}

		internal static float FontSizePx2Pt(float fPxSize)
		{
			// Converts at the 96/72 ratio, so 16 px becomes 12 pt. FontSizePt2Px below is the
			// inverse, so 12 pt becomes 16 px.
			return (fPxSize * 3) / 4;
		}

		internal static float FontSizePt2Px(float fPtSize)
		{
			return (fPtSize * 4) / 3;
		}

		internal static string AdaptFontSize(string stFont)
		{
			try
			{
				// Accepts "name;size;..." or, failing that, "name,size,...". The output always
				// uses semicolons. For example, "Arial,10.6pt,Bold" becomes "Arial; 11;Bold".
				string[] parts = stFont.Split(';');
				if (parts.Length < 2)
				{
					parts = stFont.Split(',');
				}

				if (parts.Length >= 2)
				{
					string size = parts[1];
					size = size.Replace("pt", "");

					double dSize;
					// Parsing uses the current culture, so the decimal separator depends on the
					// system settings. An unparsable size returns the input unchanged.
					if (!double.TryParse(size, out dSize))
					{
						return stFont;
					}

					// Math.Round rounds halves to even, so 10.5 becomes 10 and 11.5 becomes 12.
					// The leading space is part of the output format.
					size = " " + Math.Round(dSize).ToString();

					string retVal = parts[0] + ";" + size;
					for (int i = 2; i < parts.Length; i++)
					{
						retVal = retVal + ";" + parts[i];
					}
					return retVal;
				}
				else
				{
					return stFont;
				}
			}
			catch (Exception)
			{
				// Any failure, including a null input, returns the input unchanged.
				return stFont;
			}
		}

		public static IEnumerable<IMetaObjectStub> FindObjectsByType(int projectHandle, Type t)
		{
			// This is a lazy iterator, so the project check runs at first enumeration, not at the
			// call. An unknown or closed project yields an empty sequence.
			if(APEnvironment.ObjectMgr.ExistsProject(projectHandle) && APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle) != null)
			{
				foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
				{
					IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
					if (t.IsAssignableFrom(mo.ObjectType))
					{
						yield return mo;
					}
				}
			}
		}
	}
}
