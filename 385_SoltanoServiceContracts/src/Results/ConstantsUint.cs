namespace Soltano.Service.Contracts.Results
{
    /// <summary>
    /// Unsigned constant values.
    /// </summary>
    public enum ConstantsUint : uint
    {
        /// <summary>
        /// No value.
        /// </summary>
        None = 0,
        /// <summary>
        /// An invalid handle.
        /// </summary>
        InvalidHandle = uint.MaxValue
    }
}
