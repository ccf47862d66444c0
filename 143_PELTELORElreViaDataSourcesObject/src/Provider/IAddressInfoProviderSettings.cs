namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// Extends IProviderSettings to be able to 
    /// store address informations of variables.
    /// </summary>
    [ReleasedInterface]
    public interface IAddressInfoProviderSettings : IProviderSettings
    {
        /// <summary>
        /// Add an address info to the list of logical addresses.
        /// </summary>
        /// <param name="stVariable">Variable addressed with logical address</param>
        /// <param name="addressInfo">Logical address information</param>
        void AddAddressInfo(string stVariable, IAddressInfo addressInfo);

        /// <summary>
        /// Get address info for a given addressed variable.
        /// </summary>
        /// <param name="stVariable">Variable path</param>
        /// <returns>Logical address of the variable</returns>
        IAddressInfo GetAddressInfo(string stVariable);
    }
}
