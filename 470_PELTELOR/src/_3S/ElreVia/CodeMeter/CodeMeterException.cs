/*
 * Wraps a licensing-runtime failure as an exception whose Message is the stored error text rather
 * than the base message. The code comes from the Api's last error or from the caller, and is -1
 * when only text is given.
 */
using CodeMeter;
using System;

namespace PELTELOR.ElreVia.CodeMeter
{
    public class CodeMeterException : ApplicationException
    {
        private int _nErrorCode;
        private string _stErrorText;

        internal CodeMeterException(Api api)
        {
            // Read right after the failing call, before another call on the same Api replaces its
            // last error.
            _nErrorCode = (int)api.CmGetLastErrorCode2();
            _stErrorText = api.CmGetLastErrorText();
        }
        internal CodeMeterException(string stMessage)
        {
            _nErrorCode = -1;
            _stErrorText = stMessage;
        }

        internal CodeMeterException(string stMessage, int errorCode)
        {
            _nErrorCode = errorCode;
            _stErrorText = stMessage;
        }
        public override string Message
        {
            get
            {
                return _stErrorText;
            }
        }
        public int ErrorCode
        {
            get
            {
                return _nErrorCode;
            }
        }
    }
}
