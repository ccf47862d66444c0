/*
 * Holds the outcome shared by record results: an error flag, message and source, filled either by
 * assigning a service exception or by CheckResult classifying the response. CheckResult checks in
 * order the transport error code on the command, whether enough bytes for the header arrived, then
 * the header's status and PNIO words. It returns true only when both words are zero.
 * ErrorSourceDesc and GetStackError turn the stored codes into display text.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    internal class RecordDataResult
    {
        internal enum ErrorSource
        {
            Unkown,
            OnlineService,
            Stack,
            PROFINET
        }

        private Exception _ServiceException;
        internal bool error;
        internal string errorMessage;
        internal ErrorSource errorSource;

        /// <summary>
        /// Assigning an exception also marks the result failed, with its message and the
        /// online-service source; assigning null clears only the stored exception and leaves the
        /// error fields as they were.
        /// </summary>
        public Exception ServiceException
        {
            get
            {
                return _ServiceException;
            }
            set
            {
                _ServiceException = value;
                if (_ServiceException != null)
                {
                    error = true;
                    errorMessage = _ServiceException.Message;
                    errorSource = ErrorSource.OnlineService;
                }
            }
        }

        internal string ErrorSourceDesc
        {
            get
            {
                switch (errorSource)
                {
                    case ErrorSource.OnlineService:
                        return Strings.OnlineService_ErrorSourceRuntime;
                    case ErrorSource.Stack:
                        return Strings.OnlineService_ErrorSourceStack;
                    case ErrorSource.PROFINET:
                        return Strings.OnlineService_ErrorSourceProfinet;
                    default:
                        return String.Empty;
                }
            }
        }

        /// <summary>
        /// Unlisted codes are formatted as eight hex digits, so 0x12 gives "Stack reported error
        /// 0x00000012".
        /// </summary>
        internal static String GetStackError(UInt32 status)
        {
            switch (status)
            {
                case 0x40000103:
                    return Strings.CommFB_STACK_NOT_RUNNING;
                case 0xC00C0061:
                    return "The acyclic service failed.";
                case 0xC00C0032:
                    return "Slave not projected !";
                case 0xC00C0056:
                    return "Service failed: Slave is not in cyclic data exchange !";
                default:
                    return string.Format("Stack reported error 0x{0:X8}", status);
            }
        }

        internal bool CheckResult(RecordDataCommand cmd, RecordDataResponseHeader header)
        {
            // A non-zero transport error code takes precedence over anything in the header; its
            // text comes from the online utility, with a lowercase hex fallback when that lookup
            // fails.
            if (cmd.error == 0)
            {
                if (header != null && cmd.bytes.Length >= header.headerLength)
                {
                    ByteData dataRead = new ByteData(cmd.bytes, TargetByteOrder.LittleEndian);

                    if (header != null)
                    {
                        // A non-zero status with a zero PNIO word is reported as a stack error. A
                        // non-zero PNIO word is decoded into a message with slot, subslot and
                        // index: Slot 1, SubSlot 2 and Index 0x10 give "Error reading data (Slot 1
                        // / 2) Index = 0x0010:" followed by the PNIO code and its decoded text.
                        if (header.Status != 0x00000000 && header.Pnio == 0x00000000)
                        {
                            error = true;
                            errorMessage = GetStackError(header.Status);
                            errorSource = ErrorSource.Stack;
                        }
                        else if (header.Pnio != 0x00000000)
                        {
                            error = true;
                            const string fmt = "Error reading data (Slot {0} / {1}) Index = 0x{2:X4}:\n0x{3:X8}: {4} !";

                            errorMessage = PNStructures.PNIOStatusDecoder.Decode(header.Pnio);
                            errorMessage = string.Format(fmt, header.Slot, header.SubSlot, header.Index, header.Pnio, errorMessage);

                            errorSource = ErrorSource.Stack;
                        }
                        else if (header.Status == 0x00000000 && header.Pnio == 0x00000000)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    error = true;
                    errorSource = ErrorSource.OnlineService;
                    errorMessage = "Online Service failed: No Data !";
                }
            }
            else
            {
                error = true;
                errorSource = ErrorSource.OnlineService;
                if (!APEnvironment.OnlineUtilitySystemInstance.TryGetServiceErrorString(cmd.error, out errorMessage))
                    errorMessage = string.Format("Unkown Service-Error: {0:x}", cmd.error);
            }

            // Every path other than both words zero reaches this false return with error set.
            return false;
        }
    }
}
