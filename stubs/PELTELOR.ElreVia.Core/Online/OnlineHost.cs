// Stand-in for the IDE platform's types that the online interfaces (part 186) name in their
// signatures: runtime states, event arguments, language-model and device types of the host that is
// not rebuilt. Plain declarations; only what the signatures need.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
   [AttributeUsage(AttributeTargets.Property)]
   public sealed partial class ReleasedPropertyAttribute : Attribute { }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public interface IGenericObject { }

   public interface IArchivable
   {
      string[] SerializableValueNames { get; }
      object GetSerializableValue(string stValueName);
      void SetSerializableValue(string stValueName, object value);
      void BeforeSerialize();
      void AfterDeserialize();
   }

   public interface IComposite { }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ICompiledPOU
   {
      // Read by the online manager (481).
      int SignatureId { get; }

      IBreakpointList BreakpointList { get; }
   }

   /// <summary>The breakpoint positions of a compiled POU.</summary>
   public partial interface IBreakpointList
   {
      int Count { get; }

      IBreakpoint this[int nIndex] { get; }
   }

   public partial interface IBreakpoint
   {
      // Read by the online manager (481): the code offset of the position and the offsets of the instructions after it
      // (set by the code generators, 268 and 264).
      int Offset { get; set; }

      int[] AssemblySuccessors { get; }
   }

   public interface IDownloadInfo { }

   public partial interface IExpression { }

   public partial interface IAddressInfo
   {
      /// <summary>The size of the addressed value (read by the online manager, 481).</summary>
      int Size { get; }
   }

   public interface ITypeItem { }

   public interface ILocalVariable { }

   /// <summary>A variable reference of a compiled application, as the online manager (481) monitors it.</summary>
   public partial interface IVarRef
   {
      Guid ApplicationGuid { get; }

      IExpression WatchExpression { get; }

      IAddressInfo AddressInfo { get; }

      ISourcePosition Position { get; }

      object ConstantValue { get; }

      bool GetFlag(VarRefFlag flag);
   }

   /// <summary>Where a value lies in the device's memory (read by the online manager, 481).</summary>
   public partial interface IDataLocation
   {
      bool IsRelativ { get; }

      bool IsEqual(IDataLocation location);
   }

   public interface IUniqueAddressRef { }

   public interface IIecTypeForAddr { }

   [Components.TypeGuid("{3F6C9B2E-7D41-4A8C-B5E0-12400A7C1E01}")] // archived with the type nodes of the visual element descriptions (663/665)
   public enum TypeClass { T_BOOL, T_BIT, T_BYTE, T_WORD, T_DWORD, T_LWORD, T_SINT, T_INT, T_DINT, T_LINT, T_USINT, T_UINT, T_UDINT, T_ULINT, T_REAL, T_LREAL, T_STRING, T_WSTRING, T_TIME, T_DATE, T_DATETIME, T_DT, T_TOD, T_ENUM, T_UNKNOWN = 29, SINT = T_SINT, INT = T_INT, DINT = T_DINT, LINT = T_LINT, TIME = T_TIME, LTIME = 35, TOD = T_TOD, DT = T_DT, t_real = 38, t_lreal, t_ptr, t_funcptr, t_null, T_BIT8, T_BIT16, T_BIT32, T_BIT64, T_POINTER, T_REFERENCE, T_SUBRANGE, T_ARRAY, T_STRUCT, T_VOID, Userdef,
      // An input variable that allows several type classes, as the visual element model (663) names it.
      MultipleTypes = 7000,
      // The names the GVL object (413) reads.
      CharTyp, BooleanTyp = T_BOOL, ByteTyp = T_BYTE, WordTyp = T_WORD, DwordTyp = T_DWORD, LwordTyp = T_LWORD, SintTyp = T_SINT, IntTyp = T_INT,
      DintTyp = T_DINT, LintTyp = T_LINT, UsintTyp = T_USINT, UintTyp = T_UINT, UdintTyp = T_UDINT, UlintTyp = T_ULINT, RealTyp = T_REAL,
      LrealTyp = T_LREAL, String = T_STRING, Strings = T_STRING, WString = T_WSTRING, TimeTyp = T_TIME, LtimeTyp = LTIME, DateTyp = T_DATE,
      DateTimeTyp = T_DATETIME, Pointer = T_POINTER, Reference = T_REFERENCE, Subrange = T_SUBRANGE, Array = T_ARRAY, clsARRAY = T_ARRAY,
      UserDefined = Userdef,
      // The PROFINET IO configuration's (279) names.
      REAL4 = T_REAL, REAL8 = T_LREAL, USERBASE = Userdef,
      // The type class numbers the alarm manager's service client (670) reads from the controller's alarm storage.
      BoolClass = T_BOOL, ByteClass = T_BYTE, WordClass = T_WORD, DWordClass = T_DWORD, LWordClass = T_LWORD, SintClass = T_SINT, IntClass = T_INT,
      DIntClass = T_DINT, LIntClass = T_LINT, USintClass = T_USINT, UIntClass = T_UINT, UDIntClass = T_UDINT, ULIntClass = T_ULINT, RealClass = T_REAL,
      LRealClass = T_LREAL, StringWClass = T_WSTRING,
      // Read by the breakpoints (022).
      FunctionBlock = 2400,
      // Read by the trace object (654).
      Bool = T_BOOL, ItfTime = CharTyp + 1, Invalid = -1,
      // The names the symbol configuration object (114) reads: the IEC names, their older C-style
      // and upper-case spellings, and the type classes that have no T_ name.
      Bit = T_BIT, Byte = T_BYTE, Word = T_WORD, DWord = T_DWORD, LWord = T_LWORD, SInt = SINT, Int = INT, DInt = DINT, LInt = LINT,
      USInt = T_USINT, UInt = T_UINT, UDInt = T_UDINT, ULInt = T_ULINT, Real = T_REAL, LReal = T_LREAL,
      Time = TIME, LTime = LTIME, Date = T_DATE, DateAndTime = DT, TimeOfDay = TOD, Enum = T_ENUM,
      Char = Byte, SByte = SInt, USByte = USInt, Short = Int, UShort = UInt, Long = DInt, ULong = UDInt, LongLong = LInt, ULongLong = ULInt, Float = Real, Double = LReal,
      BOOL = Bool, BIT = Bit, BYTE = Byte, WORD = Word, DWORD = DWord, LWORD = LWord, USINT = USInt, UINT = UInt, UDINT = UDInt, ULINT = ULInt, REAL = Real, LREAL = LReal,
      STRING = String, WSTRING = WString, DATE = Date, DATEANDTIME = DateAndTime, TIMEOFDAY = TimeOfDay, ENUM = Enum, POINTER = Pointer, REF = Reference,
      SUBRANGE = Subrange, ARRAY = Array, STRUCT = Userdef,
      WChar = 60, Dummy, Execution, Label, Alias, LDate, LTimeOfDay, LDateAndTime, Graphic, Generic, Deref, Bitset, Nil, StringOfChar, ParamsList,
      NamespaceRef, Any, LazyPointer, Bitconst, XInt, UXInt, XWord, Interface, Property,
      LTOD = LTimeOfDay,
      // Read by the NWL object (595).
      Derivative = Userdef,
      // Read by the data sources object (299).
      Dword = T_DWORD, Dint = DInt, Udint = UDInt, Void = T_VOID, Refstring = ItfTime + 1,
      // Read by the data sources provider (113); the bit-or-byte kind of its controllers is the 8 bit one.
      Sint = T_SINT, Usint = T_USINT, Uint = T_UINT, Lint = T_LINT, Ulint = T_ULINT, Lword = T_LWORD, Lreal = T_LREAL, Ltime = LTIME,
      Tod = T_TOD, Datetime = T_DATETIME, Widestring = T_WSTRING, Biton = T_BIT8, Structured = T_STRUCT, Unknown = T_UNKNOWN,
      // The ladder editor's monitoring (587).
      Undefined = T_UNKNOWN, Function = 9900,
      // The element model's hierarchical properties type tree (663): a structure, as STRUCT.
      t_structure = Userdef,
      // The visual manager (666) reads a structure under this name, as STRUCT.
      Structure = Userdef,
      // The names the online manager (481) reads.
      TC_STRING = T_STRING, TC_WSTRING = T_WSTRING, TC_NONE = T_UNKNOWN, None = T_UNKNOWN, none = T_UNKNOWN, PT_None = T_UNKNOWN, UserDef = Userdef,
      // The parameter plug-in (627): the type classes of an integer and a real literal, a type not yet known.
      TC_ANYINT = 2700, TC_ANYREAL = 2701, UNDEFINED = T_UNKNOWN,
      PT_Real = T_REAL, PT_LReal = T_LREAL, PT_Date = T_DATE, PT_DT = T_DT, T_TYPEREF = 100, Method = 101,
      // Read by the recipe manager object (634): its names of the classes above, and the classes that have none.
      Dinteger = DInt, Udinteger = UDInt, Linteger = LInt, Ulinteger = ULInt,
      Longreal = LReal, Dateandtime = DateAndTime, Timeofday = TimeOfDay, Unicodestring = WString,
      Xlint = XInt, Xudint = UXInt, Xdwrd = XWord, XINT = XInt, UXINT = UXInt, XWORD = XWord, __XINT = XInt, __UXINT = UXInt, __XWORD = XWord,
      TIME_OF_DAY = TimeOfDay, LDATE = LDate, LTIME_OF_DAY = LTimeOfDay, INVALID = Invalid, Error = Invalid,
      Utf8string = Property + 1, XString, __XSTRING = XString, Workingtype, Location, Implicitlocation, Onbit, Xlwrd, Xdint, ANYINT, ANYREAL, Object,
      // The EtherCAT editor's (035) names of UINT (an object index, an excluded PDO's index).
      TC_UINT = T_UINT, UNSIGNED_INT = T_UINT, Unsigned = T_UINT,
      // The type of a unit conversion's value (659), which the compiler takes from the conversion's use.
      CustomTypeClass = 103,
      // The names of the IEC exchange plug-in (507): the generic types, and elementary ones the names above leave.
      ANY = 200, ANY_BIT = 201, ANY_DATE = 202, ANY_INT = 203, ANY_NUM = 204, ANY_REAL = 205, ANY_STRING = 206,
      LDT = LDateAndTime, REFERENCE = T_REFERENCE, DERIVED = Userdef,
      // Read by the IEC text editor (506); Elementary is the class of a variable of an elementary type.
      VOID = T_VOID, Elementary = 102,
      // The literal class the safety logical I/O code (639) gives unsigned parameter ids.
      ANY_UNSIGNED = 9800,
      // Named by the OPC UA data model (479): a node that has no IEC type, and the names of other versions.
      NOT_A_TYPE = -2, TYPE_CLASS_NONE = NOT_A_TYPE, ERROR_TYPE = Invalid, USERDEF = Userdef,
      TYPE_CLASS_USERDEF = Userdef, Struct = Userdef, FB = Userdef, DATE_AND_TIME = DT,
      // Read by the OPC UA symbol publishing (487); variable-length arrays have no T_ name.
      TYPE_USERDEF = Userdef, TcUser = Userdef, TcInt = INT, TcArr = T_ARRAY, TYPE_ARRAY = T_ARRAY,
      TYPE_NONE = NOT_A_TYPE, TYPE_VLA = 110, VarArray = TYPE_VLA,
      // The class the task editor (407) offers event variables of: an event task starts on a BOOL's rising edge.
      Event = T_BOOL,
      // Read by the auto-declare service (021): the classes it offers no declaration for.
      UnsupportedType = 120, TransConnector = 121, T_OWNER_DEFINED = 122, STransition = 123, Ltod = LTimeOfDay, Ldt = LDateAndTime,
      // Read by the cross-reference view (404).
      Typedef = 900, MethodPointer = 901,
      // The names of the parameter editor (628); the kinds of an input-assistant item's type have no other name.
      TypePointer = T_POINTER, TypeArray = T_ARRAY, TypeReference = T_REFERENCE, Ref = T_REFERENCE, UserdefType = Userdef, UserType = Userdef, UDT = Userdef, TypeUserdef = Userdef,
      T_ERROR = Invalid, T_NONE = None, UNKNWON = T_UNKNOWN, INTERFACE = Interface, DEREFERENCING = Deref, CONSTANT = 130, VARIABLE = 131, METHODPOINTER = 132, POUInstance = 133,
      // The generic classes the ladder object's ST code generator (588) writes literals of.
      AnyInt = 2500, AnyReal = 2501, AnyBit = 2502, AnyDate = 2503, AnyNum = 2504, AnyString = 2505, VariableLengthArray = 2506,
      // Read by the input assistant (512): names of other versions pointed at the existing members, the rest its own.
      ArrayType = T_ARRAY, PointerType = T_POINTER, ReferenceType = T_REFERENCE, USERDEFINED = Userdef,
      // The names 587's input assistant reads.
      BoolType = T_BOOL, BitType = T_BIT, UdefType = Userdef,
      CompareReference = 4000, FunctionOrFBOrClassOrActionOrMethodOrProg = 4002, INSTANCE = 4003,
      // The names the safety network builder (639) reads.
      DateTime = T_DATETIME, DateTimeOfDay = T_TOD, Custom = Userdef,
      // The names the paint commands' native control commands (667) read: other versions' names pointed at the existing members, the rest their own.
      T_DATEANDTIME = T_DATETIME, T_TIMEOFDAY = T_TOD, T_LTIME = LTIME, T_USERDEF = Userdef,
      T_ANYBIT = AnyBit, T_ANYDATE = AnyDate, T_ANYINT = AnyInt, T_ANYNUM = AnyNum, T_ANYREAL = AnyReal,
      T_ANY = 4804, T_PARAMS = 4805, T_LAZY = 4806,
      // The names the code generators (268, 264) read: the 32-bit classes their integer instructions work in,
      // the C-style sizes, the long date kinds and the untyped pointer.
      CLASS_SIGNED = T_DINT, CLASS_UNSIGNED = T_UDINT, USIGNED_INT = T_UDINT, Int32 = T_DINT, UInt32 = T_UDINT, UInt64 = T_ULINT,
      Real32 = T_REAL, Real64 = T_LREAL, REAL64 = T_LREAL, NONE = None,
      T_LDATE = LDate, T_LDT = LDateAndTime, T_LTOD = LTimeOfDay, T_PVOID = T_POINTER,
      // The names the safety NWL editor (640) reads.
      Boolean = T_BOOL,
      // The names the x86-64 code generators (264) read: names of other versions pointed at the same member, the rest their own.
      Dt = T_DT, LDATE_AND_TIME = LDateAndTime, AliasType = Alias, TcANY = Any, APPLICATION = 7900, T_MAX = 7901, VECTOR = 7902, Vec = VECTOR, XMM128 = 7903, BitStr = 7904,
      // The names the x86-64 generator V351410 (264) reads: names of other versions pointed at the same member, the rest their own.
      Int64 = T_LINT, TcArray = T_ARRAY, TcBit = T_BIT, TcBoolean = T_BOOL, TcInt32 = T_DINT, TcInt8 = T_SINT, TcReal64 = T_LREAL, TcUInt64 = T_ULINT,
      UNKNOWN = T_UNKNOWN, T_DEFAULT = 7905, TcAlignedString = 7906,
      // The names the x86-64 generator V351400 (264) reads: names of other versions pointed at the same member, the rest their own.
      Bitvalue = T_BIT, S3TYPE_LREAL = T_LREAL, S3TYPE_REAL = T_REAL, TYPECLASS_LINT = T_LINT, TYPECLASS_LREAL = T_LREAL,
      TYPECLASS_LTIME = LTIME, TYPECLASS_LWORD = T_LWORD, TYPECLASS_NONE = T_UNKNOWN, TYPECLASS_REAL = T_REAL, TYPECLASS_STRING = T_STRING,
      TYPECLASS_TIMEOFDAY = T_TOD, TYPECLASS_ULINT = T_ULINT, TYPECLASS_WSTRING = T_WSTRING, T_VEC = VECTOR, T_VECTOR = VECTOR, Vector = VECTOR, CLASS = 7907,
      // The names the x86-64 generator V351320 (264) reads: names of other versions pointed at the same member, the rest their own.
      USERDEFTYPE = Userdef, __POINTER = T_POINTER,
      // Read by the trend recording objects (657).
      ANYNUM = ANY_NUM,
      // Read by the visual object's text list support (666): an enumeration, and one whose texts stand in a text list.
      Enumeration = Enum, TlEnum = 9650,
      // The generated visualization's implementation (671): its names of the type classes above, the result kinds it parses an expression for, and a reference's class
      AnyType = Any, AnyValue = Any, UNSUPPORT_TYPE = UnsupportedType, UNKNOWN_ = T_UNKNOWN, clUnspecified = T_UNKNOWN, clReal = T_REAL, clEnumValue = T_ENUM, INT_ = INT, BOOL_ = T_BOOL, LDateTime = LDateAndTime, Time_Of_Day = TimeOfDay, Date_And_Time = DT, Expression = 11200, Statement = 11201, clVarRef = T_REFERENCE, UINT64 = 11202,
      TC_BOOL = T_BOOL, TC_BYTE = T_BYTE, TC_WORD = T_WORD, TC_DWORD = T_DWORD, TC_LWORD = T_LWORD, TC_SINT = T_SINT, TC_INT = T_INT, TC_DINT = T_DINT, TC_LINT = T_LINT, TC_USINT = T_USINT, TC_UDINT = T_UDINT, TC_ULINT = T_ULINT,
      TC_REAL = T_REAL, TC_LREAL = T_LREAL, TC_TIME = T_TIME, TC_LTIME = LTIME, TC_DATE = T_DATE, TC_TIME_OF_DAY = TimeOfDay, TC_DATE_AND_TIME = DT, TC_LDATE = LDate, TC_LTIME_OF_DAY = LTimeOfDay, TC_LDATE_AND_TIME = LDateAndTime,
      CLASS_BOOL = T_BOOL, CLASS_BYTE = T_BYTE, CLASS_WORD = T_WORD, CLASS_DWORD = T_DWORD, CLASS_LWORD = T_LWORD, CLASS_SINT = T_SINT, CLASS_INT = T_INT, CLASS_DINT = T_DINT, CLASS_LINT = T_LINT, CLASS_USINT = T_USINT, CLASS_UINT = T_UINT, CLASS_UDINT = T_UDINT, CLASS_ULINT = T_ULINT,
      CLASS_REAL = T_REAL, CLASS_LREAL = T_LREAL, CLASS_STRING = T_STRING, CLASS_WSTRING = T_WSTRING, CLASS_TIME = T_TIME, CLASS_TIME_T = LTIME, CLASS_DATE = T_DATE, CLASS_DATE_T = LDate, CLASS_TOD = TimeOfDay, CLASS_TOD_T = LTimeOfDay, CLASS_DT = DT, CLASS_DT_T = LDateAndTime,
      // Names the visual element repository (665) uses.
      TYPECLASS_DWORD = T_DWORD,
      TYPECLASS_INT = T_INT,
      TYPECLASS_ARRAY = T_ARRAY,
      TYPECLASS_POINTER = T_POINTER,
      TYPECLASS_USERDEF = Userdef,
      // The visu element implementation extensions' (670) names of the date and time classes (aliases).
      T_TIME_OF_DAY = TimeOfDay, T_DATE_AND_TIME = DT, T_LDATE_AND_TIME = LDateAndTime, T_LTIME_OF_DAY = LTimeOfDay,
      // The element model's input actions (663): the class of an input variable of any type (its AnyType's).
      ANY_GENERIC = Any,
      // and the string classes its input box control tells apart (the long strings have no class above).
      Stringtype = T_STRING, WStringtype = T_WSTRING, LStringtype = 12550, LWStringtype = 12551,
      // A bit address, which the trace dialogs (663) count as boolean.
      BitAdr = 15450
   }
}

