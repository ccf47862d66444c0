// Stand-in for the IDE platform's contracts that the online manager (part 481) implements and calls and that no part
// declares (the host, its language model and its compiler are not rebuilt): the online manager's interface versions,
// its event arguments and credentials, the download mismatch records, and the language-model contracts of monitoring,
// download and breakpoints. Called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
   [ReleasedInterface]
   public interface IOnlineManager4 : IOnlineManager3
   {
   }

   [ReleasedInterface]
   public partial interface IOnlineManager5 : IOnlineManager4
   {
   }

   [ReleasedInterface]
   public interface IOnlineManager7 : IOnlineManager6
   {
   }

   [ReleasedInterface]
   public interface IOnlineManager8 : IOnlineManager7
   {
   }

   [ReleasedInterface]
   public interface IOnlineManager10 : IOnlineManager9
   {
   }

   [ReleasedInterface]
   public interface IOnlineManager11 : IOnlineManager10
   {
   }

   [ReleasedInterface]
   public interface IOnlineManager12 : IOnlineManager11
   {
   }

   [ReleasedInterface]
   public partial interface IOnlineManager13 : IOnlineManager12
   {
   }

   [ReleasedInterface]
   public interface IOnlineManager14 : IOnlineManager13
   {
   }

   [ReleasedInterface]
   public interface IOnlineManager15 : IOnlineManager14, IOnlineManager5, IOnlineManager2
   {
      /// <summary>Before any of its online devices logs in (the Essential plug-in, 618, listens).</summary>
      event BeforeDeviceLoginEventHandler BeforeDeviceLogin;
   }

   /// <summary>An online device that the online manager created or disposes, with its device object.</summary>
   public class OnlineDeviceEventArgs : EventArgs
   {
      public OnlineDeviceEventArgs(IOnlineDevice onlineDevice, Guid deviceObjectGuid)
      {
         OnlineDevice = onlineDevice;
         DeviceObjectGuid = deviceObjectGuid;
      }

      public IOnlineDevice OnlineDevice { get; }

      /// <summary>The device object of the online device; empty where it was created for an address only.</summary>
      public Guid DeviceObjectGuid { get; }
   }

   /// <summary>Asked for the credentials of a device login where no login dialog is shown.</summary>
   public delegate void ProvideCredentialsHandler(object sender, IProvideCredentialsArgs args);

   /// <summary>The credentials a login hands to the device.</summary>
   public abstract class Credentials
   {
   }

   /// <summary>A user name and password.</summary>
   public class UserPasswordCredentials : Credentials
   {
      public string Username { get; set; }

      public string Password { get; set; }
   }

   /// <summary>A user name and a new password with the old one, for a password change.</summary>
   public class UserPasswordCredentialsWithOldPw : UserPasswordCredentials
   {
      public string OldPassword { get; set; }
   }

   /// <summary>A library whose signature on the device differs from the one downloaded.</summary>
   public class SignatureMismatch
   {
      public SignatureMismatch(string stName, uint nLibIndex, uint nLibVersion)
      {
         Name = stName;
         LibIndex = nLibIndex;
         LibVersion = nLibVersion;
      }

      public string Name { get; }

      public uint LibIndex { get; }

      public uint LibVersion { get; }
   }

   /// <summary>A library whose version on the device is outside the range the download needs.</summary>
   public class VersionMismatch
   {
      public VersionMismatch(string stName, uint nMaxVersion, uint nMinVersion)
      {
         Name = stName;
         MaxVersion = nMaxVersion;
         MinVersion = nMinVersion;
      }

      public string Name { get; }

      public uint MaxVersion { get; }

      public uint MinVersion { get; }
   }

   /// <summary>The prepared values that are no value: releasing a forced variable, and releasing it with its old value.</summary>
   public static class PreparedValues
   {
      public static readonly object Unforce = new object();

      public static readonly object UnforceAndRestore = new object();
   }
}

namespace PELTELOR.ElreVia.Core.Online.Exceptions
{
   /// <summary>A download that the device or the download check refused.</summary>
   public class InvalidDownloadException : OnlineManagerException
   {
      public InvalidDownloadException(string stMessage, Exception innerException) : base(stMessage)
      {
         Inner = innerException;
      }

