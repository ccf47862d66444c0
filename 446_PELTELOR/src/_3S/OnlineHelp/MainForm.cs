/*
 * Runs the help viewer window: docked contents, index and search panes, two result lists, and
 * tabbed browser documents that show topics from compiled help (.chm) files. The internal Show
 * methods can be called from any thread; they hop onto the UI thread and then pass URLs to
 * NavigateToCore. NavigateToCore queues candidate URLs (each one, a fallback-help-file copy of it,
 * and its mapped alternatives) and loads the first. The browser events then share state through
 * fields: NavigateError moves the next queued URL into _stNextRedirectUrl, and DocumentCompleted
 * either follows that redirect or titles the tab and applies a pending search highlight.
 * Navigating rewrites relative links, opens external files and embedded PDFs outside the browser,
 * and cancels the original navigation in those cases; window, layout and search options are
 * restored from user settings on load and saved on closing.
 */
#pragma warning disable 1591 

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.HtmlHelp;
using PELTELOR.ElreVia.HtmlHelp.UIComponents;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.OnlineHelp;
using PELTELOR.OnlineHelp.Properties;
using TD.SandBar;
using TD.SandDock;
using Settings = PELTELOR.OnlineHelp.Properties.Settings;

namespace _3S.OnlineHelp
{
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help required")]
    public class MainForm : Form
    {
        /// <summary>
        /// Delegate types used with Invoke, so the internal Show methods can re-run themselves on
        /// the thread that owns the form.
        /// </summary>
        private delegate void ActivateAndBringToFrontDelegate();
        private delegate void ShowContentsDelegate();
        private delegate void ShowIndexDelegate();
        private delegate void ShowSearchDelegate();
        private delegate void ShowHomepageDelegate();
        private delegate void ShowTopicDelegate(string stUrl);
        private delegate void ShowTopicDelegate2(string[] urls);
        private delegate void ShowTopicDelegate3(string path);
        private delegate void ShowIndexResultDelegate(string stKeyword);

        /// <summary>
        /// Read from the rootchm command-line option; within this class it only serves as the
        /// default for _stFallbackRootChm.
        /// </summary>
        private string _stRootChm;
        /// <summary>
        /// Help file path put into ms-its URLs to build a second candidate for every topic URL that
        /// contains ::/ during redirect calculation.
        /// </summary>
        private string _stFallbackRootChm;
        /// <summary>
        /// Candidate URLs still to try for the current navigation, in order; NavigateToCore refills
        /// it and browser_NavigateError takes one entry per failed load.
        /// </summary>
        private Queue<string> _redirectUrlQueue = new Queue<string>();
        /// <summary>
        /// Set by browser_NavigateError and used once by browser_DocumentCompleted, which navigates
        /// there instead of treating the error page as finished; null means no redirect is pending.
        /// </summary>
        private string _stNextRedirectUrl;
        /// <summary>
        /// Search term to mark in the next completed document; set when a search hit is selected
        /// and reset to null after one DocumentCompleted, whether or not highlighting worked.
        /// </summary>
        private string _stHighlightText;

        private System.ComponentModel.IContainer components;
        private TD.SandDock.SandDockManager _sandDockManager;
        private TD.SandDock.DockableWindow _contentsContainer;
        private TD.SandDock.DockableWindow _indexContainer;
        private TD.SandBar.ToolBarContainer leftSandBarDock;
        private TD.SandBar.SandBarManager _sandBarManager;
        private TD.SandBar.ToolBarContainer rightSandBarDock;
        private TD.SandBar.ToolBarContainer bottomSandBarDock;
        private TD.SandBar.ToolBarContainer topSandBarDock;
        private TD.SandBar.ToolBar _toolBar;
        private TD.SandBar.ButtonItem _indexButton;
        private TD.SandBar.StatusBar _statusBar;
        private TD.SandBar.StatusBarItem _statusBarItem;
        private TD.SandBar.ButtonItem _contentsButton;
        private PELTELOR.ElreVia.HtmlHelp.UIComponents.helpIndex _indexWindow;
        private PELTELOR.ElreVia.HtmlHelp.UIComponents.TocTree _contentsWindow;
        private TD.SandBar.ButtonItem _backButton;
        private TD.SandBar.ButtonItem _forwardButton;
        private System.Windows.Forms.Timer _updateTimer;
        private TD.SandBar.ButtonItem _refreshButton;
        private TD.SandBar.ButtonItem _printButton;
        private TD.SandBar.ButtonItem _syncWithTOCButton;
        private TD.SandDock.DockContainer dockContainer2;
        private TD.SandDock.DockableWindow _indexResultsContainer;
        private System.Windows.Forms.ListView _indexResultsListView;
        private TD.SandDock.DockableWindow _searchContainer;
        private TD.SandBar.ButtonItem _searchButton;
        private System.Windows.Forms.CheckBox _titlesOnlyCheckBox;
        private System.Windows.Forms.CheckBox _partialCheckBox;
        private System.Windows.Forms.NumericUpDown _limitUpDown;
        private System.Windows.Forms.CheckBox _limitCheckBox;
        private System.Windows.Forms.ComboBox _lookForComboBox;
        private System.Windows.Forms.Button _doSearchButton;
        private TD.SandDock.DockableWindow _searchResultsContainer;
        private System.Windows.Forms.ListView _searchResultsListView;
        
        /// <summary>
        /// When no fallbackrootchm option is given, the fallback equals the root chm, so the extra
        /// candidates built in NavigateToCore point at the same help file.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            CommandLine commandLine = new CommandLine();
            _stRootChm = commandLine.GetOptionValue("rootchm");
            _stFallbackRootChm = commandLine.GetOptionValue("fallbackrootchm");
            if (String.IsNullOrEmpty(_stFallbackRootChm))
                _stFallbackRootChm = _stRootChm;
        }

        /// <summary>
        /// Every internal Show method and ActivateAndBringToFront follow one pattern: if called off
        /// the UI thread, Invoke re-runs the method synchronously on that thread and the caller
        /// returns, so the body only runs on the UI thread.
        /// </summary>
        internal void ShowContents()
        {
            if (InvokeRequired)
            {
                Invoke(new ShowContentsDelegate(ShowContents));
                return;
            }
            _contentsContainer.Open(WindowOpenMethod.OnScreenActivate);
        }

        internal void ShowIndex()
        {
            if (InvokeRequired)
            {
                Invoke(new ShowContentsDelegate(ShowIndex));
                return;
            }
            _indexContainer.Open(WindowOpenMethod.OnScreenActivate);
        }

        internal void ShowSearch()
        {
            if (InvokeRequired)
            {
                Invoke(new ShowSearchDelegate(ShowSearch));
                return;
            }
            _searchContainer.Open(WindowOpenMethod.OnScreenActivate);
        }

        /// <summary>
        /// Loads the help's default topic with redirects off, then tries to select the matching
        /// table-of-contents entry.
        /// </summary>
        internal void ShowHomepage()
        {
            if (InvokeRequired)
            {
                Invoke(new ShowHomepageDelegate(ShowHomepage));
                return;
            }
            NavigateTo(Program.Help.DefaultTopic, false, false);
            _syncWithTOCButton_Activate(this, EventArgs.Empty);
        }

        /// <summary>
        /// Requests for a topic go through redirect calculation, so mapped URLs and fallback-file
        /// copies are queued in case the first candidate fails to load.
        /// </summary>
        internal void ShowTopic(string stUrl)
        {
            if (InvokeRequired)
            {
                Invoke(new ShowTopicDelegate(ShowTopic), new object[] { stUrl });
                return;
            }
            NavigateTo(stUrl, false, true);
            _syncWithTOCButton_Activate(this, EventArgs.Empty);
        }

