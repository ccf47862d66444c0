/*
 * Fixed set of 18 named suffixes with indexes 0 to 17. The private constructor allows no instances
 * beyond these static fields. Static initializers run in textual order, so each constructor call
 * appends its "_" + name string to ALL_SUFFIX_STRINGS. That gives every suffix an array position
 * equal to its Index: for example, ALL_SUFFIX_STRINGS[1] is "_Vars". The implicit conversions let
 * a SuffixType be used directly as its int Index or as its bare Name.
 */
using System.Linq;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal sealed class SuffixType
    {
        internal static readonly SuffixType Branches = new SuffixType(0, "Branches");
        internal static readonly SuffixType Vars = new SuffixType(1, "Vars");
        internal static readonly SuffixType Props = new SuffixType(2, "Props");
        internal static readonly SuffixType Itf = new SuffixType(3, "Itf");
        internal static readonly SuffixType Root = new SuffixType(4, "Root");
        internal static readonly SuffixType RootItf = new SuffixType(5, "RootItf");
        internal static readonly SuffixType Components = new SuffixType(6, "Components");
        internal static readonly SuffixType ComponentsPtr = new SuffixType(7, "ComponentsPtr");
        internal static readonly SuffixType PropertyInfo = new SuffixType(8, "PropertyInfo");
        internal static readonly SuffixType Attributes = new SuffixType(9, "Attributes");
        internal static readonly SuffixType EnumMembers = new SuffixType(10, "EnumMembers");
        internal static readonly SuffixType EnumMemberAttributes = new SuffixType(11, "EnumMemberAttributes");
        internal static readonly SuffixType Call = new SuffixType(12, "Call");
        internal static readonly SuffixType CallParameters = new SuffixType(13, "CallParameters");
        internal static readonly SuffixType Executables = new SuffixType(14, "Executables");
        internal static readonly SuffixType CallMember = new SuffixType(15, "CallMember");
        internal static readonly SuffixType SortedComponentsPtr = new SuffixType(16, "SortedComponentsPtr");
        internal static readonly SuffixType None = new SuffixType(17, "None");

        internal static string[] ALL_SUFFIX_STRINGS { get; private set; }

        SuffixType(int index, string name)
        {
            Name = name;
            Index = index;
            SuffixString = "_" + name;
            // The first instance creates the array, and each later one builds a new array with its
            // string added at the end.
            if (ALL_SUFFIX_STRINGS == null)
                ALL_SUFFIX_STRINGS = new[] { SuffixString };
            else
                ALL_SUFFIX_STRINGS = ALL_SUFFIX_STRINGS.Concat(new[] { SuffixString }).ToArray();
        }

        public static implicit operator int(SuffixType type)
        {
            return type.Index;
        }

        /// <summary>
        /// This gives the bare name without the underscore: SuffixType.Vars converts to "Vars",
        /// while its SuffixString is "_Vars".
        /// </summary>
        public static implicit operator string(SuffixType type)
        {
            return type.Name;
        }

        public override string ToString()
        {
            return Name;
        }

        internal readonly string Name;
        internal readonly string SuffixString;
        internal readonly int Index;
    }
}
