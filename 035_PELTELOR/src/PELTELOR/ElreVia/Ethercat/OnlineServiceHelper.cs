/*
 * Builds a CoE SDO information request for the description of one object-dictionary entry and
 * sends it through an IETCServices mailbox service. It then blocks the caller until a shared
 * pending flag is cleared or a timeout passes. While blocked, it keeps the Windows message loop
 * running. MailboxWriter serializes the request fields for sending. MailboxReader overwrites those
 * same fields with the response and clears the flag. GetDatatype turns a data type code from an
 * entry description into an IEC type name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using System.Windows.Forms;
using System.Threading;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
    internal static class OnlineServiceHelper
    {
        /// <summary>
        /// Set after a request is accepted for sending and cleared by MailboxReader; WaitService
        /// loops while it is true. It is static, so all callers of this class share it.
        /// </summary>
        private static bool _bPending;

        /// <summary>
        /// Returns false if SendETCService refuses the request or the wait times out, and true once
        /// MailboxReader has cleared the pending flag in time.
        /// </summary>
        internal static bool GetOnlineEntry(IETCServices services, ushort wIndex, byte bySubIndex, byte byValueInfo, AsyncCallback ServiceEndCallback)
        {
            ETCMailboxRequestResponse objMailboxRequest = new ETCMailboxRequestResponse();

            objMailboxRequest.byMailboxType = 3;    // CoE
            objMailboxRequest.xReadOnlyMailbox = false;

            LList<byte> llData = new LList<byte>();

            ETCStructCanOpenHeader headerMailboxRequest = new ETCStructCanOpenHeader(0, 0x80);  // OpCode = 0x80 (service Description)
            llData.AddRange(headerMailboxRequest.ToByteList);

            ETCStructCanSdoInfoHeader objCoeHeader = new ETCStructCanSdoInfoHeader((ETC_SDO_INFO_REQUESTRESPONSE)5, 0);    // Service = 5 (GetEntryDescriptionRequest)
            llData.AddRange(objCoeHeader.ToByteList);

            ETCStructCanSdoInfoEntryDescription objSdoEntryDescRequest = new ETCStructCanSdoInfoEntryDescription(wIndex, bySubIndex, byValueInfo);
            llData.AddRange(objSdoEntryDescRequest.ToByteList);

            // The packet size is the combined length of the three headers appended above.
            objMailboxRequest.uiPacketSize = (ushort)llData.Count;
            byte[] buffer = new byte[llData.Count];
            llData.CopyTo(buffer);
            objMailboxRequest.abyData = buffer;

            if (services.SendETCService(ETCOnlineServiceType.AcyclicExplicitMailboxSend, objMailboxRequest,
                          new EtcWriterCallback(MailboxWriter), new EtcReaderCallback(MailboxReader), ServiceEndCallback))
            {
                // Raised only after the send was accepted, so a refused request never leaves the
                // flag set.
                _bPending = true;
                return WaitService(services);
            }
            return false;
        }

        internal static void MailboxWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            ETCMailboxRequestResponse objMbxRequest = etcService.Service as ETCMailboxRequestResponse;

            if (objMbxRequest != null && writer != null)
            {
                writer.Write(objMbxRequest.byMailboxType);
                writer.Write((byte)(objMbxRequest.xReadOnlyMailbox ? 1 : 0));
                writer.Write(objMbxRequest.uiPacketSize);
                // Only the first uiPacketSize bytes of abyData are written, after the type, flag
                // and size fields.
                byte[] abyData = new byte[objMbxRequest.uiPacketSize];
                Buffer.BlockCopy(objMbxRequest.abyData, 0, abyData, 0, objMbxRequest.uiPacketSize);
                writer.Write(abyData);
            }
        }

        internal static bool MailboxReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            try
            {
                ETCMailboxRequestResponse objMbxRequest = etcService.Service as ETCMailboxRequestResponse;
                if (objMbxRequest != null)
                {
                    byte byMailboxType = reader.ReadByte();
                    // The read-only flag is read to stay aligned with the layout MailboxWriter
                    // writes, but it is not stored.
                    byte xReadOnly = reader.ReadByte();
                    ushort uiDataSize = reader.ReadUShort();
                    byte[] abyData = reader.ReadBytes();

                    objMbxRequest.byMailboxType = byMailboxType;
                    objMbxRequest.uiPacketSize = uiDataSize;
                    objMbxRequest.abyData = new byte[uiDataSize];
                    // Only uiDataSize bytes are copied, so the response replaces the request data
                    // in the same object.
                    Buffer.BlockCopy(abyData, 0, objMbxRequest.abyData, 0, uiDataSize);
                }
            }
            catch (Exception ex)
            {
                // Errors are traced rather than rethrown, and the flag below is still cleared so
                // WaitService stops waiting.
                Trace.TraceError(ex.Message);
            }
            _bPending = false;
            return true;
        }

        /// <summary>
        /// uiTimeout is in seconds. The check below compares it in milliseconds, so the default of
        /// 30 allows 30000 ms.
        /// </summary>
        internal static bool WaitService(IETCServices service, uint uiTimeout = 30)  // Timeout: 30sec
        {
            bool succeeded = true;
            var startTime = DateTime.UtcNow;
            do
            {
                // Processes pending window messages on each pass so the UI keeps responding while
                // this loop blocks.
                Application.DoEvents();
                TimeSpan ts;
                // For an ETCServices instance, elapsed time counts from its StartTime, not from
                // when this wait began.
                if (service is ETCServices)
                    ts = DateTime.UtcNow - (service as ETCServices).StartTime;
                else
                    ts = DateTime.UtcNow - startTime;

                if (ts.TotalMilliseconds > uiTimeout * 1000)
                {
                    succeeded = false;
                    break;
                }
            } while (_bPending);

            return succeeded;
        }

        internal static string GetDatatype(ETCStructCanSdoInfoEntryDescription entry)
        {
            string sType = string.Empty;
            //1 - Boolean (Bit)
            //2 - Integer8 (SINT)
            //3 - Integer16 (INT)
            //4 - Integer32 (DINT)
            //5 - Unsigned8 (USINT)
            //6 - Unsigned16 (UINT)
            //7 - Unsigned32 (UDINT)
            //8 - Real32 (REAL)
            //9 - String
            //10 - OctetString
            //17 - Real64 (LREAL)
            //48-55 Manufacturer specific simple data types
            switch (entry.DataType)
            {
                case 1: sType = "BIT"; break;
                case 2: sType = "SINT"; break;
                case 3: sType = "INT"; break;
                case 4: sType = "DINT"; break;
                case 5: sType = "USINT"; break;
                case 6: sType = "UINT"; break;
                case 7: sType = "UDINT"; break;
                case 8: sType = "REAL"; break;
                case 9: sType = "STRING"; break;
                case 10:
                    // Rounds the bit length up to whole bytes. For example, a BitLength of 12
                    // gives (12+7)/8 = 2 bytes, which yields ARRAY[0..1] OF USINT.
                    int iLength = (entry.BitLength + 7) / 8;
                    sType = string.Format("ARRAY[0..{0}] OF USINT", iLength-1);
                    break;
                // All eight codes 48 to 55 map to BYTE.
                case 48: case 49: case 50: case 51: case 52: case 53: case 54: case 55:
                    sType = "BYTE"; break;
                case 17: sType = "LREAL"; break;
                // Any code not listed returns an empty string.
                default: sType = ""; break;
            }
            return sType;
        }
    }
}
