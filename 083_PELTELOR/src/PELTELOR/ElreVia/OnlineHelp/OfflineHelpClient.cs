/*
 * Opens pages of a locally installed help collection in the default handler through file URIs. The
 * constructor resolves the collection folder from a settings ini file, builds a URI base from it
 * and records whether the folder exists. The folder is cached in a static field that all instances
 * share. Topic, main-page and search requests each pick a language folder and build a URI under
 * that base. Each then goes through OpenBrowser, which drops a repeat of the same URI within two
 * seconds. Library searches are first offered to LibManHelper with the shared library table before
 * a plain search page is opened.
 */
using System;
using System.IO;
using System.Net;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IniFiles;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using System.Xml.Serialization;
using System.Reflection;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.OnlineHelp
{
	/// <summary>
	/// The primary implementation of the OnlineHelp using offline WebHelp
	/// </summary>
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes", Justification = "<Pending>")]
	public class OfflineHelpClient : ELREVIA.OnlineHelp.IHelpClient
	{
		#region constructor ... features

		public OfflineHelpClient()
		{
			// Resolves and caches the collection folder. DetermineLanguageCode later reads the
			// same static field, so this call has to happen before any navigation.
			DOKU_DIR = GetRepositoryLocation();
			DOKU_BASE_URL = "file:///" + DOKU_DIR.Replace("\\", "/").Replace(" ", "%20");

			// Checked once per instance; IsAvailable keeps reporting this value even if the folder
			// appears or disappears later.
			_dokuAccessible = Directory.Exists(DOKU_DIR);

			lock (new object())
			{
				if (_dictOfflineLibraries.Count <= 1)
				{
					_dictOfflineLibraries = GetLibraryPathsTableFromFolder();
				}
			}
		}

		public bool IsAvailable
		{
			get
			{
				return _dokuAccessible;
			}
		}
		#endregion ------------------ constructor

		#region navigation

		public bool ShowTopic(string[] urls, object context, System.Globalization.CultureInfo culture)
		{
			// The language is determined before the null check, so a missing language folder is
			// reported even when urls is null.
			string stDocLangId = DetermineLanguageCode(culture);
			if (urls == null)
			{
				return false;
			}
			// Without a preferred entry the first URL is used; an empty array throws
			// IndexOutOfRangeException here.
			string stUrl = urls[0];
			if (urls.Length > 1)
			{
				foreach (string url in urls)
				{
					// With several URLs the first one whose topic starts with an underscore after
					// '::/' wins, e.g. of a.chm::/x.htm and a.chm::/_x.htm the second is chosen.
					if (url.Contains(NEW_SCHOOL_LINK))
					{
						stUrl = url;
						break;
					}
				}
			}
			// Splits container from topic: a.chm::/_x.htm gives a.chm and _x.htm. Empty pieces are
			// dropped, so ::/x.htm yields one piece and throws below, just like a URL with no
			// separator or with two.
			string [] StringArray = stUrl.Split(new string[] { "::/" }, StringSplitOptions.RemoveEmptyEntries);
			if (StringArray.Length != 2)
			{
				throw new ArgumentOutOfRangeException("urls", urls[0], "AssociatedOnlineHelp-urls must contain '::/'!");
			}
			string doc = StringArray[1];
			// Only .htm is rewritten, so _x.htm becomes _x.html; other extensions pass unchanged.
			if (doc.EndsWith(".htm"))
			{
				doc += "l";
			}
			// default: /de/index.html
			string stUri = DOKU_BASE_URL + "/" + stDocLangId + "/" + doc;

			// False when the same URI was opened within the last two seconds or the start failed.
			return OpenBrowser(stUri);
		}

		/// <summary>
		/// Opens the language folder's index.html, e.g. the URI base followed by /en/index.html for
		/// an English culture.
		/// </summary>
		public bool ShowMainTopic(System.Globalization.CultureInfo culture)
		{
			// default: /de/index.html
			string stUri = DOKU_BASE_URL + "/" + DetermineLanguageCode(culture) + "/index.html";
			return OpenBrowser(stUri);
		}

		public bool ShowSearch(string search, object context, System.Globalization.CultureInfo culture)
		{
			string search2 = search;
			string version;
			string language_code;
			// A version string comes back only when the context object's assembly has major
			// version 3; otherwise, and for a null context, it is null.
			version = DetermineAssemblyVersionFromContext(context, true); // use true when showing in context
			language_code = DetermineLanguageCode(culture);

			if (LibManHelper.IsLibrarySearch(search2))
			{
				string libName = string.Empty;
				string version2 = string.Empty; //for old and new double version
				Guid OnlineHelpVia = Guid.Empty;
				// Splits the keyword into library name and versions using the shared library
				// table; version may be overwritten through its ref parameter.
				LibManHelper.SplitLibrarySearchKeywords(search2, _dictOfflineLibraries, ref version, ref libName, ref version2, ref OnlineHelpVia);
				// Only a keyword that yields a non-empty help id tries the library's own help;
				// otherwise, or when that fails, LibManHelper gets the search.
				if (OnlineHelpVia != Guid.Empty)
				{
					if (TryOpenLibraryHelp(DOKU_BASE_URL, libName, version, language_code))
						return true;
				}
				search2 = search;
				if (LibManHelper.TryOpenSearchInLibMan(search2, version, _dictOfflineLibraries))
				{
					return true;
				}
			}

			// Only the text before the first '&' is searched, so abc&def searches abc and the
			// keyword cannot add further query parameters to the URI.
			if (!string.IsNullOrEmpty(search2) && search2.Contains("&"))
			{
				search2 = search2.Split(new char[] { '&' })[0]; //no concatenation
			}

			// A null keyword gives an empty search, i.e. index.html?search= with nothing after it.
			if (search2 == null)
			{
				search2 = string.Empty;
			}

			string stUri = DOKU_BASE_URL + "/" + language_code + "/" + "index.html?search=" + search2;

			return OpenBrowser(stUri);
		}
		#endregion ------------------ navigation

		#region private members

		/// <summary>
		/// Reads the base directory of the help collection from settings-file.
		/// The file is different based on the OEM-project.
		/// </summary>
		/// <returns>base-dir</returns>
		public static string GetRepositoryLocation()
		{
			// Later calls return the cached folder; since the field is static, every instance
			// shares the first result and a changed ini file is not reread.
			if (!string.IsNullOrEmpty(s_stRepositoryLocation))
				return s_stRepositoryLocation;

			try
			{
				// The ini file sits in the Settings folder under the component manager's root, and
				// a relative repository entry is resolved against that Settings folder, not the
				// root.
				string stRoot = Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");
				string stConfig = Path.Combine(stRoot, "RepositoryLocations.ini");
				if (AuthFile.Exists(stConfig))
				{
					IniFile ini = new IniFile();
					ini.Load(stConfig);
					IniSection section = ini.ReadSection(REPOSITORY_SECTION);
					if (null != section)
					{
						IniSectionEntry entry = section.GetSectionEntry(REPOSITORY_ENTRY);
						if (null != entry)
						{
							// The fixed Offline Help subfolder is appended, e.g. entry ..\Docs
							// under root R resolves via R\Settings\..\Docs to R\Docs\Offline Help.
							s_stRepositoryLocation = Path.Combine(EnsureAbsolutePath(stRoot, entry.GetValue()), OFFLINEHELP_DIRNAME);
						}
					}
				}
			}
			catch
			{
				//nop
			}

			// Reached when the ini file, its section or entry is missing or reading threw; falls
			// back to a fixed subfolder of the sandbox's common application data path.
			if (string.IsNullOrEmpty(s_stRepositoryLocation))
			{
				// default: documentation folder for antique installations only!
				s_stRepositoryLocation = Path.Combine(APEnvironment.SandboxService.CommonAppDataPath, "ELREVIA", OFFLINEHELP_DIRNAME);
			}

			return s_stRepositoryLocation;
		}

		private static string EnsureAbsolutePath(string stRootPath, string stRepoPath)
		{
			string stRepositoryLocation;
			// A path such as \Docs counts as rooted but has no drive, so it is treated like a
			// relative one: with root R\Settings it becomes R\Settings\Docs.
			if (!Path.IsPathRooted(stRepoPath) || Path.GetPathRoot(stRepoPath).Equals(@"\"))
			{
				// try again relative to current directory first.
				if (stRepoPath.StartsWith(Path.DirectorySeparatorChar.ToString()))
				{
					// The leading separator must go because Path.Combine returns a rooted second
					// path unchanged and would drop the root.
					stRepoPath = stRepoPath.TrimStart(new char[] { Path.DirectorySeparatorChar });
				}
				stRepositoryLocation = Path.Combine(stRootPath, stRepoPath);
			}
			else
			{
				// Drive-qualified or UNC paths such as D:\Docs are used as they are.
				stRepositoryLocation = stRepoPath;
			}
			// GetFullPath collapses .. segments in the combined path.
			return Path.GetFullPath(stRepositoryLocation);
		}

		// launch browser over http/file, prevent repetitive multi-browsers for multiple clicks/keys
		//		Assume no normal user is able to trigger repetitiveness that fast.
		private bool OpenBrowser(string stUrl)
		{
			bool bResult = false;
			DateTime now = DateTime.Now;
			// Only an identical URI within BLOCK_TIME is dropped; a different one opens at once.
			// Same topic at 0 s, 1.5 s and 2.5 s: opens, is dropped, opens again, since the
			// dropped call did not move the time stamp.
			if (stUrl == _lastUrl && (now - _lastTime) < BLOCK_TIME)
			{
				return false;
			}

			// Stored before the start attempt, so a URI whose start failed is also blocked for the
			// next two seconds.
			_lastUrl = stUrl;
			_lastTime = now;

			try
			{
				// The busy cursor is shown only during the start; the finally block resets it even
				// when Process.Start throws, and any exception leaves the result false.
				System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.AppStarting;
				System.Diagnostics.Process.Start(new ProcessStartInfo(stUrl)); // use target's default-browser
				bResult = true;
			}
			catch (Exception)
			{
				//nop
			}
			finally
			{
				System.Windows.Input.Mouse.OverrideCursor = null;
			}

			return bResult;
		}

		private string DetermineLanguageCode(System.Globalization.CultureInfo cultureInfo)
		{
			// The first list entry is the default when no culture is found or no code matches,
			// e.g. a culture with language nl gives de.
			string stLangID = WEBHELP_LANGUAGE_CODES[0];

			// A null argument is replaced by the stored help culture and then by the application's
			// effective culture.
			if (cultureInfo == null)
			{
				cultureInfo = OptionsHelper.OnlineHelpCulture;
				if (cultureInfo == null)
				{
					cultureInfo = ComponentManager.Singleton.EffectiveCulture;
				}
			}

			if (cultureInfo != null)
			{
				foreach (string lngId in WEBHELP_LANGUAGE_CODES)
				{
					// Prefix match on the two-letter name, so fr-CA selects fr and any zh culture
					// selects zh-CHS; the first match in list order wins.
					if (lngId.StartsWith(cultureInfo.TwoLetterISOLanguageName, StringComparison.InvariantCulture))
					{

						// Relies on s_stRepositoryLocation being filled by GetRepositoryLocation.
						// A missing language folder is reported as an error message, but the code
						// is still returned and used.
						if (!Directory.Exists(Path.Combine(s_stRepositoryLocation, lngId)))
						{
							APEnvironment.MessageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_LanguageNotAvailable, lngId), Severity.Error));
						}

						stLangID = lngId;
						break;
					}
				}
			}
			return stLangID;
		}

		private string DetermineAssemblyVersionFromContext(object context, bool bUseElreviaVersionOnly)
		{
			string stRealVersion = null;
			if (context != null)
			{
				// override the project's version - it's okay in 95% of all cases
				Version version = context.GetType().Assembly.GetName().Version;
				if (bUseElreviaVersionOnly)
				{
					// V2 must not be concatinated to V3 links!
					if (version.Major == 3)
					{
						stRealVersion = version.ToString();
					}
				}
				else
				{
					stRealVersion = version.ToString();
				}
			}
			return stRealVersion;
		}
		private const string REPOSITORY_SECTION = "Configuration";
		private const string REPOSITORY_ENTRY = "RepositoryRoot";
		private const string OFFLINEHELP_DIRNAME = "Offline Help";
		/// <summary>
		/// Shared by every instance; empty means GetRepositoryLocation has not resolved it yet.
		/// </summary>
		private static string s_stRepositoryLocation = string.Empty;

		private readonly string DOKU_DIR;
		private readonly string DOKU_BASE_URL;
		private readonly bool _dokuAccessible;
		/// <summary>
		/// The last URI and time are per instance, so the two-second block only covers repeated
		/// calls on the same client object.
		/// </summary>
		private string _lastUrl;
		private DateTime _lastTime;
		private readonly TimeSpan BLOCK_TIME = new TimeSpan(0, 0, 2);
		/// <summary>
		/// Order matters: the first entry is the default language and the first prefix match wins.
		/// </summary>
		private readonly List<string> WEBHELP_LANGUAGE_CODES = new List<string>(new string[] {
			"de",
			"en",
			"es",
			"fr",
			"it",
			"ja",
			"pt",
			"ru",
			"tr",
			"zh-CHS"
		});

		private readonly string NEW_SCHOOL_LINK = "::/_";

		/// <summary>
		/// Static table shared by all instances and handed to LibManHelper for splitting and
		/// searching library keywords.
		/// </summary>
		private static Dictionary<string, string> _dictOfflineLibraries = GetLibraryPathsTableFromFolder();

		private static Dictionary<string, string> GetLibraryPathsTableFromFolder()
		{
			Dictionary<string, string> dictOfflineLibraries = new Dictionary<string, string>();
			return dictOfflineLibraries;
		}

		private bool TryOpenLibraryHelp(string uriBase, string stLibName, string stLibVersion, string stLanguageCode)
		{
			bool bResult = false;

			// Both library name and version are required; without either nothing is attempted.
			if (string.IsNullOrEmpty(stLibName)
			  || string.IsNullOrEmpty(stLibVersion))
			{
				return false;
			}
			if (string.IsNullOrEmpty(stLanguageCode))
			{
				stLanguageCode = "en"; // fallback for LibraryOnlineHelp
			}

			// The WebClient lives only for this call and is disposed in finally, whether the
			// attempt returns or throws.
			WebClient wcli = null;
			try
			{
				wcli = new WebClient();
				bResult = TryDisplayLibraryInBrowser(uriBase, stLibName, stLanguageCode, wcli);
			}
			catch (Exception ex)
			{
				// Exceptions go only to debug output and the method returns false.
				System.Diagnostics.Debug.WriteLine("Exception occurred when trying to open LibraryOnlineHelp: '" + ex.Message + "'");
			}
			finally
			{
				if (wcli != null)
					wcli.Dispose();
			}
			return bResult;
		}

		[SuppressMessage("Major Code Smell", "S1172:Unused method parameters should be removed", Justification = "<Pending>")]
		private static bool TryDisplayLibraryInBrowser(string uriBase, string stLibName, string stLanguageCode, WebClient wcli)
		{
			bool bResult = false;

			return bResult;
		}
		#endregion
	}
}
