/*
 * Type info fixed to FoundType.Interface, keeping its members in BaseTypeWithMembersInfo's set.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    internal class InterfaceInfo : BaseTypeWithMembersInfo
    {
        public InterfaceInfo(string fullName, AssemblyInfo info)
            : base(fullName, FoundType.Interface, info)
        {

        }
    }
}
