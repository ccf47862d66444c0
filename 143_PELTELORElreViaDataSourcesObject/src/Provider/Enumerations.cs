namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core;

    /// <summary>
    /// Additional information about a data model.
    /// The values are bitfields
    /// </summary>
    [System.Flags]
    [ReleasedEnum]
    public enum DataModelInformationFlags
    {
        /// <summary>The data model provides structured names</summary>
        [ReleasedEnumMember]
        ProvidesStructuredNames = 0x0001,
        /// <summary>No information</summary>
        [ReleasedEnumMember]
        None = 0,
        /// <summary>The types of the data model carry the names the controller gives them</summary>
        [ReleasedEnumMember]
        ContainsTypenames = 0x0002
    }

    /// <summary>
    /// Describes the access right of a variable
    /// </summary>
    [StorageVersion("4.1.0.0")]
	[ReleasedEnum]
	[TypeGuid("{99962BCA-DFFE-4489-9C4C-07F0FAA8F5F0}")] //DO NOT CHANGE! BrowseAccess objects are stored and must be interchangeable with old versions.
	public enum BrowseAccess
    {
        /// <summary>No access</summary>
        [ReleasedEnumMember]
        None,
        /// <summary>Read access</summary>
        [ReleasedEnumMember]
        Read,
        /// <summary>Write access</summary>
        [ReleasedEnumMember]
        Write,
        /// <summary>Read and write access</summary>
        [ReleasedEnumMember]
        ReadWrite,
        /// <summary>Void access (not possible to determine)</summary>
        [ReleasedEnumMember]
        Void,
    }

    /// <summary>
    /// Kind of datasource object.
    /// </summary>
    [TypeGuid("{396F2554-A571-47AE-BB63-08C312311503}")]
    public enum EKindOfDataSource
    {
        /// <summary>
        /// Kind of datasource object is undefined.
        /// </summary>
        [ReleasedEnumMember]
        Undefined = 0,
        /// <summary>
        /// Kind of datasource object is OpcUa.
        /// </summary>
        [ReleasedEnumMember]
        OpcUa = 1,
        /// <summary>
        /// Kind of datasource object is ELREVIA application.
        /// </summary>
        [ReleasedEnumMember]
        ApplicationV3 = 2,
        /// <summary>
        /// Kind of datasource object is symbolic.
        /// </summary>
        [ReleasedEnumMember]
        Symbolic = 3,
    }

    /// <summary>Supported user password provision.</summary>
    [ReleasedEnum]
    public enum CredentialsUserPasswordProvision
    {
        /// <summary>Configured in user interface.</summary>
        [ReleasedEnumMember]
        Configured,
        /// <summary>At runtime of datasource operation.</summary>
        [ReleasedEnumMember]
        AtRuntime,
        /// <summary>Not chosen yet.</summary>
        [ReleasedEnumMember]
        Unknown
    }
}
