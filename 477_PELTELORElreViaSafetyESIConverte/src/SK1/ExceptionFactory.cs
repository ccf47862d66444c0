/*
 * Builds the exceptions the converter throws, each message carrying the ESI file, device name and
 * module ident of one conversion. ExceptionFactory keeps these three values, turns a failed Assert
 * into an ESI2SDDAppException and a CreateArgEx call into an ESI2SDDArgException. Both exception
 * types build their message through CreateExceptionMessage.
 */
using System;
using PELTELOR.ElreVia.SafetyESIConverter.SK1.CodingRules;

namespace PELTELOR.ElreVia.SafetyESIConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    public class ExceptionFactory
    {
        private readonly string _stNativeDesc;
        private readonly string _stDeviceName;
        private readonly string _stModuleIdent;
        /// <summary>
        /// The fields are assigned before the null checks, so the argument exception thrown here
        /// still carries the values already given. In its message, null values appear as empty
        /// text.
        /// </summary>
        public ExceptionFactory(String stNativeDesc, String stDeviceName, String stModuleIdent)
        {
            _stNativeDesc = stNativeDesc;
            _stDeviceName = stDeviceName;
            _stModuleIdent = stModuleIdent;

            if (stNativeDesc == null)
            {
                throw CreateArgEx(nameof(stNativeDesc));
            }

            if (stDeviceName == null)
            {
                throw CreateArgEx(nameof(stDeviceName));
            }

            if (stModuleIdent == null)
            {
                throw CreateArgEx(nameof(stModuleIdent));
            }
        }

        internal ESI2SDDArgException CreateArgEx(string paramName)
        {
            return new ESI2SDDArgException(_stNativeDesc, _stDeviceName, _stModuleIdent, ErrorID.InvalidParameter, paramName);
        }

        /// <summary>
        /// Replaces null context values with empty strings before formatting. ESI content errors
        /// (CRC, channel, XML, telegram length) use the device-description message, which includes
        /// the module ident and error detail; every other ID uses the internal-error message, which
        /// includes neither.
        /// </summary>
        internal static string CreateExceptionMessage(string stNativeDesc, string stDeviceName, string stModuleIdent, ErrorID errorID, ErrorDetail errorDetail)
        {
            if (stNativeDesc == null)
            {
                stNativeDesc = string.Empty;
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            if (stDeviceName == null)
            {
                stDeviceName = string.Empty;
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            if (stModuleIdent == null)
            {
                stModuleIdent = string.Empty;
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            string message;
            switch (errorID)
            {
                case ErrorID.ESICrcError:
                case ErrorID.ESIChannelError:
                case ErrorID.ESIXmlError:
                case ErrorID.ESITelegramLengthError:
                    // errorID is passed both as its name string and as the enum value; the
                    // resource format decides which of them is shown.
                    message = string.Format(Strings.ErrorMessageDevDesc, stModuleIdent, errorID.ToString(), errorID, errorDetail.ToString(), stDeviceName, stNativeDesc);
                    break;

                default:
                    message = string.Format(Strings.ErrorMessageInternalError, errorID, stDeviceName, stNativeDesc);
                    break;
            }
            return message;
        }

        /// <summary>
        /// Throws an ESI2SDDAppException with this factory's context when bCondition is false, and
        /// returns normally otherwise.
        /// </summary>
        internal void Assert(bool bCondition, ErrorID errorID, ErrorDetail errorDetail = ErrorDetail.None)
        {
            if (!bCondition)
            {
                throw new ESI2SDDAppException(_stNativeDesc, _stDeviceName, _stModuleIdent, errorID, errorDetail);
            }
        }
    }

    /// <summary>
    /// Argument exception whose ParamName is the failing parameter; its message is always built
    /// with ErrorDetail.None.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class ESI2SDDArgException : ArgumentException
    {
        internal ESI2SDDArgException(String stNativeDesc, String stDeviceName, String stModuleIdent, ErrorID errorID, String paramName)
            : base(ExceptionFactory.CreateExceptionMessage(stNativeDesc, stDeviceName, stModuleIdent, errorID, ErrorDetail.None), paramName)
        {
        }
    }

    /// <summary>
    /// Raised by Assert for failed conversion checks; unlike the argument exception, its message
    /// can include an error detail.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class ESI2SDDAppException : ApplicationException
    {
        internal ESI2SDDAppException(String stNativeDesc, String stDeviceName, String stModuleIdent, ErrorID errorID, ErrorDetail errorDetail)
            : base(ExceptionFactory.CreateExceptionMessage(stNativeDesc, stDeviceName, stModuleIdent, errorID, errorDetail))
        {
        }
    }
}
