/*
 * Tests that load the text list plug-in and the visualization-related script plug-in, create a
 * fresh project through the object manager, and add a text list, an image pool or an application
 * object to it. Each test asks the extender for the script extensions of a mocked script object
 * bound to that project handle and object guid. It then drives the extension as a script would and
 * checks the stored object or the shared item list. TestEngine serves as the host engine and
 * answers customization lookups from a static dictionary that the tests fill and then clear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.TextList;
using Xunit;

namespace ScriptDriverVisuRelated.Tests
{
   /// <summary>The host engine: the installation's customized values are the test's.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine3, IOEMCustomization
   {
      /// <summary>
      /// Shared by every test in the process. Keys are the section and the key joined by a slash,
      /// e.g. "Visualization/NoPoolObjects". A test that writes here clears it afterwards, as the
      /// application test does in its finally block.
      /// </summary>
      public static readonly Dictionary<string, object> Values = new Dictionary<string, object>();
      public bool HasValue(string stSection, string stKey) => Values.ContainsKey(stSection + "/" + stKey);
      /// <summary>
      /// Uses the dictionary indexer, so a key that HasValue reports absent throws
      /// KeyNotFoundException.
      /// </summary>
      public object GetValue(string stSection, string stKey) => Values[stSection + "/" + stKey];
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => this;
      /// <summary>
      /// Runs the delegate synchronously on the calling thread whatever bAsync says, so the work is
      /// done before this returns.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// Handlers are dropped, so these events never fire.
      /// </summary>
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
   }

   public class ScriptDriverVisuRelatedTests
   {
      /// <summary>
      /// Type guids from which the component manager creates the text list factory and the extender
      /// under test.
      /// </summary>
      private static readonly Guid TextListObjectFactoryTypeGuid = new Guid("{7A60005B-E690-45b3-8ACA-CD15950A3E73}");
      private static readonly Guid VisuRelatedObjectExtenderTypeGuid = new Guid("{B3C1E0D2-5A47-4F61-9E28-6D0A7C4B19E5}");
      private static readonly IObjectManager ObjectMgr;

      /// <summary>
      /// Loads both plug-in assemblies by name before fetching the system object manager, so their
      /// types are in the process when instances are created by guid; all tests share the object
      /// manager.
      /// </summary>
      static ScriptDriverVisuRelatedTests()
      {
         foreach (string stPlugIn in new[] { "PELTELOR.ElreVia.TextList", "PELTELOR.ElreVia.ScriptDriverVisuRelated" })
            System.Reflection.Assembly.Load(stPlugIn);
         ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
      }

      /// <summary>
      /// Each call loads a new project from a minimal XML and returns its handle, so tests never
      /// share project contents.
      /// </summary>
      private static int NewProject() => ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());

      /// <summary>The extensions that the extender, created by the component manager, gives the script object of the object.</summary>
      private static List<object> Extensions(int nProject, Guid gdObject)
      {
         // A new extender on each call; the assert below checks that it extends script objects
         // before it is asked for extensions.
         var extender = (IObjectExtender)ComponentManager.Singleton.CreateInstance(VisuRelatedObjectExtenderTypeGuid);
         Assert.Contains(typeof(IScriptObject), extender.ExtendableTypes);
         // DefaultValue.Mock makes unset members return nested mocks instead of null.
         var scriptObject = new Mock<IScriptObject> { DefaultValue = DefaultValue.Mock };
         // The handle and the guid tie the extensions to the object that was added to the project.
         scriptObject.Setup(o => o.handle).Returns(nProject);
         scriptObject.Setup(o => o.guid).Returns(gdObject);
         var scriptProject = Mock.Of<IScriptProject>(p => p.handle == nProject);
         // The project is reached through an extended-object wrapper whose BaseObject has the same
         // handle as the script object.
         scriptObject.Setup(o => o.project).Returns(Mock.Of<IExtendedObject<IScriptProject>>(e => e.BaseObject == scriptProject));
         var extended = Mock.Of<IExtendedObject<IScriptObject>>(e => e.BaseObject == scriptObject.Object);
         // ToList evaluates the sequence once, so the caller can filter it by type several times.
         return extender.GetExtensions(extended).ToList();
      }

      // A script adds a language and a row to a text list and sets the row's text in the language:
      // both reach the text list in the project.
      [Fact]
      public void AScriptAddsARowWithItsTranslationToATextList()
      {
         int nProject = NewProject();
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(TextListObjectFactoryTypeGuid);
         // Added at the project root (Guid.Empty parent) under a new guid, holding a text list
         // that the factory creates without arguments.
         Guid gdTextList = ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), factory.Create(new string[0]), "Messages", -1);
         List<object> extensions = Extensions(nProject, gdTextList);
         // A text list is not an image pool: its marker extension reports is_imagepool false, and
         // Single requires exactly one marker.
         Assert.False(extensions.OfType<PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptImagePoolMarker>().Single().is_imagepool);
         IScriptTextListObject textList = extensions.OfType<IScriptTextListObject>().Single();

         // The language has to exist before a row's text in it is set; the next test shows that an
         // absent language throws.
         textList.addlanguage("de");
         // add takes the id first, then the default text.
         IScriptTextListRow row = textList.rows.add("Start", "Start the drive");
         Assert.True(row.setlanguagetext("de", "Antrieb starten"));

         // Reading the object back through the object manager checks that the script calls reached
         // the project's text list.
         var stored = (ITextListObject)ObjectMgr.GetObjectToRead(nProject, gdTextList).Object;
         Assert.Equal("Antrieb starten", stored.GetTextFromID("Start", "de"));
         Assert.Equal("Start the drive", textList.rows["Start"].defaulttext);
         // One row, and index 0 is the first language added.
         Assert.Equal(1, textList.rows.__len__());
         Assert.Equal("de", textList.getlanguage(0));
      }

      // A row is looked up by its id; an unknown id, or a language the list lacks, is refused and
      // the list stays as it was.
      [Fact]
      public void UnknownIdsAndLanguagesAreRefused()
      {
         int nProject = NewProject();
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(TextListObjectFactoryTypeGuid);
         Guid gdTextList = ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), factory.Create(new string[0]), "Messages", -1);
         IScriptTextListObject textList = Extensions(nProject, gdTextList).OfType<IScriptTextListObject>().Single();
         IScriptTextListRow row = textList.rows.add("Stop", "Stop the drive");

         // The indexer throws for an unknown id, whereas remove below ignores the unknown id and
         // leaves Stop as the only row.
         Assert.Throws<KeyNotFoundException>(() => textList.rows["Halt"]);
         Assert.Throws<ArgumentOutOfRangeException>(() => row.setlanguagetext("fr", "Arrêter"));
         textList.rows.remove("Halt");
         Assert.Equal(new[] { "Stop" }, textList.rows.Select(r => r.id));
      }

      /// <summary>An image pool of the host with the items in this order (the pool object is a host piece no part holds).</summary>
      private static Mock<IImagePoolObject3> ImagePool(List<IImagePoolItem> items)
      {
         // Every setup reads or writes the caller's list, so changes made through the pool appear
         // in items.
         var pool = new Mock<IImagePoolObject3>();
         pool.Setup(p => p.Count).Returns(() => items.Count);
         pool.Setup(p => p[It.IsAny<int>()]).Returns((int i) => items[i]);
         // The setter callback writes into the list; this is how a script move becomes visible in
         // items.
         pool.SetupSet(p => p[It.IsAny<int>()] = It.IsAny<IImagePoolItem>()).Callback((int i, IImagePoolItem item) => items[i] = item);
         // Returns the first item with that ID, or null.
         pool.Setup(p => p.GetImagePoolItemFromID(It.IsAny<string>())).Returns((string id) => items.FirstOrDefault(i => i.ID == id));
         return pool;
      }

      /// <summary>
      /// An empty id gives an empty entry with an empty FileID; any other id gives a FileID made of
      /// a fixed guid, a bar and the id with ".png".
      /// </summary>
      private static IImagePoolItem Image(string stId) => Mock.Of<IImagePoolItem2>(i => i.ID == stId && i.FileID == (stId == "" ? "" : "{5CE3DA45-DB07-42e7-A21C-A00FFF4ED8F6}|" + stId + ".png"));

      // A script moves an image to the front of its pool: script indices skip the pool's empty
      // entries, and the images between move up by one.
      [Fact]
      public void AScriptMovesAnImageOverTheEmptyEntriesOfThePool()
      {
         int nProject = NewProject();
         // Pool entries 0 to 3 are Start, empty, Stop, Reset. Script indices skip the empty entry,
         // so 0, 1 and 2 map to Start, Stop and Reset.
         var items = new List<IImagePoolItem> { Image("Start"), Image(""), Image("Stop"), Image("Reset") };
         Guid gdPool = ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), ImagePool(items).Object, "ImagePool", -1);
         IScriptImagePoolObject imagePool = Extensions(nProject, gdPool).OfType<IScriptImagePoolObject>().Single();

         Assert.Equal(3, imagePool.images.__len__());
         // Script index 2 (Reset, pool entry 3) moves to script index 0 (pool entry 0). Start and
         // the empty entry each shift down one slot, and Stop follows them, giving Reset, Start,
         // empty, Stop.
         imagePool.images.move(2, 0);

         Assert.Equal(new[] { "Reset", "Start", "", "Stop" }, items.Select(i => i.ID));
         Assert.Equal(new[] { "Reset", "Start", "Stop" }, imagePool.images.Select(i => i.id));
         // Renaming an image to an id that another image already has throws.
         Assert.Throws<ArgumentException>(() => imagePool.images["Start"].id = "Stop");
         // Target 3 is past the last script index, 2.
         Assert.Throws<ArgumentOutOfRangeException>(() => imagePool.images.move(0, 3));
      }

      // Below an application a global image pool is allowed only where the installation has no
      // pool objects; the project's own setting wins over the general one.
      [Fact]
      public void AGlobalImagePoolBelowAnApplicationFollowsTheProjectsSettingFirst()
      {
         int nProject = NewProject();
         Guid gdApplication = ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "Application", -1);
         var container = Extensions(nProject, gdApplication).OfType<IScriptImagePoolObjectContainer>().Single();
         try
         {
            // The general key says there are no pool objects, but the project key (suffixed with
            // the handle) says there are. The project key wins, so asking for the global pool
            // throws.
            TestEngine.Values["Visualization/NoPoolObjects"] = true;
            TestEngine.Values["Visualization/NoPoolObjects_" + nProject] = false;
            Assert.Throws<InvalidOperationException>(() => container.has_global_imagepool);

            // Once the project key is also true, the property no longer throws and returns false
            // for this application.
            TestEngine.Values["Visualization/NoPoolObjects_" + nProject] = true;
            Assert.False(container.has_global_imagepool);
         }
         finally
         {
            // Clearing the static dictionary keeps these values out of other tests.
            TestEngine.Values.Clear();
         }
      }
   }
}
