/*
 * Turns a completed record-read command into a result. The response header is parsed in the byte
 * order the response arrived in, CheckResult from the base class sets the error fields, and on
 * success the payload that follows the header is copied into a big-endian ByteData.
 */
using System;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    internal class RecordDataReadResult : RecordDataResult
    {
        internal RecordDataReadCommand cmd;
        internal RecordDataReadResponseHeader header;
        internal ByteData recordData;

        internal RecordDataReadResult()
        {
        }

        internal RecordDataReadResult(RecordDataReadCommand cmd, TargetByteOrder responseByteOrder)
        {
            this.cmd = cmd;
            // Responses shorter than 32 bytes are not parsed; CheckResult with a null header then
            // records either the service error or "No Data".
            if (cmd.bytes != null && cmd.bytes.Length >= 32)
            {
                ByteData dataRead = new ByteData(cmd.bytes, responseByteOrder);
                header = RecordDataReadResponseHeader.Read(dataRead);
                if (CheckResult(cmd, header))
                {
                    long dataLength = (long)header.DataLength;
                    // available counts the bytes after the header, so a DataLength larger than
                    // what was received is reported as an error instead of being copied.
                    long available = cmd.bytes.Length - (long)dataRead.Pos;
                    if (dataLength >= 0 && dataLength <= available)
                    {
                        byte[] data = new byte[header.DataLength];
                        Array.Copy(cmd.bytes, dataRead.Pos, data, 0, header.DataLength);
                        recordData = new ByteData(data, TargetByteOrder.BigEndian);
                    }
                    else
                    {
                        error = true;
                        errorSource = ErrorSource.OnlineService;
                        errorMessage = "Online Service failed: No Data !";
                    }
                }
            }
            else
                CheckResult(cmd, null);
        }

        /// <summary>
        /// errorSource stays at its default, so ErrorSourceDesc is empty for such results.
        /// </summary>
        internal static RecordDataReadResult CreateFailed(String errorMessage)
        {
            RecordDataReadResult result = new RecordDataReadResult();
            result.error = true;
            result.errorMessage = errorMessage;
            return result;
        }
    }

}
