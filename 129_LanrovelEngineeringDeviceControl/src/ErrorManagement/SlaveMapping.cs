namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ErrorManagement
{
    using Contracts.Model;

    /// <summary>
    ///     The Slave Mapping class.
    /// </summary>
    internal class SlaveMapping : ISlaveMapping
    {
        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="SlaveMapping" /> class.
        /// </summary>
        /// <param name="communicationPath">
        ///     The communication path.
        /// </param>
        /// <param name="ldpFileName">
        ///     The LDP file name.
        /// </param>
        /// <param name="lxdFileName">
        ///     The LXD file name.
        /// </param>
        public SlaveMapping(string communicationPath, string ldpFileName, string lxdFileName)
        {
            CommunicationPath = communicationPath;
            LdpFileName = ldpFileName;
            LxdFileName = lxdFileName;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the communication path.
        /// </summary>
        public string CommunicationPath { get; }

        /// <summary>
        ///     Gets the LDP file name.
        /// </summary>
        public string LdpFileName { get; }

        /// <summary>
        ///     Gets the LXD file name.
        /// </summary>
        public string LxdFileName { get; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Compares the equality of an instance to another one.
        /// </summary>
        /// <param name="obj">
        ///     The object this instance should be compared to.
        /// </param>
        /// <returns>
        ///     The value <see langword="true" /> if the instances are equal.
        /// </returns>
        public override bool Equals(object obj)
        {
            // CommunicationPath is ignored, so mappings for different paths that name the same
            // files are equal.
            var mapping = obj as SlaveMapping;
            // string.Equals treats two null names as equal.
            return mapping != null && string.Equals(mapping.LdpFileName, LdpFileName) && string.Equals(mapping.LxdFileName, LxdFileName);
        }

        /// <summary>
        ///     Gets the hash code.
        /// </summary>
        /// <returns>
        ///     The hash code as <see cref="int"/>.
        /// </returns>
        public override int GetHashCode() => (LdpFileName + LxdFileName).GetHashCode();

        #endregion
    }
}
