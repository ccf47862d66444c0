/*
 * Describes an IO-Link info file as a map from an int key to uint parameterization CRC values.
 */
using System.Collections.Generic;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism
{
    public interface IIoLinkInfoFile
    {
        /// <summary>
        /// Parameterization CRC values
        /// </summary>
        IDictionary<int, uint> ParameterizationCrc { get; }
    }
}
