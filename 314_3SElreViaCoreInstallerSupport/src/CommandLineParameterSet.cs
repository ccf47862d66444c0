/*
 * Holds the settings parsed from the command line: four positional paths, the assembly search
 * paths, and flags that choose the analysis mode and output details.
 */
namespace _3S.ElreVia.CoreInstallerSupport
{
    class CommandLineParameterSet
    {
        internal string FilesOrFolder { get; set; }
        internal string CommonFolder { get; set; }
        internal string OutputFile { get; set; }
        internal string ExceptionFile { get; set; }
        /// <summary>
        /// After parsing, this ends with the "LacBinaries" folder beside the common folder, after
        /// any paths given by option.
        /// </summary>
        internal string[] GacSearchPaths { get; set; }
        internal bool DisableReferenceChecks { get; set; }
        internal bool GetInerfaceChecksums { get; set; }
        internal bool GetInerfaceChecksumsBundle { get; set; }
        internal bool OmitTypeInformation { get; set; }
        internal string DeferredInstallCommonFolder { get; set; }
        internal bool SortResults { get; set; }
    }
}
