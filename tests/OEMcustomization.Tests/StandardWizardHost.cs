// Host doubles for the standard wizard's run: the device engine's device object factory (not rebuilt), and the task
// configuration and task objects of the platform (their parts' own objects ask for about two dozen host services each).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TaskConfig;

namespace OEMcustomization.Tests
{
   /// <summary>
   /// Makes the device a test asks for (its description's custom items give the wizard a watchdog of 150 %), and on
   /// its creation puts below it what its description and the PLC logic's factory would: the PLC logic with the
   /// application, holding the test's PLC_PRG.
   /// </summary>
   [TypeGuid("{84d12aa5-3225-473b-9df6-18af40889bdf}")]
   public class TestDeviceObjectFactory : IObjectFactory
   {
      public Guid Namespace => Guid.Empty;
      public string Name => "Device";
      public string Description => "Device";
      public Icon SmallIcon => null;
      public Icon LargeIcon => null;
      public Control WizardPage => null;
      public Control ObjectNameControl => null;
      public string ObjectBaseName => "Device";
      public Type ObjectType => typeof(IDeviceObject);
      public Type[] EmbeddedObjectTypes => new Type[0];
      /// <summary>
      /// Accepts any parent, including null.
      /// </summary>
      public bool AcceptsParentObject(IObject parentObject) => true;
      /// <summary>
      /// Only the batch overload below creates devices; this one always throws.
      /// </summary>
      public IObject Create() => throw new NotSupportedException();

      public IObject Create(params string[] stBatchArguments)
      {
         // The arguments are positional: type, id, version. A non-numeric type throws
         // FormatException, and fewer than three arguments throw IndexOutOfRangeException.
         var id = Mock.Of<IDeviceIdentification>(i => i.Type == int.Parse(stBatchArguments[0]) && i.Id == stBatchArguments[1] && i.Version == stBatchArguments[2]);
         var items = new ArrayList { Mock.Of<ICustomItem>(c => c.Name == "WatchDogSettingsForWizard" && c.Data == "<WatchDogSettingsForWizard WatchdogInPercent='150' IsActivated='true'/>") };
         var customItems = new Mock<ICustomItemList>();
         // The factory lambda hands out a fresh enumerator on each call, so the list can be
         // enumerated more than once. A single shared enumerator would be exhausted after the
         // first pass.
         customItems.As<IEnumerable>().Setup(l => l.GetEnumerator()).Returns(() => items.GetEnumerator());
         var connectors = new Mock<IConnectorCollection>();
         connectors.As<IEnumerable>().Setup(l => l.GetEnumerator()).Returns(() => new ArrayList().GetEnumerator());
         return Mock.Of<IDeviceObject2>(d => d.DeviceIdentification == id && d.CustomItems == customItems.Object && d.Connectors == connectors.Object);
      }

