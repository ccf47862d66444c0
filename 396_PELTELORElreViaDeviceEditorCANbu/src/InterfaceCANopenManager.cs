using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	#region ICANConfigurationManager
	/// <summary>
	/// This interface declares the functionality to configure the CAN network
	/// parameters of the CANopen device.
	/// </summary>
	[ElreVia.Core.Components.ReleasedInterface]
	public interface ICANConfigurationManager
	{
		/// <summary>
		/// This method sets the NodeID of the device. It may set the NodeID value
		/// at the correct place, e.g. at the application extensions or at the CANopenParameters
		/// object.
		/// </summary>
		bool SetNodeID(Guid deviceguid, uint uiNodeID);
	}

	/// <summary>
	/// CAN configuration manager interface for ElreVia V3.5 SP2
	/// </summary>
	[ElreVia.Core.Components.ReleasedInterface]
	public interface ICANConfigurationManager2 : ICANConfigurationManager
	{
		/// <summary>
		/// Returns a configuration message manager already tied to the given object, so MetaObject
		/// need not be set.
		/// </summary>
		ISDOManager CreateSDOManager(ElreVia.Core.Objects.IMetaObject metaObject);

		/// <summary>
		/// Returns a process data object manager tied to the given object.
		/// </summary>
		IPDOManager CreatePDOManager(ElreVia.Core.Objects.IMetaObject metaObject);

		/// <summary>
		/// Called after the automatic PDO mapping has been generated during the device configuration.
		/// </summary>
		event EventHandler<AutoPDOMappingGenerationEventArgs> AutoPDOMappingGeneration;

		/// <summary>
		/// Called after the SDO list has been generated during the device configuration.
		/// </summary>
		event EventHandler<ImplicitSDOGenerationEventArgs> ImplicitSDOGeneration;
	}
	#endregion

	#region ICANEdsFactory
	/// <summary>
	/// This interface declares a method to create the ICanEdsFile object for a specific device.
	/// The interface must be implemented completely new by any device library, which supports
	/// EDS or similar files.
	/// </summary>
	[ElreVia.Core.Components.ReleasedInterface]
	public interface ICANEdsFactory
	{
		/// <summary>
		/// The method returns True, when there is an EDS file which matches the currently used
		/// device. This is true, when the vendorID and the device ID in the application have the
		/// same value as in the EDS file.
		/// </summary>
		bool GetMatch(ElreVia.DeviceObject.IDeviceObject device);
		/// <summary>
		/// The method returns a valid ICanEdsFile object. The returned object should be completely
		/// initialized and ready to use. It is some kind of cached object, since the GetMatch method
		/// should be called first.
		/// </summary>
		ICanEdsFile GetEdsFile(ElreVia.DeviceObject.IDeviceObject device);
	}
	#endregion
}
