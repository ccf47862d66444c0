namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    /// <summary>
    /// Tells how a device fingerprint compares with the one seen before.
    /// </summary>
    public enum FingerprintState
    {
        Unchanged,
        FirstTime,
        Changed
    }
}
