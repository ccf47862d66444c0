using System;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    /// <summary>
    /// Several members share a value. DEVICE_TIMEOUT, CLIENT_TIMEOUTINVALID and AMSSYNC_TIMEOUT are
    /// all 0xDDE11009, so ToString may return any one of these names. DEVICE_ERROR is equal to
    /// ERR_INTERNAL.
    /// </summary>
    [Flags]
    public enum AdsSoltanoError : uint
    {
        /// <summary>
        /// No error.
        /// </summary>
        ERR_NOERROR = 0,

        /// <summary>
        /// Device error.
        /// </summary>
        ADSERR_DEVICE_ERROR = ERR_INTERNAL,

        /// <summary>
        /// Service is not supported by server.
        /// </summary>
        ADSERR_DEVICE_SRVNOTSUPP = 0xDDE1_1008,

        /// <summary>
        /// Invalid data value(s).
        /// </summary>
        ADSERR_DEVICE_INVALIDDATA = 0xDDE1_100A,

        /// <summary>
        /// Internal timeout occured.
        /// </summary>
        ADSERR_DEVICE_TIMEOUT = ERR_INTERNAL + 0x1009,

        /// <summary>
        /// Internal error in ads sync (client timeout)
        /// </summary>
        ADSERR_CLIENT_TIMEOUTINVALID = ERR_INTERNAL + 0x1009,

        /// <summary>
        /// AMS message sync timeout.
        /// </summary>
        ERR_AMSSYNC_TIMEOUT = ERR_INTERNAL + 0x1009,

        /// <summary>
        /// General (internal) error.
        /// </summary>
        ERR_INTERNAL = 0xDDE1_0000
    }
}
