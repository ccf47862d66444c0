namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a raw-OCTET option.
    /// </summary>
    public interface IRawOption
    {
        /// <summary>
        /// The length of the string.
        /// </summary>
        int StringLength { get; }
    }
}
