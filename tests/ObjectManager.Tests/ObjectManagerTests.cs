/*
 * Runs the object manager that the component system supplies through adding, finding, renaming and
 * removing an object, a save and reload, undo dirtiness, and a missing parent. The static
 * constructor points the component manager at the test assembly's folder before any test reads
 * ObjectMgr, so plug-ins are found beside the tests. Each test makes its own project through
 * CreateProject and works only on that handle, so objects from other tests do not show up in
 * GetAllObjects.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace ObjectManager.Tests
{
   /// <summary>An object made for the test: a named leaf that the object manager stores and clones.</summary>
   [TypeGuid("{5A3E1C2B-7D44-4E51-9C0A-1B2C3D4E5F60}")]
   public class TestObject : GenericObject2, IObject
   {
      /// <summary>
      /// MemberwiseClone makes a shallow copy, so a clone shares the same MetaObject reference as
      /// its source.
      /// </summary>
      public override object Clone() => MemberwiseClone();
      public IMetaObject MetaObject { get; set; }
      public IUniqueIdGenerator UniqueIdGenerator => null;
      public Guid Namespace => Guid.Empty;
      public void HandleRenamed() { }
      public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
   }

   public class ObjectManagerTests
   {
      /// <summary>
      /// Runs once, before the first use of the class. It sets the root to the test assembly's
      /// directory and the plug-ins folder to "." relative to that root, which is the same
      /// directory.
      /// </summary>
      static ObjectManagerTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ObjectManagerTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Looked up on every read. The cast throws InvalidCastException if the instance does not
      /// implement IObjectManager22.
      /// </summary>
      private static IObjectManager22 ObjectMgr => (IObjectManager22)ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      private static int CreateProject()
      {
         // Each call creates a new project in the temp folder with an empty profile and returns
         // its handle.
         return ObjectMgr.CreateProject(Path.GetTempPath(), "Test profile", new Profile());
      }

      [Fact]
      public void TheHostServesThePartsObjectManagerWhichAddsFindsRenamesAndRemovesAnObject()
      {
         // Checks that the lookup gives the concrete ObjectManager class.
         Assert.IsType<PELTELOR.ElreVia.ObjectManager.ObjectManager>(ObjectMgr);
         int nHandle = CreateProject();
         Guid added = Guid.Empty, renamed = Guid.Empty, removed = Guid.Empty;
         // Each handler records the GUID its event reports. If an event never fires, its local
         // stays Guid.Empty and the matching Assert.Equal fails.
         ObjectMgr.ObjectAdded += (sender, e) => added = e.ObjectGuid;
         ObjectMgr.ObjectRenamed += (sender, e) => renamed = e.ObjectGuid;
         ObjectMgr.ObjectRemoved += (sender, e) => removed = e.MetaObject.ObjectGuid;

         Guid objectGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), new TestObject(), "Pump", -1);

         Assert.Equal(objectGuid, added);
         Assert.True(ObjectMgr.ExistsObject(nHandle, objectGuid));
         // After a single add to a new project, the object list holds exactly that GUID.
         Assert.Equal(new[] { objectGuid }, ObjectMgr.GetAllObjects(nHandle));
         Assert.Equal("Pump", ObjectMgr.GetMetaObjectStub(nHandle, objectGuid).Name);
         Assert.IsType<TestObject>(ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object);

         // Renaming keeps the GUID, so the same objectGuid is used to look the object up
         // afterwards.
         ObjectMgr.RenameObject(nHandle, objectGuid, "Valve");

         Assert.Equal(objectGuid, renamed);
         Assert.Equal("Valve", ObjectMgr.GetMetaObjectStub(nHandle, objectGuid).Name);

         ObjectMgr.RemoveObject(nHandle, objectGuid);

         Assert.Equal(objectGuid, removed);
         Assert.False(ObjectMgr.ExistsObject(nHandle, objectGuid));
         Assert.Empty(ObjectMgr.GetAllObjects(nHandle));
      }

      [Fact]
      public void ASavedProjectLoadsBackWithItsObjects()
      {
         int nHandle = CreateProject();
         Guid parentGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), new TestObject(), "Plant", -1);
         Guid childGuid = ObjectMgr.AddObject(nHandle, parentGuid, Guid.NewGuid(), new TestObject(), "Pump", -1);
         ObjectMgr.RenameObject(nHandle, childGuid, "Valve");
         var stream = new MemoryStream();

         ObjectMgr.SaveProject(nHandle, stream, "Plant.project", new Profile(), "Test profile", Path.GetTempPath());
         // The save leaves the stream positioned at its end, so it is rewound to 0; without this,
         // LoadProject would read from the end and find no data.
         stream.Position = 0;
         int nLoaded = ObjectMgr.LoadProject(stream, "Plant.project", Path.GetTempPath());

         // Loading opens a second project with its own handle, while the saved project stays open
         // under nHandle.
         Assert.NotEqual(nHandle, nLoaded);
         // Both lists are sorted by GUID, so the check does not depend on the order GetAllObjects
         // returns.
         Assert.Equal(new[] { parentGuid, childGuid }.OrderBy(g => g), ObjectMgr.GetAllObjects(nLoaded).OrderBy(g => g));
         Assert.Equal("Valve", ObjectMgr.GetMetaObjectStub(nLoaded, childGuid).Name);
         // The parent link and the parent's list of children both survive the save and load.
         Assert.Equal(parentGuid, ObjectMgr.GetMetaObjectStub(nLoaded, childGuid).ParentObjectGuid);
         Assert.Equal(new[] { childGuid }, ObjectMgr.GetMetaObjectStub(nLoaded, parentGuid).SubObjectGuids);
         Assert.IsType<TestObject>(ObjectMgr.GetObjectToRead(nLoaded, childGuid).Object);
      }

      [Fact]
      public void AnEditMakesTheProjectDirtyUntilItsSavePoint()
      {
         int nHandle = CreateProject();
         // The undo manager belongs to this project's handle.
         IUndoManager undo = ObjectMgr.GetUndoManager(nHandle);

         ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), new TestObject(), "Pump", -1);

         // The add marks the project dirty, and SetSavePoint clears that flag.
         Assert.True(undo.Dirty);
         undo.SetSavePoint();
         Assert.False(undo.Dirty);
      }

      [Fact]
      public void AnObjectCannotBeAddedUnderAParentThatDoesNotExist()
      {
         int nHandle = CreateProject();

         // A fresh GUID names no object in the project, so adding under it throws
         // InvalidObjectGuidException. The following check confirms that the failed add left
         // nothing behind.
         Assert.Throws<InvalidObjectGuidException>(() => ObjectMgr.AddObject(nHandle, Guid.NewGuid(), Guid.NewGuid(), new TestObject(), "Orphan", -1));
         Assert.Empty(ObjectMgr.GetAllObjects(nHandle));
      }
   }
}
