/*
 * Runs online operations on an EL69xx safety terminal through CoE SDO requests: downloading and
 * starting a generated safety project, deleting it, reading objects back, and adding, deleting or
 * renaming-by-password users. Two WinForms timers tick every 50 ms and drive step machines:
 * DownloadProcess sends requests on even steps and waits on the odd ones, UploadProcess reads
 * index after index, and CoEServiceFinished moves the step on or redirects it when a reply
 * arrives. CoeWriter and CoeReader pack and unpack each request frame and resend the same service
 * until a transfer longer than one packet is complete. All operations share one request object,
 * one step counter and the two entry lists. When a timer sequence ends cleanly, FinishProcess
 * calls _FinishedCallback, which chains the next stage such as login, entry write, project start
 * or re-reading the user list.
 */
namespace PELTELOR.ElreVia.Ethercat {
	using System;
	using System.Windows.Forms;
    using PELTELOR.ElreVia.DeviceEditorEthercat;
    using PELTELOR.ElreVia.Ethercat.Safety;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.Online;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.DeviceEditor;
    using Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ApplicationObject;
    using System.IO;
    using PELTELOR.ElreVia.Utilities;
    using System.Security.Cryptography;

    public partial class EL69xxProject
	{
        /// <summary>
        /// Carries every CoE request; created in the constructor from the online settings or as the
        /// default ETCServices, and closed whenever a timer sequence ends.
        /// </summary>
        private readonly IETCServices _services;
        /// <summary>
        /// Host control disabled while an operation runs; FinishProcess re-enables it when the last
        /// stage of a chain is reached or the run fails.
        /// </summary>
        private readonly Control _control;

        /// <summary>
        /// Next stage to run when the current timer sequence ends at step 100 without error; the
        /// entry points set it, so one operation chains login, write and re-read stages through it.
        /// </summary>
        private AsyncCallback _FinishedCallback;
        /// <summary>
        /// Progress and abort handle; created only when there are entries to write or indices to
        /// read, and finished and cleared in FinishProcess.
        /// </summary>
        private IProgressCallback _cb;

        /// <summary>
        /// Single request object reused by every step: each step overwrites its command, index,
        /// subindex and buffers before sending, and the step code reads the reply back from it, so
        /// its contents describe only the most recent exchange.
        /// </summary>
        private ETCCoERequestResponse coeCommand = new ETCCoERequestResponse();

        /// <summary>
        /// State of the download or upload step machine; 100 means finish, 12 and 18 are
        /// error-reading branches set by CoEServiceFinished, and odd download values are waiting
        /// states that CoEServiceFinished advances.
        /// </summary>
        private uint _uiStep;
        /// <summary>
        /// Ticks since the last request was sent; each send resets it, and above 100 (about five
        /// seconds at the 50 ms interval) the sequence fails with a timeout message.
        /// </summary>
        private uint _uiTimeout;
        /// <summary>
        /// Position in _liDownData of the entry being written; StartProject does not reset it, so
        /// the resumed download rewrites the entry where the first pass stopped.
        /// </summary>
        private uint _uiTransmitCount;
        /// <summary>
        /// Placed right after the serial number in EL6900 login data; zero for user administration,
        /// the chosen index when changing a password.
        /// </summary>
        private byte _byUserIndex;

        /// <summary>
        /// Value read from offset 58 of object 0x2000 subindex 0; writes to that object carry this
        /// value plus one at the same offset.
        /// </summary>
        private ushort _usVersionControl;

        /// <summary>
        /// Copied into byte 1 of the 0x2000:00 entry just before it is written.
        /// </summary>
        private byte _byNumberOfCRCRestore;

        /// <summary>
        /// Entries written in order at step 14, each with index, subindex and payload; filled from
        /// the generated project file or from edited user-list data.
        /// </summary>
        private List<TwinCATSafetyData> _liDownData = new List<TwinCATSafetyData>();
        /// <summary>
        /// Entries collected by the upload steps; handed to the finished callback through
        /// HistoryAsyncHandler and used as the source for user-list edits.
        /// </summary>
        private List<TwinCATSafetyData> _liUpData = new List<TwinCATSafetyData>();
        /// <summary>
        /// Object indices read one after another by UploadProcess; _byReadIndex points into it.
        /// </summary>
        private List<uint> _liIndexToRead = new List<uint>();
        /// <summary>
        /// False during the first download pass, so step 14 stops at the 0xFE01:00 or 0x2000:00
        /// entry instead of writing it; StartProject sets it once the user confirms the start.
        /// </summary>
        private bool _bStart;
        /// <summary>
        /// Starts as the admin user name from EtherCATSafetyParameterPage and is replaced by
        /// whatever the login dialog returns, together with password and serial number.
        /// </summary>
        private string _stUser = EtherCATSafetyParameterPage.stAdmin;
        private string _stSerialNumber = "0";
        private string _stPassword = string.Empty;

        /// <summary>
        /// Starts at 1 and is overwritten by the public entry points; used by the EL6900 checksum
        /// and placed into the 0xFE02 and 0xFE01 payloads.
        /// </summary>
        private ushort _usEL69xxFSoEAddress = 1;
        private ushort _usUserVersion = 1;
        private LoginAction _LoginAction;

        /// <summary>
        /// Set when an EL6900 login write is sent and cleared by the delete variant; a 0xFF status
        /// code is reported as logged out only while it is set.
        /// </summary>
        private bool _bLoginStarted = false;

        /// <summary>
        /// Set by a failed send, a timeout, a failed status or a cancelled dialog; checked every
        /// tick to end the sequence and in FinishProcess to withhold the finished callback.
        /// </summary>
        private bool _bError;

        /// <summary>
        /// _byMaxSubIndex is the last subindex to read for the current index, _bySubIndex the last
        /// one requested and _byReadIndex the position in _liIndexToRead.
        /// </summary>
        private byte _byMaxSubIndex;
        private byte _bySubIndex;
        private byte _byReadIndex;

        /// <summary>
        /// Each Start method adds its Tick handler and each Finish method removes it again, so a
        /// chained stage can restart a timer without doubling the handler.
        /// </summary>
        private readonly System.Windows.Forms.Timer _DownloadTimer = new System.Windows.Forms.Timer();
        private readonly System.Windows.Forms.Timer _UploadTimer = new System.Windows.Forms.Timer();

        private IDeviceObject _device;
        private IConnectorEditorFrame _frame;
        private int _nConnectorID;

        /// <summary>
        /// The caller's final callback; FinishProcess compares it with _FinishedCallback to tell
        /// whether the last stage of a chain has been reached.
        /// </summary>
        private AsyncCallback _UserCallback;

        /// <summary>
        /// _byIndexToDelete holds the caller's index minus one; _byIndexPasswordToChange is used
        /// unchanged as a subindex offset or record number.
        /// </summary>
        private byte _byIndexToDelete;
        private byte _byIndexPasswordToChange;

        /// <summary>
        /// Command identifiers: the first is executed by StartDownload to produce the project file,
        /// the second is checked in EL69xxProject_CommandExecuted for cancellation.
        /// </summary>
        internal Guid GUIDGENERATEEL6900 = new Guid("{A690A303-A94A-46a5-B961-BBFA648D1CFA}");
        internal Guid GUIDCOMPAREEL6900 = new Guid("{D4FFCFA7-4D64-42EB-BC4D-1B57265BE9A2}");

        /// <summary>
        /// Stores the host control and terminal type, builds the service and binds it to the
        /// terminal's GUID; a configuration error in the device description is shown and the
        /// default service is used instead.
        /// </summary>
        public EL69xxProject(Control control, Guid guidEL69xx, IDeviceObject hostDevice, EL69xx EL69xxtype)
        {
            _control = control;
            this.EL69xxtype = EL69xxtype;

            try
            {
                // A customized service class named in the host device's online settings takes
                // priority; a null result falls back to the default ETCServices.
                object obj = OnlineSettings.CreateCustomClassInstance("customized-etcservices", hostDevice);
                if (obj != null)
                {
                    _services = obj as IETCServices;
                }
                else
                {
                    _services = new ETCServices();
                }
            }
            catch (OnlineSettingsException ex)
            {
                APEnvironment.MessageService.Error("Created standard etc service because of error in device description '" + ex.m_dev.DeviceInfo.Name + "':\n" + ex.Message, "SafetyParameterOnlineException", new object[0]);
                _services = new ETCServices();
            }

            // Set after the try so it applies to whichever service was created.
            _services.SlaveGuid = guidEL69xx;
        }

        public EL69xx EL69xxtype { get; set; }
        /// <summary>
        /// Used only to format diagnosis history entries; when null a generic response error is
        /// shown instead.
        /// </summary>
        public XMLFileHelper xmlhelper { get; set; }

        public IETCServices Services
        {
            get
            {
                return _services;
            }
        }

        #region Service Communication

        /// <summary>
        /// Serialises the request frame: command byte, a zero byte, index, subindex, a zero byte,
        /// complete size and packet offset, followed for writes by the packet size and the packet's
        /// slice of byData, and for other commands by a zero packet size. Example: a write of 0x800
        /// bytes at offset 510 with packet size 255 sends bytes 510 to 764 of byData. It runs again
        /// for each follow-up packet because CoeReader resends the same service with an advanced
        /// offset.
        /// </summary>
        private void CoeWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            ETCCoERequestResponse coE = etcService.Service as ETCCoERequestResponse;
            if (coE != null)
            {
                if (writer != null)
                {
                    writer.Write((byte)coE.bySDOCommand);
                    writer.Write((byte)0);
                    writer.Write(coE.uiIndex);
                    writer.Write(coE.bySubIndex);
                    writer.Write((byte)0);
                    writer.Write(coE.uiCompleteDataSize);
                    writer.Write(coE.uiPacketOffset);
                    if (coE.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE)
                    {
                        writer.Write(coE.byPacketSize);

                        // A zero-size write sends the size byte alone.
                        if (coE.byPacketSize > 0)
                        {
                            byte[] byData = new byte[coE.byPacketSize];

                            Buffer.BlockCopy(coE.byData, (int)coE.uiPacketOffset, byData, 0, coE.byPacketSize);
                            writer.Write(byData);
                        }
                    }
                    else
                    {
                        writer.Write((byte)0);
                    }
                }
            }
        }

