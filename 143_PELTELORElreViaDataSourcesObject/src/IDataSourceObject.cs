namespace PELTELOR.ElreVia.DataSourcesObject
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DataSourcesObject.Provider;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Describes all settings of a data provider.
    /// </summary>
    [ReleasedInterface]
    public interface IDataSourceObject : IObject, IGenericObject, IArchivable, ICloneable, IComparable
    {
        /// <summary>Id handling instance of this data source object</summary>
        IIdHandling IdHandler { get; }

        /// <summary>The mapping factory for this data source object</summary>
        IMappingFactory Factory { get; }

        /// <summary>The mapping information for this datasource object</summary>
        IMappingInformation Mapping { get; }

        /// <summary>The source position helper.</summary>
        ISourcePositionHelper SourcePositionHelper { get; }

        /// <summary>The provider settings</summary>
        IProviderSettings ProviderSettings { get; set; }

        /// <summary>Result of last browse operation</summary>
        IVariablesAndDataTypes LastBrowseResult { get; set; }

        /// <summary>Additional browse info about last browse result</summary>
        IEnumerable<IAdditionalBrowseInfo> LastAdditionalBrowseInfoResult { get; set; }

        /// <summary>AlarmConfig text list information collected at time of last browsing.</summary>
        IEnumerable<IAlarmConfigTextListInfo> AlarmConfigTextListInfo { get; set; }

        /// <summary>ImagePool information of images referenced by alarm configuration collected at time of last browsing.</summary>
        IEnumerable<IImagePoolInfo> AlarmConfigReferencedImages { get; set; }

        /// <summary>Informs whether the datasource was browsed previously</summary>
        bool AfterBrowse { get; set; }

        /// <summary>Structured browsing order</summary>
        bool InsertBrowseResultStructured { get; set; }

        /// <summary>Applications in the datasource</summary>
        IEnumerable<string> Applications { get; }

        /// <summary>The index of this datasource in the datasource collection. -1, if the datasource does not belong to any datasource collection.</summary>
        int Index { get; }

        /// <summary>Informs which variables should always be updated within every cycle</summary>
        Hashtable UpdateByDefault { get; }

        /// <summary>Adds the variable to all always update variables</summary>
        /// <param name="stPath">Path of the variable</param>
        void AddUpdateByDefault(string stPath);

        /// <summary>Removes the variable from all always update variables</summary>
        /// <param name="stPath">Path of the variable</param>
        void RemoveUpdateByDefault(string stPath);

        /// <summary>Defines a relative timebase to control the update of single datasource variables.</summary>
        /// <value>
        /// If UpdateRate > 0 the timebase is determined by <code>UpdateRate*tickTime</code> where
        /// <code>tickTime</code> is defined by <code>IGlobalSettings.TickTime</code>.<br/>
        /// If UpdateRate == 0 the timebase is <code>IGlobalSettings.RefreshTime</code>.
        /// </value>
        uint UpdateRate { get; set; }
    }

    /// <summary>
    /// Describes all settings of a data provider.
    /// </summary>
    [ReleasedInterface]
    public interface IDataSourceObject2 : IDataSourceObject
    {
        /// <summary>Tasks provided by the datasource</summary>
        IEnumerable<ITaskDescription> Tasks { get; set; }
    }

    /// <summary>
    /// Describes all settings of a data provider.
    /// </summary>
    [ReleasedInterface]
    public interface IDataSourceObject3 : IDataSourceObject2
    {
        /// <summary>
        /// Removes all UpdateByDefault entries for variables not available in mapping anymore.
        /// </summary>
        void RemoveUnusedUpdateByDefaultEntries();
    }

    /// <summary>
    /// Extends interface IDataSourceObject3
    /// </summary>
    [ReleasedInterface]
    public interface IDataSourceObject4 : IDataSourceObject3
    {
        /// <summary>Returns the special kind of this datasource object</summary>
        EKindOfDataSource KindOfDataSource
        {
            // Read only; a datasource reports its kind but callers cannot switch it, so code
            // branching on OpcUa, ApplicationV3 or Symbolic can rely on it staying stable for the
            // object.
            get;
        }
    }

    /// <summary>
    /// Extends interface IDataSourceObject4
    /// </summary>
    [ReleasedInterface]
    public interface IDataSourceObject5 : IDataSourceObject4
    {
        /// <summary>
        /// Optional boolean property describing if GVL variable should be named like "datasrc1.var" to prevent possibly ambigous variable names.
        /// </summary>
        bool UseQualifiedGVL { get; set; }

        /// <summary>
        /// Return the names (unique) of the VisuText Lists this datasource uses. This may be due to used DataTypes (mapped enumeration) or Alarm Configurations (text list ref).
        /// </summary>
        IEnumerable<string> RelatedTextLists { get; }

        /// <summary>
        /// Return the names (unique) of the ImagePools this datasource uses. Alarm Configurations (image list ref).
        /// </summary>
        IEnumerable<string> RelatedImagePools { get; }

        /// <summary>
        /// This dispatcher function is called by a textlist or imagepool after renaming.
        /// </summary>
        /// <param name="stOldObjectName">The old name of the object used before rename.</param>
        void UpdateRelatedObjectsAfterRename(string stOldObjectName);
    }
}
