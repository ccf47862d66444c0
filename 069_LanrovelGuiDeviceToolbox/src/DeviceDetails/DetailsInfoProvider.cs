/*
 * Builds the label and value rows of a device's details view by asking SystemManager for services.
 * Each method is an iterator, so no service is looked up until the caller enumerates, and a row
 * whose service or data is missing is skipped rather than shown empty.
 */
namespace Lanrovel.Gui.DeviceToolbox.DeviceDetails
{
    using System.Collections.Generic;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
    using Lanrovel.Gui.DeviceToolbox.Properties;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Gives the label and value pairs that the details view shows for a device, read from the running services.
    /// </summary>
    public static class DetailsInfoProvider
    {
        public static IEnumerable<KeyValuePair<string, string>> GetDeviceInfos(IDevice device)
        {
            yield return new KeyValuePair<string, string>(Resources.NameCaption, device.DisplayName);
            // A missing provider or a null result drops only the product row; the name row has
            // already been yielded by then.
            var displayInfo = SystemManager.GetService<IDeviceDisplayInfoProvider>()?.GetDeviceDisplayInfo(device);
            if (displayInfo != null)
            {
                yield return new KeyValuePair<string, string>(Resources.ProductCaption, displayInfo.DeviceProductName);
            }

            var connectionManager = SystemManager.GetService<IConnectionManager>();
            // Both address rows come only when the connection manager exists and knows a
            // connection for this device; inside the branch connectionManager cannot be null,
            // because connection would then be null.
            var connection = connectionManager?.GetConnection(device);
            if (connection != null)
            {
                yield return new KeyValuePair<string, string>(Resources.AddressPathCaption, connectionManager.GetDisplayAddressPath(connection));
                yield return new KeyValuePair<string, string>(Resources.BusServerCaption, connectionManager.GetChannelDisplayText(connection.Channel));
            }
        }

        public static IEnumerable<KeyValuePair<string, string>> GetDeviceModulesInfos(IDevice device)
        {
            var moduleManager = SystemManager.GetService<IDeviceModuleManager>();
            if (moduleManager == null)
            {
                yield break;
            }

            foreach (var slot in moduleManager.GetSlots(device))
            {
                var module = moduleManager.GetDeviceModule(slot);
                // A slot without a module yields no row, so there can be fewer rows than slots.
                if (module != null)
                {
                    yield return new KeyValuePair<string, string>(slot.DisplayName, module.DisplayName);
                }
            }
        }

        public static IEnumerable<KeyValuePair<string, string>> GetApplicationInfos(IDevice device)
        {
            var application = SystemManager.GetService<IDeviceApplicationManager>()?.GetDeviceApplication(device);
            // No row unless the service exists, returns an application for the device and that
            // application has a file.
            if (application?.File != null)
            {
                yield return new KeyValuePair<string, string>(Resources.ApplicationCaption, application.File.Name);
            }
        }
    }
}
