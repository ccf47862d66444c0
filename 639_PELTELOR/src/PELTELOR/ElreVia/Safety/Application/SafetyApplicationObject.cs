using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Safety.LogicalIO;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.SafetyEditor.PinUtil;
using PELTELOR.ElreVia.Safety.Test;
#pragma warning disable 618 // allow to use deprecated classes in this file for compatibility

namespace PELTELOR.ElreVia.Safety.Application
{
    [TypeGuid("{4E1BF013-712B-4565-8A68-46A3FFEFE3F0}")]
    [StorageVersion("3.4.4.70")]
    public partial class SafetyApplicationObject : AbstractSafetyCodeObject, ISafetyApplicationObject4, ISafetyApplicationObject3, ISafetyApplicationObject2,
        ISafetyLogicalIOCodeManager, ISafetyAppearanceManager
    {
        #region Magic numbers
        /// <summary>
        /// Kept for DWORD-sized byte handling in other parts of this class.
        /// </summary>
        private const int SIZEOF_DWORD = 4;
        private const int LOWBYTE_MASK = 0xFF;
        #endregion

        #region Attributes Code

        /// <summary>
        /// Pin Code
        /// </summary>
        /// <remarks> this code has to build up in the right order, first object list, first string table and then pin info</remarks>
        private byte[] _pinCode;

        /// <summary>
        /// SafeLogic code
        /// </summary>
        private byte[] _code;

        /// <summary>
        /// Object list
        /// </summary>
        private byte[] _objListCode;

        /// <summary>
        /// Library list code
        /// </summary>
        private byte[] _libListCode;

        /// <summary>
        /// Logical device code
        /// </summary>
        private byte[] _logDevListCode;

        /// <summary>
        /// Logical device auxiliary list code (list of rollback objects)
        /// </summary>
        private byte[] _iparamAuxListCode;

        /// <summary>
        ///  Download crc [version 4.0]
        /// </summary>
        private uint _uDownloadCrc;

        /// <summary>
        /// Meta data are used for active code generation for safety meta objects.
        /// These Meta objects are identified by there Guid.
        /// </summary>
        private byte[] _metaDataCode;

        /// <summary>
        /// Pin Download crc
        /// </summary>
        private uint _uPinDownloadCrc;

        /// <summary>
        /// Application Parameter Mapping Code
        /// </summary>
        [DefaultSerialization("AppParamMappingCode")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private byte[] _appParamMappingCode;

        /// <summary>
        /// Application Parameter Config Code
        /// </summary>
        [DefaultSerialization("AppParamConfigCode")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private byte[] _appParamConfigCode;

        /// <summary>
        /// Content of Application Parameter Val file
        /// </summary>
        [DefaultSerialization("AppParamValFile")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private byte[] _appParamValFile;

        /// <summary>
        /// Content of Application Parameter Val CRC file
        /// </summary>
        [DefaultSerialization("AppParamValCrcFile")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private byte[] _appParamValCrcFile;

        /// <summary>
        /// Content of Application Parameter Sdd file
        /// </summary>
        [DefaultSerialization("AppParamSddFile")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private byte[] _appParamSddFile;

        /// <summary>
        /// Content of Application Parameter Sdd CRC file
        /// </summary>
        [DefaultSerialization("AppParamSddCrcFile")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private byte[] _appParamSddCrcFile;
        
        /// <summary>
        /// Name of AppParam Sdd file in communication window
        /// </summary>
        [DefaultSerialization("AppParamSddFileName")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private string _stAppParamSddFileName;

        /// <summary>
        /// Reference to the ProjectStructure for better handling of Project Variants or environments like this.
        /// </summary>
        /// <remarks>Actually all instances of SafetyApplicationObject in the current Application must have a _projStruct with the same value, but this seams not to be well defined.
        /// With still only one project in a solution each _projStruct will be the one from the primary project.
        /// To handle this correctly SafetyEditor.APEnvironment.ObjectMgr.GetProjectStructure(int activeProject) should be repaired. It actually returns (null or) the project structure for the currently active project(s).
        /// </remarks>
        [SuppressMessage("AP.Naming", "ProtectedStaticFieldName")]
        private static IProjectStructure _projStruct = null;

        #endregion

        /// <summary>
        /// The constructor runs for every instance, including clones, and each time replaces the
        /// shared static project structure with the one of the primary project.
        /// </summary>
        public SafetyApplicationObject()
        {
            //Load project structure of active project
            int activeProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // Without an object manager the project structure stays as before, which may still be
            // null.
            IObjectManager8 objMgr = APEnvironment.ObjectMgr;
            if (objMgr != null)
            {
                _projStruct = objMgr.GetProjectStructure(activeProject);
                // Removing the handler before adding it keeps exactly one subscription even though
                // every new instance runs this code.
                if (_projStruct != null)
                {
                    _projStruct.Changed -= PProjStructHandling.OnProjStructChanged;
                    _projStruct.Changed += PProjStructHandling.OnProjStructChanged;
                }
            }

            _objectMetaInfo.Type = CodeFormatObjectType.App;
            _objectMetaInfo.Level = SafetyCodeLevel.Implicit;
        }
        
        #region Handling of global events

        /// <summary>
        /// Sets up user event handles for global events like renaming of an object,
        /// loading the project or building
        /// </summary>
        static SafetyApplicationObject()
        {
            // The static constructor runs once per process, so these global handlers are
            // registered once no matter how many application objects exist.
            APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(PIoRenameHandling.OnObjectRenamed);
            APEnvironment.ObjectMgr.ObjectRenaming += new ObjectRenamingEventHandler(PIoRenameHandling.OnObjectRenaming);
            ((ILanguageModelManager30)APEnvironment.LanguageModelMgr).AfterCompile += new CompileEventHandler(PLoadBuildDownloadHandling.OnAfterCompile);

            // The online manager can be missing; download events are then simply not handled.
            IOnlineManager2 onlineMgr = APEnvironment.OnlineMgr;
            if (onlineMgr != null)
            {
                onlineMgr.AfterApplicationDownload += new AfterApplicationDownloadEventHandler(PLoadBuildDownloadHandling.OnAfterApplicationDownload);
            }

            APEnvironment.ObjectMgr.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(PLoadBuildDownloadHandling.OnProjectLoadFinished);
            ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).AfterLazyLibraryLoad += PLoadBuildDownloadHandling.OnAfterLazyLibraryLoad;
        }
        #endregion

        #region Attributes

        /// <summary>
        /// Safety checker paramaters for separat safety check
        /// </summary>
        private CheckerParams _chkparms = new CheckerParams();

        /// <summary>
        /// current object list for Pin object, basically filled with MetaObject.ChildObjects
        /// </summary>
        private List<IObjectEntry> _currentEntries = new List<IObjectEntry>();

        /// <summary>
        /// Available after loading the compared project.
        /// </summary>
        private List<SafetyAppObjectTableNode> _comparedEntries = new List<SafetyAppObjectTableNode>();

        /// <summary>
        /// Partial list of objects which have a IO configuration (entries for configuration table in PIN)
        /// </summary>
        private List<SafetyAppDeviceTableNode> _deviceEntries = new List<SafetyAppDeviceTableNode>();

        /// <summary>
        /// The monitoring manager that takes care of the monitored children.
        /// </summary>
        /// <remarks>Here we have the problem that a SafetyApplicationObject in ProjComp is created by reading a stream:
        /// SafetyApplicationObject.ObjectMgr_ObjectToReadCreated(object sender, ObjectToReadCreatedEventArgs e)
        /// calls
        /// ((ISerialize) args.ObjectToRead.Object).ReadObject(instream);
        /// The stream is a clone of the standard stream of type Object.ObjectStreamHelper.  
        /// In the figth in the tests project we found out, that this stream has no value for the property Stream.Name and therefor the 
        /// debugger does not stop at breakpoints in the projComp version of an AppObject.
        /// </remarks>
        private SafetyMonitoringManager _monitoringMgr = null;

        /// <summary>
        /// position in stream of pin object, used to correct crc download value after crc calculation
        /// </summary>
        private Dictionary<string, int> _objectNameToPositionInStream = new Dictionary<string, int>();

        /// <summary>
        /// imported pin
        /// </summary>
        private string _stPinName = String.Empty;

        /// <summary>
        /// imported revision number
        /// </summary>
        private uint _uPinRevision = 0;

        /// <summary>
        /// imported crc
        /// </summary>
        private uint _uPinCrc = 0;

        /// <summary>
        /// imported download date
        /// </summary>
        private DateTime _dtPin = new DateTime();

        /// <summary>
        /// Lines that are selected in the editor
        /// </summary>
        private int[] _nSelectedLines = new int[0];

        /// <summary>
        /// Focused line in the editor
        /// </summary>
        private int _nFocusedLine = 0;

        /// <summary>
        /// Focused column in the editor
        /// </summary>
        private int _nFocusedColumn = 0;

        /// <summary>
        /// Saves the current DeviceObject when renaming an input or output to post-check the correct enablement of an alias-name (FO 571408)
        /// Null value if nothing is renamed.
        /// </summary>
        private IMetaObject _moDevObjectRenaming = null;

        #endregion

        #region ISafetyApplicationObject2 Members

        /// <summary>
        /// Monitoring manager object holding the state of monitored projects in this safe object
        /// </summary>
        public SafetyMonitoringManager MonitoringManager
        {
            // Null until another part of the class creates the manager.
            get { return _monitoringMgr; }
        }

        /// <summary>
        /// Verifies that objects to be managed by Source Control generate the exact same file on a load/save cycle.
        /// If therefore checks whether GetCode(), GetPIN(), Clone(),ReadObject() and WriteObject generate the same state in the object.
        /// Returns true if the state is consistent (independent of consistency of the data stored in the object).
        /// 
        /// Note: This method may manipulate the object data (see notes for SafetyMonitoringManager.CheckPresentationBaseConsistency).
        /// </summary>
        /// <returns>
        /// true if state is consistent after the known workarounds have been applied
        /// </returns>
        public override Boolean CheckPresentationBaseConsistency()
        {
            #region Special code for testing
            if (TestHelper.DataManipulationManager != null)
            {
                object data = null;
                data = TestHelper.DataManipulationManager.ManipulateIncomingObject(null, "Override check of presentation base consistency for SafetyApplicationObject");
                // The override only applies when the test manager returns a string naming an
                // assembly in the allowed list; any other value falls through and the real check
                // runs.
                if ((data != null) && (data.GetType() == typeof(System.String)) &&
                    TestHelper.KosherCallingAssemblies.Contains(((string)data).ToLowerInvariant()))
                    {
                    System.Windows.Forms.MessageBox.Show("Warning! A check of the presentation base consistency will not be performed so that the "
                   + "data displayed might be corrupted.\n\nIt is highly recommended to restart ElreVia in order to deactivate this test code!"
                    , "Warning: Test code active!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Skips the whole check and reports consistency, so the warning box is the
                    // only sign that no compare happened.
                    return (true);
                }
                else
                {
                    TestHelper.DoNothingButRespectCodingRules();
                }
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            #endregion Special code for testing

            try
            {
                // if metaObject == null, this will be problem. We have to return in this case, because calling ObjectMgr.ExistsObject() does not work then. Throw exception but return false.
                if (_metaObject == null)
                {
                    // Thrown on purpose so the catch below turns it into a false result;
                    // ExistsObject cannot be called without a meta object.
                    throw new SafetyException(StringsSafety.InternalErrorOccured);
                }
                if (APEnvironment.ObjectMgr.ExistsObject(this._metaObject.ProjectHandle, this._metaObject.ObjectGuid))
                {
                    SafetyApplicationObject cloneSafetyApp = (SafetyApplicationObject)Clone();
                    cloneSafetyApp.GenerateCode();

                    // The display list needs the object entries; an empty list is rebuilt first so
                    // the compare is not run against nothing.
                    if (_currentEntries.Count == 0)
                    {
                        UpdateObjectList();
                    }

                    List<IObjectCompareEntry> currentEntriesForDisplay =  EditorPinUtil.GetPinListDisplay(_pinCode, _currentEntries);
                    List<IObjectEntry> currObjectList = ExtractObjectListFromComparedList(currentEntriesForDisplay);
                    // Both lists are sorted with the same comparer so that the CRC does not depend
                    // on the order in which entries were collected.
                    currObjectList.Sort(new ObjectEntryComparer());

                    UInt32 basePinCrc = 0;
                    if (_pinCode != null)
                    {
                        // The base CRC is built from the current object's list but the clone's PIN
                        // name, revision, download CRC and date, so both sides share one set of
                        // PIN header values with the reloaded object; the generated code is
                        // discarded here.
                        basePinCrc = CalculateOverallCrcForPin(cloneSafetyApp._stPinName, currObjectList, cloneSafetyApp._uPinRevision, cloneSafetyApp._uPinDownloadCrc, cloneSafetyApp._dtPin, out _);
                    }

                    SafetyApplicationObject loadedSafetyApp = (SafetyApplicationObject)((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(
                        this._metaObject.ProjectHandle, this._metaObject.ObjectGuid).Object.Clone();

                    loadedSafetyApp.BuildObjectFromCode();      //generates stuff like _currentEntries from _pinCode
                    loadedSafetyApp.GenerateCode();             //loadedSafety._pinCode was generated when loading the code with the tools on the project level. _uPinDownloadCrc has to be inserted by the app object
                    if (loadedSafetyApp._pinCode != null)
                    {
                        List<IObjectCompareEntry> loadedEntriesForDisplay = EditorPinUtil.GetPinListDisplay(loadedSafetyApp._pinCode, loadedSafetyApp._currentEntries);
                        List<IObjectEntry> loadedObjectList = ExtractObjectListFromComparedList(loadedEntriesForDisplay);
                        loadedObjectList.Sort(new ObjectEntryComparer());

                        // Rebuilds the reloaded PIN code with its own download CRC inserted;
                        // without this step the stored PIN code would still hold the value written
                        // at project level and its CRC could never match the base.
                        CalculateOverallCrcForPin(loadedSafetyApp._stPinName, loadedObjectList, loadedSafetyApp._uPinRevision, loadedSafetyApp._uPinDownloadCrc, loadedSafetyApp._dtPin, out byte[] loadedNewCrcCode);
                        loadedSafetyApp._pinCode = loadedNewCrcCode;  //insert the real download CRC into _pinCode
                    }

                    // Must run after the PIN code is replaced so that _currentEntries matches the
                    // new code, in the same way as in the object being checked.
                    loadedSafetyApp.BuildObjectFromCode(); //update _currentEntries from new _pinCode as in the the old object
                    UInt32 loadedPinCrc = 0;
                    if (loadedSafetyApp._pinCode != null)
                    {
                        // The out value is the CRC stored inside the PIN code; it stays zero when
                        // there is no PIN code, which matches a base CRC that also stays zero when
                        // this object has no PIN code.
                        CheckByteArrayAgainstIncludedCRC(loadedSafetyApp._pinCode, out loadedPinCrc);
                    }

                    // Both the overall code CRC and the PIN CRC must agree; a mismatch in either
                    // means a save and reload would not reproduce the same file.
                    return (cloneSafetyApp.OverallCRC == loadedSafetyApp.OverallCRC && loadedPinCrc == basePinCrc);
                }
                else
                {
                    // An object that is not stored in the project yet has no saved state to
                    // compare against, so it counts as consistent.
                    return (true); // if the object does not exist, there is nothing to compare
                }
            }
            catch (Exception)
            {
                // Any failure, including a missing meta object, is reported as an inconsistent
                // state instead of being passed to the caller.
                return (false);
            }
        }

        /// <summary>
        /// Calculates the CRC of the objects list and copies cone to the IObjectEntry list and in pin code as well as the download CRC in the pin code.
        /// </summary>
        /// <param name="objectList">List of objects in safety application</param>
        /// <param name="code">Resulting pin code</param>
        private static UInt32 CalculateOverallCrcForPin(string stPinName, List<IObjectEntry> objectList, UInt32 uPinRevision, UInt32 uDownloadCrc, DateTime dt, out byte[] code)
        {
            SafetyCodeWriter writer = new SafetyCodeWriter();
            SafetyStringTableWriter st = new SafetyStringTableWriter(writer, CodeFormatSectionTags.ContentStringTable);

            //fill string blocks
            for (int i = 0; i < objectList.Count; i++)
            {
                st.AddString(objectList[i].Name);
                st.AddString(objectList[i].Type);
                st.AddString(objectList[i].Version);
                st.AddString(objectList[i].Domain);
            }
            st.AddString(stPinName);
            st.WriteSection();

            //object list stuff
            SafetyAppObjectListWriter oListWriter = new SafetyAppObjectListWriter(writer, st, objectList);
            oListWriter.WriteSection();

            //CRC of stPinName, IO config , and object revisions
            UInt32 crcObjectRevs = writer.GetCodeAndReset(out code);

            // Create the code again, this time including the pin info
            writer = new SafetyCodeWriter();
            st = new SafetyStringTableWriter(writer, CodeFormatSectionTags.ContentStringTable);

            //fill string blocks
            for (int i = 0; i < objectList.Count; i++)
            {
                st.AddString(objectList[i].Name);
                st.AddString(objectList[i].Type);
                st.AddString(objectList[i].Version);
                st.AddString(objectList[i].Domain);
            }
            st.AddString(stPinName);
            // The PIN name is added last to the table so that GetStringRef below can resolve it
            // when the PIN info is written.
            st.WriteSection();

            //object list stuff
            oListWriter = new SafetyAppObjectListWriter(writer, st, objectList);
            oListWriter.WriteSection();

            // Pin info
            SafetyPinInfoWriter pinInfoWriter = new SafetyPinInfoWriter(writer, crcObjectRevs, st.GetStringRef(stPinName), uPinRevision, uDownloadCrc, dt);
            pinInfoWriter.WriteSection();

            // The returned CRC covers the full code including PIN info, and code holds that full
            // second pass.
            uint downloadCrc = writer.GetCodeAndReset(out code);

            return downloadCrc;
        }

        /// <summary>
        /// Extracts object list entries for combined list of objects with compare information.
        /// Only the base is considered.
        /// </summary>
        /// <param name="comparedList">The combined list of comparable objects</param>
        /// <returns>The list of objects in the first list</returns>
        private static List<IObjectEntry> ExtractObjectListFromComparedList(List<IObjectCompareEntry> comparedList)
        {
            List<IObjectEntry> objectList = new List<IObjectEntry>();
            foreach (IObjectCompareEntry entry in comparedList)
            {
                // Entries flagged as added exist only on the compared side and are left out, so
                // only the base list remains.
                if (ChangeFlags.Added != entry.Name.Changed)
                {
                    ObjectEntry selEntryForPin = new ObjectEntry((String)entry.Name.Content, (String)entry.Domain.Content, (String)entry.Type.Content,
                    entry.VersionBase, ConvertHexStringToUInt(entry.ContentCrcBase));
                    objectList.Add(selEntryForPin);
                }
            }

            return objectList;
        }

        /// <summary>
        /// Converts a hex string into an integer.
        /// </summary>
        /// <param name="stHexString">Hex string</param>
        /// <returns>Converted number</returns>
        private static uint ConvertHexStringToUInt(string stHexString)
        {
            string stConvertedString = stHexString;
            //remove _ tic mark characters in string => "77A7_C572" instead of "77A7C572" not accepted by Convert.ToInt32
            stConvertedString = stConvertedString.Replace("_", string.Empty);

            //remove 16# special prefix
            if (stConvertedString.Contains("16#"))
            {
                // Substring(3) cuts the first three characters, so the prefix is only removed
                // correctly when the string starts with 16#; the Contains test alone accepts it
                // anywhere.
                stConvertedString = stConvertedString.Substring(3);
                if (uint.TryParse(stConvertedString, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint uSelVersion))
                {
                    return uSelVersion;
                }
            }

            // last else case
            return 0;
        }

        /// <summary>
        /// Returns a clone
        /// </summary>
        /// <returns>Clone of object</returns>
        public override object Clone()
        {
            // Byte arrays and the checker parameters are shared with the clone, not copied;
            // writing into one array is seen by both objects, while assigning a new array to a
            // field is not.
            SafetyApplicationObject safetyApp = new SafetyApplicationObject
            {
                _chkparms = _chkparms,
                _stPinName = _stPinName,
                _uPinRevision = _uPinRevision,
                _uPinCrc = _uPinCrc,
                _uDownloadCrc = _uDownloadCrc,
                _uPinDownloadCrc = _uPinDownloadCrc,
                _dtPin = _dtPin,
                _objectMetaInfo = _objectMetaInfo.Clone(),    //_nVersion;
                _appParamMappingCode = _appParamMappingCode,
                _appParamConfigCode = _appParamConfigCode,
                _appParamValFile = _appParamValFile,
                _appParamValCrcFile = _appParamValCrcFile,
                _appParamSddFile = _appParamSddFile,
                _appParamSddCrcFile = _appParamSddCrcFile,
                _stAppParamSddFileName = _stAppParamSddFileName,
                _pinCode = _pinCode,
                _code = _code,
                _objListCode = _objListCode
            };
            // The list itself is new, but the entries are the same instances as in this object.
            for (int i = 0; i < _currentEntries.Count; i++)
            {
                safetyApp._currentEntries.Add(_currentEntries[i]);
            }
            for (int i = 0; i < _deviceEntries.Count; i++)
            {
                SafetyAppDeviceTableNode currentDeviceInfo = _deviceEntries[i];
                // Each device node is added as it is read; the Model assignment copies the value
                // onto itself.
                SafetyAppDeviceTableNode newDeviceInfo = currentDeviceInfo;
                newDeviceInfo.Model = currentDeviceInfo.Model;

                safetyApp._deviceEntries.Add(newDeviceInfo);
            }
            // The dictionary is shared, so stream positions recorded by one object are visible in
            // the other.
            safetyApp._objectNameToPositionInStream = _objectNameToPositionInStream;
            // Set after the initializer because the clone must point to the same meta object for
            // the name and existence checks.
            safetyApp.MetaObject = this.MetaObject;

            return safetyApp;
        }

        #endregion

        #region ISafetyApplicationObject Members

        /// <summary>
        /// Checks whether name is available
        /// </summary>
        /// <param name="stName">New name</param>
        /// <returns>true if name is available</returns>
        public override bool CheckName(String stName)
        {
            // check if application name is unique
            if (!IsAppNameUniqueInProject(stName, _metaObject == null ? Guid.Empty : _metaObject.ObjectGuid))
            {
                return false;
            }

            // do all other checking
            return base.CheckName(stName);
        }

        /// <summary>
        /// Checks essential application name: Application names must be unique in one project.
        /// </summary>
        /// <param name="stAppName">the new application name</param>
        /// <param name="appObjectGuid">The unique ID of the application object</param>
        /// <returns>true if no other safety application in the project has this name</returns>
        public static bool IsAppNameUniqueInProject(string stAppName, Guid appObjectGuid)
        {
            //the object name must be unique in the application, also for the SafetyApplicationObejct
            if ((APEnvironment.Engine.Projects.PrimaryProject == null))
            {
                // Without a primary project no name is accepted.
                return false;
            }
            int currentProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // Only the primary project is searched, so names in other open projects are not
            // compared.
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(currentProjectHandle);
            foreach (Guid id in guids)
            {
                IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(currentProjectHandle, id);
                //Check if mo is a SafetyApplicationObject (two check occurances)
                if (typeof(SafetyApplicationObject).IsAssignableFrom(mo.ObjectType))
                {
                    // The object being renamed is skipped, so keeping its own name, or changing
                    // only its case, is allowed.
                    if (appObjectGuid != mo.ObjectGuid)
                    {
                        // Names differing only in letter case count as equal, for example "App1"
                        // and "APP1".
                        if (String.Equals(stAppName, mo.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            return false;
                        }
                    }
                }
            }

            //stName is correct
            return true;

        }

        /// <summary>
        /// Gets or sets the object's corresponding meta object.
        /// </summary>
        /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IObject"/>
        public override IMetaObject MetaObject
        {
            get
            {
                return base.MetaObject;
            }
            set
            {
                base.MetaObject = value;
            }
        }

        /// <summary>
        /// Object's comment
        /// </summary>
        public string Comment
        {
            get { return (_objectMetaInfo.ObjectComment); }
        }

        /// <summary>
        /// configuration parameters for pitest-tool
        /// </summary>
        public ICheckerParams CheckerParams
        {
            get
            {
                // The getter returns a copy, so changes to the returned parameters do not reach
                // this object until they are assigned back.
                return new CheckerParams((ICheckerParams)_chkparms);
            }
            set
            {
                // The setter also stores a copy, so the caller cannot change the stored parameters
                // later through its own instance.
                _chkparms = new CheckerParams(value);
            }
        }

        /// <summary>
        /// PIN import/export/graphical compare name
        /// </summary>
        public string PinName
        {
            get
            {
                return _stPinName;
            }
        }

        /// <summary>
        /// PIN export/compare revision no
        /// </summary>
        public uint GetPinRevision()
        {
            return _uPinRevision;
        }

        /// <summary>
        /// CRC of PIN with Objects (PinObjectList)
        /// </summary>
        public uint PinCrc
        {
            get
            {
                return _uPinCrc;
            }
        }

        /// <summary>
        /// Device object which is renamed at the moment
        /// </summary>
        public IMetaObject DevObjectRenaming
        {
            // Holds the device during a rename so the alias names can be checked afterwards; null
            // when no rename is in progress.
            get { return _moDevObjectRenaming; }
            set { _moDevObjectRenaming = value; }
        }

        #endregion

        #region ISafetyApplicationObject3 Members

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public int[] SelectedLines
        {
            // The array is stored and returned as the same reference, with no copy made.
            get { return _nSelectedLines; }
            set { _nSelectedLines = value; }
        }

        public int FocusedLine
        {
            get { return _nFocusedLine; }
            set { _nFocusedLine = value; }
        }

        public int FocusedColumn
        {
            get { return _nFocusedColumn; }
            set { _nFocusedColumn = value; }
        }
        #endregion

        #region ISafetyLogicalIOCodeManager Members

        /// <summary>
        /// Handles a renaming of an IO object
        /// </summary>
        /// <param name="devObjToUpdate">Device Object of the renamed object</param>
        public void ProcessIOObjectRenamed(IDeviceObject devObjToUpdate)
        {
            // aux object with type safAuxFParamCode, is required to determine if parameter file code must be regenerated
            object auxItem = IOHelpers.GetCustomItemFromDeviceObject(devObjToUpdate, typeof(byte[]),
                IOHelpers.TAGNAME_FPARAMCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);

            // Code of aux object exists
            if (auxItem != null)
            {
                // get parameter config file code.
                byte[] paramCode = (byte[])auxItem;

                // aux object with type safAuxFParFileSDD, is required to determine if parameter file code must be regenerated
                auxItem = IOHelpers.GetCustomItemFromDeviceObject(devObjToUpdate, typeof(byte[]),
                    IOHelpers.TAGNAME_FPAR_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);

                // auxItem: sdd file code
                if (auxItem != null)
                {
                    // get sdd file code
                    byte[] paramSddCode = (byte[])auxItem;

                    // generate function parameter file code from current project settings (Mapping.sdd and FParFile.sdd) and update aux object property

                    SafetyProtParamAuxObject protParamAuxObject = new SafetyProtParamAuxObject(devObjToUpdate, paramSddCode)
                    {
                        Code = paramCode,
                        ObjectName = ((IObject)devObjToUpdate).MetaObject.Name + ":CONFIG"
                    };
                    // Code is regenerated only when both the parameter code and its SDD file are
                    // attached; if either is missing, the stored parameter code is left as it was.
                    protParamAuxObject.GenerateCode();

                    // attach new serialized function parameter attributes as aux object to device object
                    IOHelpers.AttachCustomItemToDeviceObject(devObjToUpdate, protParamAuxObject.Code, typeof(byte[]),
                        IOHelpers.TAGNAME_FPARAMCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                }
            }

            // aux object with type safAuxMappingCode, is required to determine if mapping file code must be regenerated
            auxItem = IOHelpers.GetCustomItemFromDeviceObject(devObjToUpdate, typeof(byte[]),
                IOHelpers.TAGNAME_MAPPINGCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);

            // Code of aux object exists
            if (auxItem != null)
            {
                // get parameter mapping file code.
                byte[] mappingCode = (byte[])auxItem;

                // aux object with type safAuxMappSDD, is required to determine if mapping file code must be regenerated
                auxItem = IOHelpers.GetCustomItemFromDeviceObject(devObjToUpdate, typeof(byte[]),
                    IOHelpers.TAGNAME_MAPP_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);

                // auxItem: sdd file code
                if (auxItem != null)
                {
                    // get sdd file code
                    byte[] mappingSddCode = (byte[])auxItem;

                    // generate function mapping file code from current project settings (Mapping.sdd) and update aux object property

                    SafetyMappingAuxObject mappingAuxObj = new SafetyMappingAuxObject(devObjToUpdate, mappingSddCode)
                    {
                        Code = mappingCode,
                        ObjectName = ((IObject)devObjToUpdate).MetaObject.Name
                    };

                    // set names of function block instances in device object if needed
                    SafetyMappingAuxObject.UpdateFbInstNamesInRenamedObject(devObjToUpdate);

                    // Instance names are updated in the device object first, so the mapping is
                    // initialized from the new names before its code is generated.
                    mappingAuxObj.InitializeMappingObject(devObjToUpdate);
                    // As with the parameter code, both the mapping code and its SDD file must
                    // exist for regeneration to happen.
                    mappingAuxObj.GenerateCode();

                    // attach new serialized mapping attributes as aux object to device object
                    IOHelpers.AttachCustomItemToDeviceObject(devObjToUpdate, mappingAuxObj.Code, typeof(byte[]),
                        IOHelpers.TAGNAME_MAPPINGCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                }
            }

            // The device parameter object is looked up by the device's GUID, which does not change
            // on rename, so it is found under the new name as well.
            SafetySPTAuxObject safetyDeviceParameterObject = GetSafetyDeviceParameterObject(((IObject)devObjToUpdate).MetaObject.ObjectGuid);

            if (safetyDeviceParameterObject != null)
            {
                // update the target Sdd download file to the state of the project and the corresponding application
                safetyDeviceParameterObject.ReadFromDeviceObject();
                // Reading from the device object must come first so the download code is generated
                // from the renamed state.
                safetyDeviceParameterObject.GenerateDownloadCode();
                // Update the device name in the safty parameter tag of the device object
                safetyDeviceParameterObject.SaveNewDeviceNameToDeviceObject(devObjToUpdate);
            }
        }
        #endregion

        #region ISafetyAppearanceManager Members

        /// <summary>
        /// Application Parameter Mapping Code used for generation of appparam object code
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public byte[] AppParamMappingCode
        {
            get { return _appParamMappingCode; }
            set { _appParamMappingCode = value; }
        }

        /// <summary>
        /// parameter code for application parameters
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public byte[] AppParamConfigCode
        {
            get { return _appParamConfigCode; }
            set { _appParamConfigCode = value; }
        }

        /// <summary>
        /// Val file content of application parameters
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public byte[] AppParamValFile
        {
            get { return _appParamValFile; }
            set { _appParamValFile = value; }
        }

        /// <summary>
        /// Val CRC file content of application parameters
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public byte[] AppParamValCrcFile
        {
            get { return _appParamValCrcFile; }
            set { _appParamValCrcFile = value; }
        }

        /// <summary>
        /// Indicating whether _appParamConfigCode is not null
        /// </summary>
        public bool HasAppParams
        {
            // Only the config code decides this; the mapping and file contents can still be null
            // when it returns true.
            get { return (_appParamConfigCode != null); }
        }

        /// <summary>
        /// Only for CommunicationExportImport.CP_XML.ApplicationExport.ExportObjects
        /// </summary>
        /// <returns>SafetyAppParamAuxObject</returns>
        public SafetyAppParamAuxObject InitializeAppParamsForCodeObjects()
        {
            // Returns null when the application has no parent device, so callers must handle the
            // missing object.
            IDeviceObject devObj = ObjectsCommon.FindParentDeviceObject(this);
            if (null != devObj)
            {
                SafetyAppParamAuxObject sp = new SafetyAppParamAuxObject(
                    _stAppParamSddFileName,
                    _appParamSddFile,
                    _appParamSddCrcFile,
                    _appParamConfigCode,
                    _appParamMappingCode,
                    _appParamValFile,
                    _appParamValCrcFile,
                    ((IObject)devObj).MetaObject.ObjectGuid,
                    this
                );
                // The aux object is built from the stored fields as they are, and any of them may
                // be null.
                sp.CreateObjectsInitially();
                return (sp);
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
