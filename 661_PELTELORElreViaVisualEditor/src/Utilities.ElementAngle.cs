using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	// The angle of a visual element, from the editor's Utilities (moved unchanged from Utilities.cs, which is out for
	// now with the editor view): the web-based editor's element locations read it.
	public abstract partial class Utilities
	{
		/// <summary>
		/// Returns the angle of the visual element.
		/// </summary>
		/// <param name="elem">the visual element</param>
		/// <returns>the angle</returns>
		internal static int GetElemAngle(IVisualElem elem)
		{
			// Prefers the static-position angle and falls back to the plain angle member when the
			// first is zero, negative or missing.
			int iAngle = Convert.ToInt32((elem.GetVisualElemMember("m_StaticPosition.m_iAngle") as IVisualElemMember)?.Value ?? 0);
			if (iAngle <= 0)
			{
				 iAngle = Convert.ToInt32((elem.GetVisualElemMember("m_iAngle") as IVisualElemMember)?.Value ?? 0);
			}

			return iAngle;
		}
	}
}
