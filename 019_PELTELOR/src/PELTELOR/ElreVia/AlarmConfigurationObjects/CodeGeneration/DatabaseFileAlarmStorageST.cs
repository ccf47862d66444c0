using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    #region Runtime FB - GENERATING
    internal sealed class DatabaseFileAlarmStorageSTCodeGenerator
    {
        #region Generating constants

        /// <summary>
        /// Each name is used twice: as the generated METHOD name and as the return variable in its
        /// body, as in "GetSubDirectory := ...". Renaming one constant therefore changes both
        /// places consistently.
        /// </summary>
        private const string METHOD_GET_SUBDIRECTORY = "GetSubDirectory";
        private const string METHOD_GET_FILELIMIT = "GetFileLimit";
        private const string METHOD_GET_MAX_RECORD_COUNT = "GetMaxRecordCount";
        private const string METHOD_GET_STORAGE_SIZE = "GetStorageSize";
        private const string METHOD_GET_RECORD_SIZE = "GetRecordSize";

        private const UInt64 SQLITE_PAGE_SIZE = 32768;          // page size 32 kB
        private const UInt64 SQLITE_MIN_FILE_SIZE = 196608;     // minimal file size 6 * SQLITE_PAGE_SIZE = 6 * 32768 = 196608
        /// <summary>
        /// Serves as the divisor that turns a byte budget into a record count and is also the value
        /// GetRecordSize returns, so both stay consistent if it changes.
        /// </summary>
        private const UInt64 SQLITE_RECORD_SIZE = 90;           // maximum alarm data size 90 bytes

        #endregion

        #region declarations

        private DatabaseFileAlarmStorageObject _databaseFileAlarmStorageObject;
        /// <summary>
        /// GUID of the application object that owns the storage, written as the application-id
        /// attribute by GetLanguageModel.
        /// </summary>
        private Guid _gdApplicationObject;

        #endregion

        #region constructors

        internal DatabaseFileAlarmStorageSTCodeGenerator(DatabaseFileAlarmStorageObject databaseFileAlarmStorageObject)
        {
            _databaseFileAlarmStorageObject = databaseFileAlarmStorageObject;
            // cache application object guid
            int nProjectHandle = _databaseFileAlarmStorageObject.MetaObject.ProjectHandle;
            // The lookup result is dereferenced directly, so construction expects the storage to
            // sit below an application object in the project tree.
            IMetaObjectStub metaObject = APEnvironment.
                ObjectMgrUtilities.
                FindOwningObject(nProjectHandle, 
                                _databaseFileAlarmStorageObject.MetaObject.ObjectGuid,
                                typeof(IApplicationObject));
            _gdApplicationObject = metaObject.ObjectGuid;
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Builds the function block name from the storage name, for example "Storage1" gives
        /// "__Alm_Storage1_AlarmStorage". It is static so other code can derive the same name
        /// without a generator instance.
        /// </summary>
        internal static string GetDatabaseFileAlarmStorageFbName(String stAlarmStorageName)
        {
            return string.Format("{0}{1}_AlarmStorage", "__Alm_", stAlarmStorageName);
        }
        private string DatabaseFileAlarmStorageFbName
        {
            get
            {
                return GetDatabaseFileAlarmStorageFbName(_databaseFileAlarmStorageObject.MetaObject.Name);
            }
        }

        #endregion

        #region Code ouput string

        // Declaration of the DatabaseFile Alarm Storage function block
        private string DatabaseFileAlarmStorageFbDeclaration
        {
            get
            {
                string sDeclaration = string.Format("{{implicit on}}\r\n{0}FUNCTION_BLOCK {1} EXTENDS {2}DatabaseFileAlarmStorage\r\nVAR\r\n\tg_bDummy : BOOL := {2}GloballyForAlarmStorage.g_bDummy;\r\nEND_VAR\r\n{{implicit off}}",
                _databaseFileAlarmStorageObject.MessageGuidPragma,
                DatabaseFileAlarmStorageFbName,
                "AlarmManager.");

                return sDeclaration;
            }
        }

        private string DatabaseFileAlarmStorageFbImplementation
        {
            get
            {
                string sImpl = string.Format("{0};\n", _databaseFileAlarmStorageObject.MessageGuidPragma);

                return sImpl;
            }
        }


        // Declaration of the GetSubdirectory method
        private string MethodGetSubdirectoryDeclaration
        {
            get
            {
                string sDeclaration = string.Format("{0}METHOD {1} : STRING\n",
                                                        _databaseFileAlarmStorageObject.MessageGuidPragma,
                                                        METHOD_GET_SUBDIRECTORY);
                return sDeclaration;
            }
        }
        private string MethodGetSubdirectoryImplementation
        {
            get
            {
                // Stays empty when no subdirectory is configured, so the method then has no
                // assignment. A configured value is placed between single quotes unchanged.
                string sImpl = string.Empty;

                if (string.IsNullOrEmpty(_databaseFileAlarmStorageObject.SubDirectory) == false)
                {
                    sImpl = string.Format("{0} := '{1}';", METHOD_GET_SUBDIRECTORY, _databaseFileAlarmStorageObject.Subdirectory);
                }

                return sImpl;
            }
        }

        // Declaration of the GetFileLimit method
        private string MethodGetFileLimitDeclaration
        {
            get
            {
                string sDeclaration = string.Format("{0}METHOD {1} : {2}FileLimit\n",
                                                        _databaseFileAlarmStorageObject.MessageGuidPragma,
                                                        METHOD_GET_FILELIMIT,
                                                        "AlarmManager.");
                return sDeclaration;
            }
        }
        private string MethodGetFileLimitImplementation
        {
            get
            {
                // Emits the enum member name of the limit type, for example "GetFileLimit :=
                // AlarmManager.FileLimit.CountRecordsLimit;" for a record-count limit.
                string sImpl = string.Format("{0} := {1}FileLimit.{2};", METHOD_GET_FILELIMIT, "AlarmManager.", _databaseFileAlarmStorageObject.FileLimit.Type.ToString());
                return sImpl;
            }
        }


        // Declaration of the GetMaxRecordCount method
        private string MethodGetMaxRecordCountDeclaration
        {
            get
            {
                string sDeclaration = string.Format("{0}METHOD {1} : UDINT\n",
                                                        _databaseFileAlarmStorageObject.MessageGuidPragma,
                                                        METHOD_GET_MAX_RECORD_COUNT);
                return sDeclaration;
            }
        }
        // Declaration of the GetStorageSize method
        private string MethodGetStorageSizeDeclaration
        {
            get
            {
                string sDeclaration = string.Format("{0}METHOD {1} : LINT\n",
                                                        _databaseFileAlarmStorageObject.MessageGuidPragma,
                                                        METHOD_GET_STORAGE_SIZE);
                return sDeclaration;
            }
        }
        private string MethodGetRecordSizeDeclaration
        {
            get
            {
                string sDeclaration = string.Format("{0}METHOD {1} : INT\n",
                                                        _databaseFileAlarmStorageObject.MessageGuidPragma,
                                                        METHOD_GET_RECORD_SIZE);
                return sDeclaration;
            }
        }


        void GenerateAlarmStorageSizeOverloadChecks(StringBuilder sb)
        {
            // Callers always pass their own builder; the assertion guards this only in debug
            // builds.
            System.Diagnostics.Debug.Assert(sb != null, "sb != null");
            // get the target settings holding the storage limits
            ITargetSettings targetSettings = AlarmCommon.GetTargetSettings(_databaseFileAlarmStorageObject);

            // The default branch handles FileLimit.No and any other limit type the switch does not
            // name.
            switch (_databaseFileAlarmStorageObject.FileLimit.Type)
            {
                case FileLimit.CountRecordsLimit:
                    int maxNumOfAlarms = LocalTargetSettings.StorageMaxNumOfAlarmsHelp(targetSettings);
                    // A target maximum of zero or less counts as unlimited, so the comparison runs
                    // only for a positive maximum. For example, a maximum of 1000 and 1500
                    // configured records produces the MaxRowCountExceeded error.
                    if (maxNumOfAlarms > 0 && ((ICountRecordsLimit)_databaseFileAlarmStorageObject.FileLimit).CountRecords > (UInt32)maxNumOfAlarms)
                    {
                        sb.AppendLine(Utils.GetErrorPositionPragma(EditorPosition.MaxRowCount));
                        sb.AppendLine(Utils.GetCompileErrorPragma(string.Format(Strings.MaxRowCountExceeded_Error, maxNumOfAlarms)));
                        return;
                    }
                    break;
                case FileLimit.StorageSizeLimit:
                    int maxSize = LocalTargetSettings.StorageMaxStorageSizeHelp(targetSettings);

                    if (maxSize > 0)
                    {
                        IStorageSizeLimit storageSizeLimit = (IStorageSizeLimit)_databaseFileAlarmStorageObject.FileLimit;
                        // The configured byte count is Size multiplied by the numeric value of
                        // Unit, compared against the target's maximum storage size.
                        if (storageSizeLimit.Size * (UInt32)storageSizeLimit.Unit > (UInt32)maxSize)
                        {
                            sb.AppendLine(Utils.GetErrorPositionPragma(EditorPosition.MaxFileSize));
                            sb.AppendLine(Utils.GetCompileErrorPragma(string.Format(Strings.MaxStorageSizeExceeded_Error, maxSize)));
                            return;
                        }
                    }
                    break;
                default: // case FileLimit.No:
                    int maxNoOfAlarms = LocalTargetSettings.StorageMaxNumOfAlarmsHelp(targetSettings);
                    int maxAlarmSize = LocalTargetSettings.StorageMaxStorageSizeHelp(targetSettings);

                    if (maxNoOfAlarms > 0 || maxAlarmSize > 0) // if communication parameters are exist AND they are limited
                    {
                        sb.AppendLine(Utils.GetCompileErrorPragma(Strings.NoLimitNotSupported));
                    }
                    break;
            }
        }


        private string MethodGetMaxRecordCountImplementation
        {
            get
            {
                var strImpl = new StringBuilder();
                strImpl.Append(_databaseFileAlarmStorageObject.MessageGuidPragma);

                // Stays 0 for file-limit types other than the two handled below, so the method
                // then returns 0.
                UInt64 recordCount = 0;

                GenerateAlarmStorageSizeOverloadChecks(strImpl);

                if (_databaseFileAlarmStorageObject.FileLimit.Type == FileLimit.CountRecordsLimit)
                {
                    recordCount = ((ICountRecordsLimit)_databaseFileAlarmStorageObject.FileLimit).CountRecords;
                    // A configured count of 0 is reported as too small, but the assignment of 0 is
                    // still emitted below.
                    if (recordCount < 1)
                    {
                        strImpl.AppendLine(Utils.GetErrorPositionPragma(EditorPosition.MaxRowCount));
                        strImpl.AppendLine(Utils.GetCompileErrorPragma(Strings.MaxRowCountTooSmall_Error));
                    }
                }
                if (_databaseFileAlarmStorageObject.FileLimit.Type == FileLimit.StorageSizeLimit)
                {
                    // use StorageSize and RecordSize to calculate recordCount to max RecordCount
                    IStorageSizeLimit storageSizeLimit = (IStorageSizeLimit)_databaseFileAlarmStorageObject.FileLimit;
                    // Integer division by the record size truncates; for example, a byte budget of
                    // 9000 gives 9000 / 90 = 100 records.
                    recordCount = (storageSizeLimit.Size * (UInt32)storageSizeLimit.Unit) / SQLITE_RECORD_SIZE;


                    // Any byte budget under 90 truncates to 0 records and triggers this error, in
                    // addition to any error raised by the overload checks.
                    if (recordCount < 1)
                    {
                        strImpl.AppendLine(Utils.GetErrorPositionPragma(EditorPosition.MaxRowCount));
                        strImpl.AppendLine(Utils.GetCompileErrorPragma(Strings.MaxRowCountTooSmall_Error));
                    }
                }

                strImpl.AppendLine(string.Format("{0} := {1};", METHOD_GET_MAX_RECORD_COUNT, recordCount));

                return strImpl.ToString();
            }
        }

        private string MethodGetStorageSizeImplementation
        {
            get
            {
                var strImpl = new StringBuilder();
                strImpl.Append(_databaseFileAlarmStorageObject.MessageGuidPragma);

                // Stays 0 unless a storage-size limit is configured, so record-count limits
                // produce "GetStorageSize := 0;".
                UInt64 storageSize = 0;

                GenerateAlarmStorageSizeOverloadChecks(strImpl);


                if (_databaseFileAlarmStorageObject.FileLimit.Type == FileLimit.StorageSizeLimit)
                {
                    // use StorageSize and its unit to calculate the storage size
                    IStorageSizeLimit storageSizeLimit = (IStorageSizeLimit)_databaseFileAlarmStorageObject.FileLimit;
                    storageSize = (storageSizeLimit.Size * (UInt32)storageSizeLimit.Unit);

                    // Compares the byte product against the minimum file size. For example, 100000
                    // bytes is below 196608 and gets the error.
                    if (storageSize < SQLITE_MIN_FILE_SIZE)
                    {
                        // di not generate further data to this but instad display an error message
                        UInt64 minimumSize = 224;
                        var error = string.Format(Strings.FileSizeTooSmall_Error, minimumSize);
                        strImpl.AppendLine(Utils.GetErrorPositionPragma(EditorPosition.MaxFileSize));
                        strImpl.AppendLine(Utils.GetCompileErrorPragma(error));

                        return strImpl.ToString();
                    }
                }

                strImpl.AppendLine(string.Format("{0} := {1};", METHOD_GET_STORAGE_SIZE, storageSize));


                return strImpl.ToString();
            }
        }

        private string MethodGetRecordSizeImplementation
        {
            get
            {
                var strImpl = new StringBuilder();
                strImpl.Append(_databaseFileAlarmStorageObject.MessageGuidPragma);

                // The record size is fixed by the constant and does not depend on the storage
                // settings.
                strImpl.AppendLine(string.Format("{0} := {1};", METHOD_GET_RECORD_SIZE, SQLITE_RECORD_SIZE));


                return strImpl.ToString();
            }
        }


        #endregion

        #region CodeTable generation
        /// <summary>
        /// Wraps the POU and method elements in a language-model element tagged with the
        /// application and storage object GUIDs. The writers are closed in the finally block; the
        /// StringWriter's text is read afterwards.
        /// </summary>
        internal string GetLanguageModel(List<List<String>> codeTables)
        {
            StringWriter sw = null;
            XmlTextWriter xmlWriter = null;

            try
            {
                sw = new StringWriter();
                xmlWriter = new XmlTextWriter(sw);
                xmlWriter.WriteStartElement("language-model");
                xmlWriter.WriteAttributeString("application-id", _gdApplicationObject.ToString());
                xmlWriter.WriteAttributeString("object-id", _databaseFileAlarmStorageObject.MetaObject.ObjectGuid.ToString());

                // WriteRaw inserts the generated XML unescaped, so it must already be well-formed
                // element content.
                xmlWriter.WriteRaw(GenerateLanguageModel(codeTables));

                xmlWriter.WriteEndElement();			    //language-model
            }
            finally
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
                if (sw != null)
                {
                    sw.Close();
                }
            }
            return sw.ToString();
        }


        /// <summary>
        /// Writes the POU element first and then one method element per generated method. Each
        /// method points back to the POU through pou-id, which is the same FbInstanceGuid used as
        /// the POU id. The codeTables list is passed to Utils.AddMethodImplementation for every
        /// method body.
        /// </summary>
        internal string GenerateLanguageModel(List<List<String>> codeTables)
        {
            LocalUniqueIdGenerator localUniqueIdGenerator = new LocalUniqueIdGenerator();

            StringWriter oWriter = null;
            XmlTextWriter xmlWriter = null;

            try
            {
                oWriter = new StringWriter();
                xmlWriter = new XmlTextWriter(oWriter);

                xmlWriter.WriteStartElement("pou");
                // Online change is inhibited for this generated function block.
                xmlWriter.WriteAttributeString("inhibit-online-change", XmlConvert.ToString(true));
                xmlWriter.WriteAttributeString("id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString());
                xmlWriter.WriteAttributeString("name", DatabaseFileAlarmStorageFbName);
                xmlWriter.WriteStartElement("interface");
                xmlWriter.WriteRaw(DatabaseFileAlarmStorageFbDeclaration);
                xmlWriter.WriteEndElement();            //interface
                xmlWriter.WriteStartElement("body");
                xmlWriter.WriteRaw(DatabaseFileAlarmStorageFbImplementation);
                xmlWriter.WriteEndElement();			//body
                xmlWriter.WriteEndElement();			//pou

                // generate GetSubDirectory
                xmlWriter.WriteStartElement("method");
                xmlWriter.WriteAttributeString("id", _databaseFileAlarmStorageObject.LanguageModelData.MethodGetSubDirectoryGuid.ToString());
                xmlWriter.WriteAttributeString("pou-id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString());
                xmlWriter.WriteAttributeString("name", METHOD_GET_SUBDIRECTORY);
                xmlWriter.WriteStartElement("interface");
                xmlWriter.WriteRaw(MethodGetSubdirectoryDeclaration);
                xmlWriter.WriteEndElement();            //interface

                // Called even when the subdirectory body is an empty string.
                Utils.AddMethodImplementation(MethodGetSubdirectoryImplementation, xmlWriter, codeTables);

                xmlWriter.WriteEndElement();			//method

                // Without a file limit, only the GetSubDirectory method is generated. The four
                // size-related methods all read FileLimit and are emitted only when it is set.
                if (_databaseFileAlarmStorageObject.FileLimit != null)
                {
                    // generate GetFileLimit
                    xmlWriter.WriteStartElement("method");
                    xmlWriter.WriteAttributeString("id", _databaseFileAlarmStorageObject.LanguageModelData.MethodGetFileLimitGuid.ToString());
                    xmlWriter.WriteAttributeString("pou-id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString());
                    xmlWriter.WriteAttributeString("name", METHOD_GET_FILELIMIT);
                    xmlWriter.WriteStartElement("interface");
                    xmlWriter.WriteRaw(MethodGetFileLimitDeclaration);
                    xmlWriter.WriteEndElement();            //interface

                    Utils.AddMethodImplementation(MethodGetFileLimitImplementation, xmlWriter, codeTables);

                    xmlWriter.WriteEndElement();			//method

                    // generate MethodGetMaxRecordCount
                    xmlWriter.WriteStartElement("method");
                    xmlWriter.WriteAttributeString("id", _databaseFileAlarmStorageObject.LanguageModelData.MethodGetMaxRecordCountGuid.ToString());
                    xmlWriter.WriteAttributeString("pou-id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString());
                    xmlWriter.WriteAttributeString("name", METHOD_GET_MAX_RECORD_COUNT);
                    xmlWriter.WriteStartElement("interface");
                    xmlWriter.WriteRaw(MethodGetMaxRecordCountDeclaration);
                    xmlWriter.WriteEndElement();            //interface

                    // Building this body runs the overload checks, which GetStorageSize runs again
                    // below.
                    Utils.AddMethodImplementation(MethodGetMaxRecordCountImplementation, xmlWriter, codeTables);

                    xmlWriter.WriteEndElement();			//method


                    // generate GetStorageSize
                    xmlWriter.WriteStartElement("method");
                    xmlWriter.WriteAttributeString("id", _databaseFileAlarmStorageObject.LanguageModelData.MethodGetStorageSizeGuid.ToString());
                    xmlWriter.WriteAttributeString("pou-id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString());
                    xmlWriter.WriteAttributeString("name", METHOD_GET_STORAGE_SIZE);
                    xmlWriter.WriteStartElement("interface");
                    xmlWriter.WriteRaw(MethodGetStorageSizeDeclaration);
                    xmlWriter.WriteEndElement();            //interface

                    Utils.AddMethodImplementation(MethodGetStorageSizeImplementation, xmlWriter, codeTables);

                    xmlWriter.WriteEndElement();			//method


                    // generate GetRecordSize
                    xmlWriter.WriteStartElement("method");
                    xmlWriter.WriteAttributeString("id", _databaseFileAlarmStorageObject.LanguageModelData.MethodGetRecordSizeGuid.ToString());
                    xmlWriter.WriteAttributeString("pou-id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString());
                    xmlWriter.WriteAttributeString("name", METHOD_GET_RECORD_SIZE);
                    xmlWriter.WriteStartElement("interface");
                    xmlWriter.WriteRaw(MethodGetRecordSizeDeclaration);
                    xmlWriter.WriteEndElement();            //interface

                    Utils.AddMethodImplementation(MethodGetRecordSizeImplementation, xmlWriter, codeTables);

                    xmlWriter.WriteEndElement();			//method
                }
            }
            finally
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
                if (oWriter != null)
                {
                    oWriter.Close();
                }
            }

            return oWriter.ToString();
        }
        #endregion
    }
    #endregion





    #region Generated classes
    /// <summary>
    /// Holds the persisted GUIDs that identify the generated function block and its methods in the
    /// language model. Every new instance draws fresh GUIDs, and each field is marked to reset on
    /// duplication. The serialization names differ from the field names, for example
    /// "GetSubDirectoryGuid" for _methodGetSubDirectoryGuid.
    /// </summary>
    [TypeGuid("{A4A9AA93-A983-4916-B80B-1C22588622EA}")]
    [StorageVersion("3.4.4.0")]
    internal sealed class DatabaseFileAlarmStorageLanguageModelData : GenericObject2
    {
        /// <summary>
        /// Used both as the POU id and as the pou-id of every generated method.
        /// </summary>
        [StorageVersion("3.4.4.0")]
        [DefaultSerialization("FbInstanceGuid")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _fbInstanceGuid = Guid.NewGuid();

        [StorageVersion("3.4.4.0")]
        [DefaultSerialization("GetSubDirectoryGuid")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetSubDirectoryGuid = Guid.NewGuid();

        [StorageVersion("3.4.4.0")]
        [DefaultSerialization("GetFileLimitGuid")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetFileLimitGuid = Guid.NewGuid();

	    [StorageVersion("3.4.4.0")]
	    [DefaultSerialization("GetMaxRecordCountGuid")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetMaxRecordCountGuid = Guid.NewGuid();

        /// <summary>
        /// This field and the next carry their own storage version and a null storage default,
        /// unlike the four fields above.
        /// </summary>
        [StorageVersion("4.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultSerialization("GetStorageSizeGuid")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetStorageSizeGuid = Guid.NewGuid();

        [StorageVersion("4.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultSerialization("GetRecordSizeGuid")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetRecordSizeGuid = Guid.NewGuid();

        /// <summary>
        /// Read-only accessors; the generator reads the ids but never assigns them.
        /// </summary>
        internal Guid FbInstanceGuid { get { return _fbInstanceGuid; } }
        internal Guid MethodGetSubDirectoryGuid { get { return _methodGetSubDirectoryGuid; } }
	    internal Guid MethodGetFileLimitGuid { get { return _methodGetFileLimitGuid; } }
        internal Guid MethodGetMaxRecordCountGuid { get { return _methodGetMaxRecordCountGuid; } }
        internal Guid MethodGetStorageSizeGuid { get { return _methodGetStorageSizeGuid; } }
        internal Guid MethodGetRecordSizeGuid { get { return _methodGetRecordSizeGuid; } }
    

    }
    #endregion
}
