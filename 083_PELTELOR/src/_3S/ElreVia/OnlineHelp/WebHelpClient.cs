/*
 * Opens online help pages in the default browser by building addresses under a configured server
 * base URL, each made of a language code, a product folder and a page path. The constructor
 * downloads two lookup tables into static dictionaries that every instance shares: a
 * page-to-product map from listoffiles.json and a library-name map from listofchanges.json.
 * ShowTopic, ShowMainTopic and ShowSearch choose a language, build a content, portal or search
 * address, and pass it to OpenBrowser, which ignores a repeat of the same address within two
 * seconds. IsAvailable and IsTopicAvailable probe the server with HEAD requests, and the three
 * classes at the end are the JSON shapes the tables are read into.
 */
namespace _3S.ElreVia.OnlineHelp
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
	using System.Linq;
	using System.Net;
	using ELREVIA.OnlineHelp;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.OnlineHelp;
	using Newtonsoft.Json;

	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Cannot be changed anymore for compatibility reasons")]
	public class WebHelpClient : IHelpClient
	{

		#region ====================== Lifecycle ======================

		/// <summary>
		/// Set once in the constructor. The Uri constructor throws on a null or malformed server
		/// setting, so a bad option makes construction fail.
		/// </summary>
		private readonly Uri _uriBase;

		/// <summary>Initializes a new instance of the <see cref="WebHelpClient" /> class.</summary>
		public WebHelpClient()
		{
			lock (new object())
			{
				// This must come before the table downloads, because both fetch methods build
				// their URLs from _uriBase.
				_uriBase = new Uri(OptionsHelper.OnlineHelpServer);
				// The tables are static, so later instances reuse them. A table with zero or one
				// entries counts as not yet loaded and is fetched again. The fetch methods swallow
				// errors and return an empty dictionary, so after an offline start each new
				// instance tries the download again.
				if (_dictServerFiles.Count <= 1)
				{
					_dictServerFiles = GetFileProjectMappingTableFromServer();
				}

				if (_dictServerLibraries.Count <= 1)
				{
					_dictServerLibraries = GetLibraryPathsTableFromServer();
				}
			}
		}

		/// <summary>Gets a value indicating whether the Online Help is currently available.</summary>
		public bool IsAvailable
		{
			get
			{
				bool isAccessible = false;
				HttpWebResponse httpWebResponse = null;

				try
				{
					var httpWebRequest = WebRequest.Create(_uriBase) as HttpWebRequest;
					httpWebRequest.Method = "HEAD";
					// The timeout is given in milliseconds, so the value is 10 * 1000 = 10000 ms.
					httpWebRequest.Timeout = OnlineTimeoutSeconds * 1000;
					httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
					httpWebResponse.Close();
				}
				catch (WebException webEx)
				{
					// Timeouts, name-resolution failures and refused connections return false at
					// once. An HTTP error status such as 404 arrives as a ProtocolError that
					// carries a response, and that response is judged below.
					if (webEx.Status != WebExceptionStatus.ProtocolError)
					{
						return false;
					}
					if (webEx.Response is HttpWebResponse exResponse)
					{
						httpWebResponse = exResponse;
					}
				}
				catch (Exception ex)
				{
					System.Diagnostics.Debug.WriteLine($"IsAccessible caught the following Exception: {ex}");
					return false;
				}

				if (httpWebResponse != null)
				{
					switch (httpWebResponse.StatusCode)
					{
						case HttpStatusCode.OK:
						case HttpStatusCode.MultipleChoices:
						case HttpStatusCode.MovedPermanently:
						case HttpStatusCode.Found:
						case HttpStatusCode.NotModified:
						case HttpStatusCode.TemporaryRedirect:
						// A 401 or 404 still shows that a server answered, so both count as
						// available. Any status not listed here, such as 500, leaves isAccessible
						// false.
						case HttpStatusCode.Unauthorized:
						case HttpStatusCode.NotFound:
							isAccessible = true;
							break;
					}

					// HttpStatusCode.PermanentRedirect doesn't exist yet in .NET framework
					if (httpWebResponse.StatusCode == (HttpStatusCode)308)
					{
						isAccessible = true;
					}
				}

				if (isAccessible)
				{
					return true;
				}

				return false;
			}
		}

		#endregion

		#region ====================== Public methods ======================

		/// <summary>
		/// Displays topics associated with the specified keyword.
		/// </summary>
		/// <param name="urls">The url identifiers including the applicable file name of the page to retrieve relative to the root path of the online help.
		/// The url keyword identifies a section of a specific page in the online help. These keywords can be either
		/// internally generated, provided by the object technology information, or from sources that extend from this
		/// interface.</param>
		/// <param name="context">The context that defines the extent of the help requested.</param>
		/// <param name="culture">Determines the languageCode for which help files shall be displayed.</param>
		/// <returns>
		///   <c>true</c> if the help displays successfully in the associated help topic; otherwise, <c>false</c>.
		/// </returns>
		public bool ShowTopic(string[] urls, object context, CultureInfo culture)
		{
			// A null culture falls back inside DetermineLanguageCode. An entry without exactly one
			// '::/' split makes CreateContentUrl throw, and nothing here catches it.
			string languageCode = DetermineLanguageCode(culture);

			return OpenBrowser(BuildContentUri(_uriBase, urls, languageCode));
		}

		/// <summary>
		/// Displays the home page for the online help.
		/// </summary>
		/// <param name="culture">Determines the languageCode for which help files shall be displayed.</param>
		/// <returns>
		///   <c>true</c> if the application can display the main topic; otherwise, <c>false</c>.
		/// </returns>
		public bool ShowMainTopic(CultureInfo culture)
		{
			bool successful;
			// If OptionsHelper supplies a portal address for the language, that address is opened;
			// otherwise the bare server base is opened.
			if (OptionsHelper.IsOnlineHelpPortalAvailable(DetermineLanguageCode(culture), out Uri uriMainTopic))
			{
				successful = OpenBrowser(uriMainTopic);
			}
			else
			{
				successful = OpenBrowser(_uriBase);
			}

			return successful;
		}

		/// <summary>
		/// Displays the search page for the online help.
		/// </summary>
		/// <param name="search">The text to search for in the online help.</param>
		/// <param name="context">The context that defines the extent of the help requested.</param>
		/// <param name="culture">Determines the languageCode for which help files shall be displayed.</param>
		/// <returns>
		///   <c>true</c> if the help displays successfully; otherwise, <c>false</c>.
		/// </returns>
		public bool ShowSearch(string search, object context, CultureInfo culture)
		{
			string stSearchString = search;

			// Passing true keeps only assembly versions with major version 3. Any other context
			// version, or a null context, yields null, and BuildIndexUrl then leaves out the
			// version fragment.
			string stVersion = DetermineAssemblyVersionFromContext(context, true);
			string stLanguageCode = DetermineLanguageCode(culture);

			if (LibManHelper.IsLibrarySearch(stSearchString))
			{
				string stLibName = string.Empty;
				string stLibVersion = string.Empty;
				Guid objectId = Guid.Empty;

				// The ref arguments start as the context version and empty values. Whatever this
				// call writes back decides whether library help is tried.
				LibManHelper.SplitLibrarySearchKeywords(stSearchString, _dictServerLibraries, ref stVersion, ref stLibName, ref stLibVersion, ref objectId);

				// Library help is tried only when a non-empty object id came back.
				// TryOpenLibraryHelp returns false at once if the name or the version is empty.
				if (objectId != Guid.Empty && TryOpenLibraryHelp(_uriBase, stLibName, stVersion, stLanguageCode))
				{
					return true;
				}

				stSearchString = search;
				// The library table is downloaded again here instead of being taken from
				// _dictServerLibraries.
				if (LibManHelper.TryOpenSearchInLibMan(stSearchString, stVersion, GetLibraryPathsTableFromServer()))
				{
					return true;
				}
			}

			// Only the text before the first '&' becomes the query. For example, "TON&x=1"
			// searches for "TON".
			if (!string.IsNullOrEmpty(stSearchString) && stSearchString.Contains("&"))
			{
				stSearchString = stSearchString.Split('&')[0];
			}

			// A null search becomes an empty query, which gives a URL ending in "search.html?q=".
			stSearchString = stSearchString ?? string.Empty;

			return OpenBrowser(BuildIndexUrl(_uriBase, stSearchString, stVersion, stLanguageCode));
		}

		#endregion

		#region ====================== Check if page exists ======================

		/// <summary>
		/// Gets the file to project mapping table from the web-server
		/// </summary>
		private Dictionary<string, string> GetFileProjectMappingTableFromServer()
		{
			var dict = new Dictionary<string, string>();

			WebClient wcli = null;
			try
			{
				wcli = new WebClient();

				string stLanguageCode = DetermineLanguageCode(OptionsHelper.OnlineHelpCulture);
				string stListOfFilesUrl = _uriBase.AbsoluteUri;
				if (!stListOfFilesUrl.EndsWith("/"))
				{
					stListOfFilesUrl += "/";
				}
				stListOfFilesUrl += stLanguageCode + @"/" + _stListOfFilesJson;

				string stJson = wcli?.DownloadString(stListOfFilesUrl);
				if (!string.IsNullOrEmpty(stJson))
				{
					var data = JsonConvert.DeserializeObject<ImportProjectFileListData>(stJson);

					if (data != null && data.mapping != null && data.mapping.Count > 0)
					{
						foreach (ImportProjectFileMapping mapp in data.mapping)
						{
							GetFileProjectFromMapping(dict, mapp);
						}
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				wcli?.Dispose();
			}

			return dict;
		}

		/// <summary>
		/// For each file, the first mapping seen wins, except that a later mapping from the default
		/// publication replaces it. Empty names and NOT_AN_ELEMENT placeholders are skipped.
		/// Example: a.html listed under X and then under the default publication ends up mapped to
		/// the default publication.
		/// </summary>
		private static void GetFileProjectFromMapping(Dictionary<string, string> dict, ImportProjectFileMapping mapp)
		{
			if (!string.IsNullOrEmpty(mapp.Project) && (mapp.Project != NOT_AN_ELEMENT))
			{
				foreach (string file in mapp.Files)
				{
					if (!string.IsNullOrEmpty(file) && (file != NOT_AN_ELEMENT))
					{
						if (!dict.ContainsKey(file))
						{
							dict.Add(file, mapp.Project);
						}
						else if (mapp.Project == OptionsHelper.OnlineHelpDefaultPublication)
						{
							System.Diagnostics.Debug.WriteLine("WebHelpClient: Updating mapping of '" + file + "' from '" +
							                                   dict[file] + "' to '" + mapp.Project + "'.");
							dict[file] = mapp.Project;
						}
						else
						{
							System.Diagnostics.Debug.WriteLine(
								"WebHelpClient: Cannot add '" + file + "' from '" + mapp.Project +
								"' to list as list already contains '" + file + "' from '" + dict[file] + "'.");
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the same content URL as ShowTopic but only probes it with HEAD. The result is
		/// true only for a 200 OK response. Any exception inside the try, including a 404 raised as
		/// WebException, gives false.
		/// </summary>
		internal bool IsTopicAvailable(string[] urls, CultureInfo cultureInfo)
		{
			var uriBase = _uriBase;
			// A base of localhost:4200 is swapped for _stLocalHostWithPort for this probe only;
			// ShowTopic keeps the original base.
			if (uriBase.Port == 4200 && uriBase.Host == "localhost")
			{
				uriBase = new Uri(_stLocalHostWithPort);
			}

			var isAvailable = false;
			var stLanguageCode = this.DetermineLanguageCode(cultureInfo);
			var url = this.BuildContentUri(uriBase, urls, stLanguageCode);

			var webRequest = WebRequest.Create(url);
			webRequest.Method = "HEAD";
			try
			{
				using (var webResponse = webRequest.GetResponse() as HttpWebResponse)
				{
					if (webResponse.StatusCode == HttpStatusCode.OK)
					{
						isAvailable = true;
					}
				}
			}
			catch
			{
				// ignored
			}

			return isAvailable;
		}

		#endregion

		#region ====================== Build Urls ======================

		/// <summary>
		/// The languages the server offers. Index 0, "en", is the fallback. Entries are compared
		/// with TwoLetterISOLanguageName, so "de-AT" matches "de".
		/// </summary>
		private readonly List<string> WEBHELP_LANGUAGE_CODES = new List<string> { "en", "de", "fr", "it", "es", "pt", "ru", "tr", "zh", "ja" };

		/// <summary>
		/// The culture is resolved in this order: the given culture, then
		/// OptionsHelper.OnlineHelpCulture, then ComponentManager's effective culture. A language
		/// that is not in the list, such as "nl", or no culture at all, gives "en".
		/// </summary>
		private string DetermineLanguageCode(CultureInfo cultureInfo)
		{
			string stLanguageCode = WEBHELP_LANGUAGE_CODES[0];

			if (cultureInfo == null)
			{
				cultureInfo = OptionsHelper.OnlineHelpCulture ?? ComponentManager.Singleton.EffectiveCulture;
			}

			if ((cultureInfo != null) && WEBHELP_LANGUAGE_CODES.Contains(cultureInfo.TwoLetterISOLanguageName))
			{
				stLanguageCode = cultureInfo.TwoLetterISOLanguageName;
			}

			return stLanguageCode;
		}

		private string DetermineAssemblyVersionFromContext(object context, bool bUseElreviaVersionOnly)
		{
			string stVersion = null;

			if (context != null)
			{
				Version version = context.GetType().Assembly.GetName().Version;
				if (bUseElreviaVersionOnly)
				{
					if (version.Major == 3)
					{
						stVersion = version.ToString();
					}
				}
				else
				{
					stVersion = version.ToString();
				}
			}

			return stVersion;
		}

		#region ----------------- Index Url ------------------

		private Uri BuildIndexUrl(Uri stUriBase, string stKeyword, string stVersion, string stLanguageCode)
		{
			if (string.IsNullOrEmpty(stLanguageCode))
			{
				stLanguageCode = @"en";
			}

			// special case chinese, because OnlineHelpPortal-Language-Code is different
			if (stLanguageCode == @"zh")
			{
				// DetermineLanguageCode only yields codes from its list, so "zh" is the only
				// Chinese form that arrives here.
				stLanguageCode = @"zh-CHS";
			}

			string stUrl = stLanguageCode + @"/search.html?q=" + stKeyword;
			if (Version.TryParse(stVersion, out Version _))
			{
				stUrl = stUrl + @"#version_" + stVersion;
			}

			return new Uri(stUriBase, stUrl);
		}

		#endregion

		#region ----------------- Content Url ------------------

		private Uri BuildContentUri(Uri stUriBase, string[] urls, string stLanguageCode)
		{
			string stUrl = CreateContentUrl(urls, stLanguageCode);

			return new Uri(stUriBase, stUrl);
		}

		private string CreateContentUrl(string[] urls, string stLanguageCode)
		{
			// A null array gives an empty relative URL, so BuildContentUri resolves to the base
			// address itself.
			if (urls == null)
			{
				return string.Empty;
			}

			string stUrl = urls[0];
			// When there are several entries, the first one containing "::/_" is used. Example:
			// {"a.chm::/x.htm", "b.chm::/_y.htm"} picks the second. If no entry contains it, the
			// first entry stays.
			if (urls.Length > 1)
			{
				foreach (string s in urls.Where(x => x.Contains(NEW_SCHOOL_LINK)))
				{
					stUrl = s;
					break;
				}
			}

			// An entry must split into exactly "<product>::/<path>", e.g.
			// "core.chm::/_fenvavel_intro.htm" gives product "core.chm" and path "_fenvavel_intro.htm"; any
			// other shape throws.
			string[] urlSegments = stUrl.Split(new[] { "::/" }, StringSplitOptions.RemoveEmptyEntries);

			if (urlSegments.Length != 2)
			{
				throw new ArgumentOutOfRangeException(@"urls", urls[0], @"AssociatedOnlineHelp-urls must contain '::/'!");
			}

			string stProduct = urlSegments[0];
			string stLocalPath = urlSegments[1];

			// Server pages use ".html", so "_fenvavel_intro.htm" becomes "_fenvavel_intro.html".
			if (stLocalPath.EndsWith(@".htm"))
			{
				stLocalPath += "l";
			}

			// The product is looked up after ".html" has been added, so keys in the server table
			// and in the prefix map are matched against .html page names.
			stProduct = GetProductName(stProduct, stLocalPath);

			if (string.IsNullOrEmpty(stLanguageCode))
			{
				stLanguageCode = @"en";
			}

			// special case chinese, because OnlineHelpPortal-Language-Code is different
			if (stLanguageCode == @"zh")
			{
				stLanguageCode = @"zh-CHS";
			}

			// Example: "de" + "/" + product + "/" + "_fenvavel_intro.html", resolved against the base
			// address.
			return stLanguageCode + @"/" + stProduct + @"/" + stLocalPath;
		}

		/// <summary>
		/// The server table takes priority. A page that is not in the table gets its product from
		/// the given name first and then from its file-name prefix.
		/// </summary>
		private string GetProductName(string stProduct, string stUrl)
		{
			string stProductName;

			if ((_dictServerFiles != null) && _dictServerFiles.ContainsKey(stUrl))
			{
				stProductName = _dictServerFiles[stUrl];
			}
			else
			{
				stProductName = stProduct;
				// Example: "plc.chm" becomes "plc"; a name without ".chm" is kept whole.
				if (stProduct.Contains(@".chm"))
				{
					stProductName = stProduct.Substring(0, stProduct.IndexOf(@".chm", StringComparison.Ordinal));
				}

				// Any "core." product maps to "elrevia", which in turn maps to the configured
				// default publication.
				if (stProductName.StartsWith(@"core."))
				{
					stProductName = @"elrevia";
				}

				if (stProductName == @"elrevia")
				{
					stProductName = OptionsHelper.OnlineHelpDefaultPublication;
				}

				// This map is rebuilt on every call that misses the server table. When the page
				// name starts with one of its keys, that key's value replaces any name set above,
				// including the default publication. A page that matches no key keeps the name it
				// already had.
				var fileMap = new Dictionary<string, string>
				{
					{ "ac_", "ELREVIA Application Composer" },
					{ "_cas_", "ELREVIA Automation Server" },
					{ "_bacnet_", "ELREVIA BACnet" },
					{ "_can_", "ELREVIA CANbus" },
					{ "_fenvavel_cfc_", "ELREVIA CFC" },
					{ "_fenvavel_cmd_cfc_", "ELREVIA CFC" },
					{ "_bbb_", "ELREVIA Control for BeagleBone SL" },
					{ "_empc_", "ELREVIA Control for emPC-A-iMX6 SL" },
					{ "_iot", "ELREVIA Control for IOT2000 SL" },
					{ "_lnxarm_", "ELREVIA Control for Linux ARM SL" },
					{ "_lnxarm64_", "ELREVIA Control for Linux ARM64 SL" },
					{ "_lnx_", "ELREVIA Control for Linux SL" },
					{ "_pfc", "ELREVIA Control for PFCx SL" },
					{ "_next", "ELREVIA Control for PLCnext SL" },
					{ "_rbp_", "ELREVIA Control for Raspberry Pi SL" },
					{ "_tp6_", "ELREVIA Control for OBLERIO TP600 SL" },
					{ "depictor_", "ELREVIA Depictor" },
					{ "_eglnx_", "ELREVIA Edge Gateway for Linux" },
					{ "eplan_", "ELREVIA EPLAN Exchange" },
					{ "_ecat_", "ELREVIA EtherCAT" },
					{ "_ecad_", "ELREVIA EtherCAT" },
					{ "_enic_", "ELREVIA EtherNetIP" },
					{ "_enad_", "ELREVIA Ethernet Adapter" },
					{ "_git_", "ELREVIA Git" },
					{ "_inst_", "ELREVIA Installer" },
					{ "_iolk_", "ELREVIA IO-Link" },
					{ "_fenvavel_fbd_ld_il", "ELREVIA LD FBD" },
					{ "_fenvavel_cmd_fbd_ld_il", "ELREVIA LD FBD" },
					{ "_mod_", "ELREVIA Modbus" },
					{ "_memtools_", "ELREVIA Memory Tools" },
					{ "_pbdp_", "ELREVIA PROFIBUS" },
					{ "_prf_", "ELREVIA Profiler" },
					{ "_pnio_", "ELREVIA PROFINET" },
					{ "_rdncy_", "ELREVIA Redundancy" },
					{ "_fenvavel_redundancy_", "ELREVIA Redundancy" },
					{ "_fenvavel_edt_redundancy_", "ELREVIA Redundancy" },
					{ "_rtslext_", "ELREVIA Control SL Extension" },
					{ "sil2_", "ELREVIA Safety SIL2" },
					{ "sil3_", "ELREVIA Safety Extension" },
					{ "_sec", "Security" },
					{ "_csa_", "ELREVIA Security Agent" },
					{ "_serc_", "ELREVIA Sercos" },
					{ "_sm_light_", "ELREVIA SoftMotion Light" },
					{ "_sm_", "ELREVIA SoftMotion" },
					{ "_san_", "ELREVIA Static Analysis" },
					{ "_sto_", "ELREVIA Store" },
					{ "_svn_", "ELREVIA SVN" },
					{ "_tm_", "ELREVIA Test Manager" },
					{ "_uml_", "ELREVIA UML" },
					{ "_visu_", "ELREVIA Visualization" },
				};

				foreach (var v in fileMap.Keys)
				{
					if (stUrl.StartsWith(v))
					{
						stProductName = fileMap[v];
						break;
					}
				}
			}

			// A null default publication becomes an empty product, which gives a URL like
			// "en//page.html".
			return stProductName ?? string.Empty;
		}
		#endregion

		#endregion

		#region ====================== Open browser ======================

		/// <summary>
		/// Both fields are static, so the two-second suppression applies across all instances and
		/// all callers of OpenBrowser.
		/// </summary>
		private static Uri _lastUrl;
		private static DateTime _lastTime;
		private static readonly TimeSpan BLOCK_TIME = new TimeSpan(0, 0, 2);

		public static int OnlineTimeoutSeconds => 10;

		public static bool OpenBrowser(Uri uriLink)
		{
			bool successful = false;
			var now = DateTime.Now;
			// The Uri equality operator compares addresses, so an equal address built anew still
			// counts as a repeat. Example: the same page requested at 10.0 s and again at 11.5 s
			// returns false the second time, while a request at 12.1 s opens it.
			if ((uriLink == _lastUrl) && (now - _lastTime < BLOCK_TIME))
			{
				return successful;
			}

			// These are recorded before the launch, so a failed launch also blocks a retry of the
			// same address for two seconds.
			_lastUrl = uriLink;
			_lastTime = now;
			try
			{
				// The busy cursor shows only while Process.Start runs and is reset in finally,
				// even if the start throws. Any failure to start the URL gives false.
				System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.AppStarting;
				Process.Start(new ProcessStartInfo(uriLink.ToString()));
				successful = true;
			}
			catch (Exception)
			{
			}
			finally
			{
				System.Windows.Input.Mouse.OverrideCursor = null;
			}

			return successful;
		}

		#endregion

		#region ====================== Open Library Help ======================

		/// <summary>
		/// Gets the library paths table from the web-server
		/// </summary>
		private Dictionary<string, string> GetLibraryPathsTableFromServer()
		{
			// Always reads the English listofchanges.json. Keys are lower-cased library folder
			// names and values keep the original spelling; for example,
			// "libs/Util/Current/index.html" adds "util" -> "Util". Paths outside libs/ or not
			// ending in Current/index.html are skipped, and the first spelling of a name wins.
			var dict = new Dictionary<string, string>();

			WebClient wcli = null;
			try
			{
				wcli = new WebClient();

				string stLanguageCode = "en"; // we do not really care for the language-code, but a result always should be found
				string stListOfChangesUrl = _uriBase.AbsoluteUri;
				if (!stListOfChangesUrl.EndsWith("/"))
				{
					stListOfChangesUrl += "/";
				}
				stListOfChangesUrl = stListOfChangesUrl + stLanguageCode + @"/" + _stListOfChangesJson;

				string stJson = wcli?.DownloadString(stListOfChangesUrl);
				if (string.IsNullOrEmpty(stJson))
				{
					return dict;
				}
				var changes = JsonConvert.DeserializeObject<List<ImportPathUpdated>>(stJson);

				if (changes == null || changes.Count <= 0)
				{
					return dict;
				}

				foreach (ImportPathUpdated change in changes)
				{
					if (change.Path.StartsWith("libs/") && change.Path.Contains("/Current/index.html"))
					{
						// Substring(5) drops "libs/", and the first path segment after it is the
						// library folder.
						string stName = change.Path.Substring(5).Split('/')[0];
						if (!dict.ContainsKey(stName.ToLower()))
						{
							dict.Add(stName.ToLower(), stName);
						}
					}
				}
			}
			catch (Exception)
			{
				// No internet, do nothing!
			}
			finally
			{
				wcli?.Dispose();
			}

			return dict;
		}

		/// <summary>
		/// Returns false without any network access when the name or the version is empty. The
		/// version only decides whether the attempt is made; it is not part of the URL.
		/// </summary>
		private bool TryOpenLibraryHelp(Uri uriBase, string stLibName, string stLibVersion, string stLanguageCode)
		{
			bool hasBeenSuccessful = false;

			if (string.IsNullOrEmpty(stLibName) || string.IsNullOrEmpty(stLibVersion))
			{
				return false;
			}

			if (string.IsNullOrEmpty(stLanguageCode))
			{
				stLanguageCode = @"en";
			}

			try
			{
				WebClient webClient = new WebClient();
				try
				{
					// This method creates the WebClient and disposes it in finally. Exceptions
					// from the display step are only written to the debug output.
					hasBeenSuccessful |= TryDisplayLibraryInBrowser(uriBase, stLibName, stLanguageCode, webClient);
				}
				finally
				{
					webClient?.Dispose();
				}
			}
			catch (Exception e)
			{
				Debug.WriteLine(@"Exception occurred when trying to open LibraryOnlineHelp: '" + e.Message + @"'");
			}

			return hasBeenSuccessful;
		}

		/// <summary>
		/// Downloads &lt;base&gt;/&lt;lang&gt;/libs/&lt;name&gt;/Current/index.html only to check
		/// that it exists. If that fails for a language other than English, it tries the en/ path.
		/// Example: if de fails and en succeeds, ".../en/libs/Util/Current/index.html" is opened.
		/// </summary>
		private static bool TryDisplayLibraryInBrowser(Uri uriBase, string stLibName, string stLanguageCode, WebClient wcli)
		{
			bool successful = false;

			string stListOfFilesUrl = uriBase.AbsoluteUri;
			if (!stListOfFilesUrl.EndsWith("/"))
			{
				stListOfFilesUrl += "/";
			}

			string stIndexUrl = string.Empty;
			string stIndexHtmlSource = string.Empty;

			// try download with selected language
			try
			{
				stIndexUrl = stListOfFilesUrl + stLanguageCode + @"/libs/" + stLibName + @"/Current/index.html";
				stIndexHtmlSource = wcli.DownloadString(new Uri(stIndexUrl));
			}
			catch
			{
				// ignored
			}

			// try download in EN-Language, so standard library-help can be accessed only with EN-server-help-version
			if (string.IsNullOrEmpty(stIndexHtmlSource) && (stLanguageCode != @"en"))
			{
				try
				{
					stIndexUrl = stListOfFilesUrl + @"en/libs/" + stLibName + @"/Current/index.html";
					stIndexHtmlSource = wcli.DownloadString(new Uri(uriBase, stIndexUrl));
				}
				catch
				{
					// ignored
				}
			}

			if (!string.IsNullOrEmpty(stIndexHtmlSource))
			{
				// Returns true once the page has downloaded, whatever OpenBrowser reports.
				OpenBrowser(new Uri(uriBase, stIndexUrl));
				successful = true;
			}

			return successful;
		}

		#endregion

		#region ====================== Fields ======================

		/// <summary>
		/// Both tables are static and start empty, so the constructor's count check triggers the
		/// first download.
		/// </summary>
		private static Dictionary<string, string> _dictServerFiles = new Dictionary<string, string>();
		private static Dictionary<string, string> _dictServerLibraries = new Dictionary<string, string>();
		/// <summary>
		/// Used only by IsTopicAvailable as the replacement for a localhost:4200 base.
		/// </summary>
		private readonly string _stLocalHostWithPort = @"http://localhost:8000";
		/// <summary>
		/// A placeholder value in listoffiles.json that marks a project or file to skip.
		/// </summary>
		private const string NOT_AN_ELEMENT = @"__dummy__";
		private const string _stListOfFilesJson = @"listoffiles.json";
		private const string _stListOfChangesJson = @"listofchanges.json";
		/// <summary>
		/// Matches entries whose page part starts with an underscore; CreateContentUrl prefers such
		/// entries.
		/// </summary>
		private readonly string NEW_SCHOOL_LINK = @"::/_";

		#endregion
	}

	#region ====================== additional classes ======================

	/// <summary>
	/// Root object of listoffiles.json, bound by property name. Of its two properties,
	/// GetFileProjectMappingTableFromServer reads only mapping.
	/// </summary>
	public class ImportProjectFileListData
	{
		public ImportProjectFileListData()
		{
		}

		[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "naming has to match elements of json-file")]
		public string language { get; set; }

		[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "naming has to match elements of json-file")]
		public List<ImportProjectFileMapping> mapping { get; set; }
	}

	/// <summary>
	/// One element of the mapping array: a project folder name and the page file names that belong
	/// to it.
	/// </summary>
	public class ImportProjectFileMapping
	{
		public ImportProjectFileMapping()
		{
		}

		[JsonProperty("project")]
		public string Project { get; set; }

		[JsonProperty("files")]
		public List<string> Files { get; set; }
	}

	/// <summary>
	/// One element of the listofchanges.json array. GetLibraryPathsTableFromServer reads only Path,
	/// and the updated value is kept as an unparsed string.
	/// </summary>
	public class ImportPathUpdated
	{
		public ImportPathUpdated()
		{
		}

		[JsonProperty("path")]
		public string Path { get; set; }

		[JsonProperty("updated")]
		public string Timestamp { get; set; }
	}

	#endregion
}
