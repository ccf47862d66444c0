/*
 * Mutable set of installation settings for a visual extension: profile name, library, main
 * library, element POU name, placeholder path, company, extension and version, all strings that
 * stay null until a caller sets them.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{0A68FAA0-5530-4DEF-BA1F-7691ADBF5751}")]
    public class VisualExtensionInstallationContext : IVisualExtensionInstallationContext, IVisualInstallationContext
    {
        /// <summary>
        /// The explicit null assignments equal the auto-property defaults.
        /// </summary>
        public VisualExtensionInstallationContext()
        {
            ProfileName = null;
            Library = null;
            MainLibrary = null;
            ElementPouName = null;
            LibraryPlaceholderPath = null;
            Company = null;
            Extension = null;
            Version = null;
        }

        public string ProfileName { get; set; }
        public string Library { get; set; }
        public string MainLibrary { get; set; }
        public string ElementPouName { get; set; }
        public string LibraryPlaceholderPath { get; set; }
        public string Company { get; set; }
        public string Extension { get; set; }
        public string Version { get; set; }
    }
}
