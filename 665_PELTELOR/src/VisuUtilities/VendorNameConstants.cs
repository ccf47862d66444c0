namespace VisuUtilities
{
    /// <summary>
    /// Vendor ids used when converting a visualization.
    /// </summary>
    static class VendorNameConstants
    {
        public const string DEFAULT_VENDOR_ID = "elrevia";
        /// <summary>
        /// If a project was compiled with a version where no param VendorNameId got supported in VisuXmlConvert,
        /// this default value should be set.
        /// </summary>
        public const string OLD_VENDOR_ID = "3s-smart software solutions gmbh";
    }
}
