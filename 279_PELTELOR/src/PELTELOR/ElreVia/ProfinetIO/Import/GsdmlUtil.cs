/*
 * Builds device-description IDs for GSDML module items from the profile's vendor and device
 * numbers plus a cleaned form of the module's own ID. The cleaning keeps ASCII letters and digits
 * and turns each other run of characters into one underscore.
 */
using System;
using System.Text;

using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	static class GsdmlUtil
	{
		/// <summary>
		/// Throws through ReadUInt16Hex if either identity number lacks a 0x prefix.
		/// </summary>
		internal static string CreateDevdescDeviceID(ISO15745Profile gsd, ObjectT moduleItem)
		{
			ushort vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
			ushort deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
			string suffix = AdjustIDtoIEC(moduleItem.ID);
			string devID = PELTELOR.ElreVia.ProfinetIO.Scan.DevdescUtil.CreateShortID(vendorID, deviceID) + "_" + suffix;
			return devID;
		}

		/// <summary>
		/// Example: "ID-Mod 1.x!" becomes "ID_Mod_1_x". Each non-alphanumeric run yields one '_'
		/// and a trailing one is cut, while a leading one stays.
		/// </summary>
		public static string AdjustIDtoIEC(string gsdmlID)
		{
			StringBuilder builder = new StringBuilder();
			bool skipped = false;
			foreach (char c in gsdmlID)
			{
				if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
				{
					builder.Append(c);
					skipped = false;
				}
				else
				{
					if (!skipped)
					{
						builder.Append('_');
						skipped = true;
					}
				}
			}

			string str = builder.ToString();
			if (str.EndsWith("_"))
				str = str.Substring(0, str.Length - 1);
			return str;
		}
	}
}
