using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>Schnittstelle für die Klasse SingleFontInfo</summary> 
	[ReleasedInterface("VisualObject", null, null)]
	public interface ISingleFontInfo : IGenericObject, IArchivable, ICloneable, IComparable 
	{
		/// <summary>Name des Fonts, das an den Parent zurueckgegeben wird</summary> 
        string Fontname { get; set; }
		
        /// <summary>Fontgroesse</summary> 
        int Fontsize { get; set; }
		
        /// <summary>Aktiver Fontstil</summary> 
        FontStyle Style { get; set; }
		
        /// <summary>Ausgewaehlter Zeichenbereich einer Schriftart</summary> 
		string FontRange { get; set; }
	}
}
