/*
 * Reads a device's PDO configuration through CoE SDO reads and carries PDO entry lists across the
 * Windows clipboard. PDOClipboard gathers entries and checks that it serializes with
 * BinaryFormatter. It then places itself on the clipboard under its type's full name, and
 * GetFromClipboard reads it back from there. PDOUpload drives a WinForms timer state machine: each
 * tick may send an SDO read through the ETC services, and their asynchronous callbacks advance the
 * shared _uiStep. Each finished round queues the indices found in its data for the next round, and
 * when the upload ends the page's lists are updated and its _cb finished.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreViaWin;
using System.Xml.Serialization;
using System.Reflection;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Gui.Dialogs;
using System.IO;
using PELTELOR.ElreVia.Ethercat.Safety;
using PELTELOR.ElreVia.XmlSerializerHelper;
using System.Runtime.Serialization.Formatters.Binary;

namespace PELTELOR.ElreVia.Ethercat
{
    #region class PDOClipboard
    /// <summary>
    /// Marked serializable because it is stored inside a PDOClipboard, which BinaryFormatter must
    /// serialize as a whole.
    /// </summary>
    [Serializable]
    public class PDOEntryClipboard
    {
        public uint uiIndex;
        public byte bySubIndex;
        public string stName;
        public string stDataType;
        public uint uiBitSize;
    }
    
    /// <summary>
    /// Holds a PDO type with its entries; copying and pasting both go through the clipboard format
    /// named by this type's full name.
    /// </summary>
    [Serializable]
    class PDOClipboard
    {
        #region properties and fields

        internal PDOTYPE pdoType;
        internal IList<PDOEntryClipboard> liData;

        #endregion

        #region constructor

        /// <summary>
        /// Starts with an empty entry list; AddEntry appends entries in call order.
        /// </summary>
        internal PDOClipboard(PDOTYPE type)
        {
            this.pdoType = type;
            this.liData = new List<PDOEntryClipboard>();

            // To fix assembly resolve problem in multiple safety reload (DE-5313)
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        #endregion

        #region methodes

        internal void AddEntry(uint uiIndex, byte bySubIndex, uint uiBitSize, string stName, string stDataType)
        {
            PDOEntryClipboard entry = new PDOEntryClipboard();
            entry.uiIndex = uiIndex;
            entry.bySubIndex = bySubIndex;
            entry.stName = stName;
            entry.stDataType = stDataType;
            entry.uiBitSize = uiBitSize;

            this.liData.Add(entry);
        }

        /// <summary>
        /// Test-serializes into a throwaway memory stream; any exception is shown through the
        /// message service and reported as false, so callers only need the return value.
        /// </summary>
        internal static bool IsSerializable(object obj)
        {
            MemoryStream memory = new MemoryStream();
            BinaryFormatter bin = new BinaryFormatter();
            try
            {
                bin.Serialize(memory, obj);
                return true;
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error("Your object cannot be serialized. The reason is: " + ex.ToString());
                return false;
            }
        }

        internal void CopyToClipboard()
        {
            if (IsSerializable(this))
            {
                // The format is named by the type's full name, the same string GetFromClipboard
                // checks, so both sides must keep using typeof(PDOClipboard).FullName.
                DataFormats.Format format = DataFormats.GetFormat(typeof(PDOClipboard).FullName);
                DataObject data = new DataObject();

                data.SetData(format.Name, false, this);
                // Passing false means the data does not stay on the clipboard after the
                // application exits.
                Clipboard.SetDataObject(data, false);
            }
        }

        /// <summary>
        /// Returns null when the clipboard holds no data in this format or the stored object is not
        /// a PDOClipboard.
        /// </summary>
        internal static PDOClipboard GetFromClipboard()
        {
            PDOClipboard clip = null;
            IDataObject data = Clipboard.GetDataObject();
            string format = typeof(PDOClipboard).FullName;
            if (data.GetDataPresent(format))
            {
                clip = data.GetData(format) as PDOClipboard;
            }
            return clip;
        }

        /// <summary>
        /// Matches the requested full display name against the assemblies already loaded in the
        /// sending domain; returning null lets resolution go on as usual when none matches.
        /// </summary>
        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            foreach (Assembly plugin in ((AppDomain)sender).GetAssemblies())
            {
                if (plugin.FullName == args.Name) return plugin;
            }

            return null;
        }
        #endregion

    }
    #endregion class PDOClipboard

    #region class PDOUpload
    class PDOUpload
    {
        #region properties and fields

        /// <summary>
        /// Page that receives the uploaded data in liUpdData and whose _cb reports aborting and
        /// completion.
        /// </summary>
        private readonly EthercatProcessDataPage _control;

        /// <summary>
        /// _uiTimeout counts timer ticks in the current step; _uiStep is the state shared by the
        /// tick handler and the asynchronous CoE callback.
        /// </summary>
        private uint _uiTimeout;
        private uint _uiStep;
        private bool _bError;

        /// <summary>
        /// Highest subindex reported by subindex 0 of the current index, and the subindex last
        /// requested.
        /// </summary>
        private byte _byMaxSubIndex;
        private byte _bySubIndex;

        /// <summary>
        /// Indices to read in the current round; FinishUpload rebuilds it from the collected data.
        /// </summary>
        private readonly List<uint> _liIndexToRead = new List<uint>();

        /// <summary>
        /// One entry per subindex read in the current round; handed to the page when a round ends
        /// without error.
        /// </summary>
        private readonly List<UploadData> _liUpData = new List<UploadData>();
        private readonly System.Windows.Forms.Timer _UploadTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// One request object reused for every SDO read; the callbacks write each response into it,
        /// so only one read can be in flight.
        /// </summary>
        private readonly ETCCoERequestResponse coeCommand = new ETCCoERequestResponse();
        /// <summary>
        /// Position in _liIndexToRead of the index being read.
        /// </summary>
        private byte _byReadIndex;

        private readonly IETCServices _services;

        #endregion

        #region constructors

        /// <summary>
        /// Uses a device-specific IETCServices from the online settings when one is configured,
        /// otherwise the standard ETCServices; a faulty device description is reported and also
        /// falls back to the standard one.
        /// </summary>
        public PDOUpload(EthercatProcessDataPage control, Guid deviceGuid, IDeviceObject hostDevice)
        {
            _control = control;

            try
            {
                // Handle type instantiation ourselves, because we want to give an error message containing more details
                object instance = OnlineSettings.CreateCustomClassInstance("customized-etcservices", hostDevice);
                if (instance != null) _services = instance as IETCServices;
                else _services = new ETCServices(); // Because customized-etcservices is not mandatory, not specifying it should not be an error
            }
            catch (OnlineSettingsException ex)
            {
                APEnvironment.MessageService.Error("Created standard etc service because of error in device description '" + ex.m_dev.DeviceInfo.Name + "':\n" + ex.Message, "PdoUploadException");
                _services = new ETCServices();
            }
            _services.SlaveGuid = deviceGuid;
        }

        #endregion

        public IETCServices Services
        {
            get { return _services; }
        }

        /// <summary>
        /// One subindex read: its index, subindex and raw response bytes.
        /// </summary>
        internal class UploadData
        {
            public ushort usIndex;
            public byte bySubIndex;
            public byte[] byData;
        }

        #region internal methods

        /// <summary>
        /// Every upload starts with one round over index 0x1C00; later rounds come from the data
        /// that round returns.
        /// </summary>
        internal void StartPDOUpload()
        {
            _liUpData.Clear();
            ResetData();
            _liIndexToRead.Add(0x1C00);

            _UploadTimer.Interval = 50;
            // The handler is removed only when an upload finishes, with nothing left to read or on
            // an error, so starting again while one is running would attach a second handler.
            _UploadTimer.Tick += UploadProcess;
            _UploadTimer.Enabled = true;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Leaves _liUpData alone so FinishUpload can still derive the next round from it.
        /// </summary>
        private void ResetData()
        {
            _liIndexToRead.Clear();
            _uiTimeout = 0;
            _uiStep = 0;
            _bError = false;
            _byReadIndex = 0;
        }

        /// <summary>
        /// Called at the end of each round and on any error.
        /// </summary>
        private void FinishUpload()
        {
            //update the lists in PageControl
            if (!_bError)
            {
                // Each error-free round appends, so the page accumulates data from all rounds; an
                // error discards everything gathered so far.
                _control.liUpdData.AddRange(_liUpData);
            }
            else
            {
                _control.liUpdData.Clear();
            }

            // Kept before ResetData clears the flag, because it decides below whether the upload
            // stops.
            bool bError = _bError;
            ResetData();

            //Fill the array with the needed indices
            foreach (UploadData updata in _liUpData)
            {
                if (updata.byData != null && updata.byData.Length > 0)
                {
                    //Get Assigned PDOs (process data output and input sync managers)
                    if (updata.usIndex == 0x1C00)
                    {
                        if (updata.byData[0] == 3 ||
                            updata.byData[0] == 4)
                        {
                            // Example: subindex 3 of 0x1C00 holding 3 queues index 0x1C12 for the
                            // next round.
                            _liIndexToRead.Add((uint)(0x1C10 + updata.bySubIndex - 1));
                        }
                    }

                    // Get PDO entries
                    if (updata.usIndex >= 0x1C10 && updata.usIndex < 0x1C30 && updata.byData.Length > 1)
                    {
                        // Two data bytes read low byte first: {0x00, 0x16} gives 0x1600, which is
                        // read in the next round.
                        ushort temp = (ushort)(updata.byData[1] * 0x100 + updata.byData[0]);
                        _liIndexToRead.Add(temp);
                    }
                }
            }

            // An empty queue or an error ends the upload: the timer is stopped and unhooked.
            // Otherwise the step is still 0 from ResetData, so the next tick starts a new round
            // over the new indices.
            if (_liIndexToRead.Count == 0 || bError)
            {
                _UploadTimer.Stop();
                _UploadTimer.Tick -= UploadProcess;
                _control.UpdateLists();
                _control._cb?.Finish();
            }
            else
            {
                _liUpData.Clear();
            }
        }

        /// <summary>
        /// Tick handler. Step 0 sends the subindex 0 read, 1 waits, 2 evaluates it, 3 sends the
        /// next subindex read, 4 waits, 5 stores the result and 6 moves to the next index; steps 1
        /// and 4 are left only through CoEServiceFinished.
        /// </summary>
        private void UploadProcess(object sender, EventArgs e)
        {
            // An abort counts as an error, so the page's list is cleared and the timer stopped.
            if (_control._cb.Aborting)
            {
                _bError = true;
                FinishUpload();
                return;
            }

            // Grows on every tick and is reset by the steps that send or move on, so it measures
            // how long the current step has waited.
            _uiTimeout++;

            switch (_uiStep)
            {
                case 0:
                    // Reaching step 0 with no index left at _byReadIndex is treated as an error.
                    if (_liIndexToRead.Count <= _byReadIndex)
                    {
                        _bError = true;
                        break;
                    }
                    _byMaxSubIndex = 0;
                    _bySubIndex = 0;
                    _uiTimeout = 0;
                    _uiStep++;

                    coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                    coeCommand.uiIndex = (ushort)_liIndexToRead[_byReadIndex];
                    coeCommand.bySubIndex = 0;

                    // A failed send sets the error flag, and UploadProcessChecks ends the upload
                    // on this same tick.
                    if (_services.SendETCService(ETCOnlineServiceType.CoEServiceRequest, coeCommand, CoeWriter, CoeReader, CoEServiceFinished) == false)
                    {
                        _bError = true;
                    }
                    break;

                // An SDO error reply does not move the step, so such a read ends through the
                // timeout in UploadProcessChecks.
                case 1:
                    // Pending
                    break;

                // Reached once the callback saw a response to the subindex 0 read; SdoResponse
                // picks the next step from the subindex count.
                case 2:
                    SdoResponse();
                    break;

                case 3:
                    _uiTimeout = 0;
                    _uiStep++;
                    _bySubIndex++;

                    coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
                    coeCommand.uiIndex = (ushort)_liIndexToRead[_byReadIndex];
                    coeCommand.bySubIndex = _bySubIndex;
                    coeCommand.uiCompleteDataSize = 0;

                    if (_services.SendETCService(ETCOnlineServiceType.CoEServiceRequest, coeCommand, CoeWriter, CoeReader, CoEServiceFinished) == false)
                    {
                        _bError = true;
                    }
                    break;

                case 4:
                    // Pending
                    break;
                case 5:
                    UploadData updata = new UploadData();
                    updata.usIndex = coeCommand.uiIndex;
                    updata.bySubIndex = coeCommand.bySubIndex;
                    updata.byData = coeCommand.byData;
                    _liUpData.Add(updata);

                    // Example: with a highest subindex of 2, subindex 1 goes back to step 3 for
                    // subindex 2, and subindex 2 goes on to step 6.
                    if (_bySubIndex < _byMaxSubIndex)
                    {
                        _uiStep -= 2;
                        break;
                    }
                    _uiStep++;
                    break;
                case 6:
                    _uiTimeout = 0;
                    _byReadIndex++;

                    // After the last index FinishUpload ends the round; otherwise step 0 starts on
                    // the next index.
                    if (_byReadIndex >= _liIndexToRead.Count)
                    {
                        _uiStep = 100;
                        FinishUpload();
                    }
                    else
                    {
                        _uiStep -= 6;
                    }
                    break;
                // Reached when subindex 0 returned no data; _byMaxSubIndex is still 0 from step 0,
                // so step 3 reads subindex 1 alone and step 5 then moves on to step 6.
                case 12: //No entries
                    _uiTimeout = 0;
                    if (_bySubIndex <= _byMaxSubIndex)
                    {
                        _uiStep = 3;
                    }
                    break;
            }
            UploadProcessChecks();
        }

        /// <summary>
        /// At 50 ms per tick, more than 100 ticks in one step, about five seconds, counts as a
        /// timeout.
        /// </summary>
        private void UploadProcessChecks()
        {
            bool bTimeout = _uiTimeout > 100;
            if (bTimeout)
            {
                _bError = true;
            }

            if (_bError)
            {
                // Runs after the switch, so an error set in any step ends the upload on the same
                // tick.
                FinishUpload();
            }

            if (bTimeout)
            {
                APEnvironment.MessageService.Error(SafetyStrings.ErrorTimeout, "ErrorTimeout");
            }
        }

        /// <summary>
        /// Byte 0 of a subindex 0 read is taken as the highest subindex: 0 skips the index at step
        /// 6, a larger value goes to step 3, and no data at all goes to step 12.
        /// </summary>
        private void SdoResponse()
        {
            if (coeCommand.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
            {
                if (coeCommand.byData.Length > 0)
                {
                    _byMaxSubIndex = coeCommand.byData[0];

                    if (_byMaxSubIndex > 0)
                    {
                        _uiStep++;
                    }
                    else
                    {
                        // No SM, No PDO
                        _uiStep = 6;
                    }
                }
                else
                {
                    // No Entries
                    _uiStep = 12;
                }
            }
        }
        #endregion

        #region CoE Services Callback Functions

        /// <summary>
        /// Builds the request: command byte, reserved byte, index, subindex, a zero byte, total
        /// size and packet offset; writes then add the packet size and that slice of byData, and
        /// any other command adds a packet size of 0.
        /// </summary>
        private void CoeWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            ETCCoERequestResponse _coeCommand = etcService.Service as ETCCoERequestResponse;
            if (_coeCommand != null && writer != null)
            {
                writer.Write((byte)_coeCommand.bySDOCommand);
                writer.Write((byte)0); //reserved
                writer.Write(_coeCommand.uiIndex);
                writer.Write(_coeCommand.bySubIndex);
                writer.Write((byte)0);
                writer.Write(_coeCommand.uiCompleteDataSize);

                writer.Write(_coeCommand.uiPacketOffset);

                if (_coeCommand.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE)
                {
                    writer.Write(_coeCommand.byPacketSize);

                    if (_coeCommand.byPacketSize > 0)
                    {
                        byte[] data = new byte[_coeCommand.byPacketSize];
                        // Copies byPacketSize bytes starting at uiPacketOffset, so offset and size
                        // together must lie inside byData.
                        Buffer.BlockCopy(_coeCommand.byData, (int)_coeCommand.uiPacketOffset, data, 0, _coeCommand.byPacketSize);
                        writer.Write(data);
                    }
                }
                else
                {
                    writer.Write((byte)0); //Packet size
                }
            }
        }

        /// <summary>
        /// Parses a response into the shared request object. Returning false after asking for
        /// another packet keeps the exchange going; true means the response is complete.
        /// </summary>
        private bool CoeReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            ETCCoERequestResponse _coeCommand = etcService.Service as ETCCoERequestResponse;
            if (_coeCommand == null)
            {
                //should not happen!
                return false;
            }

            try
            {
                ETCCoERequestResponse.ETCCoESDOCommands command = (ETCCoERequestResponse.ETCCoESDOCommands)reader.ReadByte();
                reader.ReadByte(); // reserved
                _coeCommand.uiIndex = reader.ReadUShort();
                _coeCommand.bySubIndex = reader.ReadByte();
                reader.ReadByte(); // reserved
                uint uisize = reader.ReadUShort();
                ushort usOffset = reader.ReadUShort();
                byte bySize = reader.ReadByte();
                byte[] tempDataArray = reader.ReadBytes();

                if (command == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                {
                    if (usOffset == 0)
                    {
                        // The buffer is sized from the total given in the first packet; later
                        // packets fill it at their offsets.
                        _coeCommand.byData = new byte[uisize];
                    }

                    if (_coeCommand.byData.Length >= usOffset + bySize)
                    {
                        Buffer.BlockCopy(tempDataArray, 0, _coeCommand.byData, usOffset, bySize);
                    }

                    // Example: a total of 10 bytes with a first packet of 6 at offset 0 fills
                    // bytes 0 to 5, moves uiPacketOffset on by 6 and asks for the rest.
                    if (uisize > usOffset + bySize)
                    {
                        //next response packet is following, request it from servicemanager
                        _coeCommand.uiPacketOffset += bySize;
                        _services.SendAsyncService(etcService);

                        return false;
                    }
                }

                if (command == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE)
                {
                    // Example: writing 600 bytes sends packets at offsets 0, 255 and 510, the last
                    // with 90 bytes.
                    if (_coeCommand.uiPacketOffset + _coeCommand.byPacketSize < _coeCommand.uiCompleteDataSize)
                    {
                        //next packet has to be sent,  request it from servicemanager
                        _coeCommand.uiPacketOffset += _coeCommand.byPacketSize;
                        ushort usTemp = (ushort)(_coeCommand.uiCompleteDataSize - _coeCommand.uiPacketOffset);
                        usTemp = Math.Min(usTemp, (ushort)255);
                        _coeCommand.byPacketSize = (byte)usTemp;

                        _services.SendAsyncService(etcService);
                        return false;
                    }
                }

                if (command == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                {
                    _coeCommand.byData = new byte[uisize];
                    if (_coeCommand.byData.Length >= usOffset + bySize)
                    {
                        Buffer.BlockCopy(tempDataArray, 0, _coeCommand.byData, usOffset, bySize);
                    }
                }

                // A last packet, an error or a finished write records the total size and the
                // command, which CoEServiceFinished then reads.
                _coeCommand.uiCompleteDataSize = (ushort)uisize;
                _coeCommand.bySDOCommand = command;
            }
            catch
            {
                // Any read failure becomes an SDO error, on which CoEServiceFinished does not
                // advance the step.
                _coeCommand.uiCompleteDataSize = 0;
                _coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR;
            }

            return true;
        }

        /// <summary>
        /// Advances _uiStep when the exchange ended with a read or write response; a result whose
        /// state is not an IETCOnlineService sets the error flag, which ends the upload at the next
        /// tick's checks.
        /// </summary>
        private void CoEServiceFinished(IAsyncResult result)
        {
            IETCOnlineService etcService = result.AsyncState as IETCOnlineService;
            bool bException = false;

            if (etcService == null)
            {
                bException = true;
            }

            if (etcService != null)
            {
                ETCCoERequestResponse _coeCommand = etcService.Service as ETCCoERequestResponse;
                if (_coeCommand != null)
                {
                    switch (_coeCommand.bySDOCommand)
                    {
                        case ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE:
                            _uiStep++;
                            break;
                        case ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE:
                            _uiStep++;
                            break;
                    }
                }
            }

            if (bException)
            {
                _bError = true;
                _uiStep = 0;
            }
        }

        #endregion

    }
    #endregion class PDOUpload
}
