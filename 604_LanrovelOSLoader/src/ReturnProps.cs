namespace Lanrovel.OSLoader
{
    /// <summary>
    /// Result of reading device properties
    /// </summary>
    internal enum ReturnProps
    {
        /// <summary>
        /// Values are fixed explicitly; CNoProp is zero, so default(ReturnProps) means no property
        /// was read.
        /// </summary>
        CNoProp = 0,
        CInUse = 1,
        CNotSuppliedFromDevice = 2,
        CNonLanrovelDevice = 3,
        CEePromNotReadable = 4,
    }
}