namespace PELTELOR.ElreVia.Core.Device
{
   public partial interface IDeviceIdentification { }

   public class DeviceAddressVolatileInformation
   {
      /// <summary>The description of the device as the last scan reported it (not stored).</summary>
      public PELTELOR.ElreVia.Core.Online.ITargetDescription4 VolatileTargetDescription { get; set; }
   }
}

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
   // The block drivers through which a gateway reaches a device (the numbers are this stand-in's own).
   public enum BlockDriverType { None, Com, UDP, SharedMemmory, CanClient, CanServer, Direct, TCP, USB, TCPRouted, CanFd, EnumCustomCurrService,
      // The names the Essential plug-in (618) reads.
      BlkDrvTCP = TCP, BlkDrvSerial = Com, BlkDrvEmpty = None, Normal = 1200 }

   public enum AdjustTimeoutUseCase { EnumDevices, ResolveAddress, ResolveBlockDriverAddress, ResolveName, Undefined, Manual, Internal, EditEntityInNetworkSettings, EditDeviceSendingUpdateRequests, EditGateway, ElaboratePing, LxCommDeviceDriverScan, Nametable }

   /// <summary>A connection to a gateway through one of its drivers (read by the online manager, 481).</summary>
   public interface IGatewayConnection
   {
      IGatewayDriver Driver { get; }

      bool IsConnected { get; }

      IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state);

      void EndConnect(IAsyncResult result);

      IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state);

      void EndDisconnect(IAsyncResult result);

      IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

      void EndEnumDevices(IAsyncResult asyncResult);

      IChannel CreateChannel(IDeviceAddress address);
   }
}

