using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using System;
using System.Linq;
using System.Text;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    /// <summary>
    /// Carries a DriverResult. The message text is built from the result and the additional
    /// information.
    /// </summary>
    public class SoltanoException : ApplicationException
    {
        public SoltanoException(
            DriverResult res,
            string additionalInfo,
            Exception inner)
            : base(GetText(res, additionalInfo), inner)
        {
            Result = res;
            AdditionalInfo = additionalInfo;
        }

        /// <summary>
        /// Convenience overload that wraps the code and category in a DriverResult. When the code
        /// is None, the category becomes Undefined.
        /// </summary>
        public SoltanoException(SoltanoError errorCode,
            SoltanoErrorCategory c = SoltanoErrorCategory.Soltano,
            string additionalInfo = "",
            Exception inner = null)
            : this(new DriverResult(errorCode, c), additionalInfo, inner)
        {

        }

        public string AdditionalInfo { get; }
        public DriverResult Result { get; }
        /// <summary>
        /// For example: "Soltano error 0x5/0x... Class='Soltano', Code='...'." A connection note is added
        /// for connection errors. Additional text is appended after a space, trimmed, and only when
        /// it is not blank.
        /// </summary>
        private static string GetText(DriverResult res, string additionalInfo)
        {
            StringBuilder sb = new($"Soltano error {res}. Class='{res.ErrorClass}', Code='{res.ErrorCode}'.");
            if (res.IsConnectionError)
            {
                _ = sb.Append("--> Connection error.");
            }
            
            return string.IsNullOrWhiteSpace(additionalInfo) ? sb.ToString() : sb.Append(" ").Append(additionalInfo.Trim()).ToString(); ;
        }
    }
}
