/*
 * Holds a compiler version range as a lower and an upper Version, using the all-zero and
 * all-int.MaxValue versions as open bounds. A range is built either from two optional versions or
 * from a text spec that is empty, "from" or "from-to". ToString writes the same three shapes back,
 * so a fully open range prints as an empty string and parses back to itself.
 */
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class CompilerVersionRange : ICompilerVersionRange, IEquatable<CompilerVersionRange>
    {
        internal static readonly Version MIN_VERSION = new Version(0, 0, 0, 0);

        internal static readonly Version MAX_VERSION = new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue);

        /// <summary>
        /// Minimum compiler version for which the library is defined. May be <see cref="MIN_VERSION"/> to say it applies to all compiler versions below <see cref="ToVersion"/>.
        /// </summary>
        public Version FromVersion { get; }

        /// <summary>
        /// Maximum compiler version for which the library is defined. May be <see cref="MAX_VERSION"/> to say it applies to all compiler versions above <see cref="FromVersion"/>.
        /// </summary>
        public Version ToVersion { get; }

        /// <summary>
        /// Any exception from parsing the spec is swallowed and reported as false with a null
        /// result, such as Version.Parse failing on the empty upper part of "1.2-".
        /// </summary>
        public static bool TryParse(string stCompilerVersion, out CompilerVersionRange compilerVersionRange)
        {
            try
            {
                compilerVersionRange = new CompilerVersionRange(stCompilerVersion);
                return true;
            }
            catch
            {
                compilerVersionRange = null;
                return false;
            }
        }

        internal CompilerVersionRange(Version fromVersion, Version toVersion)
        {
            FromVersion = fromVersion ?? MIN_VERSION;
            ToVersion = toVersion ?? MAX_VERSION;
        }

        internal CompilerVersionRange(string spec)
        {
            if (string.IsNullOrWhiteSpace(spec))
            {
                FromVersion = MIN_VERSION;
                ToVersion = MAX_VERSION;
                return;
            }

            // Only the first hyphen splits the spec: "1.0-2.0" gives 1.0 to 2.0, while
            // "1.0-2.0-3.0" passes "2.0-3.0" to Version.Parse, which throws.
            int hyphen = spec.IndexOf('-');
            if (hyphen >= 0)
            {
                FromVersion = Version.Parse(spec.Substring(0, hyphen));
                ToVersion = Version.Parse(spec.Substring(hyphen + 1));
            }
            else
            {
                // A spec without a hyphen is a lower bound only, so "3.1" means 3.1 and above.
                FromVersion = Version.Parse(spec);
                ToVersion = MAX_VERSION;
            }
        }

        public bool Equals(CompilerVersionRange rhs) => rhs != null && rhs.FromVersion == FromVersion && rhs.ToVersion == ToVersion;
        public override bool Equals(object obj) => Equals(obj as CompilerVersionRange);
        public override int GetHashCode() => FromVersion.GetHashCode() ^ ToVersion.GetHashCode();

        public override string ToString()
        {
            if (FromVersion == MIN_VERSION && ToVersion == MAX_VERSION)
            {
                return string.Empty;
            }
            else if (ToVersion == MAX_VERSION)
            {
                return FromVersion.ToString();
            }
            else
            {
                return string.Format("{0}-{1}", FromVersion, ToVersion);
            }
        }
    }
}
