/*
 * Reads and writes help options in a subkey of the project option root. It also reads server,
 * portal and publication addresses from the application config file, with built-in fallbacks.
 * Every option access goes through OptionKey, which fetches the root key and calls CreateSubKey
 * again each time. Missing or invalid stored values give a null culture, true for try-web-first,
 * or the fallback strings.
 */
#region Using Directives

using PELTELOR.ElreVia.Core.Options;
using System;
using System.Configuration;
using System.Globalization;

#endregion // Using Directives

namespace PELTELOR.ElreVia.OnlineHelp
{
	/// <summary>
	/// A wrapper class for the option values.
	/// </summary>
	internal static class OptionsHelper
	{
		private const string ONLINE_HELP_CULTURE = "OnlineHelpCulture";
		private const string ONLINE_HELP_TRY_WEB = "OnlineHelpTryWebFirst";
		/// <summary>
		/// Names the subkey that holds all help options under the project option root.
		/// </summary>
		private const string SUB_KEY = "{56AB6211-D1F9-4e06-80C6-32352B6BE408}";
		/// <summary>
		/// Host suffix that IsOnlineHelpPortalAvailable looks for before inserting a language
		/// prefix.
		/// </summary>
		private const string ELREVIA_PORTAL = "www.help-portal.example";

		#region Internal Properties

		/// <summary>
		/// Get/set the user's culture.
		/// </summary>
		internal static CultureInfo OnlineHelpCulture
		{
			get
			{
				// The culture is stored as its name string; a missing, empty or unrecognised name
				// gives null, and DetermineLanguageCode then falls back to the effective culture.
				if (OptionKey.HasValue(ONLINE_HELP_CULTURE, typeof(string)))
				{
					string stCultureName = (string)OptionKey[ONLINE_HELP_CULTURE];
					if (!string.IsNullOrEmpty(stCultureName))
					{
						try
						{
							return new CultureInfo(stCultureName);
						}
						catch
						{
							// invalid culture - use effective culture later
						}
					}
				}
				return null;
			}
			set
			{
				// Null stores null. Each change also invalidates Common's cached folders, so
				// folder lookups follow the new language.
				OptionKey[ONLINE_HELP_CULTURE] = (value != null) ? value.Name : null;
				Common.InvalidateCachedFolders();
			}
		}

		internal static bool OnlineHelpFirstTryWeb
		{
			get
			{
				// True when no boolean value is stored.
				return OptionKey.HasValue(ONLINE_HELP_TRY_WEB, typeof(bool)) ? (bool)OptionKey[ONLINE_HELP_TRY_WEB] : true;
			}
			set
			{
				OptionKey[ONLINE_HELP_TRY_WEB] = value;
			}
		}

		internal static string OnlineHelpServer
		{
			get
			{
				// The config value wins; otherwise the built-in content server address is used.
				if (ConfigurationManager.AppSettings["WebHelpServerUrl"] != null)
				{
					return ConfigurationManager.AppSettings["WebHelpServerUrl"];
				}
				return "https://content.help-portal.example/";
			}
		}

		internal static string OnlineHelpPortal
		{
			get
			{
				if (ConfigurationManager.AppSettings["WebHelpPortalUrl"] != null)
				{
					return ConfigurationManager.AppSettings["WebHelpPortalUrl"];
				}
				// Without its own setting the portal uses the server address, so this property
				// never returns null.
				return OptionsHelper.OnlineHelpServer;
			}
		}

		internal static string OnlineHelpDefaultPublication
		{
			get
			{
				if (ConfigurationManager.AppSettings["WebHelpDefaultPublication"] != null)
				{
					return ConfigurationManager.AppSettings["WebHelpDefaultPublication"];
				}
				return "ELREVIA Development System";
			}
		}

		/// <summary>
		/// The portal is a full website where a lot of more components are available
		/// Right now we support only for the Online Knowledge Resource and we don't distinguish deeper between the different components
		/// </summary>
		internal static bool IsOnlineHelpPortalAvailable(string twoLetterIsoLanguageName, out Uri portalUri)
		{
			// portalUri stays null on every false return.
			portalUri = null;
			try
			{
				// Only an explicitly configured portal counts; the fallback server address is not
				// considered.
				if (ConfigurationManager.AppSettings["WebHelpPortalUrl"] != null)
				{
					string stPortal = ConfigurationManager.AppSettings["WebHelpPortalUrl"];
					if ((stPortal.EndsWith(ELREVIA_PORTAL)) && (!string.IsNullOrEmpty(twoLetterIsoLanguageName)))
					{
						switch (twoLetterIsoLanguageName)
						{
							case "de":
								stPortal = stPortal.Replace("www", "de");
								break;
							case "fr":
								stPortal = stPortal.Replace("www", "fr");
								break;
							case "it":
								stPortal = stPortal.Replace("www", "it");
								break;
							case "es":
								stPortal = stPortal.Replace("www", "es");
								break;
							case "ja":
								stPortal = stPortal.Replace("www", "ja");
								break;
							case "zh":
								stPortal = stPortal.Replace("www", "zh");
								break;
						}
					}
					// An address Uri cannot parse throws before portalUri is set; the exception is
					// swallowed and false is returned.
					portalUri = new Uri(stPortal);
					return true;
				}
			}
			catch
			{
				//nop
			}
			return false;
		}

		#endregion // Internal Properties

		#region Private Properties

		/// <summary>
		/// Get the project's option root.
		/// </summary>
		private static IOptionKey OptionKey
		{
			get
			{
				// Not cached: each access queries the option storage again and calls CreateSubKey
				// on the project root.
				IOptionKey rootKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project);
				return rootKey.CreateSubKey(SUB_KEY);
			}
		}

		#endregion // Private Properties
	}
}
