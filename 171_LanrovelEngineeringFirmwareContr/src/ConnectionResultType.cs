namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public enum ConnectionResultType
    {
        /// <summary>
        /// Implicit values run from 0 to 3, so reordering changes each member's number.
        /// </summary>
        Address, User, AuthenticateObject, AdditionalData,

        /// <summary>
        /// The names the firmware loader's download strategies use for Address and
        /// AuthenticateObject.
        /// </summary>
        IpAddress = Address,
        AuthenticationObject = AuthenticateObject,

        // Further names the firmware loader (604) uses.
        Password = 5600,
        Server = 5601,
        ConfigurationData = 5602
    }
}
