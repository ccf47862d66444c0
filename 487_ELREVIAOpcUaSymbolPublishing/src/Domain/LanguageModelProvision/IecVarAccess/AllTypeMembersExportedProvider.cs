/*
 * Applies an export-everything policy: every variable and method is reported as exported under its
 * original name, with the one SymbolAccess given at construction. When a variable's base type is a
 * user-defined or enum type, a new provider of the same kind is built from that type's signature,
 * looked up in the given scope. This way nested members follow the same policy down the type tree.
 */
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
    public class AllTypeMembersExportedProvider : IExportedTypeMemberProvider
    {
        private readonly PELTELOR.ElreVia.Core.LanguageModel.ISignature _typeSign;
        private readonly SymbolAccess _defaultSymbolAccess;

        public string ExportedTypeId => string.Empty;

        public string ExportedTypeName => _typeSign.OrgName;

        public int ExportedTypeSize => _typeSign.Size;

        public AllTypeMembersExportedProvider(PELTELOR.ElreVia.Core.LanguageModel.ISignature typeSign, SymbolAccess defaultAccess)
        {
            _typeSign = typeSign;
            _defaultSymbolAccess = defaultAccess;
        }

        public bool IsExported(IVariable iecVar, PELTELOR.ElreVia.Core.LanguageModel.IScope5 localVarScope, out IExportedTypeMemberProvider typeMemberProvider)
        {
            ISignature theTypeSign = null;

            var baseType = IecLanguageModelService.Instance.BaseTypeFor(iecVar.CompiledType);

            if (baseType is IUserdefType userdef)
            {
                theTypeSign = localVarScope[userdef.SignatureId];
            }
            else if (baseType is IEnumType2 enumType)
            {
                theTypeSign = localVarScope[enumType.SignatureId];
            }

            // Variables of other base types still count as exported but get a null member
            // provider, as does a type whose signature the scope lookup does not return.
            typeMemberProvider = theTypeSign != null ? new AllTypeMembersExportedProvider(theTypeSign, _defaultSymbolAccess) : null;

            return true;
        }

        public bool IsMethodExported(ISignature iecPou, out IExportedTypeMemberProvider typeMemberProvider)
        {
            // The method's own signature becomes the type of the new provider, which carries the
            // same default access.
            typeMemberProvider = new AllTypeMembersExportedProvider(iecPou, _defaultSymbolAccess);
            return true;
        }

        public string ExportedNameFor(IVariable iecVar)
        {
            return iecVar.OrgName;
        }

        public int GetClientMemoryOffset(IVariable iecVar)
        {
            // -1 marks a variable that has no DataLocation.
            return iecVar.DataLocation?.Offset ?? -1;
        }


        public SymbolAccess GetSymbolAccessOf(IVariable iecVar)
        {
            return _defaultSymbolAccess;
        }
    }
}
