using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.IniFiles
{
	/// <summary>
	/// Objekt für die Abwicklung einer INI-Section
	/// </summary>
	public class IniSection
	{
		#region Variablen

		/// <summary>
		/// Name der INI-Section
		/// </summary>
		private string stSectionName;

		/// <summary>
		/// This mirrors IniFile: the dictionary holds entries by normalized key, and the list keeps
		/// their order. Both must be changed together.
		/// </summary>
		private Dictionary<string,IniSectionEntry> SectionEntryHT = new Dictionary<string,IniSectionEntry>();

		private ArrayList SectionEntryAL = new ArrayList();
		private bool _bNormalize = true;

		private string NormalizeString(string st)
		{
			if (!_bNormalize)
				return st;
			return st.Trim().ToLowerInvariant();
		}

		#endregion

		#region Konstruktoren

		/// <summary>
		/// Default Konstruktor
		/// </summary>
		public IniSection()
		{ 
		}

		public IniSection (string stName)
		{
			_bNormalize = true;
			stName = NormalizeString(stName);
			this.stSectionName = stName;
		}

		public IniSection(string stName, bool bNormalize)
		{
			_bNormalize = bNormalize;
			stName = NormalizeString(stName);
			this.stSectionName = stName;
		}

		public bool HasEntry(string stName)
		{
			stName = NormalizeString(stName);
			return SectionEntryHT.ContainsKey(stName);
		}

		public int GetCount()
		{
			return SectionEntryHT.Count;
		}

		public int ReadBaseSensitive(string stKey, int nValue)
		{
			stKey = NormalizeString(stKey);
			IniSectionEntry result;
			if (SectionEntryHT.TryGetValue(stKey, out result))
			{
				string st = result.GetValue();
				try
				{
					// This first parse only checks the format. A failure of any kind returns the
					// fallback, and then the value is parsed again. Only base 10 is accepted, so
					// "0x10" gives the fallback.
					Convert.ToInt32(st, 10);
				}
				catch
				{
					return nValue;
				}
				return Convert.ToInt32(st, 10);
			} 
			return nValue;
		}

		#endregion

		#region Sectionname

		/// <summary>
		/// Setzt den Wert der Section
		/// </summary>
		public void SetSectionName(string stName)
		{
			stName = NormalizeString(stName);
			stSectionName = stName;
		}

		/// <summary>
		/// Liest den Name der Section aus
		/// </summary>
		public string GetSectionName()
		{
			return this.stSectionName;
		}
		#endregion

		#region SectionEntry

		/// <summary>
		/// Liest Section Entry aus und liefert ein IniSectionEntry-Objekt
		/// </summary>
		public IniSectionEntry  GetSectionEntry(string stName)
		{
			stName = NormalizeString(stName);
			IniSectionEntry result;
			SectionEntryHT.TryGetValue(stName, out result);
            return result;
		}

		/// <summary>
		/// Weist einem Section Entry einen anderen Wert zu.
		/// </summary>
		public void SetSectionEntry(string stEntryName, string stEntry)
		{
			stEntryName = NormalizeString(stEntryName);
			// The dictionary and the list hold the same entry object, so the value is set on it
			// twice. A missing key throws KeyNotFoundException.
			this.SectionEntryHT[stEntryName].SetValue(stEntry);
			((IniSectionEntry)SectionEntryAL[this.FindLine(stEntryName)]).SetValue(stEntry);
		}

		/// <summary>
		/// Liest einen Entry aus, anhand Zeilennummer und liefert ein IniSectionEntry-Objekt
		/// </summary>
		/// <param name="nLine">One based index</param>
		public IniSectionEntry GetSectionEntry(int nLine)
		{
			// nLine is one-based, as in Write and Equals. 0 or a negative number makes the list
			// access throw ArgumentOutOfRangeException instead.
			if (nLine > SectionEntryAL.Count)
				throw (new IndexOutOfRangeException("The Index of the ArrayList is out of range"));

			return(IniSectionEntry)SectionEntryAL[nLine-1];
		}

		/// <summary>
		/// Fügt einen neuen Entry in den Iniabschnitt ein
		/// </summary>
		public void AddSectionEntry(string stName, string stEntry)
		{
			stName = NormalizeString(stName);
			IniSectionEntry existing;
			// A key that appears again replaces the earlier value in place and keeps its first
			// position. For example "a=1" then "a=2" gives one entry "a=2".
			if (SectionEntryHT.TryGetValue(stName, out existing))
			{
				existing.SetValue(stEntry);
				return;
			}
			IniSectionEntry sectionEntry = new IniSectionEntry(stName,stEntry);
			SectionEntryHT.Add(sectionEntry.GetKey(),sectionEntry);
			SectionEntryAL.Add(sectionEntry);	
		}

		/// <summary>
		/// Fügt einen neuen Entry in den Iniabschnitt ein
		/// </summary>
		public void InsertSectionEntry(string stName, string stEntry, int nLine)
		{
			stName = NormalizeString(stName);
			IniSectionEntry sectionEntry = new IniSectionEntry(stName,stEntry);
			// Unlike AddSectionEntry, a duplicate key throws here. nLine is one-based.
			SectionEntryHT.Add(sectionEntry.GetKey(), sectionEntry);
			SectionEntryAL.Insert(nLine-1,sectionEntry);
		}

		/// <summary>
		/// Löscht einen Entry in einem Iniabschnitt
		/// </summary>
		/// <param name="stName"></param>
		public void DeleteSectionEntry(string stName)
		{
			stName = NormalizeString(stName);
			SectionEntryHT.Remove(stName);
			SectionEntryAL.RemoveAt(this.FindLine(stName));
		}

		/// <summary>
		/// Löscht einen Entry in einem Iniabschnitt
		/// </summary>
		public void DeleteSectionEntry(int nPos)
		{
			SectionEntryHT.Remove(((IniSectionEntry)SectionEntryAL[nPos-1]).GetKey());
			SectionEntryAL.RemoveAt(nPos-1);
		}
			
		/// <summary>
		/// Liefert die Zeile in der sich die gewünschte Section Entry befindet.
		/// </summary>
		public int FindLine (string stName)
		{
			stName = NormalizeString(stName);
			int i = 0;
			// The loop runs up to Count inclusive and stops only on a match, so a key that is not
			// present ends in an exception from the indexer.
			for (;i <= SectionEntryAL.Count;++i)
			{
				if (stName == NormalizeString(((IniSectionEntry)SectionEntryAL[i]).GetKey()) )
				{
					break;
				}	
			}
			return i;
		}
		#endregion

		#region Diverse Funktionen

		/// <summary>
		/// Liefert die Anzahl an Section Entries die in einer Section vorhanden sind.
		/// </summary>
		/// <returns>Anzahl der Section Entries</returns>
		public int CountEntry()
		{
			return SectionEntryAL.Count;
		}

		/// <summary>
		/// Classe kopiert sich
		/// </summary>
		public IniSection Clone()
		{
			IniSection iniSection = new IniSection(this.stSectionName,this._bNormalize);
			String stName;
			String stData;
			for (int i = 0; i < SectionEntryAL.Count; ++i)
			{
				stName = ((IniSectionEntry)SectionEntryAL[i]).GetKey();
				stData = ((IniSectionEntry)SectionEntryAL[i]).GetValue();
				iniSection.AddSectionEntry(stName,stData);
			}
			return iniSection;
		}

		public bool Equals(IniSection iniSection)
		{
			// Compares name, count and each entry in list order. Entries with the same content in
			// a different order are not equal.
			if (iniSection.GetSectionName() == this.stSectionName && iniSection.GetCount() == this.GetCount())
			{
				for (int i = 0; i < iniSection.GetCount(); ++i)
				{
					if (!((IniSectionEntry)this.SectionEntryAL[i]).Equals(iniSection.GetSectionEntry(i+1)))
					{
						return false;
					}
				}
				return true;
			}
			return false;
	}
		#endregion

		public bool Normalize
		{
			get { return _bNormalize; }
			set { _bNormalize = value; }
		}
	}
}
