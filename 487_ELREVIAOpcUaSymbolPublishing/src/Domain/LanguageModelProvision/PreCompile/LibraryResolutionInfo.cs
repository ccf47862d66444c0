/*
 * Read-only record of one pinned library: its name, its version as text, the company label and the
 * default namespace. It also formats the display name used as a placeholder resolution.
 */
using System;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.PreCompile
{
    internal struct LibraryResolutionInfo
    {
        internal LibraryResolutionInfo(string libName, Version version, string company, string defaultNamespace)
        {
            LibName = libName;
            // Version must be non-null; it is turned into text once here.
            Version = version.ToString();
            Company = company;
            DefaultNamespace = defaultNamespace;
        }

        internal string ToDisplayName()
        {
            return LibName + ", " + Version + " " + "(" + Company + ")";
        }


        internal readonly string LibName;
        internal readonly string Version;
        internal readonly string Company;
        internal readonly string DefaultNamespace;
    }
}