      public Exception Inner { get; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface IVarRef3 : IVarRef
   {
      /// <summary>The expression of the instance the variable is reached through; null for a global variable.</summary>
      IExpression InstancePathExpression { get; }
   }

   /// <summary>A variable reference of the flow control: the value at a code position and whether the position was reached.</summary>
   [ReleasedInterface]
   public interface IFlowVarRef : IVarRef
   {
      bool Reached { get; set; }

      bool ReadAccess { get; }

      IBreakpoint Breakpoint { get; }

      /// <summary>All code positions the value is shown at.</summary>
      IBreakpoint[] BreakpointsValue { get; }

      ICompiledPOU CompiledPOU { get; }

      string InstancePath { get; }
   }

   public enum VarRefFlag
   {
      NotWatchable,
      NonWritableAccess,
      DebugConditionalReset,
      NoAddress,
      Property,
      PropertyByCall,
      // Further flags the online manager reads.
      None,
      // Read by the recipe manager object (634).
      WatchInaccessible,
      MemberOfEnum,
      Init,
      NoAddressUpdate,
      StackAdrInfoUsed,
      PropertyToMonitor,
      // Read by the IEC text editor (506).
      Static, CallbackPointer, Triggered, DoesNotFit, AssignmentLeftSide, Hidden, PropertyWrite,
      // The names the safety NWL editor (640) reads.
      FlowOut = 7500,
      InError = 7501,
      VarRefUndefined = 7502,
      IsSyntaxError = 7503,
      FlowControlVar = 7504,
      FlowControlConstant = 7505,
      IsExpression = 7506,
      IsType = 7507,
      IsFunctionCall = 7508,
      IsConst = 7509,
      IsCoil = 7510,
      // Other versions' names of a reference to a constant, read by 640 and by the ladder editor's monitoring (587).
      Const = IsConst,
      IsConstant = IsConst,
      Constant = IsConst,
      // A reference to a pointer, which the ladder editor's monitoring (587) does not monitor.
      Pointer = 9901
   }

   /// <summary>A piece of generated code and the place it is downloaded to.</summary>
   [ReleasedInterface]
   public interface ICodePiece
   {
      IDataLocation Destination { get; }

      byte[] Code { get; }
   }

   /// <summary>An address in an area of the device; a bit offset of 255 marks an address that is not bit-addressed.</summary>
   [ReleasedInterface]
   public interface IAbsoluteAddressInfo : IAddressInfo
   {
      int Area { get; }

      int Offset { get; }

      byte BitOffset { get; }
   }

   /// <summary>A bit of the value at the base address.</summary>
   [ReleasedInterface]
   public interface IBitAddressInfo : IAddressInfo
   {
      IAddressInfo Base { get; }

      int BitOffset { get; }
   }

   /// <summary>Calculates the address of a direct address (such as %MW4) of an application.</summary>
   [ReleasedInterface]
   public interface IAddressCalculator
   {
      IAddressInfo CalculateAddress(out Messages.IMessage message, out bool bCanBeIgnored, out bool bHasError, ISourcePosition position, ICompileContext context, IDirectAddress directAddress, IScope scope);
   }

   /// <summary>A direct address of the IEC language (such as %MW4).</summary>
   [ReleasedInterface]
   public interface IDirectAddress : IDirectVariable
   {
   }



   [ReleasedInterface]
   public interface IAddressInfoFactory
   {
   }

   /// <summary>The language model manager's members of download, monitoring and upload that the online manager calls.</summary>
   public partial interface ILanguageModelManager30 : ILanguageModelManager25
   {
      IVarRef GetVarReference(Guid guidApplication, string stExpression);

      /// <summary>The variable reference of a fully qualified expression (the application named in it).</summary>
      IVarRef GetVarReference(string stQualifiedExpression);

      /// <summary>As GetVarReference; with bAllowStackVariables also variables on the stack of a call.</summary>
      IVarRef GetVarReference(Guid guidApplication, string stExpression, bool bAllowStackVariables);

      IExpressionTypifier CreateTypifier(Guid guidApplication, IScope scope, bool b1, bool b2);

      void UpdateDownloadContext(Guid guidApplication);

      IVariable GetVariable(string stQualifiedName, bool bIncludeHidden);

      void GetDownloadIds(Guid guidApplication, out Guid codeId, out Guid dataId);

      IDownloadInfo GetOnlineBootProjectInfo(Guid guidApplication);

      void UpdateDownloadContext(Guid guidApplication, bool bKeep);

      void UpdateDownloadContextSynchWriteContext(Guid guidApplication);

      void UpdateDownloadContextSynchWriteContext(Guid guidApplication, bool bKeep);

      void CreateBootDuplicate(Guid guidApplication);

      bool GenerateCodeForSystemApp(Guid guidApplication, string stLibraryId);

      object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder);

      /// <summary>The content of an application as the device's upload gives it.</summary>
      Online.IApplicationContent BuildApplicationContentFromUpload(byte[] data, bool bPritatroByteOrder, bool bByteSupport);
   }

   [ReleasedInterface]
   public interface ILanguageModelBuilder4 : ILanguageModelBuilder3
   {
      IExpression ParseExpression(IExprementPosition position, string stExpression, bool bAllowStatements);

      IExpression ParseExpression(string stExpression, bool bAllowStatements);

      IStatement CreateExpressionStatement(IExpression expression);
   }

   /// <summary>The types of the language model.</summary>
   [ReleasedInterface]
   public interface ILMTypeService
   {
      /// <summary>The type of the type class.</summary>
      ICompiledType GetType(TypeClass typeClass);
   }

   /// <summary>A function or variable of another application or of the runtime that the download references.</summary>
   [ReleasedInterface]
   public interface IExternalReference
   {
      string Name { get; }

      IDataLocation PointerLocation { get; }
   }

   /// <summary>
   /// The host compiler's byte-code command creator for the runtime's interpreter (breakpoint conditions, monitoring
   /// of expressions): it collects the byte code its program creator generates. The compiler is not rebuilt, so no
   /// code is generated into it.
   /// </summary>
   public class ByteCmdCreator
   {
      public ByteCmdCreator(int nWordSize, int nPointerSizeBytes, Version runtimeVersion, ByteOrder byteOrder, bool bNewVFTable)
      {
         WordSize = nWordSize;
         PointerSizeBytes = nPointerSizeBytes;
         RuntimeVersion = runtimeVersion;
         ByteOrder = byteOrder;
         NewVFTable = bNewVFTable;
      }

