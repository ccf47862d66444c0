/*
 * Chooses the provider class from the transfer type and passes all the other arguments through
 * unchanged; a type that is neither File nor Streaming yields null, so callers have to check the
 * result before use.
 */
namespace PELTELOR.ElreVia.VisualElem.Input
{
    internal class FileTransferInputActionLanguageModelProviderFactory
    {
        /// <summary>
        /// Each call builds a new provider, so each one gets its own declared-variable enumerator.
        /// </summary>
        public IFileTransferInputActionLanguageModelProvider Create(TransferType type,
                                                                    TransferDirection direction,
                                                                    IInputCodeGenerationData data,
                                                                    string plcObjName,
                                                                    string controlFlags,
                                                                    string transferActiveVar,
                                                                    string transferSuccessfulVar,
                                                                    string errorCodeVar,
                                                                    bool dialog)
        {
            switch (type)
            {
                case TransferType.File:
                    return new FileTransferInputActionLanguageModelProvider(direction, data, plcObjName, controlFlags, transferActiveVar, transferSuccessfulVar, errorCodeVar, dialog);
                case TransferType.Streaming:
                    return new StreamingTransferInputActionLanguageModelProvider(direction, data, plcObjName, controlFlags, transferActiveVar, transferSuccessfulVar, errorCodeVar, dialog);
                default:
                    return null;
            }
        }
    }
}
