using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceEditorCIP.Tests
{
   /// <summary>The host engine: no frame, no projects in these tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine3, IOEMCustomization
   {
      /// <summary>
      /// Frame, MessageService and ResourceManager are null, so any code that dereferences them
      /// fails here.
      /// </summary>
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      /// <summary>
      /// The engine is its own OEM customization, which reports no setting for any section and key.
      /// </summary>
      public IOEMCustomization OEMCustomization => this;
      public bool HasValue(string stSection, string stKey) => false;
      public object GetValue(string stSection, string stKey) => null;
      /// <summary>
      /// Runs the delegate synchronously on the calling thread, whatever bAsync says. DynamicInvoke
      /// wraps any exception from the delegate in a TargetInvocationException.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// The empty accessors drop handlers, so these events are never raised.
      /// </summary>
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
   }

   /// <summary>The host's compiler (not rebuilt): the jobs tested here convert no values.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModel : ILanguageModelManager14, ILanguageModelManager21, ICompilerVersionManager6
   {
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
      /// <summary>
      /// Scanning and parsing are not supported, so any code path that needs them throws.
      /// </summary>
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => throw new NotSupportedException();
      public IParser CreateParser(IScanner scanner) => throw new NotSupportedException();
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition) => null;
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => null;
      /// <summary>
      /// Both converters are Lazy statics: one instance per process, built on the first call and
      /// shared by all instances of this class.
      /// </summary>
      public IConverterFromIEC GetConverterFromIEC() => s_fromIec.Value;
      public ILiteralConverter GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => s_toIec.Value;

      /// <summary>
      /// A delegate type is needed because Moq's Callback must match GetInteger's out parameters,
      /// and Action cannot declare out parameters.
      /// </summary>
      private delegate void GetIntegerCall(string stLiteral, out object value, out TypeClass typeClass);

      /// <summary>The compiler's literal reading (not rebuilt): decimal and 16# integers, BOOL.</summary>
      private static readonly Lazy<IConverterFromIEC> s_fromIec = new Lazy<IConverterFromIEC>(() =>
      {
         var converter = new Moq.Mock<IConverterFromIEC2>();
         // It.Ref<T>.IsAny lets the setup match whatever out arguments the caller passes.
         converter.Setup(c => c.GetInteger(Moq.It.IsAny<string>(), out Moq.It.Ref<object>.IsAny, out Moq.It.Ref<TypeClass>.IsAny))
            .Callback(new GetIntegerCall((string st, out object value, out TypeClass typeClass) =>
            {
               // Keeps the digits after the last '#' and strips underscores, so "16#FF_FF" gives
               // FFFF, parsed as hex to 65535. With no '#', LastIndexOf is -1, so "1_000" gives
               // 1000 in decimal. The type class is always ULInt.
               string stDigits = st.Substring(st.LastIndexOf('#') + 1).Replace("_", "");
               value = st.Contains("16#") ? Convert.ToUInt64(stDigits, 16) : ulong.Parse(stDigits);
               typeClass = TypeClass.ULInt;
            }));
         // The object implements IConverterFromIEC2, so callers that cast the returned converter
         // to it reach this setup.
         return converter.Object;
      });

      /// <summary>The compiler's literal writing (not rebuilt): quoted STRING literals, TRUE/FALSE.</summary>
      private static readonly Lazy<IConverterToIEC> s_toIec = new Lazy<IConverterToIEC>(() =>
      {
         var converter = new Moq.Mock<IConverterToIEC>();
         // Matches only when the second argument is true, and wraps the text in single quotes
         // without escaping, so "abc" becomes "'abc'". Any other call gets Moq's default result.
         converter.Setup(c => c.GetSingleByteString(Moq.It.IsAny<string>(), true)).Returns<string, bool>((st, b) => "'" + st + "'");
         return converter.Object;
      });
      public byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      /// <summary>
      /// Always true, so every compiler version check passes.
      /// </summary>
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => true;
      // No compile runs in these tests.
      public event CompileEventHandler BeforeCompile { add { } remove { } }
      /// <summary>
      /// These ILanguageModelManager21 members are implemented explicitly, so they are reachable
      /// only through a reference of that interface type.
      /// </summary>
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      event EventHandler ILanguageModelManager21.AfterLazyLibraryLoad { add { } remove { } }
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => throw new NotSupportedException();
      /// <summary>
      /// Reports no pending libraries and, below, no library or pre-compile contexts, so code that
      /// walks them finds nothing.
      /// </summary>
      int ILanguageModelManager21.PendingLibrariesInLoadQueue => 0;
      ITypeInfo ILanguageModelManager21.TypeInfo => throw new NotSupportedException();
      IPreCompileContext[] ILanguageModelManager21.LibraryContexts => new IPreCompileContext[0];
      ISignature ILanguageModelManager21.FindSignature(Guid guidObject, out IPreCompileContext context) => throw new NotSupportedException();
      IVariable[] ILanguageModelManager21.GetAllVariables(ISignature2 signature) => throw new NotSupportedException();
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(bool bApplications, bool bLibraries) => new IPreCompileContext[0];
      bool ILanguageModelManager21.IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => false;
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => throw new NotSupportedException();
      void ILanguageModelManager21.RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      void ILanguageModelManager21.ForceRebuildAll(Guid guidApplication) => throw new NotSupportedException();
      void ILanguageModelManager21.ClearDownloadContext(Guid guidApplication) => throw new NotSupportedException();
      bool ILanguageModelManager21.ExecutionpointLoggingEnabled(Guid guidApplication) => false;
      string ILanguageModelManager21.GetApplicationNameByGuid(Guid guidApplication) => throw new NotSupportedException();
      IExpressionTypifier ILanguageModelManager21.CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => throw new NotSupportedException();
      ICompileContext ILanguageModelManager21.GetCompileContext(Guid guidApplication) => throw new NotSupportedException();
   }

   /// <summary>The host's projects: none open in these tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// No primary project and an empty project array, so project lookups by handle also give
      /// null.
      /// </summary>
      public IProject PrimaryProject => null;
      public IProject[] Projects => new IProject[0];
      public IProject GetProjectByHandle(int nProjectHandle) => null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>The host's device manager (not rebuilt): no devices in these tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
   public class TestDeviceManager : IDeviceManager
   {
      /// <summary>The devices of the project, as a test adds them (by object guid).</summary>
      public static readonly Dictionary<Guid, IDeviceManagerInfo> Devices = new Dictionary<Guid, IDeviceManagerInfo>();

      /// <summary>
      /// Each buffer keeps the predicate rather than a snapshot of the matches.
      /// </summary>
      public IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> match) => new Buffer(match);

      /// <summary>The devices that match a predicate.</summary>
      private class Buffer : IDeviceManagerBuffer
      {
         private readonly Predicate<IDeviceManagerInfo> _match;
         public Buffer(Predicate<IDeviceManagerInfo> match) { _match = match; }
         /// <summary>
         /// Re-evaluated on every read, so devices added after the buffer was created still appear.
         /// Each read returns a new list in dictionary order.
         /// </summary>
         public ICollection<Guid> DeviceGuids => Devices.Where(d => _match(d.Value)).Select(d => d.Key).ToList();
      }
      /// <summary>
      /// No device has a child or a parent here, and CreateInfo gives null, so the static Devices
      /// table reached through a buffer is the only source of device infos.
      /// </summary>
      public IEnumerable<IDeviceManagerInfo> GetChildDevices(IConnector parentCon) => new IDeviceManagerInfo[0];
      public IDeviceManagerInfo GetParent(IConnector iConnector) => null;
      public IDeviceManagerInfo CreateInfo(PELTELOR.ElreVia.Core.Objects.IObject iObject) => null;
      public IDeviceManagerInfo CreateInfo(int projectHandle, Guid guid) => null;
      public event DeviceCancelEventHandler DeviceUpdating { add { } remove { } }
      public event DeviceEventHandler DeviceUpdated { add { } remove { } }
      public event DeviceCancelEventHandler DevicePlugging { add { } remove { } }
      public event DeviceEventHandler DevicePlugged { add { } remove { } }
   }

   /// <summary>The device repository (not rebuilt: 037's raises no description events); nothing is installed.</summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceRepository")]
   public class TestDeviceRepository : IDeviceRepository3
   {
      /// <summary>
      /// Every repository member throws NotSupportedException except the three description events,
      /// whose accessors drop their handlers.
      /// </summary>
      IRepositorySourceCollection IDeviceRepository.Sources { get => throw new NotSupportedException(); }
      IDeviceIdentification IDeviceRepository.CreateDeviceIdentification(int nType, string stId, string stVersion) => throw new NotSupportedException();
      IModuleIdentification IDeviceRepository.CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId) => throw new NotSupportedException();
      IDeviceIdentification IDeviceRepository.ImportDevice(string stFile, IRepositorySource src) => throw new NotSupportedException();
      IDeviceIdentification IDeviceRepository.ImportDevice(Stream stream, IRepositorySource src, string stSourcePath) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository.ImportVendorDescription(string stFile, IRepositorySource src) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository.ImportVendorDescription(Stream stream, IRepositorySource src, string stSourcePath) => throw new NotSupportedException();
      void IDeviceRepository.RemoveDevice(IDeviceIdentification device, IRepositorySource src) => throw new NotSupportedException();
      void IDeviceRepository.RemoveVendorDescription(int nVendorId, IRepositorySource src) => throw new NotSupportedException();
      void IDeviceRepository.AddReference(IDeviceIdentification device, Guid guidObject) => throw new NotSupportedException();
      void IDeviceRepository.RemoveReference(IDeviceIdentification device, Guid guidObject) => throw new NotSupportedException();
      IDeviceDescription IDeviceRepository.GetDevice(IDeviceIdentification device) => throw new NotSupportedException();
      IDeviceDescription IDeviceRepository.GetDevice(IDeviceIdentification device, out IRepositorySource source) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository.GetVendorDescription(int nVendorId) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository.GetVendorDescription(int nVendorId, out IRepositorySource source) => throw new NotSupportedException();
      IDeviceCollection IDeviceRepository.GetAllDevices() => throw new NotSupportedException();
      IDeviceCollection IDeviceRepository.GetAllDevices(IDeviceIdentification contextDeviceId) => throw new NotSupportedException();
      IDeviceCollection IDeviceRepository.GetAllDevices(IRepositorySource source) => throw new NotSupportedException();
      IDeviceCollection IDeviceRepository.GetAllDevices(IDeviceIdentification contextDeviceId, IRepositorySource source) => throw new NotSupportedException();
      IVendorDescription[] IDeviceRepository.GetAllVendorDescriptions() => throw new NotSupportedException();
      IVendorDescription[] IDeviceRepository.GetAllVendorDescriptions(IRepositorySource source) => throw new NotSupportedException();
      XmlReader IDeviceRepository.GetXmlDeviceDescription(IDeviceIdentification device) => throw new NotSupportedException();
      XmlNode IDeviceRepository.GetXmlDeviceNode(IDeviceIdentification device) => throw new NotSupportedException();
      XmlNode IDeviceRepository.GetXmlGlobalNode(IDeviceIdentification device, string stNodeName) => throw new NotSupportedException();
      IDeviceCategory IDeviceRepository.GetDeviceCategory(Guid typeGuid) => throw new NotSupportedException();
      IDeviceCategory IDeviceRepository.GetDeviceCategory(int nDeviceCategory) => throw new NotSupportedException();
      IDeviceFamily IDeviceRepository.GetDeviceFamily(string stFamily) => throw new NotSupportedException();
      IDeviceDescription IDeviceRepository2.LoadDevice(string stFile) => throw new NotSupportedException();
      IDeviceDescription IDeviceRepository2.LoadDevice(Stream stream, string stSourcePath) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository2.LoadVendorDescription(string stFile) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository2.LoadVendorDescription(Stream stream, string stSourcePath) => throw new NotSupportedException();
      event DescriptionEventHandler IDeviceRepository3.DescriptionInstalled { add { } remove { } }
      event DescriptionEventHandler IDeviceRepository3.DescriptionUpdated { add { } remove { } }
      event DescriptionEventHandler IDeviceRepository3.DescriptionUninstalled { add { } remove { } }
   }
}
