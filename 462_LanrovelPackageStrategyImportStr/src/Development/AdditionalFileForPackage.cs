namespace Lanrovel.PackageStrategy.ImportStrategyLibrary.Development
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// A file that the import configuration adds to the package as a module, with the module
    /// properties it gives.
    /// </summary>
    internal class AdditionalFileForPackage
    {
        public AdditionalFileForPackage(string fileNameAttributeValue)
        {
            FileNameAttributeValue = fileNameAttributeValue;
            AdditionalFileProperties = new Dictionary<string, string>();
        }

        /// <summary>The file name as the configuration gives it.</summary>
        public string FileNameAttributeValue { get; }

        public FileInfo AdditionalFile { get; set; }

        public IDictionary<string, string> AdditionalFileProperties { get; set; }
    }
}
