namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude />
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]

	public interface ICommunicationSettings : PELTELOR.ElreVia.Core.Objects.IGenericObject
	{
		/// <exclude />
		string DeviceName { get; set; }
		/// <exclude />
		string GatewayName { get; set; }
		/// <exclude />
		System.Guid GatewayGuid { get; set; }
		/// <exclude />
		PELTELOR.ElreVia.Core.Online.IDeviceAddress DeviceAddress { get; set; }

	}
}
