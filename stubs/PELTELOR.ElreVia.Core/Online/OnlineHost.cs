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

   public interface IVarRef { }

   public interface IDataLocation { }

   public interface IUniqueAddressRef { }

   public interface IIecTypeForAddr { }

   public enum TypeClass { T_BOOL, T_BIT, T_BYTE, T_WORD, T_DWORD, T_LWORD, T_SINT, T_INT, T_DINT, T_LINT, T_USINT, T_UINT, T_UDINT, T_ULINT, T_REAL, T_LREAL, T_STRING, T_WSTRING, T_TIME, T_DATE, T_DATETIME, T_DT, T_TOD, T_ENUM, T_UNKNOWN = 29, SINT = T_SINT, INT = T_INT, DINT = T_DINT, LINT = T_LINT, TIME = T_TIME, LTIME = 35, TOD = T_TOD, DT = T_DT, t_real = 38, t_lreal, t_ptr, t_funcptr, t_null, T_BIT8, T_BIT16, T_BIT32, T_BIT64, T_POINTER, T_REFERENCE, T_SUBRANGE, T_ARRAY, T_STRUCT, T_VOID, Userdef,
      // The names the GVL object (413) reads.
      CharTyp, BooleanTyp = T_BOOL, ByteTyp = T_BYTE, WordTyp = T_WORD, DwordTyp = T_DWORD, LwordTyp = T_LWORD, SintTyp = T_SINT, IntTyp = T_INT,
      DintTyp = T_DINT, LintTyp = T_LINT, UsintTyp = T_USINT, UintTyp = T_UINT, UdintTyp = T_UDINT, UlintTyp = T_ULINT, RealTyp = T_REAL,
      LrealTyp = T_LREAL, String = T_STRING, Strings = T_STRING, WString = T_WSTRING, TimeTyp = T_TIME, LtimeTyp = LTIME, DateTyp = T_DATE,
      DateTimeTyp = T_DATETIME, Pointer = T_POINTER, Reference = T_REFERENCE, Subrange = T_SUBRANGE, Array = T_ARRAY, clsARRAY = T_ARRAY,
      UserDefined = Userdef,
      // Read by the trace object (654).
      Bool = T_BOOL, ItfTime = CharTyp + 1, Invalid = -1,
      // The names of the IEC exchange plug-in (507): the elementary types and the generic ones.
      ANY = 200, ANY_BIT, ANY_DATE, ANY_INT, ANY_NUM, ANY_REAL, ANY_STRING, LDATE, LDT, LTOD,
      BOOL = T_BOOL, BIT = T_BIT, BYTE = T_BYTE, WORD = T_WORD, DWORD = T_DWORD, LWORD = T_LWORD, USINT = T_USINT, UINT = T_UINT,
      UDINT = T_UDINT, ULINT = T_ULINT, REAL = T_REAL, LREAL = T_LREAL, STRING = T_STRING, WSTRING = T_WSTRING, DATE = T_DATE,
      POINTER = T_POINTER, REFERENCE = T_REFERENCE, SUBRANGE = T_SUBRANGE, ARRAY = T_ARRAY, DERIVED = Userdef }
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

   public class OnlineCancelEventArgs : OnlineEventArgs { }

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

   public enum VarRefState { Good, Ready, Bad, Suspend }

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
