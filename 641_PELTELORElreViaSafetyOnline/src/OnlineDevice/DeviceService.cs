/*
 * Builds the request payloads for the safety online services and parses the device's replies to
 * them. Each request method writes its fields in a fixed order into a SafetyServiceWriter, creates
 * a service for a target address through the base class's ServiceNew or StatusServiceNew, and
 * attaches the bytes with SetData. Some file services are split into steps: a Create method
 * returns the service together with its open writer, and the caller appends more fields before
 * SetData is called. Most Parse methods first require reply code 1, or throw
 * SrtsServiceFailedException, and then read the reply fields in the same order the device sends
 * them.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.SafetyOnline;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
    #region CLASS DEVICE SERVICE
    internal class DeviceService : SafetyServiceCall
    {
        SafetyOnlineDevice m_sonldev;

        /// <summary>
        /// Takes the connect id and maximum telegram size from the device itself.
        /// </summary>
        internal DeviceService(SafetyOnlineDevice dev) : base(dev.WrappedIOnlineDevice, dev.ConnectId, dev.MaxTelegramSize) 
        {
            m_sonldev = dev;
        }

        /// <summary>
        /// Uses the given connect id instead of the device's own, and passes 0 as the telegram size
        /// to the base class.
        /// </summary>
        internal DeviceService(SafetyOnlineDevice dev, uint uiConnectId) : base(dev.WrappedIOnlineDevice, uiConnectId, 0)
        {
            m_sonldev = dev;
        }

        /// <summary>
        /// The payload is the maximum telegram length, then the connect id, then the node name as a
        /// string blob with tag 0x9002, followed by WriteAlign40 padding; the order is the wire
        /// layout, so it must not change.
        /// </summary>
        internal void Connect(uint uiConnectId, string stNodeName, uint uiOnlineMaxTelegramLength)
        {
            SafetyServiceWriter w = new SafetyServiceWriter();
            
            w.Write(uiOnlineMaxTelegramLength);
            w.Write(uiConnectId);
            w.WriteStrBlob(0x9002, stNodeName);
            w.WriteAlign40();
            SosActiveService serv = ServiceNew((byte)SrtsAddress.ADDR_SOS, (ushort)ApplicationServices.SERVICE_CONNECT);
            serv.SetData(w.GetBuffer());
        }

        /// <summary>
        /// The caller's bytes are attached unchanged; this method builds no payload of its own.
        /// </summary>
        internal void ConfirmedConnect(Byte[] abyServiceData)
        {
            this.ServiceNew((byte)SafetyOnline.SK1.SrtsAddress.ADDR_SOS, (ushort)SafetyOnline.SK1.ApplicationServices.SERVICE_CONNECT_CONFIRM).SetData(abyServiceData);
        }

        internal void  UnconfirmedConnect(Byte[] abyServiceData)
        {
            this.ServiceNew((byte)SafetyOnline.SK1.SrtsAddress.ADDR_SOS, (ushort)SafetyOnline.SK1.ApplicationServices.SERVICE_CONNECT_UNCONFIRMED_NEW).SetData(abyServiceData);
        }
        
        /// <summary>
        /// Goes through StatusServiceNew rather than ServiceNew and sends an empty writer buffer.
        /// </summary>
        internal void KeepAlive()
        {
            SafetyServiceWriter w = new SafetyServiceWriter();
            this.StatusServiceNew((byte)SrtsAddress.ADDR_SOS, (ushort)ApplicationServices.SERVICE_KEEP_ALIVE).SetData(w.GetBuffer());
        }
        
        /// <summary>
        /// No SetData call follows, so this request carries no payload.
        /// </summary>
        internal void Disconnect()
        {
            this.ServiceNew((byte)SrtsAddress.ADDR_SOS, (ushort)ApplicationServices.SERVICE_DISCONNECT);
        }
        
        /// <summary>
        /// Password blob (tag 0x9051) then user string blob (tag 0x9050) is the common prefix of
        /// the authenticated requests here, sent to ADDR_SCG in this case.
        /// </summary>
        internal void ExitApplicationRequest(byte[] abyPw, string stUser)
        {
            SafetyServiceWriter w = new SafetyServiceWriter();
            w.WriteMemBlob((ushort)0x9051, abyPw);
            w.WriteStrBlob(0x9050, stUser);
            this.ServiceNew((byte)SafetyOnline.SK1.SrtsAddress.ADDR_SCG, (ushort)SafetyOnline.SK1.ApplicationServices.SERVICE_REQUEST_EXIT_APP).SetData(w.GetBuffer());
        }
        
        internal void ActivateBootAppRequest(byte[] abyPw, string stUser, byte[] abyBootApp)
        {
            SafetyServiceWriter w = new SafetyServiceWriter();
            w.WriteMemBlob((ushort)0x9051, abyPw);
            w.WriteStrBlob(0x9050, stUser);
            // The boot application bytes are appended after the credentials with the untagged
            // WriteMemBlob overload.
            w.WriteMemBlob(abyBootApp);
            this.ServiceNew((byte)SafetyOnline.SK1.SrtsAddress.ADDR_SCG, (ushort)SafetyOnline.SK1.ApplicationServices.SERVICE_REQUEST_ACTIVATE_BOOTAPP).SetData(w.GetBuffer());
            
        }
        
        internal void DeleteBootAppRequest(byte[] abyPw, string stUser)
        {
            SafetyServiceWriter w = new SafetyServiceWriter();
            w.WriteMemBlob((ushort)0x9051, abyPw);
            w.WriteStrBlob(0x9050, stUser);
            this.ServiceNew((byte)SafetyOnline.SK1.SrtsAddress.ADDR_SCG, (ushort)SafetyOnline.SK1.ApplicationServices.SERVICE_REQUEST_DELETE_BOOTAPP_FROM_FLASH).SetData(w.GetBuffer());            
        }
        
        #region FILESERVICES
        /// <summary>
        /// Convenience form for commands with no extra arguments: builds the common file-management
        /// header and attaches it at once.
        /// </summary>
        internal SosActiveService CreateFileService(byte[] abyPw, string stUser, DeviceFileCommands dfcFileCommand, string stFileName)
        {
            SafetyServiceWriter writer;
            SosActiveService actService = CreateFileService(abyPw, stUser, dfcFileCommand, stFileName, out writer);
            actService.SetData(writer.GetBuffer());
            return (actService);
        }

         private SosActiveService  CreateFileServiceTestAccess (byte[] abyPw, string stUser, DeviceFileCommands dfcFileCommand, string stFileName)
        {   
            SosActiveService actService = CreateFileService(abyPw, stUser, dfcFileCommand, stFileName);
            return (actService);
        }

        /// <summary>
        /// Writes password blob, user blob, the command as UInt16, a UInt16 zero, and the file name
        /// blob (tag 0x9030), but does not call SetData; the caller must append any
        /// command-specific fields to sswWriter and then call SetData on the returned service.
        /// </summary>
        internal SosActiveService CreateFileService(byte[] abyPw, string stUser, DeviceFileCommands dfcFileCommand, string stFileName, out SafetyServiceWriter sswWriter)
        {
            sswWriter = new SafetyServiceWriter();
            sswWriter.WriteMemBlob((ushort)0x9051, abyPw);
            sswWriter.WriteStrBlob(0x9050, stUser);
            sswWriter.Write((UInt16)dfcFileCommand);
            sswWriter.Write((UInt16)0);
            sswWriter.WriteStrBlob(0x9030, stFileName);
            SosActiveService actService = this.ServiceNew((byte)SafetyOnline.SK1.SrtsAddress.ADDR_SOS, (ushort)SafetyOnline.SK1.ApplicationServices.SERVICE_REQUEST_FILE_MANAGEMENT);
            return (actService);
        }

        /// <summary>
        /// Example of the two-step use: the READ header is followed by the UInt32 start offset and
        /// UInt32 length before the buffer is attached.
        /// </summary>
        internal SosActiveService CreateFileReadService(byte[] abyPw, string stUser, string stFileName, UInt32 unStartOffset, UInt32 unReadLength)
        {
            SafetyServiceWriter writer;
            SosActiveService actService = CreateFileService(abyPw, stUser, DeviceFileCommands.READ, stFileName, out writer);
           
            // add additional data
            // start offset
            writer.Write(unStartOffset);
            // length to read
            writer.Write(unReadLength);

            actService.SetData(writer.GetBuffer());
            return (actService);
        }

        /// <summary>
        /// First step of a custom download: only the file name blob (tag 0x0050) is written;
        /// CloseFileDownloadService must later be called with the same service and writer to append
        /// the header and data and attach the buffer.
        /// </summary>
        internal SosActiveService CreateCustomServiceFileDownloadService(UInt16 usCustomFileService, string stFileName, out SafetyServiceWriter sswWriter)
        {
            sswWriter = new SafetyServiceWriter();
           
            sswWriter.WriteStrBlob(0x0050, stFileName);

            SosActiveService actService = ServiceNew((byte)SrtsAddress.ADDR_SOS, usCustomFileService);
            return (actService);
        }

        /// <summary>
        /// Size of the three UInt32 fields that CloseFileDownloadService writes ahead of the file
        /// data: 4 + 4 + 4 = 12 bytes.
        /// </summary>
        internal uint FileDownloadHeaderSize
        { get { return 4 + 4 + 4; } }

        /// <summary>
        /// Appends the chunk length (abyFileData.Length), the total file length and the CRC, then
        /// the raw chunk bytes, and only then attaches the buffer; a 100-byte chunk adds 12 + 100 =
        /// 112 bytes after the file name blob.
        /// </summary>
        internal void CloseFileDownloadService(SosActiveService service, SafetyServiceWriter sswWriter, byte[] abyFileData, uint uiFileLen, uint uiFileCRC)
        {
            sswWriter.Write((UInt32)abyFileData.Length);
            sswWriter.Write(uiFileLen);
            sswWriter.Write(uiFileCRC);

            sswWriter.Write(abyFileData);
            service.SetData(sswWriter.GetBuffer());
        }
        #endregion

        /// <summary>
        /// The address and service number come from the custom writer; unlike the other request
        /// builders, the payload is set on the base class's ActiveService, not on the value
        /// ServiceNew returns.
        /// </summary>
        internal void InitCustomService(SafetyCustomServiceWriter customServiceData)
        {
            ServiceNew(customServiceData.SrtsAddress, customServiceData.CustomService);
            ActiveService.SetData(customServiceData.GetBuffer());        
        }

        /// <summary>
        /// Any reply code other than 1 throws; on success the reply body is read as DataLength
        /// bytes and handed over raw in a SafetyCustomServiceReader.
        /// </summary>
        internal SafetyCustomServiceReader CustomServiceGetReply(SosSrtsReply srReply, DeviceService customService)
        {
            if (1 != srReply.ReplyCode)
            {
                throw new SrtsServiceFailedException(srReply.ReplyCode);
            }
            SafetyServiceReader reader = new SafetyServiceReader(srReply.GetData());
            uint datasize = (uint)reader.DataLength;
            SafetyCustomServiceReader cstReader = new SafetyCustomServiceReader(reader.ReadBytes(datasize));
            return cstReader;
        }
        
        #region GET-FUNCTIONS
        /// <summary>
        /// Payload is the start handle, UInt32.MaxValue and the logger index as UInt32, in that
        /// order.
        /// </summary>
        internal void GetLoggerEntriesRequest ( uint unHandle, Int32 iLogger)
        {
            SafetyServiceWriter w = new SafetyServiceWriter();

            w.Write(unHandle);
            w.Write(UInt32.MaxValue);
            w.Write((UInt32)iLogger);
            this.StatusServiceNew((byte)SafetyOnline.SK1.SrtsAddress.ADDR_SOS, (ushort)SafetyOnline.SK1.ApplicationServices.SERVICE_KEEP_ALIVE).SetData(w.GetBuffer());
        }

        /// <summary>
        /// Both file names are written with the same tag 0x9030, first stFileName1 then
        /// stFileName2, and then padded with WriteAlign40.
        /// </summary>
        internal void GetDeviceStateRequest (string stFileName1, string stFileName2)
        {
            SafetyServiceWriter w = new SafetyServiceWriter();
            
            w.WriteStrBlob(0x9030, stFileName1);

            w.WriteStrBlob(0x9030, stFileName2);
            
            w.WriteAlign40();

            // Send request
            this.ServiceNew((byte)SafetyOnline.SK1.SrtsAddress.ADDR_SOS, (ushort)SafetyOnline.SK1.ApplicationServices.SERVICE_REQUEST_GET_DEVICE_STATE).SetData(w.GetBuffer());
        }
        #endregion

        /// <summary>
        /// Same credential layout as ExitApplicationRequest, for the restart service at ADDR_SCG.
        /// </summary>
        internal void RestartBootApp(byte[] abyPw, string stUser)
        {
            SafetyServiceWriter writer = new SafetyServiceWriter();
            writer.WriteMemBlob((ushort)0x9051, abyPw);
            writer.WriteStrBlob(0x9050, stUser);
            ServiceNew((byte)SafetyOnline.SK1.SrtsAddress.ADDR_SCG, (ushort)SafetyOnline.SK1.ApplicationServices.SERVICE_REQUEST_RESTART_BOOTAPP).SetData(writer.GetBuffer());
        }

        /// <summary>
        /// Same credential layout, but this request goes to ADDR_SOS.
        /// </summary>
        internal void  ActivatePassword(byte[] abyPw, string stUser)
        {
            SafetyServiceWriter w = new SafetyServiceWriter();
            w.WriteMemBlob((ushort)0x9051, abyPw);
            w.WriteStrBlob(0x9050, stUser);
            this.ServiceNew((byte)SafetyOnline.SK1.SrtsAddress.ADDR_SOS, (ushort)ApplicationServices.SERVICE_SET_USER_PASSWORD).SetData(w.GetBuffer());
        }
        
        /// <summary>
        /// stPinName must be non-null when bWithPinInfo is true, since Replace is called on it.
        /// </summary>
        internal void ClearToFirmwareRequest(string stUser, bool bWithPinInfo, uint uiPinCrc, uint uiPinRevision, string stPinName)
        {
            MemoryStream memStream = new MemoryStream();
            
            
            // Without pin info the stream stays empty and blob 0x9060 is still written, with zero
            // bytes of content.
            if (bWithPinInfo)
            {
                System.IO.BinaryWriter binWriter = new BinaryWriter(memStream, System.Text.Encoding.UTF8);
                binWriter.Write(uiPinCrc);
                binWriter.Write(uiPinRevision);
                // BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix, so the
                // name ends at the NUL byte written next; CRLF is turned into LF first. For the
                // name "AB" the blob holds 4 + 4 + 2 + 1 = 11 bytes.
                binWriter.Write(System.Text.Encoding.UTF8.GetBytes(stPinName.Replace("\r\n","\n")));
                binWriter.Write((byte)0);
            }

            SafetyServiceWriter w = new SafetyServiceWriter();
            w.WriteStrBlob(0x9050, stUser);
            // Unlike the other requests, only the user is sent here, with no password blob ahead
            // of it.
            w.WriteMemBlob((ushort)0x9060, memStream.ToArray());
        
            SosActiveService actService = this.ServiceNew((byte)SrtsAddress.ADDR_SCG, (ushort)ApplicationServices.SERVICE_REQUEST_CLEAR_TO_FIRMWARE);
            actService.SetData(w.GetBuffer());
        }


        #region PARSE-FUNCTIONS
        /// <summary>
        /// Fills devstate from the reply and ends with devstate.CheckData over the parsed values.
        /// </summary>
        internal void ParseGetDeviceState(SafetyOnlineInformationDeviceState devstate, SosSrtsReply srReply)
        {
            if (1 != srReply.ReplyCode)
            {
                throw new SrtsServiceFailedException(srReply.ReplyCode);
            }
            SafetyServiceReader reader = new SafetyServiceReader(srReply.GetData());
         
            // A zero byte means true here, for this flag and the next one.
            devstate.HasBootAppOnDevice = (0 == reader.ReadByte());

            devstate.HasBootAppPin = (0 == reader.ReadByte());

            SrtsOnlineDeviceState sosOnlineState = (SrtsOnlineDeviceState)reader.ReadUInt16();
            devstate.SrtsDeviceState = sosOnlineState;

            Int32 uiStringLen;

            String stFirmware = String.Empty;
            reader.ReadStrBlob((UInt16)0x9004, out stFirmware, out uiStringLen);
            
            devstate.Firmware = stFirmware;
        
            
            String stNodeName = String.Empty;
            Int32 uiNodeNameLen;
            reader.ReadStrBlob((UInt16)0x9002, out stNodeName, out uiNodeNameLen);
            devstate.NodeName = stNodeName;
            
            // The first three fields take 1 + 1 + 2 = 4 bytes; if the reply is exactly that plus
            // the two lengths ReadStrBlob reported, nothing follows, so legacy tele-access and a
            // confirmed connection are assumed. With lengths 12 and 16, a 32-byte reply takes this
            // branch.
            if(srReply.GetData().Length == 4 + uiStringLen + uiNodeNameLen)
            {
                SoiTeleAccessState soiTeleState = SoiTeleAccessState.TAS_LEGACY;
                devstate.TeleAccessState = soiTeleState;
                Boolean bConfirmed = true;
                devstate.ConfirmedConnection = bConfirmed;
            }
            else
            {
                // read teleaccessstate

                reader.ReadBlobHead((UInt16)0x9055);
                // The value after the 0x9055 blob head must be 0 (deactivated) or 1 (activated);
                // any other value throws SrtsOnlineException.
                uint uiTeleAccess = reader.ReadUInt32();
                SoiTeleAccessState soiTeleState;
                if(uiTeleAccess == 0)
                {
                    soiTeleState = SoiTeleAccessState.TAS_DEACTIVATED;
                    devstate.TeleAccessState = soiTeleState;
                }
                else if(uiTeleAccess == 1)
                {
                    soiTeleState = SoiTeleAccessState.TAS_ACTIVATED;
                    devstate.TeleAccessState = soiTeleState;
                }
                else
                {
                    throw new SrtsOnlineException("Unexpected reply for Teleaccessstate within teleaccess handling");
                }

                //read connectemode
                reader.ReadBlobHead((UInt16)0x9020);
                // The value after the 0x9020 blob head selects confirmed or unconfirmed
                // connection; any other status throws.
                OnlineDeviceConnectionStatus uiSession = (OnlineDeviceConnectionStatus)reader.ReadUInt32();
                switch(uiSession)
                {
                    case OnlineDeviceConnectionStatus.CONFIRMEDCONNECT:
                    {
                        Boolean bConfirmed = true;
                        devstate.ConfirmedConnection = bConfirmed;
                        break;
                    }
                    case OnlineDeviceConnectionStatus.UNCONFIRMEDCONNECT:
                    {
                        Boolean bConfirmed = false;
                        devstate.ConfirmedConnection = bConfirmed;
                        break;
                    }
                    default:
                    {
                        throw new SrtsOnlineException("Unexpected reply for Devicesessionstate within teleaccess handling");
                    }
                }

            }

            // check if all data is correct

            devstate.CheckData(sosOnlineState, devstate.HasBootAppOnDevice, 
                devstate.HasBootAppPin, devstate.Firmware, stNodeName, devstate.ConfirmedConnection, devstate.TeleAccessState );
            
        }
        
        /// <summary>
        /// Returns true on reply code 1 and throws otherwise, so it never returns false.
        /// </summary>
        internal Boolean ParseSetPassword(SosSrtsReply srReply)
        {
            if (1 != srReply.ReplyCode)
                throw new SrtsServiceFailedException(srReply.ReplyCode);

            return (Boolean)true;
        }

        /// <summary>
        /// uiReplyConnectId stays 0 unless the device returns OK_WITH_DATA.
        /// </summary>
        internal void ParseUnconfirmedNewConnect(SosSrtsReply srReply, SrtsFrameError errorcode, out UInt32 uiReplyConnectId)
        {
            uiReplyConnectId = 0;
            
            // A null reply, reply code 0xFFFF or any frame error skips parsing and ends in
            // DeviceConnectFailedException after a debug trace.
            if ( null != srReply && (UInt16)0xFFFF != srReply.ReplyCode && (SrtsFrameError.NO_ERROR == errorcode ))
            {
                // OK_NO_DATA is accepted without data; every other reply code throws
                // SrtsServiceFailedException.
                switch ((ReplyCodes)srReply.ReplyCode)
                {
                    case ReplyCodes.OK_WITH_DATA:
                    {
                        SafetyServiceReader sr = new SafetyServiceReader(srReply.GetData());
                        uiReplyConnectId = sr.ReadUInt32();
                        break;
                    }

                    case ReplyCodes.OK_NO_DATA:
                    {
                        break;
                    }

                    default:
                    {
                        throw new SrtsServiceFailedException(srReply.ReplyCode);
                    }
                    
                }
                return;
            }
            System.Diagnostics.Debug.WriteLine("Error while establishing a new unconfirmed connect: " + errorcode.ToString());
            throw new DeviceConnectFailedException(ResourcesSK1.FeedbackErrConnection);
        }

        /// <summary>
        /// Returns the file size and gives the CRC through uiFileCRC.
        /// </summary>
        internal UInt32 ParseFileServiceGetSize(SosSrtsReply srReply, out UInt32 uiFileCRC)
        {
            if (1 != srReply.ReplyCode)
            {
                throw new SrtsServiceFailedException(srReply.ReplyCode);
            }

            SafetyServiceReader sr = new SafetyServiceReader(srReply.GetData());
            uint uiFlags = sr.ReadUInt32();
            uint uiDataSize = 0;
            uiFileCRC = 0;
            
            // Size and CRC follow only when the flags word is 0; any other flag value yields size
            // 0 and CRC 0 without reading further.
            if (0 == uiFlags)
            {
                uiDataSize = sr.ReadUInt32();
                uiFileCRC = sr.ReadUInt32();
            }
            return uiDataSize;
        }

        internal Boolean ParseFileServiceRead(SosSrtsReply srReply, SrtsFrameError errorcode, out UInt32 uiReadLength, out byte[] abyData)
        {
            // Checks run in a fixed order: transport failure first, then 0x800B as an
            // authentication failure, then any other code besides 1.
            if (null == srReply || (UInt32)SrtsFrameError.NO_ERROR != (int)errorcode)
            {
                System.Diagnostics.Debug.WriteLine("Error in ParseFileServiceRead: " + errorcode.ToString());
                throw new SrtsCommunicationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }
            if ((ushort)0x800B == srReply.ReplyCode)
            {
                throw new SrtsAuthenticationFailedException();
            }

            if (1 != srReply.ReplyCode)
            {
                throw new SrtsServiceFailedException(srReply.ReplyCode);
            }
            
            SafetyServiceReader sr = new SafetyServiceReader(srReply.GetData());
            uint uiEndOfFile = sr.ReadUInt32();
            uiReadLength = sr.ReadUInt32();
            abyData = (byte[])sr.ReadBytes(uiReadLength);
            // Returns true when the first UInt32 is zero; the data length and bytes are returned
            // in both cases.
            return uiEndOfFile == 0;
        }
        
        internal Boolean ParseFileServiceDelete(SosSrtsReply srReply)
        {
            if (1 != srReply.ReplyCode)
            {
                throw new SrtsServiceFailedException(srReply.ReplyCode);
            }
            SafetyServiceReader sr = new SafetyServiceReader(srReply.GetData());
            uint uiFlags = sr.ReadUInt32();
            
            // The result is true only when the flags word is 0.
            return (uiFlags == 0);
        }
        
        /// <summary>
        /// Like ParseFileServiceGetSize, but 0x800B throws SrtsAuthenticationFailedException before
        /// the general reply-code check.
        /// </summary>
        internal void ParseFileSrvDownload(SosSrtsReply srReply, out uint uiLen, out uint uiCRC32)
        {
            if ((ushort)0x800B == srReply.ReplyCode)
            {
                throw new SrtsAuthenticationFailedException();
            }
            if (1 != srReply.ReplyCode)
            {
                throw new SrtsServiceFailedException(srReply.ReplyCode);
            }
            SafetyServiceReader sr = new SafetyServiceReader(srReply.GetData());
            uint uiFlags = sr.ReadUInt32();
            if (uiFlags == 0)
            {
                uiLen = sr.ReadUInt32();
                uiCRC32 = sr.ReadUInt32();
            }
            else
            {
                uiLen = 0;
                uiCRC32 = 0;
            }
        }

        internal void ParseCstFileSrvDownload(SosSrtsReply srReply)
        {
            if (1 != srReply.ReplyCode)
            {
                throw new SrtsServiceFailedException(srReply.ReplyCode);
            }
            SafetyServiceReader sr = new SafetyServiceReader(srReply.GetData());
            UInt32 uiFlags = sr.ReadUInt32();
            // Only the flags value 0x0000ff00 is accepted; anything else throws
            // SrtsParseValidReplyException.
            if (uiFlags != 0x0000ff00)
            {
                throw new SrtsParseValidReplyException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }
        }

        /// <summary>
        /// Appends parsed entries to lLogEntries and returns the handle of the last entry read; the
        /// return value is true only when the flags word is 0x15, and flags 0x10 throws before any
        /// entry is read.
        /// </summary>
        internal Boolean ParseGetLogEntries(SosSrtsReply srReply, List<LoggerEntry> lLogEntries, out uint uiHandleLastEntry)
        {
            if(1 != srReply.ReplyCode)
            {
                throw new SrtsServiceFailedException(srReply.ReplyCode);
            }
            SafetyServiceReader sr = new SafetyServiceReader(srReply.GetData());
            uint uiFlags = sr.ReadUInt32();
            uint uiSize = sr.ReadUInt32();

            if(0x00000010 == uiFlags)
            {
                throw new SrtsParseValidReplyException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }

            // read logger entries...
            LoggerEntry lastEntry = new LoggerEntry();
            LoggerEntry newEntry = new LoggerEntry();
            uint uiOldMessageCounter = 0;
            // Each entry starts with a UInt32 flag; entries with a non-zero flag are folded
            // together, so only the latest of a run is kept and a counter of the run is suffixed
            // to its Info text.
            for (uint i = 0; i < (uiSize); i++)
            {
                LoggerEntry current = new LoggerEntry();
                uint uiFlag = sr.ReadUInt32();
                // A zero-flag entry first flushes any pending run, so the order is kept; flags 1,
                // 1, 1, 0 give two entries: the third entry with ", <p0> 0x3 </p0>" appended, then
                // the zero-flag entry.
                if (0 == uiFlag)
                {
                    if (0 != uiOldMessageCounter)
                    {
                        newEntry.Info += String.Format(", <p0> 0x{0:x} </p0>", uiOldMessageCounter);
                        lLogEntries.Add(newEntry);
                        uiOldMessageCounter = 0;
                    }
                    ReadLogEntry(sr, current);
                    lLogEntries.Add(current);
                    lastEntry = current;
                }
                else
                {
                    ReadLogEntry(sr, current);
                    newEntry = current;
                    lastEntry = current;
                    uiOldMessageCounter++;
                }
            }

            // write last multi message entry
            if(0 != uiOldMessageCounter)
            {
                // Flushes a run that lasts until the end of the reply.
                newEntry.Info += String.Format(", <p0> 0x{0:x} </p0>", uiOldMessageCounter);
                lLogEntries.Add(newEntry);
            }

            // With uiSize 0 this is the handle of a freshly constructed LoggerEntry.
            uiHandleLastEntry = lastEntry.EntryHandle;

            return (0x00000015 == uiFlags) ? true : false;
        }

        /// <summary>
        /// Reads one 36-byte record: handle, time reference and 20 info bytes, then level,
        /// component id and description id as UInt16, then the info type and end-of-log bytes.
        /// Builds the Info text as "ID n: " plus parameters whose layout depends on the info type.
        /// </summary>
        private void ReadLogEntry(SafetyServiceReader reader, LoggerEntry logentry)
        {
            logentry.EntryHandle = reader.ReadUInt32();
            
            SrtsLogEntry srtslogentry = new SrtsLogEntry();
            srtslogentry.TimeRef = reader.ReadUInt32();
            srtslogentry.CopyInfo(reader.ReadBytes(20), 0);
            srtslogentry.Level = reader.ReadUInt16();
            srtslogentry.CmpId = reader.ReadUInt16();
            srtslogentry.DescId = reader.ReadUInt16();
            srtslogentry.InfoType = reader.ReadByte();
            srtslogentry.EndOfLog = reader.ReadByte();

            // The UInt32 time reference is converted by LoggerEntry.SetDateTime with both local
            // and reference time flags.
            logentry.SetDateTime(srtslogentry.TimeRef, TimeFormat.LocalTime | TimeFormat.ReferenceTime);
            logentry.SetSeverity(srtslogentry.Level);
            logentry.CmpID = srtslogentry.CmpId;
            logentry.InfoID = srtslogentry.DescId;
            logentry.Info = ("ID " + logentry.InfoID.ToString() + ": ");

            switch (srtslogentry.InfoType)
            {
                #region STRING ENTRY
                case 0x40: 
                    {
                        // All 20 info bytes are decoded as UTF-8; trailing NULs are trimmed and LF
                        // is widened to CRLF.
                        String stMessageText = System.Text.Encoding.UTF8.GetString(srtslogentry.GetInfo());
                        String stMessageTextTrimmed = stMessageText.TrimEnd(new char[] { '\0' }).Replace("\n","\r\n");
                        logentry.Info += (", <p0>" + stMessageTextTrimmed + "</p0>");
                        break;
                    }
                #endregion

                #region CNTRSTRING ENTRY
                // The 20 info bytes split into a little-endian UInt32 shown in hexadecimal as p1
                // and 16 bytes of UTF-8 text shown as p0.
                case 0xC0:
                    {
                        String stMessageText;
                        MemoryStream tmpStream = new MemoryStream(srtslogentry.GetInfo());
                        BinaryReader tmpReader = new BinaryReader(tmpStream);
                        
                        UInt32 uiParameter0 = tmpReader.ReadUInt32();
                        logentry.Info += (String.Format(", <p1> 0x{0:x} </p1>", uiParameter0));

                        byte[] abyMessageBuffer = new byte[16];
                        abyMessageBuffer = tmpReader.ReadBytes(16);
                        
                        stMessageText = System.Text.Encoding.UTF8.GetString(abyMessageBuffer);
                        String stMessageTextTrimmed = stMessageText.TrimEnd(new char[] { '\0' }).Replace("\n","\r\n");
                        logentry.Info += (", <p0>" + stMessageTextTrimmed + "</p0>");
                        break;
                    }
                #endregion

                #region INFO-STRING
                case 0x80:
                case 0x81:
                case 0x82:
                case 0x83:
                case 0x84:
                case 0x85:
                case 0x86:
                case 0x87:
                case 0x88:
                case 0x89:
                case 0x8A:
                case 0x8B:
                case 0x8C:
                case 0x8D:
                case 0x8E:
                case 0x8F:
                    {
                        // The low nibble gives the number of parameters to show, from 0 to 15.
                        int iUintParameter = (byte)(srtslogentry.InfoType & 0x0F);
                        UInt32[] auiParameters = new UInt32[5];
                        BinaryReader reader2 = new BinaryReader(new MemoryStream(srtslogentry.GetInfo()));
                        
                        // All five UInt32 values, 20 bytes, are always read, whatever the count.
                        for (uint n = 0; n < 5; n++ )
                        {
                            auiParameters[n] = reader2.ReadUInt32();
                             
                        }
                        
                        // Only counts of 0 to 5 are printed, as p0 upward; type 0x83 prints p0, p1
                        // and p2, while counts 6 to 15 add nothing.
                        if(iUintParameter <= 5)
                        {
                            for (uint i = 0; i < iUintParameter; i++)
                            {
                                logentry.Info += (String.Format(", <p{0:d1}> 0x{1:x} </p{0:d1}>", i, auiParameters[i]));
                            }
                        }
                        break;
                    }
                #endregion

                #region ERRORINFO-STRING
                case 0x00:
                    {
                        // no parameters
                        break;
                    }

                #endregion

                // Unknown types still keep the entry; only the text "Invalid InfoType" is
                // appended.
                default:
                    {
                        // invalid message type
                        logentry.Info += "Invalid InfoType";               
                        break;
                    }
                   
            }
        }
        #endregion
    }

    #endregion
}
