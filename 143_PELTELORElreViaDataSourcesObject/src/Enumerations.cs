namespace PELTELOR.ElreVia.DataSourcesObject
{
    using PELTELOR.ElreVia.Core.Components;

	/// <summary>DatasourceShellAddOn editor page type</summary>
    [ReleasedEnum]
	public enum DataSourceEditorPageType
	{
		/// <summary>None</summary>
        [ReleasedEnumMember]
		None,
		/// <summary>Toplevel instances</summary>
        [ReleasedEnumMember]
		TopLevelInstances,
		/// <summary>Mapping types</summary>
        [ReleasedEnumMember]
		MappingTypes,
		/// <summary>Members of mapping types</summary>
        [ReleasedEnumMember]
		MappingTypeMembers,
		/// <summary>Communication</summary>
        [ReleasedEnumMember]
		Communication,
		/// <summary>General and diagnosis</summary>
        [ReleasedEnumMember]
		GeneralAndDiagnosis,
	}

    /// <summary>Connection state of a datasource</summary>
    [ReleasedEnum]
    public enum DataSourceState
    {
        /// <summary>Undefined</summary>
        [ReleasedEnumMember]
        Undefined = 0x0,
        /// <summary>Offline</summary>
        [ReleasedEnumMember]
        Offline = 0x01,
        /// <summary>Connecting</summary>
        [ReleasedEnumMember]
        Connecting = 0x02,
        /// <summary>Connection error</summary>
        [ReleasedEnumMember]
        Error = 0x04,
        /// <summary>Connected</summary>
        [ReleasedEnumMember]
        Running = 0x08,
        /// <summary>No license. ElreVia could not be attached to a connected PLC.</summary>
        [ReleasedEnumMember]
        NoLicense = 0x10,
    }

    /// <summary>
    /// Features of components.
    /// </summary>
    [System.Flags]
    [ReleasedEnum]
    public enum EFeatures
    {
        /// <summary>None</summary>
        [ReleasedEnumMember]
        None = 0x0,
        /// <summary>Trend</summary>
        [ReleasedEnumMember]
        Trend = 0x01,
        /// <summary>Trace</summary>
        [ReleasedEnumMember]
        Trace = 0x02,
        /// <summary>Alarms</summary>
        [ReleasedEnumMember]
        Alarms = 0x04
    }

    /// <summary>
    /// Properties of mapping instances.
    /// </summary>
    [System.Flags]
    [TypeGuid("{586047D4-3044-4291-928F-B0A816D23DD1}")]
    public enum EMappingInstanceFlags
    {
        /// <summary>None defined</summary>
        [ReleasedEnumMember]
        None = 0x0,
        /// <summary>Implicit mapping instance</summary>
        [ReleasedEnumMember]
        Implicit = 0x1,
        /// <summary>Invisible mapping instance</summary>
        [ReleasedEnumMember]
        Invisible = 0x2
    }

    /// <summary>Create behaviour</summary>
    [ReleasedEnum]
    public enum MapCreateType
    {
        /// <summary>None defined</summary>
        [ReleasedEnumMember]
        None,
        /// <summary>Create new instance to type</summary>
        [ReleasedEnumMember]
        CreateNew,
        /// <summary>Map to existing type</summary>
        [ReleasedEnumMember]
        MapToExisting,
        /// <summary>Create new to existing type</summary>
        [ReleasedEnumMember]
		CreateToExisting,
	}

    /// <summary>
    /// Descibes what is stored at a given source position
    /// </summary>
    [ReleasedEnum]
    public enum MappingPositionInfo
    {
        /// <summary>Local name of mapping instance</summary>
        [ReleasedEnumMember]
        LocalName = 0x1,
        /// <summary>Access right of mapping instance</summary>
        [ReleasedEnumMember]
        AccessRight = 0x2,
        /// <summary>Update by default of mapping instance</summary>
        [ReleasedEnumMember]
        UpdateByDefault = 0x3,
        /// <summary>Create type of mapping instance</summary>
        [ReleasedEnumMember]
        CreateType = 0x4,
        /// <summary>Mapping type name of mapping instance</summary>
        [ReleasedEnumMember]
        MappingName = 0x5,
        /// <summary>Remote name of mapping instance</summary>
        [ReleasedEnumMember]
        RemoteName = 0x6,
        /// <summary>Invalid position</summary>
        [ReleasedEnumMember]
        Invalid = 0x7,
        /// <summary>The whole mapping type or instance</summary>
        [ReleasedEnumMember]
        MappingAllMembers = 0x8,
        /// <summary>A parameter of the data source itself, not of a mapping</summary>
        [ReleasedEnumMember]
        ContainerParameter = 0x9,
    }
}
