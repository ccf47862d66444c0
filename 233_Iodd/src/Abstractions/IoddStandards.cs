namespace Iodd.Abstractions
{
	/// <summary>
	/// The IO-Link standard definitions: the standard variables a device description refers to.
	/// </summary>
	public class IoddStandards : IoLinkDescriptionBase
	{
		public IoddStandardDefinitionsT IoddStandardDefinitions { get => this.RootElement as IoddStandardDefinitionsT; internal set { this.RootElement = value; } }
	}
}