        /// <summary>
        /// Parses a reply frame with the layout CoeWriter produces, skipping the echoed reserved
        /// bytes, index and subindex. It returns false right after resending the same service for
        /// the next packet and true otherwise; on true, coE holds the received command and complete
        /// size. Any read failure is turned into an SDOERROR with size zero.
        /// </summary>
        private bool CoeReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            ETCCoERequestResponse coE = etcService.Service as ETCCoERequestResponse;
            if (coE == null)
            {
                // Services that are not CoE requests are accepted unchanged.
                return true;
            }

            try
            {
                ETCCoERequestResponse.ETCCoESDOCommands coEcommand = (ETCCoERequestResponse.ETCCoESDOCommands)reader.ReadByte();
                reader.ReadByte();
                reader.ReadUShort();
                reader.ReadByte();
                reader.ReadByte();
                uint completeSize = reader.ReadUShort();
                ushort packetOffset = reader.ReadUShort();
                byte packetSize = reader.ReadByte();
                byte[] byBytes = reader.ReadBytes();
                switch (coEcommand)
                {
                    case ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE:
                        // The first packet allocates the whole result buffer; later packets fill
                        // it at their offset, and a packet that would run past its end is dropped.
                        if (packetOffset == 0)
                        {
                            coE.byData = new byte[completeSize];
                        }
                        if (coE.byData.Length >= packetOffset + packetSize)
                        {
                            Buffer.BlockCopy(byBytes, 0, coE.byData, packetOffset, packetSize);
                        }
                        // Example: a 0x800-byte object returned in 255-byte packets asks again at
                        // offsets 255, 510 and so on until offset plus packet size reaches 2048.
                        if (completeSize > packetOffset + packetSize)
                        {
                            coE.uiPacketOffset += packetSize;
                            _services.SendAsyncService(etcService);
                            return false;
                        }
                        break;
                    case ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE:
                        // The next packet starts after the one just acknowledged and is capped at
                        // 255 bytes. Example: 0x800 bytes go out as eight 255-byte packets up to
                        // offset 2040 and a last packet of 8, after which 2040 + 8 is no longer
                        // below 2048.
                        if (coE.uiPacketOffset + coE.byPacketSize < coE.uiCompleteDataSize)
                        {
                            coE.uiPacketOffset += coE.byPacketSize;
                            ushort remainingPacketSize = (ushort)(coE.uiCompleteDataSize - coE.uiPacketOffset);
                            if (remainingPacketSize > 255)
                            {
                                remainingPacketSize = 255;
                            }
                            coE.byPacketSize = (byte)remainingPacketSize;
                            _services.SendAsyncService(etcService);
                            return false;
                        }
                        break;
                    case ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR:
                        // Error replies replace byData with the error payload, so the step code
                        // finds the error details in the request object.
                        coE.byData = new byte[completeSize];
                        if (coE.byData.Length >= packetOffset + packetSize)
                        {
                            Buffer.BlockCopy(byBytes, 0, coE.byData, packetOffset, packetSize);
                        }
                        break;
                }
                // Stored only once the transfer is complete, so the step code sees the final
                // command rather than an intermediate reply.
                coE.uiCompleteDataSize = (ushort)completeSize;
                coE.bySDOCommand = coEcommand;
            }
            catch
            {
                coE.uiCompleteDataSize = 0;
                coE.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR;
            }