      public int WordSize { get; }

      public int PointerSizeBytes { get; }

      public Version RuntimeVersion { get; }

      public ByteOrder ByteOrder { get; }

      public bool NewVFTable { get; }

      public List<byte> ByteCode { get; } = new List<byte>();
   }

   /// <summary>
   /// The host compiler's generator of the interpreter programs that read, write or force an address. The compiler
   /// is not rebuilt: each program reports that it cannot be generated here (false, with the reason).
   /// </summary>
   public class ByteProgramCreator
   {
      internal const string NoCompiler = "The interpreter code cannot be generated: the compiler of the runtime's interpreter is not available.";

      public ByteProgramCreator(ByteCmdCreator creator)
      {
         Creator = creator;
      }

      public ByteCmdCreator Creator { get; }

      public bool CompileRead(IAddressInfo ai, out string stErrorMsg)
      {
         stErrorMsg = NoCompiler;
         return false;
      }

      public bool CompileWrite(IAddressInfo ai, out string stErrorMsg)
      {
         stErrorMsg = NoCompiler;
         return false;
      }

      public bool CompileForce(IAddressInfo ai, out string stErrorMsg)
      {
         stErrorMsg = NoCompiler;
         return false;
      }
   }

   /// <summary>
   /// The host compiler's generator of the interpreter code of a statement (breakpoint conditions and the code a
   /// breakpoint executes). Its results are true where generating failed; the compiler is not rebuilt, so it always
   /// fails with the reason.
   /// </summary>
   public class InterpreterCodeGenerator
   {
      public InterpreterCodeGenerator(Guid guidApplication, ByteProgramCreator programCreator, ByteCmdCreator cmdCreator, IScope scope, IExpressionTypifier6 typifier, IStatement statement)
      {
         ApplicationGuid = guidApplication;
         Statement = statement;
      }

      public Guid ApplicationGuid { get; }

      public IStatement Statement { get; }

      public bool CreateCode(out string stErrorMsg)
      {
         stErrorMsg = ByteProgramCreator.NoCompiler;
         return true;
      }

      public bool CreateReadCode(out string stErrorMsg)
      {
         stErrorMsg = ByteProgramCreator.NoCompiler;
         return true;
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface IArea2 : IArea
   {
      uint Checksum { get; }
   }

   [ReleasedInterface]
   public interface IArea3 : IArea2
   {
   }

   [ReleasedInterface]
   public interface IArea4 : IArea3
   {
      /// <summary>The size the area may grow to.</summary>
      int MaximalAreaSize { get; }
   }

   /// <summary>An area of persistent data, checked by its checksum.</summary>
   [ReleasedInterface]
   public interface IPersistentArea : IArea
   {
      uint Checksum { get; }
   }

   [ReleasedInterface]
   public interface IDownloadInfo3 : IDownloadInfo2
   {
      IExternalReference[] SystemApplicationReferences { get; }

      IDataLocation FunctionReferenceResolutionLocation { get; }
   }

   [ReleasedInterface]
   public interface IDownloadInfo4 : IDownloadInfo3
   {
      IDataLocation SegmentInfoLocation { get; }
   }

   [ReleasedInterface]
   public interface IDownloadInfo5 : IDownloadInfo4
   {
      IDataLocation OnlineChange1Concurrent { get; }

      IDataLocation OnlineChange2Repeatable { get; }
   }

   [ReleasedInterface]
   public interface IDownloadInfo6 : IDownloadInfo5
   {
      IDataLocation ApplicationInfoLocation { get; }
   }

   [ReleasedInterface]
   public interface IDownloadInfo7 : IDownloadInfo6
   {
      IDataLocation OnlineChangeConcurrentBefore { get; }

      IDataLocation OnlineChangeConcurrentAfter { get; }

      IDataLocation CodeLocationInfo { get; }
   }

   [ReleasedInterface]
   public interface IDownloadInfo8 : IDownloadInfo7
   {
      IDataLocation PersistentInitOnlyNewVariablesLocation { get; }
   }
}

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
   [ReleasedInterface]
   public interface _ICompileContext : ICompileContext
   {
      /// <summary>Whether the context was compiled from the objects as they are now (read by the static analysis, 649).</summary>
      bool IsUpToDate();