namespace PELTELOR.ElreVia.DeviceIdentification
{
   public enum DeviceStore { }
}

namespace PELTELOR.ElreVia.Core.Online
{
   public enum ParamType { Int8, Int16, Int32, Int64, UInt8, UInt16, UInt32, UInt64, Bool, StringAnsi, StringUnicode, Char, Float, Double }

   public partial class OnlineEventArgs : EventArgs
   {
      public OnlineEventArgs() { }

      public OnlineEventArgs(Guid guidObject) { GuidObject = guidObject; }

      /// <summary>The application or device the event is about, under the name the online manager (481) reads.</summary>
      public Guid ObjectGuid => GuidObject;
   }

   /// <summary>An online event a handler may veto by cancelling it with the exception that stops the operation.</summary>
   public class OnlineCancelEventArgs : OnlineEventArgs
   {
      public OnlineCancelEventArgs() { }

      public OnlineCancelEventArgs(Guid guidObject) : base(guidObject) { }

      /// <summary>The exception of the handler that cancelled the operation; null where none did.</summary>
      public Exception Exception { get; private set; }

      public void Cancel(Exception exception) { Exception = exception; }
   }

   /// <summary>A cancellable event about the monitored expressions that are to be written or forced.</summary>
   public class OnlineCancelEventArgs2 : OnlineCancelEventArgs
   {
      public OnlineCancelEventArgs2() { }