      /// <summary>
      /// Each AddObject returns the guid that becomes the next parent, so the order device, "Plc
      /// Logic", "Application", "PLC_PRG" is required.
      /// </summary>
      public void ObjectCreated(int nProjectHandle, Guid guidObject)
      {
         IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         Guid plcLogic = objectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), Mock.Of<IPlcLogicObject>(), "Plc Logic", -1);
         Guid application = objectMgr.AddObject(nProjectHandle, plcLogic, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "Application", -1);
         objectMgr.AddObject(nProjectHandle, application, Guid.NewGuid(), Mock.Of<IPOUObject>(), "PLC_PRG", -1);
      }
   }

   /// <summary>What the object manager asks of every object.</summary>
   public abstract class TestObject : GenericObject2, IObject
   {
      /// <summary>
      /// A shallow copy, so reference members are shared with the original. A cloned TestTaskObject
      /// shares its Watchdog and POUs instances with the source.
      /// </summary>
      public override object Clone() => MemberwiseClone();
      public IMetaObject MetaObject { get; set; }
      public IUniqueIdGenerator UniqueIdGenerator => null;
      public Guid Namespace => Guid.Empty;
      public void HandleRenamed() { }
      public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
   }

   [TypeGuid("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}")]
   public class TestTaskConfigObject : TestObject, ITaskConfigObject
   {
      public ISystemEventList SystemEvents => null;
      public ISystemEvent CreateSystemEvent() => throw new NotSupportedException();
      public TargetTaskInfo GetTargetTaskInfo() => null;
      public ITaskChecker Checker => null;
      /// <summary>
      /// Always an empty array, whatever task objects the object manager holds below this
      /// configuration.
      /// </summary>
      public ITaskObject[] Tasks => new ITaskObject[0];
      public string GetLanguageModel() => string.Empty;
   }

   [TypeGuid("{98A2708A-9B18-4f31-82ED-A1465B24FA2D}")]
   public class TestTaskObject : TestObject, ITaskObject
   {
      private class TaskWatchdog : IWatchdog
      {
         public bool Enabled { get; set; }
         public string Time { get; set; }
         public string TimeUnit { get; set; }
         public string Sensitivity { get; set; }
      }

      private class Pou : IPouObject
      {
         public string Name { get; set; }
         public string Comment { get; set; }
         public long Id { get; set; }
         public string[] SerializableValueNames => new string[0];
         public object GetSerializableValue(string stValueName) => null;
         public void SetSerializableValue(string stValueName, object value) { }
         public void BeforeSerialize() { }
         public void AfterDeserialize() { }
      }

      /// <summary>
      /// Typed wrappers over ArrayList. The hiding indexer casts on read, so an item added through
      /// the untyped base Add throws InvalidCastException when read back.
      /// </summary>
      private class PouList : ArrayList, IPouObjectList
      {
         public int Add(IPouObject pou) => base.Add(pou);
         public void Insert(int nIndex, IPouObject pou) => base.Insert(nIndex, pou);
         public void Remove(IPouObject pou) => base.Remove(pou);
         public new IPouObject this[int nIndex] { get => (IPouObject)base[nIndex]; set => base[nIndex] = value; }
      }

      public string Name => "Task";
      public KindOfTask KindOf { get; set; }
      public Guid EventPOUGuid => Guid.Empty;
      /// <summary>
      /// Starts at "1" until a caller sets it.
      /// </summary>
      public string Priority { get; set; } = "1";
      public string Interval { get; set; }
      public string IntervalUnit { get; set; }
      /// <summary>
      /// Get-only: callers fill in the existing watchdog's properties instead of replacing it.
      /// </summary>
      public IWatchdog Watchdog { get; } = new TaskWatchdog();
      public string Event { get; set; }
      public string ExternalEvent { get; set; }
      public IPouObjectList POUs { get; } = new PouList();
      /// <summary>
      /// Only builds the entry; the caller has to add it to POUs itself.
      /// </summary>
      public IPouObject CreatePOU(string stPOUName) => new Pou { Name = stPOUName };
      public IParamInstanceList CustomParameters => null;
      public IParamInstanceList EventParameters => null;
      public IParamInstanceList IntervalParameters => null;
      public IParamInstanceList ExternalEventParameters => null;
      public IParamInstanceList FreewheelingParameters => null;
   }

   [TypeGuid("{EBBE0F73-C9FF-42e3-9DF9-113EF094F267}")]
   public class TestTaskObjectFactory : IObjectFactory
   {
      /// <summary>
      /// Counts ObjectCreated calls across all tests in the process, so a test reads it before
      /// acting and compares the difference.
      /// </summary>
      public static int Created;
      public Guid Namespace => Guid.Empty;
      public string Name => "Task";
      public string Description => "Task";
      public Icon SmallIcon => null;
      public Icon LargeIcon => null;
      public Control WizardPage => null;
      public Control ObjectNameControl => null;
      public string ObjectBaseName => "Task";
      public Type ObjectType => typeof(ITaskObject);
      public Type[] EmbeddedObjectTypes => new Type[0];
      /// <summary>
      /// Only a task configuration can hold tasks made by this factory.
      /// </summary>
      public bool AcceptsParentObject(IObject parentObject) => parentObject is ITaskConfigObject;
      public IObject Create() => new TestTaskObject();
      public IObject Create(params string[] stBatchArguments) => new TestTaskObject();
      public void ObjectCreated(int nProjectHandle, Guid guidObject) => Created++;
   }

   /// <summary>The library manager of an application (574's managed library manager is not loaded in these tests).</summary>
   [TypeGuid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}")]
   public class TestLibraryManager : TestObject, ILibManObject
   {
      private readonly List<ILibManItem> _items = new List<ILibManItem>();
      public ILibManItem CreateUnmanagedLibManItem(string stPath) => throw new NotSupportedException();
      public ILibManItem CreateManagedLibManItem(IManagedLibrary managedLibrary) => throw new NotSupportedException();
      public ILibManItem CreateConvertedLibManItem(string stPath, Guid projectConverterFactoryGuid) => throw new NotSupportedException();
      public int Count => _items.Count;
      public ILibManItem this[int nIndex] => _items[nIndex];
      /// <summary>
      /// Lookups by item id never find anything, whatever has been added.
      /// </summary>
      public ILibManItem Find(long nItemId) => null;
      public bool Contains(ILibManItem item) => _items.Contains(item);
      public bool Contains(long nItemId) => false;
      public int IndexOf(ILibManItem item) => _items.IndexOf(item);
      public int IndexOf(long nItemId) => -1;
      /// <summary>
      /// Returns the index of the appended item, for example 0 for the first.
      /// </summary>
      public int Add(ILibManItem item) { _items.Add(item); return _items.Count - 1; }
      public void Insert(int nIndex, ILibManItem item) => _items.Insert(nIndex, item);
      public void Remove(ILibManItem item) => _items.Remove(item);
      /// <summary>
      /// Removal by id does nothing, matching the id lookups above that never find a match.
      /// </summary>
      public void Remove(long nItemId) { }
      public void RemoveAt(int nIndex) => _items.RemoveAt(nIndex);
      public void Clear() => _items.Clear();
      /// <summary>
      /// bRecurse is ignored; only the directly added items are returned, as a copy.
      /// </summary>
      public ILibManItem[] GetAllLibraries(bool bRecurse) => _items.ToArray();
      /// <summary>
      /// Handlers are dropped, so adding or removing items raises no event.
      /// </summary>
      public event LibManItemEventHandler ItemAdded { add { } remove { } }
      public event LibManItemEventHandler ItemRemoved { add { } remove { } }
      public event LibManItemEventHandler ItemChanged { add { } remove { } }
      public event LibManItemEventHandler ItemContentChanged { add { } remove { } }
      public string GetLanguageModel() => string.Empty;
      public IEnumerator GetEnumerator() => _items.GetEnumerator();
   }
}
