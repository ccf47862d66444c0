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
   public interface ICompiledPOU { }

   public interface IBreakpoint { }

   public partial interface IExpression { }

   public interface IAddressInfo { }

   public interface ITypeItem { }

   public interface ILocalVariable { }

   public interface IVarRef
   {
      /// <summary>Where the variable lies; null where it has no address.</summary>
      IAddressInfo AddressInfo { get; }
   }

   public partial interface IDataLocation { }

   public interface IUniqueAddressRef { }

   public interface IIecTypeForAddr { }

   public enum TypeClass { T_BOOL, T_BIT, T_BYTE, T_WORD, T_DWORD, T_LWORD, T_SINT, T_INT, T_DINT, T_LINT, T_USINT, T_UINT, T_UDINT, T_ULINT, T_REAL, T_LREAL, T_STRING, T_WSTRING, T_TIME, T_DATE, T_DATETIME, T_DT, T_TOD, T_ENUM, T_UNKNOWN = 29, SINT, INT, DINT, LINT, TIME, LTIME, TOD, DT, t_real, t_lreal, t_ptr, t_funcptr, t_null, T_BIT8, T_BIT16, T_BIT32, T_BIT64, T_POINTER, T_REFERENCE, T_SUBRANGE, T_ARRAY, T_STRUCT, T_VOID, Userdef,
      // The names the GVL object (413) reads.
      CharTyp, BooleanTyp = T_BOOL, ByteTyp = T_BYTE, WordTyp = T_WORD, DwordTyp = T_DWORD, LwordTyp = T_LWORD, SintTyp = T_SINT, IntTyp = T_INT,
      DintTyp = T_DINT, LintTyp = T_LINT, UsintTyp = T_USINT, UintTyp = T_UINT, UdintTyp = T_UDINT, UlintTyp = T_ULINT, RealTyp = T_REAL,
      LrealTyp = T_LREAL, String = T_STRING, Strings = T_STRING, WString = T_WSTRING, TimeTyp = T_TIME, LtimeTyp = LTIME, DateTyp = T_DATE,
      DateTimeTyp = T_DATETIME, Pointer = T_POINTER, Reference = T_REFERENCE, Subrange = T_SUBRANGE, Array = T_ARRAY, clsARRAY = T_ARRAY,
      UserDefined = Userdef,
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
      Tod = T_TOD, Datetime = T_DATETIME, Widestring = T_WSTRING, Biton = T_BIT8, Structured = T_STRUCT, Unknown = T_UNKNOWN }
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
   public enum BlockDriverType { None, Com, UDP, SharedMemmory, CanClient, CanServer, Direct, TCP, USB, TCPRouted, CanFd, EnumCustomCurrService }

   public enum AdjustTimeoutUseCase { EnumDevices, ResolveAddress, ResolveBlockDriverAddress, ResolveName, Undefined, Manual, Internal, EditEntityInNetworkSettings, EditDeviceSendingUpdateRequests, EditGateway, ElaboratePing, LxCommDeviceDriverScan, Nametable }

   public interface IGatewayConnection { }
}

namespace PELTELOR.ElreVia.DeviceIdentification
{
   public enum DeviceStore { }
}

namespace PELTELOR.ElreVia.Core.Online
{
   public enum ParamType { Int8, Int16, Int32, Int64, UInt8, UInt16, UInt32, UInt64, Bool, StringAnsi, StringUnicode, Char, Float, Double }

   public partial class OnlineEventArgs : EventArgs { }

   public class OnlineCancelEventArgs : OnlineEventArgs
   {
      /// <summary>Why the operation is cancelled; null while it may go on.</summary>
      public Exception CancelException { get; private set; }

      public void Cancel(Exception exception)
      {
         CancelException = exception;
      }
   }

   public class OnlineCancelEventArgs2 : OnlineCancelEventArgs { }

   public class OnlineResetEventArgs : OnlineCancelEventArgs { }

   public class DuringDeviceLoginEventArgs : EventArgs { }

   public delegate void OperatingStateChangedEventHandler(object sender, EventArgs e);

   public enum OperatingState { }

   public enum ResetOption { }

   [Flags] public enum ResetOriginConfigurations { UnloadAndEndAllApps = 0x1, ResetGlobalDataOfApps = 0x2 }

   public enum TargetProperties { }

   public enum TargetByteOrder { LeastSignificantByteFirst, MostSignificantByteFirst }

   public enum CoreDesiredAppMode { }

   public enum CredentialOriginKind { }

   public enum RuntimeEncryptionSupport { Unknown, Supported, Required }

   public enum TimeFormat { Fast, Accurate, Nanosec, Microsec, Millisec }

   [Flags] public enum AdditionalDirInfo { AdditionalDirInfoIsAccessible = 0x1, AdditionalDirInfoIsImplicit = 0x2 }

   public enum ContentAlignment { Align40 = 0x40, Align42 = 0x42 }

   public enum AdditionalCertificateInformationUsage { KeylengthSelection }

   // Condition, Timestamp_MS/US and the trigger names below are the trace object's (654) names; the
   // trigger is active under TRIGGERED, which it names TriggerVariable and Enabled.
   [Flags] public enum PacketFlags { None = 0, CONDITION = 0x8, Condition = CONDITION, Timestamp_MS = 0x10, Timestamp_US = 0x20 }

   public enum PacketState { }

   [Components.TypeGuid("{3E7A1C52-9D84-4B0F-A6E3-52C18D7F0B21}")]
   public enum TriggerEdge { None, Rising, Falling, OnChange }

   [Components.TypeGuid("{8C2F5D19-4A63-47E8-B1D0-7E95A3C64F08}")]
   [Flags] public enum TriggerFlags { None = 0, TRIGGERED = 0x1, POSTPONED = 0x2, TriggerVariable = TRIGGERED, Enabled = TRIGGERED }

   public enum TriggerState { }

   public enum VarRefState { Good, Ready, Bad, Suspend,
      // Read by the data sources object (299).
      OK = Good }

   public enum UploadProgress { GetInfo, Initialize, Upload, Finish }

   public enum SyncOnlineFileTiming { Unknown, RightAfterApplicationDownloaded, BeforeReplaceAfterStopApplicaton, BeforeApplicationDownload, OnDemand }

   public class TargetInformation { }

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

   public class InitialDeviceUserCredentials { }

   public interface IDataLocationInformation { }

   public partial interface ITaggedServiceWriter { }

   public interface ICustomServiceWriter { }

   public interface IDataTable { }

   public interface IDownloadInfo { }

   public interface IApplicationContent { }

   public interface IPreparedProcessExecution { }

   public interface IConfigurationManager { }
}
