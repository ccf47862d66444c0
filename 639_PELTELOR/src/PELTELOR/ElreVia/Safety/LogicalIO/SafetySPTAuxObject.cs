using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Safety.Test;
using PELTELOR.ElreVia.SafetyEditor.OnlineDownload;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.Utilities;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    /// <summary>
    /// Parameter object for safety SPTs.
    /// </summary>
    public class SafetySPTAuxObject
    {
        #region Members
        #region Construction/Destruction

        private static Guid s_tempGuid = Guid.NewGuid();
        /// <summary>
        /// The work folder is per process: one GUID is drawn when the type loads, so every instance
        /// shares this folder and only the per-device file names keep devices apart.
        /// </summary>
        private static string s_stAbsoluteWorkfolderpath = LongPath.Combine(LongPath.Combine(Path.GetTempPath(), IOConstants.stSPT_FOLDER_PATH), s_tempGuid.ToString());
        #endregion

        private Guid _devObjGuid;
        private int _nProjectHandle;

        private IConnectorEditor _connEditor;

        private byte[] _abSddFile = null;
        private string _stRepositorySddFilePath;
        private uint _uSddCrc = 0;
        private string _stSddFileName;

        private List<ParameterInfo> _listPInfo;

        private uint _nSPTCrc;

        private byte[] _code;
        #endregion

        /// <summary>
        /// if stRepositorySddFilePath is not empty, DeviceObject is copied to a temp location, existing SDD file in device gets deleted and rebuilt
        /// if stRepositorySddFilePath is empty, DeviceObject is simply copied to a temp location and used from there
        /// </summary>
        /// <param name="stRepositorySddFilePath"></param>
        /// <param name="uSddCrc"></param>
        /// <param name="devObj"></param>
        /// <param name="abSddFile"></param>
        /// <param name="listPInfo"></param>
        /// <param name="connEditor"></param>
        public SafetySPTAuxObject(string stRepositorySddFilePath, uint uSddCrc, IDeviceObject devObj, byte[] abSddFile, List<ParameterInfo> listPInfo, IConnectorEditor connEditor)
        {
            _stRepositorySddFilePath = stRepositorySddFilePath;
            // The SDD file name in the work folder is taken from the repository path; a device
            // image of the SDD is written under this same name.
            _stSddFileName = LongPath.GetFileName(stRepositorySddFilePath);
            _uSddCrc = uSddCrc;

            // Only the GUID and project handle are kept; the device object is fetched again on
            // each use, so this object holds no live reference.
            _devObjGuid = devObj.MetaObject.ObjectGuid;
            _nProjectHandle = devObj.MetaObject.ProjectHandle;

            _abSddFile = abSddFile;

            _connEditor = connEditor;
            _listPInfo = listPInfo;
        }


        /// <summary>
        /// Deletes all internal temporary files(param blob files) and directories
        /// </summary>
        public void DeleteTempFiles()
        {
            // All errors are swallowed, so cleanup never throws; files left behind stay in the
            // temp folder.
            try
            {
                if (AuthFile.Exists(MyFilePath))
                {
                    AuthFile.Delete(MyFilePath);
                }
                if (AuthFile.Exists(MyValFilePath))
                {
                    AuthFile.Delete(MyValFilePath);
                }
                if (AuthFile.Exists(MyValCRCFilePath))
                {
                    AuthFile.Delete(MyValCRCFilePath);
                }
                if (AuthFile.Exists(SddFilePath))
                {
                    AuthFile.Delete(SddFilePath);
                }
                if (AuthFile.Exists(SddCrcFilePath))
                {
                    AuthFile.Delete(SddCrcFilePath);
                }

                // The folder is removed only when empty, since other instances share it and may
                // still hold their own files there.
                if (LongPathDirectory.Exists(s_stAbsoluteWorkfolderpath) && Directory.GetFiles(s_stAbsoluteWorkfolderpath).Length == 0)
                {
                    // Directory.GetFiles ignores subfolders, so the recursive flag stays false and
                    // a folder with subfolders is not deleted.
                    LongPathDirectory.Delete(s_stAbsoluteWorkfolderpath, false, false, false, false);
                }
            }
            catch
            {
            }
        }

        #region Properties
        /// <summary>
        /// The safety internal parameter code saved on the device.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public byte[] Code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
            }
        }

        /// <summary>
        /// The CRC over the SPT SDD file and its CRC file
        /// </summary>
        public uint SPTCrc
        {
            get
            {
                return _nSPTCrc;
            }
            set
            {
                _nSPTCrc = value;
            }
        }

        /// <summary>
        /// the editor that will be used on dialog close to save the value
        /// </summary>
        public IConnectorEditor ConnEditor
        {
            get
            {
                return _connEditor;
            }
            set
            {
                _connEditor = value;
            }
        }

        /// <summary>
        /// the target name of the embedded SDD file
        /// </summary>
        internal string SddFileName
        {
            get
            {
                return _stSddFileName;
            }
        }

        /// <summary>
        /// the local path of the (extracted) SDD file local to the editor folder
        /// </summary>
        internal string SddFilePath
        {
            get
            {
                return LongPath.Combine(s_stAbsoluteWorkfolderpath, _stSddFileName);
            }
        }

        /// <summary>
        /// the local path of the (extracted) SDD file CRC local to the editor folder
        /// </summary>
        internal string SddCrcFilePath
        {
            get
            {
                return SddFilePath + ".crc";
            }
        }

        /// <summary>
        /// the target name of the param file
        /// </summary>
        internal string MyFileName
        {
            get
            {
                return "safeparam_" + _devObjGuid.ToString() + ".blob";
            }
        }

        /// <summary>
        /// the local path of the (extracted) param file local to the editor folder
        /// </summary>
        internal string MyFilePath
        {
            get
            {
                return LongPath.Combine(s_stAbsoluteWorkfolderpath, MyFileName);
            }
        }

        /// <summary>
        /// the target name of the param .val file
        /// </summary>
        internal string MyValFileName
        {
            get
            {
                return Path.ChangeExtension(MyFileName, ".val");
            }
        }

        /// <summary>
        /// the local path of the (extracted) param .val file local to the editor folder
        /// </summary>
        internal string MyValFilePath
        {
            get
            {
                return Path.ChangeExtension(MyFilePath, ".val");
            }
        }

        /// <summary>
        /// the target name of the param .val Crc file
        /// </summary>
        internal string MyValCRCFileName
        {
            get
            {
                return MyValFileName + ".crc";
            }
        }

        /// <summary>
        /// the local path of the (extracted) param .val Crc file local to the editor folder
        /// </summary>
        internal string MyValCRCFilePath
        {
            get
            {
                return MyValFilePath + ".crc";
            }
        }
        #endregion

        /// <summary>
        /// returns the value of StandardParameter.stName as read from device object
        /// </summary>
        /// <returns></returns>
        public string ReadObjectNameFromCode()
        {
            string name = null;
            // Returns null when no code is held.
            if (_code != null)
            {
                SafetyCodeReader codeReader = new SafetyCodeReader(_code);

                SafetyMetaInfoReader infoReader = new SafetyMetaInfoReader(codeReader);
                infoReader.ReadSection();

                SafetyStringTableReader stringReader = new SafetyStringTableReader(codeReader, CodeFormatSectionTags.MetaStringTable);
                stringReader.ReadSection();

                name = infoReader.GetMetaInfoObject(stringReader).ObjectName;
            }
            return name;
        }

        /// <summary>
        /// Reads the host parameter set of the linked connector.
        /// </summary>
        public void ReadFromDeviceObject()
        {
            object stDataObject;

            // The shared folder may have been deleted by another instance's DeleteTempFiles, so it
            // is recreated on every read.
            if (!LongPathDirectory.Exists(s_stAbsoluteWorkfolderpath))
                LongPathDirectory.CreateDirectory(s_stAbsoluteWorkfolderpath, true, false);

            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
            IDeviceObject devObj = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle, false);

            // get internal parameter code
            stDataObject = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(byte[]), IOHelpers.TAGNAME_IPARAMCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
            if (stDataObject != null)
            {
                _code = (byte[])stDataObject;
                // The files are decoded before the SDD step, so a failed decode throws and leaves
                // the SDD files unchanged.
                ReadDownloadCodeAndCreateFiles();
            }

            // get SDD file
            stDataObject = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(byte[]), IOHelpers.TAGNAME_IPAR_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);
            if (stDataObject != null)
            {
                _abSddFile = (byte[])stDataObject;
                AuthFileStream fileWriteStreamSdd = new AuthFileStream(SddFilePath, FileMode.Create);
                fileWriteStreamSdd.Write(_abSddFile, 0, _abSddFile.Length);
                fileWriteStreamSdd.Close();
            }
            else // copy sdd from library if no assiciated sdd file in device object
            {
                // A repository copy is made only when no SDD file exists yet, so an SDD file
                // already in the work folder is kept rather than overwritten.
                if (!AuthFile.Exists(SddFilePath))
                {
                    AuthFile.Copy(_stRepositorySddFilePath, SddFilePath);
                }
            }

            // get SDD file crc
            stDataObject = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(uint), IOHelpers.TAGNAME_IPAR_SDDCRC, IOHelpers.FORMATTER_TAGNAME_UINT);
            if (stDataObject != null)
            {
                _uSddCrc = (uint)stDataObject;

                // With a test manipulation manager present, the CRC read from the device can be
                // altered before it is written to disk.
                if (TestHelper.DataManipulationManager != null)
                {
                    _uSddCrc = (uint)TestHelper.DataManipulationManager.ManipulateIncomingObject(_uSddCrc, "DeviceParamSDDCRC");
                }

                AuthFileStream fileWriteStreamCrc = new AuthFileStream(SddCrcFilePath, FileMode.Create);
                // The CRC file always holds exactly 4 bytes.
                fileWriteStreamCrc.Write(ObjectsCommon.ConvertUIntCrcToByteArray(_uSddCrc), 0, 4);
                fileWriteStreamCrc.Close();
            }
            else // copy sdd CRC from library if no assiciated sdd CRC file in device object
            {
                if (!AuthFile.Exists(SddCrcFilePath))
                {
                    // The repository CRC file is expected next to the repository SDD file, with
                    // ".crc" appended to its name.
                    AuthFile.Copy(_stRepositorySddFilePath + ".crc", SddCrcFilePath);
                }
            }
        }

        /// <summary>
        /// Calls ReadFromDeviceObject()
        /// </summary>
        public void CreateBlobInitially()
        {
            // Read Parameters from device object
            ReadFromDeviceObject();
        }

        /// <summary>
        /// If user changes the device name this function will save all downloadable device objects to the device object representing the real PLC device
        /// </summary>
        /// <param name="devObj"></param>
        public void SaveNewDeviceNameToDeviceObject(IDeviceObject devObj)
        {
            // The caller must pass an object already opened for modification, and storing it back
            // stays the caller's task.
            Debug.Assert(devObj.MetaObject.IsToModify);
            DoSaveToDeviceObject(devObj);
        }

        /// <summary>
        /// Saves all downloadable device objects to the device object representing the real PLC device
        /// </summary>
        public bool SaveToDeviceObject()
        {
            return DoSaveToDeviceObject(null);
        }

        private bool DoSaveToDeviceObject(IDeviceObject modifiableDevObj)
        {
            IDeviceObject devObjForSafety = null;
            bool bMustSetObject = false;

            try
            {
                if (modifiableDevObj == null)
                {
                    if (_connEditor != null && _connEditor.ConnectorEditorFrame != null)
                    {
                        devObjForSafety = _connEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(true);
                    }
                    else
                    {
                        // happens e.g. on device name change, if we cannot perform a "clean update path" without editor object
                        devObjForSafety = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle, true);
                        // This branch fetched a modifiable object itself, so it is responsible for
                        // storing it back in the finally block.
                        bMustSetObject = true;
                    }
                }
                else
                {
                    // happens from editor dialog, if we have a "clean update path" without editor object
                    devObjForSafety = modifiableDevObj;
                }

                string stDeviceName = devObjForSafety.MetaObject.Name;

                // The code is generated and attached before the name and CRC items, because SPTCrc
                // is only set by GenerateDownloadCode inside this call.
                SaveAndReloadFromDeviceObject(devObjForSafety);

                // use IOHelpers.TAGNAME_IPAR_NAME to attach standard object name
                IOHelpers.AttachCustomItemToDeviceObject(devObjForSafety, stDeviceName, typeof(string), IOHelpers.TAGNAME_IPAR_NAME, IOHelpers.FORMATTER_TAGNAME_STRING);
                // SPTCrc here is the value set by the GenerateDownloadCode call made just above.
                IOHelpers.AttachCustomItemToDeviceObject(devObjForSafety, SPTCrc, typeof(uint), IOHelpers.TAGNAME_IPAR_CONTCRC, IOHelpers.FORMATTER_TAGNAME_UINT);

                // use IOHelpers.TAGNAME_IPAR_SDDFILE to attach SDD file
                if (_abSddFile != null)
                {
                    IOHelpers.AttachCustomItemToDeviceObject(devObjForSafety, _abSddFile, typeof(byte[]), IOHelpers.TAGNAME_IPAR_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                    IOHelpers.AttachCustomItemToDeviceObject(devObjForSafety, _uSddCrc, typeof(uint), IOHelpers.TAGNAME_IPAR_SDDCRC, IOHelpers.FORMATTER_TAGNAME_UINT);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Errors are reported to the user and turned into a false return instead of
                // propagating.
                APEnvironment.Engine.MessageService.Error(ex.Message);

                return false;
            }
            finally
            {
                // Only the path that fetched a modifiable reference itself stores the object back;
                // editor-frame and caller-supplied objects are left for their owners to store.
                // This runs even after a failure.
                if (bMustSetObject)
                {
                    APEnvironment.ObjectMgr.SetObject(devObjForSafety.MetaObject, true, null);
                }
            }
        }

        private void SaveAndReloadFromDeviceObject(IDeviceObject devObj)
        {
            GenerateDownloadCode();

            // The code is attached and then read back from the device object, so the local files
            // are rebuilt from what the device object actually holds rather than from the
            // in-memory buffer.
            IOHelpers.AttachCustomItemToDeviceObject(devObj, _code, typeof(byte[]), IOHelpers.TAGNAME_IPARAMCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);

            // get internal parameter code and call ReadDownloadCodeAndCreateFiles() for reloading the files
            object stDataObject = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(byte[]), IOHelpers.TAGNAME_IPARAMCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
            if (stDataObject != null)
            {
                _code = (byte[])stDataObject;
            }

            // Runs even when nothing was read back; it then decodes the code just generated.
            ReadDownloadCodeAndCreateFiles();
        }

        /// <summary>
        /// Returns the first connector of the modfiable device object.
        /// </summary>
        /// <param name="bToModify">Indicates if the Connector and devObj shall be modifiable.</param>
        /// <param name="bMustSetObject"></param>
        /// <param name="devObj"></param>
        /// <returns></returns>
        private IConnector GetDeviceConnector(bool bToModify, out bool bMustSetObject, out IDeviceObject devObj)
        {
            // Without an editor, a modifiable request means this object must be stored back by the
            // caller; with an editor the frame owns the object, so the flag is cleared.
            bMustSetObject = bToModify;

            IConnector connToModify = null;
            devObj = null;

            if (_connEditor == null)
            {
                devObj = IOHelpers.GetDeviceObjectReference(this._devObjGuid, this._nProjectHandle, bToModify);
                if (devObj != null)
                {
                    if (devObj.Connectors.Count > 0)
                    {
                        // Only the first connector is used; a device without connectors yields
                        // null.
                        connToModify = devObj.Connectors[0];
                    }
                }
            }
            else
            {
                bMustSetObject = false;

                int nConnId = _connEditor.ConnectorId;
                if (_connEditor.ConnectorEditorFrame != null)
                {
                    connToModify = _connEditor.ConnectorEditorFrame.GetConnector(nConnId, bToModify);
                }
            }

            return connToModify;
        }

        /// <summary>
        /// generates a safety internal code file containing embedded files and extracted param file contents
        /// </summary>
        public void GenerateDownloadCode()
        {
            SafetyCodeWriter binaryBlobWriter = new SafetyCodeWriter();

            // for now omit adding the safety sdd file - not to be used in this manner for SPTs    
            ObjectMetaInfo objectMetaInfo = new ObjectMetaInfo(APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _devObjGuid).Name);
            SafetyStringTableWriter stringTable = new SafetyStringTableWriter(binaryBlobWriter, CodeFormatSectionTags.MetaStringTable);

            // meta string table
            SafetyCodeWriterHelper.AddMetaStringsToTable(objectMetaInfo, stringTable);

            // meta info
            SafetyMetaInfoWriter meta = new SafetyMetaInfoWriter(binaryBlobWriter, objectMetaInfo, stringTable);
            // The meta info section is written before the string table, matching the reader, which
            // reads meta info first and then the string table.
            meta.WriteSection();

            stringTable.WriteSection();

            // Add content of temporary parameter file
            SafetyFileStreamWriter fileWriter = new SafetyFileStreamWriter(binaryBlobWriter, IOHelpers.ReadFile(MyFilePath));
            fileWriter.WriteSection();

            // Add content of temporary parameter value file
            fileWriter = new SafetyFileStreamWriter(binaryBlobWriter, IOHelpers.ReadFile(MyValFilePath));
            fileWriter.WriteSection();

            // Add content of temporary parameter value crc file
            fileWriter = new SafetyFileStreamWriter(binaryBlobWriter, IOHelpers.ReadFile(MyValCRCFilePath));
            fileWriter.WriteSection();

            // The overall length is written after all sections so that it covers every section
            // added above.
            binaryBlobWriter.WriteOverallLength();

            // reset writer and get on the way the code block and the CRC
            SPTCrc = binaryBlobWriter.GetCodeAndReset(out _code);
        }

        /// <summary>
        /// decodes internal safety code back to PAR inner file(s) as read at logical IO object load time using the internal tags supplied by CodeFormatSectionTags.cs
        /// </summary>
        public void ReadDownloadCodeAndCreateFiles()
        {
            // Only ApplicationException is mapped to a deserialization error; other exceptions
            // pass through unchanged.
            try
            {
                SafetyCodeReader binaryBlobReader = new SafetyCodeReader(_code);

                SafetyMetaInfoReader metaObj = new SafetyMetaInfoReader(binaryBlobReader);
                metaObj.ReadSection();

                SafetyStringTableReader stringTable = new SafetyStringTableReader(binaryBlobReader, CodeFormatSectionTags.MetaStringTable);
                stringTable.ReadSection();

                ObjectMetaInfo objectMetaInfo = metaObj.GetMetaInfoObject(stringTable);

                if (!LongPathDirectory.Exists(s_stAbsoluteWorkfolderpath))
                    LongPathDirectory.CreateDirectory(s_stAbsoluteWorkfolderpath, true, false);

                // create parameter file
                SafetyFileStreamReader fileReader = new SafetyFileStreamReader(binaryBlobReader);
                fileReader.ReadSection();
                byte[] abFile = fileReader.GetByteArray();
                // Existing parameter files are overwritten with the decoded content.
                IOHelpers.WriteFile(MyFilePath, abFile);

                // create parameter .val file
                fileReader = new SafetyFileStreamReader(binaryBlobReader);
                fileReader.ReadSection();
                abFile = fileReader.GetByteArray();
                IOHelpers.WriteFile(MyValFilePath, abFile);


                // create parameter .val crc file
                fileReader = new SafetyFileStreamReader(binaryBlobReader);
                fileReader.ReadSection();
                abFile = fileReader.GetByteArray();
                IOHelpers.WriteFile(MyValCRCFilePath, abFile);

                // keep this last in this block to receive OverallCrc only after IPAR download code has properly been read
                SPTCrc = (uint)binaryBlobReader.ReadOverallCrc();
            }
            catch (ApplicationException)
            {
                throw new SafetyException(String.Format(StringsSafety.ErrorDeserialization0, "DPAR"));
            }
        }

        /// <summary>
        /// Call this to write parameters in out global pars structure to the params blob and then transfer it to the linked safety SPT IO object
        /// </summary>
        public void PushParametersToLogicalIOObject()
        {
            IConnector connToModify = null;
            IParameterSet parToModify;
            IDeviceObject devObj = null;
            bool bMustSetObject;

            // always the pars blob generated at "generate download code" call (and transfered to device connector in withdrawal step before) will be updated
            byte[] abParBlob = AuthFile.ReadAllBytes(MyFilePath);
            // The result is not used further in this method.
            int nOverallByteLength = GetOverallByteLength();


            if (!AuthFile.Exists(MyFilePath))
            {
                throw new FileNotFoundException(String.Format(StringsSafety.ErrorNoFileFoundAt0, MyFilePath));
            }

            string stValue = string.Empty;
            bool bValueChanged = false;

            // The first pass uses a read-only connector, only to compute the new values and find
            // out whether any differ.
            connToModify = GetDeviceConnector(false, out bMustSetObject, out devObj);
            var dicValues = new Dictionary<int, string>();

            if (connToModify != null)
            {
                parToModify = connToModify.HostParameterSet;
                if (parToModify != null)
                {
                    foreach (ParameterInfo pInfo in _listPInfo)
                    {
                        IParameter par = parToModify.GetParameter(pInfo.nParameterId);
                        if (par != null)
                        {
                            IDataElement dataElementToChange = par;
                            // A component path of "-" means the parameter itself is the target;
                            // any other value selects a sub element by that path.
                            if (pInfo.stComponentPath != "-")
                            {
                                dataElementToChange = par.SubElements[pInfo.stComponentPath];
                            }
                            if (dataElementToChange != null)
                            {
                                // Each value is built from the blob at the parameter's bit offset
                                // and length, starting from the element's current value.
                                stValue = IOHelpers.BuildParamIECArray(abParBlob, dataElementToChange.Value, pInfo.nBitOffset, pInfo.nBitLength);
                                // Values are keyed by parameter id, so two entries with the same
                                // id keep only the last computed value.
                                dicValues[pInfo.nParameterId] = stValue;
                                if (dataElementToChange.Value != stValue)
                                {
                                    bValueChanged = true;
                                }
                            }
                            else
                                throw new SafetyException(String.Format(StringsSafety.ErrorParamsNoDataElement0, pInfo.stComponentPath));
                        }
                        else
                            throw new SafetyException(String.Format(StringsSafety.ErrorNoParamForID0, pInfo.nParameterId.ToString()));
                    }
                }
                else
                    throw new SafetyException(StringsSafety.ErrorHostParamSetNull); 
            }

            // A modifiable connector is fetched only when at least one value differs, so an
            // unchanged device is never opened for modification.
            if (bValueChanged)
            {
                connToModify = GetDeviceConnector(true, out bMustSetObject, out devObj);
                if (connToModify != null)
                {
                    parToModify = connToModify.HostParameterSet;
                    if (parToModify != null)
                    {
                        foreach (ParameterInfo pInfo in _listPInfo)
                        {
                            IParameter par = parToModify.GetParameter(pInfo.nParameterId);
                            if (par != null)
                            {
                                IDataElement dataElementToChange = par;
                                if (pInfo.stComponentPath != "-")
                                {
                                    dataElementToChange = par.SubElements[pInfo.stComponentPath];
                                }
                                if (dataElementToChange != null)
                                {
                                    // The stored values come from the first pass; the blob is not
                                    // read again here.
                                    dataElementToChange.Value = dicValues[pInfo.nParameterId];
                                }
                                else
                                    throw new SafetyException(String.Format(StringsSafety.ErrorParamsNoDataElement0, pInfo.stComponentPath));
                            }
                            else
                                throw new SafetyException(String.Format(StringsSafety.ErrorNoParamForID0, pInfo.nParameterId.ToString()));
                        }
                    }
                    else
                        throw new SafetyException(StringsSafety.ErrorHostParamSetNull); 
                }
                else
                    throw new SafetyException(StringsSafety.ErrorNoConnectors);

            }

            // bMustSetObject reflects the last GetDeviceConnector call; it is true only when the
            // second pass ran without an editor.
            if (bMustSetObject)
            {
                APEnvironment.ObjectMgr.SetObject(devObj.MetaObject, true, null);
            }
        }

        // count the bits and transform to byte value
        private int GetOverallByteLength()
        {
            int nOverallBits = 0;

            // sum up par values first to get overall Bits
            foreach (ParameterInfo pInfo in _listPInfo)
            {
                nOverallBits += pInfo.nBitLength;
            }

            // assuming a full byte number...
            int nOverallBytes = nOverallBits / 8;

            return nOverallBytes;
        }

        /// <summary>
        /// Return list of object properties
        /// </summary>
        public List<string> PropertiesForPrinting
        {
            get
            {
                List<string> listPropertiesForPrinting = new List<string>();
                listPropertiesForPrinting.Add(StringsSafety.CommonPropsLabelContentCrcPAR + " " + ObjectsCommon.ConvertCrcToHex(this.SPTCrc));
                return listPropertiesForPrinting;
            }
        }
    }
}