      public OnlineCancelEventArgs2(Guid guidObject, IMonitoringExpression[] expressions) : base(guidObject) { Expressions = expressions; }

      public IMonitoringExpression[] Expressions { get; }
   }

   public class OnlineResetEventArgs : OnlineCancelEventArgs
   {
      public OnlineResetEventArgs() { }

      public OnlineResetEventArgs(Guid guidObject, ResetOption option) : base(guidObject) { ResetOption = option; }

      public ResetOption ResetOption { get; }
   }

   /// <summary>Raised while a device logs in, with the online device that does.</summary>
   public class DuringDeviceLoginEventArgs : EventArgs
   {
      public DuringDeviceLoginEventArgs() { }

      public DuringDeviceLoginEventArgs(Guid guidDeviceObject, IOnlineDevice onlineDevice)
      {
         DeviceObjectGuid = guidDeviceObject;
         OnlineDevice = onlineDevice;
      }

      public Guid DeviceObjectGuid { get; }

      public IOnlineDevice OnlineDevice { get; }
   }

   public delegate void OperatingStateChangedEventHandler(object sender, OnlineEventArgs e);

   public enum OperatingState {
      // The operating state flags of an application that the online manager (481) reads (values this stand-in's own).
      None = 0,
      Breakpoint = 0x1,
      EmergencyStopped = 0x2,
      NONE = None,
      RUN_AFTER_DOWNLOAD = 0x4,
      DOWNLOAD = 0x8,
      ONLINE_CHANGE = 0x10,
      STORE_BOOTPROJECT = 0x20,
      RESET = 0x40,
      RESET_ALL = 0x80,
      EXIT = 0x100,
      DELETE = 0x200,
      LOAD_BOOTPROJECT = 0x400,
      FLOW_ENABLE = 0x800,
      EXCEPTION = 0x1000,
      RETAIN_MISMATCH = 0x2000,
      // The states the breakpoints (022) read (flags, so bits of their own rather than the 2400 range).
      Unknown = None, Reset = RESET, Running = 0x1000000, SimulationActive = 0x2000000,
      // The states the safety online part (641) converts its device's states to, and its flag of a running boot application.
      OPERATINGSTATE_UNDEFINED = None, Operational = 7400, NoMode = 7401, SystemFailure = 7402, NOT_CONNECTED = 7403,
      LockedByBootApplication = 0x4000000
   }

