/*
 * Exports the members of a folder node's IEC type. Member lookups go first to an inner object type
 * provider. If that provider rejects a variable, the variable can still be exported when it is of
 * a user-defined type, carries a non-empty OPC UA member name attribute and maps to a known OPC UA
 * type. The provider for such a child is then built by the factory, so folders can nest other
 * folders or objects.
 */
namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator.TypeMemberProvider
{
    using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
    using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
    using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess;
    using PELTELOR.ElreVia.Core.LanguageModel;

    internal class FolderTypeMemberProvider: IExportedTypeMemberProvider
    {
        private readonly IInformationModel _infoModel;
        private readonly ObjectTypeMemberProvider _objectTypeMemberProvider;

        public string ExportedTypeId { get; }
        public string ExportedTypeName { get; }

        /// <summary>
        /// A folder reports its type size as 0.
        /// </summary>
        public int ExportedTypeSize { get { return 0; } }

        
        internal FolderTypeMemberProvider(IInformationModel infoModel, IAddressSpaceNode asn, ISignature typeSign)
        {
            _infoModel = infoModel;
            _objectTypeMemberProvider = new ObjectTypeMemberProvider(infoModel, asn, typeSign);
                
            ExportedTypeId = asn.NodeIdFormatted;
            ExportedTypeName = typeSign.OrgName;
        }

        /// <summary>
        /// A variable accepted by the inner object provider is returned with that provider's
        /// result. Otherwise the checks run in order (user-defined type, export name, known UA
        /// type), and the first one that fails returns false.
        /// </summary>
        public bool IsExported(IVariable iecVar, IScope5 localVarScope, out IExportedTypeMemberProvider typeMemberProvider)
        {
            if(_objectTypeMemberProvider.IsExported(iecVar, localVarScope, out typeMemberProvider))
            {
                return true;
            }
            
            ISignature childSignature;
            if(!IecLanguageModelService.Instance.IsUserDefType(iecVar, localVarScope, out childSignature))
            {
                return false;
            }
            
            string varExportName;
            if(!HasExportName(iecVar, out varExportName))
            {
                return false;
            }

            IAddressSpaceNode childAsn;
            if (!ExportedUaTypeMemberProviderFactory.IsKnownUaType(childSignature, _infoModel, out childAsn))
            {
                return false;
            }
            
            typeMemberProvider = ExportedUaTypeMemberProviderFactory.Create(_infoModel, childAsn, childSignature);
            return true;
        }

        /// <summary>
        /// A missing attribute is treated like an empty value, and both give false.
        /// </summary>
        private static bool HasExportName(IVariable iecVar, out string exportName)
        {
            exportName = iecVar.HasAttribute("opcua.mapping.member.name")
                ? iecVar.GetAttributeValue("opcua.mapping.member.name")
                : string.Empty;

            return !string.IsNullOrEmpty(exportName);
        }


        /// <summary>
        /// Folders never export methods.
        /// </summary>
        public bool IsMethodExported(ISignature iecPou, out IExportedTypeMemberProvider typeMemberProvider)
        {
            typeMemberProvider = null;
            return false;
        }

        public string ExportedNameFor(IVariable iecVar)
        {
            return iecVar.OrgName;
        }

        /// <summary>
        /// The offset is the variable's offset within its data location.
        /// </summary>
        public int GetClientMemoryOffset(IVariable iecVar)
        {
            return iecVar.DataLocation.Offset;
        }

        /// <summary>
        /// Access rights follow the same rule the object provider uses.
        /// </summary>
        public SymbolAccess GetSymbolAccessOf(IVariable iecVar)
        {
            return ObjectTypeMemberProvider.SymbolAccessOf(iecVar);
        }
    }			
}
