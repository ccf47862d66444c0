/*
 * Runs a help viewer that serves requests from another process, named by the "pid" command-line
 * option, or from itself when that option is absent. Main wires each request event of a
 * RemoteOnlineHelpServer to a handler that forwards it to the single MainForm. Before that form is
 * built, Main reads Help, which loads the help system on a worker thread behind a splash form.
 * Main then runs the message loop and saves settings. The handlers, Help and UrlMappingTable share
 * the static fields; the mapping table is built lazily from an XML file in the extension folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using PELTELOR.ElreVia.HtmlHelp;
using PELTELOR.ElreVia.Utilities;
using System.Xml;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Text;
using _3S.OnlineHelp;

namespace PELTELOR.OnlineHelp
{
	internal class IndexResult
	{
		internal readonly string Title;
		internal readonly string Location;
		internal readonly string URL;

		internal IndexResult(string stTitle, string stLocation, string stURL)
		{
			Title = stTitle;
			Location = stLocation;
			URL = stURL;
		}
	}

	internal static class Program
	{
		[DllImport("User32.dll")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		/// <summary>
		/// Assigned once in Main, after Help has finished loading; GetMainForm waits until it is
		/// non-null.
		/// </summary>
		static MainForm s_mainForm;
		/// <summary>
		/// Assigned on the worker thread by InitializeHelpSystem and read through Help.
		/// </summary>
		static HtmlHelpSystem s_help;
		static UrlMappingTable s_urlMappingTable;
		/// <summary>
		/// Null when no "logfile" option was given; merge errors are then not written anywhere.
		/// </summary>
		static string s_logfile;

		[STAThread]
		static void Main()
		{
			Properties.Settings.Default.Reload();
			RemoteOnlineHelpServer helpServer;

			CommandLine cmd = new CommandLine();
			string stPID = cmd.GetOptionValue("pid");
			int nPID;

			// A missing or non-numeric pid falls back to this process's own id.
			if (stPID != null && Int32.TryParse(stPID, out nPID))
				helpServer = new RemoteOnlineHelpServer(nPID);
			else
				// for offline testing of the OnlineHelp.exe
				helpServer = new RemoteOnlineHelpServer(Process.GetCurrentProcess().Id); 

			helpServer.OnAttach += new EventHandler<ProcessIdEventArgs>(OnAttach);
			helpServer.OnDetach += new EventHandler<ProcessIdEventArgs>(OnDetach);
			helpServer.OnShowContents += new EventHandler(OnShowContents);
			helpServer.OnShowIndex += new EventHandler(OnShowIndex);
			helpServer.OnShowSearch += new EventHandler(OnShowSearch);
			helpServer.OnShowHomepage += new EventHandler(OnShowHomepage);
			helpServer.OnShowIndexResult += new EventHandler<ShowIndexResultEventArgs>(OnShowIndexResult);
			helpServer.OnShowTopic += new EventHandler<ShowTopicEventArgs>(OnShowTopic);
			helpServer.OnShowTopic2 += new EventHandler<ShowTopicEventArgs2>(OnShowTopic2);
			helpServer.OnShowTopic3 += new EventHandler<ShowTopicEventArgs3>(OnShowTopic3);


			string stCulture = cmd.GetOptionValue("culture");
			if (stCulture != null)
			{
				// An invalid culture name throws; it is ignored and the default UI culture stays.
				try
				{
					Thread.CurrentThread.CurrentUICulture = new CultureInfo(stCulture);
				}
				catch { }
			}

			s_logfile = cmd.GetOptionValue("logfile");
			if (s_logfile != null)
			{
				// Deletes the previous log so each run starts empty; later writes only append.
				try { File.Delete(s_logfile); }
				catch { }
			}

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.AddMessageFilter(helpServer);

			// Reading Help here runs the blocking help-system load, with its splash form, before
			// MainForm is constructed.
			HtmlHelpSystem help = Help;

			s_mainForm = new MainForm();

			try
			{
				// The sync file is removed only after the help system is loaded and MainForm is
				// created; any failure is ignored.
				string syncfile = cmd.GetOptionValue("syncfile");

				if (syncfile != null)
					File.Delete(syncfile);
			}
			catch { }

			Application.Run(s_mainForm);

			// Runs after the main form closes, persisting user-scoped values such as window
			// position and size.
			Properties.Settings.Default.Save();

		} //Main()

		/// <summary>
		/// Lazily loads the help system on first access: a worker thread runs InitializeHelpSystem
		/// with the splash form as its argument, while this thread pumps messages until the worker
		/// ends. If no "rootchm" option is given, the returned system has no file opened.
		/// </summary>
		internal static HtmlHelpSystem Help
		{
			get
			{
				if (s_help == null)
				{
					SplashForm splashForm = null;

					try
					{
						splashForm = new SplashForm();
						splashForm.Show();

						Thread thread = new Thread(new ParameterizedThreadStart(InitializeHelpSystem));
						thread.Name = "Initialize Help System";
						thread.Start(splashForm);

						while (thread.IsAlive)
						{
							// Pumping is required because the worker reaches the splash form
							// through Invoke in AddException; without DoEvents that call would
							// block and the worker would never finish. The one-second sleep limits
							// how often progress repaints.
							Application.DoEvents();
							Thread.Sleep(1000);
						}
					}
					finally
					{
						// Closes the splash form even when creating it or starting the thread
						// throws.
						if (splashForm != null)
							splashForm.Close();
					}

					// Each failed file becomes a line such as "- a.chm (File not found)", and the
					// joined lines are inserted into the MergeErrors format before being appended
					// to the log.
					if (splashForm.Exceptions != null && splashForm.Exceptions.Count > 0 && s_logfile != null)
					{
						try
						{
							StringBuilder sb = new StringBuilder();
							foreach (KeyValuePair<string, Exception> kvp in splashForm.Exceptions)
							{
								sb.AppendFormat("- {0} ({1})", kvp.Key, kvp.Value.Message);
								sb.AppendLine();
							}

							StringBuilder sbText = new StringBuilder();
							sbText.AppendLine();
							sbText.AppendLine("---------- EXCEPTION ----------");
							sbText.AppendFormat(Properties.Resources.MergeErrors, sb.ToString());
							sbText.AppendLine();
							File.AppendAllText(s_logfile, sbText.ToString());
						}
						catch (Exception ex)
						{
							MessageBox.Show(ex.Message, "OnlineHelp", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
					}
				}

				return s_help;
			}

		} //Help

		/// <summary>
		/// Built on first access; it stays empty if there is no "extensionfolder" option or
		/// "urlmapping" file. If the XML fails to load or parse, the error is ignored and any
		/// mappings already added are kept. UrlMapping elements that lack From or To are skipped.
		/// </summary>
		internal static UrlMappingTable UrlMappingTable
		{
			get
			{
				if (s_urlMappingTable == null)
				{
					s_urlMappingTable = new UrlMappingTable();

					CommandLine cmd = new CommandLine();
					string stExtFolder = cmd.GetOptionValue("extensionfolder");
					string stUrlMappingFile = stExtFolder != null ?
						Path.Combine(stExtFolder, "urlmapping") : null;

					if (stUrlMappingFile != null && File.Exists(stUrlMappingFile))
					{
						try
						{
							XmlDocument xDoc = new XmlDocument();
							// With no resolver, the document cannot pull in external resources
							// such as DTDs while loading.
							xDoc.XmlResolver = null;
							xDoc.Load(stUrlMappingFile);

							XmlNodeList xNodes = xDoc.DocumentElement.GetElementsByTagName("UrlMapping");
							foreach (XmlElement xElem in xNodes)
							{
								XmlElement xFrom = (XmlElement)xElem["From"];
								XmlElement xTo = (XmlElement)xElem["To"];

								if (xFrom != null && xTo != null)
									s_urlMappingTable.Add(xFrom.InnerText, xTo.InnerText);
							}
						}
						catch { }
					}
				}

				return s_urlMappingTable;
			}

		} //UrlMappingTable

		internal static string Logfile
		{
			get { return s_logfile; }
		}

		#region Private Methods

		/// <summary>
		/// Runs on the worker thread. s_help is assigned first, so it is non-null even when no root
		/// chm is given. The culture is parsed separately here; an invalid name leaves it null.
		/// </summary>
		static void InitializeHelpSystem(Object splashForm)
		{
			s_help = new HtmlHelpSystem();

			CommandLine cmd = new CommandLine();
			string stRootChm = cmd.GetOptionValue("rootchm");
			string stExtFolder = cmd.GetOptionValue("extensionfolder");
			string stCulture = cmd.GetOptionValue("culture");

			CultureInfo culture = null;
			if (stCulture != null)
			{
				try
				{
					culture = new CultureInfo(stCulture);
				}
				catch { }
			}

			if (stRootChm != null)
			{
				ChmDecoding.DumpingFlags nDumpingFlags =
					ChmDecoding.DumpingFlags.All;

				string base_folder = Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					"OnlineHelp");

				// a Remote Online Help can have different root chm and merged chms with identical names,
				// but different browse locations
				string stAppFolder = Path.GetFileNameWithoutExtension(stRootChm); // "ST"
				// For example, a root chm at C:\Help\EN\ST.chm gives the folder
				// <ApplicationData>\OnlineHelp\ST\EN.
				string stSubfolder = Path.GetFileName(Path.GetDirectoryName(stRootChm)); // "EN"

				// App-specific folder (where the merged .chms will be stored to)
				string stDestinationFolder = Path.Combine(base_folder, Path.Combine(
					stAppFolder,
					stSubfolder));

				if (!Directory.Exists(stDestinationFolder))
					Directory.CreateDirectory(stDestinationFolder);

				ChmDecoding.DumpingInfo dumpingInfo = new ChmDecoding.DumpingInfo(
					nDumpingFlags,
					stDestinationFolder,
					ChmDecoding.DumpCompression.Normal // Help merging needs all topic files to be available
				);

				// OpenFile reports progress through ProgressCallback and hands the splash form
				// back as that callback's data argument.
				s_help.OpenFile(
					stRootChm,
					dumpingInfo,
					new HtmlHelpSystem.OpenFileProgressDelegate(ProgressCallback),
					splashForm,
					stExtFolder,
					culture
				);
			}

		} // InitializeHelpSystem()

		/// <summary>
		/// Called on the worker thread. Errors are recorded under the merged file's name, not the
		/// chm name.
		/// </summary>
		static void ProgressCallback(string chmFile, string mergedFile, Exception ex, int nCurrent, int nTotal, Object data)
		{
			SplashForm splashForm = (SplashForm)data;

			splashForm.SetProgress(nCurrent, nTotal);
			if (ex != null)
				splashForm.AddException(mergedFile, ex);
		}

		static void OnAttach(Object sender, ProcessIdEventArgs e)
		{

		} // OnAttach()

		static void OnDetach(Object sender, ProcessIdEventArgs e)
		{
			// Closes without bringing the form to front; closing it ends Application.Run, so Main
			// saves settings and the process exits.
			GetMainForm(false).Close();

		} // OnDetach()

		static void OnShowContents(Object sender, EventArgs e)
		{
			// Every show request brings the main form to the front before acting on it.
			GetMainForm(true).ShowContents();

		} // OnShowContents()

		static void OnShowIndex(Object sender, EventArgs e)
		{
			GetMainForm(true).ShowIndex();
		}

		static void OnShowHomepage(Object sender, EventArgs e)
		{
			GetMainForm(true).ShowHomepage();
		}

		static void OnShowSearch(Object sender, EventArgs e)
		{
			GetMainForm(true).ShowSearch();
		}

		static void OnShowIndexResult(Object sender, ShowIndexResultEventArgs e)
		{
			GetMainForm(true).ShowIndexResult(e.Keyword);
		}

		static void OnShowTopic(Object sender, ShowTopicEventArgs e)
		{
			MainForm MainForm = GetMainForm(true);
			MainForm.ShowTopic(e.Url);

		} // OnShowTopic()

		static void OnShowTopic2(Object sender, ShowTopicEventArgs2 e)
		{
			MainForm MainForm = GetMainForm(true);
			MainForm.ShowTopic2(e.Urls);
		}

		static void OnShowTopic3(Object sender, ShowTopicEventArgs3 e)
		{
			MainForm MainForm = GetMainForm(true);
			MainForm.ShowTopic3(e.Path);
		}

		/// <summary>
		/// Requests can reach the handlers before Main assigns s_mainForm, because messages are
		/// already pumped during Help's DoEvents loop. This loop keeps pumping until the form
		/// exists.
		/// </summary>
		static MainForm GetMainForm(bool bBringToFront)
		{
			// wait until it was created
			while (s_mainForm == null)
			{
				Application.DoEvents();
			}

			if (bBringToFront)
				s_mainForm.ActivateAndBringToFront();

			return s_mainForm;

		} // GetMainForm()

		#endregion
	}


	/// <summary>
	/// Maps one URL key to a list of target URLs. Keys and targets are lowercased and trimmed on
	/// Add, and repeated pairs are appended again, not merged.
	/// </summary>
	internal class UrlMappingTable
	{
		Dictionary<string, List<string>> _table = new Dictionary<string, List<string>>();

		internal void Add(string from, string to)
		{
			if (from == null)
				throw new ArgumentNullException("from");
			if (to == null)
				throw new ArgumentNullException("to");

			from = from.ToLowerInvariant().Trim();
			to = to.ToLowerInvariant().Trim();

			List<string> list;
			_table.TryGetValue(from, out list);

			if (list == null)
			{
				list = new List<string>();
				_table[from] = list;
			}

			list.Add(to);
		}

		/// <summary>
		/// For "C:\Help\ST.chm::/topic.htm", "::/" is found at index 14 and the last '\' before it
		/// at index 7. The prefix is then "C:\Help\" and the key is "st.chm::/topic.htm". Every
		/// mapped target is returned with that prefix, in its original case, put in front. A URL
		/// without "::/" is only lowercased and trimmed. No match gives an empty array.
		/// </summary>
		internal string[] Get(string from)
		{
			if (from == null)
				throw new ArgumentNullException("from");

			string stPrefix = string.Empty;

			//dynamic help urls look like this: <Profile>:///<file>#page=<pageid>
			int nIndex = from.IndexOf("::/");
			if (nIndex >= 0)
			{
				int nIndexPre = from.LastIndexOfAny(new char[] { '\\', '/' }, nIndex);
				if (nIndexPre >= 0)
				{
					stPrefix = from.Substring(0, nIndexPre + 1);
					from = from.Substring(nIndexPre + 1);
				}
			}

			from = from.ToLowerInvariant().Trim();

			List<string> list;
			_table.TryGetValue(from, out list);

			if (list != null)
			{
				string[] rv = list.ToArray();
				for (int i = 0; i < rv.Length; ++i)
				{
					rv[i] = stPrefix + rv[i];
				}
				return rv;
			}
			else
				return new string[0];

		}
	}
}
