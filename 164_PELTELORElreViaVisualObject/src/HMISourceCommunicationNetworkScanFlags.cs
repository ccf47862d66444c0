namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// This flags are used to sample the device list.
	/// </summary>
	[System.Flags()]
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	public enum HMISourceCommunicationNetworkScanFlags : uint
	{
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		None = 0x00000000,
		/// <summary>
		///  Specifies that filtering shall be done by IOP type ID
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ByType = 0x00000001, 
		/// <summary>
		///	 Specifies that filtering shall be done by IOP version
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ByVersion = 0x00000002,
		/// <summary>
		/// Specifies that filtering shall be done by IOP ID
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ById = 0x00000004,
		/// <summary>
		/// Specifies that filtering shall be done by node name
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ByNodeName = 0x00000008,
		/// <summary>
		///  Specifies that filtering shall be done by "direct child of us"
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ForDirectChildOfUs = 0x00000010,
		/// <summary>
		/// Specifies that filtering shall be done by "direct child of [address]"
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ForDirectChildOfAddr = 0x00000020,
		/// <summary>
		///Specifies that filtering shall stops after the first match is found
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ForFirstMatch = 0x00010000,
		/// <summary>
		/// Specifies that exact matching is used instead of substring matching of the filter parameter
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ForExactMatch = 0x00020000
	}
}
