/*
 * Identifies a device by hardware type, firmware version, system name, PdbId and a list of module
 * identities that ContainsModule checks by hardware type.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    public interface IDeviceIdentity
    {
        string HardwareType { get; }
        string FirmwareVersion { get; }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        List<ModuleIdentity> ModuleIdentities { get; }

        bool ContainsModule(string moduleHardwareType);
        /// <summary>
        /// Any class already satisfies this through Object.Equals, so equality stays reference
        /// comparison unless the implementer overrides it.
        /// </summary>
        bool Equals(object value);
        string DeviceSystemName { get; set; }
        string PdbId { get; }
    }
}
