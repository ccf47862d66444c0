namespace PELTELOR.ElreVia.DataSourcesObject
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DataSourcesObject.Provider;

    /// <summary>
    /// Base mapping type interface
    /// </summary>
    [ReleasedInterface]
    public interface IMappingTypeBase : System.ICloneable
    {
        /// <summary>The name of the mapping type</summary>
        string Name
        {
            // Name is separate from LocalType and RemoteType, so one remote type may be mapped
            // under a name chosen by the user.
            get;
            set;
        }

        /// <summary>The Id of the mapping type</summary>
        long Id { get; }

        /// <summary>Local data type name</summary>
        string LocalType
        {
            get;
            set;
        }

        /// <summary>Remote data type name</summary>
        string RemoteType
        {
            get;
            set;
        }

        /// <summary>Original remote data type</summary>
        string OriginalRemoteType
        {
            // Kept apart from RemoteType so lookups through GetMappingTypeByOriginalRemoteName
            // still find the type after RemoteType is changed.
            get;
            set;
        }
    }

    /// <summary>
    /// Mapping type interface of an already defined mapping type structured
    /// </summary>
    [ReleasedInterface]
    public interface IMappingTypeStructured : IMappingTypeBase
    {
        /// <summary>The mappings of a mapping type structured</summary>
        IMappingInstances Mappings { get; }

        /// <summary>Create type of the mapping type structured</summary>
        MapCreateType MapCreateType
        {
            get;
            set;
        }

        /// <summary>
        /// True name of the mapping type, specified by the user.
        /// This is necessary to know whether the mapping type name should be normalized when OriginalRemoteType is set.
        /// </summary>
        bool MappingTypeNameSet
        {
            // Set when the user chose the name; while false, setting OriginalRemoteType may
            // normalize Name, so clearing it can rename a type unexpectedly.
            get;
            set;
        }
    }

    /// <summary>
    /// Extends interface IMappingTypeStructured
    /// </summary>
    [ReleasedInterface]
    public interface IMappingTypeStructured2 : IMappingTypeStructured
    {
        /// <summary>
        /// Provides the derivable base type for structured mapping types.
        /// </summary>
        string BaseType
        {
            // Only the name of the base type is stored; its members must be resolved against the
            // mapping types, as CreateMappingTypeWithBaseVariables does.
            get;
            set;
        }
    }

    /// <summary>
    /// Mapping type interface of an already defined mapping type enumeration.
    /// </summary>
    [ReleasedInterface]
    public interface IMappingTypeEnumeration : IMappingTypeBase
    {
        /// <summary>
        /// Provides the defined enumeration values.
        /// </summary>
        IEnumerable<IEnumerationValue> Enumerations { get; }

        /// <summary>
        ///  Provides the explicitly defined base type or null.
        /// </summary>
        string BaseTypeName { get; }
    }
}