        /// <summary>
        /// Several URLs are tried in the order given, each followed by its own alternatives.
        /// </summary>
        internal void ShowTopic2(string[] urls)
        {
            if (InvokeRequired)
            {
                ShowTopicDelegate2 d = new ShowTopicDelegate2(ShowTopic2);
                object[] args = new object[] { urls };
                Invoke(d, args);
                return;
            }
            NavigateTo2(urls, false, true);
            _syncWithTOCButton_Activate(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// The file at path holds one URL per line and is deleted by NavigateTo3 after navigation
        /// starts.
        /// </summary>
        internal void ShowTopic3(string path)
        {
            if (InvokeRequired)
            {
                Invoke(new ShowTopicDelegate3(ShowTopic3), new object[] { path });
                return;
            }
            NavigateTo3(path, false, true);
            _syncWithTOCButton_Activate(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the index pane, selects the keyword in the index control, then asks that control
        /// to show its topic.
        /// </summary>
        internal void ShowIndexResult(string stKeyword)
        {
            if (InvokeRequired)
            {
                Invoke(new ShowIndexResultDelegate(ShowIndexResult), new object[] { stKeyword });
                return;
            }
            ShowIndex();
            _indexWindow.SelectText(stKeyword);
            _indexWindow.DisplayTopic(false);
        }

        /// <summary>
        /// Native user32 call that switches to the form's window; the second argument true passes
        /// the Alt+Tab style of switching.
        /// </summary>
        [DllImport("user32")]
        private static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);
        
        /// <summary>
        /// Combines the native window switch with the Forms Activate and BringToFront calls on the
        /// form.
        /// </summary>
        internal void ActivateAndBringToFront()
        {
            if (InvokeRequired)
            {
                Invoke(new ActivateAndBringToFrontDelegate(ActivateAndBringToFront));
                return;
            }
            SwitchToThisWindow(Handle, true);
            Activate();
            BringToFront();
        }

        #region Toolbar

        /// <summary>
        /// Toolbar buttons only open the matching dock pane; they do not reload its contents.
        /// </summary>
        private void _contentsButton_Activate(object sender, EventArgs e)
        {
            _contentsContainer.Open(WindowOpenMethod.OnScreenActivate);
        }

        private void _indexButton_Activate(object sender, EventArgs e)
        {
            _indexContainer.Open(WindowOpenMethod.OnScreenActivate);
        }

        #endregion

        #region Contents tab

        /// <summary>
        /// Rebuilds the tree from the loaded help's table of contents under a wait cursor; finally
        /// restores the default cursor even if building throws. When the help reports no table of
        /// contents the tree is disabled, but BuildTOC is still called.
        /// </summary>
        private void _contentsWindow_Load(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                _contentsWindow.ClearContents();
                _contentsWindow.Enabled = Program.Help.HasTableOfContents;
                _contentsWindow.BuildTOC(Program.Help.TableOfContents);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Entries without a Local value are ignored, so selecting them leaves the current page in
        /// place; the others navigate the active tab with redirects off.
        /// </summary>
        private void _contentsWindow_TocSelected(object sender, TocEventArgs e)
        {
            if (e != null && e.Item != null && !String.IsNullOrEmpty(e.Item.Local))
                NavigateTo(e.Item.Url, false, false);

        }

        /// <summary>
        /// NavigateTo and NavigateTo2 only adapt their input to the string array that
        /// NavigateToCore takes.
        /// </summary>
        private void NavigateTo(string stUrl, bool bNewWindow, bool bCalculateRedirects)
        {
            NavigateToCore(new string[] { stUrl }, bNewWindow, bCalculateRedirects);
        }

        private void NavigateTo2(string[] urls, bool bNewWindow, bool bCalculateRedirects)
        {
            NavigateToCore(urls, bNewWindow, bCalculateRedirects);
        }

        /// <summary>
        /// Any failure while reading, navigating or deleting is swallowed. The file is only deleted
        /// when NavigateToCore returned without throwing, and an empty file with redirects on just
        /// leaves the current page as it is.
        /// </summary>
        private void NavigateTo3(string path, bool newWindow, bool calculateRedirects)
        {
            try
            {
                string[] urls = File.ReadAllLines(path);
                NavigateToCore(urls, newWindow, calculateRedirects);
                File.Delete(path);
            }
            catch // exception may occur while file operations/reading
            {
            }
        }
        
        /// <summary>
        /// Picks the URL to load and, with redirects on, rebuilds _redirectUrlQueue from the
        /// inputs. With redirects off only urls[0] is used and the queue is left untouched, so a
        /// later NavigateError can still take an entry queued by an earlier call.
        /// </summary>
        private void NavigateToCore(string[] urls, bool bNewWindow, bool bCalculateRedirects)
        {
            string stUrlToNavigate;
            if (bCalculateRedirects)
            {
                // Each input URL is followed directly by whatever Program.UrlMappingTable.Get
                // returns for it, keeping input order.
                List<string> additionalUrls = new List<string>();
                foreach (string url in urls)
                {
                    additionalUrls.Add(url);
                    additionalUrls.AddRange(Program.UrlMappingTable.Get(url));
                }
                urls = additionalUrls.ToArray();
                
                // Cleared first so candidates left over from an earlier navigation are not tried
                // for this one.
                _redirectUrlQueue.Clear();
                if (urls != null)
                {
                    foreach (string url in urls)
                    {
                        _redirectUrlQueue.Enqueue(url);
                        
                        // A URL that Uri cannot parse throws here and stops the whole navigation,
                        // since nothing in this method catches it.
                        var uri = new Uri(url);
                        var iPos = uri.PathAndQuery.IndexOf("::/");
                        if (iPos >= 0)
                        {
                            uri.PathAndQuery.Substring(0, iPos);
                            // For a URL whose path and query is a.chm::/html/t.htm, iPos is 5 and
                            // topicPath is html/t.htm, so the extra candidate is the scheme, a
                            // colon, the fallback chm path, then ::/html/t.htm. It is queued
                            // directly after the original URL.
                            var topicPath = uri.PathAndQuery.Substring(iPos + 3);
                            var newUrl = uri.Scheme + ":" + _stFallbackRootChm + "::/" + topicPath;
                            _redirectUrlQueue.Enqueue(newUrl);
                        }
                    }
                }

                // No candidates at all means no navigation and no log entry.
                if (_redirectUrlQueue.Count == 0)
                    return;

                // The first candidate is taken now; the rest stay queued for
                // browser_NavigateError.
                stUrlToNavigate = _redirectUrlQueue.Dequeue();
                // Appends a block with the chosen URL and the remaining candidates to the log
                // file; a write failure only shows a warning box and navigation still goes ahead.
                if (Program.Logfile != null)
                {
                    try
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine();
                        sb.AppendLine("---------- NAVIGATION ----------");
                        sb.AppendLine(stUrlToNavigate);
                        foreach (string s in _redirectUrlQueue)
                            sb.AppendLine(s);
                        sb.AppendLine();
                        File.AppendAllText(Program.Logfile, sb.ToString());
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "OnlineHelp", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            else
            {
                // Without redirect calculation only the first URL is used; an empty array throws
                // IndexOutOfRangeException here.
                stUrlToNavigate = urls[0];
            }

            // The new tab is opened with OnScreenActivate, so it becomes the active document that
            // GetActiveWebBrowser returns next.
            if (bNewWindow)
                CreateWebBrowser();
            WebBrowser active = GetActiveWebBrowser(true);
            Debug.Assert(active != null);
            active.Navigate(stUrlToNavigate);
        }

        /// <summary>
        /// Each tabbed document made by CreateWebBrowser holds its browser as first child control,
        /// which is why Controls[0] is cast to WebBrowser. With bCreateIfNotExisting false the
        /// method returns null when no tab is open.
        /// </summary>
        private WebBrowser GetActiveWebBrowser(bool bCreateIfNotExisting)
        {
            if (_sandDockManager.ActiveTabbedDocument == null)
            {
                if (!bCreateIfNotExisting)
                    return null;
                CreateWebBrowser();
            }
            Control activeDocument = (Control)_sandDockManager.ActiveTabbedDocument;
            Debug.Assert(activeDocument != null);
            return (WebBrowser)activeDocument.Controls[0];
        }

        /// <summary>
        /// Creates a browser, hooks its four events to this form's handlers and opens it as a new
        /// activated tab. The tab caption starts empty and is filled in by
        /// browser_DocumentCompleted.
        /// </summary>
        private void CreateWebBrowser()
        {
            ExtendedWebBrowser browser = new ExtendedWebBrowser();
            browser.AllowNavigation = true;
            browser.AllowWebBrowserDrop = false;
            browser.IsWebBrowserContextMenuEnabled = true;
            browser.ScriptErrorsSuppressed = false;
            browser.ScrollBarsEnabled = true;
            browser.WebBrowserShortcutsEnabled = true;
            browser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(browser_DocumentCompleted);
            browser.Navigating += new WebBrowserNavigatingEventHandler(browser_Navigating);
            browser.NewWindow3 += new EventHandler<WebBrowserNewWindowEventArgs>(browser_NewWindow3);
            browser.NavigateError += new EventHandler<WebBrowserNavigateErrorEventArgs>(browser_NavigateError);
            TabbedDocument doc = new TabbedDocument(_sandDockManager, browser, String.Empty);
            doc.Open(WindowOpenMethod.OnScreenActivate);
            doc.Closed += new EventHandler(doc_Closed);
        }

        /// <summary>
        /// Takes the next queued candidate, or the default topic when the queue is empty, and
        /// stores it for browser_DocumentCompleted. If it has the same local path as the URL that
        /// just failed, no redirect is stored, so a failing default topic is not reloaded over and
        /// over.
        /// </summary>
        private void browser_NavigateError(object sender, WebBrowserNavigateErrorEventArgs e)
        {
            string stNextRedirectUrl;
            if (_redirectUrlQueue.Count > 0)
                stNextRedirectUrl = _redirectUrlQueue.Dequeue();
            else
                stNextRedirectUrl = Program.Help.DefaultTopic;

            string stActualNavigationUrl = new Uri(e.Url).LocalPath;
            string stRedirectUrlLocalPath = new Uri(stNextRedirectUrl).LocalPath;
            if (stActualNavigationUrl != stRedirectUrlLocalPath)
                _stNextRedirectUrl = stNextRedirectUrl;
            else
                _stNextRedirectUrl = null;
        }

        /// <summary>
        /// Popup windows are replaced by tabs: a new tab first loads the page that held the link
        /// (ContextUrl), then that same tab, now active, is sent to the target URL.
        /// </summary>
        private void browser_NewWindow3(object sender, WebBrowserNewWindowEventArgs e)
        {
            e.Cancel = true; // do not open new window

            NavigateTo(e.ContextUrl, true, false);
            NavigateTo(e.Url, false, false);
        }
        
        /// <summary>
        /// Detaches the DocumentCompleted and Navigating handlers from the closed tab's browser.
        /// </summary>
        private void doc_Closed(object sender, EventArgs e)
        {
            TabbedDocument doc = ((TabbedDocument)sender);
            WebBrowser browser = (WebBrowser)(doc.Controls[0]);
            browser.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(browser_DocumentCompleted);
            browser.Navigating -= new WebBrowserNavigatingEventHandler(browser_Navigating);
        }

        private static bool AbsolutizeUrl(Uri currentUri, ref string stUrl, out bool bUseExternalViewer)
        {
            bUseExternalViewer = false;

            if (String.IsNullOrEmpty(stUrl))
                return false;

            // The lower-cased, trimmed copy is only used for prefix tests; stUrl keeps its case.
            string stTrimmedUrl = stUrl.ToLowerInvariant().Trim();

            if (stTrimmedUrl.StartsWith("http://") || stTrimmedUrl.StartsWith("https://") || stTrimmedUrl.StartsWith("mailto:") || stTrimmedUrl.StartsWith("ftp://") || stTrimmedUrl.StartsWith("javascript:") || stTrimmedUrl.StartsWith("file:///"))
                return false;

            string stAbsoluteUrl = null;
            if (stTrimmedUrl.StartsWith("ms-its:"))
            {
                Uri uri = new Uri(stUrl);
                try
                {
                    if (uri.IsAbsoluteUri)
                    {
                        // A fragment of #@%25TEMP%25\doc.txt splits on the encoded percent sign
                        // into an empty token, TEMP and \doc.txt, giving the environment
                        // variable's value plus \doc.txt. Any other token count treats the text
                        // after #@ as a file name near the help file.
                        string fragment = uri.Fragment; // #@EnvironmentVariable%25%filename
                        if (fragment.StartsWith("#@"))
                        {
                            string stVariableFileName = fragment.Substring("#@".Length);
                            string[] tokens = stVariableFileName.Split(new[] { "%25" }, StringSplitOptions.None);
                            if (tokens.Length == 3)
                            {
                                // a variable name containing path characters is not supported - file might be corrupted
                                if (tokens[1].IndexOfAny(new[] { Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar, Path.PathSeparator, Path.VolumeSeparatorChar }) == -1)
                                {
                                    // The combined path must stay inside the variable's folder, so
                                    // a rest such as \..\..\x.exe is rejected by IsInsideFolder
                                    // and nothing is rewritten.
                                    string stPath = Environment.GetEnvironmentVariable(tokens[1]);
                                    // shared documents folder not available (e.g "%commondocs%" / "%allusersprofile%\documents"?)
                                    if (stPath != null && IsInsideFolder(stPath, stPath + tokens[2]))
                                    {
                                        // Returning true with bUseExternalViewer set makes
                                        // browser_Navigating hand the path to the shell instead of
                                        // the browser.
                                        stUrl = stPath + tokens[2];
                                        bUseExternalViewer = true;
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                // The current page's local path is split at ::, so
                                // C:\Help\a.chm::\t.htm yields C:\Help\a.chm as the help file
                                // path.
                                string[] currentTokens = currentUri.LocalPath.Split(new[] { "::" }, StringSplitOptions.None);
                                if (currentTokens.Length > 1)
                                {
                                    string chmPath = currentTokens[0];
                                    if (Path.GetExtension(chmPath).ToLowerInvariant() == ".chm")
                                    {
                                        // consider map file if existing
                                        string mapPath = Path.ChangeExtension(chmPath, ".map");
                                        // The .map path is derived before chmPath is reduced to
                                        // its folder; swapping these two lines would look for the
                                        // map file in the wrong place.
                                        chmPath = Path.GetDirectoryName(chmPath);
                                        if (File.Exists(mapPath))
                                        {
                                            // Each map line is a name, a space, then a folder or
                                            // file path that may be quoted. For the line
                                            // manual.pdf "docs\manual.pdf" in C:\Help the result
                                            // is C:\Help\docs\manual.pdf. The first matching line
                                            // that stays inside the help file's folder wins; a
                                            // match that leaves the folder is skipped and the
                                            // search goes on.
                                            string[] mapLines = File.ReadAllLines(mapPath);
                                            foreach (string mapLine in mapLines)
                                            {
                                                string[] mapTokens = mapLine.Trim().Split(new[] { ' ' }, 2);
                                                if (mapTokens.Length == 2 && mapTokens[0] == stVariableFileName)
                                                {
                                                    string folder = mapTokens[1].Trim(new[] { '"' });
                                                    string stMappedPath = Path.Combine(chmPath, folder);
                                                    if (IsInsideFolder(chmPath, stMappedPath))
                                                    {
                                                        stUrl = stMappedPath;
                                                        bUseExternalViewer = true;
                                                        return true;
                                                    }
                                                }
                                            }
                                        }

                                        // search for the file within the chm folder
                                        string stLocalPath = Path.Combine(chmPath, stVariableFileName);
                                        // Without a usable map entry, the name is resolved
                                        // directly in the help file's folder, again only if it
                                        // stays inside that folder.
                                        if (IsInsideFolder(chmPath, stLocalPath))
                                        {
                                            stUrl = stLocalPath;
                                            bUseExternalViewer = true;
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    
                    // An ms-its URL with a rooted local path is treated as already absolute.
                    // Exceptions in the fragment handling are swallowed and fall through to
                    // rebuilding.
                    if (Path.IsPathRooted(uri.LocalPath))
                        return false;
                }
                catch
                {
                }
                
                try
                {
                    // The current URL's segments are copied until the one ending in ::/, which is
                    // left out. If the segments were C:/, Help/, a.chm::/ and t.htm, the prefix
                    // would be ms-its:C:/Help/, followed by the link's path, query and fragment.
                    stAbsoluteUrl = currentUri.Scheme + ":";
                    foreach (string stPart in currentUri.Segments)
                    {
                        if (stPart.EndsWith("::/"))
                            break;
                        stAbsoluteUrl += stPart;
                    }
                    stAbsoluteUrl += uri.PathAndQuery;
                    if (!String.IsNullOrEmpty(uri.Fragment))
                        stAbsoluteUrl += uri.Fragment;
                }
                catch // no absolutization possible
                {
                }
            }
            else // (!stTrimmedUrl.StartsWith("ms-its:"))
            {
                // Same prefix as above, but the link text is appended unchanged.
                try
                {
                    stAbsoluteUrl = currentUri.Scheme + ":";
                    foreach (string stPart in currentUri.Segments)
                    {
                        if (stPart.EndsWith("::/"))
                            break;
                        stAbsoluteUrl += stPart;
                    }
                    stAbsoluteUrl += stUrl;
                }
                catch // no absolutization possible
                {
                }
            }
            // stAbsoluteUrl stays null only when rebuilding failed at its first step, for example
            // when there is no current URI.
            if (stAbsoluteUrl == null)
                return false;

            stUrl = stAbsoluteUrl;
            return true;
        }

        /// <summary>
        /// Both paths are unescaped and made full. The base gets exactly one trailing separator, so
        /// C:\Help does not count as containing C:\HelpOther\x. The comparison ignores case, and
        /// any exception counts as outside.
        /// </summary>
        private static bool IsInsideFolder(string stBaseFolder, string stPath)
        {
            try
            {
                string stBase = Path.GetFullPath(Uri.UnescapeDataString(stBaseFolder)).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string stFull = Path.GetFullPath(Uri.UnescapeDataString(stPath));
                return stFull.StartsWith(stBase, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <param name="stPDFName">The name of the PDF without any preceding path information</param>
        private static byte[] GetPDFData(string stAbsoluteUrl, out string stPDFName)
        {
            // Only .pdf local paths of the form help-file::\inner-path are handled:
            // C:\Help\a.chm::\docs\m.pdf reads docs\m.pdf from C:\Help\a.chm and names it m.pdf.
            // Any other URL or any failure returns null with a null name.
            try
            {
                Uri uri = new Uri(stAbsoluteUrl);
                if (Path.GetExtension(uri.LocalPath).ToLowerInvariant() == ".pdf")
                {
                    int iPos = uri.LocalPath.IndexOf("::\\");
                    if (iPos >= 0)
                    {
                        string stChmFile = uri.LocalPath.Substring(0, iPos);
                        string stPDFFileOnly = uri.LocalPath.Substring(iPos + 3);
                        stPDFName = Path.GetFileName(stPDFFileOnly);
                        return Program.Help.GetPDFData(stChmFile, stPDFFileOnly);
                    }
                }
            }
            catch
            {
            }
            stPDFName = null;
            return null;
        }

        /// <summary>
        /// Fixed folder under the user's temp path, written by browser_Navigating and emptied by
        /// OnClosed.
        /// </summary>
        private static string GetPDFTempFolder()
        {
            return Path.Combine(Path.GetTempPath(), "AP_OH_PDFs");
        }

        /// <summary>
        /// Each file is deleted on its own, so one file that cannot be deleted does not stop the
        /// others; the folder itself is kept.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            try
            {
                string stPDFTempFolder = GetPDFTempFolder();
                if (Directory.Exists(stPDFTempFolder))
                {
                    foreach (string stFile in Directory.GetFiles(stPDFTempFolder))
                    {
                        try
                        {
                            File.Delete(stFile);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Tries three things in order: open a resolved file with an external viewer, extract and
        /// open an embedded PDF, or re-issue an absolutized URL. Each success cancels the browser's
        /// own navigation, and a failed external launch falls through to the next step.
        /// </summary>
        private void browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            string stUrl = e.Url.ToString();
            Uri currentUri = ((WebBrowser)sender).Url;
            bool bUseExternalViewer;
            bool bMadeAbsolute = AbsolutizeUrl(currentUri, ref stUrl, out bUseExternalViewer);
            // Paths still inside a help file (containing ::\) are not given to the shell; the
            // URL-escaped path is unescaped before it is started.
            if (bUseExternalViewer && stUrl.IndexOf("::\\") == -1)
            {
                try
                {
                    Process.Start(Uri.UnescapeDataString(stUrl));
                    e.Cancel = true;
                    return;
                }
                catch
                {
                }
            }

            string stPDFName;
            // The PDF is written under its own name into the temp folder, replacing any file with
            // the same name, and opened with whatever program the shell associates with it.
            byte[] pdfData = GetPDFData(stUrl, out stPDFName);
            if (pdfData != null)
            {
                try
                {
                    string stPDFTempFolder = GetPDFTempFolder();
                    if (!Directory.Exists(stPDFTempFolder))
                        Directory.CreateDirectory(stPDFTempFolder);
                    string stPDFTempPath = Path.Combine(stPDFTempFolder, stPDFName);
                    File.WriteAllBytes(stPDFTempPath, pdfData);
                    Process.Start(stPDFTempPath);
                    e.Cancel = true;
                    return;
                }
                catch
                {
                }
            }
            
            // The rewritten URL is loaded in the active tab with redirects off, which fires
            // Navigating again for the new URL.
            if (bMadeAbsolute)
            {
                try
                {
                    e.Cancel = true;
                    NavigateTo(stUrl, false, false);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// A pending redirect comes first: it is followed and nothing else happens for this
        /// document. Otherwise the tab gets the document title, or the table-of-contents name when
        /// the page has none.
        /// </summary>
        private void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            WebBrowser browser = (WebBrowser)sender;

            if (_stNextRedirectUrl != null)
            {
                NavigateTo(_stNextRedirectUrl, false, false);
                _stNextRedirectUrl = null;
                return;
            }

            string stTitle = browser.DocumentTitle;
            if (String.IsNullOrEmpty(stTitle))
            {
                TOCItem item = FindTOCItem(browser.Url);
                if (item != null)
                    stTitle = item.Name;
            }
            ((TabbedDocument)browser.Parent).TabText = stTitle;
            
            // Re-lexes the body HTML and wraps each case-insensitive match inside text tokens in a
            // coloured span, leaving tags and attributes as they are. With the term print, the
            // text Print and print gets two spans and keeps its casing. Any failure leaves the
            // page unchanged.
            if (_stHighlightText != null)
            {
                try
                {
                    StringBuilder sb = new StringBuilder();
                    HtmlLexer lexer = new HtmlLexer(new HtmlInput(browser.Document.Body.OuterHtml));
                    HtmlToken token = lexer.Next();
                    while (token != null)
                    {
                        if (token.Type == HtmlTokenType.Text)
                        {
                            int iIndex = 0;
                            while (true)
                            {
                                int iMatchingPos = token.Text.IndexOf(_stHighlightText, iIndex, StringComparison.CurrentCultureIgnoreCase);
                                if (iMatchingPos < 0)
                                {
                                    sb.Append(token.Text.Substring(iIndex));
                                    break;
                                }
                                sb.Append(token.Text.Substring(iIndex, iMatchingPos - iIndex));
                                sb.Append("<span style='color: #fff; background-color: #39f;'>");
                                sb.Append(token.Text.Substring(iMatchingPos, _stHighlightText.Length));
                                sb.Append("</span>");
                                iIndex = iMatchingPos + _stHighlightText.Length;
                            }
                        }
                        else
                        {
                            sb.Append(token.Text);
                        }
                        token = lexer.Next();
                    }
                    browser.Document.Body.InnerHtml = sb.ToString();
                }
                catch
                {
                }
                _stHighlightText = null;
            }
        }

        /// <summary>
        /// The timer polls the active tab and enables the navigation buttons from its state; with
        /// no tab open every button in this list is disabled.
        /// </summary>
        private void _updateTimer_Tick(object sender, EventArgs e)
        {
            WebBrowser webBrowser = GetActiveWebBrowser(false);
            _backButton.Enabled = webBrowser != null && webBrowser.CanGoBack;
            _forwardButton.Enabled = webBrowser != null && webBrowser.CanGoForward;
            _refreshButton.Enabled = webBrowser != null;
            _printButton.Enabled = webBrowser != null;
            _syncWithTOCButton.Enabled = webBrowser != null;
        }

        private void _backButton_Activate(object sender, EventArgs e)
        {
            WebBrowser webBrowser = GetActiveWebBrowser(false);
            if (webBrowser != null && webBrowser.CanGoBack)
                webBrowser.GoBack();
        }

        private void _forwardButton_Activate(object sender, EventArgs e)
        {
            WebBrowser webBrowser = GetActiveWebBrowser(false);
            if (webBrowser != null && webBrowser.CanGoForward)
                webBrowser.GoForward();
        }

        private void _refreshButton_Activate(object sender, EventArgs e)
        {
            WebBrowser webBrowser = GetActiveWebBrowser(false);
            if (webBrowser != null)
                webBrowser.Refresh();
        }

        private void _printButton_Activate(object sender, EventArgs e)
        {
            WebBrowser webBrowser = GetActiveWebBrowser(false);
            if (webBrowser != null)
                webBrowser.ShowPrintDialog();
        }

        /// <summary>
        /// The contents pane is only opened and focused when an entry matching the page URL exists.
        /// </summary>
        private void _syncWithTOCButton_Activate(object sender, EventArgs e)
        {
            WebBrowser webBrowser = GetActiveWebBrowser(false);
            if (webBrowser == null)
                return;
            TOCItem item = FindTOCItem(webBrowser.Url);
            if (item != null)
            {
                _contentsContainer.Open(WindowOpenMethod.OnScreenActivate);
                _contentsWindow.SelectTOCItem(item);
                _contentsWindow.Focus();
            }
        }

        /// <summary>
        /// Searches the whole table of contents depth-first, returning the first entry whose URL
        /// equals the given one; Uri.Equals ignores the fragment, so a page reached with an anchor
        /// still matches its entry.
        /// </summary>
        private static TOCItem FindTOCItem(Uri uri)
        {
            ArrayList tocList = Program.Help.TableOfContents.TOC;
            Debug.Assert(tocList != null);
            return FindTOCItem(tocList, uri);
        }

        private static TOCItem FindTOCItem(ArrayList tocList, Uri uri)
        {
            Debug.Assert(tocList != null);
            foreach (TOCItem item in tocList)
            {
                Uri itemUri = new Uri(item.Url);
                if (itemUri.Equals(uri))
                    return item;
                if (item.Children != null)
                {
                    TOCItem childItem = FindTOCItem(item.Children, uri);
                    if (childItem != null)
                        return childItem;
                }
            }
            return null;
        }

        #endregion

        #region Index tab

        #region "Index Results" tab

        /// <summary>
        /// Fills the index results list with one row per result, showing the title and the help
        /// file's name without .chm. For a segment Guide.chm::/ the trimmed text is Guide.chm and
        /// the location becomes Guide; when parsing fails or no .chm segment exists, the full URL
        /// is shown. Selecting the first row raises SelectedIndexChanged, so that result is
        /// navigated to at once.
        /// </summary>
        private void FillIndexResults(List<IndexResult> indexResults, string stIndex)
        {
            _indexResultsContainer.Open(WindowOpenMethod.OnScreenActivate);
            try
            {
                _indexResultsListView.BeginUpdate();
                _indexResultsListView.Items.Clear();
                foreach (IndexResult indexResult in indexResults)
                {
                    ListViewItem lvi = new ListViewItem(indexResult.Title);
                    string stDisplayLocation = indexResult.URL;
                    try
                    {
                        Uri uri = new Uri(indexResult.URL);
                        foreach (string segment in uri.Segments)
                        {
                            int iChmPos = segment.ToLowerInvariant().IndexOf(".chm");
                            if (iChmPos >= 0)
                            {
                                stDisplayLocation = segment.Trim(new[] { '/', '\\', ':' }).Substring(0, iChmPos);
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                    lvi.SubItems.Add(stDisplayLocation);
                    lvi.Tag = indexResult;
                    _indexResultsListView.Items.Add(lvi);
                }
                // A width of -1 sizes the column to its longest item.
                _indexResultsListView.Columns[0].Width = -1;
                if (_indexResultsListView.Items.Count > 0)
                    _indexResultsListView.Items[0].Selected = true;
            }
            finally
            {
                _indexResultsListView.EndUpdate();
            }
            _indexResultsContainer.Text = String.Format(Resources.IndexResultsCaption, stIndex, indexResults.Count);
        }

        /// <summary>
        /// Rows are read through DefaultView, so its order and filter apply, while the caption
        /// counts all rows of the table. The search term is stored in the list's Tag for later
        /// highlighting, and the Rating column must hold a double or the cast throws.
        /// </summary>
        private void FillSearchResults(DataTable dataTable, string stLookFor)
        {
            _searchResultsContainer.Open(WindowOpenMethod.OnScreenActivate);
            _searchResultsListView.Tag = stLookFor;
            try
            {
                _searchResultsListView.BeginUpdate();
                _searchResultsListView.Items.Clear();
                for(int i = 0; i < dataTable.DefaultView.Count; i++)
                {
                    ListViewItem lvi = new ListViewItem(dataTable.DefaultView[i].Row["Title"].ToString());
                    lvi.SubItems.Add(dataTable.DefaultView[i].Row["Locale"].ToString());
                    lvi.Tag = new HitEventArgs(dataTable.DefaultView[i].Row["Title"].ToString(), dataTable.DefaultView[i].Row["URL"].ToString(), dataTable.DefaultView[i].Row["Locale"].ToString(), (double)dataTable.DefaultView[i].Row["Rating"]);
                    _searchResultsListView.Items.Add(lvi);
                }
                _searchResultsListView.Columns[0].Width = -1;
                if (_searchResultsListView.Items.Count > 0)
                    _searchResultsListView.Items[0].Selected = true;
            }
            finally
            {
                _searchResultsListView.EndUpdate();
            }
            _searchResultsContainer.Text = String.Format(Resources.SearchResultsCaption, stLookFor, dataTable.Rows.Count);
        }

        #endregion

        /// <summary>
        /// KLinks are preferred over ALinks; when the help has neither, the index is only cleared.
        /// </summary>
        private void _indexWindow_Load(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                _indexWindow.ClearContents();
                _indexWindow.Enabled = Program.Help.HasIndex;
                if (Program.Help.HasKLinks)
                    _indexWindow.BuildIndex(Program.Help.Index, IndexType.KLink, Program.Help.BannedUrls);
                else if (Program.Help.HasALinks)
                    _indexWindow.BuildIndex(Program.Help.Index, IndexType.ALink, Program.Help.BannedUrls);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// A single selected index entry becomes a one-row result list with an empty Local value.
        /// </summary>
        private void _indexWindow_IndexSelected(object sender, IndexEventArgs e)
        {
            if (e != null && !String.IsNullOrEmpty(e.URL))
            {
                List<IndexResult> indexResults = new List<IndexResult>();
                indexResults.Add(new IndexResult(e.Title, String.Empty, e.URL));
                FillIndexResults(indexResults, e.Keyword);
            }
        }

        /// <summary>
        /// A keyword with several topics shows one row per topic, captioned with the keyword path.
        /// </summary>
        private void _indexWindow_TopicsFound(object sender, TopicsFoundEventArgs e)
        {
            if (e != null && e.Item != null)
            {
                List<IndexResult> indexResults = new List<IndexResult>();
                foreach (IndexTopic topic in e.Item.Topics)
                    indexResults.Add(new IndexResult(topic.Title, topic.Local, topic.URL));
                FillIndexResults(indexResults, e.Item.KeyWordPath);
            }
        }

        /// <summary>
        /// Index results open without search highlighting.
        /// </summary>
        private void _indexResultsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_indexResultsListView.SelectedItems.Count == 0)
                return;
            IndexResult item = (IndexResult)_indexResultsListView.SelectedItems[0].Tag;
            Debug.Assert(item != null);
            NavigateTo(item.URL, false, false);
        }
        
        #endregion

        #region Search tab
        
        /// <summary>
        /// Restores bounds and then moves the form onto a visible screen. A saved Minimized state
        /// becomes Normal, and empty bounds (no saved settings) maximize the window. A saved dock
        /// layout is reapplied; without one the two results panes and the search pane are closed.
        /// Any failure here is swallowed and the designer layout stays.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                Bounds = new Rectangle(Settings.Default.WindowPosition, Settings.Default.WindowSize);
                UIHelper.AssureFormIsVisibleOnScreen(this);
                WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), Settings.Default.WindowState);
                if (WindowState == FormWindowState.Minimized)
                    WindowState = FormWindowState.Normal;
                if (Bounds.IsEmpty) //User deleted his user.config, e.g.
                    WindowState = FormWindowState.Maximized;

                if (!String.IsNullOrEmpty(Settings.Default.SandDockLayout))
                {
                    _sandDockManager.SetLayout(Settings.Default.SandDockLayout);
                }
                else
                {
                    _indexResultsContainer.Close();
                    _searchResultsContainer.Close();
                    _searchContainer.Close();
                }
            }
            catch
            {
            }

            if (Settings.Default.LookForHistory != null)
            {
                foreach (string stLookFor in Settings.Default.LookForHistory)
                    _lookForComboBox.Items.Add(stLookFor);
            }
            _titlesOnlyCheckBox.Checked = Settings.Default.SearchInTitlesOnly;
            _partialCheckBox.Checked = Settings.Default.DisplayPartialMatches;
            _limitCheckBox.Checked = Settings.Default.LimitActive;
            // The saved limit is clamped into the up-down's range, 10 to 1000 as set in
            // InitializeComponent.
            _limitUpDown.Value = Math.Max(_limitUpDown.Minimum, Math.Min(_limitUpDown.Maximum, Settings.Default.LimitCount));

            if (Program.Help.DefaultTopic != null)
            {
                NavigateTo(Program.Help.DefaultTopic, false, false);
            }
        }

        /// <summary>
        /// RestoreBounds holds the normal-state position and size, so a maximized window still
        /// saves its restored geometry.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Settings.Default.WindowPosition = RestoreBounds.Location;
            Settings.Default.WindowSize = RestoreBounds.Size;
            Settings.Default.WindowState = Enum.GetName(typeof(FormWindowState), WindowState);

            Settings.Default.SandDockLayout = _sandDockManager.GetLayout();
            Settings.Default.SearchInTitlesOnly = _titlesOnlyCheckBox.Checked;
            Settings.Default.DisplayPartialMatches = _partialCheckBox.Checked;
            Settings.Default.LimitActive = _limitCheckBox.Checked;
            Settings.Default.LimitCount = _limitUpDown.Value;

            base.OnFormClosing(e);
        }

        #region Search page

        private void _searchButton_Activate(object sender, EventArgs e)
        {
            _searchContainer.Open(WindowOpenMethod.OnScreenActivate);
        }

        private void _limitCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _limitUpDown.Enabled = _limitCheckBox.Checked;
        }

        /// <summary>
        /// History is move-to-front and capped at 32 entries, and the combo box also gets the text
        /// at the top. The term is sent to PerformSearch wrapped in double quotes. An unchecked
        /// limit means Int32.MaxValue, so no limit in practice.
        /// </summary>
        private void _doSearchButton_Click(object sender, EventArgs e)
        {
            // Update search history.
            StringCollection searchHistory = Settings.Default.LookForHistory;
            if (searchHistory == null)
                searchHistory = new StringCollection();
            searchHistory.Remove(_lookForComboBox.Text);
            searchHistory.Insert(0, _lookForComboBox.Text);
            _lookForComboBox.Items.Insert(0, _lookForComboBox.Text);
            while (searchHistory.Count > 32)
                searchHistory.RemoveAt(searchHistory.Count - 1);
            Settings.Default.LookForHistory = searchHistory;

            try
            {
                Cursor = Cursors.WaitCursor;
                int iLimit = _limitCheckBox.Checked ? (int)_limitUpDown.Value : Int32.MaxValue;
                string stLookFor = String.Format("\"{0}\"",  _lookForComboBox.Text);
                DataTable dataTable = Program.Help.PerformSearch(stLookFor, iLimit, _partialCheckBox.Checked, _titlesOnlyCheckBox.Checked);
                FillSearchResults(dataTable, _lookForComboBox.Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Pressing Enter in the search box runs the same search as the button.
        /// </summary>
        private void _lookForComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode ==  Keys.Return || e.KeyCode ==  Keys.Enter)
                _doSearchButton_Click(this, EventArgs.Empty);
        }

        #endregion

        #region "Search Results" tab

        /// <summary>
        /// The highlight term is set before navigating, because browser_DocumentCompleted reads it
        /// when the page finishes loading.
        /// </summary>
        private void  _searchResultsListView_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (_searchResultsListView.SelectedItems.Count == 0)
                return;

            HitEventArgs item = (HitEventArgs)_searchResultsListView.SelectedItems[0].Tag;
            Debug.Assert(item != null);

            _stHighlightText = _searchResultsListView.Tag as string;

            NavigateTo(item.URL, false, false);
        }
        #endregion
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the components container, which owns the toolbar manager and the update timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the layout: one dock container with contents, index and search tabs, a second
        /// with the index and search result lists, a fixed top toolbar, a status bar and an enabled
        /// update timer. The limit up-down is set to 10 to 1000 with 500 as default.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            TD.SandDock.DockContainer dockContainer1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this._contentsContainer = new TD.SandDock.DockableWindow();
            this._contentsWindow = new PELTELOR.ElreVia.HtmlHelp.UIComponents.TocTree();
            this._indexContainer = new TD.SandDock.DockableWindow();
            this._indexWindow = new PELTELOR.ElreVia.HtmlHelp.UIComponents.helpIndex();
            this._searchContainer = new TD.SandDock.DockableWindow();
            this._doSearchButton = new System.Windows.Forms.Button();
            this._titlesOnlyCheckBox = new System.Windows.Forms.CheckBox();
            this._partialCheckBox = new System.Windows.Forms.CheckBox();
            this._limitUpDown = new System.Windows.Forms.NumericUpDown();
            this._limitCheckBox = new System.Windows.Forms.CheckBox();
            this._lookForComboBox = new System.Windows.Forms.ComboBox();
            this._sandDockManager = new TD.SandDock.SandDockManager();
            this._sandBarManager = new TD.SandBar.SandBarManager(this.components);
            this.leftSandBarDock = new TD.SandBar.ToolBarContainer();
            this.rightSandBarDock = new TD.SandBar.ToolBarContainer();
            this.bottomSandBarDock = new TD.SandBar.ToolBarContainer();
            this.topSandBarDock = new TD.SandBar.ToolBarContainer();
            this._toolBar = new TD.SandBar.ToolBar();
            this._backButton = new TD.SandBar.ButtonItem();
            this._forwardButton = new TD.SandBar.ButtonItem();
            this._refreshButton = new TD.SandBar.ButtonItem();
            this._printButton = new TD.SandBar.ButtonItem();
            this._contentsButton = new TD.SandBar.ButtonItem();
            this._indexButton = new TD.SandBar.ButtonItem();
            this._searchButton = new TD.SandBar.ButtonItem();
            this._syncWithTOCButton = new TD.SandBar.ButtonItem();
            this._statusBar = new TD.SandBar.StatusBar();
            this._statusBarItem = new TD.SandBar.StatusBarItem();
            this._updateTimer = new System.Windows.Forms.Timer(this.components);
            this._indexResultsContainer = new TD.SandDock.DockableWindow();
            this._indexResultsListView = new System.Windows.Forms.ListView();
            this.dockContainer2 = new TD.SandDock.DockContainer();
            this._searchResultsContainer = new TD.SandDock.DockableWindow();
            this._searchResultsListView = new System.Windows.Forms.ListView();
            dockContainer1 = new TD.SandDock.DockContainer();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.ColumnHeader columnHeader1 = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader columnHeader2 = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader columnHeader3 = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader columnHeader4 = new System.Windows.Forms.ColumnHeader();
            dockContainer1.SuspendLayout();
            this._contentsContainer.SuspendLayout();
            this._indexContainer.SuspendLayout();
            this._searchContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._limitUpDown)).BeginInit();
            this.topSandBarDock.SuspendLayout();
            this._indexResultsContainer.SuspendLayout();
            this.dockContainer2.SuspendLayout();
            this._searchResultsContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // dockContainer1
            // 
            dockContainer1.ContentSize = 200;
            dockContainer1.Controls.Add(this._contentsContainer);
            dockContainer1.Controls.Add(this._indexContainer);
            dockContainer1.Controls.Add(this._searchContainer);
            resources.ApplyResources(dockContainer1, "dockContainer1");
            dockContainer1.LayoutSystem = new TD.SandDock.SplitLayoutSystem(new System.Drawing.SizeF(250F, 400F), System.Windows.Forms.Orientation.Horizontal, new TD.SandDock.LayoutSystemBase[] {
            new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(250F, 400F), new TD.SandDock.DockControl[] {
                        this._contentsContainer,
                        this._indexContainer,
                        this._searchContainer}, this._searchContainer)});
            dockContainer1.Manager = this._sandDockManager;
            dockContainer1.Name = "dockContainer1";
            // 
            // _contentsContainer
            // 
            this._contentsContainer.Controls.Add(this._contentsWindow);
            this._contentsContainer.Guid = new System.Guid("75fda13d-4d39-4813-9e7e-86af9db94165");
            resources.ApplyResources(this._contentsContainer, "_contentsContainer");
            this._contentsContainer.Name = "_contentsContainer";
            this._contentsContainer.PrimaryControl = this._contentsWindow;
            this._contentsContainer.TabImage = ((System.Drawing.Image)(resources.GetObject("_contentsContainer.TabImage")));
            // 
            // _contentsWindow
            // 
            resources.ApplyResources(this._contentsWindow, "_contentsWindow");
            this._contentsWindow.Name = "_contentsWindow";
            this._contentsWindow.Load += new System.EventHandler(this._contentsWindow_Load);
            this._contentsWindow.TocSelected += new PELTELOR.ElreVia.HtmlHelp.UIComponents.TocSelectedEventHandler(this._contentsWindow_TocSelected);
            // 
            // _indexContainer
            // 
            this._indexContainer.Controls.Add(this._indexWindow);
            this._indexContainer.Guid = new System.Guid("2a0f8b7f-9633-4870-9b16-461d7fd5f9cd");
            resources.ApplyResources(this._indexContainer, "_indexContainer");
            this._indexContainer.Name = "_indexContainer";
            this._indexContainer.PrimaryControl = this._indexWindow;
            this._indexContainer.TabImage = ((System.Drawing.Image)(resources.GetObject("_indexContainer.TabImage")));
            // 
            // _indexWindow
            // 
            resources.ApplyResources(this._indexWindow, "_indexWindow");
            this._indexWindow.Name = "_indexWindow";
            this._indexWindow.Load += new System.EventHandler(this._indexWindow_Load);
            this._indexWindow.IndexSelected += new PELTELOR.ElreVia.HtmlHelp.UIComponents.IndexSelectedEventHandler(this._indexWindow_IndexSelected);
            this._indexWindow.TopicsFound += new PELTELOR.ElreVia.HtmlHelp.UIComponents.TopicsFoundEventHandler(this._indexWindow_TopicsFound);
            // 
            // _searchContainer
            // 
            this._searchContainer.Controls.Add(this._doSearchButton);
            this._searchContainer.Controls.Add(this._titlesOnlyCheckBox);
            this._searchContainer.Controls.Add(this._partialCheckBox);
            this._searchContainer.Controls.Add(label2);
            this._searchContainer.Controls.Add(this._limitUpDown);
            this._searchContainer.Controls.Add(this._limitCheckBox);
            this._searchContainer.Controls.Add(this._lookForComboBox);
            this._searchContainer.Controls.Add(label1);
            this._searchContainer.Guid = new System.Guid("a0e23bf2-0379-42e0-bf22-95d4c778c800");
            resources.ApplyResources(this._searchContainer, "_searchContainer");
            this._searchContainer.Name = "_searchContainer";
            this._searchContainer.TabImage = ((System.Drawing.Image)(resources.GetObject("_searchContainer.TabImage")));
            // 
            // _doSearchButton
            // 
            resources.ApplyResources(this._doSearchButton, "_doSearchButton");
            this._doSearchButton.Name = "_doSearchButton";
            this._doSearchButton.UseVisualStyleBackColor = true;
            this._doSearchButton.Click += new System.EventHandler(this._doSearchButton_Click);
            // 
            // _titlesOnlyCheckBox
            // 
            resources.ApplyResources(this._titlesOnlyCheckBox, "_titlesOnlyCheckBox");
            this._titlesOnlyCheckBox.Name = "_titlesOnlyCheckBox";
            this._titlesOnlyCheckBox.UseVisualStyleBackColor = true;
            // 
            // _partialCheckBox
            // 
            resources.ApplyResources(this._partialCheckBox, "_partialCheckBox");
            this._partialCheckBox.Name = "_partialCheckBox";
            this._partialCheckBox.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // _limitUpDown
            // 
            resources.ApplyResources(this._limitUpDown, "_limitUpDown");
            this._limitUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._limitUpDown.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._limitUpDown.Name = "_limitUpDown";
            this._limitUpDown.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            // 
            // _limitCheckBox
            // 
            resources.ApplyResources(this._limitCheckBox, "_limitCheckBox");
            this._limitCheckBox.Name = "_limitCheckBox";
            this._limitCheckBox.UseVisualStyleBackColor = true;
            this._limitCheckBox.CheckedChanged += new System.EventHandler(this._limitCheckBox_CheckedChanged);
            // 
            // _lookForComboBox
            // 
            resources.ApplyResources(this._lookForComboBox, "_lookForComboBox");
            this._lookForComboBox.FormattingEnabled = true;
            this._lookForComboBox.Name = "_lookForComboBox";
            this._lookForComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this._lookForComboBox_KeyDown);
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _sandDockManager
            // 
            this._sandDockManager.DockSystemContainer = this;
            this._sandDockManager.OwnerForm = this;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(columnHeader4, "columnHeader4");
            // 
            // _sandBarManager
            // 
            this._sandBarManager.OwnerForm = this;
            this._sandBarManager.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // leftSandBarDock
            // 
            resources.ApplyResources(this.leftSandBarDock, "leftSandBarDock");
            this.leftSandBarDock.Guid = new System.Guid("9d4fa1cd-7e9f-4170-b5ef-3d1dba3903ec");
            this.leftSandBarDock.Manager = this._sandBarManager;
            this.leftSandBarDock.Name = "leftSandBarDock";
            // 
            // rightSandBarDock
            // 
            resources.ApplyResources(this.rightSandBarDock, "rightSandBarDock");
            this.rightSandBarDock.Guid = new System.Guid("0cb97fc9-bb22-4ad8-9bc2-81382968d3fa");
            this.rightSandBarDock.Manager = this._sandBarManager;
            this.rightSandBarDock.Name = "rightSandBarDock";
            // 
            // bottomSandBarDock
            // 
            resources.ApplyResources(this.bottomSandBarDock, "bottomSandBarDock");
            this.bottomSandBarDock.Guid = new System.Guid("23b1de6f-5dca-4330-9850-20683517214b");
            this.bottomSandBarDock.Manager = this._sandBarManager;
            this.bottomSandBarDock.Name = "bottomSandBarDock";
            // 
            // topSandBarDock
            // 
            this.topSandBarDock.Controls.Add(this._toolBar);
            resources.ApplyResources(this.topSandBarDock, "topSandBarDock");
            this.topSandBarDock.Guid = new System.Guid("1b0b0f05-30b7-4869-8ff8-fab6faa1fc7c");
            this.topSandBarDock.Manager = this._sandBarManager;
            this.topSandBarDock.Name = "topSandBarDock";
            // 
            // _toolBar
            // 
            this._toolBar.DockLine = 1;
            this._toolBar.DrawActionsButton = false;
            this._toolBar.Guid = new System.Guid("72338343-6b1e-4455-8a20-25b2aed3e11a");
            this._toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._backButton,
            this._forwardButton,
            this._refreshButton,
            this._printButton,
            this._contentsButton,
            this._indexButton,
            this._searchButton,
            this._syncWithTOCButton});
            resources.ApplyResources(this._toolBar, "_toolBar");
            this._toolBar.Movable = false;
            this._toolBar.Name = "_toolBar";
            this._toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
            this._toolBar.Tearable = false;
            // 
            // _backButton
            // 
            this._backButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_backButton.Icon")));
            resources.ApplyResources(this._backButton, "_backButton");
            this._backButton.Activate += new System.EventHandler(this._backButton_Activate);
            // 
            // _forwardButton
            // 
            this._forwardButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_forwardButton.Icon")));
            resources.ApplyResources(this._forwardButton, "_forwardButton");
            this._forwardButton.Activate += new System.EventHandler(this._forwardButton_Activate);
            // 
            // _refreshButton
            // 
            this._refreshButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_refreshButton.Icon")));
            resources.ApplyResources(this._refreshButton, "_refreshButton");
            this._refreshButton.Activate += new System.EventHandler(this._refreshButton_Activate);
            // 
            // _printButton
            // 
            this._printButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_printButton.Icon")));
            resources.ApplyResources(this._printButton, "_printButton");
            this._printButton.Activate += new System.EventHandler(this._printButton_Activate);
            // 
            // _contentsButton
            // 
            this._contentsButton.BeginGroup = true;
            this._contentsButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_contentsButton.Icon")));
            resources.ApplyResources(this._contentsButton, "_contentsButton");
            this._contentsButton.Activate += new System.EventHandler(this._contentsButton_Activate);
            // 
            // _indexButton
            // 
            this._indexButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_indexButton.Icon")));
            resources.ApplyResources(this._indexButton, "_indexButton");
            this._indexButton.Activate += new System.EventHandler(this._indexButton_Activate);
            // 
            // _searchButton
            // 
            this._searchButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_searchButton.Icon")));
            resources.ApplyResources(this._searchButton, "_searchButton");
            this._searchButton.Activate += new System.EventHandler(this._searchButton_Activate);
            // 
            // _syncWithTOCButton
            // 
            this._syncWithTOCButton.BeginGroup = true;
            this._syncWithTOCButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_syncWithTOCButton.Icon")));
            resources.ApplyResources(this._syncWithTOCButton, "_syncWithTOCButton");
            this._syncWithTOCButton.Activate += new System.EventHandler(this._syncWithTOCButton_Activate);
            // 
            // _statusBar
            // 
            resources.ApplyResources(this._statusBar, "_statusBar");
            this._statusBar.Guid = new System.Guid("c639af50-b0fd-465d-97ed-44d5179c4a4d");
            this._statusBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._statusBarItem});
            this._statusBar.Name = "_statusBar";
            this._statusBar.OwnerForm = this;
            // 
            // _statusBarItem
            // 
            this._statusBarItem.Stretch = true;
            resources.ApplyResources(this._statusBarItem, "_statusBarItem");
            // 
            // _updateTimer
            // 
            this._updateTimer.Enabled = true;
            this._updateTimer.Tick += new System.EventHandler(this._updateTimer_Tick);
            // 
            // _indexResultsContainer
            // 
            this._indexResultsContainer.Controls.Add(this._indexResultsListView);
            this._indexResultsContainer.Guid = new System.Guid("617997de-191a-4545-a3ac-4295a8c84383");
            resources.ApplyResources(this._indexResultsContainer, "_indexResultsContainer");
            this._indexResultsContainer.Name = "_indexResultsContainer";
            this._indexResultsContainer.PrimaryControl = this._indexResultsListView;
            this._indexResultsContainer.TabImage = ((System.Drawing.Image)(resources.GetObject("_indexResultsContainer.TabImage")));
            // 
            // _indexResultsListView
            // 
            this._indexResultsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader1,
            columnHeader3});
            resources.ApplyResources(this._indexResultsListView, "_indexResultsListView");
            this._indexResultsListView.FullRowSelect = true;
            this._indexResultsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._indexResultsListView.HideSelection = false;
            this._indexResultsListView.MultiSelect = false;
            this._indexResultsListView.Name = "_indexResultsListView";
            this._indexResultsListView.UseCompatibleStateImageBehavior = false;
            this._indexResultsListView.View = System.Windows.Forms.View.Details;
            this._indexResultsListView.SelectedIndexChanged += new System.EventHandler(this._indexResultsListView_SelectedIndexChanged);
            // 
            // dockContainer2
            // 
            this.dockContainer2.ContentSize = 200;
            this.dockContainer2.Controls.Add(this._indexResultsContainer);
            this.dockContainer2.Controls.Add(this._searchResultsContainer);
            resources.ApplyResources(this.dockContainer2, "dockContainer2");
            this.dockContainer2.LayoutSystem = new TD.SandDock.SplitLayoutSystem(new System.Drawing.SizeF(250F, 400F), System.Windows.Forms.Orientation.Vertical, new TD.SandDock.LayoutSystemBase[] {
            new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(250F, 400F), new TD.SandDock.DockControl[] {
                        this._indexResultsContainer,
                        this._searchResultsContainer}, this._searchResultsContainer)});
            this.dockContainer2.Manager = this._sandDockManager;
            this.dockContainer2.Name = "dockContainer2";
            // 
            // _searchResultsContainer
            // 
            this._searchResultsContainer.Controls.Add(this._searchResultsListView);
            this._searchResultsContainer.Guid = new System.Guid("31b83421-bf6d-4bcd-9c55-18eef0adfad7");
            resources.ApplyResources(this._searchResultsContainer, "_searchResultsContainer");
            this._searchResultsContainer.Name = "_searchResultsContainer";
            this._searchResultsContainer.TabImage = ((System.Drawing.Image)(resources.GetObject("_searchResultsContainer.TabImage")));
            // 
            // _searchResultsListView
            // 
            this._searchResultsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader2,
            columnHeader4});
            resources.ApplyResources(this._searchResultsListView, "_searchResultsListView");
            this._searchResultsListView.FullRowSelect = true;
            this._searchResultsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._searchResultsListView.HideSelection = false;
            this._searchResultsListView.MultiSelect = false;
            this._searchResultsListView.Name = "_searchResultsListView";
            this._searchResultsListView.UseCompatibleStateImageBehavior = false;
            this._searchResultsListView.View = System.Windows.Forms.View.Details;
            this._searchResultsListView.SelectedIndexChanged += new System.EventHandler(this._searchResultsListView_SelectedIndexChanged);
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dockContainer2);
            this.Controls.Add(dockContainer1);
            this.Controls.Add(this.leftSandBarDock);
            this.Controls.Add(this.rightSandBarDock);
            this.Controls.Add(this.bottomSandBarDock);
            this.Controls.Add(this.topSandBarDock);
            this.Controls.Add(this._statusBar);
            this.Name = "MainForm";
            dockContainer1.ResumeLayout(false);
            this._contentsContainer.ResumeLayout(false);
            this._indexContainer.ResumeLayout(false);
            this._searchContainer.ResumeLayout(false);
            this._searchContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._limitUpDown)).EndInit();
            this.topSandBarDock.ResumeLayout(false);
            this._indexResultsContainer.ResumeLayout(false);
            this.dockContainer2.ResumeLayout(false);
            this._searchResultsContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
#pragma warning restore 1591 
