/*
 * Describes a method as a user-defined type that links back to the POU description defining it,
 * named from the method signature's OrgName.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    public class TypeDescMethod : TypeDescUserDef, ITypeDescMethod
    {
        public TypeDescMethod(ISignature method, TypeDescPou definingSign, TypeDescUserDefId typeDescId, string qualifiedMethodName) : 
            base (method.OrgName, typeDescId )
        {
            DefiningSignature = definingSign;
            // Native and client sizes both take the method signature's size.
            NativeTypeSize = ClientTypeSize = method.Size;
            QualifiedMethodName = qualifiedMethodName;

            // Replaces the TYPE_USERDEF that the base constructor, which runs first, has already
            // set.
            TypeClass = TypeClass.TYPE_NONE;
        }

        /// <summary>
        /// The qualified method name
        /// </summary>
        public string QualifiedMethodName { get; }

        /// <summary>
        /// The POU type description that defines this method.
        /// </summary>
        public ITypeDescUserDef DefiningSignature { get; }

        /// <inheritdoc />
        public override TypeDescClass TypeDescClass => TypeDescClass.METHOD;
        /// <summary>
        /// Overrides the base struct or union choice; IsUnion stays false for methods.
        /// </summary>
        public override string POUTypeClass => "TYPE_POU_FUNCTION";
    }
}
