/*
 * Holds the application-parameter data of a safety application object and moves it between byte
 * arrays, two auxiliary objects built from those arrays, and files in a temp folder. The Create
 * methods build the config and mapping auxiliary objects. CreateFilesFromApplicationData and
 * UnpackTempFilesOnDemand write the arrays to disk, and UpdateConfigObjectFromBlob reads the blob
 * and val files back. PutDataIntoApplicationObject copies the current codes and val data back onto
 * the application object. UpdateConfigObjectFromBlob and PutDataIntoApplicationObject dereference
 * the auxiliary objects, so a Create method must run first. Every instance writes into one static
 * temp folder.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Safety.LogicalIO;
using PELTELOR.ElreVia.SafetyEditor;

using ResourceNamespace = PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.Safety.Application
{
    public class SafetyAppParamAuxObject
    {
        /// <summary>
        /// Only used to build the blob file name, from which the val and val-CRC file names follow.
        /// </summary>
        private Guid _devObjGuid;
        private string _stSddFileName;

        /// <summary>
        /// Raw SDD bytes and their CRC; written unchanged to the temp folder, and the SDD bytes are
        /// passed to each auxiliary object's constructor.
        /// </summary>
        byte[] _abSddFile = null;
        byte[] _abSddCrcFile = null;

        /// <summary>
        /// Config code stays null until a code is passed in or CreateConfigObject generates one;
        /// CreateFilesFromApplicationData writes the blob and val files only when it is not null.
        /// </summary>
        byte[] _configCode = null;
        byte[] _mappingCode = null;

        private SafetyProtParamAuxObject _configObj;
        private SafetyMappingAuxObject _mappingObj;

        private SafetyApplicationObject _appObj;

        /// <summary>
        /// Val data may be null; UpdateConfigObjectFromBlob replaces it whenever the matching file
        /// exists on disk.
        /// </summary>
        byte[] _abValFile = null;
        byte[] _abValCrcFile = null;

        /// <summary>
        /// Static, so the GUID is generated once and every instance shares one folder; blob and val
        /// files stay apart through per-device names, but SDD files are named only by their SDD
        /// file name.
        /// </summary>
        private static Guid s_tempGuid = Guid.NewGuid();
        /// <summary>
        /// Resolves to &lt;system temp&gt;/&lt;SPT folder constant&gt;/&lt;GUID&gt;.
        /// </summary>
        private static string s_stAbsoluteWorkfolderpath = LongPath.Combine(LongPath.Combine(System.IO.Path.GetTempPath(), IOConstants.stSPT_FOLDER_PATH), Convert.ToString(s_tempGuid));

        /// <summary>
        /// Only stores the arguments: no auxiliary objects or files exist yet, so ConfigObj and
        /// MappingObj return null until a Create method runs.
        /// </summary>
        public SafetyAppParamAuxObject(string stSddFileName, byte[] abSddFile, byte[] abSddCrcFile, byte[] configCode, byte[] mappingCode, byte[] abValFile, byte[] abValCrcFile, Guid devObjGuid, SafetyApplicationObject appObj)
        {
            _stSddFileName = stSddFileName;

            _abSddFile = abSddFile;
            _abSddCrcFile = abSddCrcFile;

            _configCode = configCode;
            _mappingCode = mappingCode;

            _abValFile = abValFile;
            _abValCrcFile = abValCrcFile;

            _devObjGuid = devObjGuid;

            _appObj = appObj;
        }

        public SafetyProtParamAuxObject ConfigObj
        {
            get
            {
                return _configObj;
            }
        }
        public SafetyMappingAuxObject MappingObj
        {
            get
            {
                return _mappingObj;
            }
        }

        /// <summary>
        /// Writes nothing unless the config object already exists, because CreateFiles checks it.
        /// </summary>
        public void CreateBlobInitially()
        {
            CreateFiles();
        }

        /// <summary>
        /// Builds both auxiliary objects; a config code passed to the constructor is kept, while
        /// the mapping code is always regenerated.
        /// </summary>
        public void CreateObjectsInitially()
        {
            CreateConfigObject();
            CreateMappingObject();
        }

        /// <summary>
        /// Takes the blob file on disk as the source of truth: throws SafetyException when the blob
        /// is missing, reloads the config parameters and regenerates the config code, then
        /// refreshes the val arrays only from files that exist.
        /// </summary>
        public void UpdateConfigObjectFromBlob()
        {
            byte[] blobBytes = GetBlob();
            if(blobBytes == null)
            {
                throw new SafetyException(ResourceNamespace.StringsSafety.ErrorReadingBinaryDateForAppParams);
            }
            // Overwrites the parameter blob from bit 0 for the whole file, e.g. a 16-byte file
            // sets 128 bits.
            _configObj.ParamBlob.SetBits(0, blobBytes.Length * 8, blobBytes);
            _configObj.GenerateCode();
            _configCode = _configObj.Code;

            //appParams val-file and crc, if existing:
            if (AuthFile.Exists(MyValFilePath))
            {
                using (AuthFileStream streamVal = new AuthFileStream(MyValFilePath, System.IO.FileMode.Open))
                {
                    _abValFile = new byte[streamVal.Length];
                    streamVal.Read(_abValFile, 0, _abValFile.Length);
                    streamVal.Close();
                }
            }
            if (AuthFile.Exists(MyValCRCFilePath))
            {
                using (AuthFileStream streamValCrc = new AuthFileStream(MyValCRCFilePath, System.IO.FileMode.Open))
                {
                    _abValCrcFile = new byte[streamValCrc.Length];
                    streamValCrc.Read(_abValCrcFile, 0, _abValCrcFile.Length);
                    streamValCrc.Close();
                }
            }
        }

        /// <summary>
        /// Replaces any earlier config object with one built only from the SDD bytes and the stored
        /// config code, then dumps its full blob to MyFilePath.
        /// </summary>
        public void CreateBlobFileFromConfigObject()
        {
            IDeviceObject devObj = ObjectsCommon.FindParentDeviceObject(_appObj);

            _configObj = new SafetyProtParamAuxObject(devObj, _abSddFile);
            _configObj.Code = _configCode;

            // FileMode.Create overwrites a blob file that already exists.
            using (AuthFileStream streamBlob = new AuthFileStream(MyFilePath, System.IO.FileMode.Create))
            {
                streamBlob.Write(_configObj.ParamBlob.ActualBlob, 0, _configObj.ParamBlob.ActualBlob.Length);   // write complete actual blob
                streamBlob.Close();
            }
        }
        /// <summary>
        /// The ":CONFIG" suffix keeps this object's name apart from the mapping object, which uses
        /// the same name without it.
        /// </summary>
        public SafetyProtParamAuxObject CreateConfigObject()
        {
            IDeviceObject devObj = ObjectsCommon.FindParentDeviceObject(_appObj);

            _configObj = new SafetyProtParamAuxObject(devObj, _abSddFile);
            _configObj.ObjectName = _appObj.ObjectName + IOConstants.stOBJECTN_APPPARAMS + ":CONFIG";
            _configObj.ObjectVersion = _appObj.ObjectVersion;

            // A stored code is reused so existing parameter values carry over; only without one is
            // code generated and cached in _configCode.
            if(_configCode != null)
            {
                _configObj.Code = _configCode;
            }
            else
            {
                _configObj.GenerateCode();
                _configCode = _configObj.Code;
            }

            return _configObj;
        }

        /// <summary>
        /// Describes the application parameters as a module with zero input and output bits, the
        /// app-params protocol type and module id; the code is always regenerated and cached.
        /// </summary>
        public SafetyMappingAuxObject CreateMappingObject()
        {
            IDeviceObject devObj = ObjectsCommon.FindParentDeviceObject(_appObj);

            _mappingObj = new SafetyMappingAuxObject(devObj, _abSddFile);
            _mappingObj.ObjectName = _appObj.ObjectName + IOConstants.stOBJECTN_APPPARAMS;
            _mappingObj.ObjectVersion = _appObj.ObjectVersion;

            _mappingObj.InputBitLength = "0";
            _mappingObj.OutputBitLength = "0";

            _mappingObj.ProtocolType = IOConstants.nPROTOCOL_TYPE_APP_PARAMS;
            _mappingObj.LogicalDeviceId = IOConstants.nMODULE_ID_APP_PARAMS;

            // StackName is assigned after the stack query, e.g. application "Safe1" gives
            // "_Safe1".
            _mappingObj.QueryStackInfo(devObj);
            _mappingObj.StackName = "_" + _appObj.ObjectName;


            _mappingObj.GenerateCode();
            _mappingCode = _mappingObj.Code;

            return _mappingObj;
        }

        /// <summary>
        /// Points at the renamed application, creates any missing auxiliary object, renames both
        /// and regenerates their codes. The config object first gets _configCode back so its
        /// parameter values survive the regeneration.
        /// </summary>
        public void HandleRenamed(SafetyApplicationObject appNew)
        {
            _appObj = appNew;

            if(_configObj == null)
            {
                CreateConfigObject();
            }

            _configObj.Code = _configCode;
            _configObj.ObjectName = _appObj.ObjectName + IOConstants.stOBJECTN_APPPARAMS+ ":CONFIG";
            _configObj.GenerateCode();
            _configCode = _configObj.Code;


            if(_mappingObj == null)
            {
                CreateMappingObject();
            }

            _mappingObj.ObjectName = _appObj.ObjectName + IOConstants.stOBJECTN_APPPARAMS;
            _mappingObj.GenerateCode();
            _mappingCode = _mappingObj.Code;
        }

        /// <summary>
        /// Returns null rather than throwing when no blob file exists; UpdateConfigObjectFromBlob
        /// turns that null into a SafetyException.
        /// </summary>
        private byte[] GetBlob()
        {
            if(AuthFile.Exists(MyFilePath) == false)
            {
                return null;
            }

            using (AuthFileStream stream = new AuthFileStream(MyFilePath, System.IO.FileMode.Open))
            {
                byte[] blobBytes = new byte[stream.Length];
                // The file length is cast to int because Read takes an int count.
                stream.Read(blobBytes, 0, (int)stream.Length);
                stream.Close();

                return blobBytes;
            }
        }

        /// <summary>
        /// Creates the shared folder if needed and always writes the SDD and SDD-CRC files; the
        /// blob and val files follow only under the condition below.
        /// </summary>
        public void CreateFilesFromApplicationData()
        {
            if (!LongPathDirectory.Exists(s_stAbsoluteWorkfolderpath))
            {
                // Directory does not exist, so create it
                LongPathDirectory.CreateDirectory
                    (s_stAbsoluteWorkfolderpath
                    , true
                    , false
                    );
            }

            using (AuthFileStream streamSdd = new AuthFileStream(SddFilePath, System.IO.FileMode.Create))
            {
                streamSdd.Write(_abSddFile, 0, _abSddFile.Length);
                streamSdd.Close();

                using (AuthFileStream streamSddCrc = new AuthFileStream(SddCrcFilePath, System.IO.FileMode.Create))
                {
                    streamSddCrc.Write(_abSddCrcFile, 0, _abSddCrcFile.Length);
                    streamSddCrc.Close();
                }
            }

            // All three must be present: the blob is rebuilt from the config code, and both val
            // files are written together.
            if(_configCode != null && _abValFile != null && _abValCrcFile != null)
            {
                CreateBlobFileFromConfigObject();

                //let's write  the val and crc-file
                using (AuthFileStream streamVal = new AuthFileStream(MyValFilePath, System.IO.FileMode.Create))
                {
                    streamVal.Write(_abValFile, 0, _abValFile.Length);
                    streamVal.Close();

                    using (AuthFileStream streamValCrc = new AuthFileStream(MyValCRCFilePath, System.IO.FileMode.Create))
                    {
                        streamValCrc.Write(_abValCrcFile, 0, _abValCrcFile.Length);
                        streamValCrc.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until a config object exists.
        /// </summary>
        public void CreateFiles()
        {
            if (_configObj != null)
            {
                CreateFilesFromApplicationData();
            }
        }

        /// <summary>
        /// Returns false when nothing differs and true after copying. Object.Equals compares byte
        /// arrays by reference, not content, so a freshly read array with identical bytes still
        /// counts as a change.
        /// </summary>
        public bool PutDataIntoApplicationObject()
        {
            if(Object.Equals(_appObj.AppParamConfigCode, _configObj.Code)
                && Object.Equals(_appObj.AppParamMappingCode, _mappingObj.Code)
                && Object.Equals(_appObj.AppParamValFile, _abValFile)
                && Object.Equals(_appObj.AppParamValCrcFile, _abValCrcFile))
            {
                return false;
            }

            _appObj.AppParamConfigCode = _configObj.Code;
            _appObj.AppParamMappingCode = _mappingObj.Code;
            _appObj.AppParamValFile = _abValFile;
            _appObj.AppParamValCrcFile = _abValCrcFile;

            return true;
        }

        /// <summary>
        /// Restores only the temp files that are missing and reports whether any was written.
        /// Without a primary project it writes nothing and returns false.
        /// </summary>
        public bool UnpackTempFilesOnDemand()
        {
            bool result = false;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                if (LongPathDirectory.Exists(s_stAbsoluteWorkfolderpath) == false)
                {
                    // Directory does not exist, so create it
                    LongPathDirectory.CreateDirectory
                        ( s_stAbsoluteWorkfolderpath
                        , true
                        , false
                        );
                }

                if(AuthFile.Exists(MyFilePath) == false)
                {
                    // Rebuilding the blob also replaces _configObj, as
                    // CreateBlobFileFromConfigObject always constructs a new one.
                    CreateBlobFileFromConfigObject();
                    // The OR with true simply sets result to true.
                    result |= true;
                }
                // Each val file is written only when its data exists and the file does not, so
                // existing files are never overwritten here.
                if (_abValFile != null && AuthFile.Exists(MyValFilePath) == false)
                {
                    using (AuthFileStream streamVal = new AuthFileStream(MyValFilePath, System.IO.FileMode.Create))
                    {
                        streamVal.Write(_abValFile, 0, _abValFile.Length);
                        streamVal.Close();

                        result |= true;
                    }
                }
                if (_abValCrcFile != null && AuthFile.Exists(MyValCRCFilePath) == false)
                {
                    using (AuthFileStream streamValCrc = new AuthFileStream(MyValCRCFilePath, System.IO.FileMode.Create))
                    {
                        streamValCrc.Write(_abValCrcFile, 0, _abValCrcFile.Length);
                        streamValCrc.Close();

                        result |= true;
                    }
                }
            }

            return result;
        }

        internal string SddFilePath
        {
            get
            {
                return LongPath.Combine(s_stAbsoluteWorkfolderpath, _stSddFileName);
            }
        }
        internal string SddCrcFilePath
        {
            get
            {
                // Appends ".crc" to the full SDD name, e.g. "x.sdd" gives "x.sdd.crc".
                return LongPath.Combine(s_stAbsoluteWorkfolderpath, _stSddFileName) + ".crc";
            }
        }
        internal string MyFileName
        {
            get
            {
                // For example "appparam_<guid>.blob". The val path swaps the extension to ".val",
                // and the val-CRC path appends ".crc" to that, giving "appparam_<guid>.val.crc".
                string st = "appparam_" + _devObjGuid.ToString() + ".blob";
                return st;
            }
        }

        internal string MyFilePath
        {
            get
            {
                string stMyFilePath = LongPath.Combine(s_stAbsoluteWorkfolderpath, MyFileName);
                return stMyFilePath;
            }
        }

        internal string MyValFileName
        {
            get
            {
                string stMyValFileName = System.IO.Path.ChangeExtension(MyFileName, ".val");
                return stMyValFileName;
            }
        }

        internal string MyValFilePath
        {
            get
            {
                string stMyValFilePath = System.IO.Path.ChangeExtension(MyFilePath, ".val");
                return stMyValFilePath;
            }
        }
        internal string MyValCRCFileName
        {
            get
            {
                string stMyValFileName = MyValFileName + ".crc";
                return stMyValFileName;
            }
        }

        internal string MyValCRCFilePath
        {
            get
            {
                string stMyValFilePath = MyValFilePath + ".crc";
                return stMyValFilePath;
            }
        }

        /// <summary>
        /// Removes this instance's five files if present. The shared folder is removed only when it
        /// ends up empty, so other instances' files survive, and any exception is swallowed so
        /// cleanup never throws.
        /// </summary>
        public void DeleteTempFiles()
        {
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
                // Directory.GetFiles counts files only, so a folder holding just subdirectories
                // still counts as empty.
                if (LongPathDirectory.Exists(s_stAbsoluteWorkfolderpath) && System.IO.Directory.GetFiles(s_stAbsoluteWorkfolderpath).Length == 0)
                {
                    LongPathDirectory.Delete(s_stAbsoluteWorkfolderpath, false, false, false, false);
                }
            }
            catch
            {
            }
        }
    }
}
