/*
 * Handles IEC types that wrap an OPC UA variable as a value member and a properties member. The
 * type exports no members of its own: it has an empty type id, size and offset of -1, no access
 * and no exported members or methods. Instead, callers ask for separate providers for the value
 * and properties members. Each of these is resolved from the member's base type to its OPC UA type
 * node and built by the factory.
 */
namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator.TypeMemberProvider
{
    using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
    using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
    using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess;
    using PELTELOR.ElreVia.Core.LanguageModel;
    
    public class VariableWithUAPropertiesMemberProvider : IExportedTypeMemberProvider, IExportedTypeMemberWithUAPropertiesProvider
    {
        private readonly IInformationModel _infoModel;
        private readonly ISignature _typeSign;

        public VariableWithUAPropertiesMemberProvider(IInformationModel infoModel, ISignature typeSign)
        {
            _infoModel = infoModel;
            _typeSign = typeSign;
            ExportedTypeName = typeSign.OrgName;
        }

        /// <summary>
        /// The empty id and the -1 size and offset mean there is no exported UA type or memory
        /// layout of its own.
        /// </summary>
        public string ExportedTypeId { get { return string.Empty; }}
        public string ExportedTypeName { get; }

        public int ExportedTypeSize { get { return -1; } }

        public string ExportedNameFor(IVariable iecVar)
        {
            return iecVar.OrgName;
        }

        public int GetClientMemoryOffset(IVariable iecVar)
        {
            return -1;
        }

        public SymbolAccess GetSymbolAccessOf(IVariable iecVar)
        {
            return SymbolAccess.None;
        }

        /// <summary>
        /// Members are never exported directly; the value and properties members are reached
        /// through ProviderForValueType and ProviderForPropertiesType.
        /// </summary>
        public bool IsExported(IVariable iecVar, IScope5 localVarScope, out IExportedTypeMemberProvider typeMemberProvider)
        {
            typeMemberProvider = null;
            return false;
        }

        public bool IsMethodExported(ISignature iecPou, out IExportedTypeMemberProvider typeMemberProvider)
        {
            typeMemberProvider = null;
            return false;
        }
        
        public IExportedTypeMemberProvider ProviderForValueType(IScope5 scope)
        {
            return CreateProviderForIecType(scope, IecVariableOfValue());
        }
        
        public IExportedTypeMemberProvider ProviderForPropertiesType(IScope5 scope)
        {
            return CreateProviderForIecType(scope, IecVariableOfProperties());
        }

        /// <summary>
        /// Returns null if the member is missing, if its base type is not user-defined in the
        /// scope, or if no information model node is found for the mapped type id. Otherwise the
        /// factory picks the provider from that node's class.
        /// </summary>
        private IExportedTypeMemberProvider CreateProviderForIecType(IScope5 scope, IVariable iecVar)
        {
            if(iecVar == null)
            {
                return null;
            }

            var baseType = IecLanguageModelService.Instance.BaseTypeFor(iecVar.CompiledType);
            ISignature propertiesSign;
            if (!IecLanguageModelService.Instance.IsUserDefType(baseType, scope, out propertiesSign))
            {
                return null;
            }
            
            var propertiesUaTypeId = IecLanguageModelService.Instance.OpcUaTypeIdFor(propertiesSign, _infoModel);
            var propertiesAsn = _infoModel.NodeForId(propertiesUaTypeId);

            if (propertiesAsn == null)
            {
                return null;
            }
            
            return ExportedUaTypeMemberProviderFactory.Create(_infoModel, propertiesAsn, propertiesSign);
        }

        /// <summary>
        /// The members are looked up by the fixed names "value" and "properties" through the
        /// signature indexer.
        /// </summary>
        public IVariable IecVariableOfValue()
        {
            return _typeSign["value"];
        }

        public IVariable IecVariableOfProperties()
        {
            return _typeSign["properties"];
        }
    }
}
