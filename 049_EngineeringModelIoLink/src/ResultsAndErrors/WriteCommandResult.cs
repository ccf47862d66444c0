/*
 * Pairs a command's parameter write result with its WriteCommandError; WriteBlockResult treats a
 * null result or a non-null error as a failed command.
 */
namespace Engineering.Model.IoLink.ResultsAndErrors
{
    public class WriteCommandResult
    {
        public WriteCommandResult(ParameterWriteResult parameterWriteResult, WriteCommandError writeCommandError)
        {
            ParameterWriteResult = parameterWriteResult;
            WriteCommandError = writeCommandError;
        }


        public ParameterWriteResult ParameterWriteResult { get; }


        public WriteCommandError WriteCommandError { get; }
    }
}
