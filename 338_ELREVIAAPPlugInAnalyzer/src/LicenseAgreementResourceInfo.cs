namespace ELREVIA.APPlugInAnalyzer
{
    /*-----------------------------------------------------------------------*/
    /// <summary>Represents license agreement resource info of an interface or a GAC component.</summary>
    public class LicenseAgreementResourceInfo
    {
        /*-------------------------------------------------------------------*/

        public string AssemblyName { get; set; }

        /// <summary>
        /// Copied from the assembly info as is; it may be null when the assembly carries no such
        /// resource.
        /// </summary>
        public string LicenseAgreementResourceName { get; set; }
    }
}
