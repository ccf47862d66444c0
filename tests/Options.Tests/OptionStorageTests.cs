/*
 * Tests the option storage component that the component manager supplies, using a sandbox service
 * whose common data folder is a unique temporary directory. Every test talks to the same singleton
 * storage, so each one works under a fresh user key with a random suffix. The tests check the
 * created, changed and deleted events that Record collects, a save and load through a stream,
 * batched updates, an installation customization that overrides a stored value, and live keys
 * shared between two storage instances through files in the sandbox folder. The constructor loads
 * the storage and archive assemblies before any key is touched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ELREVIA.Engine;
using EditCommands.Tests;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using Xunit;

namespace Options.Tests
{
   /// <summary>The installation's common data in a folder of the tests, where the live options go.</summary>
   [SystemInterface("ELREVIA.Engine.ISandboxService")]
   public class TestSandboxService : ISandboxService
   {
      /// <summary>
      /// Static and computed once per process from a new GUID in "N" form, so every storage in the
      /// run resolves the same folder, including a second instance built by hand, and no run reuses
      /// an earlier run's files.
      /// </summary>
      public static readonly string Folder = Path.Combine(Path.GetTempPath(), "OptionStorageTests" + Guid.NewGuid().ToString("N"));

      public bool IsSandbox => true;

      /// <summary>
      /// Live keys keep their data under this path, and the live-key test searches it for .pid
      /// files.
      /// </summary>
      public string CommonAppDataPath => Folder;
   }

   public class OptionStorageTests
   {
      public OptionStorageTests()
      {
         // xUnit builds a new instance for each test, so the plug-in assemblies are loaded before
         // every test; loading the same assembly name again yields the assembly that is already
         // loaded.
         LoadPlugIns();
      }

      /// <summary>The host loads the option storage and the XML archive from its plug-ins.</summary>
      internal static void LoadPlugIns()
      {
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.OptionStorage");
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.XmlArchive");
      }

      /// <summary>
      /// Resolved anew on each use rather than cached; the first test asserts that it is the
      /// concrete OptionStorage type.
      /// </summary>
      private static IOptionStorage Storage => ComponentManager.Singleton.GetSystemInstance<IOptionStorage>();

      /// <summary>
      /// The GUID suffix keeps the keys of different tests and runs apart: "Save" becomes "Save"
      /// followed by 32 hex digits.
      /// </summary>
      private static IOptionKey NewKey(string stName) => Storage.GetRootKey(OptionRoot.User).CreateSubKey(stName + Guid.NewGuid().ToString("N"));

      private static List<string> Record(IOptionStorage storage)
      {
         var events = new List<string>();
         // Each entry reads "<verb> <key name>/<value name>", in the same form as the strings the
         // tests expect, such as "created Inner/Count".
         storage.OptionCreated += (s, e) => events.Add("created " + e.OptionKey.Name + "/" + e.Value);
         storage.OptionChanged += (s, e) => events.Add("changed " + e.OptionKey.Name + "/" + e.Value);
         storage.OptionDeleted += (s, e) => events.Add("deleted " + e.OptionKey.Name + "/" + e.Value);
         return events;
      }

      [Fact]
      public void AnOptionSetThroughTheHostsStorageIsSavedToAFileAndReadBackFromANewKey()
      {
         Assert.IsType<PELTELOR.ElreVia.OptionStorage.OptionStorage>(Storage);
         IOptionKey key = NewKey("Save");
         var events = Record(Storage);
         // A value set for the first time raises created and then changed, and each later
         // assignment raises only changed, which gives the five expected entries.
         key.CreateSubKey("Inner")["Count"] = 3;
         key["Text"] = "abc";
         key["Text"] = "def";
         Assert.Equal(new[] { "created Inner/Count", "changed Inner/Count", "created " + key.Name + "/Text", "changed " + key.Name + "/Text", "changed " + key.Name + "/Text" }, events);

         var stream = new MemoryStream();
         ((IOptionStorage2)Storage).Save(key, stream);
         // ToArray copies the written bytes into a fresh stream positioned at zero, so Load reads
         // from the start and not from the position where writing ended.
         IOptionKey read = ((IOptionStorage2)Storage).Load(new MemoryStream(stream.ToArray()));

         Assert.NotSame(key, read);
         Assert.Equal(key.Name, read.Name);
         Assert.Equal("def", read["Text"]);
         IOptionKey inner = read.OpenSubKey("Inner");
         Assert.Equal(3, inner["Count"]);
         // The loaded tree links its sub-keys back to the loaded key, not to the saved one.
         Assert.Same(read, inner.ParentKey);
      }

      [Fact]
      public void EventsWaitForTheLastEndUpdateAndADeletedKeyAnnouncesEachValue()
      {
         var storage = (PELTELOR.ElreVia.OptionStorage.OptionStorage)Storage;
         IOptionKey key = NewKey("Update");
         IOptionKey sub = key.CreateSubKey("Sub");
         sub["a"] = 1;
         var events = Record(storage);

         // Update brackets nest: events are held back until the number of EndUpdate calls matches
         // the number of BeginUpdate calls, so the inner EndUpdate below releases nothing.
         storage.BeginUpdate();
         storage.BeginUpdate();
         sub["a"] = 2;
         storage.EndUpdate();
         Assert.Empty(events);
         storage.EndUpdate();
         Assert.Equal(new[] { "changed Sub/a" }, events);

         events.Clear();
         bool bGoneAtFirstEvent = false;
         // Records whether the sub-key had already left its parent when a deleted event arrived;
         // the || keeps a true value once it has been seen.
         storage.OptionDeleted += (s, e) => bGoneAtFirstEvent = bGoneAtFirstEvent || !key.HasSubKey("Sub");
         key.DeleteSubKey("Sub");
         Assert.Equal(new[] { "deleted Sub/a" }, events);
         Assert.True(bGoneAtFirstEvent);
         // The old sub-key object can no longer be read after deletion, and reading from it
         // throws.
         Assert.Throws<ArgumentException>(() => sub["a"]);
      }

      [Fact]
      public void TheInstallationsCustomizationOverridesAStoredValue()
      {
         IOptionKey key = NewKey("Custom");
         key["Width"] = 10;
         // The customization path is "OptionStorage/" followed by the parent key name, the key
         // name and the value name; the 20 set there wins over the stored 10.
         TestEngine.Customization["OptionStorage/" + key.ParentKey.Name + "/" + key.Name + "/Width"] = 20;
         Assert.Equal(20, key["Width"]);
         // Asking for the stored int value as a string reports it as missing, and a null type on a
         // name that does not exist also gives false.
         Assert.False(key.HasValue("Width", typeof(string)));
         Assert.False(key.HasValue("Height", null));
      }

      [Fact]
      public void ALiveKeyIsSharedWithAnotherInstanceThroughTheLiveOptionsFolder()
      {
         IOptionKey parent = NewKey("Live");
         // The second argument asks for a live key; it shows up among the parent's sub-key names
         // but adds no values to the parent.
         IOptionKey live = ((IOptionKey2)parent).CreateSubKey("Shared", true);
         live["Mode"] = "on";
         Assert.Empty(parent.ValueNames);
         Assert.Equal(new[] { "Shared" }, parent.SubKeyNames);

         // another running instance has a storage of its own
         var otherParent = (IOptionKey2)new PELTELOR.ElreVia.OptionStorage.OptionStorage().GetRootKey(OptionRoot.User).CreateSubKey(parent.Name);
         // This storage is constructed directly and not through the component manager, yet under
         // the same parent name it sees the value the first storage wrote, which can only reach it
         // through the shared folder.
         IOptionKey other = otherParent.CreateSubKey("Shared", true);
         Assert.Equal("on", other["Mode"]);
         // Opening the live key again in the first storage returns the same object.
         Assert.Same(live, parent.OpenSubKey("Shared"));
         Assert.NotEmpty(Directory.GetFiles(TestSandboxService.Folder, "*.pid", SearchOption.AllDirectories));

         // Live keys are refused under the project root.
         Assert.Throws<NotSupportedException>(() => ((IOptionKey2)Storage.GetRootKey(OptionRoot.Project)).CreateSubKey("Shared", true));
      }

      [Fact]
      public void APlainSubKeyBesideALiveKeyLeavesTheLiveKeyReachable()
      {
         var parent = (IOptionKey2)NewKey("LivePlain");
         IOptionKey live = parent.CreateSubKey("Shared", true);
         parent.CreateSubKey("Plain");
         Assert.Same(live, parent.OpenSubKey("Shared"));
         // CreateSubKey without the live flag, called on a name that already holds a live key,
         // hands back that live key instead of a plain one.
         Assert.Same(live, parent.CreateSubKey("Shared"));
      }
   }
}
