/*
 * Holds a library name and a source position, and defines equality and hashing over both, so two
 * instances naming the same library at the same position compare equal and hash alike.
 */
using PELTELOR.ElreVia.Core.Container;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.PlugIn;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject.Interfaces;
using PELTELOR.ElreVia.LibManObject.Properties;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class NamespaceDefinition
    {
        public string LibraryName { get; set; }
        public ISourcePosition Position { get; set; }
        public override int GetHashCode()
        {
            var hash = LibraryName != null ? LibraryName.GetHashCode() : 0;
            var hash2 = Position != null ? Position.GetHashCode() : 0;
            // Multiplication binds tighter than XOR, so hashes 2 and 3 give 22 ^ 39 = 49.
            return hash*11 ^ hash2*13;
        }

        public override bool Equals(object obj)
        {
            var other = obj as NamespaceDefinition;
            if (other == null)
                return false;
            // Position is compared by reference, because == on an interface type does not call
            // Equals.
            return other.LibraryName == this.LibraryName && other.Position == this.Position;
        }
    }

}
