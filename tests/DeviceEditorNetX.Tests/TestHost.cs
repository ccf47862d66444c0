using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceEditorNetX.Tests
{
   /// <summary>The host engine: no frame, no project switch in these tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine3, IOEMCustomization
   {
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      /// <summary>
      /// The engine is its own OEM customization; with HasValue false and GetValue null, no
      /// customized setting ever exists.
      /// </summary>
      public IOEMCustomization OEMCustomization => this;
      public bool HasValue(string stSection, string stKey) => false;
      public object GetValue(string stSection, string stKey) => null;
      /// <summary>
      /// Runs the delegate at once on the calling thread, even when bAsync asks for an asynchronous
      /// call; an exception from the delegate arrives wrapped in TargetInvocationException.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      public IProject PrimaryProject => null;
      /// <summary>
      /// A new empty array on each call, so callers can enumerate it without a null check.
      /// </summary>
      public IProject[] Projects => new IProject[0];
      public IProject GetProjectByHandle(int nProjectHandle) => null;
      public bool IsFunctionAvailable(string stFunction) => false;
      public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument xmlInput) => null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>The host's compiler (not rebuilt): version 3.5.16.0, integer literals of the IEC forms 123 and 16#7B.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModel : ILanguageModelManager14, ICompilerVersionManager6, IConverterFromIEC
   {
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => throw new NotSupportedException();
      public IParser CreateParser(IScanner scanner) => throw new NotSupportedException();
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition) => null;
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => null;
      public IConverterFromIEC GetConverterFromIEC() => this;
      /// <summary>
      /// Both converters are this object; the flags and display mode passed to GetConverterToIEC
      /// are ignored.
      /// </summary>
      public ILiteralConverter GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => this;
      public byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => null;
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => null;
      /// <summary>
      /// Compares four-part versions: (3,5,16,0) and (3,5,15,9) give true, while (3,5,16,1) and
      /// (4,0,0,0) give false; a negative part throws from the Version constructor.
      /// </summary>
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => new Version(3, 5, 16, 0) >= new Version(nMajor, nMinor, nServicePack, nPatch);
      public void GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass) => GetInteger(stLiteral, out value, out typeClass);
      /// <summary>
      /// Ignores typeClass and prints in invariant culture, so a value parsed from 16#7B comes back
      /// as "123", not in hex.
      /// </summary>
      public string GetLiteralText(object value, TypeClass typeClass) => Convert.ToString(value, CultureInfo.InvariantCulture);
      public string GetSingleByteString(string stLiteral) => throw new NotSupportedException();
      public string GetDoubleByteString(string stLiteral) => throw new NotSupportedException();
      /// <summary>
      /// Accepts only unsigned decimal or 16# hex literals, with underscores removed first: "1_000"
      /// gives 1000 and "16#D" gives 13; the result is always a boxed ulong with type class ULINT.
      /// </summary>
      public void GetInteger(string stLiteral, out object value, out TypeClass typeClass)
      {
         string st = stLiteral.Replace("_", "");
         // Other forms, such as typed literals, 2# or 8# bases, or negative values, throw
         // FormatException or OverflowException, and a null literal throws before any parsing.
         value = st.StartsWith("16#") ? ulong.Parse(st.Substring(3), NumberStyles.HexNumber) : ulong.Parse(st, CultureInfo.InvariantCulture);
         typeClass = TypeClass.T_ULINT;
      }
   }

   /// <summary>The host's device manager (not rebuilt) over the devices a test puts in; its buffers follow them.</summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
   public class TestDeviceManager : IDeviceManager
   {
      /// <summary>
      /// Static and shared by every test in the process; nothing here clears it, so devices added
      /// by one test remain for later ones.
      /// </summary>
      public static readonly List<IDeviceManagerInfo> Devices = new List<IDeviceManagerInfo>();

      /// <summary>
      /// The predicate is stored rather than applied, so the buffer's view follows later changes to
      /// Devices.
      /// </summary>
      public IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> match) => new Buffer(match);
      /// <summary>
      /// No device has children or a parent here, whatever connector is given.
      /// </summary>
      public IEnumerable<IDeviceManagerInfo> GetChildDevices(IConnector parentCon) => new IDeviceManagerInfo[0];
      public IDeviceManagerInfo GetParent(IConnector iConnector) => null;
      /// <summary>
      /// Matches by reference, as == on an interface type does; returns the first match, or null
      /// when there is none.
      /// </summary>
      public IDeviceManagerInfo CreateInfo(IObject iObject) => Devices.FirstOrDefault(d => d.Object == iObject);
      /// <summary>
      /// Both handle and guid must match; if two entries match, the earlier one wins.
      /// </summary>
      public IDeviceManagerInfo CreateInfo(int projectHandle, Guid guid) => Devices.FirstOrDefault(d => d.ProjectHandle == projectHandle && d.ObjectGuid == guid);
      public event DeviceCancelEventHandler DeviceUpdating { add { } remove { } }
      public event DeviceEventHandler DeviceUpdated { add { } remove { } }
      public event DeviceCancelEventHandler DevicePlugging { add { } remove { } }
      public event DeviceEventHandler DevicePlugged { add { } remove { } }

      private class Buffer : IDeviceManagerBuffer
      {
         private readonly Predicate<IDeviceManagerInfo> _match;
         public Buffer(Predicate<IDeviceManagerInfo> match) { _match = match; }
         /// <summary>
         /// Filters anew on each read and returns a new list, so changing the returned collection
         /// leaves Devices untouched.
         /// </summary>
         public ICollection<Guid> DeviceGuids => Devices.Where(d => _match(d)).Select(d => d.ObjectGuid).ToList();
      }
   }
}

namespace DeviceEditorNetX.Tests
{
   /// <summary>
   /// A task configuration object (in place of part 098's) that the netX editor's
   /// dependency bag asks the host for; the jobs tested here do not use it.
   /// </summary>
   [TypeGuid("{8b1e1c6e-6a43-4c1e-9f57-0c2f4de1a036}")]
   public class TestTaskConfig : PELTELOR.ElreVia.TaskConfig.ITaskConfigObject5
   {
      public void HandleRenamed() { }
      public Guid Namespace => Guid.Empty;
      public string GetLanguageModel() => null;
      /// <summary>
      /// Leaves nPosition and nLength as they were passed and returns no content.
      /// </summary>
      public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
      public IMetaObject MetaObject { get; set; }
      public IUniqueIdGenerator UniqueIdGenerator => null;
      public PELTELOR.ElreVia.TaskConfig.ITaskChecker Checker => null;
      public PELTELOR.ElreVia.TaskConfig.ISystemEvent CreateSystemEvent() => null;
      public PELTELOR.ElreVia.TaskConfig.TargetTaskInfo GetTargetTaskInfo() => null;
      public PELTELOR.ElreVia.TaskConfig.ITargetTaskInfo GetITargetTaskInfo() => null;
      public PELTELOR.ElreVia.TaskConfig.ISystemEventList SystemEvents => null;
      public PELTELOR.ElreVia.TaskConfig.ITaskObject[] Tasks => null;
      public List<string> ExternalEvents { get; set; }
      public List<PELTELOR.ElreVia.TaskConfig.ISysEvent> SystemEventList { get; set; }
      /// <summary>
      /// Nothing is stored: adding and removing both report false, and ExternalEvents stays as set.
      /// </summary>
      public bool AddExternalEvent(string stExternalEventName) => false;
      public bool RemoveExternalEvent(string stExternalEventName) => false;
   }
}
