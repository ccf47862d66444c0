/*
 * Plain data holders that the XML readers fill from a package manifest and the updater consumes.
 * They describe ordinary and platform-specific files to copy, plug-ins to install, and plug-in
 * version constraints to write into profiles. They carry no behavior or validation of their own.
 */
using System;

namespace PackageManagerSelfUpdater
{
    internal class FileNode
    {
        public string SourcePath { get; set; }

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
