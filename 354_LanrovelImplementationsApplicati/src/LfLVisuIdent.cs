namespace Lanrovel.Implementations.ApplicationData
{
    /// <summary>
    /// Identification of visualization data, filled only for visu export folders.
    /// </summary>
    internal class LfLVisuIdent
    {
        /// <summary>
        /// Display device identifier.
        /// </summary>
        public string Display
        {
            get;
            internal set;
        }
        /// <summary>
        /// Platform id (e.g. 'canopen')
        /// </summary>
        public string Platform
        {
            get;
            internal set;
        }
    }
}
