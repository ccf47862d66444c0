using System;

namespace Deployment.Repository.Versioning
{
    /// <summary>Compares versions as they are values of <see cref="Version"/>.</summary>
    public class VersionComparer : System.Collections.Generic.IComparer<Version>
    {
        /// <summary>An instance of this type.</summary>
        public static readonly VersionComparer Instance = new VersionComparer();

        private VersionComparer() { }

        /// <summary>Implements <see cref="System.Collections.Generic.IComparer{T}.Compare"/>.</summary>
        public int Compare(Version x, Version y)
        {
            // Relies on the Version operators, under which null is less than any instance and two
            // nulls are equal.
            if (x > y) return (1);
            if (x == y) return (0);
            return (-1);
        }
    }
}
