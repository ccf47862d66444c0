/*
 * Type-level OPC UA metadata: the node id of the type and, for structures whose DataType has a
 * binary encoding, that encoding's node id.
 */
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator
{
    public class TypeDescMetadata : ITypeDescMetadata
    {
        public string TypeId { get; set; }
        public string EncodingId { get; set; }
    }
}