            return true;
        }

        /// <summary>
        /// Runs after each completed CoE exchange and moves the step machine: a read or write reply
        /// advances _uiStep by one, leaving the waiting odd step, and particular index and subindex
        /// pairs redirect it. An SDO error on any other request sends the machine to step 12; a
        /// missing service state ends the run and resets the step to 0.
        /// </summary>
        private void CoEServiceFinished(IAsyncResult result)
        {
            IETCOnlineService etcService = result.AsyncState as IETCOnlineService;

            bool bError = false;
            if (etcService == null)
            {
                bError = true;
            }

            if (etcService != null)
            {
                ETCCoERequestResponse coE = etcService.Service as ETCCoERequestResponse;
                if (coE != null)
                {
                    if (coE.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                    {
                        _uiStep++;

                        if (coE.uiIndex == 0x2000 && coE.bySubIndex == 0x00)
                        {
                            // Kept so later writes to 0x2000:00 can carry this value plus one at
                            // the same offset.
                            _usVersionControl = BitConverter.ToUInt16(coE.byData, 58);
                        }

                        if (coE.uiIndex == 0x10F3 && coE.bySubIndex > 0) //diag history
                        {
                            // The download is finished first, then the formatted entry is shown
                            // with the current IEC converter, and the error flag and step 100 are
                            // set.
                            FinishDownload();

                            bool bStatus = false;
                            if (xmlhelper != null)
                            {
                                string diagData = xmlhelper.CreateDiagMessage(coE.byData, GlobalOptionsHelper.GetCurrentConverterToIEC());
                                APEnvironment.MessageService.Error(diagData, "EL6910Message");

                                bStatus = true;
                            }

                            if (!bStatus)
                            {
                                APEnvironment.MessageService.Error(SafetyStrings.ErrorRepsonseError, "EL6910Message");
                            }

                            _bError = true;
                            _uiStep = 100;
                        }

                        if (coE.uiIndex == 0x10F3 && coE.bySubIndex == 0x00) //diag history
                        {
                            // A one-byte reply holds the entry number used as subindex for the
                            // read at step 18; any other length ends the run with an error.
                            if (coE.byData.Length == 0x01)
                            {
                                _uiStep = 18;
                            }
                            else
                            {
                                _bError = true;
                                _uiStep = 100;
                            }
                        }

                        if (coE.uiIndex == 0xFB00 && coE.bySubIndex == 0x03)
                        {
                            // Byte 44 of the status object is a result code: any nonzero code
                            // fails the sequence and is mapped to a message below, while zero
                            // continues, except in a login-only run, which ends here.
                            if (coE.byData[44] != 0)
                            {
                                _bError = true;
                                _uiStep = 100;
                            }
                            switch (coE.byData[44])
                            {
                                case 0:
                                    if (_LoginAction == LoginAction.LoginOnly)
                                    {
                                        _uiStep = 100;
                                    }
                                    break;
                                case 1:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorWrongPassword, "ErrorWrongPassword");
                                    break;
                                case 2:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorWrongUser, "ErrorWrongUser");
                                    break;
                                case 3:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorCRC, "ErrorCRC");
                                    break;
                                case 5:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorWrongSerialNumber, "ErrorWrongSerialNumber");
                                    break;
                                case 6:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorLoginWatchdog, "ErrorLoginWatchdog");
                                    break;
                                case 7:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorNoAccess, "ErrorNoAccess");
                                    break;
                                case 8:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorVersionControl, "ErrorVersionControl");
                                    break;
                                case 16:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorOutputMapping, "ErrorOutputMapping");
                                    break;
                                case 17:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorGroupData, "ErrorGroupData");
                                    break;
                                case 18:
                                    // The first byte of the entry being written and detail byte 46
                                    // build a resource key; for example entry byte 3 with detail
                                    // 0x1A looks up ErrorFB_3_0x1A, and a key with no resource
                                    // gives the generic unknown message.
                                    byte byFSoEConnextionIndex = _liDownData[(int)_uiTransmitCount].byData[0];
                                    byte byErrorCodeFB = coE.byData[46];

                                    string stErrorMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(SafetyStrings), "ErrorFB_" + byFSoEConnextionIndex.ToString() + "_0x" + byErrorCodeFB.ToString("X"));
                                    if (stErrorMessage != null)
                                    {
                                        APEnvironment.MessageService.Error(string.Format(SafetyStrings.ErrorDownload, stErrorMessage), "ErrorDownload");
                                    }
                                    else
                                    {
                                        APEnvironment.MessageService.Error(SafetyStrings.ErrorFBUnknown, "ErrorFBUnknown");
                                    }
                                    break;
                                case 19:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorConnectionData, "ErrorConnectionData");
                                    break;
                                case 20:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorEnableData, "ErrorEnableData");
                                    break;
                                case 21:
                                    APEnvironment.MessageService.Error(SafetyStrings.ErrorInconsistentData, "ErrorInconsistentData"); ;
                                    break;
                                case 22:
                                    // Byte 45 selects the message; any other value of byte 45
                                    // shows nothing.
                                    switch (coE.byData[45])
                                    {
                                        case 0x01:
                                            APEnvironment.MessageService.Error(SafetyStrings.ErrorProcessDataInput, "ErrorProcessDataInput");
                                            break;
                                        case 0x02:
                                            APEnvironment.MessageService.Error(SafetyStrings.ErrorProcessDataOutput, "ErrorProcessDataOutput");
                                            break;
                                        case 0x03:
                                            APEnvironment.MessageService.Error(SafetyStrings.ErrorProcessDataLength, "ErrorProcessDataLength");
                                            break;
                                    }
                                    break;
                                case 0xFF:
                                    // Reported only after a login was sent, so a 0xFF code read
                                    // before any login stays silent.
                                    if (_bLoginStarted)
                                    {
                                        APEnvironment.MessageService.Error(SafetyStrings.ErrorLoggedOut, "ErrorWrongLoggedOut");
                                    }
                                    break;
                            }
                        }
                    }
                    if (coE.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE)
                    {
                        _uiStep++;
                        // A successful login write to 0xFE00:01 ends a login-only run at once.
                        if (coE.uiIndex == 0xFE00 && coE.bySubIndex == 0x01)
                        {
                            if (_LoginAction == LoginAction.LoginOnly)
                            {
                                _uiStep = 100;
                            }
                        }
                    }
                    if (coE.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                    {
                        // Errors on the status object or the diagnosis history themselves are not
                        // redirected, so the error branch at step 12 does not send itself back to
                        // step 12.
                        if ((coE.uiIndex != 0xFB00 || coE.bySubIndex != 0x03) && coE.uiIndex != 0x10F3)
                        {
                            _uiStep = 12;
                        }
                    }
                }
            }

            if (bError)
            {
                // Without service state no step can be judged, so the sequence ends through
                // FinishDownload and the machine starts over from step 0.
                _bError = true;
                FinishDownload();
                _uiStep = 0;
            }
        }

        #endregion
        #region FSoE Project Communication

        /// <summary>
        /// Writes a login block at byStartIndex: up to 16 user-name characters, each cut to one
        /// byte, the 16-byte MD5 of the password in the system default encoding at +16, the serial
        /// number little-endian at +32 to +35, then the user index at +36 for EL6900 or a checksum
        /// over the whole buffer for EL6910 and EP6910. Example: start 0 in the 44-byte 0xFE00
        /// buffer gives name 0 to 15, hash 16 to 31, serial 32 to 35 and checksum 40 and 41.
        /// </summary>
        private void FillLoginData(byte[] byData, byte byStartIndex)
        {
            //_sData must be converted to characters
            char[] chData = _stUser.Substring(0, _stUser.Length > 16 ? 16 : _stUser.Length).ToCharArray();
            for (int i = 0; i < chData.Length; i++)
            {
                byData[byStartIndex + i] = (byte)chData[i];
            }

            //calc MD5 checksum of _sPassword
            MD5 md5Hash = MD5.Create();
            byte[] byPasswordData = System.Text.Encoding.Default.GetBytes(_stPassword);
            byte[] byHashedPW = md5Hash.ComputeHash(byPasswordData);
            for (int i = 0; i < byHashedPW.Length; i++)
            {
                byData[byStartIndex + 16 + i] = byHashedPW[i];
            }

            //put serial number in bytes
            uint uiNumber;
            // A serial that does not parse as uint leaves these four bytes as they were. Example:
            // "12345" is 0x3039 and gives 0x39, 0x30, 0, 0.
            if (uint.TryParse(_stSerialNumber, out uiNumber))
            {
                byData[byStartIndex + 32] = (byte)(uiNumber & 0xFF);
                byData[byStartIndex + 33] = (byte)((uiNumber >> 8) & 0xFF);
                byData[byStartIndex + 34] = (byte)((uiNumber >> 16) & 0xFF);
                byData[byStartIndex + 35] = (byte)((uiNumber >> 24) & 0xFF);
            }

            switch (EL69xxtype)
            {
                case EL69xx.EL6900:
                    byData[byStartIndex + 36] = _byUserIndex;
                    break;
                case EL69xx.EL6910:
                case EL69xx.EP6910:
                    FillCRC(byData);
                    break;
            }
        }

        /// <summary>
        /// Writes a Crc16Ccitt checksum into the buffer's tail; the last argument to
        /// ComputeChecksumBytes equals the offset where the result goes, so the sum covers the
        /// bytes in front of it. EL6900 passes the FSoE address and stores the two result bytes
        /// reversed in the last two bytes; EL6910 and EP6910 pass zero and store them in order four
        /// bytes from the end. Example: a 64-byte EL6910 buffer gets bytes 60 and 61, an EL6900 one
        /// bytes 63 and 62.
        /// </summary>
        private void FillCRC(byte[] byData)
        {
            Crc16Ccitt ccitt = new Crc16Ccitt();
            byte[] result;
            switch (EL69xxtype)
            {
                case EL69xx.EL6900:
                    result = ccitt.ComputeChecksumBytes(byData, 0x4EAB, _usEL69xxFSoEAddress, byData.Length - 2);
                    byData[byData.Length - 1] = result[0];
                    byData[byData.Length - 2] = result[1];
                    break;
                case EL69xx.EL6910:
                case EL69xx.EP6910:
                    // A 2048-byte buffer gets its checksum at 2040 and 2041 and the six bytes
                    // after it cleared.
                    if (byData.Length == 2048)
                    {
                        result = ccitt.ComputeChecksumBytes(byData, 0x1011B, 0, 2040);
                        byData[2040] = result[0];
                        byData[2041] = result[1];
                        for (int i = 2042; i < 2048; i++)
                        {
                            byData[i] = 0;
                        }
                        break;
                    }
                    result = ccitt.ComputeChecksumBytes(byData, 0x1011B, 0, byData.Length - 4);
                    byData[byData.Length - 4] = result[0];
                    byData[byData.Length - 3] = result[1];
                    break;
            }
        }

        /// <summary>
        /// Timer tick of the download step machine: even steps send one request and move to the
        /// following odd step, where the tick only counts toward the timeout until
        /// CoEServiceFinished moves on. Main path: 0 reads 0x100A, 2 reads 0x2000 (EL6900), 4 logs
        /// in, 6 reads the login status (EL6900), 8 writes 0x2000 or 0xFE02, 10 logs in again
        /// (EL6900), 12 reads the status, 14 writes each _liDownData entry and 16 loops back.
        /// Exceptions are only traced, so the timeout checks below still run.
        /// </summary>
        private void DownloadProcess(object sender, EventArgs e)
        {
            _uiTimeout++;
            try
            {
                byte[] byData;

                switch (_uiStep)
                {
                    case 0:
                        _uiTimeout = 0;
                        _uiStep++;
                        coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                        coeCommand.uiIndex = 0x100A;
                        coeCommand.bySubIndex = 0;
                        coeCommand.uiPacketOffset = 0;
                        if (!_services.SendETCService(
                                       ETCOnlineServiceType.etcCOMMU_COE,
                                       coeCommand,
                                       CoeWriter,
                                       CoeReader,
                                       CoEServiceFinished))
                        {
                            _bError = true;
                        }
                        break;
                    case 2:
                        // EL6910 and EP6910 skip the 0x2000 read and go straight to the login at
                        // step 4.
                        switch (EL69xxtype)
                        {
                            case EL69xx.EL6900:
                                _uiTimeout = 0;
                                _uiStep++;
                                coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                                coeCommand.uiIndex = 0x2000;
                                coeCommand.bySubIndex = 0;
                                if (!_services.SendETCService(
                                               ETCOnlineServiceType.etcCOMMU_COE,
                                               coeCommand,
                                               CoeWriter,
                                               CoeReader,
                                               CoEServiceFinished))
                                {
                                    _bError = true;
                                }
                                break;
                            case EL69xx.EL6910:
                            case EL69xx.EP6910:
                                _uiStep = 4;
                                break;
                        }
                        break;
                    case 4:
                        {
                            // Login write: EL6900 sends 64 bytes to 0xFB00:01 with command byte 1
                            // and the login block from offset 4; EL6910 and EP6910 send the
                            // 44-byte block to 0xFE00:01, sealed by the checksum FillLoginData
                            // adds.
                            _uiTimeout = 0;
                            _uiStep++;
                            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
                            switch (EL69xxtype)
                            {
                                case EL69xx.EL6900:
                                    coeCommand.uiIndex = 0xFB00;
                                    coeCommand.bySubIndex = 1;
                                    coeCommand.uiCompleteDataSize = 0x40;
                                    coeCommand.byPacketSize = (byte)coeCommand.uiCompleteDataSize;
                                    coeCommand.uiPacketOffset = 0;
                                    byData = new byte[coeCommand.uiCompleteDataSize];
                                    coeCommand.byData = byData;
                                    byData[0] = 0x01;
                                    FillLoginData(byData, 4);
                                    _bLoginStarted = true;
                                    break;
                                case EL69xx.EL6910:
                                case EL69xx.EP6910:
                                    coeCommand.uiIndex = 0xFE00;
                                    coeCommand.bySubIndex = 1;
                                    coeCommand.uiCompleteDataSize = 0x2C;
                                    coeCommand.byPacketSize = (byte)coeCommand.uiCompleteDataSize;
                                    coeCommand.uiPacketOffset = 0;
                                    byData = new byte[coeCommand.uiCompleteDataSize];
                                    coeCommand.byData = byData;
                                    FillLoginData(byData, 0);
                                    break;
                            }
                            if (!_services.SendETCService(
                                           ETCOnlineServiceType.etcCOMMU_COE,
                                           coeCommand,
                                           CoeWriter,
                                           CoeReader,
                                           CoEServiceFinished))
                            {
                                _bError = true;
                            }
                        }
                        break;
                    case 6:
                        _uiTimeout = 0;
                        _uiStep++;
                        switch (EL69xxtype)
                        {
                            case EL69xx.EL6900:
                                coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                                coeCommand.uiIndex = 0xFB00;
                                coeCommand.bySubIndex = 3;
                                if (!_services.SendETCService(
                                               ETCOnlineServiceType.etcCOMMU_COE,
                                               coeCommand,
                                               CoeWriter,
                                               CoeReader,
                                               CoEServiceFinished))
                                {
                                    _bError = true;
                                }
                                break;
                            case EL69xx.EL6910:
                            case EL69xx.EP6910:
                                // A run that has already written entries, as when StartProject
                                // resumes, skips the 0xFE02 write and goes to step 10, which for
                                // these types jumps on to 14.
                                if (_uiTransmitCount != 0)
                                {
                                    _uiStep = 0x0A;
                                }
                                else
                                {
                                    _uiStep = 0x08;
                                }
                                break;
                        }
                        break;
                    case 8:
                        _uiTimeout = 0;
                        _uiStep++;
                        switch (EL69xxtype)
                        {
                            // EL6900 writes 0x2000:00 with the login block from offset 20 (name 20
                            // to 35, hash 36 to 51, serial 52 to 55, user index 56), the version
                            // counter plus one at 58 and the checksum in 62 and 63.
                            case EL69xx.EL6900:
                                coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
                                coeCommand.uiIndex = 0x2000;
                                coeCommand.bySubIndex = 0;
                                coeCommand.uiCompleteDataSize = 0x40;
                                coeCommand.byPacketSize = 0x40;
                                coeCommand.uiPacketOffset = 0;
                                byData = new byte[0x40];
                                coeCommand.byData = byData;
                                FillLoginData(byData, 20);
                                BitConverter.GetBytes((short)(_usVersionControl + 1)).CopyTo(byData, 58);
                                FillCRC(byData);
                                if (!_services.SendETCService(
                                               ETCOnlineServiceType.etcCOMMU_COE,
                                               coeCommand,
                                               CoeWriter,
                                               CoeReader,
                                               CoEServiceFinished))
                                {
                                    _bError = true;
                                }
                                break;
                            case EL69xx.EL6910:
                            case EL69xx.EP6910:
                                // Login-only runs end here for EL6910 and EP6910; otherwise a
                                // 2048-byte 0xFE02:00 buffer with first byte 7 and the FSoE
                                // address at bytes 2 and 3 is written in 255-byte packets,
                                // checksum at 2040.
                                if (_LoginAction == LoginAction.LoginOnly)
                                {
                                    _uiStep = 100;
                                }
                                else
                                {
                                    coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
                                    coeCommand.uiIndex = 0xFE02;
                                    coeCommand.bySubIndex = 0;
                                    coeCommand.uiCompleteDataSize = 0x800;
                                    coeCommand.byPacketSize = (byte)255;
                                    coeCommand.uiPacketOffset = 0;
                                    byData = new byte[coeCommand.uiCompleteDataSize];
                                    coeCommand.byData = byData;
                                    byData[0] = 0x07;
                                    BitConverter.GetBytes(_usEL69xxFSoEAddress).CopyTo(byData, 2);
                                    FillCRC(byData);

                                    if (!_services.SendETCService(
                                                   ETCOnlineServiceType.etcCOMMU_COE,
                                                   coeCommand,
                                                   CoeWriter,
                                                   CoeReader,
                                                   CoEServiceFinished))
                                    {
                                        _bError = true;
                                    }
                                }
                                break;
                        }
                        break;
                    case 10:
                        _uiTimeout = 0;
                        _uiStep++;
                        switch (EL69xxtype)
                        {
                            case EL69xx.EL6900:
                                coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
                                coeCommand.uiIndex = 0xFB00;
                                coeCommand.bySubIndex = 1;
                                coeCommand.uiCompleteDataSize = 0x40;
                                coeCommand.byPacketSize = 0x40;
                                coeCommand.uiPacketOffset = 0;
                                byData = new byte[0x40];
                                coeCommand.byData = byData;
                                // DeleteProject sends command byte 2 instead of 1 and clears
                                // _bLoginStarted, so a later 0xFF status is not shown as a logout.
                                if (_LoginAction == LoginAction.DeleteProject)
                                {
                                    byData[0] = 2;
                                    _bLoginStarted = false;
                                }
                                else
                                {
                                    byData[0] = 1;
                                    _bLoginStarted = true;
                                }
                                FillLoginData(byData, 4);
                                if (!_services.SendETCService(
                                               ETCOnlineServiceType.etcCOMMU_COE,
                                               coeCommand,
                                               CoeWriter,
                                               CoeReader,
                                               CoEServiceFinished))
                                {
                                    _bError = true;
                                }
                                break;
                            case EL69xx.EL6910:
                            case EL69xx.EP6910:
                                _uiStep = 14;
                                break;
                        }
                        break;
                    case 12:
                        _uiTimeout = 0;
                        _uiStep++;
                        // Reads the status object (EL6900) or the diagnosis history count (EL6910,
                        // EP6910); reached on the EL6900 main path and from CoEServiceFinished
                        // after any other SDO error.
                        coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                        coeCommand.uiPacketOffset = 0;
                        switch (EL69xxtype)
                        {
                            case EL69xx.EL6900:
                                coeCommand.uiIndex = 0xFB00;
                                coeCommand.bySubIndex = 3;
                                break;
                            case EL69xx.EL6910:
                            case EL69xx.EP6910:
                                coeCommand.uiIndex = 0x10F3;
                                coeCommand.bySubIndex = 0;
                                break;
                        }

                        if (!_services.SendETCService(
                                       ETCOnlineServiceType.etcCOMMU_COE,
                                       coeCommand,
                                       CoeWriter,
                                       CoeReader,
                                       CoEServiceFinished))
                        {
                            _bError = true;
                        }
                        break;
                    case 14:
                        // A project deletion ends after the login sequence without writing any
                        // entry.
                        if (_LoginAction == LoginAction.DeleteProject)
                        {
                            FinishDownload();
                            _uiStep = 100;
                        }
                        else
                        {
                            _uiTimeout = 0;
                            _uiStep++;
                            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
                            // The current entry goes out in packets of at most 255 bytes;
                            // CoeReader sends the rest of it.
                            coeCommand.uiIndex = _liDownData[(int)_uiTransmitCount].usIndex;
                            coeCommand.bySubIndex = _liDownData[(int)_uiTransmitCount].bySubIndex;
                            coeCommand.byData = _liDownData[(int)_uiTransmitCount].byData;
                            coeCommand.uiCompleteDataSize = (ushort)coeCommand.byData.Length;
                            coeCommand.byPacketSize = (byte)(coeCommand.byData.Length < 255 ? coeCommand.byData.Length : 255);
                            coeCommand.uiPacketOffset = 0;

                            // The project start entry 0xFE01:00 is held back on the first pass;
                            // when _bStart is set it gets the user version at 10, the seconds
                            // since 1970 in local time as 8 bytes at 12, the FSoE address at 20
                            // and up to 16 user-name bytes from 26, then a fresh checksum.
                            if (coeCommand.uiIndex == 0xFE01 && coeCommand.bySubIndex == 0x00)
                            {
                                if (!_bStart)
                                {
                                    _uiStep = 100;
                                    FinishDownload();
                                    break;
                                }
                                BitConverter.GetBytes(_usUserVersion).CopyTo(coeCommand.byData, 10);
                                DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Local);
                                BitConverter.GetBytes((ulong)Math.Floor((DateTime.Now - dtStart).TotalSeconds)).CopyTo(coeCommand.byData, 12);
                                BitConverter.GetBytes(_usEL69xxFSoEAddress).CopyTo(coeCommand.byData, 20);
                                char[] chData = _stUser.Substring(0, _stUser.Length > 16 ? 16 : _stUser.Length).ToCharArray();
                                for (int j = 0; j < chData.Length; j++)
                                {
                                    coeCommand.byData[26 + j] = (byte)chData[j];
                                }
                                FillCRC(coeCommand.byData);
                            }
                            // Entry 0x2000:00 is held back the same way; when sent it gets the
                            // login block at 20, the CRC-restore count at 1, the version counter
                            // plus one at 58, the user version at 10 and a 4-byte seconds value at
                            // 12, then the checksum.
                            if (coeCommand.uiIndex == 0x2000 && coeCommand.bySubIndex == 0x00)
                            {
                                if (!_bStart)
                                {
                                    _uiStep = 100;
                                    FinishDownload();
                                    break;
                                }
                                FillLoginData(coeCommand.byData, 20);
                                coeCommand.byData[1] = _byNumberOfCRCRestore;
                                BitConverter.GetBytes((short)(_usVersionControl + 1)).CopyTo(coeCommand.byData, 58);
                                BitConverter.GetBytes(_usUserVersion).CopyTo(coeCommand.byData, 10);
                                DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Local);
                                BitConverter.GetBytes((uint)Math.Floor((DateTime.Now - dt).TotalSeconds)).CopyTo(coeCommand.byData, 12);
                                FillCRC(coeCommand.byData);
                            }

                            if (!_services.SendETCService(
                                           ETCOnlineServiceType.etcCOMMU_COE,
                                           coeCommand,
                                           CoeWriter,
                                           CoeReader,
                                           CoEServiceFinished))
                            {
                                _bError = true;
                            }
                        }
                        break;
                    case 16:
                        // Step 16 minus 2 returns to 14 with the next entry and advances the
                        // progress bar; after the last entry the download finishes at step 100.
                        // Example: with three entries, counts 0, 1 and 2 are written, then 2 is
                        // not below 3 - 1 and the run ends.
                        if (_uiTransmitCount < _liDownData.Count - 1)
                        {
                            _uiStep -= 2;
                            _uiTransmitCount++;
                            if (_cb != null)
                            {
                                _cb.TaskProgress("");
                            }
                        }
                        else
                        {
                            _uiStep = 100;
                            FinishDownload();
                        }
                        break;
                    case 18:
                        _uiTimeout = 0;
                        _uiStep++;
                        coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                        coeCommand.uiIndex = 0x10F3;
                        // The entry number is the single byte of the 0x10F3:00 reply still held in
                        // coeCommand.
                        coeCommand.bySubIndex = coeCommand.byData[0];

                        if (!_services.SendETCService(
                                       ETCOnlineServiceType.etcCOMMU_COE,
                                       coeCommand,
                                       CoeWriter,
                                       CoeReader,
                                       CoEServiceFinished))
                        {
                            _bError = true;
                        }
                        break;
                    case 100:
                        FinishDownload();
                        break;
                }
            }
            catch (Exception d)
            {
                System.Diagnostics.Trace.TraceError(d.Message);
            }

            // Step 5 waits for the login write reply; a missing reply there moves on to step 6
            // instead of failing, and zeroing the counter keeps the checks below from reporting
            // it.
            if (_uiTimeout > 100 && _uiStep == 5)
            {
                //Don't check SafetyMessage
                _uiStep++;
                _uiTimeout = 0;
            }

            if (_uiTimeout > 100)
            {
                _bError = true;
            }

            // An error or an abort from the progress dialog ends the run; FinishDownload stops the
            // timer and removes the handler.
            if (_bError || (_cb != null && _cb.Aborting))
            {
                FinishDownload();
            }

            if (_uiTimeout > 100)
            {
                APEnvironment.MessageService.Error(SafetyStrings.ErrorTimeout, "ErrorTimeout");
            }
        }

        /// <summary>
        /// Common end of every timer sequence: re-enables the host control when the pending
        /// callback equals _UserCallback (both may be null) or on error or abort, closes the
        /// progress operation, and only after a clean finish at step 100 hands _liUpData to
        /// _FinishedCallback, which may start the next stage.
        /// </summary>
        private void FinishProcess()
        {
            if (_FinishedCallback == _UserCallback || _bError || (_cb != null && _cb.Aborting))
            {
                Control(true);
            }
            if (_cb != null)
            {
                _cb.Finish();
                _cb = null;
            }

            if (_uiStep == 100 && !_bError)
            {
                if (_FinishedCallback != null)
                {
                    var asyncHandler = new HistoryAsyncHandler(_liUpData);
                    _FinishedCallback(asyncHandler);
                }
            }
        }

        /// <summary>
        /// Clearing _FinishedCallback first means the FinishProcess calls made by FinishDownload
        /// and FinishUpload start no further stage; both timers stop and the service is closed.
        /// </summary>
        public void CloseService()
        {
            _FinishedCallback = null;
            FinishDownload();
            FinishUpload();
            _services.CloseService();
        }

        /// <summary>
        /// The handler is detached before FinishProcess, so a stage started from the finished
        /// callback can attach it again without it running twice per tick.
        /// </summary>
        private void FinishDownload()
        {
            _DownloadTimer.Stop();
            _DownloadTimer.Tick -= DownloadProcess;
            _services.CloseService();
            FinishProcess();
        }

        /// <summary>
        /// Second phase of a download: asks again for the login data, then resumes at step 4 with
        /// _bStart set so the held-back start entry is written this time. ProjectStarted becomes
        /// both pending and user callback, which lets FinishProcess re-enable the control at the
        /// end. Cancelling reports the cancellation and ends with an error.
        /// </summary>
        private void StartProject()
        {
            LoginForm loginForm = new LoginForm(SafetyStrings.FormStartProject);
            loginForm.SetFormData(_stUser, string.Empty, _stSerialNumber, true);
            if (loginForm.ShowDialog() == DialogResult.OK)
            {
                _bStart = true;
                loginForm.GetFormData(out _stUser, out _stPassword, out _stSerialNumber);
                _uiStep = 4;

                _uiTimeout = 0;
                _FinishedCallback = _UserCallback = new AsyncCallback(ProjectStarted);
                StartDownloadProcess();
            }
            else
            {
                _bError = true;
                FinishProcess();
                _uiStep = 200;
                APEnvironment.MessageService.Information(SafetyStrings.DownloadCanceled, "DownloadCanceled");
            }
        }

        #endregion
        #region Upload

        /// <summary>
        /// Depth-first search below a stub: children are searched first in SubObjectGuids order and
        /// the first hit wins; the stub itself is returned only when nothing below it matched and
        /// its type implements IApplicationObject, and null when neither holds.
        /// </summary>
        internal static IMetaObject FindSafetyApplication(IMetaObjectStub mos)
        {
            foreach (Guid guid in mos.SubObjectGuids)
            {
                IMetaObject metaObject = FindSafetyApplication(APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, guid));
                if (metaObject != null)
                {
                    return metaObject;
                }
            }
            if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
            {
                return APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            }
            return null;
        }

        /// <summary>
        /// Timer tick of the read step machine. Step 0 reads subindex 0 of the current index; step
        /// 2 stores that reply as a whole entry when it has more than 4 bytes or else takes its
        /// first byte as the highest subindex; steps 3 and 5 request and store subindexes one by
        /// one; step 6 moves to the next index. Steps 1 and 4 are waiting states that
        /// CoEServiceFinished advances, or sends to step 12 on an SDO error.
        /// </summary>
        private void UploadProcess(object sender, EventArgs e)
        {
            _uiTimeout++;

            switch (_uiStep)
            {
                case 0:
                    _byMaxSubIndex = 0;
                    _bySubIndex = 0;

                    _uiTimeout = 0;
                    _uiStep++;

                    coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                    coeCommand.uiIndex = (ushort)_liIndexToRead[_byReadIndex];
                    coeCommand.bySubIndex = 0x00;
                    coeCommand.uiPacketOffset = 0;

                    if (!_services.SendETCService(
                                   ETCOnlineServiceType.etcCOMMU_COE,
                                   coeCommand,
                                   CoeWriter,
                                   CoeReader,
                                   CoEServiceFinished))
                    {
                        _bError = true;
                    }

                    break;
                case 2:
                    if (coeCommand.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                    {
                        // Example: a one-byte reply of 5 opens a progress task of 5 steps and
                        // reads subindexes 1 to 5; a reply of 0 skips the index.
                        if (coeCommand.byData.Length > 4)
                        {
                            TwinCATSafetyData data = new TwinCATSafetyData();
                            data.usIndex = coeCommand.uiIndex;
                            data.bySubIndex = coeCommand.bySubIndex;
                            data.byData = coeCommand.byData;
                            _liUpData.Add(data);
                            _uiStep = 6;
                        }
                        else
                        {
                            _byMaxSubIndex = coeCommand.byData[0];
                            if (_byMaxSubIndex > 0)
                            {
                                if (_cb != null)
                                {
                                    _cb.NextTask(SafetyStrings.ProgressUpload, _byMaxSubIndex, string.Empty);
                                }
                                _uiStep++;
                            }
                            else
                            {
                                _uiStep = 6;
                            }
                        }
                    }
                    break;
                case 3:
                    // Reached back from step 12 after an error on a subindex read: that index is
                    // abandoned and the next one is read.
                    if (coeCommand.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                    {
                        _uiStep = 6;
                    }
                    else
                    {
                        _uiTimeout = 0;
                        _uiStep++;
                        _bySubIndex++;
                        coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                        coeCommand.uiIndex = (ushort)_liIndexToRead[_byReadIndex];
                        coeCommand.bySubIndex = _bySubIndex;
                        coeCommand.uiPacketOffset = 0;
                        coeCommand.uiCompleteDataSize = 0;

                        if (!_services.SendETCService(
                                       ETCOnlineServiceType.etcCOMMU_COE,
                                       coeCommand,
                                       CoeWriter,
                                       CoeReader,
                                       CoEServiceFinished))
                        {
                            _bError = true;
                        }
                    }
                    break;
                case 5:
                    {
                        TwinCATSafetyData data = new TwinCATSafetyData();
                        data.usIndex = coeCommand.uiIndex;
                        data.bySubIndex = coeCommand.bySubIndex;
                        data.byData = coeCommand.byData;
                        _liUpData.Add(data);

                        // For EL6910 and EP6910 the stopping point is refined: entries of 0xFE10
                        // and 0xFE13 give a new highest subindex in their first byte, and for
                        // other indices the first all-zero entry becomes the last one read.
                        switch (EL69xxtype)
                        {
                            case EL69xx.EL6910:
                            case EL69xx.EP6910:
                                bool bZero;
                                switch (coeCommand.uiIndex)
                                {
                                    case 0xFE10:
                                    case 0xFE13:
                                        _byMaxSubIndex = coeCommand.byData[0];
                                        break;
                                    default:
                                        bZero = true;
                                        for (int i = 0; i < coeCommand.byData.Length; i++)
                                        {
                                            if (coeCommand.byData[i] != 0)
                                            {
                                                bZero = false;
                                                break;
                                            }
                                        }
                                        if (bZero)
                                        {
                                            _byMaxSubIndex = coeCommand.bySubIndex;
                                        }
                                        break;
                                }
                                break;
                        }

                        // The index is done once the last requested subindex reaches the limit;
                        // otherwise step 5 minus 2 returns to 3 for the next subindex.
                        if (_bySubIndex >= _byMaxSubIndex)
                        {
                            _uiStep++;
                        }
                        else
                        {
                            if (_cb != null)
                            {
                                _cb.TaskProgress("");
                            }
                            _uiStep -= 2;
                        }
                    }
                    break;
                case 6:
                    _uiTimeout = 0;
                    // Step 6 minus 6 restarts at step 0 for the next index; after the last one the
                    // upload finishes at step 100.
                    _byReadIndex++;
                    if (_byReadIndex < _liIndexToRead.Count)
                    {
                        _uiStep -= 6;
                    }
                    else
                    {
                        _uiStep = 100;
                        FinishUpload();
                    }
                    break;
                case 12:
                    // Entered from CoEServiceFinished after an SDO error. With no subindex count
                    // known, because the error hit subindex 0, the upload fails; otherwise step 3
                    // sees the error command and skips to the next index.
                    _uiTimeout = 0;
                    if (_byMaxSubIndex == 0)
                    {
                        _bError = true;
                    }

                    if (_bySubIndex <= _byMaxSubIndex)
                    {
                        _uiStep = 3;
                    }

                    break;

            }

            if (_uiTimeout > 100)
            {
                _bError = true;
            }

            if (_bError || (_cb != null && _cb.Aborting))
            {
                FinishUpload();
            }


            if (_uiTimeout > 100)
            {
                APEnvironment.MessageService.Error(SafetyStrings.ErrorTimeout, "ErrorTimeout");
            }
        }

        /// <summary>
        /// Counterpart of FinishDownload for the upload timer.
        /// </summary>
        private void FinishUpload()
        {
            _UploadTimer.Stop();
            _UploadTimer.Tick -= UploadProcess;
            _services.CloseService();
            FinishProcess();
        }

        #endregion
        #region Public Commands

        /// <summary>
        /// Sets the error flag when the project comparison command reports that it was cancelled.
        /// </summary>
        private void EL69xxProject_CommandExecuted(object sender, CommandExecutedEventArgs e)
        {
            if (e.CommandGuid == GUIDCOMPAREEL6900 && e.ExcecutionCancelled)
            {
                _bError = true;
            }
        }

        /// <summary>
        /// Full project download: finds the safety application below the device, runs the generate
        /// command with project handle, object GUID and a temp file name, loads the records into
        /// _liDownData, deletes the file and, when records were read, stores address, version and
        /// CRC-restore count and opens the login dialog. Returns without action if no application
        /// is found or the command throws.
        /// </summary>
        public void StartDownload(IConnectorEditorFrame frame, int nConnectorID, string stUser, byte byUserIndex, ushort usEL69xxFSoEAddress, ushort usUserVersion, byte byNumberOfCRCRestore)
        {
            IDeviceObject device = frame.GetAssociatedDeviceObject(false);
            _device = device;
            _byUserIndex = byUserIndex;

            string stFileName = string.Empty;
            IMetaObject mo = null;

            if (device?.MetaObject != null)
            {
                mo = FindSafetyApplication(APEnvironment.ObjectMgr.GetMetaObjectStub(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid));
            }

            if (mo == null)
            {
                return;
            }

            try
            {
                string[] param = new string[3];
                param[0] = mo.ProjectHandle.ToString();
                param[1] = mo.ObjectGuid.ToString();
                // A random name in the temp folder; any existing file of that name is removed
                // before the generate command runs.
                param[2] = stFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                if (AuthFile.Exists(stFileName))
                {
                    AuthFile.Delete(stFileName);
                }
                ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(GUIDGENERATEEL6900, param);
            }
            catch
            {
                return;
            }
            _liDownData.Clear();
            // _bStart false holds the project start entry back during the first pass.
            _bStart = false;
            _LoginAction = LoginAction.Download;

            if (string.IsNullOrEmpty(stFileName))
            {
                return;
            }

            //Bin File to Download
            AuthFileStream objStream = null;
            // Each record is a subindex byte, one skipped byte, a little-endian 16-bit index and a
            // payload whose length depends on the index: 0x800 for 0xFE01 and 0xFE10 to 0xFE15,
            // 0x100 for 0xFE20, 0x80 for 0x2040 and 0x40 otherwise. Example: header bytes 00, 00,
            // 01, FE give subindex 0 and index 0xFE01, followed by 2048 payload bytes. A read
            // error is traced and the records read so far are kept.
            try
            {
                objStream = new AuthFileStream(stFileName, FileMode.Open);
                BinaryReader objReader = new BinaryReader(objStream, System.Text.Encoding.ASCII);
                while (objReader.PeekChar() != -1)
                {
                    TwinCATSafetyData data = new TwinCATSafetyData();
                    data.bySubIndex = objReader.ReadByte();
                    objReader.ReadByte();
                    data.usIndex = objReader.ReadUInt16();
                    int iSize = 0;
                    switch (data.usIndex)
                    {
                        case 0xFE01:
                        case 0xFE10:
                        case 0xFE11:
                        case 0xFE12:
                        case 0xFE13:
                        case 0xFE14:
                        case 0xFE15:
                            iSize = 0x800;
                            break;
                        case 0xFE20:
                            iSize = 0x100;
                            break;
                        case 0x2040:
                            iSize = 0x80;
                            break;
                        default:
                            iSize = 0x40;
                            break;
                    }
                    data.byData = objReader.ReadBytes(iSize);

                    _liDownData.Add(data);
                }
                objReader.Close();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.Message);
            }
            finally
            {
                objStream?.Close();
            }
            // The temp file is removed whether or not parsing succeeded.
            if (AuthFile.Exists(stFileName))
            {
                AuthFile.Delete(stFileName);
            }

            // An empty or unreadable file starts nothing.
            if (_liDownData.Count > 0)
            {
                _usEL69xxFSoEAddress = usEL69xxFSoEAddress;

                _usUserVersion = usUserVersion;
                _byNumberOfCRCRestore = byNumberOfCRCRestore;
                _LoginAction = LoginAction.Download;
                Login(frame, nConnectorID, stUser, true);
            }
        }

        /// <summary>
        /// Shows the login dialog prefilled with the user and the serial number stored on the
        /// connector, then starts the sequence chosen by _LoginAction. Cancelling sets the error
        /// flag, so FinishProcess re-enables the control and runs no callback.
        /// </summary>
        internal void Login(IConnectorEditorFrame frame, int nConnectorID, string stUser, bool bUserReadOnly)
        {
            IDeviceObject device = frame.GetAssociatedDeviceObject(false);
            _device = device;
            string stSerialNumber = string.Empty;

            IConnector conn = frame.GetConnector(nConnectorID, false);
            if (conn.HostParameterSet.Contains((long)ETCConstants.ETC_SERIALOFSLAVE))
            {
                stSerialNumber = conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_SERIALOFSLAVE).Value;
            }

            _stUser = stUser;
            LoginForm loginForm = new LoginForm(SafetyStrings.FormLogin);
            loginForm.SetFormData(stUser, string.Empty, stSerialNumber, bUserReadOnly);
            if (loginForm.ShowDialog() == DialogResult.OK)
            {
                loginForm.GetFormData(out _stUser, out _stPassword, out _stSerialNumber);

                // The connector's serial parameter is updated only when the user changed the value
                // shown in the dialog.
                if (stSerialNumber != _stSerialNumber)
                {
                    conn = frame.GetConnector(nConnectorID, true);
                    if (conn != null)
                    {
                        if (conn.HostParameterSet.Contains((long)ETCConstants.ETC_SERIALOFSLAVE))
                        {
                            conn.HostParameterSet.GetParameter((long)ETCConstants.ETC_SERIALOFSLAVE).Value = _stSerialNumber;
                        }
                    }
                }

                StartLogin();
            }
            else
            {
                _bError = true;
                FinishProcess();
            }
        }

        /// <summary>
        /// Opens an abortable progress operation sized to the entry count when there are entries,
        /// then starts the 50 ms download timer; callers set _uiStep and _uiTransmitCount first.
        /// </summary>
        internal void StartDownloadProcess()
        {
            _bError = false;
            if (_liDownData.Count > 0)
            {
                _cb = APEnvironment.Engine.StartLengthyOperation();
                _cb.Abortable = true;
                _cb.NextTask(SafetyStrings.ProgressDownload, _liDownData.Count, string.Empty);

            }

            _DownloadTimer.Interval = 50;
            _DownloadTimer.Tick += DownloadProcess;
            _DownloadTimer.Enabled = true;
        }

        /// <summary>
        /// Same for reading; the progress task itself is opened per index at upload step 2.
        /// </summary>
        internal void StartUploadProcess()
        {
            _bError = false;
            if (_liIndexToRead.Count > 0)
            {
                _cb = APEnvironment.Engine.StartLengthyOperation();
                _cb.Abortable = true;
            }


            _UploadTimer.Interval = 50;
            _UploadTimer.Tick += UploadProcess;
            _UploadTimer.Enabled = true;
        }

        /// <summary>
        /// Login-only runs start at the login write, step 4; downloads and project deletion start
        /// at step 0, and a download registers ProjectDownloaded to run after the first pass.
        /// </summary>
        internal void StartLogin()
        {
            Control(false);
            if (_LoginAction == LoginAction.LoginOnly)
            {
                _uiStep = 4;
                _uiTransmitCount = 0;
                StartDownloadProcess();
            }
            else
            {
                _uiStep = 0;
                _uiTransmitCount = 0;
                StartDownloadProcess();
                if (_LoginAction == LoginAction.Download)
                {
                    _FinishedCallback = new AsyncCallback(ProjectDownloaded);
                }
            }

            _bError = false;
        }
        /// <summary>
        /// Second stage of a user-list change: after the login run started by StartDownload,
        /// restarts at step 14 to write the prepared entries from the first one, then re-reads the
        /// user list through RereadUserList.
        /// </summary>
        private void UserLoginFinished(IAsyncResult result)
        {
            Control(false);
            _uiStep = 14;

            _uiTransmitCount = 0;
            _bError = false;
            _FinishedCallback = new AsyncCallback(RereadUserList);
            StartDownloadProcess();
        }

        /// <summary>
        /// Runs after the first download pass: the written entries become the upload data and are
        /// shown through ShowUploadData with step 0, then StartProject asks whether to start the
        /// project.
        /// </summary>
        private void ProjectDownloaded(IAsyncResult result)
        {
            _liUpData.Clear();
            _liUpData.AddRange(_liDownData);
            _uiStep = 0;
            ShowUploadData(null);
            if (!_bError)
            {
                StartProject();
            }
        }

        /// <summary>
        /// Success is reported only when the resumed download reached step 100.
        /// </summary>
        private void ProjectStarted(IAsyncResult result)
        {
            if (_uiStep == 100)
            {
                APEnvironment.MessageService.Information(SafetyStrings.DownloadSuccessfull, "DownloadSuccessfull");
            }
        }

        /// <summary>
        /// Begins writing a prepared user-list change: logs in from step 4 with the stored
        /// credentials and hands over to UserLoginFinished; the control stays disabled meanwhile.
        /// </summary>
        internal void StartDownload()
        {
            _bError = false;
            _uiStep = 4;
            _uiTransmitCount = 0;
            _FinishedCallback = new AsyncCallback(UserLoginFinished);
            StartDownloadProcess();
            Control(false);
        }


        /// <summary>
        /// Reads the whole project back: EL6910 and EP6910 read 0xFE10 to 0xFE15, EL6900 reads
        /// 0x2040, 0x2020, 0x2010, 0x2030 and 0x2000 in that order, and ShowUploadData receives the
        /// result as both pending and user callback.
        /// </summary>
        public void StartUpload(IDeviceObject device)
        {
            Control(false);
            _liUpData.Clear();
            _liIndexToRead.Clear();
            switch (EL69xxtype)
            {
                case EL69xx.EL6910:
                case EL69xx.EP6910:
                    _liIndexToRead.Add(0xFE10);
                    _liIndexToRead.Add(0xFE11);
                    _liIndexToRead.Add(0xFE12);
                    _liIndexToRead.Add(0xFE13);
                    _liIndexToRead.Add(0xFE14);
                    _liIndexToRead.Add(0xFE15);
                    break;
                case EL69xx.EL6900:
                    _liIndexToRead.Add(0x2040);
                    _liIndexToRead.Add(0x2020);
                    _liIndexToRead.Add(0x2010);
                    _liIndexToRead.Add(0x2030);
                    _liIndexToRead.Add(0x2000);
                    break;
            }
            _byReadIndex = 0;
            _uiStep = 0;
            StartUploadProcess();
            _bError = false;
            _device = device;
            _FinishedCallback = _UserCallback = new AsyncCallback(ShowUploadData);
        }

        public void StartDeleteProject(IConnectorEditorFrame frame, int nConnectorID, string stUser, byte byUserIndex, ushort usEL69xxFSoEAddress)
        {
            IDeviceObject device = frame.GetAssociatedDeviceObject(false);
            _device = device;
            _byUserIndex = byUserIndex;
            _usEL69xxFSoEAddress = usEL69xxFSoEAddress;
            _LoginAction = LoginAction.DeleteProject;
            Login(frame, nConnectorID, stUser, true);
        }

        /// <summary>
        /// The callback is also made the user callback, so FinishProcess re-enables the control
        /// when this read ends.
        /// </summary>
        public void StartReadCompleteIndex(IDeviceObject device, AsyncCallback UserCallback, List<uint> liIndexToRead)
        {
            _UserCallback = UserCallback;
            ReadCompleteIndex(device, UserCallback, liIndexToRead);
        }

        /// <summary>
        /// Resets the read state and reads the caller's list; the list object itself is kept as
        /// _liIndexToRead.
        /// </summary>
        internal void ReadCompleteIndex(IDeviceObject device, AsyncCallback FinishedCallback, List<uint> liIndexToRead)
        {
            _device = device;
            _FinishedCallback = FinishedCallback;
            _bError = false;
            _liUpData.Clear();
            _liIndexToRead = liIndexToRead;
            _byReadIndex = 0;
            _uiStep = 0;
            StartUploadProcess();
            Control(false);
        }

        internal void Control(bool bEnable)
        {
            _control.Enabled = bEnable;
        }

        /// <summary>
        /// Relies on _frame stored by AddUser, DeleteUser or ChangePassword to find the device.
        /// </summary>
        internal void ReadUserList(AsyncCallback callback)
        {
            List<uint> liIndexToRead = new List<uint>();
            switch (EL69xxtype)
            {
                //we need only the user list, because this is the only value that's changed by the add password command
                case EL69xx.EL6910:
                case EL69xx.EP6910:
                    liIndexToRead.Add(0xFE09);
                    break;
                case EL69xx.EL6900:
                    liIndexToRead.Add(0x2008);
                    break;
            }

            IDeviceObject device = _frame.GetAssociatedDeviceObject(false);
            this.ReadCompleteIndex(device, callback, liIndexToRead);
        }

        /// <summary>
        /// Builds a user entry in place: up to 16 name bytes from offset 0, the MD5 of the password
        /// at 16 to 31, then the checksum; for a 64-byte EL6900 entry it lands in bytes 63 and 62.
        /// Bytes in between keep their values.
        /// </summary>
        internal void FillIndex2008(TwinCATSafetyData data, string stUser, string stPassword)
        {
            //_sData must be converted to characters
            char[] chData = stUser.Substring(0, stUser.Length > 16 ? 16 : stUser.Length).ToCharArray();
            for (int i = 0; i < chData.Length; i++)
            {
                data.byData[i] = (byte)chData[i];
            }

            //calc MD5 checksum of _sPassword
            MD5 md5Hash = MD5.Create();
            byte[] byPasswordData = System.Text.Encoding.Default.GetBytes(stPassword);
            byte[] byHashedPW = md5Hash.ComputeHash(byPasswordData);
            for (int i = 0; i < byHashedPW.Length; i++)
            {
                data.byData[16 + i] = byHashedPW[i];
            }

            FillCRC(data.byData);
        }

        /// <summary>
        /// With a user callback the user list is read again and handed to it; without one, as after
        /// ChangePassword, the chain ends, and since both callbacks are then null FinishProcess
        /// re-enables the control.
        /// </summary>
        private void RereadUserList(IAsyncResult result)
        {
            if (_UserCallback != null)
            {
                ReadUserList(_UserCallback);
            }
            else
            {
                _FinishedCallback = null;
                FinishProcess();
            }
        }

        /// <summary>
        /// Three stages: read the user list, log in as the admin user in login-only mode, then edit
        /// the list and write it back through StartDownload.
        /// </summary>
        public void AddUser(IConnectorEditorFrame frame, int nConnectorID, AsyncCallback UserChangedCallback, ushort usEL69xxFSoEAddress)
        {
            _frame = frame;
            _nConnectorID = nConnectorID;
            _UserCallback = UserChangedCallback;
            _usEL69xxFSoEAddress = usEL69xxFSoEAddress;
            _byUserIndex = 0;
            ReadUserList(new AsyncCallback(AddUserUploadFinished));
        }

        private void AddUserUploadFinished(IAsyncResult result)
        {
            // The chain continues only when the read produced an AsyncState.
            if (result.AsyncState != null)
            {
                _FinishedCallback = new AsyncCallback(AddUserLoginFinished);
                _LoginAction = LoginAction.LoginOnly;
                Login(_frame, _nConnectorID, EtherCATSafetyParameterPage.stAdmin, true);
            }
        }

        /// <summary>
        /// Asks for the new user's name and password and builds _liDownData from a copy of the read
        /// entries.
        /// </summary>
        private void AddUserLoginFinished(IAsyncResult result)
        {
            Control(false);
            ChangePassword changePassword = new ChangePassword(string.Empty, false);
            if (changePassword.ShowDialog() == DialogResult.OK)
            {
                TwinCATSafetyData[] tcsdUpData = new TwinCATSafetyData[_liUpData.Count];
                _liUpData.CopyTo(tcsdUpData);

                _liDownData.Clear();

                switch (EL69xxtype)
                {
                    case EL69xx.EL6900:
                        // EL6900 keeps users in 0x2008 subindexes: subindex 1 holds the used-slot
                        // count at byte 32 and users follow from subindex 2. The count is raised
                        // and resealed, entries up to the first free slot are queued and that slot
                        // receives the new user. Example: count 2 becomes 3, subindexes 1 to 4 are
                        // queued and subindex 4 gets the new name and hash.
                        byte byUsedSlot = 0xFF;
                        TwinCATSafetyData newdata = null;
                        foreach (TwinCATSafetyData data in tcsdUpData)
                        {
                            if (data.usIndex == 0x2008)
                            {
                                if (data.bySubIndex == 1)
                                {
                                    byUsedSlot = data.byData[32]; // usedSlots
                                    data.byData[32] = (byte)(byUsedSlot + 1);
                                    FillCRC(data.byData);
                                    _liDownData.Add(data);
                                }
                                else if (data.bySubIndex <= byUsedSlot + 2)
                                {
                                    _liDownData.Add(data);
                                }
                                if (data.bySubIndex == byUsedSlot + 2)
                                {
                                    newdata = data;
                                }
                            }
                        }
                        if (newdata != null)
                        {
                            FillIndex2008(newdata, changePassword.GetUser, changePassword.GetPassword);
                        }
                        StartDownload();
                        break;
                    case EL69xx.EL6910:
                    case EL69xx.EP6910:
                        // EL6910 and EP6910 keep all users in one 0xFE09 buffer of 48-byte
                        // records, with the count in byte 0. Example: count 2 places the new user
                        // at 3 * 48 = 144, name at 144 to 159, hash at 160 to 175, the fixed bytes
                        // at 176 to 179 and byte 191 set to 7; the count becomes 3 and the buffer
                        // is resealed.
                        foreach (TwinCATSafetyData data in tcsdUpData)
                        {
                            if (data.usIndex == 0xFE09)
                            {
                                byte byCount = data.byData[0];
                                byCount++;
                                int i = byCount * 0x30;

                                //_sData must be converted to characters and added at i
                                char[] chData = changePassword.GetUser.Substring(0, changePassword.GetUser.Length > 16 ? 16 : changePassword.GetUser.Length).ToCharArray();
                                for (int j = 0; j < chData.Length; j++)
                                {
                                    data.byData[i + j] = (byte)chData[j];

                                }

                                //calc MD5 checksum of _sPassword
                                MD5 md5Hash = MD5.Create();
                                byte[] byPasswordData = System.Text.Encoding.Default.GetBytes(changePassword.GetPassword);
                                byte[] byHashedPW = md5Hash.ComputeHash(byPasswordData);
                                for (int j = 0; j < byHashedPW.Length; j++)
                                {
                                    data.byData[i + 16 + j] = byHashedPW[j];
                                }

                                data.byData[i + 32] = 126;
                                data.byData[i + 33] = 128;
                                data.byData[i + 34] = 0;
                                data.byData[i + 35] = 0;
                                data.byData[i + 47] = 7;
                                data.byData[0] = byCount;

                                FillCRC(data.byData);
                                _liDownData.Add(data);
                            }
                        }
                        StartDownload();
                        break;
                }
            }
            else
            {
                _bError = true;
                FinishProcess();
            }
        }

        /// <summary>
        /// Same three stages as AddUser; the caller's index is stored minus one.
        /// </summary>
        public void DeleteUser(IConnectorEditorFrame frame, int nConnectorID, AsyncCallback UserChangedCallback, ushort usEL69xxFSoEAddress, byte byIndexToDelete)
        {
            _frame = frame;
            _nConnectorID = nConnectorID;
            _UserCallback = UserChangedCallback;
            _usEL69xxFSoEAddress = usEL69xxFSoEAddress;
            _byIndexToDelete = (byte)(byIndexToDelete - 1);
            _byUserIndex = 0;
            ReadUserList(new AsyncCallback(DeleteUserUploadFinished));
        }

        private void DeleteUserUploadFinished(IAsyncResult result)
        {
            if (result.AsyncState != null)
            {
                _FinishedCallback = new AsyncCallback(DeleteUserLoginFinished);
                _LoginAction = LoginAction.LoginOnly;
                Login(_frame, _nConnectorID, EtherCATSafetyParameterPage.stAdmin, true);
            }
        }

        private void DeleteUserLoginFinished(IAsyncResult result)
        {
            TwinCATSafetyData[] tcsdUpData = new TwinCATSafetyData[_liUpData.Count];
            _liUpData.CopyTo(tcsdUpData);

            _liDownData.Clear();

            switch (EL69xxtype)
            {
                case EL69xx.EL6900:
                    // EL6900: the used-slot count at byte 32 of subindex 1 drops by one, subindex
                    // index + 2 is dropped, the others are renumbered from 2 without gaps, and an
                    // all-zero 64-byte entry with a fresh checksum clears the next subindex.
                    // Example: index 2 is stored as 1, so subindex 3 is removed, 2, 4 and 5 become
                    // 2, 3 and 4, and subindex 5 is cleared.
                    byte byNewSubIndex = 0x02;
                    foreach (TwinCATSafetyData data in tcsdUpData)
                    {
                        if (data.usIndex == 0x2008)
                        {
                            if (data.bySubIndex == 1)
                            {
                                data.byData[32]--;
                                FillCRC(data.byData);
                                _liDownData.Add(data);
                            }
                            else if (data.bySubIndex != _byIndexToDelete + 2)
                            {
                                data.bySubIndex = byNewSubIndex++;
                                FillCRC(data.byData);
                                _liDownData.Add(data);
                            }
                        }
                    }
                    TwinCATSafetyData newdata = new TwinCATSafetyData();
                    newdata.bySubIndex = byNewSubIndex;
                    newdata.usIndex = 0x2008;
                    newdata.byData = new byte[0x40];
                    FillCRC(newdata.byData);
                    _liDownData.Add(newdata);

                    StartDownload();
                    break;
                case EL69xx.EL6910:
                case EL69xx.EP6910:
                    // EL6910 and EP6910: records after the deleted one move down by 48 bytes with
                    // byte 47 set to 7, the last used record is zeroed except byte 47 = 7, and the
                    // count drops by one; nothing is written when the count is 0. Example: count 3
                    // and index 2 copy record 3 into record 2, clear record 3 and set the count to
                    // 2.
                    foreach (TwinCATSafetyData data in tcsdUpData)
                    {
                        if (data.usIndex == 0xFE09)
                        {
                            int byCount = data.byData[0];
                            int index = _byIndexToDelete + 1;
                            if (byCount > 0)
                            {
                                for (int i = index; i < byCount; i++)
                                {
                                    int p = i * 48;
                                    for (int j = 0; j < 48; j++)
                                    {
                                        data.byData[j + p] = data.byData[j + p + 48];
                                    }
                                    data.byData[p + 47] = 7;
                                }
                                for (int j = 0; j < 48; j++)
                                {
                                    data.byData[j + byCount * 48] = 0;
                                }

                                data.byData[byCount * 48 + 47] = 7;
                                data.byData[0] = (byte)(byCount - 1);

                                FillCRC(data.byData);
                                _liDownData.Add(data);
                                StartDownload();
                            }
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// EL6900 logs in directly as that user, while EL6910 and EP6910 first read 0xFE09 so the
        /// user's record can be edited. _UserCallback is cleared, so the chain ends after the write
        /// without re-reading the list.
        /// </summary>
        public void ChangePassword(IConnectorEditorFrame frame, int nConnectorID, ushort usEL69xxFSoEAddress, string stUser, byte byIndex)
        {
            _frame = frame;
            _nConnectorID = nConnectorID;
            _UserCallback = null;
            _usEL69xxFSoEAddress = usEL69xxFSoEAddress;
            _stUser = stUser;
            _byIndexPasswordToChange = byIndex;
            _byUserIndex = byIndex;
            switch (EL69xxtype)
            {
                case EL69xx.EL6900:
                    ChangePasswordLogin(null);
                    break;
                case EL69xx.EL6910:
                case EL69xx.EP6910:
                    List<uint> liIndexToRead = new List<uint>();
                    liIndexToRead.Add(0xFE09);
                    IDeviceObject device = _frame.GetAssociatedDeviceObject(false);
                    this.ReadCompleteIndex(device, new AsyncCallback(ChangePasswordLogin), liIndexToRead);
                    break;
            }
        }

        private void ChangePasswordLogin(IAsyncResult result)
        {
            _FinishedCallback = new AsyncCallback(ChangePasswordLoginFinished);
            _LoginAction = LoginAction.LoginOnly;
            Login(_frame, _nConnectorID, _stUser, true);
        }

        /// <summary>
        /// EL6900 writes a new 0x2008 entry at subindex index + 1 built by FillIndex2008; EL6910
        /// and EP6910 replace only the hash of that record in the read 0xFE09 buffer, set its byte
        /// 47 to 2 and reseal the buffer. Example: index 2 puts the hash into bytes 112 to 127.
        /// </summary>
        private void ChangePasswordLoginFinished(IAsyncResult result)
        {
            ChangePassword changePassword = new ChangePassword(_stUser, true);
            if (changePassword.ShowDialog() != DialogResult.OK)
            {
                _bError = true;
                FinishProcess();
                return;
            }

            switch (EL69xxtype)
            {
                case EL69xx.EL6900:
                    TwinCATSafetyData newdata = new TwinCATSafetyData();
                    newdata.usIndex = 0x2008;
                    newdata.bySubIndex = (byte)(_byIndexPasswordToChange + 1);
                    newdata.byData = new byte[0x40];

                    FillIndex2008(newdata, changePassword.GetUser, changePassword.GetPassword);

                    _liDownData.Clear();
                    _liDownData.Add(newdata);

                    StartDownload();
                    break;
                case EL69xx.EL6910:
                case EL69xx.EP6910:
                    foreach (TwinCATSafetyData data in _liUpData)
                    {
                        if (data.usIndex == 0xFE09)
                        {
                            int iStartIndex = _byIndexPasswordToChange * 48;

                            MD5 md5Hash = MD5.Create();
                            byte[] byPasswordData = System.Text.Encoding.Default.GetBytes(changePassword.GetPassword);
                            byte[] byHashedPW = md5Hash.ComputeHash(byPasswordData);
                            for (int i = 0; i < byHashedPW.Length; i++)
                            {
                                data.byData[iStartIndex + 16 + i] = byHashedPW[i];
                            }

                            data.byData[iStartIndex + 47] = 0x02;
                            FillCRC(data.byData);

                            _liDownData.Clear();
                            _liDownData.Add(data);

                            StartDownload();
                        }
                    }
                    break;
            }
        }

        #endregion


        /// <summary>
        /// Selects the path of the download step machine: Download writes the project, LoginOnly
        /// stops after the login, and DeleteProject logs in (EL6900 with command byte 2) and writes
        /// no entries.
        /// </summary>
        private enum LoginAction
        {
            Download,
            LoginOnly,
            DeleteProject,
        }
    }
}
