/*
 * Explains why a system command write failed, using the same pattern as SmiAccessError: a private
 * constructor reached through one factory per ErrorType, plus a flag for each kind. Only the
 * ParameterWriteErrorOccured factory attaches a ParameterWriteError; the other two leave it null.
 */
namespace Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors
{
  public class WriteCommandError
  {
    private WriteCommandError(ErrorType errorType, ParameterWriteError parameterWriteError)
    {
      Classification = errorType;

      ParameterWriteError = parameterWriteError;
    }

    public enum ErrorType
    {
      SystemCommandParameterNotFound,
      SystemCommandValueCreationFailed,
      ParameterWriteErrorOccured
    }

    public static WriteCommandError GetInstance_SystemCommandParameterNotFound()
    {
      return new WriteCommandError(ErrorType.SystemCommandParameterNotFound, null);
    }

    public bool SystemCommandParameterNotFound => Classification == ErrorType.SystemCommandParameterNotFound;

    public static WriteCommandError GetInstance_SystemCommandValueCreationFailed()
    {
      return new WriteCommandError(ErrorType.SystemCommandValueCreationFailed, null);
    }

    public bool SystemCommandValueCreationFailed => Classification == ErrorType.SystemCommandValueCreationFailed;

    public static WriteCommandError GetInstance_ParameterWriteErrorOccured(ParameterWriteError parameterWriteError)
    {
      return new WriteCommandError(ErrorType.ParameterWriteErrorOccured, parameterWriteError);
    }

    public bool ParameterWriteErrorOccured => Classification == ErrorType.ParameterWriteErrorOccured;

    public ErrorType Classification { get; }

    /// <summary>
    /// Null unless Classification is ParameterWriteErrorOccured.
    /// </summary>
    public ParameterWriteError ParameterWriteError { get; }
  }
}
