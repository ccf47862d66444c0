/*
 * Type info fixed to FoundType.Delegate; it has no member set and only adds Method, a settable
 * signature string.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    internal class DelegateInfo : TypeInfo
    {
        public DelegateInfo(string fullName, AssemblyInfo info)
            : base(fullName, FoundType.Delegate, info)
        {

        }

        /// <summary>
        /// The invoke method signature.
        /// </summary>
        public string Method { get; set; }
    }
}
