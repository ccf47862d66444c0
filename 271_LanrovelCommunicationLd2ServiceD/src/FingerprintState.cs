namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    /// <summary>
    /// Tells how a device fingerprint compares with the one seen before.
    /// </summary>
    public enum FingerprintState
    {
        Unchanged,
        FirstTime,
        Changed,

        // The ADS EtherCAT driver (519): no fingerprint read yet.
        NotFingerprintable = 5900
    }
}