      /// <summary>The positions in the code (of the code id) where the variable of the signature is referenced.</summary>
      IEnumerable<ICodePosition> GetReferencePositionsOfPOUEx(int nCodeId, int nSignatureId, int nVariableId);
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   /// <summary>
   /// The host's protocol constants of the runtime services that the online manager sends: service groups, commands,
   /// tag ids and the runtime versions that features start with. No part gives their numbers; these are this
   /// stand-in's own (the runtime that would answer them is not rebuilt).
   /// </summary>
   public static class Constants
   {
      public static readonly Version RTS_VERSION_0000 = new Version(0, 0, 0, 0);
      public static readonly Version RTS_VERSION_3540 = new Version(3, 5, 4, 0);
      public static readonly Version RTS_VERSION_3550 = new Version(3, 5, 5, 0);
      public static readonly Version RTS_VERSION_3560 = new Version(3, 5, 6, 0);
      public static readonly Version RTS_VERSION_3570 = new Version(3, 5, 7, 0);
      public static readonly Version RTS_VERSION_35120 = new Version(3, 5, 12, 0);
      public static readonly Version RTS_VERSION_35160 = new Version(3, 5, 16, 0);
      public static readonly Version RTS_VERSION_351620 = new Version(3, 5, 16, 20);
      public static readonly Version RTS_VERSION_352000 = new Version(3, 5, 20, 0);

      /// <summary>The largest id of a monitored expression: the upper two bits of the 16-bit id carry the size class.</summary>
      public const ushort ExpressionVarIdMax = 0x3FFF;

      /// <summary>The key lengths (bits) of device certificates where the device's settings name none.</summary>
      public static readonly uint[] CERT_KEYLENGTHS_DEFAULT = { 2048, 3072, 4096 };

      /// <summary>The name a device is known by in a file notification where no application is named.</summary>
      public const string RTS_STR_PROJECTLESS_DEVICE = "<projectless>";

      // Force results of a written variable, and the force-list entries that release a forced variable.
      public const short LafOk = 0;
      public const short LafForceFailed = 1;
      public const ushort LafUnforce = 0xFFFE;
      public const ushort LafUnforceAndRestoreOnline = 0xFFFD;

      // Service groups.
      public const ushort RTS_ID_BOARDINFO = 1;
      public const ushort RTS_ID_PROGRAM_LOADER = 2;
      public const ushort RTS_ID_BOOTPROJECT = 2;
      public const ushort RTS_ID_FILE = 8;
      public const ushort RTS_MULTI_MON_CMD_READVALUE = 0x1B;

      // Commands.
      public const int RTS_CMD_BOARDINFO_WINK = 0x10;
      public const int RTS_CMD_BOARDINFO_GET_DEBUG_FLAG = 0x11;
      public const int RTS_CMD_BOARDINFO_DEBUG_ENABLE = 0x12;
      public const int RTS_CMD_GET_ALL_PROGRAM_INFOS = 0x18;
      public const int RTS_CMD_GET_ALL_PROGRAM_INFOS2 = 0x19;
      public const int RTS_CMD_CREATE_BOOTPROJECT = 0x1A;
      public const int RTS_CMD_REGISTER_BOOTPROJECT = 0x1B;
      public const int RTS_CMD_READ_VALUE = 0x01;
      public const int RTS_ID_TRIGGER_FILE_NOTIFICATION = 0x20;

      // Tags.
      public const int RTS_ID_RESULT = 0x01;
      public const int RTS_ID_STARTINDEX = 0x02;
      public const int RTS_CMD_FLAGS_OPTION = 0x03;
      public const int RTS_ID_STRING_DATA = 0x81;
      public const int RTS_ID_BOOTPROJECT_NAME = 0x10;
      public const int RTS_ID_PROGRAM_INFO = 0x82;
      public const int RTS_ID_PROGRAM_COUNT = 0x11;
      public const int RTS_ID_PROGRAM_INFO_STATE = 0x12;
      public const int RTS_ID_APP_STATE = 0x83;
      public const int RTS_ID_APP_CONTAINER_NAME = 0x13;
      public const int RTS_ID_APP_CONTAINER_VERSION = 0x14;
      public const int RTS_ID_APP_CONTAINER_DATE = 0x15;
      public const int RTS_ID_APP_CONTAINER_AUTHOR = 0x16;
      public const int RTS_ID_APP_CONTAINER_INFO = 0x17;
      public const int RTS_ID_APP_CONTAINER_PROFILE = 0x18;
      public const int RTS_ID_APP_CONTAINER_COMPILERVERSION = 0x19;
      public const int RTS_ID_BOARDINFO_WINK = 0x1A;
      public const int RTS_ID_BOARDINFO_DEBUG_ENABLE = 0x1B;
      public const int RTS_ID_TRIGGER_FILE_NOTIFICATION_CMD_CODE = 0x1C;
      public const int RTS_ID_TRIGGER_FILE_NOTIFICATION_PROJECT_NAME = 0x1D;
      public const int RTS_ID_UNKNOWN_CMD_GRP = 0xFF7F;
      public const int RTS_ID_MON_MULTI_CMDLIST = 0x84;

      public static class ServiceGroups
      {
         public const ushort MONITORING = 0x03;
         public const ushort MONITORING_2 = 0x1B;
      }

