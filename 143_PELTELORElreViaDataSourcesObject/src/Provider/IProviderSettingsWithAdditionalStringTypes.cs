namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Represents the extension IProviderSettings2 which implements additional functions necessary for some implementations.
    /// </summary>
    [ReleasedInterface]
    public interface IProviderSettingsWithAdditionalStringTypes
    {
        /// <summary>Collection of additional defined string types.</summary>
        /// <returns>Collection of additional defined string types.</returns>
        IEnumerable<Provider.IStringType> AdditionalStringTypes
        {
            // Read only; SetAdditionalStringTypes in IMappingInformation2 turns each of these
            // string types into a mapping type.
            get;
        }
    }
}
