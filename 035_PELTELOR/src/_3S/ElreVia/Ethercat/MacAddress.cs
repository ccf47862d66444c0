/*
 * Holds a six-byte MAC address together with a validity flag. It is filled from text (twelve hex
 * digits or a seventeen-character form with separators), from a byte array or through two numeric
 * halves. It can be read back as uppercase hex, with or without dashes.
 */
using System;

namespace PELTELOR.ElreVia.Ethercat
{
	public class MacAddress
	{
		private bool _bIsValid = false;
		/// <summary>
		/// Starts as six zero bytes with _bIsValid false, until a setter succeeds.
		/// </summary>
		private byte[] _adr = new byte[6];

		public MacAddress(string st)
		{
			SetMacAddress(st);
		}

        public MacAddress()
        {
        }

        /// <summary>
        /// Stores the caller's array itself, so later changes to it change this address. A wrong
        /// length only clears the valid flag and keeps the old bytes.
        /// </summary>
        public void SetMacAddress(byte[] b)
        {
            if (b.Length == 6)
            {
                _adr = b;
                _bIsValid = true;
            }
            else
            {
                _bIsValid = false;
            }
        }

		/// <summary>
		/// Text that does not parse clears the valid flag and leaves the bytes as they were. For
		/// good text, the parsed bytes are copied into the existing array.
		/// </summary>
		public void SetMacAddress(string st)
		{
			string stAdr = ParseMacAddress(st);
			if (stAdr != null)
			{
				byte[] b = GetDataFromHexString(stAdr, 6);
				for (int i = 0; i < 6; i++)
				{
					_adr[i] = b[i];
				}
				_bIsValid = true;
			}
			else
			{
				_bIsValid = false;
			}
		}

		public bool IsValid
		{
			get { return _bIsValid; }
		}

		/// <summary>
		/// The first two bytes form a big-endian 16-bit value, so 00-1A gives 0x001A. The setter
		/// uses only the low 16 bits of the value and marks the address valid even if the other
		/// four bytes were never set.
		/// </summary>
		public uint FirstDWord
		{
			get 
			{
				if (IsValid)
				{
					return (((UInt32)_adr[0]) << 8) + (UInt32)_adr[1];
				}
				return 0;
			}
			set
			{
				_adr[0] = (byte)((value & 0x0000FF00) >> 8);
				_adr[1] = (byte)((value & 0x000000FF) >> 0);
				this._bIsValid = true;
			}
		}

		/// <summary>
		/// The last four bytes are read big-endian, so 2B-3C-4D-5E gives 0x2B3C4D5E.
		/// </summary>
		public uint SecondDWord
		{
			get 
			{
				if (IsValid)
				{
					return (((UInt32)_adr[2]) << 24) + 
						(((UInt32)_adr[3]) << 16) + 
						(((UInt32)_adr[4]) <<  8) +
						(((UInt32)_adr[5]) <<  0);
				}
				return 0;
			}
			set
			{
				_adr[2] = (byte)((value & 0xFF000000) >> 24);
				_adr[3] = (byte)((value & 0x00FF0000) >> 16);
				_adr[4] = (byte)((value & 0x0000FF00) >> 8);
                _adr[5] = (byte)((value & 0x000000FF) >> 0);
				this._bIsValid = true;
			}
		}

		/// <summary>
		/// Returns twelve uppercase hex digits with no separators; for an invalid address it
		/// asserts in debug builds and returns null.
		/// </summary>
		public string GetMacAddress()
		{
			if (!IsValid)
			{
				System.Diagnostics.Debug.Assert(false);
				return null;
			}
            string value = string.Empty;
            for (int i = 0; i < 6; i++)
            {
                value += _adr[i].ToString("x").PadLeft(2, '0');
            }
            return value.ToUpperInvariant();
        }

        /// <summary>
        /// Returns the internal array, so writing to it changes this address directly.
        /// </summary>
        public byte[] GetMacAddressArray
        {
            get { return this._adr; }
        }

        public string GetDashedMacAddress()
		{
			if (!IsValid)
			{
				System.Diagnostics.Debug.Assert(false);
				return null;
			}
            string value = string.Empty;
            for (int i = 0; i < 6; i++)
            {
                value += _adr[i].ToString("x").PadLeft(2, '0');
            }
            // Each dash lengthens the string, so the next pair boundary lies three characters
            // further on: 001A2B3C4D5E becomes 00-1A-2B-3C-4D-5E.
            value = value.Insert(2, "-").Insert(5, "-").Insert(8, "-").Insert(11, "-").Insert(14, "-");
            return value.ToUpperInvariant();
        }

		/// <summary>
		/// In the 17-character form, the characters at 14, 11, 8, 5 and 2 are removed whatever they
		/// are. Removing from the end keeps the earlier indexes valid. The twelve remaining
		/// characters must then be digits or A–F; a null argument throws.
		/// </summary>
		private string ParseMacAddress(string st)
		{
			if (st.Length == 12)
			{
				string value = st.ToUpperInvariant();
				for (int i = 0; i < 12; i++)
				{
					char ch = value[i];
					if ((!Char.IsDigit(ch)) && 
						(ch != 'A') && (ch != 'B') && (ch != 'C') &&
						(ch != 'D') && (ch != 'E') && (ch != 'F'))
					{
						return null;
					}
				}
				return value;
			}
			else if (st.Length == 17)
			{
				string value = st.Remove(14, 1).Remove(11, 1).Remove(8, 1).Remove(5, 1).Remove(2, 1).ToUpperInvariant();
				for (int i = 0; i < 12; i++)
				{
					char ch = value[i];
					if ((!Char.IsDigit(ch)) && 
						(ch != 'A') && (ch != 'B') && (ch != 'C') &&
						(ch != 'D') && (ch != 'E') && (ch != 'F'))
					{
						return null;
					}
				}
				return value;
			}
			return null;
		}

		/// <summary>
		/// The low nibble comes from the odd character and the high nibble from the even one: "1A"
		/// gives 10, then 10 | (1 &lt;&lt; 4) = 0x1A. Any non-hex character returns null.
		/// </summary>
		private byte[] GetDataFromHexString(string st, int length)
		{
			byte[] ret = new byte[length];
			for (int i = 0; i < length; i++)
			{
				char ch = st[2*i + 1];
				if ((ch >= '0') && (ch <= '9'))
				{
					ret[i] = (byte)(ch - '0');
				}
				else if ((ch >= 'a') && (ch <= 'f'))
				{
					ret[i] = (byte)(10 + (ch - 'a'));
				}
				else if ((ch >= 'A') && (ch <= 'F'))
				{
					ret[i] = (byte)(10 + (ch - 'A'));
				}
				else
				{
					return null;
				}
				ch = st[2*i];
				if ((ch >= '0') && (ch <= '9'))
				{
					ret[i] = (byte) (ret[i] | ((ch - '0')<<4));
				}
				else if ((ch >= 'a') && (ch <= 'f'))
				{
					ret[i] = (byte) (ret[i] | ((10 + ch - 'a')<<4));
				}
				else if ((ch >= 'A') && (ch <= 'F'))
				{
					ret[i] = (byte) (ret[i] | ((10 + ch - 'A')<<4));
				}
				else
				{
					return null;
				}
			}
			return ret;
		}
	}
}