      public static class GeneralReplyErrorTags
      {
         public const int ERROR_INFO = 0xFF7F;
      }
   }
}

namespace PELTELOR.ElreVia.Core.Breakpoints
{
   /// <summary>The call stack entry that the user selected for a halted application.</summary>
   [ReleasedInterface]
   public interface ICallStackEntryInformation : Online.IDataLocationInformation
   {
      /// <summary>The index of the entry in the application's call stack; null where none is selected.</summary>
      int? CallStackEntryIndex { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   /// <summary>
   /// The host's code access security: members that hand out secrets (such as the password a device was logged in
   /// with) may only be called by plug-ins whose signing key carries the member's key flag. The plug-ins loaded here
   /// are not signed with such keys, so no caller holds a key flag: the assertion always refuses and the check is
   /// always false.
   /// </summary>
   public static class CodeAccessSecurity
   {
      public static void AssertCallerHasKeyFlag(string stKeyFlag)
      {
         throw new System.Security.SecurityException("The calling plug-in does not hold the key flag '" + stKeyFlag + "'.");
      }

      /// <summary>Whether the plug-in of the type holds the key flag.</summary>
      public static bool CheckKeyFlagForType(Guid typeGuid, string stKeyFlag) => false;
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The properties of a target's code generator that the online manager asks for.</summary>
   public enum CodegeneratorProperties
   {
      StackGrowsDownward,
      CopyOnCall,
      CG_PROP_STOP_TRY_BLOCKS_AND_CATCH_BLOCKS,
      // Asked by the recipe manager object (634).
      Target64BitSupport,
      // Asked of the code generators (268, 264).
      StackAlignment = 5200,
      // The names the x86-64 code generators (264) read: names of other versions pointed at the same member, the rest their own.
      cgVectors = 7900, cgItfMethodDirect = 7901, cgAssemblerBoundaryAlignment = 7902,
      // The names the x86-64 generator V351410 (264) reads: names of other versions pointed at the same member, the rest their own.
      PositiveEnums = 7903,
      // The names the x86-64 generator V351400 (264) reads: names of other versions pointed at the same member, the rest their own.
      CGP_GENERATE_ADDRESS = 7904, CGP_HAS_FPU = 7905,
      // The names the x86-64 generator V351320 (264) reads: names of other versions pointed at the same member, the rest their own.
      ChangeVarInputSizeAvailable = 7906
   }

   [ReleasedInterface]
   public interface ICodegenerator3 : ICodegenerator
   {
      bool GetProperty(CodegeneratorProperties property);

      /// <summary>The distance of the stack frame from the frame pointer.</summary>
      int StackDisplacement { get; }

      // The members the x86-64 compiler-version proxy (264) forwards.
      int RegisterSize { get; }
   }

   /// <summary>The encoding of the single-byte strings of an application.</summary>
   public enum StringEncoding
   {
      Ascii,
      Latin1,
      Utf8
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   /// <summary>A monitored value could not be read or converted.</summary>
   public class NoMonitoringValueException : OnlineManagerException
   {
      public NoMonitoringValueException(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>A variable reference that cannot be monitored.</summary>
   public class InvalidVarRefException : OnlineManagerException
   {
      public InvalidVarRefException(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>The password of the device user has expired.</summary>
   public class PasswordExpiredException : AuthenticationFailedException
   {
      public PasswordExpiredException(string stMessage) : base(stMessage)
      {
      }
   }

   public class DeviceOutOfMemoryException : OnlineManagerException
   {
      public DeviceOutOfMemoryException(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>The device's licence does not allow the operation.</summary>
   public class LicenseExceededException : OnlineManagerException
   {
      public LicenseExceededException(string stMessage) : base(stMessage)
      {
      }
   }

   public class GenerateCodeFailedException : OnlineManagerException
   {
      public GenerateCodeFailedException(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>A tag of a service that is read as the other kind (data as complex, or the reverse).</summary>
   public class TagTypeException : OnlineManagerException
   {
      public TagTypeException(string stMessage, int nTagId) : base(stMessage)
      {
         TagId = nTagId;
      }

      public int TagId { get; }
   }

   /// <summary>A tag of a service that does not end on the alignment its format needs.</summary>
   public class AlignmentException : OnlineManagerException
   {
      public AlignmentException(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>The download references functions or libraries the device does not resolve.</summary>
   public class UnresolvedReferencesException : OnlineManagerException
   {
      public UnresolvedReferencesException(string stMessage, string[] unresolvedReferences) : base(stMessage)
      {
         UnresolvedReferences = unresolvedReferences;
      }

      public string[] UnresolvedReferences { get; }
   }

   public class UnresolvedReferencesException2 : UnresolvedReferencesException
   {
      public UnresolvedReferencesException2(string stMessage, string[] unresolvedReferences, SignatureMismatch[] signatureMismatches, VersionMismatch[] versionMismatches)
         : base(stMessage, unresolvedReferences)
      {
         SignatureMismatches = signatureMismatches;
         VersionMismatches = versionMismatches;
      }

      public SignatureMismatch[] SignatureMismatches { get; }

      public VersionMismatch[] VersionMismatches { get; }
   }

   /// <summary>The download needs system applications the device does not have.</summary>
   public class UnresolvedSystemApplicationsException : OnlineManagerException
   {
      public UnresolvedSystemApplicationsException(string stMessage, string[] unresolvedApplications) : base(stMessage)
      {
         UnresolvedApplications = unresolvedApplications;
      }

      public string[] UnresolvedApplications { get; }
   }

   /// <summary>Another client is logged in to the application, in a mode that excludes this login.</summary>
   public class ApplicationConcurrentLoginWithDetailsException : OnlineManagerException
   {
      public ApplicationConcurrentLoginWithDetailsException(string stMessage, ApplicationLoginClientModes modes, string stUser, string stHost, string stApplication) : base(stMessage)
      {
         Modes = modes;
         User = stUser;
         Host = stHost;
         Application = stApplication;
      }

      public ApplicationLoginClientModes Modes { get; }

      public string User { get; }

      public string Host { get; }

      public string Application { get; }
   }

   /// <summary>A download or online change that handlers may cancel before it starts.</summary>
   public class OnlineCancelDownloadEventArgs : OnlineCancelEventArgs
   {
      public OnlineCancelDownloadEventArgs(Guid guidObject, KindOfDownloadCommand kindOf) : base(guidObject)
      {
         KindOf = kindOf;
      }

      public KindOfDownloadCommand KindOf { get; set; }
   }

   public class OnlineDownloadEventArgs4 : OnlineDownloadEventArgs3
   {
      public OnlineDownloadEventArgs4(Guid guidObject, KindOfDownloadCommand kindOf, Exception downloadException, BootProjectTransferMode transferMode, bool bFastOnlineChange)
         : base(guidObject, kindOf, downloadException, transferMode)
      {
         FastOnlineChange = bFastOnlineChange;
      }

      public bool FastOnlineChange { get; }
   }

   /// <summary>The application halted at a data breakpoint; a handler may give a message to show.</summary>
   public class BreakpointEventArgs : OnlineEventArgs
   {
      public BreakpointEventArgs(Guid guidObject, ushort usDataArea, int nDataOffset, ushort usStackArea) : base(guidObject)
      {
         DataArea = usDataArea;
         DataOffset = nDataOffset;
         StackArea = usStackArea;
      }

      public ushort DataArea { get; }

      public int DataOffset { get; }

      public ushort StackArea { get; }

      public string Message { get; set; }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   /// <summary>A plug-in was found, but none of a version its profile allows.</summary>
   public class MissingVersionConstraintException : Exception
   {
      public MissingVersionConstraintException(string stMessage) : base(stMessage)
      {
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A position in the code where a variable is accessed, and how.</summary>
   [ReleasedInterface]
   public interface ICodePosition
   {
      AccessFlag Access { get; }

      // Where the access stands in the editor's text (read by the static analysis, 649).
      long EditorPosition { get; }

      short PositionOffset { get; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface IVarRef2 : IVarRef
   {
      int SignatureId { get; }
   }

   [ReleasedInterface]
   public interface IVarRef4 : IVarRef3
   {
      /// <summary>The expression as it is shown to the user.</summary>
      string DisplayExpression { get; set; }
   }

   [ReleasedInterface]
   public interface IAddressInfo4 : IAddressInfo
   {
      bool ContainsStackRelativeAddress { get; }
   }

   /// <summary>A component (such as a structure member) at an offset from the base address.</summary>
   [ReleasedInterface]
   public interface ICompoAddressInfo : IAddressInfo
   {
      IAddressInfo Base { get; }

      int Offset { get; }
   }

   /// <summary>An address whose value is monitored through another online variable reference.</summary>
   [ReleasedInterface]
   public interface IComplexAddressInfo : IAddressInfo
   {
      Online.IOnlineVarRef VarRefProxy { get; }
   }

   /// <summary>A variable on the stack of a POU: the area, offset and size of the code that the address is relative to.</summary>
   [ReleasedInterface]
   public interface IStackRelativeAddressInfo : IAddressInfo
   {
      int AreaCode { get; }

      int OffsetCode { get; }

      int SizeCode { get; }

      /// <summary>The offset of the variable on the stack.</summary>
      int Offset { get; }
   }

   [ReleasedInterface]
   public interface IStackRelativeAddressInfo2 : IStackRelativeAddressInfo
   {
      bool StackRelative { get; }
   }

   [ReleasedInterface]
   public interface IStackRelativeAddressInfo3 : IStackRelativeAddressInfo2
   {
      /// <summary>The frame pointer of the call the variable belongs to.</summary>
      ulong BasePointer { get; set; }
   }

   /// <summary>A property: the get and set accessors (area and offsets) and the instance it is called on.</summary>
   [ReleasedInterface]
   public interface IPropertyAddressInfo : IAddressInfo
   {
      int AreaProperty { get; }

      int OffsetGet { get; }

      int OffsetSet { get; }

      int AreaInstance { get; }

      int OffsetInstance { get; }
   }

   [ReleasedInterface]
   public interface IPropertyAddressInfoExtended : IPropertyAddressInfo
   {
      IAddressInfo InfoInstance { get; }

      bool InterfaceCall { get; }

      int VFTableOffsetGet { get; }

      int VFTableOffsetSet { get; }
   }

   [ReleasedInterface]
   public interface IPropertyAddressInfoAdditional : IPropertyAddressInfo
   {
      bool IsReferenceType { get; }
   }

   /// <summary>A signed constant (an argument of a monitored function call).</summary>
   [ReleasedInterface]
   public interface ISignedConstantAddressInfo : IAddressInfo
   {
      long Value { get; }
   }

   /// <summary>The value a pointer or reference at the base address points to.</summary>
   [ReleasedInterface]
   public interface IDeRefAccessInfo : IAddressInfo
   {
      IAddressInfo Base { get; }

      int Offset { get; }
   }

   [ReleasedInterface]
   public interface IDeRefAccessInfo2 : IDeRefAccessInfo
   {
   }

   /// <summary>An element of the array at the base address, by the addresses of its indexes.</summary>
   [ReleasedInterface]
   public interface IArrayAccessAddressInfo : IAddressInfo
   {
      IAddressInfo Base { get; }

      IAddressInfo[] Indexes { get; }
   }

   /// <summary>The bounds of one dimension of an array.</summary>
   [ReleasedInterface]
   public interface IArrayBounds
   {
      long LowerBound { get; }

      long UpperBound { get; }
   }

   [ReleasedInterface]
   public interface IArrayAccessAddressInfo2 : IArrayAccessAddressInfo
   {
      int BaseSize { get; }

      IArrayBounds[] Bounds { get; }
   }

   /// <summary>An operator applied to the values of the operand addresses.</summary>
   [ReleasedInterface]
   public interface IOperatorAddressInfo : IAddressInfo
   {
      Operator Operator { get; }

      IAddressInfo[] Operands { get; }
   }

   /// <summary>A call of a function whose result is monitored: where its code is and where its parameters go.</summary>
   [ReleasedInterface]
   public interface IFunctionAddressInfo : IAddressInfo
   {
      short FunctionPointerArea { get; }

      int FunctionPointerOffset { get; }

      short ImplementationStyle { get; }

      short InputParameterCount { get; }

      int[] InputParameterOffsets { get; }

      IAddressInfo[] InputParameterAddressInfos { get; }

      short ResultOffset { get; }

      int ResultSize { get; }

      ICompiledType ResultCompiledType { get; }

      short SignatureSize { get; }
   }

   [ReleasedInterface]
   public interface IExpression3 : IExpression2
   {
      IVariable GetVariable(IScope scope);

      ISignature GetSignature(IScope scope);
   }

   [ReleasedInterface]
   public interface IExpression4 : IExpression3
   {
      /// <summary>Whether the expression folds to a constant in the scope (read by the static analysis, 649).</summary>
      bool IsConstant(IScope scope, bool bStrict);
   }

   [ReleasedInterface]
   public partial interface IQualifiedNameExpression : IExpression
   {
      int SignatureId { get; }
   }

   public partial interface ILanguageModelBuilder5 : ILanguageModelBuilder4
   {
      ICompiledType CreateSimpleType(TypeClass typeClass);
   }

   [ReleasedInterface]
   public interface IScope3 : IScope
   {
      IVariable[] FindVariable(string stName);

      ISignature[] FindSignature(IExpression nameExpression);
   }

   /// <summary>The compile context's members that the online manager reads (on ICompileContext they are extension members).</summary>
   [ReleasedInterface]
   public interface ICompileContext10 : ICompileContext
   {
      Guid ApplicationGuid { get; }

      ITaskInfo[] AllTasks { get; }

      int PointerSize { get; }

      IScope CreateIScope(int nSignatureId);

      /// <summary>The signature of the (global) name.</summary>
      ISignature GetSignature(string stName);

      IBreakpoint GetBreakpointByCodePosition(ushort usArea, uint uiOffset, out ICompiledPOU compiledPOU);

      /// <summary>The instance paths of the signature, with the variables and signatures along each path.</summary>
      string[] InstancePaths(ISignature signature, out IVariable[] pathVariables, out ISignature[] signatures);
   }

   [ReleasedInterface]
   public interface ICompileContext11 : ICompileContext10
   {
      IDirectVariable FindDirectVariable(IAbsoluteAddressInfo addressInfo);
   }

   public partial interface ICompileContext20 : ICompileContext19
   {
      IScope CreateOnlineExpressionScope(int nSignatureId);
   }

   public static class OnlineManagerLanguageModelMembers
   {
      extension(ICompileContext context)
      {
         public Guid ApplicationGuid => ((ICompileContext10)context).ApplicationGuid;

         public ITaskInfo[] AllTasks => ((ICompileContext10)context).AllTasks;

         public IScope CreateIScope(int nSignatureId) => ((ICompileContext10)context).CreateIScope(nSignatureId);

         public ISignature GetSignature(string stName) => ((ICompileContext10)context).GetSignature(stName);

         public IBreakpoint GetBreakpointByCodePosition(ushort usArea, uint uiOffset, out ICompiledPOU compiledPOU) => ((ICompileContext10)context).GetBreakpointByCodePosition(usArea, uiOffset, out compiledPOU);

         public string[] InstancePaths(ISignature signature, out IVariable[] pathVariables, out ISignature[] signatures) => ((ICompileContext10)context).InstancePaths(signature, out pathVariables, out signatures);
      }

      extension(IScope scope)
      {
         public IVariable[] FindVariable(string stName) => ((IScope3)scope).FindVariable(stName);
      }

      extension(ICompiledType type)
      {
         /// <summary>The type a pointer or reference type points to.</summary>
         public ICompiledType DeRefType => ((ICompiledType3)type).DeRefType;
      }

      extension(ICodegenerator codegenerator)
      {
         public int StackDisplacement => ((ICodegenerator3)codegenerator).StackDisplacement;
      }

      extension(ILanguageModelManager manager)
      {
         public bool CanConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => ((ILanguageModelManager31)manager).CanConvertRaw(raw, type, guidApplication, byteOrder);

         public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => ((ILanguageModelManager14)manager).ConvertRaw(raw, type, guidApplication, byteOrder);

      }

      extension(ILMServiceProvider3 provider)
      {
         public ISingleByteStringEncodingService SingleByteStringEncodingService => ((ILMServiceProvider4)provider).SingleByteStringEncodingService;
      }
   }

   public partial interface ICompiledType3 : ICompiledType
   {
      ICompiledType DeRefType { get; }
   }

   [ReleasedInterface]
   public partial interface ILanguageModelManager31 : ILanguageModelManager30
   {
      bool CanConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder);
   }

   /// <summary>Converts strings to and from the bytes of the application's single-byte strings.</summary>
   [ReleasedInterface]
   public interface ISingleByteStringEncodingService
   {
      byte[] GetSingleByteStringBytes(string stValue, StringEncoding encoding);

      string ConvertBytesToSingleByteString(byte[] bytes, StringEncoding encoding);
   }

   [ReleasedInterface]
   public interface ILMServiceProvider4 : ILMServiceProvider3
   {
      ISingleByteStringEncodingService SingleByteStringEncodingService { get; }
   }

   public partial interface ILMPreCompileService
   {
      /// <summary>The pre-compiled POUs of the application (an ILMPouSet).</summary>
      ILMPreCompileSet GetPreCompileSet(Guid applicationGuid);
   }

   public partial interface ISignature
   {
      /// <summary>Where the frame pointer of the POU is kept.</summary>
      IDataLocation FPDataLocation { get; }

      /// <summary>The indexes of the tasks that call the POU.</summary>
      int[] TaskReferenceList { get; }

      ISignature GetSubSignature(string stName);
   }

   public partial interface IVariable
   {
      ICrossReference[] CrossReferences { get; }

      int Id { get; }
   }

   [ReleasedInterface]
   public interface ILMPreCompileService5 : ILMPreCompileService
   {
      ILMTypeService CreateTypeService();
   }

   [ReleasedInterface]
   public interface IExternalReference2 : IExternalReference
   {
      /// <summary>The checksum of the referenced function's signature.</summary>
      uint CRC { get; }

      ISignature Signature { get; }
   }

   [ReleasedInterface]
   public interface IMemorySettings3
   {
      /// <summary>Whether bits of a word are addressed as words (no byte addressing).</summary>
      bool BitWordAddressing { get; }
   }

   [ReleasedInterface]
   public interface ICodegenerator10 : ICodegenerator3
   {
      /// <summary>The register that holds the floating-point state at a breakpoint; negative where there is none.</summary>
      int FloatingGPRegister { get; }
   }

   [ReleasedInterface]
   public interface IBreakpoint2 : IBreakpoint
   {
      /// <summary>Where the general-purpose register is saved at the breakpoint; negative where it is not.</summary>
      int AreaGPRegister { get; set; }

      int OffsetGPRegister { get; set; }
   }

   [ReleasedInterface]
   public interface IBreakpoint4 : IBreakpoint2
   {
      /// <summary>The try block the breakpoint lies in; negative where it lies in none.</summary>
      int TryCatchId { get; }
   }

   [ReleasedInterface]
   public interface IBreakpointList2 : IBreakpointList
   {
      IBreakpoint First { get; }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   [ReleasedInterface]
   public interface ICompileUtilities3 : ICompileUtilities
   {
      /// <summary>The signature whose stack the variable lies on, and the expression of the call.</summary>
      ISignature GetCalledSignatureForStackVariable(IVarRef3 varRef, out IExpression callingExpression);
   }

   [ReleasedInterface]
   public interface ICompileUtilities4 : ICompileUtilities3
   {
      /// <summary>What the data location of a call stack entry belongs to.</summary>
      Core.Online.IDataLocationInformation GetInformationForDataLocation(Guid guidApplication, IDataLocation locationPOU, IDataLocation locationInstance, Core.Online.ICallStackEntry previousEntry, bool bNoBPLocation);
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   public static class OnlineManagerServiceWriterMembers
   {
      extension(IComplexNodeWriter node)
      {
         /// <summary>A data tag whose id is given as a uint (the online manager's tag enums are uints).</summary>
         public IDataNodeWriter AddDataTag(uint nTagId, ContentAlignment align) => node.AddDataTag((int)nTagId, align);

         /// <summary>A data tag whose content starts on a four-byte boundary.</summary>
         public IDataNodeWriter AddDataTag(int nTagId) => node.AddDataTag(nTagId, ContentAlignment.Align40);

         public IComplexNodeWriter AddComplexTag(uint nTagId) => node.AddComplexTag((int)nTagId);
      }

      extension(IGatewayParams parameters)
      {
         /// <summary>A copy of the parameter values.</summary>
         public IGatewayParams Clone()
         {
            var copy = new GatewayParams();
            foreach (long lId in parameters.Ids)
               copy[lId] = parameters[lId];
            return copy;
         }
      }
   }
}
