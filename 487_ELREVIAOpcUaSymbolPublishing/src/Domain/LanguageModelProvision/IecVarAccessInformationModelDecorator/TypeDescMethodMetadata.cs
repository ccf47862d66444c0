/*
 * Read-only metadata for a method type, holding the node ids of its InputArguments and
 * OutputArguments components. The decorator passes the formatted null NodeId for any component it
 * did not find.
 */
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator
{
    public class TypeDescMethodMetadata : ITypeDescMetadata
    {
        public TypeDescMethodMetadata(string inputArgsId, string outputArgsId)
        {
            InputArgumentsId = inputArgsId;
            OutputArgumentsId = outputArgsId;
        }

        public string InputArgumentsId { get; }

        public string OutputArgumentsId { get; }
    }
}
