/*
 * Plain property bags that XmlUtils fills from the manifest's File, PlatformSpecificFile, PlugIn
 * and ProfileChange elements and that Updater then reads; they run no checks themselves.
 */
using System;

namespace ELREVIA.PackageManagerSelfUpdater
{
    internal class FileNode
    {
        public string SourcePath { get; set; }
        /// <summary>
        /// Not read from the manifest: XmlUtils derives it from SourcePath by inserting an x64
        /// folder before the file name.
        /// </summary>
        public string SourcePathX64 { get; set; }
        public string TargetFolder { get; set; }
        public bool ShouldOverride { get; set; }
        public bool IgnoreArchiveFolder { get; set; }
    }

    internal class PlatformSpecificFileNode
    {
        public string SourcePath { get; set; }
        public string TargetFolder32 { get; set; }
        public string TargetFolder64 { get; set; }
        public bool ShouldOverride { get; set; }
        public bool IgnoreArchiveFolder { get; set; }
    }

    internal class PlugInNode
    {
        public string SourcePath { get; set; }
    }

    internal class ProfileChangeNode
    {
        public Guid PlugInGuid { get; set; }
        public Version PlugInVersion { get; set; }
    }
}
