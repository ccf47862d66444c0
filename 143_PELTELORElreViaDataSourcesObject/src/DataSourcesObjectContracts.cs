// Contracts of the data sources object that its callers name (299's mapping classes, the provider contracts
// beside this file, 113 and 488) and that no part declares; written from their callers, members as they use them.
namespace PELTELOR.ElreVia.DataSourcesObject
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>The data sources object of an application: the object under which its data sources (<see cref="IDataSourceObject"/>) stand.</summary>
    [ReleasedInterface]
    public interface IDataSourcesObject : IObject, IGenericObject, IArchivable, ICloneable, IComparable
    {
    }

    /// <summary>Mapping type of a scalar (a local type mapped to a remote type of the same kind).</summary>
    [ReleasedInterface]
    public interface IMappingTypeScalar : IMappingTypeBase
    {
    }

    /// <summary>Mapping instance of a member of a structured mapping type.</summary>
    [ReleasedInterface]
    public interface IMappingInstanceMember : IMappingInstanceBase
    {
    }
}

namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>Credentials of a provider, stored with the data source's settings.</summary>
    [ReleasedInterface]
    public interface IProviderCredentials : IGenericObject
    {
    }

    /// <summary>The order communication of a provider's settings (<see cref="IProviderSettingsWithCommunication"/>).</summary>
    [ReleasedInterface]
    public interface IDataSourceCommunication
    {
    }
}
