/*
 * Holds a placeholder name together with the choice of whether to resolve it to the newest
 * version, and orders such entries by name. Equality and hashing use only the name, so two entries
 * for the same placeholder count as equal whatever their flag.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor.Placeholder.UnboundPlaceholder
{
    /// <summary>
    /// Placeholder name and resolution info collector.
    /// </summary>
    internal sealed class ResolutionInformation
    {
        internal string Placeholder { get; private set; }

        internal bool ResolveToNewestVersion { get; set; }

        internal ResolutionInformation(string stPlaceholder)
        {
            Placeholder = stPlaceholder;
        }

        public override int GetHashCode()
        {
            return Placeholder.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            ResolutionInformation p = obj as ResolutionInformation;

            if (p == null)
                return false;

            return this.Placeholder.Equals(p.Placeholder);
        }
    }

    internal sealed class ResolutionInformationComparer : IComparer<ResolutionInformation>
    {
        internal static ResolutionInformationComparer Instance { get; } = new ResolutionInformationComparer();

        private ResolutionInformationComparer()
        {
        }

        public int Compare(ResolutionInformation x, ResolutionInformation y)
        {
            // Uses string.CompareTo on the names, so "Alpha" sorts before "Beta".
            return x.Placeholder.CompareTo(y.Placeholder);
        }
    }
}
