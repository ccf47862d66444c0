/*
 * Chooses how the members of an IEC type are exported for an OPC UA node. Variable and DataType
 * nodes get either a provider for types that wrap a value and properties or one that exports every
 * member read/write. Folders get a folder provider, and all other nodes get the object provider.
 * IsKnownUaType maps an IEC signature to its OPC UA type node so that callers can feed that node
 * into Create.
 */
namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator.TypeMemberProvider
{
    using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
    using static ELREVIA.OpcUaSymbolPublishing.APEnvironment;
    using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess;
    using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
    using Opc.Ua;
    using PELTELOR.ElreVia.Core.LanguageModel;
    
    internal static class ExportedUaTypeMemberProviderFactory
    {
        internal static IExportedTypeMemberProvider Create(IInformationModel infoModel, IAddressSpaceNode asn, ISignature typeSign)
        {
            // The check on the IEC type decides between the value-and-properties provider and
            // exporting every member, and is made only for these two node classes.
            if (asn.NodeClassNumeric == (int)NodeClass.Variable || asn.NodeClassNumeric == (int)NodeClass.DataType)
            {
                if (VariableWithUAPropertiesSupport.Instance.IsIecTypeWithUAPropertiesSupport(typeSign))
                {
                    return new VariableWithUAPropertiesMemberProvider(infoModel, typeSign);
                }
                else
                {
                    return new AllTypeMembersExportedProvider(typeSign, SymbolAccess.ReadWrite);
                }
            }

            // The folder check comes before the object fallback, so folder nodes never get the
            // plain object provider.
            if (APEnvironment.NodeTypeService.IsFolder(infoModel, asn))
            {
                return new FolderTypeMemberProvider(infoModel, asn, typeSign);
            }
            
            return new ObjectTypeMemberProvider(infoModel, asn, typeSign);
        }
        
        /// <summary>
        /// Returns true only if the signature maps to a non-empty OPC UA type id and the
        /// information model holds a node with that id. The out node is null for a null signature
        /// and for an empty id.
        /// </summary>
        internal static bool IsKnownUaType(ISignature typeSign, IInformationModel infoModel, out IAddressSpaceNode typeNode)
        {
            typeNode = null;
            if (typeSign == null)
            {
                return false;
            }

            typeNode = null;
            var uaTypeId = IecLanguageModelService.Instance.OpcUaTypeIdFor(typeSign, infoModel);
            if (string.IsNullOrEmpty(uaTypeId))
            {
                return false;
            }

            typeNode = infoModel.NodeForId(uaTypeId);
            return typeNode != null;
        }
    }
}
