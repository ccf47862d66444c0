/*
 * Describes why a command write failed: the command's parameter was not found, its value could not
 * be created, or the parameter write itself failed. Instances come only from one static factory
 * per ErrorType. Only the ParameterWriteErrorOccured factory stores a ParameterWriteError; the
 * other factories leave it null. A bool property per case tests the classification.
 */
using Engineering.Model.IoLink.ResultsAndErrors;

namespace Engineering.Model.IoLink.ResultsAndErrors
{
    public class WriteCommandError
    {
        public enum ErrorType
        {
            SystemCommandParameterNotFound,
            SystemCommandValueCreationFailed,
            ParameterWriteErrorOccured,
        }


        private WriteCommandError(ErrorType errorType, ParameterWriteError parameterWriteError)
        {
            Classification = errorType;
            ParameterWriteError = parameterWriteError;
        }


        // SystemCommandParameterNotFound
        public static WriteCommandError GetInstance_SystemCommandParameterNotFound()
        {
            return new WriteCommandError(ErrorType.SystemCommandParameterNotFound, null);
        }
        public bool SystemCommandParameterNotFound
        {
            get { return Classification ==  ErrorType.SystemCommandParameterNotFound; }
        }


        // SystemCommandValueCreationFailed
        public static WriteCommandError GetInstance_SystemCommandValueCreationFailed()
        {
            return new WriteCommandError(ErrorType.SystemCommandValueCreationFailed, null);
        }
        public bool SystemCommandValueCreationFailed
        {
            get { return Classification == ErrorType.SystemCommandValueCreationFailed; }
        }


        // ParameterWriteErrorOccured (parameterWriteError)
        public static WriteCommandError GetInstance_ParameterWriteErrorOccured(ParameterWriteError parameterWriteError)
        {
            // The given parameterWriteError is stored as is, including null.
            return new WriteCommandError(ErrorType.ParameterWriteErrorOccured, parameterWriteError);
        }
        public bool ParameterWriteErrorOccured
        {
            get { return Classification == ErrorType.ParameterWriteErrorOccured; }
        }


        public ErrorType Classification { get; }
        public ParameterWriteError ParameterWriteError { get; }
    }
}
