/*
 * Models the outcome of reading or writing a single IO-Link parameter. ParameterAccessResult keeps
 * the SMI access result, the parameter or parameter value, and an untyped error;
 * ParameterReadResult and ParameterWriteResult narrow that error to ParameterReadError or
 * ParameterWriteError. Each error class is created only through its static factories, which set a
 * Classification and fill just the slot that kind needs. GetText turns the classification into a
 * resource text and appends detail from the nested SMI error or the invalid value where one is
 * available. A write error can wrap a read error when the read before the write has failed.
 */
using System;
using System.Linq;

// ReSharper disable VirtualMemberCallInConstructor
namespace Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors
{
    /// <summary>
    /// Base for read and write results; exactly one of _parameter and ParameterValue is set,
    /// depending on which constructor ran.
    /// </summary>
    public class ParameterAccessResult
    {
        #region data
        private readonly IoLinkParameter _parameter;
        #endregion data

        #region constructors incl. dependent methods
        /// <summary>
        /// Used when only the parameter description is known and there is no value; a null
        /// parameter throws, while smiAccessResult and error may be null.
        /// </summary>
        protected ParameterAccessResult(SmiAccessResult smiAccessResult, IoLinkParameter parameter, object error)
        {
            SmiAccessResult = smiAccessResult;
            _parameter = parameter ?? throw new ArgumentNullException(nameof(parameter));
            Error = error;
        }

        /// <summary>
        /// Used when a value exists; the value and its Parameter must both be non-null, and
        /// Parameter is then taken from the value rather than stored separately.
        /// </summary>
        protected ParameterAccessResult(SmiAccessResult smiAccessResult, IoLinkParameterValue parameterValue, object error)
        {
            SmiAccessResult = smiAccessResult;
            if (parameterValue?.Parameter is null)
                throw new ArgumentNullException(nameof(parameterValue));
            ParameterValue = parameterValue;
            Error = error;
        }
        #endregion constructors incl. dependent methods

        #region read-only properties
        /// <summary>
        /// is null if an IoLinkDeviceDescription is not available and the parameter description had come from an onlineAccess
        /// </summary>
        public IoLinkParameter Parameter => ParameterValue is null ? _parameter : ParameterValue.Parameter;
        /// <summary>
        /// Null when the result was built from a parameter description alone.
        /// </summary>
        public IoLinkParameterValue ParameterValue { get; }
        /// <summary>
        /// Kept as object so each subclass can expose it as its own error type through an 'as'
        /// cast; ReadBlockResult counts a read as erroneous only when the cast result is non-null.
        /// </summary>
        protected object Error { get; }
        public SmiAccessResult SmiAccessResult { get; }
        #endregion read-only properties
    }

    /// <summary>
    /// Describes why a parameter read failed; the private constructor forces creation through the
    /// factory methods below.
    /// </summary>
    public class ParameterReadError
    {
        #region constants
        public enum ErrorType
        {
            SmiAccessFailed,
            ReadingValueFromSmiResultFailed,
            ExtractingResultValueFailed,
            ReadResultIsInvalid
        }
        #endregion constants

        #region constructors incl. dependent methods
        private ParameterReadError(ErrorType errorType, SmiAccessError smiAccessReadError, object errorOrException)
        {
            Classification = errorType;
            SmiAccessReadError = smiAccessReadError;
            Error = errorOrException;
        }

        /// <summary>
        /// Starts from the resource text for the classification and enriches two cases:
        /// SmiAccessFailed appends ': ' and the SMI error's text when that text is non-empty, and
        /// ReadResultIsInvalid switches to a format that contains the invalid value's text. A
        /// classification outside the four cases yields an empty string.
        /// </summary>
        public string GetText()
        {
            string errorText = string.Empty;
            switch (Classification)
            {
                case ErrorType.SmiAccessFailed:
                {
                    errorText = Resource.ParReadError_SmiAccessReadFailed;
                    if (!(SmiAccessReadError is null))
                    {
                        var smiAccessReadErrorText = SmiAccessReadError.GetText();
                        if (!string.IsNullOrEmpty(smiAccessReadErrorText))
                            errorText = errorText + ": " + smiAccessReadErrorText;
                    }

                    break;
                }
                case ErrorType.ReadingValueFromSmiResultFailed:
                {
                    errorText = Resource.ParReadError_ReadingValueFromSmiResultFailed;
                    break;
                }
                case ErrorType.ExtractingResultValueFailed:
                {
                    errorText = Resource.ParReadError_ExtractingResultValueFailed;
                    break;
                }
                case ErrorType.ReadResultIsInvalid:
                {
                    errorText = Resource.ParReadError_ReadResultIsInvalid;
                    if (!(invalidParameterValue is null))
                    {
                        // Any exception from producing the value text is swallowed, so the plain
                        // invalid-result message is still returned.
                        try
                        {
                            var value = invalidParameterValue.GetValueText();
                            if (!string.IsNullOrEmpty(value))
                                errorText = string.Format(Resource.ParReadError_ReadResultIsInvalid_WithValue, value);
                        }
                        catch
                        {
                            // ignored
                        }
                    }

                    break;
                }
            }
            return errorText;
        }
        #endregion constructors incl. dependent methods

