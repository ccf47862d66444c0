/*
 * Describes a user-defined enum, named from the signature's OrgName, and overrides both member
 * hooks of TypeDescUserDef.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    public class TypeDescEnum : TypeDescUserDef, ITypeDescEnum
    {
        /// <inheritdoc />
        public override TypeDescClass TypeDescClass => TypeDescClass.ENUM;

        internal TypeDescEnum(ISignature sign, TypeDescUserDefId typeDescId) : 
            base(sign.OrgName, typeDescId)
        {
        }

        internal override ICompiledType GetMemberType(_IVariable var)
        {
            // Members are typed by the enum's base type; the result is null when the compiled type
            // is not an IEnumType2.
            return (var.CompiledType as IEnumType2)?.BaseType;
        }

        internal override int GetMemoryOffset(_IVariable var)
        {
            // Returns -1 for every variable instead of its data location offset.
            return -1;
        }
    }
}
