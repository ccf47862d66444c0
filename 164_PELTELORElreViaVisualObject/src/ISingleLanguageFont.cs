using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>Schnittstelle für die Klasse SingleLanguageFont</summary> 
	[ReleasedInterface("VisualObject", null, null)]
    public interface ISingleLanguageFont : IGenericObject, IArchivable, ICloneable, IComparable
	{
		/// <summary>Sprache der Schriftart</summary>       
        string Language { get; set; }
		
        /// <summary>Name des Fonts, das an den Parent zurueckgegeben wird</summary>       
        string Fontname { get; set; }
		
        /// <summary>Faktor zum Verändern der Ziel-Schriftartgröße</summary>     
        float SizeFactor { get; set; }
	}
}