   public enum ResetOption {
      // The resets the online manager (481) sends.
      Warm,
      Cold,
      Origin
   }

   [Flags] public enum ResetOriginConfigurations { UnloadAndEndAllApps = 0x1, ResetGlobalDataOfApps = 0x2,
      // The names the online manager (481) reads.
      None = 0
   }

   public enum TargetProperties {
      // The device properties the online manager (481) reads.
      None = 0,
      MonitoringComplex = 0x1,
      // The device can monitor (read by the breakpoints, 022).
      Monitor = 2400
   }

   public enum TargetByteOrder { LeastSignificantByteFirst, MostSignificantByteFirst,
      // The other names the online manager (481) reads.
      IntelByteOrder = LeastSignificantByteFirst, Intel = LeastSignificantByteFirst, LittleEndian = LeastSignificantByteFirst, Little = LeastSignificantByteFirst,
      BigEndian = MostSignificantByteFirst, Big = MostSignificantByteFirst, HighLow = MostSignificantByteFirst, MsbFirst = MostSignificantByteFirst, Pritatro = MostSignificantByteFirst }

   public enum CoreDesiredAppMode { }

   public enum CredentialOriginKind { }

   public enum RuntimeEncryptionSupport { Unknown, Supported, Required,
      // The names the online manager (481) reads.
      Mandatory = Required
   }

