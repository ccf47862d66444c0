/*
 * Builds and parses the binary download code of a safety application object, keeps its pin data in
 * step with the pin code, and derives application parameters from SDD files attached to the parent
 * device. Setting Code or PinCode re-parses the bytes into meta info and checker parameters, or
 * into the pin fields. GenerateDownloadCode writes sections in a fixed order: meta info, meta
 * string table, content string table, checker parameters, content CRC, overall length.
 * BuildObjectDataFromDownloadCode reads them back in that same order. CommitObjectChange and
 * CommitPinChange regenerate or re-parse the code and restore the previous byte arrays if that
 * fails. Other generators build byte arrays for the object list, library list, logical device list
 * and iparam data by walking this object's sub-objects through the object manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;
using System.Linq;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.PinUtil;
using PELTELOR.ElreVia.SafetyEditor.TargetSettings;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.LogicalIO;
using PELTELOR.ElreVia.Safety.Test;
using PELTELOR.ElreVia.TaskConfig;


namespace PELTELOR.ElreVia.Safety.Application
{
  /// <summary>
  /// Safety application object contains all application information.
  /// </summary>
  public partial class SafetyApplicationObject: AbstractSafetyCodeObject, ISafetyApplicationObject4, ISafetyApplicationObject3,
                                        ISafetyApplicationObject2, ISafetyApplicationObject
  {
    /// <summary>
    /// create app params from the new sdd file and fetches necessary params from device object
    /// </summary>
    /// <returns>true if the safetyappparam objects has been created</returns>
    public bool CreateApplicationParametersInitially()
    {
      // Any exception thrown in this block clears every cached app-parameter field through
      // ResetApplicationParameters and makes the method return true, so a failure is reported as a
      // change.
      try
      {
        // Without a parent device, control skips the whole block and the method returns false at
        // the end.
        var nDeviceObject = ObjectsCommon.FindParentDeviceObject(this);
        if (nDeviceObject != null)
        {
          // These three stay null unless the SDD and its CRC file are freshly read here; the file
          // name check further down only adopts new content when both arrays are set.
          var sddFilepath = (string)null;
          var sddFileContent = (byte[])null;
          var sddFileCrcContent = (byte[])null;
          var additionalfiles = nDeviceObject.DeviceInfo.AdditionalFiles;
          // A null entry means the device registers no SDD file for application parameters, and
          // the method returns false.
          var repositoryref = additionalfiles[LogicalIO.IOConstants.stSDD_FILE_APPPAR_REF];
          if (repositoryref != null)
          {
            // The files are re-read only when either cached array is missing; otherwise the else
            // branch only recovers the file path, so the aux object below is rebuilt from the
            // cached content.
            if (_appParamSddFile == null || _appParamSddCrcFile == null)
            {
              var sddFileStream = repositoryref.OpenFileStream();
              // The buffer is sized to the full stream length, which is cast to int for the Read
              // call.
              sddFileContent = new byte[sddFileStream.Length];
              sddFileStream.Read(sddFileContent, 0, (int)sddFileStream.Length);
              // Only a FileStream gives a file path; any other stream type throws SafetyException,
              // which the outer catch turns into a reset and a true result.
              if (sddFileStream is FileStream)
              {
                sddFilepath = (sddFileStream as FileStream).Name;
                sddFileStream.Close();
                //sdd  handling
                repositoryref = additionalfiles[LogicalIO.IOConstants.stSDD_FILE_APPPAR_REF_CRC];
                if (repositoryref != null)
                {
                  sddFileStream = repositoryref.OpenFileStream();
                  // Only the first four bytes of the CRC file are read and kept.
                  sddFileCrcContent = new byte[4];
                  sddFileStream.Read(sddFileCrcContent, 0, 4);
                  sddFileStream.Close();
                }
              }
              else
              {
                sddFileStream.Close();
                throw new SafetyException(StringsSafety.ErrorReadingSddForAppParams);
              }
            }
            else
            {
              //force now a blob (code) creation
              repositoryref = additionalfiles[LogicalIO.IOConstants.stSDD_FILE_APPPAR_REF];
              // In this branch, if the stream is not a FileStream, sddFilepath stays null and the
              // name comparison below is skipped.
              var sddFileStream = repositoryref.OpenFileStream();
              if (sddFileStream is FileStream)
              {
                sddFilepath = (sddFileStream as FileStream).Name;
                sddFileStream.Close();
              }
            }
          }
          else
            return false; // we don't need give it a try anymore

          var anyDataChanged = false;
          // Example: the cached name is "a.sdd", the new path ends in "b.sdd" and both arrays were
          // read, so all three fields are replaced and a change is reported. If the name is
          // unchanged, the freshly read bytes are dropped and the cached ones are kept.
          if(sddFilepath != null)
          {
            var sddFileName = Path.GetFileName(sddFilepath);
            if (sddFileName != _stAppParamSddFileName && sddFileContent != null && sddFileCrcContent != null)
            {
              _stAppParamSddFileName = sddFileName;
              _appParamSddFile = sddFileContent;
              _appParamSddCrcFile = sddFileCrcContent;
              anyDataChanged = true;
            }
          }
          // The aux object is built from the cached fields, with the remaining parameters null,
          // and from the device's object GUID. Its four calls run in order: create objects, create
          // blob, update the config object from the blob, and write the data back into this
          // application object.
          var safetyAppParamAuxObject = new SafetyAppParamAuxObject(_stAppParamSddFileName, _appParamSddFile, _appParamSddCrcFile,
                                                                    null, null, null, null, nDeviceObject.MetaObject.ObjectGuid, this);
          safetyAppParamAuxObject.CreateObjectsInitially();
          safetyAppParamAuxObject.CreateBlobInitially();
          safetyAppParamAuxObject.UpdateConfigObjectFromBlob();
          // A true result from PutDataIntoApplicationObject also counts as a change, even when the
          // SDD file was not replaced.
          var bBlobUpdateNecessary = safetyAppParamAuxObject.PutDataIntoApplicationObject();
          if (bBlobUpdateNecessary)
          {
            anyDataChanged = true;
          }
          // Temporary files are removed only on the success path; an exception before this point
          // goes to the catch without this cleanup.
          safetyAppParamAuxObject.DeleteTempFiles();
          return anyDataChanged;
        }
      }
      catch 
      {
        ResetApplicationParameters();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Clears every cached app-parameter array and the SDD file name, so the next
    /// CreateApplicationParametersInitially call takes the re-read branch.
    /// </summary>
    void ResetApplicationParameters()
    {
      _appParamSddFile = null;
      _appParamSddCrcFile = null;
      _appParamConfigCode = null;
      _appParamMappingCode = null;
      _appParamValFile = null;
      _appParamValCrcFile = null;
      _stAppParamSddFileName = null;
    }
      
    /// <inheritdoc/>
    public void SetDefaultExecutionVersion()
    {
      // Takes the first version the device reports. An empty list leaves TgtExecVersion unchanged.
      var versionList = ReadExecutionVersionListFromDevice();
      if (versionList.Count > 0)
      {
        _chkparms.TgtExecVersion = versionList[0];
      }
    }

    /// <inheritdoc/>
    public List<uint> ReadExecutionVersionListFromDevice()
    {
      // The list stays empty when there is no parent device, no identification or no target
      // settings for that identification.
      var versionList = new List<uint>();
      var execVersion = (uint)0;
      var nDeviceObject = ObjectsCommon.FindParentDeviceObject(this);
      if (nDeviceObject != null)
      {
        // Uses the identification without simulation when the device implements IDeviceObject5,
        // and the plain identification otherwise.
        var deviceIdent =
          nDeviceObject is IDeviceObject5 ? ((IDeviceObject5)nDeviceObject).DeviceIdentificationNoSimulation : nDeviceObject.DeviceIdentification;
        if (deviceIdent != null)
        {
          var nTargetSetting = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdent);
          if (nTargetSetting != null)
          {
            var SafetyExecVersion = (IRegisteredTargetSetting)null;
            var execVersionIter = (uint)0;

            // Probes indexed settings 0, 1, 2 and so on. The loop stops at the first index whose
            // setting is not registered or whose value is 0, and zero values are never added.
            // Example: values 5, 3, 0 give [5, 3] and the loop ends at index 2.
            do
            {
              SafetyExecVersion = SafetyEditorTargetSettings.SettingSafetyExecVersionX(execVersionIter);
              if (SafetyExecVersion != null)
              {
                execVersion = (uint)SafetyExecVersion.GetIntValue(nTargetSetting);
                if (execVersion != 0)
                {
                  versionList.Add(execVersion);
                }
                execVersionIter += 1;
              }
              else
              {
                execVersion = 0;
              }
            } while (execVersion != 0);

          }
        }
      }
      return versionList;
    }

    /// <summary>
    /// Pin code.
    /// </summary>
    [DefaultSerialization("SafetyApplicationPinCode")]
    [StorageVersion("3.4.4.70")]
    [DefaultDuplication(DuplicationMethod.Deep)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    public byte[] PinCode
    {
      // The setter re-parses the pin fields immediately. If parsing fails, BuildPinDataFromCode
      // reports the error and sets _pinCode back to null, so the assigned value does not remain.
      get { return _pinCode; }
      set 
      { 
        _pinCode = value;
        BuildPinDataFromCode();
      }
    }

    /// <summary>
    /// Download code.
    /// </summary>
    [DefaultSerialization("SafetyApplicationDLCode")]
    [StorageVersion("3.4.4.70")]
    [DefaultDuplication(DuplicationMethod.Deep)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    public override byte[] Code
    {
      // The setter re-parses meta info and checker parameters at once. A malformed buffer surfaces
      // from the setter as a SafetyException.
      get { return _code; }
      set
      {
        _code = value;
        BuildObjectDataFromDownloadCode(); 
      }
    }
    


    /// <summary>
    /// Generates a new download code from the meta information.
    /// </summary>
    public override void GenerateCode()
    {
      // Only rewrites _code, OverallCRC and ContentCRC. The parsed object data is refreshed only
      // when a caller runs BuildObjectFromCode afterwards, as CommitObjectChange does.
      GenerateDownloadCode();      
    }

    void GenerateDownloadCode()
    {
      // One writer collects every section in the order shown; ContentCRC and the overall length
      // are computed over what has been written up to the point they are written.
      SafetyCodeWriter writer = new SafetyCodeWriter();

      // write meta string table
      SafetyStringTableWriter metaStringTable = new SafetyStringTableWriter(writer, CodeFormatSectionTags.MetaStringTable);
      SafetyCodeWriterHelper.AddMetaStringsToTable(ObjectMetaInfo, metaStringTable);
      
      // append meta information
      SafetyMetaInfoWriter metaInfo = new SafetyMetaInfoWriter(writer, ObjectMetaInfo, metaStringTable);
      metaInfo.WriteSection();

      metaStringTable.WriteSection();   // must happen after SafetyMetaInfoWriter is written  


      //
      // the first start of SF object overhead 
      // until now, the content of SF object could be not relative linked
      // by marking here the SF object head will not be included from section begining
      //
      writer.MarkStartOfObjectContent();

      // write content strings into string table
      SafetyStringTableWriter contentStringTable = new SafetyStringTableWriter(writer, CodeFormatSectionTags.ContentStringTable);
      // The content string table is written empty here; no strings are added to it before
      // WriteSection.
      contentStringTable.WriteSection();

      // write binary code information
      SafetyCheckerParamsWriter safetyCheckerParamsWriter = new SafetyCheckerParamsWriter(writer, _chkparms);

      // support for data manipulation during project test => check plausibility handling for empty project object (instead download)
      var ManStatus = false;
      // A single manipulation is applied per request, chosen by flag. CorruptCode alters the
      // content CRC write. SwitchEntries writes the CRC and length before the checker params
      // section. SkipEntry omits the checker params section entirely. Each variant then marks the
      // manipulation as done.
      if (TestHelper.ShouldPerformOneTimeManipulation(_code != null))
      { 
        bool bManipulate = false;
        bool bFlag = (bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bManipulate, "GenerateCode_CorruptCode_APP");
        if (bFlag)
        {
          safetyCheckerParamsWriter.WriteSection();

          // The manipulation switch is on only around the content CRC write and is turned off
          // before the overall length is written.
          TestHelper.DataManipulationManager.DoManipulationNow = true;
          ContentCRC = writer.WriteContentCRC();
          TestHelper.DataManipulationManager.DoManipulationNow = false;
          writer.WriteOverallLength();

          TestHelper.DataManipulationManager.OneTimeManipulationDone();
          ManStatus = true;
        }
        else
        {
          bFlag = (bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bManipulate, "GenerateCode_SwitchEntries_APP");
          if (bFlag)
          {
            ContentCRC = writer.WriteContentCRC();
            writer.WriteOverallLength();

            safetyCheckerParamsWriter.WriteSection();

            TestHelper.DataManipulationManager.OneTimeManipulationDone();
            ManStatus = true;
          }
          else
          {
            bFlag = (bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bManipulate, "GenerateCode_SkipEntry_APP");
            if (bFlag)
            {
              ContentCRC = writer.WriteContentCRC();
              writer.WriteOverallLength();

              TestHelper.DataManipulationManager.OneTimeManipulationDone();
              ManStatus = true;
            }
          }
        }
      } // ShouldPerformOneTimeManipulation

      // This is the regular order: checker params, then content CRC, then overall length.
      // BuildObjectDataFromDownloadCode reads the sections back in the same order.
      if (!ManStatus)
      {
        // write without any manipulation (end information)
        safetyCheckerParamsWriter.WriteSection();
        ContentCRC = writer.WriteContentCRC();
        writer.WriteOverallLength();
      }

      // Stores the bytes directly into _code and not through the Code setter, so no parsing
      // happens here. The returned value becomes OverallCRC.
      OverallCRC = writer.GetCodeAndReset(out _code);
    }

    byte[] GenerateObjectListCode()
    {
      // Sort the entries
      _currentEntries.Sort(new ObjectEntryComparer()); 

      // Write object list
      SafetyCodeWriter writer = new SafetyCodeWriter();

      // Write content string table
      SafetyStringTableWriter contentStringTable = new SafetyStringTableWriter(writer, CodeFormatSectionTags.ContentStringTable);
      // Adds four strings per entry to the content table before it is written; the table is then
      // handed to the list writer.
      for (int i = 0; i < _currentEntries.Count; i++)
      {
        contentStringTable.AddString(_currentEntries[i].Name);
        contentStringTable.AddString(_currentEntries[i].Type);
        contentStringTable.AddString(_currentEntries[i].Version);
        contentStringTable.AddString(_currentEntries[i].Domain);
      }
      
      contentStringTable.WriteSection(); 

      // Write object list
      SafetyAppObjectListWriter objectListWriter = new SafetyAppObjectListWriter(writer, contentStringTable, _currentEntries);
      objectListWriter.WriteSection();
      
      // The bytes are kept in _objListCode and also returned.
      writer.GetCodeAndReset(out _objListCode);
      return _objListCode;
    }

    /// <summary>
    /// Generates the library list code.
    /// </summary>
    public void GenerateLibListCode()
    {
      SafetyCodeWriter writer = new SafetyCodeWriter();

      // Write content string table
      SafetyStringTableWriter contentStringTable = new SafetyStringTableWriter(writer, CodeFormatSectionTags.ContentStringTable);
      // Only library names go into the string table; no further section follows it in
      // _libListCode.
      ILibManItem[] libItems = GetLibraryItems();
      foreach (ILibManItem item in libItems)
      {
        contentStringTable.AddString(item.Name);
      }
      contentStringTable.WriteSection();      

      writer.GetCodeAndReset(out _libListCode);
    }

    /// <summary>
    /// Generates the log dev list code.
    /// </summary>
    public void GenerateLogDevListCode()
    {
      SafetyCodeWriter writer = new SafetyCodeWriter();
      // Keyed by device object name; see GetLogDevIdents for how the map is filled.
      Dictionary<string, IDeviceIdentification> logDevs = GetLogDevIdents();

      // Write content string table
      SafetyStringTableWriter contentStringTable = new SafetyStringTableWriter(writer, CodeFormatSectionTags.ContentStringTable);
      foreach (KeyValuePair<string, IDeviceIdentification> devIdent in logDevs)
      {
        contentStringTable.AddString(devIdent.Key);
        // The type is stored as its string form so that it can go into the string table with the
        // other fields.
        contentStringTable.AddString(devIdent.Value.Type.ToString());
        contentStringTable.AddString(devIdent.Value.Id);
        contentStringTable.AddString(devIdent.Value.Version);
      }      
      contentStringTable.WriteSection();


      // Write logdev object section
      SafetyLogDevListWriter logDevListWriter = new SafetyLogDevListWriter(writer, contentStringTable, logDevs);
      logDevListWriter.WriteSection();

      writer.GetCodeAndReset(out _logDevListCode);
    }

    /// <summary>
    /// Generates the iparam aux file code.
    /// </summary>
    public void GenerateIParamAuxFileCode()
    {      
      // Concatenates the raw iparam bytes of every device found under a logical-object child, in
      // SubObjectGuids order, with no separators. Devices without the custom item are skipped, so
      // the result can be an empty array.
      MemoryStream iparamAuxFileStream = new MemoryStream();
      
      Debug.Assert(MetaObject != null);
      foreach (Guid libGuid in MetaObject.SubObjectGuids)
      {
        IMetaObjectStub libStub = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, libGuid);
        if (typeof(ILogicalObject).IsAssignableFrom(libStub.ObjectType))
        {
          foreach (Guid devGuid in libStub.SubObjectGuids)
          {
            IMetaObjectStub devStub = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, devGuid);                        
            if (typeof(IDeviceObject).IsAssignableFrom(devStub.ObjectType))
            {
              IDeviceObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, devGuid).Object as IDeviceObject;
              if (devObj != null)
              {
                object iparamCode = IOHelpers.GetCustomItemFromDeviceObject(devObj,
                                                                            typeof(byte[]),
                                                                            IOHelpers.TAGNAME_IPARAMCODE,
                                                                            IOHelpers.FORMATTER_TAGNAME_BINARY);

                if (iparamCode != null)
                {
                  iparamAuxFileStream.Write((byte[])iparamCode, 0, ((byte[])iparamCode).Length);
                }
              }
            }
          }
        }
      }
      _iparamAuxListCode = iparamAuxFileStream.ToArray();
    }
    
    /// <summary>
    /// Generates the meta data code.
    /// </summary>
    /// <param name="execkey">The execkey.</param>
    void GenerateMetaDataCode(Byte[] execkey)
    {
      // Keeps the caller's array reference as it is, with no copy and no encoding.
      _metaDataCode = execkey;
    }
    
    /// <summary>
    /// Gets the library items.
    /// </summary>
    ILibManItem[] GetLibraryItems()
    {
      Debug.Assert(MetaObject != null);

      // Returns the libraries of the first sub-object that is a library manager, and an empty
      // array if there is none.
      foreach (Guid libGuid in MetaObject.SubObjectGuids)
      {
        IMetaObjectStub libStub = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, libGuid);
        if (typeof(ILibManObject).IsAssignableFrom(libStub.ObjectType))
        {
          IMetaObject libMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, libGuid);
          ILibManObject libObj = libMetaObject.Object as ILibManObject;
          return libObj.GetAllLibraries(false);
        }
      }

      return new ILibManItem[0];
    }

    Dictionary<string, IDeviceIdentification> GetLogDevIdents()
    {
      // Covers only devices directly under logical-object children. Device names are the keys, so
      // a repeated name makes Add throw ArgumentException, which propagates to the caller.
      Dictionary<string, IDeviceIdentification> identList = new Dictionary<string, IDeviceIdentification>();
      Debug.Assert(MetaObject != null);
      foreach (Guid libGuid in MetaObject.SubObjectGuids)
      {
        IMetaObjectStub libStub = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, libGuid);
        if (typeof(ILogicalObject).IsAssignableFrom(libStub.ObjectType))
        {
          foreach (Guid devGuid in libStub.SubObjectGuids)
          {
            IMetaObjectStub devStub = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, devGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(devStub.ObjectType))
            {
              IDeviceObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, devGuid).Object as IDeviceObject;
              if (devObj != null)
              {
                identList.Add(devObj.MetaObject.Name, devObj.DeviceIdentification);
              }
            }
          }
        }
      }
      return identList;
    }

    #region AbstractSafetyCodeObject members

    /// <summary>
    /// Reads the object meta information from the code buffer.
    /// </summary>
    public override void BuildObjectFromCode()
    {
      // The download code is parsed first, then the pin code; each reads its own buffer.
      BuildObjectDataFromDownloadCode();
      BuildPinDataFromCode();
    }

    /// <summary>
    /// Read the object information from the download code buffer 
    /// </summary>
    public void BuildObjectDataFromDownloadCode()
    {      
      try
      {        
        // The reader starts at the beginning of _code.
        SafetyCodeReader reader = new SafetyCodeReader(_code);

        // support for data manipulation during project test => check plausibility handling (instead import)
        if (TestHelper.DataManipulationManager != null)
        {
          bool bManipulate = false;
          // When this manipulation is requested, the reader is swapped for one over a corrupted
          // copy of the buffer, and _code itself stays untouched.
          bool bFlag = (bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bManipulate, "BuildObjectFromCode_CorruptCode_APP");
          if (bFlag)
          {
            byte[] corruptedByteArray = TestHelper.GetCorruptedByteArray(_code);            
            reader = new SafetyCodeReader(corruptedByteArray);
          }
        }

        // Read meta information               
        SafetyMetaInfoReader metaInfoReader = new SafetyMetaInfoReader(reader);
        // The meta info section is read before the meta string table, matching the write order,
        // but it can only be turned into an object once the table has been read.
        metaInfoReader.ReadSection();

        // Read meta string table
        SafetyStringTableReader metaStringTable = new SafetyStringTableReader(reader, CodeFormatSectionTags.MetaStringTable);
        metaStringTable.ReadSection();

        // build meta information
        _objectMetaInfo = metaInfoReader.GetMetaInfoObject(metaStringTable);

        //
        // build object content information
        //

        // read objectcontent string table
        SafetyStringTableReader contentStringTable = null;

        // binary checker params
        SafetyCheckerParamsReader safetyCheckerParamsReader = null;

        // support for data manipulation during project test => check plausibility handling (different read sequence for content and string table) 
        bool flag4SwitchEntries = false;
        // SwitchEntries reads checker params before the content string table. SkipEntry reads the
        // table and creates a params reader without calling ReadSection. Either one suppresses the
        // default sequence.
        if (TestHelper.DataManipulationManager != null)
        {
          bool bManipulate = false;
          bool bFlag = (bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bManipulate, "BuildObjectFromCode_SwitchEntries_APP");
          if (bFlag)
          {
            safetyCheckerParamsReader = new SafetyCheckerParamsReader(reader);
            safetyCheckerParamsReader.ReadSection();

            contentStringTable = new SafetyStringTableReader(reader, CodeFormatSectionTags.ContentStringTable);
            contentStringTable.ReadSection();

            flag4SwitchEntries = true;
          }
          else
          {
            bFlag = (bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bManipulate, "BuildObjectFromCode_SkipEntry_APP");
            if (bFlag)
            {
              contentStringTable = new SafetyStringTableReader(reader, CodeFormatSectionTags.ContentStringTable);
              contentStringTable.ReadSection();

              safetyCheckerParamsReader = new SafetyCheckerParamsReader(reader);

              flag4SwitchEntries = true;
            }
          }
        }

        // read with regular sequence (default behaviour)
        if (!flag4SwitchEntries)
        {
          contentStringTable = new SafetyStringTableReader(reader, CodeFormatSectionTags.ContentStringTable);
          contentStringTable.ReadSection();

          safetyCheckerParamsReader = new SafetyCheckerParamsReader(reader);
          safetyCheckerParamsReader.ReadSection();
        }

        // Replaces the current checker parameters, including TgtExecVersion, with the values
        // stored in the code.
        _chkparms = safetyCheckerParamsReader.GetCheckerParams();

        // The overall CRC is read last and stored on the freshly built meta info.
        _objectMetaInfo.OverallCRC = (uint)reader.ReadOverallCrc();
      }
      catch (ApplicationException)
      {        
        // Only ApplicationException is converted, with the object name in the message; other
        // exception types propagate unchanged.
        throw new SafetyException(String.Format(StringsSafety.ErrorDeserialization0, ObjectName));
      }
    }

    /// <summary>
    /// Reads the pin information from the pin code buffer.    
    /// </summary>
    public void BuildPinDataFromCode()
    {
      try
      {
        // Extracts name, revision, date, pin CRC and download CRC; the download CRC is also kept
        // as the pin's download CRC.
        EditorPinUtil.GetPinInfoContent(_pinCode, out _stPinName, out _uPinRevision, out _dtPin, out _uPinCrc, out _uDownloadCrc);
        _uPinDownloadCrc = _uDownloadCrc;
      }
      catch (Exception)
      {
        // On any parse failure the error is shown and every pin field is cleared, with the date
        // set to DateTime.MaxValue. The exception is not rethrown.
        IMessageService messageService = APEnvironment.Engine.MessageService;        
        messageService.Error(StringsSafety.InternalErrorInPinningCode);

        // Clear all pin information
        _pinCode = null;
        _stPinName = String.Empty;
        _uPinRevision = 0;
        _dtPin = DateTime.MaxValue;
        _uPinCrc = 0;
        _uDownloadCrc = 0;
      }
    }
 

    /// <summary>
    /// Commits the application download code.
    /// </summary>
    /// <param name="appOld">Old application object.</param>
    public void CommitObjectChange(SafetyApplicationObject appOld)
    {
      // Copies of the current code and pin code are kept so that both can be restored if
      // regeneration fails.
      byte[] oldCode = null;
      byte[] oldPinCode = null;
      if (_code != null)
      {
        oldCode = new byte[_code.Length];
        _code.CopyTo(oldCode, 0);
      }

      if (_pinCode != null)
      {
        oldPinCode = new byte[_pinCode.Length];
        _pinCode.CopyTo(oldPinCode, 0);
      }
      try
      {
        // The old object is re-parsed only when both of its code arrays are present.
        if (appOld != null && appOld.Code != null && appOld.PinCode != null)
        {
          // _chkparm (TgtExecVersion) is manually changed in config editor, so old object must be build from code first
          appOld.BuildObjectFromCode();
        }
        // Regenerates the download code from the current meta info, then re-parses code and pin so
        // that the fields match the new bytes.
        GenerateCode();
        BuildObjectFromCode();
      }
      catch (Exception ex)
      {
        IMessageService iMsgService = APEnvironment.Engine.MessageService;
        iMsgService.Error(ex.Message + StringsSafety.AppOtherCheckManually);
        // The old state is restored only when both copies exist; otherwise the object keeps
        // whatever state the failure left, and the error is shown in either case.
        if (oldCode != null && oldPinCode != null)
        { 
          _code = oldCode;
          _pinCode = oldPinCode;
          BuildObjectFromCode(); 
        }
      }
    } 

    /// <summary>
    /// Commits the application pin code.    
    /// </summary>
    public void CommitPinChange()
    {
      // Keeps a copy of the pin code so that it can be restored if parsing throws.
      byte[] oldPinCode = null;                
      if (_pinCode != null)
      {
        oldPinCode = new byte[_pinCode.Length];
        _pinCode.CopyTo(oldPinCode, 0);        
      }
      try
      {
        BuildPinDataFromCode();
      }
      catch (Exception ex)
      {
        IMessageService iMsgService = APEnvironment.Engine.MessageService;        
        iMsgService.Error(ex.Message + StringsSafety.AppOtherCheckManually);
        if (oldPinCode != null)
        {          
          _pinCode = oldPinCode;
          BuildPinDataFromCode();
        }
      }
    }

    /// <inheritdoc/>
    public override void HandleRenamed()
    {
      base.HandleRenamed();

      // When app params exist, the aux object applies the rename and writes its data back before
      // the code is regenerated.
      if (HasAppParams)
      {
        SafetyAppParamAuxObject safetyAppParamAuxObject = InitializeAppParamsForCodeObjects();
        if (safetyAppParamAuxObject != null)
        {
          safetyAppParamAuxObject.HandleRenamed(this);
          safetyAppParamAuxObject.PutDataIntoApplicationObject();
        }
      }

      // The clone is taken after the app-param update and passed as the old object, so
      // CommitObjectChange re-parses it and then regenerates this object's code.
      SafetyApplicationObject appClone = (SafetyApplicationObject) Clone();
      CommitObjectChange(appClone);
    }

    #endregion AbstractSafetyCodeObject members


    /// <summary>
    /// The current pin entries.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    internal IObjectEntry[] CurrentEntries
    {
      // The getter returns a copied array. The setter copies the input into a new list, and a null
      // input throws from the List constructor.
      get { return _currentEntries.ToArray(); }
      set { _currentEntries = new List<IObjectEntry>(value); }
    }


    /// <summary>
    /// Clears the pin.
    /// </summary>
    public void ClearPin()
    {
      // Clears only the pin code, name and pin CRC; revision, date and download CRCs keep their
      // values.
      _pinCode = null;
      _stPinName = string.Empty;
      _uPinCrc = 0;
    }
    

    /// <summary>
    /// The pin entries from device
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    public SafetyAppObjectTableNode[] ComparedEntries
    {
      // Both accessors copy, so changing the returned array does not change the stored list.
      get { return _comparedEntries.ToArray(); }
      set { _comparedEntries = new List<SafetyAppObjectTableNode>(value); }
    }

    /// <summary>
    /// The device entries from device
    /// </summary>
    [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    public SafetyAppDeviceTableNode[] DeviceEntries
    {
      // Like ComparedEntries, the getter and setter work on copies of the stored list.
      get { return _deviceEntries.ToArray(); }
      set { _deviceEntries = new List<SafetyAppDeviceTableNode>(value); }
    }
  }
}
