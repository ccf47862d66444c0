using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>Schnittstelle für die Klasse FontDownloadInfoSet</summary> 
	[ReleasedInterface("VisualObject", null, null)]
	public interface IFontDownloadInfoSet : IGenericObject, IArchivable, ICloneable, IComparable
	{
		/// <summary>Fügt ein FontDownloadInfo-Element hinzu</summary>  
		/// <param name="stFontKey">Schlüssel in die Dictionary</param> 
		/// <param name="info">FontDownloadInfo-Element, das hinzugefügt wird</param>   
		void AddInfo(string stFontKey, IFontDownloadInfo info);

		/// <summary>Fügt einen ganzen Bereich von FontDownloadInfo-Elementen hinzu</summary> 
		/// <param name="infoRange">Zu uebernehmendes FontDownloadInfo-Bereich</param>   
		void AddRange(Dictionary<string, IFontDownloadInfo> infoRange);

		/// <summary>Enthält alle Font-Download-Informationen der IFontDownloadInfoSet</summary> 
		ICollection<IFontDownloadInfo> FontDownloadInfos { get; }

		/// <summary>
		/// Gibt im Erfolgsfall das IFontDownloadInfo an der Stelle an, an der das Element mit dem 
		/// angegebenen Schlüssel enthalten ist.
		/// </summary>
		/// <param name="stkey">Zu suchender Schlüssel</param>
		/// <param name="value">Dictionary-Element</param>
		/// <returns>Gibt zurueck, ob der Wert erfolgreich gelesen wurde</returns>
		bool TryGetValue(string stkey, out IFontDownloadInfo value);
	}
}
