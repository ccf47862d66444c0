/*
 * Exercises the online help component, both through the component manager and on its own. Two
 * tests build a throwaway help repository under the temp folder, holding toc.js, productsinfo.js
 * and fuzzydata.js plus an extension's drive-toc.json and drive-productinfo.json. They run the
 * content merger, then read toc.js back as JSON to find the extension's entry placed under its
 * anchor. The others check that the help service recognizes a help command and that the option
 * page stores the offline-help preference under the project's option key.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.OnlineHelp;
using Xunit;

namespace OnlineHelp.Tests
{
   public class OnlineHelpTests
   {
      /// <summary>
      /// A recursive depth-first walk that yields each child before that child's descendants, so
      /// controls at any nesting depth are found. The root control itself is not included.
      /// </summary>
      private static System.Collections.Generic.IEnumerable<Control> AllControls(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));

      [Fact]
      public void StartMergesAnInstalledHelpExtensionIntoTheOfflineHelp()
      {
         string stRoot = Path.Combine(Path.GetTempPath(), "OnlineHelpTests" + Guid.NewGuid().ToString("N"));
         string stJs = Path.Combine(stRoot, "Repository", "Offline Help", "en", "js");
         Directory.CreateDirectory(stJs);
         Directory.CreateDirectory(Path.Combine(stRoot, "Settings"));
         // The settings file points the repository root at the Repository folder under this test's
         // temp root, where the help files below are written.
         File.WriteAllText(Path.Combine(stRoot, "Settings", "RepositoryLocations.ini"), "[Configuration]\r\nRepositoryRoot=" + Path.Combine(stRoot, "Repository") + "\r\n");
         File.WriteAllText(Path.Combine(stJs, "toc.js"), "var toc =\n[{\"url\":\"index.html\",\"text\":\"Home\"}]\n;");
         File.WriteAllText(Path.Combine(stJs, "productsinfo.js"), "var productsinfo =\n{\"mainMenu\":[{\"title\":\"Products\"}]}\n// end of data\n;");
         File.WriteAllText(Path.Combine(stJs, "fuzzydata.js"), "$data = [\n]\n$end");
         // append_below names the toc url under which the extension's entry goes; here it matches
         // the Home entry exactly.
         File.WriteAllText(Path.Combine(stJs, "drive-toc.json"), "[{\"url\":\"drive/index.html\",\"text\":\"Drive\",\"append_below\":\"index.html\"}]");
         File.WriteAllText(Path.Combine(stJs, "drive-productinfo.json"), "[{\"title\":\"Drive\",\"url\":\"drive/index.html\"}]");
         // Set before the system instances are created in the next step, so they start from this
         // root folder.
         ComponentManager.SetRootFolder(stRoot);

         // the host creates its system instances at start; the merger is one of them
         ComponentManager.Singleton.CreateSystemInstances();

         string stToc = File.ReadAllText(Path.Combine(stJs, "toc.js"));
         Assert.StartsWith("var toc =", stToc);
         // Drops the first line ("var toc =") and any line starting with ";", leaving plain JSON.
         // For the toc written above, only the array line remains.
         var toc = Newtonsoft.Json.JsonConvert.DeserializeObject<TocObject[]>(string.Join("\n", stToc.Split('\n').Skip(1).Where(l => !l.StartsWith(";"))));
         // The single Home entry must now hold exactly one child, the Drive entry.
         Assert.Equal("drive/index.html", toc.Single().children.Single().url);
         Assert.Contains("\"Drive\"", File.ReadAllText(Path.Combine(stJs, "productsinfo.js")));
         // The consumed drive-toc.json is moved into a backup folder rather than left in place.
         Assert.True(File.Exists(Path.Combine(stJs, "backup", "drive-toc.json")));
         Assert.False(File.Exists(Path.Combine(stJs, "drive-toc.json")));
      }

      [Fact]
      public void AWildcardAnchorPassesOverTocItemsWithoutUrl()
      {
         string stRepository = Path.Combine(Path.GetTempPath(), "OnlineHelpTests" + Guid.NewGuid().ToString("N"));
         string stJs = Path.Combine(stRepository, "en", "js");
         Directory.CreateDirectory(stJs);
         File.WriteAllText(Path.Combine(stJs, "toc.js"), "var toc =\n[{\"text\":\"Group\"},{\"url\":\"index.html\",\"text\":\"Home\"}]\n;");
         File.WriteAllText(Path.Combine(stJs, "productsinfo.js"), "var productsinfo =\n{\"mainMenu\":[{\"title\":\"Products\"}]}\n// end of data\n;");
         File.WriteAllText(Path.Combine(stJs, "fuzzydata.js"), "$data = [\n]\n$end");
         // The anchor "*index.html" starts with an asterisk. The url-less group comes first, and
         // the assertion below expects Drive under the second entry, Home.
         File.WriteAllText(Path.Combine(stJs, "drive-toc.json"), "[{\"url\":\"drive/index.html\",\"text\":\"Drive\",\"append_below\":\"*index.html\"}]");
         File.WriteAllText(Path.Combine(stJs, "drive-productinfo.json"), "[{\"title\":\"Drive\",\"url\":\"drive/index.html\"}]");

         // Constructs the merger directly with a repository path instead of using the component
         // manager, so no settings file is needed.
         new OfflineHelpContentMerger(new PELTELOR.ElreVia.MessageStorage.MessageStorage(), stRepository).OnAllSystemInstancesAvailable();

         string stToc = File.ReadAllText(Path.Combine(stJs, "toc.js"));
         var toc = Newtonsoft.Json.JsonConvert.DeserializeObject<TocObject[]>(string.Join("\n", stToc.Split('\n').Skip(1).Where(l => !l.StartsWith(";"))));
         // toc[1] is Home, the entry after the url-less group.
         Assert.Equal("drive/index.html", toc[1].children.Single().url);
      }

      [Fact]
      public void HelpServiceFindsTheTopicsOfACommand()
      {
         var provider = ComponentManager.Singleton.CreateInstance<IOnlineHelpServiceProvider>(new Guid("{0E4A4978-352E-4187-B7F7-027CA04B1F10}"));
         IOnlineHelpService service = provider.Create();

         // A help command counts as having context-sensitive help; a plain object does not.
         Assert.True(service.HasContextSensitiveHelp(new HelpCommand(), false));
         Assert.False(service.HasContextSensitiveHelp(new object(), true));
      }

      [Fact]
      public void OptionPageStoresThePreferenceForTheOfflineHelp()
      {
         var editor = ComponentManager.Singleton.CreateInstance<IOptionEditor2>(new Guid("{D57D653F-A0FA-4E63-9F26-A82920A27DC0}"));
         Assert.True(editor.IsVisible());
         // The control is disposed when the block ends, after Save has read the checkbox.
         using (Control control = editor.CreateControl())
         {
            // Single fails unless the page holds exactly one checkbox, at any nesting depth.
            CheckBox preferOffline = AllControls(control).OfType<CheckBox>().Single();
            preferOffline.Checked = true;
            string stMessage = null;
            Control failed = null;

            Assert.True(editor.Save(control, ref stMessage, ref failed));
         }

         IOptionKey key = ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.Project).CreateSubKey("{56AB6211-D1F9-4e06-80C6-32352B6BE408}");
         // Checking the prefer-offline box must store false under OnlineHelpTryWebFirst, the
         // inverse of the box's state.
         Assert.Equal(false, key["OnlineHelpTryWebFirst"]);
      }
   }
}
