namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public enum ConnectionResultType
    {
        /// <summary>
        /// Implicit values run from 0 to 3, so reordering changes each member's number.
        /// </summary>
        Address, User, AuthenticateObject, AdditionalData
    }
}
