/*
 * Holds one key and its value as text. The typed setters write bool, hex and int values into that
 * text, and the getters parse them back out. A value that cannot be parsed raises an Exception
 * naming the key and the value.
 */
using System;

namespace PELTELOR.ElreVia.IniFiles
{
	/// <summary>
	/// Zusammenfassung für IniSectionEntry.
	/// </summary>
	public class IniSectionEntry
	{
		private String stKey;
		private String stValue;

		public IniSectionEntry()
		{
			
		}

		public IniSectionEntry(String stName,String stValue)
		{
			SetKey(stName);
			SetValue(stValue);
		}

		public void SetKey(String stName)
		{
			this.stKey = stName;
		}

		public String GetKey()
		{
			return stKey;
		}

		public void SetValue(String stValue)
		{
			// The value is trimmed, so " 42 " is stored as "42".
			this.stValue = stValue.Trim();
		}

		public String GetValue()
		{
			return stValue;
		}

		public void SetValueBool(Boolean bValue)
		{
			if (bValue == true)
			{
				stValue = "1";
			}
			else
			{
				stValue = "0";
			}
		}

		public bool GetValueBool()
		{
			bool bValue = false;

			if (stValue == "") return false;

			try
			{
				// A hex value is true when it is nonzero: "0x10" gives true and "0x0" gives false.
				if (stValue.ToLowerInvariant().StartsWith("0x"))
				{
					if (Convert.ToInt32(stValue, 16) != 0) 
					{
						//Auf true, wenn Inhalt nicht 0x0 ist, da somit kein OFF
						bValue = true;
					}
				}
				else if (stValue.Length == 3)
				{
					// "0.0" or "0.1"
					if (stValue[2] == '1' || stValue[0] == 'y' || stValue[0] == 'Y')
					{
						// Three-character values are true when the third character is '1' or the
						// first is 'y' or 'Y', so "0.1" and "yes" are true.
						bValue = true;
					}
				}
				else
				{
					// Otherwise the first character decides, so "1", "true" and "True" are true.
					if (stValue[0] == '1' || stValue[0] == 't' || stValue[0] == 'T')
					{
						bValue = true;
					}
				}

				return bValue;
			}
			catch
			{
				throw new Exception("\"" + stKey + "\" has a invalid value: \"" + stValue + "\".");
			}
		}

		public void SetValueHex(uint nValue)
		{
			// 255 is stored as "0xFF", which GetValueHex and GetValueInt read back.
			this.stValue = "0x" + nValue.ToString("X");
		}

		public uint GetValueHex()
		{
			return Convert.ToUInt32(this.stValue, 16);
		}

		public void SetValueInt(int nValue)
		{
			stValue = nValue.ToString();
		}

		public int GetValueInt()
		{
			try
			{
				// "0x1F" parses as 31; values without the prefix are read as decimal.
				if (stValue.ToLowerInvariant().StartsWith("0x"))
					return Convert.ToInt32(stValue,16);
				else
					return Convert.ToInt32(stValue,10);
			}
			catch
			{
				throw new Exception("\"" + stKey + "\" has a invalid value: \"" + stValue + "\".");
			}
		}

		public IniSectionEntry Clone()
		{
			return new IniSectionEntry(this.stKey,this.stValue);
		}

		public bool Equals(IniSectionEntry iniSectionEntry)
		{
			// Key and value are compared ordinally, so case differences count.
			if (this.stKey.Equals(iniSectionEntry.GetKey()) && this.stValue.Equals(iniSectionEntry.GetValue()))
				return true;
			return false;
		}
	}
}