        #region factory-methods
        /// <summary>
        /// The SMI error may be null; GetText then shows only the generic SMI failure text.
        /// </summary>
        public static ParameterReadError GetInstance_SmiAccessFailed(SmiAccessError smiAccessError)
        {
            return new ParameterReadError(ErrorType.SmiAccessFailed, smiAccessError, null);
        }

        /// <summary>
        /// errorOrException can be any error object or an Exception; only an Exception is visible
        /// through the Exception property.
        /// </summary>
        public static ParameterReadError GetInstance_ReadingValueFromSmiResultFailed(object errorOrException)
        {
            return new ParameterReadError(ErrorType.ReadingValueFromSmiResultFailed, null, errorOrException);
        }

        public static ParameterReadError GetInstance_ExtractingReadValueFailed(object errorOrException)
        {
            return new ParameterReadError(ErrorType.ExtractingResultValueFailed, null, errorOrException);
        }

        /// <summary>
        /// The invalid value cannot be passed to the constructor, so it is set through an object
        /// initializer on the private field; this is the only factory that fills it.
        /// </summary>
        public static ParameterReadError GetInstance_ReadResultIsInvalid(IoLinkParameterValue ioLinkParameterValue)
        {
            return new ParameterReadError(ErrorType.ReadResultIsInvalid, null, null)
            { invalidParameterValue = ioLinkParameterValue };
        }
        #endregion factory-methods

        #region read-only properties
        /// <summary>
        /// Fixed at creation; the boolean properties below are shortcuts that compare against it.
        /// </summary>
        public ErrorType Classification { get; }
        public bool SmiAccessFailed => Classification == ErrorType.SmiAccessFailed;
        public bool ReadingValueFromSmiResultFailed => Classification == ErrorType.ReadingValueFromSmiResultFailed;
        public bool ExtractingResultValueFailed => Classification == ErrorType.ExtractingResultValueFailed;
        public bool ReadResultIsInvalid => Classification == ErrorType.ReadResultIsInvalid;
        public object Error { get; }
        /// <summary>
        /// Null when Error is null or is some other kind of error object.
        /// </summary>
        public Exception Exception => Error as Exception;
        public SmiAccessError SmiAccessReadError { get; }
        #endregion read-only properties

        #region additionally infos
        /// <summary>
        /// Set only by GetInstance_ReadResultIsInvalid and read only by GetText.
        /// </summary>
        private IoLinkParameterValue invalidParameterValue;
        #endregion additionally infos
    }

    /// <summary>
    /// Read outcome that carries either just the parameter description or a read value, plus an
    /// optional ParameterReadError.
    /// </summary>
    public class ParameterReadResult : ParameterAccessResult
    {
        #region constructors incl. dependent methods
        public ParameterReadResult(SmiAccessResult smiAccessResult, IoLinkParameter parameter, ParameterReadError parameterReadError)
            : base(smiAccessResult, parameter, parameterReadError)
        {
        }

        public ParameterReadResult(SmiAccessResult smiAccessResult, IoLinkParameterValue parameterValue, ParameterReadError parameterReadError)
            : base(smiAccessResult, parameterValue, parameterReadError)
        {
        }
        #endregion constructors incl. dependent methods

        #region read-only properties
        /// <summary>
        /// Null when no error was stored or the stored error is of another type.
        /// </summary>
        public ParameterReadError ParameterReadError => Error as ParameterReadError;
        #endregion read-only properties
    }

    /// <summary>
    /// Describes why a parameter write failed: the preceding read, the bit- and byte-array steps,
    /// or the SMI write itself; like the read error, it is built only through factories.
    /// </summary>
    public class ParameterWriteError
    {
        #region constants
        public enum ErrorType
        {
            PrecedingSmiAccessReadFailed,
            PrecedingParameterReadFailed,
            GetBitArrayToWriteFailed,
            BuildBitArrayToWriteFailed,
            FillByteArrayToWriteFailed,
            SmiAccessWriteFailed
        }
        #endregion constants

        #region constructors incl. dependent methods
        private ParameterWriteError(ErrorType errorType, SmiAccessError precedingSmiAccessReadError, object errorOrException, SmiAccessError smiAccessWriteError)
        {
            Classification = errorType;
            PrecedingSmiAccessReadError = precedingSmiAccessReadError;
            Error = errorOrException;
            SmiAccessWriteError = smiAccessWriteError;
        }

