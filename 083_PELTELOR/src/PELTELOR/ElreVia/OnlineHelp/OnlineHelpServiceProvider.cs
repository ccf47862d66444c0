/*
 * Connects the help service to the component framework. The provider obtains a service from
 * Common. OnlineHelpService turns menu commands and context-help requests into calls on the help
 * client that Common.GetHelpClient returns for the active culture, fetched anew on each call.
 * Topic and keyword requests share one static time stamp, so another such request within one
 * second is ignored no matter which instance or method made it. Exceptions are reported through
 * Common.CannotNavigateOnlineHelp instead of being thrown. Context help resolves an object's URLs
 * or keyword in a fixed order before choosing how to navigate.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.OnlineHelp
{
	[TypeGuid("{0E4A4978-352E-4187-B7F7-027CA04B1F10}")]
	public class OnlineHelpServiceProvider : IOnlineHelpServiceProvider
	{
		#region IOnlineHelpServiceProvider Members

		public IOnlineHelpService Create()
		{
			return Common.CreateOnlineHelpService();
		}

		#endregion
	}

	[TypeGuid("{EF0330CE-5108-4f66-BA7A-100F9D4AF87D}")]
	public class OnlineHelpService : IOnlineHelpService2
	{
		#region IOnlineHelpService2 Members

		/// <summary>
		/// Index, contents and homepage all open the client's main topic page; a null client skips
		/// navigation.
		/// </summary>
		public void ShowIndex()
		{
			try
			{
				ELREVIA.OnlineHelp.IHelpClient osc = Common.GetHelpClient(null, null, ActiveCulture);
				if (osc != null)
				{
					osc.ShowMainTopic(ActiveCulture);
				}
			}
			catch (Exception ex)
			{
				Common.CannotNavigateOnlineHelp(ex.Message);
			}
		}

		public void ShowContents()
		{
			try
			{
				ELREVIA.OnlineHelp.IHelpClient osc = Common.GetHelpClient(null, null, ActiveCulture);
				if (osc != null)
				{
					osc.ShowMainTopic(ActiveCulture);
				}
			}
			catch (Exception ex)
			{
				Common.CannotNavigateOnlineHelp(ex.Message);
			}
		}

		public void ShowSearch()
		{
			try
			{
				ELREVIA.OnlineHelp.IHelpClient osc = Common.GetHelpClient(null, null, ActiveCulture);
				if (osc != null)
				{
					// Searches a fixed keyword, not user input.
					osc.ShowSearch("ELREVIA", null, ActiveCulture);
				}
			}
			catch (Exception ex)
			{
				Common.CannotNavigateOnlineHelp(ex.Message);
			}
		}

		public void ShowIndexResult(string stKeyword)
		{
			ShowIndexResult(stKeyword, null);
		}

		public void ShowIndexResult(string stKeyword, object context)
		{
			try
			{
				bool? bOpened;
				DateTime dtNow = System.DateTime.Now;
				// Calls within one second of the last topic or keyword request are dropped.
				// _dtLatestShow starts two seconds in the past, so the first call always passes.
				if ((dtNow - _dtLatestShow).TotalMilliseconds < 1000)
				{
					// for multiple calls of ShowIndex, we don't navigate
					return;
				}
				_dtLatestShow = dtNow;
				// bOpened stays null only when no help client is available; false means a client
				// was found but opened nothing, e.g. because its own two-second block dropped the
				// URI.
				bOpened = Common.GetHelpClient(null, null, ActiveCulture)?.ShowSearch(stKeyword, context, ActiveCulture);
				// Only when there is no client is a library keyword passed straight to the library
				// manager, here with an empty library table.
				if (!bOpened.HasValue && LibManHelper.IsLibrarySearch(stKeyword))
				{
					Dictionary<string, string> libraries = new Dictionary<string, string>();
					string search = stKeyword;
					string search2 = string.Empty;
					string version = string.Empty;
					string version2 = string.Empty;   //for old and new double version
					Guid OnlineHelpVia = Guid.Empty;
					LibManHelper.SplitLibrarySearchKeywords(search, libraries, ref version, ref search2, ref version2, ref OnlineHelpVia);
					if (LibManHelper.TryOpenSearchInLibMan(stKeyword, version, libraries))
					{
						bOpened = true;
					}
				}
				// Both false and null end in a not-found report.
				if (bOpened != true)
				{
					Common.CannotNavigateOnlineHelp("not found");
				}
			}
			catch (Exception ex)
			{
				Common.CannotNavigateOnlineHelp(ex.Message);
			}
		}

		public void ShowHomepage()
		{
			try
			{
				ELREVIA.OnlineHelp.IHelpClient osc = Common.GetHelpClient(null, null, ActiveCulture);
				if (osc != null)
				{
					osc.ShowMainTopic(ActiveCulture);
				}
			}
			catch (Exception ex)
			{
				Common.CannotNavigateOnlineHelp(ex.Message);
			}
		}

		public void ShowTopic(string stUrl)
		{
			ShowTopic(stUrl, null);
		}

		public void ShowTopic(string stUrl, object context)
		{
			try
			{
				DateTime dtNow = System.DateTime.Now;
				if ((dtNow - _dtLatestShow).TotalMilliseconds < 1000)
				{
					// for multiple calls of ShowIndex, we don't navigate
					return;
				}
				_dtLatestShow = dtNow;

				// The single URL is wrapped in an array both for the client lookup and for
				// ShowTopic; the client's boolean result is discarded.
				Common.GetHelpClient(new string[] { stUrl }, context, ActiveCulture)?.ShowTopic(new string[] { stUrl }, context, ActiveCulture);
			}
			catch (Exception ex)
			{
				Common.CannotNavigateOnlineHelp(ex.Message);
			}
		}

		public void ShowTopic2(string[] urls, object context)
		{
			try
			{
				DateTime dtNow = System.DateTime.Now;
				TimeSpan ts = dtNow - _dtLatestShow;
				if (ts.TotalMilliseconds < 1000)
				{
					// for multiple calls of ShowIndex, we don't navigate
					return;
				}
				_dtLatestShow = dtNow;

				ELREVIA.OnlineHelp.IHelpClient helpClient = Common.GetHelpClient(urls, context, ActiveCulture);
				if (helpClient != null)
				{
					urls = Array.ConvertAll<string, string>(urls, stUrl => stUrl);
					helpClient.ShowTopic(urls, context, ActiveCulture);
				}
			}
			catch (Exception ex)
			{
				Common.CannotNavigateOnlineHelp(ex.Message);
			}
		}

		/// <summary>
		/// Uses the same lookup as ShowContextSensitiveHelp, but the callbacks only test. The
		/// result is true when any source gives a non-null URL or a non-null keyword, and nothing
		/// is opened.
		/// </summary>
		public bool HasContextSensitiveHelp(object obj, bool bConsiderDefault)
		{
			return PerformLookupOnObject(obj, bConsiderDefault,
				urls => urls != null && urls.Any(url => (url != null)),
				keyword => keyword != null);
		}

		public void ShowContextSensitiveHelp(object obj)
		{
			// Default-topic attributes are always considered here, and the lookup result is
			// ignored.
			PerformLookupOnObject(obj, true,
				urls => {
					if (urls != null)
					{
				// Null entries are dropped; duplicates are kept. Several URLs go to ShowTopic2 so
				// the client picks the preferred one, and a single URL goes to ShowTopic. With
				// none the callback returns false and the lookup moves on to the next source.
				string[] uniqueUrls = urls.Where(url => (url != null)).ToArray();
				if (uniqueUrls.Length > 1)
					{
						ShowTopic2(uniqueUrls, obj);
						return true;
					}
					if (uniqueUrls.Length == 1)
					{
						ShowTopic(uniqueUrls[0], obj);
						return true;
					}
					}
					return false;
				},
				keyword =>
				{
					// Any non-null keyword, even an empty one, is searched via ShowIndexResult and
					// ends the lookup.
					if (keyword != null)
					{
						ShowIndexResult(keyword, obj);
						return true;
					}
					return false;
				});
		}

		public CultureInfo[] GetAvailableCultures()
		{
			List<CultureInfo> items = new List<CultureInfo>();
			try
			{
				CultureInfo ci;
				// Culture folders are the subfolders of the current help folder's parent
				// directory, so a sibling folder named de yields the de culture.
				string[] stSubFolders = Directory.GetDirectories(Path.GetDirectoryName(Common.GetOnlineHelpFolder(out ci)));
				foreach (string stSubFolder in stSubFolders)
				{
					try
					{
						// Folder names that CultureInfo rejects are skipped one by one; a failure
						// while listing the folders yields an empty array.
						CultureInfo cultureInfo = new CultureInfo(Path.GetFileName(stSubFolder));
						items.Add(cultureInfo);
					}
					catch
					{
						// ignore
					}
				}
			}
			catch
			{
				// ignore all exceptions, empty folder
			}
			return items.ToArray();
		}

		public CultureInfo ActiveCulture
		{
			get
			{
				// Null when no valid culture name is stored; the setter also clears Common's
				// cached folders via OptionsHelper.
				return OptionsHelper.OnlineHelpCulture;
			}
			set
			{
				OptionsHelper.OnlineHelpCulture = value;
			}
		}

		#endregion

		#region private members
		/// <summary>
		/// A helper method for encapsulating the code for objekt lookups.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="urlFunc"></param>
		/// <param name="keywordFunc"></param>
		private static bool PerformLookupOnObject(object obj, bool considerDefault, Func<IEnumerable<string>, bool> urlFunc, Func<string, bool> keywordFunc)
		{
			// Sources are tried in a fixed order, and the first callback that returns true stops
			// the search. The order is: URL list of IHasAssociatedOnlineHelpTopic2, then the
			// single URL and then the keyword of IHasAssociatedOnlineHelpTopic. Next come topic
			// attributes on the type and its bases, and, only with considerDefault, default-topic
			// attributes.
			if (obj == null)
				return false;
			IEnumerable<string> urls;
			if (obj is IHasAssociatedOnlineHelpTopic2 obj2)
			{
				urls = obj2.GetOnlineHelpUrls();
				if (urlFunc(urls))
				{
					return true;
				}
			}
			if (obj is IHasAssociatedOnlineHelpTopic obj1)
			{
				string url = obj1.GetOnlineHelpUrl();
				if (urlFunc(new string[] { url }))
				{
					return true;
				}
				string keyword = obj1.GetOnlineHelpKeyword();
				if (keywordFunc(keyword))
				{
					return true;
				}
			}
			urls = obj.GetType().GetCustomAttributes(typeof(AssociatedOnlineHelpTopicAttribute), true).Select(attr => ((AssociatedOnlineHelpTopicAttribute)attr).Url);
			if (urlFunc(urls))
			{
				return true;
			}
			if (considerDefault)
			{
				urls = obj.GetType().GetCustomAttributes(typeof(AssociatedOnlineHelpDefaultTopicAttribute), true).Select(attr => ((AssociatedOnlineHelpDefaultTopicAttribute)attr).Url);
				if (urlFunc(urls))
				{
					return true;
				}
			}
			return false;
		}
		#endregion
		/// <summary>
		/// Static, so one throttle window covers all service instances and ShowIndexResult,
		/// ShowTopic and ShowTopic2 alike.
		/// </summary>
		static DateTime _dtLatestShow = System.DateTime.Now.AddSeconds(-2.0);
	}
}
