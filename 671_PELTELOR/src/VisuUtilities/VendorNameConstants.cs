namespace VisuUtilities
{
    /// <summary>
    /// Some constants for identification of vendors
    /// </summary>
    internal static class VendorNameConstants
    {
        /// <summary> Definition of the default vendor name for generated VisuElems</summary>
        public const string DEFAULT_VENDOR_ID = "elrevia";

        /// <summary> Identification string of the vendor for vendor mapping in a to be imported project</summary>
        public const string OLD_VENDOR_ID = "3s-smart software solutions gmbh";
    }
}