        /// <summary>
        /// Follows ParameterReadError.GetText: only the two SMI-related classifications append the
        /// nested SMI error's text, and only when that text is non-empty.
        /// </summary>
        public string GetText()
        {
            string errorText = string.Empty;
            switch (Classification)
            {
                case ErrorType.PrecedingSmiAccessReadFailed:
                {
                    errorText = Resource.ParWriteError_PrecedingReadFailed;
                    if (!(PrecedingSmiAccessReadError is null))
                    {
                        var smiAccessReadErrorText = PrecedingSmiAccessReadError.GetText();
                        if (!string.IsNullOrEmpty(smiAccessReadErrorText))
                            errorText = errorText + ": " + smiAccessReadErrorText;
                    }

                    break;
                }
                // Uses the same resource text as the failed preceding SMI read but adds no detail,
                // although the wrapped ParameterReadError is available in Error.
                case ErrorType.PrecedingParameterReadFailed:
                {
                    errorText = Resource.ParWriteError_PrecedingReadFailed;
                    break;
                }
                case ErrorType.GetBitArrayToWriteFailed:
                {
                    errorText = Resource.ParWriteError_GetBitArrayToWriteFailed;
                    break;
                }
                case ErrorType.BuildBitArrayToWriteFailed:
                {
                    errorText = Resource.ParWriteError_BuildBitArrayToWriteFailed;
                    break;
                }
                case ErrorType.FillByteArrayToWriteFailed:
                {
                    errorText = Resource.ParWriteError_FillByteArrayToWriteFailed;
                    break;
                }
                case ErrorType.SmiAccessWriteFailed:
                {
                    errorText = Resource.ParWriteError_SmiAccessWriteFailed;
                    if (!(SmiAccessWriteError is null))
                    {
                        var smiAccessReadErrorText = SmiAccessWriteError.GetText();
                        if (!string.IsNullOrEmpty(smiAccessReadErrorText))
                            errorText = errorText + ": " + smiAccessReadErrorText;
                    }

                    break;
                }
            }
            return errorText;
        }
        #endregion constructors incl. dependent methods

        #region factory-methods
        public static ParameterWriteError GetInstance_PrecedingReadSmiAccessFailed(SmiAccessError precedingSmiAccessReadError)
        {
            return new ParameterWriteError(ErrorType.PrecedingSmiAccessReadFailed, precedingSmiAccessReadError, null, null);
        }

        /// <summary>
        /// Stores the read error in Error, so Exception returns null for this kind.
        /// </summary>
        public static ParameterWriteError GetInstance_PrecedingParameterReadFailed(ParameterReadError parameterReadError)
        {
            return new ParameterWriteError(ErrorType.PrecedingParameterReadFailed, null, parameterReadError, null);
        }

        public static ParameterWriteError GetInstance_GetBitArrayToWriteFailed(object errorOrException)
        {
            return new ParameterWriteError(ErrorType.GetBitArrayToWriteFailed, null, errorOrException, null);
        }

        public static ParameterWriteError GetInstance_BuildBitArrayToWriteFailed(object errorOrException)
        {
            return new ParameterWriteError(ErrorType.BuildBitArrayToWriteFailed, null, errorOrException, null);
        }

        public static ParameterWriteError GetInstance_FillByteArrayToWriteFailed(object errorOrException)
        {
            return new ParameterWriteError(ErrorType.FillByteArrayToWriteFailed, null, errorOrException, null);
        }

        public static ParameterWriteError GetInstance_SmiAccessWriteFailed(SmiAccessError smiAccessWriteError)
        {
            return new ParameterWriteError(ErrorType.SmiAccessWriteFailed, null, null, smiAccessWriteError);
        }
        #endregion factory-methods

        #region read-only properties
        public ErrorType Classification { get; }
        public bool PrecedingReadSmiAccessFailed => Classification == ErrorType.PrecedingSmiAccessReadFailed;
        public bool PrecedingParameterReadFailed => Classification == ErrorType.PrecedingParameterReadFailed;
        public bool GetBitArrayToWriteFailed => Classification == ErrorType.GetBitArrayToWriteFailed;
        public bool BuildBitArrayToWriteFailed => Classification == ErrorType.BuildBitArrayToWriteFailed;
        public bool FillByteArrayToWriteFailed => Classification == ErrorType.FillByteArrayToWriteFailed;
        public bool SmiAccessWriteFailed => Classification == ErrorType.SmiAccessWriteFailed;
        public SmiAccessError PrecedingSmiAccessReadError { get; }
        public object Error { get; }
        public Exception Exception => Error as Exception;
        public SmiAccessError SmiAccessWriteError { get; }
        #endregion read-only properties
    }

    /// <summary>
    /// Write outcome; it can be built only from a parameter value, so the base constructor
    /// guarantees ParameterValue is non-null.
    /// </summary>
    public class ParameterWriteResult : ParameterAccessResult
    {
        #region constructors incl. dependent methods
        public ParameterWriteResult(SmiAccessResult smiAccessWriteResult, IoLinkParameterValue parameterValue, ParameterWriteError parameterWriteError)
            : base(smiAccessWriteResult, parameterValue, parameterWriteError)
        {
        }
        #endregion constructors incl. dependent methods

        #region read-only properties
        /// <summary>
        /// Null when no write error was recorded.
        /// </summary>
        public ParameterWriteError ParameterWriteError => Error as ParameterWriteError;
        #endregion read-only properties
    }
}
