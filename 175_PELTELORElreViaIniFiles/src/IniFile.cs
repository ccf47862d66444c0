using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IniFiles
{
	/// <summary>
	/// Zusammenfassung für IniFile.
	/// </summary>
	public class IniFile
	{

		#region Variablen
		/// <summary>
		/// Dateiname
		/// </summary>
		private string stFileName;

		/// <summary>
		/// Dateipfad
		/// </summary>
		private string stFilePath;

		/// <summary>
		/// Sections are held twice: this dictionary gives lookup by normalized name, and the list
		/// below keeps file order for writing and one-based access. Every add, insert and delete
		/// must change both, or they drift apart.
		/// </summary>
		private Dictionary<string,IniSection> SectionHT = new Dictionary<string,IniSection>();

		private ArrayList SectionAL = new ArrayList();
		/// <summary>
		/// Normalization applies only to names passed in after it is set. Changing it after
		/// sections are loaded leaves the stored names as they were.
		/// </summary>
		private bool _bNormalize = true;
		#endregion
		
		#region Konstruktor
		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public IniFile()
		{
			// Load and Write(string) replace this name. ReadFileName(true) puts the path in front,
			// and the path stays null until one of them has run.
			stFileName = "Dummy";
		}
		#endregion
		
		#region Gerätefunktionen

		/// <summary>
		/// Liefert die Anzahl der Sections der INI-Datei.
		/// </summary>
		public int GetCount()
		{
			return SectionHT.Count;
		}

		/// <summary>
		/// Gibt den Dateinamen der INI-Datei an.
		/// </summary>
		public void WriteFileName(string stName)
		{
			stFileName = stName;
		}

		/// <summary>
		/// Liefert den Dateinamen der INI-Datei
		/// </summary>
		public string ReadFileName(bool bWithPath)
		{
			if (bWithPath)
				return stFilePath + stFileName;

			return stFileName;
		}

		/// <summary>
		/// Sucht den Innhalt der übergebenen Section und gibt die Zeile
		/// zurück in der die Section steht.
		/// </summary>
		public int Find(IniSection iniSection)
		{
			for (int i = 0; i < SectionAL.Count; ++i)
			{
				if (SectionAL[i].Equals(iniSection))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Sucht eine Section in der INI-Datei anhand des Namens und liefert
		/// das IniSection-Objekts
		/// </summary>
		public IniSection Find(string stName)
		{
			IniSection result;
			// Returns null when the name is missing, because TryGetValue sets result to its
			// default.
			SectionHT.TryGetValue(NormalizeString(stName), out result);
			return result;
		}

		private string NormalizeString(string st)
		{
			if (!_bNormalize)
				return st;
			// Example: "  General " becomes "general". A null name throws here.
			return st.Trim().ToLowerInvariant();
		}

		/// <summary>
		/// Hinzufügen einer neuen Section
		/// </summary>
		public void AddSection(string sName)
		{
			sName = NormalizeString(sName);
			IniSection newSection = new IniSection(sName, _bNormalize);
			// Dictionary.Add throws on a duplicate name, before the list is changed.
			SectionHT.Add(sName, newSection);
			SectionAL.Add(newSection);
		}

		/// <summary>
		/// Hinzufügen einer neuen Section
		/// </summary>
		public void AddSection(IniSection section)
		{
			// Sections loaded a second time under the same name are skipped, so a file with two
			// [a] headers keeps only the first one's entries. The lookup uses the section's stored
			// name as it is, without normalizing it again.
			if (SectionHT.ContainsKey(section.GetSectionName()))
				return;

			SectionHT.Add(section.GetSectionName(), section);
			SectionAL.Add(section);
		}

		/// <summary>
		/// Sort in a IniSection
		/// </summary>
		public void InsertSection(string name, int pos)
		{
			name = NormalizeString(name);
			IniSection newSection = new IniSection(name, _bNormalize);
			SectionHT.Add(name, newSection);
			// pos is one-based, so pos 1 puts the section at the front. The dictionary is filled
			// first, so a bad pos leaves the name in the dictionary but not in the list.
			SectionAL.Insert(pos - 1, newSection);
		}

		/// <summary>
		/// Sort in a IniSection
		/// </summary>
		public void InsertSection(IniSection iniSection, int pos)
		{
			SectionHT.Add(iniSection.GetSectionName(), iniSection);
			SectionAL.Insert(pos - 1, iniSection);
		}

		public int ReadBaseSensitive(string stSection, string stKey, int nDefault)
		{
			IniSection result = Find(stSection);
			if (result == null)
				return nDefault;
			return result.ReadBaseSensitive(stKey, nDefault);
		}
		#endregion
		
		#region Lese-Schreibfunktionen

		/// <summary>
		/// Bekommt den Inhalt einer Section 
		/// </summary>
		public IniSection ReadSection(string stName)
		{
			// normalize before comparing
			stName = this.NormalizeString(stName);

			IniSection result;
			SectionHT.TryGetValue(stName, out result);
			return result;
		}

		/// <summary>
		/// Returns the section from the file.
		/// </summary>
		/// <param name="line">One based index of the section</param>
		/// <returns></returns>
		public IniSection ReadSection(int line)
		{
			// line is one-based. Only the upper bound is checked, so 0 or less makes the list
			// access throw.
			if (line > SectionAL.Count)
			{
				return null;
			}
			else
			{
				return (IniSection)SectionAL[line-1];
			}
		}

		/// <summary>
		/// Schreibt einen String in die INI-Datei.
		/// </summary>
		public void WriteString(string stName,string stEntryName,string stEntry)
		{
			IniSection iniSection = ReadSection(stName);

			if (iniSection ==null)
			{
				return;
			}
			// A missing key is not created here. GetSectionEntry then returns null and the call
			// throws.
			iniSection.GetSectionEntry(stEntryName).SetValue(stEntry);

		}


		/// <summary>
		/// Liest einen String aus der INI-Datei.
		/// </summary>
		public string ReadString(string stName,string stEntryName)
		{
			IniSection section;

			section = this.ReadSection(stName);
			if (section == null)
				return null;

			IniSectionEntry entry;

			entry = section.GetSectionEntry(stEntryName);
			if (entry == null)
				return null;

			return entry.GetValue();

		}

		/// <summary>
		/// Liest einen String aus der INI-Datei.
		/// </summary>
		public String ReadString(string stName, String stEntryName, String stDefault)
		{
			IniSection section = this.ReadSection(stName);
			if (section == null)
				return stDefault;

			IniSectionEntry entry = section.GetSectionEntry(stEntryName);
			if (entry == null)
				return stDefault;

			return entry.GetValue();
		}

		/// <summary>
		/// Schreibt einen Boolean Wert in die INI-Datei.
		/// </summary>
		public void WriteBool(string stName,string stEntryName,Boolean bValue)
		{
			IniSection iniSection = ReadSection(stName);

			if (iniSection == null)
			{
				return;
			}

			iniSection.GetSectionEntry(stEntryName).SetValueBool(bValue);
		}


		/// <summary>
		/// Liest einen Boolean Wert aus der INI-Datei.
		/// </summary>
		public bool ReadBool(string stName,string stEntryName)
		{
			IniSection iniSection = ReadSection(stName);

			if (iniSection == null)
			{
				return false;
			}

			IniSectionEntry iniSectionEntry = iniSection.GetSectionEntry(stEntryName);			

			if (iniSectionEntry == null)
			{
				return false;
			}
			return iniSectionEntry.GetValueBool();
		}

		/// <summary>
		/// Liest einen Boolean Wert aus der INI-Datei.
		/// </summary>
		public bool ReadBool(string stName, string stEntryName, bool bDefault)
		{
			IniSection iniSection = this.ReadSection(stName);
			if (iniSection == null)
				return bDefault;

			IniSectionEntry iniSectionEntry = iniSection.GetSectionEntry(stEntryName);
			if (iniSectionEntry == null)
				return bDefault;

			return iniSectionEntry.GetValueBool();
		}

		/// <summary>
		/// Schreibt einen Hexwert in die INI-Datei.
		/// </summary>
		public void WriteHex(string stName,string stEntryName,uint nValue)
		{
			IniSection iniSection = ReadSection(stName);
			if (iniSection == null)
				return;

			IniSectionEntry iniSectionEntry = iniSection.GetSectionEntry(stEntryName);
			if (iniSectionEntry == null)
				return;

			iniSectionEntry.SetValueHex(nValue);
		}

		/// <summary>
		/// Liest einen Hex Wert aus der INI-Datei.
		/// </summary>
		public uint ReadHex(string stName, string stEntryName)
		{
			IniSection iniSection = ReadSection(stName);
			if (iniSection == null)
				return 0;

			IniSectionEntry iniSectionEntry = iniSection.GetSectionEntry(stEntryName);
			if (iniSectionEntry == null)
				return 0;

			return iniSectionEntry.GetValueHex();
		}

		/// <summary>
		/// Liest einen Hex Wert aus der INI-Datei.
		/// </summary>
		public uint ReadHex(string stName, string stEntryName, uint nDefault)
		{
			IniSection iniSection = this.ReadSection(stName);
			if (iniSection == null)
				return nDefault;

			IniSectionEntry iniSectionEntry = iniSection.GetSectionEntry(stEntryName);
			if (iniSectionEntry == null)
				return nDefault;

			return iniSectionEntry.GetValueHex();
		}

		/// <summary>
		/// Schreibt einen Integer Wert in die INI-Datei.
		/// </summary>
		public void WriteInt(string stName,string stEntryName,int nValue)
		{
			IniSection iniSection = ReadSection(stName);
			if (iniSection == null)
				return;

			IniSectionEntry iniSectionEntry = iniSection.GetSectionEntry(stEntryName);
			if (iniSectionEntry == null)
				return;

			iniSectionEntry.SetValueInt(nValue);
		}

		/// <summary>
		/// Liest einen Integer Wert aus der INI-Datei.
		/// </summary>
		public int ReadInt(string stName, string stEntryName)
		{
			IniSection iniSection = ReadSection(stName);
			if (iniSection == null)
			{
				return 0;
			}
			IniSectionEntry iniSectionEntry = iniSection.GetSectionEntry(stEntryName);
			if (iniSectionEntry == null)
			{
				return 0;
			}
			// An empty value counts as 0, because Convert.ToInt32 would throw on "".
			if (iniSectionEntry.GetValue()=="")
			{
				return 0;
			}

			return iniSectionEntry.GetValueInt();
		}

		/// <summary>
		/// Liest einen Integer Wert aus der INI-Datei.
		/// </summary>
		public int ReadInt(string stName, string stEntryName, int nDefault)
		{
			IniSection iniSection = this.ReadSection(stName);
			if (iniSection == null)
				return nDefault;

			IniSectionEntry iniSectionEntry = iniSection.GetSectionEntry(stEntryName);
			if (iniSectionEntry == null)
				return nDefault;

			if (iniSectionEntry.GetValue() == "")
				return nDefault;

			return iniSectionEntry.GetValueInt();
		}

		#endregion
		
		#region Entry-Manager

		public void AddEntry(string stName, string stEntryName, string seEntry)
		{
			IniSection iniSection = ReadSection(stName);		
			// Throws when the section is missing, because ReadSection returns null.
			iniSection.AddSectionEntry(stEntryName,seEntry);
		}

		public void InsertEntry(string stName, string stEntryName, string seEntry, int nseLine)
		{
			IniSection iniSection = ReadSection(stName);		
			iniSection.InsertSectionEntry(stEntryName,seEntry,nseLine);
		}

		public void DeleteEntry(string stName, string stEntryName)
		{
			IniSection iniSection = ReadSection(stName);
			if (iniSection == null)
				return;

			iniSection.DeleteSectionEntry(stEntryName);
		}
		#endregion
	
		#region Section-Manager

		public void DeleteSection(string stName)
		{
			stName = this.NormalizeString(stName);
			// The dictionary entry is removed before the line is searched for. FindLine only reads
			// the list, so this order does no harm.
			SectionHT.Remove(stName);

			int i = FindLine(stName);
			if (i != -1)
				SectionAL.RemoveAt(i);
		}

		public void DeleteSection(int nPos)
		{
			// nPos is one-based. The name is read from the list before that list entry is removed.
			SectionHT.Remove(((IniSection)SectionAL[nPos-1]).GetSectionName());
			SectionAL.RemoveAt(nPos-1);
		}
		#endregion
		
		#region Clear

		/// <summary>
		/// Löscht sämtliche Sektionen in der INI-Datei
		/// </summary>
		public void Clear()
		{
			SectionHT.Clear();
			SectionAL.Clear();
		}
		#endregion

		/// <summary>
		/// Liefert die Zeile in der sich die gewünschte Section befindet.
		/// </summary>
		public int FindLine(string stName)
		{
			stName = NormalizeString(stName);
			int i = 0;
			// A name that is not present gives -1.
			for (; i < SectionAL.Count; ++i)
			{
				if (stName == NormalizeString(((IniSection)SectionAL[i]).GetSectionName()) )
				{
					return i;
				}
			}
			
			return -1;
		}

		/// <summary>
		/// Lädt eine INI-Datei
		/// </summary>
		public void Load(StreamReader sr)
		{
			string stLoadLine= null;
			int nPos;
			IniSection iniSection = null;
			while ((stLoadLine = sr.ReadLine()) != null)
			{
				// The whole line is trimmed, so indented headers and comments are still
				// recognized.
				stLoadLine = stLoadLine.Trim();

				if (stLoadLine.StartsWith("["))
				{
					int nPosEnd = stLoadLine.IndexOf(']');

					// A header with no closing bracket takes the rest of the line as the name. For
					// example "[abc" gives "abc".
					if (nPosEnd == -1)
						nPosEnd = stLoadLine.Length;

					iniSection = new IniSection();
					iniSection.Normalize = this._bNormalize;
					iniSection.SetSectionName(stLoadLine.Substring(1, nPosEnd - 1));
					AddSection(iniSection);
				}
				else if (iniSection != null && !stLoadLine.StartsWith(";")) 
				{
					nPos = stLoadLine.IndexOf('=');

					if (nPos!=-1)
					{
						// Only the first '=' splits the line, so "k=a=b" gives key "k" and value
						// "a=b". The key is normalized and the value is trimmed further down.
						iniSection.AddSectionEntry(stLoadLine.Substring(0,nPos),stLoadLine.Substring(nPos+1,stLoadLine.Length-nPos-1));
					}
				}
			}
		}

		/// <summary>
		/// Lädt das FileStream und liest die INI-Datei ein.
		/// </summary>
		public void Load(string stPath)
		{
			if (!AuthFile.Exists(stPath))
				throw new FileNotFoundException("The spezified file doesn't exist");

			//Path für späteres Save speichern.
			int nPos = stPath.LastIndexOf("\\");
			stFileName = stPath.Substring(nPos + 1, stPath.Length - (nPos + 1));
			stFilePath = stPath.Substring(0, nPos + 1);

			using (AuthFileStream fileStreamSource = AuthFile.OpenRead(stPath))
			{
				StreamReader sr = new StreamReader((Stream)fileStreamSource);
				try
				{
					Load(sr);
				}
				finally
				{
					// Closing the reader also closes the underlying stream, before the using block
					// disposes it.
					sr.Close();
				}
			}
		}

		/// <summary>
		/// Speichern einer INI-Datei
		/// </summary>
		public void Write(StreamWriter sw)
		{
			int i, j;
			string st, stNameTemp;

			for (i = 0; i < SectionAL.Count; ++i)
			{
				st = "";
				stNameTemp = "";
				IniSection iniSection = (IniSection)SectionAL[i];
				//Sectionnamen unter <[Sectionname]> zum String adden
				st = "[" + iniSection.GetSectionName() + "]";
				//Section in Datei schreiben
				sw.WriteLine(st);

				//Ab hier die einzelnen Entrys schreiben
				for (j = 1; j <= iniSection.CountEntry(); ++j)
				{
					// Entries are indexed from 1 here, because of how GetSectionEntry(int) counts.
					IniSectionEntry iniSectionEntry = iniSection.GetSectionEntry(j);
					stNameTemp = iniSectionEntry.GetKey() + "=" + iniSectionEntry.GetValue();
					sw.WriteLine(stNameTemp);
				}
				// A blank line is written after each section, including the last one.
				sw.WriteLine();
			}
		}

		/// <summary>
		/// Öffnet das Speicherfile und speichert die INI-Datei.
		/// </summary>
		public void Write(string stPath)
		{
			// The path is remembered only after Create succeeds. Create empties an existing file.
			using (AuthFileStream fileStreamTarget = AuthFile.Create(stPath))
			{
				StreamWriter sw = new StreamWriter((Stream)fileStreamTarget);

				//Pfad für späteres Save speichern.
				int nPos = stPath.LastIndexOf("\\");
				stFileName = stPath.Substring(nPos + 1, stPath.Length - (nPos + 1));
				stFilePath = stPath.Substring(0, nPos + 1);

				try
				{
					Write(sw);
				}
				finally
				{
					sw.Close();
				}
			}
		}

		public IniSection[] Sections
		{
			get
			{
				IniSection[] result = new IniSection[SectionAL.Count];
				// This returns a copy of the array. Reordering it does not affect the file, but
				// the sections in it are the same objects.
				SectionAL.CopyTo(result);
				return result;
			}
		}

		public bool Normalize
		{
			get { return _bNormalize; }
			set { _bNormalize = value; }
		}
	}
}
