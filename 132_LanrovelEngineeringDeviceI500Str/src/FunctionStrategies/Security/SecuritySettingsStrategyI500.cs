/*
 * Answers security-setting questions for this device. A security reset is permitted only when the
 * element's current connection uses the channel whose id equals ChannelIdUsb. Security level
 * changes are always allowed but always require a login.
 */
using System;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Security.Contracts.Strategies;
using Lanrovel.Model.ProjectManager;


namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies.Security
{
    public class SecuritySettingsStrategyI500 : ISecuritySettingsStrategy
    {
        private const string ChannelIdUsb = "{BEFE7F49-8639-4348-9156-5BD41CA3ED25}";

        public bool CurrentlyUsedCommunicationChannelPermitsSecurityReset(IConnectableElement connectableElement)
        {
            // A null element is rejected before any service is queried.
            if (null == connectableElement)
                throw new ArgumentNullException(nameof(connectableElement));

            var connectionManager = SystemManager.GetService<IConnectionManager>();
            var connection = connectionManager?.GetConnection(connectableElement);
            // A missing connection manager, connection, channel or id makes the result false
            // instead of throwing.
            return (connection?.Channel?.Id?.Equals(ChannelIdUsb)).GetValueOrDefault();
        }

        public bool LoginRequiredChangingSecurityLevel() => true;

        public bool CanChangeSecurityLevel() => true;

        public object Context { get; set; }
    }
}
