/*
 * Maps the text name of an ADS error code to a SoltanoError value through a single switch. Several
 * ADS names share one result; for example, every port-related name becomes HostErrorInvalidPort.
 * Any name that matches no case falls back to HostErrorSystemError.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat
{
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts;

    /// <summary>
    /// The Ads Error Class
    /// </summary>
    public static class ADSToSoltanoErrorCodeConverter
    {
        /// <summary>
        /// Converts the ADS Error codes to SoltanoError
        /// </summary>
        /// <param name="adsErrorCode">ads Error code</param>
        /// <returns>return the SoltanoError</returns>
        public static SoltanoError AdsErrorCodeToSoltanoErrorConversion(string adsErrorCode)
        {
            // Matching is exact and case-sensitive, so "noerror" or a name with extra spaces is
            // not recognised and reaches the default. A null argument also reaches the default
            // instead of throwing.
            switch (adsErrorCode)
            {
                case "NoError":
                    return SoltanoError.OK;

                case "DeviceError":
                case "InternalError":
                    return SoltanoError.HostErrorSystemError;

                case "DeviceServiceNotSupported":
                    return SoltanoError.DeviceErrorServiceNotSupported;

                case "DeviceInvalidData":
                    return SoltanoError.DeviceErrorInvalidData;

                // A device timeout and an invalid client timeout setting both report as
                // DeviceErrorTimeout, while ClientSyncTimeOut below is grouped with
                // DeviceInvalidState.
                case "DeviceTimeOut":
                case "ClientTimeoutInvalid":
                    return SoltanoError.DeviceErrorTimeout;

                case "ClientSyncTimeOut":
                case "DeviceInvalidState":
                    return SoltanoError.DeviceErrorInvalidState;

                case "InvalidAmsNetID":
                case "InvalidAmsLength":
                case "ClientNoAmsAddr":
                    return SoltanoError.HostErrorInvalidIPAddr;

                case "PortDisabled":
                case "PortConnected":
                case "InvalidAmsPort":
                case "ClientPortNotOpen":
                case "TargetPortNotFound":
                case "PortNotConnected":
                case "PortAlreadyInUse":
                case "InvalidPort":
                    return SoltanoError.HostErrorInvalidPort;

                case "DeviceInvalidOffset":
                    return SoltanoError.DeviceErrorInvalidOffset;

                case "DeviceInvalidSize":
                    return SoltanoError.DeviceErrorInvalidSize;

                case "DeviceInvalidGroup":
                    return SoltanoError.DeviceErrorInvalidGroup;

                case "DeviceAccessDenied":
                    return SoltanoError.DeviceErrorAccessDenied;

                // Unknown names get the same result as DeviceError and InternalError, so a caller
                // cannot tell them apart from the return value.
                default:
                    return SoltanoError.HostErrorSystemError;
            }
        }
    }
}
