namespace Lanrovel.PackageStrategy.ImportStrategyLibrary.Development
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// One LXD main document of an import configuration with the IODD directories and
    /// configuration files that belong to it.
    /// </summary>
    internal class ImportFileData
    {
        /// <summary>The file name as the configuration gives it.</summary>
        public string FileNameAttributeValue { get; set; }

        public FileInfo SourceLxdMainDocumentFile { get; set; }

        /// <summary>The copy of the main document in the temporary import folder.</summary>
        public FileInfo TempImportLxdMainDocumentFile { get; set; }

        /// <summary>The IODD directory names the configuration lists for the document.</summary>
        public IList<string> IoddDirectoryAttributes { get; set; }

        /// <summary>The configuration file name given for an IODD directory name.</summary>
        public IDictionary<string, string> CfgFileAttributes { get; set; }

        public IDictionary<string, DirectoryInfo> SourceIoddDirectories { get; set; }

        public IDictionary<string, FileInfo> SourceCfgFiles { get; set; }
    }
}
