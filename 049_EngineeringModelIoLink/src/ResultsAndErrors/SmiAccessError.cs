/*
 * Describes why one SMI access failed. The private constructor is reached only through one static
 * factory per ErrorType. Each factory stores the classification with an error object, an
 * IoLinkError, or neither. GetText turns the classification into a localized message, and one bool
 * property per case lets callers test the kind without comparing the enum.
 */
using System;
using Engineering.Model.IoLink.ResultsAndErrors;

namespace Engineering.Model.IoLink.ResultsAndErrors
{
    public class SmiAccessError
    {
        /// <summary>
        /// Each member has a matching GetInstance_ factory and a bool property of the same name.
        /// </summary>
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
        /// Private so instances come only from the factories, which decide whether Error or
        /// IoLinkError is filled for each classification.
        /// </summary>
        private SmiAccessError(ErrorType classification, object errorOrException, IoLinkError ioLinkError)
        {
            Classification = classification;
            Error = errorOrException;
            IoLinkError = ioLinkError;
        }


        /// <summary>
        /// Looks up the resource string for the classification. Because ret starts empty, a
        /// classification without a case returns an empty string. ResourceManager.GetString returns
        /// null when the key is missing from the resource set, so the result can be null.
        /// </summary>
        public string GetText()
        {
            var ret = string.Empty;

            switch(Classification)
            {
                case ErrorType.CreatingRequestFrameFailed:
                    ret = Resource.SmiAccessError_CreatingRequestFrameFailed;
                    break;
                case ErrorType.CreatingRequestSmiAccessValueFailed:
                    ret = Resource.SmiAccessError_CreatingRequestSmiAccessValueFailed;
                    break;
                case ErrorType.WritingRequestSmiAccessValueFailed:
                    ret = Resource.SmiAccessError_WritingRequestSmiAccessValueFailed;
                    break;
                case ErrorType.ReadingResponseSmiAccessValueFailed:
                    ret = Resource.SmiAccessError_ReadingResponseSmiAccessValueFailed;
                    break;
                case ErrorType.TimeoutWhileWaitingForValidResponse:
                    ret = Resource.SmiAccessError_TimeoutWhileWaitingForValidResponse;
                    break;
                case ErrorType.NegativeResponseFrameReceived:
                    ret = Resource.SmiAccessError_NegativeResponseFrameReceived;
                    // Only this case appends detail: with a non-empty IoLinkError text the result
                    // is the base message, then ": ", then that text. An empty or missing
                    // IoLinkError text leaves the base message unchanged.
                    if (IoLinkError != null)
                    {
                        var ioLinkErrorText = IoLinkError.GetText();
                        if (!string.IsNullOrEmpty(ioLinkErrorText))
                        {
                            ret += ": " + ioLinkErrorText;
                        }
                    }
                    break;
            }

            return ret;
        }


        // CreatingRequestFrameFailed (errorOrException)
        public static SmiAccessError GetInstance_CreatingRequestFrameFailed(object errorOrException)
        {
            return new SmiAccessError(ErrorType.CreatingRequestFrameFailed, errorOrException, null);
        }
        public bool CreatingRequestFrameFailed
        {
            get { return Classification == ErrorType.CreatingRequestFrameFailed; }
        }


        // CreatingRequestSmiAccessValueFailed (errorOrException)
        public static SmiAccessError GetInstance_CreatingRequestSmiAccessValueFailed(object errorOrException)
        {
            return new SmiAccessError(ErrorType.CreatingRequestSmiAccessValueFailed, errorOrException, null);
        }
        public bool CreatingRequestSmiAccessValueFailed
        {
            get { return Classification == ErrorType.CreatingRequestSmiAccessValueFailed; }
        }


        // WritingRequestSmiAccessValueFailed (errorOrException)
        public static SmiAccessError GetInstance_WritingRequestSmiAccessValueFailed(object errorOrException)
        {
            return new SmiAccessError(ErrorType.WritingRequestSmiAccessValueFailed, errorOrException, null);
        }
        public bool WritingRequestSmiAccessValueFailed
        {
            get { return Classification == ErrorType.WritingRequestSmiAccessValueFailed; }
        }


        // ReadingResponseSmiAccessValueFailed (errorOrException)
        public static SmiAccessError GetInstance_ReadingResponseSmiAccessValueFailed(object errorOrException)
        {
            return new SmiAccessError(ErrorType.ReadingResponseSmiAccessValueFailed, errorOrException, null);
        }
        public bool ReadingResponseSmiAccessValueFailed
        {
            get { return Classification == ErrorType.ReadingResponseSmiAccessValueFailed; }
        }


        // TimeoutWhileWaitingForValidResponse
        public static SmiAccessError GetInstance_TimeoutWhileWaitingForValidResponse()
        {
            // A timeout carries neither an error object nor an IoLinkError.
            return new SmiAccessError(ErrorType.TimeoutWhileWaitingForValidResponse, null, null);
        }
        public bool TimeoutWhileWaitingForValidResponse
        {
            get { return Classification == ErrorType.TimeoutWhileWaitingForValidResponse; }
        }


        // NegativeResponseFrameReceived (ioLinkError)
        public static SmiAccessError GetInstance_NegativeResponseFrameReceived(IoLinkError ioLinkError)
        {
            // Error stays null here, so Exception is null for this case.
            return new SmiAccessError(ErrorType.NegativeResponseFrameReceived, null, ioLinkError);
        }
        public bool NegativeResponseFrameReceived
        {
            get { return Classification == ErrorType.NegativeResponseFrameReceived; }
        }


        public ErrorType Classification { get; }
        public object Error { get; }
        /// <summary>
        /// Null unless Error holds an Exception; an error object of another type is still available
        /// through Error.
        /// </summary>
        public Exception Exception => Error as Exception;
        public IoLinkError IoLinkError { get; }
    }
}
