/*
 * Type info fixed to FoundType.Class, keeping its members in BaseTypeWithMembersInfo's set.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    internal class ClassInfo : BaseTypeWithMembersInfo
    {
        public ClassInfo(string fullName, AssemblyInfo info)
            : base(fullName, FoundType.Class, info)
        {

        }
    }
}
