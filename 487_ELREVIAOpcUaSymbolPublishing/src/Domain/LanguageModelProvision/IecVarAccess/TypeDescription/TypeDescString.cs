using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    /// <summary>
    /// A class to represent Strings of any kind.
    /// </summary>
    public class TypeDescString : TypeDescSimple, ITypeDescString
    {
        /// <summary>
        /// typeName is not stored; the string is described by its type class and size alone.
        /// </summary>
        public TypeDescString(TypeClass typeClass, int size, string typeName) : base(typeClass, size)
        {
        }
    }
}
