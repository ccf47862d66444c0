using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

// The application object's own interfaces that its callers name (this part, the online manager, symbol
// configuration, trace) and that no file declares. Only the members callers use.
namespace PELTELOR.ElreVia.ApplicationObject
{
	// An object that belongs below an application (the recipe manager, 634, is one).
	[ReleasedInterface]
	public interface IApplicationChildObject : IObject { }
	[ReleasedInterface]
	public interface IApplicationObject2 : IApplicationObject
	{
		// Inserts the network variable library of the protocol (the GVL object's sender page, 413, calls it).
		INetVarLibrary InsertLibrary(string stProtocolName);

		// The network variable settings of the application's device (the NVL object, 336, reads its protocols).
		INetVarTargetSettings NetVarTargetSettings { get; }
	}
	[ReleasedInterface]
	public interface IApplicationObject3 : IApplicationObject2
	{
		// Whether the application is downloaded encrypted, and whether with the default firm code (the security manager, 644, reads them).
		bool EncryptedDownload { get; }
		bool SimpleEncryption { get; }
	}
	[ReleasedInterface]
	public interface IApplicationObject4 : IApplicationObject3
	{
		// The device the application belongs to (the backplane bus plug-in, 613, reads it).
		System.Guid DeviceGuid { get; }

		// The name of the application (the IEC exchange plug-in, 507, reads it).
		string ApplicationName { get; }
	}
	[ReleasedInterface]
	public interface IApplicationObject5 : IApplicationObject4 { }
	[ReleasedInterface]
	public interface IApplicationObject6 : IApplicationObject5
	{
		// The memory sizes the application sets instead of its target's (read by the symbol configuration, 114).
		bool OverrideTargetMemorySizes { get; }
		int TargetInputSize { get; }
		int TargetOutputSize { get; }
		int TargetMemorySize { get; }
	}
	[ReleasedInterface]
	public interface IApplicationObject7 : IApplicationObject6 { }
	[ReleasedInterface]
	public interface IApplicationObject8 : IApplicationObject7
	{
		// Whether the application is downloaded encrypted with X509 certificates, and their thumbprints (the security manager, 644, reads them).
		bool EncryptedDownloadWithX509Certificates { get; }
		System.Collections.Generic.IList<string> EncryptedDownloadX509Thumbprints { get; }
	}
	[ReleasedInterface]
	public interface IApplicationObject9 : IApplicationObject8
	{
		// Whether an exception of the application stops its parent applications too (the online manager, 481, reads it).
		bool StopParentAppsOnException { get; }
	}

	/// <summary>The memory areas of an application's code (the trace object, 654, adds its area).</summary>
	[ReleasedInterface]
	public interface IMemorySettings
	{
		// The memory areas a memory settings provider adds for the application.
		IArea CreateArea(DataSegmentFlags flags, KindOfArea kind, uint uiAlign, uint uiAreaNumber, uint uiMemoryNumber);
		void AddArea(IArea area);
	}
	[ReleasedInterface]
	public interface IMemorySettings2 : IMemorySettings
	{
		// An area limited to the size one request of the device may take.
		IArea CreateArea(DataSegmentFlags flags, KindOfArea kind, uint uiAlign, uint uiAreaNumber, uint uiMemoryNumber, int nMaxAreaSize);
	}
	/// <summary>The kind of a memory area.</summary>
	public enum KindOfArea
	{
		VarDefault,
		Memory
	}
	/// <summary>An application below a device application (its own application on the device).</summary>
	[ReleasedInterface]
	public interface IDeviceApplication : IApplicationObject { }
	[ReleasedInterface]
	public interface IMemorySettingsProvider
	{
		void UpdateMemorySettings(IMemorySettings memorySettings);
	}
	[ReleasedInterface]
	public interface IApplicationInfoObjectProperty : IObjectProperty
	{
		bool ContainsValue(string stKey);
		object GetValue(string stKey);
		void PutValue(string stKey, object value);
	}

	[ReleasedInterface]
	public interface INetVarLibrary
	{
		string LibraryName { get; }
		INetVarParameter[] Parameter { get; }
		ISignature FindDataItemDUT();
		ISignature FindNetVarManager();
		ISignature FindRxDiagnosis();
		ISignature FindRxFB();
		ISignature FindTxDiagnosis();
		ISignature FindTxFB();
	}
	[ReleasedInterface]
	public interface INetVarParameter
	{
		string DefaultValue { get; }
		string Name { get; }
		string Value { get; set; }
		ISignature Signature { get; }
		string Type { get; }
		string VariableName { get; }
		bool IsUniqueTaskId();
	}
	[ReleasedInterface]
	public interface INetVarTargetSettings
	{
		string GetLibraryDisplayName(string stProtocol);
		int GetPackageSize(string stProtocol);
		int ProtocolCount { get; }
		System.Collections.ArrayList GetProtocolNames();

		/// <summary>The library that implements the protocol (the safety NVL helper (639) reads it).</summary>
		string GetLibrary(string stProtocol);
	}
	[ReleasedInterface]
	public interface INetVarTargetSetting2 : INetVarTargetSettings
	{
		string GetLibrary(string stProtocol);
		int GetMaxGVLSize(string stProtocol);
		string GetMaxInterval(string stProtocol);
		int GetMaxNumReceiver(string stProtocol);
		int GetMaxNumSender(string stProtocol);
		string GetMinInterval(string stProtocol);
		uint ScanDuration(string stDuration);
	}
}

// Opened by NetVarProtocol.cs; the online task types of this namespace are in no file.
namespace PELTELOR.ElreVia.ApplicationObject.OnlineTask
{
	internal static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>An application object that may hide its boot application properties page.</summary>
	[ReleasedInterface]
	public interface IApplicationObjectSupportingBootPropertiesControl
	{
		bool DisplayBootApplicationPropertiesInUI { get; }
	}

	/// <summary>An application object that wraps its own build: the build commands (177) hand it the plain build to call back.</summary>
	[ReleasedInterface]
	public interface IApplicationObjectWrapBuildCommand
	{
		void BuildActiveApplication(System.Guid guidApplication, System.Func<System.Guid, bool> build);
	}
}
