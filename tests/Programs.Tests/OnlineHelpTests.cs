/*
 * Tests the online help viewer in two ways: as a separate process started with options naming a
 * host process, root and fallback help, extension folder, log and sync file, and in-process by
 * creating its main form on a help system built by the test. The process test talks to the viewer
 * only through files and the host's lifetime. It waits for the sync file to vanish, reads the log,
 * drops a request into the folder RemoteOnlineHelpServer names for the host's id, and kills the
 * host to end the viewer. The in-process tests set the viewer's static help field by reflection
 * and call the form's private request methods the same way.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.HtmlHelp;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace Programs.Tests
{
    /// <summary>
    /// The online help viewer (446) on a help made for the try: OnlineHelp/Root.chm, whose contents
    /// merge Part.chm and a Missing.chm that is not there (made with chmcmd from the sources beside them).
    /// </summary>
    public class OnlineHelpTests
    {
        /// <summary>
        /// Returns the path of Root.chm in help/EN with Part.chm beside it; Missing.chm is not
        /// copied, so the merge meets one absent file.
        /// </summary>
        private static string CopyHelp(string folder)
        {
            string help = Path.Combine(folder, "help", "EN");
            Directory.CreateDirectory(help);
            foreach (string file in new[] { "Root.chm", "Part.chm" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OnlineHelp", file), Path.Combine(help, file));
            return Path.Combine(help, "Root.chm");
        }

        /// <summary>
        /// Polls every 100 ms for up to 300 tries, about 30 seconds. It returns one last
        /// evaluation, so a condition that becomes true on the final try still counts.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
                Thread.Sleep(100);
            return condition();
        }

        [Fact]
        public void ViewerLoadsTheHelpShowsTheTopicsTheHostAsksForAndClosesWhenTheHostEnds()
        {
            string folder = ProgramRunner.NewFolder();
            string rootChm = CopyHelp(folder);
            string ext = Path.Combine(folder, "ext");
            Directory.CreateDirectory(ext);
            // Maps old.htm to drives.htm. The second mapping has no To element, and the viewer has
            // to load despite it.
            File.WriteAllText(Path.Combine(ext, "urlmapping"),
                "<UrlMappings><UrlMapping><From>Root.chm::/old.htm</From><To>Root.chm::/drives.htm</To></UrlMapping><UrlMapping><From>x</From></UrlMapping></UrlMappings>");
            string log = Path.Combine(folder, "log.txt");
            string sync = Path.Combine(folder, "sync");
            // The sync file must exist before start so that its disappearance can signal loading.
            // The log is filled with stale text so that the check below proves the viewer rewrote
            // it instead of appending.
            File.WriteAllText(sync, "");
            File.WriteAllText(log, "stale");

            // The host is a plain sleep process that the test can end by killing it; its id is
            // passed with -pid.
            using (Process host = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false }))
            {
                // The viewer is started here instead of through ProgramRunner, because Run reads
                // the output to the end and waits for exit, while this viewer must keep running
                // during the test.
                var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OnlineHelp.exe") + "\""
                    + " -pid:" + host.Id + " -rootchm:" + rootChm + " -fallbackrootchm:/fallback/Root.chm -extensionfolder:" + ext
                    + " -logfile:" + log + " -syncfile:" + sync)
                {
                    WorkingDirectory = folder,
                    UseShellExecute = false,
                };
                // Same environment as ProgramRunner. HOME is the test folder, so the viewer's
                // settings land under folder/.config, and XDG_CONFIG_HOME is removed so it cannot
                // redirect them.
                info.EnvironmentVariables["MONO_IOMAP"] = "all";
                info.EnvironmentVariables["HOME"] = folder;
                info.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
                using (Process viewer = Process.Start(info))
                {
                    try
                    {
                        // The viewer deletes the sync file once the help is loaded and its window made.
                        Assert.True(WaitFor(() => !File.Exists(sync)), "the help was not loaded");
                        string loaded = File.ReadAllText(log);
                        Assert.DoesNotContain("stale", loaded);
                        // The log names the merged file that could not be found.
                        Assert.Contains("- Missing.chm (", loaded);
                        // The merged file is gathered in the application's folder under <root name>/<language folder>.
                        Assert.True(File.Exists(Path.Combine(folder, ".config", "OnlineHelp", "Root", "EN", "Part.chm")));

                        // The folder is derived from the host's process id, which is how the
                        // viewer, given the same -pid, looks in the same place.
                        string requests = RemoteOnlineHelpServer.GetRequestFolder(host.Id);
                        Directory.CreateDirectory(requests);
                        // The request is written under a .tmp name and renamed afterwards, so it
                        // appears under its .request name only once complete. Its first line is
                        // the method, its second an ms-its URL into Root.chm.
                        File.WriteAllText(Path.Combine(requests, "1.tmp"), "ShowTopic\nms-its:" + rootChm + "::/old.htm\n");
                        File.Move(Path.Combine(requests, "1.tmp"), Path.Combine(requests, "1.request"));
                        // The NAVIGATION block appears once the viewer has tried to show the
                        // requested topic.
                        Assert.True(WaitFor(() => File.ReadAllText(log).Contains("NAVIGATION")), "the topic was not shown");
                        // Takes the text between the first and second NAVIGATION markers and
                        // splits it into non-empty lines, one per URL tried.
                        string[] navigation = File.ReadAllText(log).Split(new[] { "---------- NAVIGATION ----------" }, StringSplitOptions.None)[1]
                            .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        // The asked topic first, then its mapped topic (the folder kept, the rest lowercased),
                        // then the same topics in the fallback root file.
                        string prefix = "ms-its:" + Path.GetDirectoryName(rootChm) + "/";
                        Assert.Equal(new[] {
                            "ms-its:" + rootChm + "::/old.htm",
                            "ms-its:/fallback/Root.chm::/old.htm",
                            prefix + "root.chm::/drives.htm",
                            "ms-its:/fallback/Root.chm::/drives.htm" }, navigation);

                        // Killing the host is the only signal. The viewer must notice that its
                        // host is gone and exit on its own with code 0 within 30 seconds.
                        host.Kill();
                        Assert.True(viewer.WaitForExit(30000), "the viewer did not close when its host ended");
                        Assert.Equal(0, viewer.ExitCode);
                    }
                    finally
                    {
                        // Ends a viewer left running by a failed assertion so that it does not
                        // outlive the test.
                        if (!viewer.HasExited)
                            viewer.Kill();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The viewer's main form on the loaded try help, driven as the host's requests and the user drive it.
    /// </summary>
    public class OnlineHelpViewerTests : IDisposable
    {
        /// <summary>
        /// The viewer's assembly, through which its Program and Settings types are reached by name.
        /// </summary>
        private static readonly Assembly s_viewer = typeof(_3S.OnlineHelp.MainForm).Assembly;
        /// <summary>
        /// A new form per test, since xUnit creates a fresh instance of the class for each test and
        /// calls Dispose afterwards.
        /// </summary>
        private readonly _3S.OnlineHelp.MainForm _form;
        private readonly string _rootChm;

        /// <summary>
        /// Copies Root.chm and Part.chm into a new folder and opens Root.chm with full dumping into
        /// a dump subfolder. The result goes into the viewer Program's private static s_help field
        /// before the form is created.
        /// </summary>
        public OnlineHelpViewerTests()
        {
            string folder = ProgramRunner.NewFolder();
            _rootChm = Path.Combine(folder, "Root.chm");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OnlineHelp", "Root.chm"), _rootChm);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OnlineHelp", "Part.chm"), Path.Combine(folder, "Part.chm"));
            // As the program's start builds it (Program.InitializeHelpSystem), from a command line the test host has not.
            var help = new HtmlHelpSystem();
            help.OpenFile(_rootChm, new ChmDecoding.DumpingInfo(ChmDecoding.DumpingFlags.All, Path.Combine(folder, "dump"), ChmDecoding.DumpCompression.Normal), null, null, null, null);
            // s_help is private and static, so it is set by reflection on a type looked up by
            // name. A renamed type or field fails only at run time, on a null reference.
            s_viewer.GetType("PELTELOR.OnlineHelp.Program").GetField("s_help", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, help);
            _form = new _3S.OnlineHelp.MainForm();
        }

        /// <summary>
        /// Disposes only the form; the test folder is left on disk.
        /// </summary>
        public void Dispose()
        {
            _form.Dispose();
        }

        /// <summary>
        /// Searches the whole control tree of the form by name. Single throws when there is no such
        /// control or more than one.
        /// </summary>
        private T Find<T>(string name) where T : Control
        {
            return (T)_form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Calls a private instance method of the form by name, then pumps the message queue so
        /// queued UI updates run before the test reads the controls.
        /// </summary>
        private void Request(string method, params object[] args)
        {
            typeof(_3S.OnlineHelp.MainForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, args);
            Application.DoEvents();
        }

        /// <summary>
        /// Each row as its text and its second column; SubItems[1] throws for an item without a
        /// second column.
        /// </summary>
        private static string[][] Rows(ListView list)
        {
            return list.Items.Cast<ListViewItem>().Select(i => new[] { i.Text, i.SubItems[1].Text }).ToArray();
        }

        [Fact]
        public void ContentsHoldTheMergedTopicsAndAChosenTopicOpensInTheBrowser()
        {
            _form.Show();
            Request("ShowContents");
            TreeView tree = Find<TreeView>("tocTreeView");
            // Only top-level nodes are compared here; Drives is checked separately as the first
            // child of Welcome.
            Assert.Equal(new[] { "Welcome", "Fieldbus" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("Drives", tree.Nodes[0].Nodes[0].Text);

            // Selecting a node is enough to open its topic: after the events run, exactly one tab
            // exists, holding a WebBrowser.
            tree.SelectedNode = tree.Nodes[1];
            Application.DoEvents();
            TabControl documents = Find<TabControl>("documentContainer");
            Assert.IsAssignableFrom<WebBrowser>(Assert.Single(documents.TabPages.Cast<TabPage>()).Controls[0]);
        }

        [Fact]
        public void IndexResultsListTheTopicsOfAKeywordWithTheHelpFileTheyStandIn()
        {
            // Looked up before Show, since Controls.Find walks the control tree whether or not the
            // form is visible.
            ListView results = Find<ListView>("_indexResultsListView");
            _form.Show();

            Request("ShowIndexResult", "motor");
            // The second column holds the help file's name without .chm, and the first result row
            // is selected.
            Assert.Equal(new[] { new[] { "Drives", "Root" }, new[] { "Welcome", "Root" } }, Rows(results));
            Assert.True(results.Items[0].Selected);

            // A second request replaces the earlier results instead of adding to them.
            Request("ShowIndexResult", "fieldbus");
            Assert.Equal(new[] { new[] { "fieldbus", "Part" } }, Rows(results));
        }

        [Fact]
        public void SearchListsTheMatchingTopicsAndKeepsTheTermFirstInTheHistory()
        {
            ComboBox lookFor = Find<ComboBox>("_lookForComboBox");
            Button search = Find<Button>("_doSearchButton");
            ListView results = Find<ListView>("_searchResultsListView");
            _form.Show();
            Request("ShowSearch");

            // Three searches with controller repeated last, so the history must move it to the
            // front instead of storing it twice.
            lookFor.Text = "controller";
            search.PerformClick();
            lookFor.Text = "motor";
            search.PerformClick();
            lookFor.Text = "controller";
            search.PerformClick();

            // Only the last search's results remain. Sorting makes the check independent of the
            // order in which the results are listed.
            Assert.Equal(new[] { "Fieldbus", "Welcome" }, Rows(results).Select(r => r[0]).OrderBy(t => t));
            Type settings = s_viewer.GetType("PELTELOR.OnlineHelp.Properties.Settings");
            // LookForHistory is read from Settings.Default of the viewer's assembly by reflection;
            // Default is static, so GetValue takes null.
            var history = (System.Collections.Specialized.StringCollection)settings.GetProperty("LookForHistory").GetValue(settings.GetProperty("Default").GetValue(null));
            Assert.Equal(new[] { "controller", "motor" }, history.Cast<string>().Take(2));
            Assert.Equal(1, history.Cast<string>().Count(s => s == "controller"));
        }
    }
}
