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
	public interface IBuilderDevice
	{
	}

	[ReleasedInterface]
	public interface IBuilderDevice2 : IBuilderDevice
	{
	}

	[ReleasedInterface]
	public interface IBuilderModule
	{
	}

	[ReleasedInterface]
	public interface IBuilderModuleDevice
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
	public interface IBuilderConnector2 : IBuilderConnector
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
	public interface IBuilderComponent
	{
	}

	[ReleasedInterface]
	public interface IBuilderParameterSection
	{
	}

	[ReleasedInterface]
	public interface IBuilderStructType
	{
	}

	[ReleasedInterface]
	public interface IBuilderBitfieldType
	{
	}

	[ReleasedInterface]
	public interface IBuilderEnum
	{
	}
}
