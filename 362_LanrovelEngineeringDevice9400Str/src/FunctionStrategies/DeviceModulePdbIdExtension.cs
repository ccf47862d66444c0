/*
 * Finds the PDB id of a device module from its LXD description. The enclosing description's PDBID
 * is the default, and a fixed id replaces it when the module's encoded type is one of three listed
 * values. The description manager is passed in once through the constructor and is used for every
 * lookup.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Lxd.Common;
using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device9400.Strategies.FunctionStrategies
{
    /// <summary>
    /// The DeviceModulePdbId interface implementation extends IDeviceModulePdbId
    /// </summary>
    internal class DeviceModulePdbIdExtension : IDeviceModulePdbIdExtension
    {
        /// <summary>
        /// Kept for the object's lifetime, and every GetDeviceModulePdbId call looks up the
        /// module's LXD through it.
        /// </summary>
        private readonly ILxdDescriptionManager lxdDescriptionManager;

        internal DeviceModulePdbIdExtension(ILxdDescriptionManager descriptionManager)
        {
            this.lxdDescriptionManager = descriptionManager;
        }

        /// <summary>
        /// Gets the DevicemMoudule PdbId of a Device module 
        /// </summary>
        /// <param name="deviceModule">The device module.</param>
        /// <returns>The pdbId of the device module or empty string if not possible</returns>
        public string GetDeviceModulePdbId(IDeviceModule deviceModule)
        {
            // The result stays empty when no LXD is found or no non-empty enclosing PDBID exists.
            string result = string.Empty;
            LXDDeviceModuleBase lxd = this.lxdDescriptionManager.GetLxd(deviceModule);

            if (lxd == null)
            {
                return result;
            }

            // The enclosing PDBID is read before the identity checks, so a module with no identity
            // or no encoded type still returns it.
            if (lxd.EnclosingLXD != null &&
                lxd.EnclosingLXD.DescriptionInformation != null &&
                !string.IsNullOrEmpty(lxd.EnclosingLXD.DescriptionInformation.PDBID))
            {
                result = lxd.EnclosingLXD.DescriptionInformation.PDBID;
            }

            if (lxd.Identity == null)
            {
                return result;
            }

            if (lxd.Identity.LanrovelSoftwareIdentification == null)
            {
                return result;
            }

            if (string.IsNullOrEmpty(lxd.Identity.LanrovelSoftwareIdentification.EncodedType))
            {
                return result;
            }

            // The match is exact and case-sensitive. Any encoded type not listed here keeps either
            // the enclosing PDBID or the empty string.
            switch (lxd.Identity.LanrovelSoftwareIdentification.EncodedType)
            {
                case "E94AYCEN":
                    result = "PDB12102004102201";
                    break;
                case "E94AYFLF":
                    result = "PDB24102005142800";
                    break;
                case "E94AYCCA":
                    result = "PDB05122005111100";
                    break;
            }
            
            return result;
        }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        public object Context
        {
            get;
            set;
        }

    }
}
