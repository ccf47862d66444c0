/******************************************************************************
 * IecVarAccessBrowser.cs
 * Allows browsing a PLC for variable information
 *****************************************************************************/

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.IECVarAccessCommon;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse {
	using PInvoke = PELTELOR.ElreVia.IECVarAccessCommon.PInvoke;
	#region Browsing info submission interface and supporting classes

	/// <summary>
	/// Immutable record of one variable reported by a browse: its name, type, class flags, type
	/// name, size and access right. It is built from native symbol data, or cloned with one part
	/// replaced.
	/// </summary>
	[DebuggerDisplay("IecVarAccessBrowsingSymbolInfo {_name} ({_typeName})")]
	public class IecVarAccessBrowsingSymbolInfo {
		/// <summary>
		/// The packed typeId carries two values. Its low 16 bits become the browsing type, and its
		/// high 16 bits, kept in place rather than shifted down, become the class flags. For
		/// example, 0x00030007 gives type 7 and flags 0x00030000.
		/// </summary>
		public IecVarAccessBrowsingSymbolInfo(string name, uint typeId, string typeName, uint size, char access) {
			_name = name;
			_type = unchecked((IecVarAccessBrowsingTypes)(((ushort)(typeId & 0xFFFF))));
			_flags = unchecked((IecVarAccessTypeClassFlags)(typeId & 0xFFFF0000u));
			_typeName = typeName;
			_size = size;
			_accessType = MapAccessType(access);
		}
		/// <summary>
		/// Copies through the constructor. Type and flags are ORed back into one id, which loses
		/// nothing because they occupy separate halves, and the access is turned back into its
		/// character.
		/// </summary>
		internal IecVarAccessBrowsingSymbolInfo CloneWithReplacedAccess(IecVarAccessAccessType access) {
			return new IecVarAccessBrowsingSymbolInfo(_name, ((uint)_type) | ((uint)_flags), _typeName, _size, ReverseMapAccessType(access));
		}
		/// <summary>
		/// Keeps the name, flags, size and access. Only the low 16 bits of the new type survive the
		/// constructor's mask.
		/// </summary>
		internal IecVarAccessBrowsingSymbolInfo CloneWithReplacedTypeAndTypeName(IecVarAccessBrowsingTypes type, string typeName) {
			return new IecVarAccessBrowsingSymbolInfo(_name, ((uint)type) | ((uint)_flags), typeName, _size, ReverseMapAccessType(_accessType));
		}
		/// <summary>
		/// Inverse of MapAccessType, needed because the constructor accepts only the character
		/// form. Any enum value outside the four listed falls to 'n', which is None.
		/// </summary>
		private static char ReverseMapAccessType(IecVarAccessAccessType access) {
			switch (access) {
			default:
			case IecVarAccessAccessType.None:
				return 'n';
			case IecVarAccessAccessType.Read:
				return 'r';
			case IecVarAccessAccessType.ReadWrite:
				return 'b';
			case IecVarAccessAccessType.Write:
				return 'w';
			}
		}
		/// <summary>
		/// The default label shares the None branch, so 'n' and any character other than 'r', 'b'
		/// or 'w' yield None.
		/// </summary>
		private static IecVarAccessAccessType MapAccessType(char access) {
			switch (access) {
			default:
			case 'n':
				return IecVarAccessAccessType.None;
			case 'r':
				return IecVarAccessAccessType.Read;
			case 'b':
				return IecVarAccessAccessType.ReadWrite;
			case 'w':
				return IecVarAccessAccessType.Write;
			}
		}

		internal string Name {
			get { return _name; }
		}
		internal IecVarAccessBrowsingTypes Type {
			get { return _type; }
		}
		internal string TypeName {
			get { return _typeName; }
		}
		internal IecVarAccessAccessType Access {
			get { return _accessType; }
		}
		internal UInt32 Size {
			get { return _size; }
		}
		internal IecVarAccessTypeClassFlags TypeFlags {
			get { return _flags; }
		}

		private readonly String _name;
		private readonly IecVarAccessBrowsingTypes _type;
		private readonly IecVarAccessTypeClassFlags _flags;
		private readonly String _typeName;
		private readonly UInt32 _size;
		private readonly IecVarAccessAccessType _accessType;
	}
	#endregion Browsing info submission interface and supporting classes


	#region browsing exception
	/// <summary>
	/// Thrown when a native browsing call reports an error. It keeps the error code and the name of
	/// the operation that failed.
	/// </summary>
	internal class IecVarAccessBrowsingException : ApplicationException {
		/// <summary>
		/// Localized text for the codes that have one. It is filled once in the static constructor
		/// and only read afterwards.
		/// </summary>
		private static Dictionary<ErrorCodes, String> s_commonErrorMessages;
		static IecVarAccessBrowsingException() {
			s_commonErrorMessages = new Dictionary<ErrorCodes, string>();
			s_commonErrorMessages[ErrorCodes.PARAMETER] = Strings.ErrorCodes_Parameter;
			s_commonErrorMessages[ErrorCodes.PLCNOTCONNECTED] = Strings.ErrorCodes_PLC_Not_Connected;
			s_commonErrorMessages[ErrorCodes.LOGINFAILED] = Strings.ErrorCodes_PLC_Login_Failed;
			s_commonErrorMessages[ErrorCodes.LOADSYMBOLSFAILED] = Strings.ErrorCodes_Loading_Symbols_Failed;
			s_commonErrorMessages[ErrorCodes.COMMUNICATIONFATAL] = Strings.ErrorCodes_Comm_Fatal;
			s_commonErrorMessages[ErrorCodes.NOCONFIGURATION] = Strings.ErrorCodes_No_Configuration;
			s_commonErrorMessages[ErrorCodes.TARGETIDMISMATCH] = Strings.ErrorCodes_Targetid_Mismatch;
			s_commonErrorMessages[ErrorCodes.NOPROJECT] = Strings.ErrorCodes_No_Project;
			s_commonErrorMessages[ErrorCodes.ACCESSDENIED] = Strings.ErrorCodes_No_Access_Rights;
			s_commonErrorMessages[ErrorCodes.DUPLICATEDEVICE] = Strings.ErrorCodes_Duplicate_PLC_Name;
			s_commonErrorMessages[ErrorCodes.PROXY_OBJECTCREATIONFAILED] = Strings.ErrorCodes_ProxyObjectCreationFailed;
			s_commonErrorMessages[ErrorCodes.PROXY_UNKNOWNCOMMAND] = Strings.ErrorCodes_ProxyUnknownCommand;
			s_commonErrorMessages[ErrorCodes.USERACCESSDENIED] = Strings.ErrorCodes_User_Access_Denied;
			s_commonErrorMessages[ErrorCodes.PROTOCOLMISMATCH] = Strings.ErrorCodes_Protocol_Mismatch;
		}

		internal IecVarAccessBrowsingException(ErrorCodes errorCode, String operation) {
			_errorCode = errorCode;
			_operation = operation;
		}
		internal ErrorCodes ErrorCode {
			get { return _errorCode; }
		}
		internal String Operation {
			get { return _operation; }
		}
		/// <summary>
		/// A code with a table entry returns only that text, without the operation. Any other code
		/// goes into the generic pattern together with the operation, so an unlisted code from
		/// "GetCount" gives a message that names both.
		/// </summary>
		public override string Message {
			get {
				String commonMessage;
				if (s_commonErrorMessages.TryGetValue(_errorCode, out commonMessage))
					return commonMessage;

				return String.Format(Strings.IecVarAccessBrowsingErrorPattern, _errorCode, _operation);
			}
		}
		private ErrorCodes _errorCode;
		private String _operation;
	}
	
	/// <summary>
	/// A separate type lets login failures be caught apart from other errors. Its code is always
	/// LOGINFAILED, whatever code led to it.
	/// </summary>
	internal class IecVarAccessBrowsingLoginException : IecVarAccessBrowsingException {
		internal IecVarAccessBrowsingLoginException(string operation) : base(ErrorCodes.LOGINFAILED, operation) {
		}
	}
	#endregion browsing exception

	#region browse result

	/// <summary>
	/// In-process browse result. The constructor starts a native browse on the given browsing
	/// handle and keeps the returned handle, which DoDispose releases with BrowseFinish.
	/// </summary>
	internal class IecVarAccessBrowseResult : IecVarAccessWrappingBase, IIecVarAccessBrowseResult {
		internal IecVarAccessBrowseResult(IntPtr browsing) {
			_browseResult = PInvoke.BrowseStart(browsing);
		}

		/// <summary>
		/// Queried from the native side on every read; VariableInfos uses it to size its array.
		/// </summary>
		private uint Count {
			get {
				if (_disposed) throw new ObjectDisposedException("IecVarAccessBrowseResult");

				uint count = 0;
				Checked(PInvoke.BrowseGetCount(_browseResult, ref count), "GetCount");
				return count;
			}
		}
		/// <summary>
		/// Allocates one interop entry per symbol and lets the native side fill them all, starting
		/// at index 0. It then copies the name and type-name ANSI pointers into managed strings.
		/// Each read repeats the native calls and returns a new array.
		/// </summary>
		public IecVarAccessBrowsingSymbolInfo[] VariableInfos {
			get {
				if (_disposed) throw new ObjectDisposedException("IecVarAccessBrowseResult");

				PInvoke.SymbolInfo[] symInfoInterop = new PInvoke.SymbolInfo[Count];
				Checked(PInvoke.BrowseGetVariableInfo(_browseResult, 0, (uint)symInfoInterop.Length, symInfoInterop), "GetVariableInfos");
				IecVarAccessBrowsingSymbolInfo[] infos = new IecVarAccessBrowsingSymbolInfo[symInfoInterop.Length];
				for (int i = 0; i < symInfoInterop.Length; ++i) {
					infos[i] = new IecVarAccessBrowsingSymbolInfo(Marshal.PtrToStringAnsi(symInfoInterop[i].SymbolNamePtr), symInfoInterop[i].TypeId, Marshal.PtrToStringAnsi(symInfoInterop[i].TypeNamePtr), symInfoInterop[i].Size, symInfoInterop[i].Access);
				}
				return infos;
			}
		}
		/// <summary>
		/// Reads the count, then one name per index from 0 to count - 1, each by its own native
		/// call. A failure at any index throws, and the names read so far are lost.
		/// </summary>
		public String[] GetApplications() {
			if (_disposed) throw new ObjectDisposedException("IecVarAccessBrowseResult");

			uint count = 0;
			Checked(PInvoke.BrowseGetApplicationCount(_browseResult, ref count), "CountApplications");
			String[] stNames = new String[count];
			for (uint i = 0; i < count; ++i) {
				IntPtr apstName = IntPtr.Zero;
				Checked(PInvoke.BrowseGetApplicationName(_browseResult, i, ref apstName), "GetApplicationName");
				stNames[i] = Marshal.PtrToStringAnsi(apstName);
			}
			return stNames;
		}

		/// <summary>
		/// The class keeps its own disposed flag, because the base flag is private. This lets the
		/// members above throw ObjectDisposedException once the native result is finished.
		/// </summary>
		protected override void DoDispose() {
			PInvoke.BrowseFinish(_browseResult);
			_browseResult = IntPtr.Zero;
			_disposed = true;
		}
		private IntPtr _browseResult;
		private bool _disposed = false;
	}
	#endregion browse result

	#region browsing
	/// <summary>
	/// In-process wrapper around a native handle that is created in the constructor and destroyed
	/// in DoDispose. Each method runs the returned code through Checked, so any result other than
	/// MESSAGENOOPERATION becomes an exception.
	/// </summary>
	internal class IecVarAccessBrowsing : IecVarAccessWrappingBase, IIecVarAccessBrowsing {
		internal IecVarAccessBrowsing() {
			_browsingHandle = PInvoke.Create();
		}
		public void Configure(string iniContent) {
            Checked(PInvoke.Configure(_browsingHandle, iniContent), "Configure");
		}
		public void SetLogFile(string path) {
			Checked(PInvoke.SetLogFile(_browsingHandle, path), "SetLogFile");
		}
		public void Connect() {
			Checked(PInvoke.Connect(_browsingHandle), "Connect");
		}
		public void Disconnect() {
			Checked(PInvoke.Disconnect(_browsingHandle), "Disconnnect");
		}
		/// <summary>
		/// Each call starts a new native browse. The caller owns the returned result and disposes
		/// it to finish that browse.
		/// </summary>
		public IIecVarAccessBrowseResult Browse() {
			return new IecVarAccessBrowseResult(_browsingHandle);
		}
		/// <summary>
		/// Unlike the other methods, this one does not throw. It returns true only when the native
		/// call returns MESSAGENOOPERATION.
		/// </summary>
		public Boolean UploadFile(String sFileNamePlc, String sFileNameHost) {
			return PInvoke.UploadFile(_browsingHandle, sFileNamePlc, sFileNameHost) == ErrorCodes.MESSAGENOOPERATION;
		}

		protected override void DoDispose() {
			PInvoke.Destroy(_browsingHandle);
			_browsingHandle = IntPtr.Zero;
		}
		private IntPtr _browsingHandle;
	}
	#endregion browsing


	#region browsing performed by spawned process
	/// <summary>
	/// Base for wrappers whose real object lives in the proxy process. _inst identifies that remote
	/// object in every call made through the proxy singleton.
	/// </summary>
	internal abstract class IecVarAccessWrappingBaseByProxy : IecVarAccessWrappingBase,IDisposable {
		protected readonly IecVarAccessBrowsingProxyObject _inst;
		protected bool _disposed = false;

		internal IecVarAccessWrappingBaseByProxy(IecVarAccessBrowsingProxyObject inst) { _inst = inst; }

		/// <summary>
		/// The release request is sent only while the proxy is not shut down and an instance
		/// exists. Otherwise nothing is sent and _disposed stays false. The base class still calls
		/// this method at most once.
		/// </summary>
		protected override void DoDispose() {
			if (!IecVarAccessBrowsingProxy.Singleton.IsShutdown && _inst != null) {
				DisposeProxyObject();
				_disposed = true;
			}
		}
		/// <summary>
		/// Each subclass names the proxy call that frees its kind of remote object.
		/// </summary>
		protected abstract void DisposeProxyObject();
	}

	/// <summary>
	/// Proxy counterpart of IecVarAccessBrowseResult: the same queries, forwarded with the remote
	/// result's identity. Disposing sends BrowseFinish.
	/// </summary>
	internal class IecVarAccessBrowseResultByProxy : IecVarAccessWrappingBaseByProxy, IIecVarAccessBrowseResult {
		internal IecVarAccessBrowseResultByProxy(IecVarAccessBrowsingProxyObject inst) : base(inst) { }
		
		public IecVarAccessBrowsingSymbolInfo[] VariableInfos {
			get {
				if (_disposed) throw new ObjectDisposedException("IecVarAccessBrowseResultByProxy");

				return IecVarAccessBrowsingProxy.Singleton.BrowseGetVariableInfos(_inst);
			}
		}
		public String[] GetApplications() {
			if (_disposed) throw new ObjectDisposedException("IecVarAccessBrowseResultByProxy");
		
			return IecVarAccessBrowsingProxy.Singleton.BrowseGetApplications(_inst);
		}

		protected override void DisposeProxyObject() {
			IecVarAccessBrowsingProxy.Singleton.BrowseFinish(_inst);
		}
	}
	
	/// <summary>
	/// Proxy counterpart of IecVarAccessBrowsing. Creating an instance already asks the proxy to
	/// create the remote browsing object, and disposing sends BrowsingDestroy.
	/// </summary>
	internal class IecVarAccessBrowsingByProxy : IecVarAccessWrappingBaseByProxy, IIecVarAccessBrowsing {
		internal IecVarAccessBrowsingByProxy() : base(IecVarAccessBrowsingProxy.Singleton.BrowsingCreate()) { }
		public IIecVarAccessBrowseResult Browse() {
			if (_disposed) throw new ObjectDisposedException("IecVarAccessBrowsingByProxy");

			// The proxy returns the identity of the new remote result. It is wrapped so that the
			// caller can dispose it.
			IecVarAccessBrowsingProxyObject result = IecVarAccessBrowsingProxy.Singleton.BrowseStart(_inst);

			return new IecVarAccessBrowseResultByProxy(result);
		}
		public void Configure(string iniContent) {
			if (_disposed) throw new ObjectDisposedException("IecVarAccessBrowsingByProxy");

			IecVarAccessBrowsingProxy.Singleton.BrowsingConfigure(_inst, iniContent);
		}
		public void Connect() {
			if (_disposed) throw new ObjectDisposedException("IecVarAccessBrowsingByProxy");

			IecVarAccessBrowsingProxy.Singleton.BrowsingConnect(_inst);
		}
		public void Disconnect() {
			if (_disposed) throw new ObjectDisposedException("IecVarAccessBrowsingByProxy");

			IecVarAccessBrowsingProxy.Singleton.BrowsingDisconnect(_inst);
		}
		public void SetLogFile(string path) {
			if (_disposed) throw new ObjectDisposedException("IecVarAccessBrowsingByProxy");

			IecVarAccessBrowsingProxy.Singleton.BrowsingSetLogFile(_inst, path);
		}
        
		#region File Transfer Support
		public Boolean UploadFile(String sFileNamePlc, String sFileNameHost) {
			if (_disposed) throw new ObjectDisposedException("IecVarAccessBrowsingByProxy");

			// Follows the same result rule as the in-process UploadFile: true only for
			// MESSAGENOOPERATION.
			return (IecVarAccessBrowsingProxy.Singleton.BrowsingUploadFile(_inst, sFileNamePlc, sFileNameHost) == ErrorCodes.MESSAGENOOPERATION);
		}
		#endregion File Transfer Support

		protected override void DisposeProxyObject() {
			IecVarAccessBrowsingProxy.Singleton.BrowsingDestroy(_inst);
		}
	}
	#endregion browsing performed by spawned process

	/// <summary>
	/// Object that identifies the reference created within a spawned process of the proxy exe
	/// </summary>
	internal class IecVarAccessBrowsingProxyObject {
		private readonly ulong _handle;
		private readonly int _processId;

		internal IecVarAccessBrowsingProxyObject(ulong handle, int processId) {
			_handle = handle;
			_processId = processId;
		}
		internal ulong Handle {
			get { return _handle; }
		}
		internal int ProcessId {
			get { return _processId; }
		}
	}
}