   public enum TimeFormat { Fast, Accurate, Nanosec, Microsec, Millisec,
      // The logger time stamp formats the online manager (481) reads.
      TimeFormatSeconds1970,
      TimeFormatMilliseconds1970,
      TimeFormatSeconds31,
      TimeFormat31,
      TimeFormat63,
      // The logger time stamp formats the safety online part (641) reads.
      LocalTime = 7400,
      ReferenceTime = 7401
   }

   [Flags] public enum AdditionalDirInfo { AdditionalDirInfoIsAccessible = 0x1, AdditionalDirInfoIsImplicit = 0x2 }

   /// <summary>Where the content of a data tag starts: at an offset of Remainder after a multiple of Modulus bytes.</summary>
   public struct ContentAlignment
   {
      public static readonly ContentAlignment Align40 = new ContentAlignment(4, 0);

      public static readonly ContentAlignment Align42 = new ContentAlignment(4, 2);

      public ContentAlignment(int nModulus) : this(nModulus, 0)
      {
      }

      public ContentAlignment(int nModulus, int nRemainder)
      {
         Modulus = nModulus;
         Remainder = nRemainder;
      }

      public int Modulus { get; }

      public int Remainder { get; }
   }

   public enum AdditionalCertificateInformationUsage { KeylengthSelection,
      // The names the online manager (481) reads.
      KeyLengthList = KeylengthSelection,
      SelectableKeyLengthList
   }

