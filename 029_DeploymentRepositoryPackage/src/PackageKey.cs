/*
 * Identifies a package by an optional string and an optional Guid, where two keys are equal when
 * every value set on both sides matches and at least one such shared value exists.
 */
using System;

namespace Deployment.Repository.Package
{
    [System.Diagnostics.DebuggerDisplay("{Id2};{Id}")]
    public sealed class PackageKey
        : IEquatable<PackageKey>
    {
        public string Id2 { get; set; }
        public Guid? Id { get; set; }

        public bool Equals(PackageKey other)
        {
            if (other == null)
                return false;

            if (object.ReferenceEquals(this, other))
                return true;

            // Two keys with neither value set count as equal; otherwise they would fall through to
            // false.
            if (this.Id.HasValue == false && this.Id2 == null && other.Id.HasValue == false && other.Id2 == null)
                return true;

            bool nameGuidEqual = false;
            if (this.Id.HasValue && other.Id.HasValue)
            {
                if (this.Id.Value == other.Id.Value)
                    nameGuidEqual = true;
                else
                    return false;
            }

            bool globalNameEqual = false;
            if (this.Id2 != null && other.Id2 != null)
            {
                if (this.Id2 == other.Id2)
                    globalNameEqual = true;
                else
                    return false;
            }

            // True only when some value set on both sides matched: Id2 "a" with Id g equals Id2
            // "a" with no Id, but an Id-only key never equals an Id2-only key.
            return nameGuidEqual | globalNameEqual;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PackageKey);
        }

        public override int GetHashCode()
        {
            // Keys may match on either value alone, so no single value can be hashed consistently.
            return 0;
        }

        public override string ToString()
        {
            return string.Format("Id2={0};Id={1}", this.Id2??"N/A", this.Id.HasValue ? this.Id.Value.ToString() : "N/A");
        }
    }
}
