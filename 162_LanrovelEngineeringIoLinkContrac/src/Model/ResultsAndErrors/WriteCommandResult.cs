/*
 * Holds the write result of one system command together with its error; WriteBlockResult treats a
 * non-null WriteCommandError, or a null result object, as a failed command.
 */
namespace Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors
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
