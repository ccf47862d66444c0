using System.Drawing;
using Lanrovel.Common.Resources;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// The device images the GUI parts share (status bars, data logger components), chosen by the
    /// device's connection state; no part held them.
    /// </summary>
    public static class Icons
    {
        public static Image GetIcon(IDevice device)
        {
            IConnectionManager connectionManager = SystemManager.IsInitialized ? SystemManager.GetService<IConnectionManager>() : null;
            ConnectionState state = device != null && connectionManager != null ? connectionManager.GetConnectionState(device) : ConnectionState.Offline;
            if (state == ConnectionState.Online)
            {
                return Icons_16x16.ic_device_online_16x16;
            }

            return state == ConnectionState.Error ? Icons_16x16.ic_device_error_16x16 : Icons_16x16.ic_device_16x16;
        }
    }
}
