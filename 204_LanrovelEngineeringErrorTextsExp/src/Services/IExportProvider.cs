/*
 * Service contract that writes one error-text export file for a device set, reporting success as
 * bool.
 */
using Lanrovel.Model.Device;
using System.Collections.Generic;

namespace Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services
{
    [Service]
    public interface IExportProvider
    {
        bool WriteExportErrorFile(IEnumerable<IDevice> devices);

    }
}