   // Condition, Timestamp_MS/US and the trigger names below are the trace object's (654) names; the
   // trigger is active under TRIGGERED, which it names TriggerVariable and Enabled.
   [Flags] public enum PacketFlags { None = 0, CONDITION = 0x8, Condition = CONDITION, Timestamp_MS = 0x10, Timestamp_US = 0x20,
      // The names the online manager (481) reads.
      PF_UseCondition = CONDITION
   }

   public enum PacketState { }

   [Components.TypeGuid("{3E7A1C52-9D84-4B0F-A6E3-52C18D7F0B21}")]
   public enum TriggerEdge { None, Rising, Falling, OnChange }

   [Components.TypeGuid("{8C2F5D19-4A63-47E8-B1D0-7E95A3C64F08}")]
   [Flags] public enum TriggerFlags { None = 0, TRIGGERED = 0x1, POSTPONED = 0x2, TriggerVariable = TRIGGERED, Enabled = TRIGGERED,
      // The names the online manager (481) reads.
      TF_Enabled = TRIGGERED,
      TF_BlockTrigger = 0x4,
      // The trace script driver's (642) name of the active trigger.
      TF_Trigger = TRIGGERED,
      // The trace call's (670) names: no flags yet, the trigger variable watched and triggering.
      Unknown = None, Trigger = TRIGGERED, Watch = 0x3400
   }

   public enum TriggerState {
      // The trace call's (670) state of a packet whose trigger has fired.
      Triggered = 13300
   }

   public enum VarRefState { Good, Ready, Bad, Suspend,
      // Read by the data sources object (299).
      OK = Good,
      // The PROFINET IO configuration's (279) names of a valid, running monitoring.
      VAR_VALID = Good, Running = Good,
      // The state the safety NWL editor (640) reads.
      None = 7500,
      // The older trace call's (670) names: a variable whose monitoring is not set up yet, one in error.
      VARREF_NOT_INIT = 13300, VARREF_ERROR = Bad,
      // The states the online manager (481) sets on monitored expressions.
      Ok = Good, Initialized, NotMonitored, NotMonitoredYet, MonitoringSuspended, Suspended, Idle, Pending, CallPending, CallPendingOverMultipleCycles,
      Invalid, Invalidated, InvalidRef, InvalidVarRef, BadState, NotConnected, NotLoggedIn, TimeOut, UnknownType, Forced, ForcedRunning,
      AccessRightViolation, ArithmeticError, BufferSizeExceeded, ConsistencyError, DivisionByZero, Exception, IOParam, InvalidArea,
      InvalidBranchOffset, InvalidIndex, InvalidPointer, NoApp, NoBreakpoint, OperationDenied, StackOverflow, StackUnderflow, TooComplex,
      UnsupportedOperator, UnsupportedType, Void, WrongFunction,
      // Read by the recipe manager object (634).
      VarValid = Good, VarNoWatch, VarNotMonitored, MemberNotFound,
      // The states the IEC text editor's watch boxes (506) tell apart.
      NotFound, ReadOutOfDate, AUTO_UPDATE,
      // Read by the task-configuration editor (652).
      Valid = Good, Error = Bad,
      // Read by the safety online part (641): a faulty expression, and one that has no value yet after a login.
      Faulty = Bad, NoInformations = NotMonitoredYet,
      // Read by the browser commands (434): a reference whose value is read as it is
      NormalData = Good,
      // Read by the safety online part (641).
      Unknown = 7400, ReadWrite = 7401, Warning = 7402, DEVICENOTCAPABLE = 7403, NetworkError = NotConnected, REQUESTED = Pending,
      VALID = Good, ILLEGALEXPR = Invalid,
      // Read by the ladder editor's monitoring (587): a reference registered and delivering, not yet registered, refused.
      Registered = Good, Normal = Good, NotRegistered = NotMonitoredYet, RegisterFailed = 8000,
      // The generated visualization's implementation (671): its names of the states above, and states of its own
      Success = Good, NoError = Good, Corrupted = Bad, NotExisting = NotFound, Undefined = None, Unspecified = None, InternalError = 11200, VisuRefNotInitialized = 11201, NothingToDo = 11202, NestedAccessError = 11203
   }

