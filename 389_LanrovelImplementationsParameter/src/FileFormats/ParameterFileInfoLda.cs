namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    using Engineering.DeviceApplication.Contracts.Model;
    using global::System.Collections.Generic;

    /// <summary>
    /// Holds available information of a Lda file (Lanrovel Drive Application).
    /// </summary>
    internal class ParameterFileInfoLda : ParameterFileInfoBase
    {
        /// <summary>
        /// Gets the device application.
        /// </summary>
        public IDeviceApplication DeviceApplication { get; set; }

        /// <summary>
        /// Gets the parameter values.
        /// </summary>
        public IList<ParameterValue> ParameterValues { get; set; }

        /// <summary>
        /// Gets the count of available parameter values (in total).
        /// </summary>
        public override int ParameterValueCount
        {
            // Throws if ParameterValues has not been assigned.
            get { return this.ParameterValues.Count; }
        }
    }
}
