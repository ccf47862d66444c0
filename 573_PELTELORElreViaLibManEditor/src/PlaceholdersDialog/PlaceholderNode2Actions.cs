/*
 * Carries the menu data GetActions gathers for one placeholder: a reset label, other versions,
 * candidate names, and the current library's title and company.
 */
namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    using System;

    internal class PlaceholderNode2Actions
    {
        public string Reset { get; set; }

        public Version[] OtherVersions { get; set; }

        public string[] Candidates { get; set; }

        public string Title { get; set; }

        public string Company { get; set; }
    }
}
