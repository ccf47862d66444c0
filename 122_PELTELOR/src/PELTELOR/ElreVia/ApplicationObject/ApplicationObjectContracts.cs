using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

// The application object's own interfaces that its callers name (this part, the online manager, symbol
// configuration, trace) and that no file declares. Only the members callers use.
namespace PELTELOR.ElreVia.ApplicationObject
{
	[ReleasedInterface]
	public interface IApplicationObject2 : IApplicationObject
	{
		// Inserts the network variable library of the protocol (the GVL object's sender page, 413, calls it).
		INetVarLibrary InsertLibrary(string stProtocolName);
	}
	[ReleasedInterface]
	public interface IApplicationObject3 : IApplicationObject2 { }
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
	public interface IApplicationObject6 : IApplicationObject5 { }
	[ReleasedInterface]
	public interface IApplicationObject7 : IApplicationObject6 { }
	[ReleasedInterface]
	public interface IApplicationObject8 : IApplicationObject7 { }
	[ReleasedInterface]
	public interface IApplicationObject9 : IApplicationObject8 { }

	/// <summary>The memory areas of an application's code (the trace object, 654, adds its area).</summary>
	[ReleasedInterface]
	public interface IMemorySettings
	{
		PELTELOR.ElreVia.Core.Online.IArea CreateArea(DataSegmentFlags flags, KindOfArea kind, int nSize, int nStartAddress, int nAlignment);
		void AddArea(PELTELOR.ElreVia.Core.Online.IArea area);
	}
	[ReleasedInterface]
	public interface IMemorySettings2 : IMemorySettings
	{
		/// <summary>An area whose remote requests carry at most nMaxRequestSize bytes.</summary>
		PELTELOR.ElreVia.Core.Online.IArea CreateArea(DataSegmentFlags flags, KindOfArea kind, int nSize, int nStartAddress, int nAlignment, int nMaxRequestSize);
	}
	[System.Flags]
	public enum DataSegmentFlags
	{
		None = 0,
		ReadWrite = 0x1,
		RetainedData = 0x2
	}
	public enum KindOfArea
	{
		Memory
	}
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
	}
	[ReleasedInterface]
	public interface INetVarTargetSetting2
	{
		string GetLibrary(string stProtocol);
		System.Collections.ArrayList GetProtocolNames();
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
