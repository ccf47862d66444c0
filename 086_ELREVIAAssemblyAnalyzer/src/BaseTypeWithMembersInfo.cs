using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.AssemblyAnalyzer
{
    /// <summary>
    /// Base for types that carry members; members are deduplicated strings, and GetSortedMembers
    /// gives the deterministic order that output should use.
    /// </summary>
    internal abstract class BaseTypeWithMembersInfo : TypeInfo
    {
        // This is a HashSet! This means that there are no duplicate members and the order of the members doesn't matter. But the
        // ordering may change from system to system, so we will use Sort for a deterministic order when retrieving the members.
        // The duplicates may occur because:
        // 1. Different overloads may get mapped to the same signature name
        // 2. Members may occur multiple times when defined in an interface we implement
        private readonly HashSet<string> _members = new HashSet<string>();

        public BaseTypeWithMembersInfo(string fullName, FoundType type, AssemblyInfo info)
            : base(fullName, type, info)
        {

        }

        /// <summary>
        /// The system interface.
        /// </summary>
        public string SystemInterface { get; set; }

        /// <summary>
        /// The type members.
        /// </summary>
        public IEnumerable<string> Members
        {
            get
            {
                return _members;
            }
        }

        /// <summary>
        /// Returns a sorted list of the <see cref="Members"/>.
        /// </summary>
        public IEnumerable<string> GetSortedMembers()
        {
            List<string> list = _members.ToList();
            list.Sort();
            return list;
        }

        /// <summary>
        /// Add member.
        /// </summary>
        /// <param name="member">The member.</param>
        public void AddMember(string member)
        {
            _members.Add(member);
        }
    }
}
