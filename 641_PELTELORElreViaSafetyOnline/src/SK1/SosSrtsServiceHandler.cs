/*
 * Builds SRTS request telegrams and validates reply telegrams in one fixed little-endian layout: a
 * 20-byte header ending with the 2-byte service or reply code, the data padded to a multiple of 4,
 * and a trailing CRC32 over all preceding bytes. CreateRequestTelegram first asks
 * SosOnlineController.CheckServiceRequest whether the service is confirmed, and it returns an
 * empty array on any rejection. CheckReplyTelegram checks the reply field by field against the
 * active service and reports the first failure through errcode. Only on success does it fill the
 * reply and record it with SosOnlineController.AddReplyCode. Both directions compute the CRC with
 * SosHelper.CrcCalculator seeded with GREEN_CRC_BASE.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;

using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    /// <summary>
    /// Handles the telegrams of SOS/SRTS services
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    static class SosSrtsServiceHandler
    {
        private const uint GREEN_CRC_BASE = 0;

        private const ushort VERSION = 1;
        private const ushort RESERVED = 0;

        /// <summary>
        /// 20 header bytes (protocol id 2, length 2, version 2, reserved 2, TAN 4, connection id 4,
        /// destination 1, source 1, code 2) plus 4 CRC bytes.
        /// </summary>
        private const ushort BYTES_MINREPLYFRAME = 24; // telegram where the data part is empty

        private const ushort PROTOCOL_ID_NOT_VERSIONED = 0x5AF4;
        /// <summary>
        /// Requests carry this as their source address, and replies must carry it as their
        /// destination.
        /// </summary>
        private const byte ADR_ENGINEERING = 0xFF;
        private const int BYTES_CRC32 = 4;

        #region Api

        internal static byte[] CreateRequestTelegram(SosActiveService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException();
            }
            InternalHelper.DoNothingButRespectCodingRules();

            byte[] abyEmptyReturn = new byte[0];

            bool bServiceIsEmbedded = false;
            // This call also consumes the matching confirmation, even if a later check below
            // rejects the telegram. Any exception it throws, such as for an empty device Guid, is
            // treated as not confirmed.
            try
            {
                bServiceIsEmbedded = SosOnlineController.CheckServiceRequest(service.DeviceObjectGuid, service.ServiceCode);
            }
            catch
            {
                bServiceIsEmbedded = false;
            }

            if (!bServiceIsEmbedded)
            {
                return abyEmptyReturn;
            }
            InternalHelper.DoNothingButRespectCodingRules();

            // data and header
            if (service.GetData() == null || service.GetData().Length < 0)
            {
                return abyEmptyReturn;
            }
            InternalHelper.DoNothingButRespectCodingRules();

            // check address
            if (service.DestinationAddress != 0xAA
                && service.DestinationAddress != 0xA0
                && service.DestinationAddress != 0x0A)
            {
                // Any other destination address yields an empty array; the accepted address must
                // later come back as the reply's source.
                return abyEmptyReturn;
            }
            InternalHelper.DoNothingButRespectCodingRules();

            // stuffing
            byte[] abyDataStuffingBytes = new byte[0];
            // Worked values: 5 data bytes give 4 - 1 = 3 filler bytes, and 8 data bytes give 4,
            // which the branch below turns into 0.
            int nDataStuffingLength = 4 - service.GetData().Length % 4; // nDataStuffingLength [0, 3]
            if (nDataStuffingLength == 4) // nDataStuffingLength == 0x04 stands for already divided by 4
            {
                nDataStuffingLength = 0;
            }
            else
            {
                Debug.Assert(nDataStuffingLength < 4 && nDataStuffingLength != 0);
                abyDataStuffingBytes = new byte[nDataStuffingLength];
            }

            // first add overhead used for the telegram
            // ProtocolId || Length || Version || Reserved || TAN || ConnID || Dest || Source || Service || Data || Filler || CRC
            int nServiceTelegramLength = BYTES_MINREPLYFRAME  + service.GetData().Length + nDataStuffingLength;
            // The total must fit the 16-bit length field; for example, 5 data bytes give 24 + 5 +
            // 3 = 32.
            if (nServiceTelegramLength > ushort.MaxValue)
            {
                return abyEmptyReturn;
            }
            InternalHelper.DoNothingButRespectCodingRules();

            // The returned stream already ends with the CRC, so its length equals
            // nServiceTelegramLength.
            MemoryStream service_msNewSosRequest =
                CreateSrtsTelegram(
                                    service,
                                    nServiceTelegramLength,
                                    abyDataStuffingBytes
                                    );

            Debug.Assert(nServiceTelegramLength == service_msNewSosRequest.Length);

            byte[] abyRetVal = new byte[nServiceTelegramLength];
            Buffer.BlockCopy(service_msNewSosRequest.ToArray(), 0, abyRetVal, 0, nServiceTelegramLength);

            return abyRetVal;
        }

        /// <summary>
        /// Requires a non-null activeService, which is dereferenced throughout; a null telegram
        /// throws ArgumentException. srReply is always a new object, but ServiceCode, ReplyCode and
        /// data are set only when errcode stays NO_ERROR.
        /// </summary>
        internal static void CheckReplyTelegram(SosActiveService activeService, byte[] abyReplyTelegram, out SosSrtsReply srReply, out SrtsFrameError errcode)
        {
            srReply = new SosSrtsReply();
            errcode = SrtsFrameError.NO_ERROR;

            if (abyReplyTelegram == null)
            {
                throw new ArgumentException();
            }
            InternalHelper.DoNothingButRespectCodingRules();

            // ManipulatorObject used for test purpose only
            if (SrtsTestHelper.DataManipulationManager != null
                && SrtsTestHelper.DataManipulationManager.ModulTestObject == null)
            {
                // An installed test manager may replace the incoming bytes, but only while its
                // ModulTestObject is null; all checks below then run on the replaced array.
                abyReplyTelegram = SrtsTestHelper.DataManipulationManager.ManipulateIncomingTelegram(abyReplyTelegram, activeService);
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            // BinaryReader reads little-endian, matching the writer; an array shorter than 4 bytes
            // throws EndOfStreamException before the length check is reached.
            BinaryReader msReplyReader = new BinaryReader(new MemoryStream(abyReplyTelegram));

            ushort usProtocolId = msReplyReader.ReadUInt16();
            if (PROTOCOL_ID_NOT_VERSIONED != usProtocolId)
            {
                errcode = SrtsFrameError.PROTOCOL_ID_INVALID;
                return;
            }
            InternalHelper.DoNothingButRespectCodingRules();

            // The length field must equal the real array length and lie between 24 and 24 +
            // MaxTelegramDataSize; with a MaxTelegramDataSize of 100, a 130-byte reply fails even
            // if its field says 130.
            ushort usLength = msReplyReader.ReadUInt16();
            if (abyReplyTelegram.Length != usLength
                || abyReplyTelegram.Length < BYTES_MINREPLYFRAME
                || abyReplyTelegram.Length > BYTES_MINREPLYFRAME + activeService.MaxTelegramDataSize)
            {
                errcode = SrtsFrameError.LENGTH_INCORRECT;
                return;
            }
            InternalHelper.DoNothingButRespectCodingRules();
            
            // The CRC is checked on the whole array before any field after the length is trusted;
            // CalculateCRC32 uses its own reader, so this reader stays at offset 4.
            if (!CalculateCRC32(abyReplyTelegram))
            {
                errcode = SrtsFrameError.CRC_INCORRECT;
                return;
            }
            InternalHelper.DoNothingButRespectCodingRules();
 
            uint uiVersion = msReplyReader.ReadUInt16();
            if (VERSION != uiVersion)
            {
                errcode = SrtsFrameError.VERSION_INVALID;
                return;
            }
            InternalHelper.DoNothingButRespectCodingRules();

            uint uiReserved = msReplyReader.ReadUInt16();
            if (uiReserved != RESERVED)
            {
                errcode = SrtsFrameError.RESERVED_INVALID;
                return;
            }
            InternalHelper.DoNothingButRespectCodingRules();

            // The TAN and the connection id must echo the values of the request being answered.
            uint uiTan = msReplyReader.ReadUInt32();
            if (activeService.TransactionNumber != uiTan)
            {
                errcode = SrtsFrameError.TAN_INCORRECT;
                return;
            }
            InternalHelper.DoNothingButRespectCodingRules();

            uint uiConnectionId = msReplyReader.ReadUInt32();
            if (activeService.ConnectId != uiConnectionId)
            {
                errcode = SrtsFrameError.CONNECTION_ID_INVALID;
                return;
            }
            InternalHelper.DoNothingButRespectCodingRules();

            // Addresses are swapped relative to the request: the reply goes to the engineering
            // address and must come from the device the request was sent to.
            byte byAdrDestination = msReplyReader.ReadByte();
            if (ADR_ENGINEERING != byAdrDestination)
            {
                errcode = SrtsFrameError.DESTINATION_ADDRESS_INVALID;
                return;
            }
            InternalHelper.DoNothingButRespectCodingRules();

            byte byAdrSource = msReplyReader.ReadByte();
            if (activeService.DestinationAddress != byAdrSource)
            {
                errcode = SrtsFrameError.SOURCE_ADDRESS_INVALID;
                return;
            }
            InternalHelper.DoNothingButRespectCodingRules();

            // suitable service code - no need to check this
            srReply.ServiceCode = activeService.ServiceCode;

            // delegate the data part to the reply
            int nSizeofData = abyReplyTelegram.Length - 20 - BYTES_CRC32;
            
            // Data starts after the 20-byte header and stops before the CRC, so a 32-byte reply
            // yields 8 bytes, including any filler.
            byte[] abyData = new byte[nSizeofData];
            Buffer.BlockCopy(abyReplyTelegram, 20, abyData, 0, nSizeofData);

            // The reader is now at offset 18, so this takes the 2-byte code just before the data.
            srReply.ReplyCode = msReplyReader.ReadUInt16();
            srReply.SetData(abyData);

            // Recorded only after every check has passed; the controller ignores codes without
            // reply feedback and throws once 32 are queued for the device.
            SosOnlineController.AddReplyCode(activeService.DeviceObjectGuid, activeService.ServiceCode);

            return;
        }

        #endregion

        #region Private

        /// <summary>
        /// Returns whether the last 4 bytes, read as a little-endian uint, equal the CRC over all
        /// preceding bytes; arrays shorter than 4 bytes return false.
        /// </summary>
        private static bool CalculateCRC32(byte[] abyReply)
        {
            if (abyReply == null || abyReply.Length < BYTES_CRC32)
                return false;
            InternalHelper.DoNothingButRespectCodingRules();

            // are there enough data to read the CRC32 values
            BinaryReader msReplyReader = new BinaryReader(new MemoryStream(abyReply));

            //CRC
            // read the CRC32 and compare with own calculation
            msReplyReader.BaseStream.Position = msReplyReader.BaseStream.Length - BYTES_CRC32;
            uint uiReceivedCRC32 = msReplyReader.ReadUInt32();

            // copy reply - sub CRC32
            byte[] abyAdaptedReply = new byte[abyReply.Length - BYTES_CRC32];
            Buffer.BlockCopy(abyReply, 0, abyAdaptedReply, 0, abyAdaptedReply.Length);

            // Calculate the CRC
            uint uiCalculatedCrc = SosHelper.CrcCalculator.CalculateEther32Crc(GREEN_CRC_BASE, abyAdaptedReply);

            if (uiReceivedCRC32 != uiCalculatedCrc)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the fields in the layout order shown below, then computes the CRC over everything
        /// written so far and appends it, so the caller's length check sees header, data, filler
        /// and CRC together.
        /// </summary>
        private static MemoryStream CreateSrtsTelegram(SosActiveService service, int nServiceTelegramLength, byte[] abyDataStuffingBytes)
        {
            Debug.Assert(service != null);
            Debug.Assert(abyDataStuffingBytes != null);

            MemoryStream msNewTelegram = new MemoryStream();

            // Only numbers and byte arrays are written, so the encoding does not affect the
            // output.
            BinaryWriter msSosWriter = new BinaryWriter(msNewTelegram, System.Text.Encoding.UTF8);

            // ProtocolId || Length || Version || Reserved || TAN || ConnID || Dest || Source || Service || Data || Filler || CRC
            msSosWriter.Write(PROTOCOL_ID_NOT_VERSIONED);
            // The value fits because CreateRequestTelegram rejects totals above ushort.MaxValue.
            msSosWriter.Write((ushort)nServiceTelegramLength);
            msSosWriter.Write(VERSION);
            msSosWriter.Write(RESERVED);
            msSosWriter.Write(service.TransactionNumber);
            msSosWriter.Write(service.ConnectId);
            msSosWriter.Write((byte) service.DestinationAddress);
            msSosWriter.Write(ADR_ENGINEERING);

            msSosWriter.Write(service.ServiceCode);
            // Empty data gets no filler: 4 - 0 % 4 is 4, which the caller reduces to 0.
            if (service.GetData().Length != 0)
            {
                msSosWriter.Write(service.GetData());
                if (abyDataStuffingBytes.Length != 0)
                {
                    msSosWriter.Write(abyDataStuffingBytes);
                }
                else
                {
                    InternalHelper.DoNothingButRespectCodingRules();
                }
            }
            else
            {
                Debug.Assert(abyDataStuffingBytes.Length == 0);
            }

            // Calculate the CRC
            uint uiCrc32 = SosHelper.CrcCalculator.CalculateEther32Crc(GREEN_CRC_BASE, msNewTelegram.ToArray());
            msSosWriter.Write(uiCrc32);

            return msNewTelegram;
        }

        #endregion
    }
}
