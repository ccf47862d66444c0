/*
 * Holds one attribute's name and value, with the value fetched through a caller-supplied lookup,
 * plus its encoded content string and, if requested, an id from the model's constant-string table
 * for that encoded text. Equality and hashing use only name and value, and ordering is ordinal by
 * name, then by value, so sorted order never depends on culture.
 */
using System;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal struct Attribute : IEquatable<Attribute>, IComparable<Attribute>
    {
        #region Fields

        internal readonly string Name;
        internal readonly string Value;
        internal readonly string Encoded;
        internal readonly string Id;

        #endregion

        #region Constructor

        internal Attribute(SymbolConfigDataModel model, string name, Func<string, string> getValue, bool generateId)
        {
            Name = name;
            Value = getValue(name);
            Encoded = SymbolConfigObject.GenerateAttributeContentString(name, Value);
            // When generateId is false, Id stays null, so code that reads Id must have built the
            // attribute with ids enabled.
            if (generateId)
            {
                Id = model.ConstantStringIds.GetOrGenerateUniqueIdFor(Encoded);
            }
            else
            {
                Id = null;
            }
        }

        #endregion

        public override int GetHashCode()
        {
            // The factor 13 usually gives swapped pairs (name "a"/value "b" versus name "b"/value
            // "a") different hashes; in an unchecked context the sum wraps on overflow instead of
            // throwing.
            return Name.GetHashCode() + 13*Value.GetHashCode();
        }

        public bool Equals(Attribute other)
        {
            return Name.Equals(other.Name) && Value.Equals(other.Value);
        }

        public int CompareTo(Attribute other)
        {
            int diff = StringComparer.Ordinal.Compare(Name, other.Name);
            if (diff == 0)
            {
                diff = StringComparer.Ordinal.Compare(Value, other.Value);
            }
            return diff;
        }
    }
}
