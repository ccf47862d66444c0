using PELTELOR.ElreVia.Core.Components;

// Builder interfaces that this part's files name and no part declares.
// Only the members that this part's files and the parts in the build call (none yet).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	[ReleasedInterface]
	public interface IBuilderStringRef
	{
	}

	[ReleasedInterface]
	public interface IBuilderFileRef
	{
	}

	[ReleasedInterface]
	public interface IBuilderDeviceIdentification
	{
	}

	[ReleasedInterface]
	// Its connectors, modules and adapters (037's DeviceBuilderBase), which the PROFINET IO configuration (279) builds.
	public interface IBuilderDevice : IBuilderDeviceModuleElements
	{
	}

	[ReleasedInterface]
	// The EtherCAT editor (035) builds its devices' connectors, modules and adapters through it (037's DeviceBuilder).
	public interface IBuilderDevice2 : IBuilderDevice, IBuilderDeviceModuleElements2, IBuilderSetExtendedDriverInfo
	{
	}

	[ReleasedInterface]
	public interface IBuilderModule
	{
	}

	[ReleasedInterface]
	// A module's connectors, modules and adapters, as a device's (037's DeviceBuilderBase; 279 builds them).
	public interface IBuilderModuleDevice : IBuilderDeviceModuleElements
	{
	}

	[ReleasedInterface]
	public interface IBuilderModuleDevice2 : IBuilderModuleDevice
	{
	}

	[ReleasedInterface]
	public interface IBuilderDeviceModuleElements2 : IBuilderDeviceModuleElements
	{
	}

	[ReleasedInterface]
	public interface IBuilderDeviceModuleElements4 : IBuilderDeviceModuleElements3
	{
	}

	[ReleasedInterface]
	public interface IBuilderAdapter
	{
	}

	[ReleasedInterface]
	public interface IBuilderFixedAdapter : IBuilderAdapter
	{
	}

	[ReleasedInterface]
	public interface IBuilderConnector2 : IBuilderConnector, IBuilderSetExtendedDriverInfo
	{
	}

	[ReleasedInterface]
	public interface IBuilderConnectorGroup
	{
	}

	[ReleasedInterface]
	public interface IBuilderConnectorGroup2 : IBuilderConnectorGroup
	{
	}

	[ReleasedInterface]
	// A struct component's description (037's ComponentBuilder; the EtherCAT editor, 035, sets it).
	public interface IBuilderComponent : IBuilderSetDescription
	{
	}

	[ReleasedInterface]
	// Parameters and sub-sections in a section (037's ParameterSectionBuilder; the EtherCAT editor, 035).
	public interface IBuilderParameterSection : IBuilderAddParameter
	{
	}

	[ReleasedInterface]
	public interface IBuilderStructType : IBuilderAddComponent
	{
	}

	[ReleasedInterface]
	// Its bits are components (037's BitfieldTypeBuilder; 279 adds them).
	public interface IBuilderBitfieldType : IBuilderAddComponent
	{
	}

	[ReleasedInterface]
	public interface IBuilderEnum
	{
	}
}
