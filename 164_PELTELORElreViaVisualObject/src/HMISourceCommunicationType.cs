namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Select the visual IP address
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	public enum HMISourceCommunicationType
	{
		/// <summary>
		/// The IP address for visualization is calculated automatically.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		AutomaticAddressConfiguration = 0,
		/// <summary>
		/// The address should be configured by ELREVIA Online using Network Scan.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		NetworkScan = 1
	}
}
