/*
 * Builds the device's web server URL from a template stored in parameter code 670, subcode 1. The
 * <IPAddress> placeholder is replaced with the address of the device's current connection. A
 * missing device, connection or parseable address, an unreadable template, or any exception yields
 * an empty string instead of a URL.
 */
using System;
using System.Net;
using Lanrovel.Engineering.Configuration.Contracts.Services;

using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Events;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.SystemFacade;
using Lanrovel.Engineering.WebBrowser.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary.EASYStarter
{
    [StrategyComponent]
    public class WebAccessC670 : IWebAccess
    {

        private readonly ITracing _tracing;

        public WebAccessC670()
        {
            _tracing = SystemManager.GetTracing(this);
        }

        #region implementation of IWebAccess

        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        public IDevice Device { get; set; }

        public string GetHttpServerUrl()
        {
            try
            {
                if (Device == null)
                {
                    return string.Empty;
                }

                // The address is resolved first, so no parameter is read when the connection has
                // no IP address.
                var ipAddress = GetIpAddress(Device);
                if (ipAddress == null)
                {
                    return string.Empty;
                }

                var serverUrlResult = ParameterCommunication.ReadString(Device, new CodeId(670, 1));
                // Each occurrence of <IPAddress> is replaced, and a template without the
                // placeholder is returned unchanged.
                return serverUrlResult.HasError
                    ? string.Empty
                    : serverUrlResult.ResultObject.Replace("<IPAddress>", ipAddress.ToString());
            }
            catch (Exception exception)
            {
                _tracing.Exception(exception);
                return string.Empty;
            }
        }

        private static IPAddress GetIpAddress(IDevice device)
        {
            if (device == null)
            {
                return null;
            }

            // The connection manager is fetched from SystemManager on every call. If it is not
            // available, the null-conditional makes the connection null.
            var connectionManager = SystemManager.GetService<ConnectionManager.Contracts.Services.IConnectionManager>();
            var assignedConnection = connectionManager?.GetConnection(device);
            if (assignedConnection == null)
            {
                return null;
            }

            var addressPath = connectionManager.GetDisplayAddressPath(assignedConnection);
            if (string.IsNullOrEmpty(addressPath))
            {
                return null;
            }

            // Only a display address path that parses as an IP address is accepted; any other text
            // gives null.
            if (IPAddress.TryParse(addressPath, out var ipAddress))
            {
                return ipAddress;
            }

            return null;
        }

        #endregion
    }
}
