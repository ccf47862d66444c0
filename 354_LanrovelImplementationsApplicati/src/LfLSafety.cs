namespace Lanrovel.Implementations.ApplicationData
{
    /// <summary>
    /// The safety parameter file of a package, together with the name under which it is sent to the
    /// target.
    /// </summary>
    internal class LfLSafety
    {
        /// <summary>
        /// FileName of the PSM file which was stored in the application.
        /// Might not be the final custom PSM name!
        /// </summary>
        public string FileName
        {
            get;
            internal set;
        }

        /// <summary>
        /// Contains the name which should be used when transferring the PSM file
        /// to the target.
        /// </summary>
        public string TransferName
        {
            // Use this name rather than FileName when transferring, since the stored name may
            // differ.
            get;
            internal set;
        }

        /// <summary>
        /// This property contains a comment belonging to the <see cref="AppDataFile"/>.
        /// </summary>
        public string Comment
        {
            get;
            internal set;
        }
    }
}
