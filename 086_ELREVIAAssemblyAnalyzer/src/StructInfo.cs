/*
 * Type info fixed to FoundType.Struct, keeping its members in BaseTypeWithMembersInfo's set.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    internal class StructInfo : BaseTypeWithMembersInfo
    {
        public StructInfo(string fullName, AssemblyInfo info)
            : base(fullName, FoundType.Struct, info)
        {

        }
    }
}
