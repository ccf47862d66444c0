/*
 * Reports whether controller download is supported, and gives the supported controller names as
 * strings.
 */
using System.Collections.Generic;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public interface IDownloadToController
    {
        bool DownloadToControllerSupported { get; }
        IReadOnlyCollection<string> SupportedController { get; }
    }
}
