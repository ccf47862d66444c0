/*
 * Describes why one SMI access failed. The private constructor is reached only through one static
 * factory per ErrorType, which fixes what goes with each kind: the creating, writing and reading
 * failures carry an error object or exception, the timeout carries nothing, and a negative
 * response carries an IoLinkError. Boolean properties test the classification, and GetText turns
 * it into a resource message.
 */
using System;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors
{
  public class SmiAccessError
  {
    private SmiAccessError(ErrorType classification, object errorOrException, IoLinkError ioLinkError)
    {
      Classification = classification;

      Error = errorOrException;

      IoLinkError = ioLinkError;
    }

    /// <summary>
    /// Returns the resource text for the classification; a value outside the six cases falls
    /// through and yields an empty string.
    /// </summary>
    public string GetText()
    {
      var result = string.Empty;

      switch (Classification)
      {
        case ErrorType.CreatingRequestFrameFailed:
          result = Resource.SmiAccessError_CreatingRequestFrameFailed;
          break;

        case ErrorType.CreatingRequestSmiAccessValueFailed:
          result = Resource.SmiAccessError_CreatingRequestSmiAccessValueFailed;
          break;

        case ErrorType.WritingRequestSmiAccessValueFailed:
          result = Resource.SmiAccessError_WritingRequestSmiAccessValueFailed;
          break;

        case ErrorType.ReadingResponseSmiAccessValueFailed:
          result = Resource.SmiAccessError_ReadingResponseSmiAccessValueFailed;
          break;

        case ErrorType.TimeoutWhileWaitingForValidResponse:
          result = Resource.SmiAccessError_TimeoutWhileWaitingForValidResponse;
          break;

        case ErrorType.NegativeResponseFrameReceived:
          result = Resource.SmiAccessError_NegativeResponseFrameReceived;

          // The IoLink reason is appended only when an IoLinkError exists and its text is
          // non-empty, so a message "M" with reason "R" becomes "M: R", and with no reason it
          // stays "M".
          if (IoLinkError != null)
          {
            var ioLinkReason = IoLinkError.GetText();

            if (!string.IsNullOrEmpty(ioLinkReason))
            {
              result += ": " + ioLinkReason;
            }
          }
          break;
      }

      return result;
    }

    public enum ErrorType
    {
      CreatingRequestFrameFailed,
      CreatingRequestSmiAccessValueFailed,
      WritingRequestSmiAccessValueFailed,
      ReadingResponseSmiAccessValueFailed,
      TimeoutWhileWaitingForValidResponse,
      NegativeResponseFrameReceived,
    }

    /// <summary>
    /// Each factory is paired with a flag of the same name, and the later factories follow the same
    /// pattern for their own ErrorType.
    /// </summary>
    public static SmiAccessError GetInstance_CreatingRequestFrameFailed(object errorOrException)
    {
      return new SmiAccessError(ErrorType.CreatingRequestFrameFailed, errorOrException, null);
    }

    public bool CreatingRequestFrameFailed => Classification == ErrorType.CreatingRequestFrameFailed;

    public static SmiAccessError GetInstance_CreatingRequestSmiAccessValueFailed(object errorOrException)
    {
      return new SmiAccessError(ErrorType.CreatingRequestSmiAccessValueFailed, errorOrException, null);
    }

    public bool CreatingRequestSmiAccessValueFailed => Classification == ErrorType.CreatingRequestSmiAccessValueFailed;

    public static SmiAccessError GetInstance_WritingRequestSmiAccessValueFailed(object errorOrException)
    {
      return new SmiAccessError(ErrorType.WritingRequestSmiAccessValueFailed, errorOrException, null);
    }

    public bool WritingRequestSmiAccessValueFailed => Classification == ErrorType.WritingRequestSmiAccessValueFailed;

    public static SmiAccessError GetInstance_ReadingResponseSmiAccessValueFailed(object errorOrException)
    {
      return new SmiAccessError(ErrorType.ReadingResponseSmiAccessValueFailed, errorOrException, null);
    }

    public bool ReadingResponseSmiAccessValueFailed => Classification == ErrorType.ReadingResponseSmiAccessValueFailed;

    public static SmiAccessError GetInstance_TimeoutWhileWaitingForValidResponse()
    {
      return new SmiAccessError(ErrorType.TimeoutWhileWaitingForValidResponse, null, null);
    }

    public bool TimeoutWhileWaitingForValidResponse => Classification == ErrorType.TimeoutWhileWaitingForValidResponse;

    public static SmiAccessError GetInstance_NegativeResponseFrameReceived(IoLinkError ioLinkError)
    {
      return new SmiAccessError(ErrorType.NegativeResponseFrameReceived, null, ioLinkError);
    }

    public bool NegativeResponseFrameReceived => Classification == ErrorType.NegativeResponseFrameReceived;

    public ErrorType Classification { get; }

    /// <summary>
    /// Holds whatever was passed to the factory, which may be an exception or another object; it is
    /// null for the timeout and negative-response kinds.
    /// </summary>
    public object Error { get; }

    /// <summary>
    /// Null when Error is null or not an Exception, so callers that need the raw object should read
    /// Error.
    /// </summary>
    public Exception Exception => Error as Exception;

    /// <summary>
    /// Set only by the negative-response factory; null for every other kind.
    /// </summary>
    public IoLinkError IoLinkError { get; }
  }
}