   public enum UploadProgress { GetInfo, Initialize, Upload, Finish,
      // The states of a file upload that the online manager (481) reports.
      UploadDisconnected, UploadActive, UploadComplete, UploadCancelled,
      // The stages the Essential plug-in (618) reports.
      Connect = 1200, CopyUserDataToBuffer = 1201, CopyControllerDataToPlc = 1202,
      // The stage the EtherCAT plug-in's FoE command (619) shows while the controller answers.
      WaitForRemoteResult = 1304,
      // The stages of a file upload from the safety device (641).
      Initializing = Initialize, Loading = Upload, Finishing = Finish, Uninitialized = 7400, Filesize = 7401, File = 7402,
      // Read by the trend recording objects (657).
      ReadingFileInfo = GetInfo, Finished = Finish }

   public enum SyncOnlineFileTiming { Unknown, RightAfterApplicationDownloaded, BeforeReplaceAfterStopApplicaton, BeforeApplicationDownload, OnDemand,
      // The names the online manager (481) reads.
      Beginning = BeforeApplicationDownload,
      End = RightAfterApplicationDownloaded,
      AfterApplicationDownload = RightAfterApplicationDownloaded,
      PreDownload = BeforeReplaceAfterStopApplicaton,
      // The alarm configuration's files (019): images before a connection is made, its description before login.
      BeforeConnect = 7600, BeforeLogin = 7601,
      // Read by the trend recording objects (657).
      AfterDownload = RightAfterApplicationDownloaded,
      // The visual object's sync files (666): sent while the application is downloaded.
      WhenDownloading = 10350
   }

   /// <summary>What a device tells about itself when a connection to it is made.</summary>
   public class TargetInformation
   {
      /// <summary>The device's answer to the identification check (16: it matches; 0: it did not check).</summary>
      public int Result { get; set; }

      public uint TargetType { get; set; }

      public uint TargetId { get; set; }

      public uint TargetVersion { get; set; }

      public string DeviceName { get; set; }

      public string VendorName { get; set; }

      public string NodeName { get; set; }

      public uint RtsVersion { get; set; }

      public uint Flags { get; set; }

      public int NumChannels { get; set; }

      public string SerialNumber { get; set; }

      /// <summary>The network adapters of the device: address and subnet mask.</summary>
      public System.Collections.Generic.Dictionary<System.Net.IPAddress, System.Net.IPAddress> NetworkAdapters { get; set; }
   }

   public class CustomDownloadInformation { }

   /// <summary>The security policies a device runs with.</summary>
   public class ConfiguredPolicies
   {
      public CommunicationPolicy CommunicationPolicy { get; set; }

      public OnlineUserManagementPolicy UserMgmtPolicy { get; set; }

      public CodeProtectionPolicy CodeProtectionPolicy { get; set; }
   }

   /// <summary>The password rules of a device's user management.</summary>
   public class RuntimePasswordPolicySettings
   {
      public bool PasswordPolicyActive { get; set; }

      public int PasswordLength { get; set; }

      public int PasswordUniqueCharacters { get; set; }

      public bool PasswordRequiresLowercase { get; set; }

      public bool PasswordRequiresUppercase { get; set; }

      public bool PasswordRequiresDigits { get; set; }

      public bool PasswordRequiresSpecial { get; set; }

      public bool PasswordNoUsername { get; set; }
   }

   /// <summary>The first user of a device's user management, which a login that enforces one creates.</summary>
   public class InitialDeviceUserCredentials
   {
      public string Username { get; set; }

      public string Password { get; set; }

      public uint Flags { get; set; }
   }

   /// <summary>What a data location of a halted application belongs to (read by the online manager, 481).</summary>
   public partial interface IDataLocationInformation
   {
      LanguageModel.IVarRef VarRef { get; }

      string InstancePath { get; }

      LanguageModel.ICompiledPOU CompiledPOU { get; }
   }

   public partial interface ITaggedServiceWriter { }

   public interface ICustomServiceWriter : IServiceWriter, IDataNodeWriter { }

   public interface IDataTable { }

   public interface IApplicationContent { }

   public interface IPreparedProcessExecution { }

   public interface IConfigurationManager { }
}
