/*
 * Stores the extract dialog's last folder choice in the user option storage, under a fixed subkey.
 */
using System;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ProjectArchive
{
	internal static class OptionsHelper
	{
		private const string EXTRACT_PROJECT_LOCATION = "ExtractProjectLocation";
		private const string EXTRACT_TO_ARCHIVE_FOLDER = "ExtractToArchiveFolder";

		private const string SUB_KEY = "{E93963DB-3847-4430-AD38-685BBD450300}";

		/// <summary>
		/// Returns the user's Personal folder when no string value has been saved yet.
		/// </summary>
		internal static string ExtractProjectLocation
		{
			get
			{
				if (OptionKey.HasValue(EXTRACT_PROJECT_LOCATION, typeof(string)))
				{
					return (string)OptionKey[EXTRACT_PROJECT_LOCATION];
				}

				return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}
			set
			{
				OptionKey[EXTRACT_PROJECT_LOCATION] = value;
			}
		}

		/// <summary>
		/// Defaults to false when no bool value is stored, so the specific-folder option is the
		/// initial choice.
		/// </summary>
		internal static bool ExtractToArchiveFolder
		{
			get
			{
				if (OptionKey.HasValue(EXTRACT_TO_ARCHIVE_FOLDER, typeof(bool)))
				{
					return (bool)OptionKey[EXTRACT_TO_ARCHIVE_FOLDER];
				}
				return false;
			}
			set
			{
				OptionKey[EXTRACT_TO_ARCHIVE_FOLDER] = value;
			}
		}


        /// <summary>
        /// Opens the subkey afresh on every read and write through CreateSubKey, so a caller never
        /// has to create it first.
        /// </summary>
        private static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
			}
		}
	}
}
