using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>Schnittstelle für die Klasse FontDownloadInfo</summary> 
	[ReleasedInterface("VisualObject", null, null)]
	public interface IFontDownloadInfo : IGenericObject, IArchivable, ICloneable, IComparable
	{
		/// <summary>Name des Fonts im Falle eines TrueTypeFonts</summary> 
		string Fontname { get; set;	}
		/// <summary>Flag, ob der Font auf eine SPS heruntergeladen werden soll oder nicht</summary>
		bool DownloadActiv { get; set; }
		/// <summary>Flag, ob ein Download-Verhalten bereits definiert wurde oder nicht</summary>
		bool BehaviourForDownloadDefined { get; set; }
	}
}
