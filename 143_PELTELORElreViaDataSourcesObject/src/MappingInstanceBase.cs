namespace PELTELOR.ElreVia.DataSourcesObject
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DataSourcesObject.Provider;

    /// <summary>
    /// Base mapping instance
    /// </summary>
    [ReleasedInterface]
    public interface IMappingInstanceBase : System.ICloneable
    {
        /// <summary>The name of the mapping type</summary>
        string MappingTypeName
        {
            // Links the instance to a mapping type by name, not by id, so renaming a mapping type
            // needs this value updated to stay resolvable.
            get;
            set;
        }

        /// <summary>The Id of the mapping instance</summary>
        long Id { get; }

        /// <summary>Local variable name</summary>
        string LocalVariableName
        {
            // Local and remote names may differ; the local name is what generated code uses, the
            // remote name is what is looked up on the controller.
            get;
            set;
        }

        /// <summary>Remote variable name</summary>
        string RemoteVariableName
        {
            get;
            set;
        }

        /// <summary>Access right</summary>
        BrowseAccess AccessRight
        {
            // AccessRight is set independently of MaximalAccessRight; nothing in this contract
            // stops it from exceeding the maximum.
            get;
            set;
        }

        /// <summary>Maximal possible access right</summary>
        BrowseAccess MaximalAccessRight
        {
            get;
            set;
        }

        /// <summary>
        /// Flags of the mapping instance.
        /// Please note: Regardless of the fact that datasource objects tidily check for implicit mappings these flags need not be consistent.
        /// </summary>
        EMappingInstanceFlags Flags { get; }
    }

    /// <summary>
    /// Mapping instance of type toplevel
    /// </summary>
    [ReleasedInterface]
    public interface IMappingInstanceToplevel : IMappingInstanceBase
    {
        /// <summary>Create type of the mapping instance</summary>
        MapCreateType MapCreateType
        {
            get;
            set;
        }
    }
}
