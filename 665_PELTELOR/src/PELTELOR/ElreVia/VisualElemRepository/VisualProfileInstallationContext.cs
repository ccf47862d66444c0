/*
 * Mutable settings for installing a visual profile: profile name, library, main library, element
 * POU name and placeholder path strings, plus a map of element library placeholder definitions,
 * all starting as null.
 */
#region Using Directives

using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{E29FF299-EF19-4F65-8DF6-0A1B89032383}")]
    public class VisualProfileInstallationContext : IVisualProfileInstallationContext, IVisualInstallationContext
    {
        public VisualProfileInstallationContext()
        {
            ProfileName = null;
            Library = null;
            MainLibrary = null;
            ElementPouName = null;
            OptElementLibraryPlaceholderDefinitions = null;
            LibraryPlaceholderPath = null;
        }

        public string ProfileName { get; set; }
        public string Library { get; set; }
        public string MainLibrary { get; set; }
        public string ElementPouName { get; set; }
        /// <summary>
        /// Starts null and stays so unless a caller assigns a map, so readers must handle its
        /// absence.
        /// </summary>
        public Dictionary<string, string> OptElementLibraryPlaceholderDefinitions { get; set; }
        public string LibraryPlaceholderPath { get; set; }
    }
}
