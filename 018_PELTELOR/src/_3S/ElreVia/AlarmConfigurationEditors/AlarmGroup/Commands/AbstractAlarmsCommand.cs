/*
 * Base class for alarm group context-menu commands. It checks whether a path string is well formed
 * and keeps a last-used file path per caller-chosen key. These paths are stored in the current
 * user's option storage, under one fixed subkey.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Commands;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	internal abstract class AbstractAlarmsCommand : AbstractContextMenuCommand
	{
		protected static readonly String DELIMITER = ";";
		protected static readonly String ERROR_TOKEN = "!!ERROR!!";
		private static readonly String SUB_KEY = "{51E3DCF5-DF6D-4AE7-B171-5320AA685771}";
		protected const int COUNT_COLUMNS_DETAIL_SECTION = 6;

		/// <summary>
		/// Returns false for null, blank or invalid-character input. Otherwise it runs the path
		/// through the Path helpers and returns true only if none of them throws.
		/// </summary>
		protected static bool IsSyntacticallyValidPath(string stFilePath)
		{
			bool bOk = false;
			if (null == stFilePath || string.Empty == stFilePath.Trim() || -1 != stFilePath.IndexOfAny(Path.GetInvalidPathChars()))
			{
				bOk = false;
			}
			else
			{
				try
				{
					Path.GetExtension(stFilePath);
					Path.GetFileName(stFilePath);
					Path.GetDirectoryName(stFilePath);
					bOk = true;
				}
				catch
				{
					bOk = false;
				}
			}
			return bOk;
		}

		/// <summary>
		/// Returns an empty string when the key holds no string value, so callers always get a
		/// non-null string to work with.
		/// </summary>
		protected static string GetLastFilePath(string stKey)
		{
			if (OptionKey.HasValue(stKey, typeof(string)))
			{
				return (String)OptionKey[stKey];

			}
			return String.Empty;
		}

		protected static void SetLastFilePath(string stKey, string stValue)
		{
			OptionKey[stKey] = stValue;
		}

		private static IOptionKey OptionKey
		{
			get
			{
				// Resolved anew on each access from the current-user root, so GetLastFilePath and
				// SetLastFilePath both go through the same subkey.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CURRENT_USER).CreateSubKey(SUB_KEY);
			}
		}
	}
}
