using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ApplicationObject;
using _3S.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Safety.LogicalIO;
using PELTELOR.ElreVia.Safety.POU;
using PELTELOR.ElreVia.Safety.GVL;
using _3S.ElreVia.Safety.NetVar;
using _3S.ElreVia.SafetyEditor.PinUtil;
using PELTELOR.ElreVia.SafetyEditor.PinUtil;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using _3S.ElreVia.Safety.Test;


namespace PELTELOR.ElreVia.Safety.Application
{
    /// <summary>
    /// implements SAFETY application object in SAFETY database plugin
    /// </summary>
    public partial class SafetyApplicationObject : AbstractSafetyCodeObject, ISafetyApplicationObject4, ISafetyApplicationObject3
    , PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject3
    #region include interface ISafetyCodeProvider
    // 2006/06/29: added interface ISafetyCodeProvider for implementation of new dependancy
    // resolution mechanism in SafeChecker PlugIn
    , PELTELOR.ElreVia.SafetyChecker.ISafetyCodeProvider2
    , PELTELOR.ElreVia.SafetyChecker.ISafetyCodeProvider
    #endregion include interface ISafetyCodeProvider
    #region include interface ISafetyLogicalIOCodeManager.
    // 2006/10/20: added interface ISafetyLogicalIOCodeManager for implementation of new
    // removal check mechanism for LogicalIO objects. Usage for this interface is in
    // AbstractSafetyCodeObjectMetaObject::HandleBeforeRemoveSubObjectCompletedEvent.
    , ISafetyLogicalIOCodeManager
    #endregion include interface ISafetyLogicalIOCodeManager.
    , ILogicalObjectRequired
    , ISafetyAppearanceManager
#if _ELREVIA_HOST_SIL
#pragma warning disable 0618
#pragma warning disable 1591
#else
#endif
    {

        #region FindTaskObject()
        public SafetyTaskObject FindTaskObject()
        {
            Debug.Assert(_metaObject != null);
            Guid[] rgguidSubObj = _metaObject.SubObjectGuids;
            for (int i = 0; i < rgguidSubObj.Length; ++i)
            {

                IObject objSubObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, rgguidSubObj[i]).Object;
                SafetyTaskObject stObj = objSubObject as SafetyTaskObject;
                if (stObj != null)
                    return stObj;
            }
            return null;
        }//:FindTaskObject()
        #endregion FindTaskObject()

        #region replace MD5 hashing by corresponding CRC
        /// <summary>
        /// Serialize code and PIN-hash data for downloading to a device
        /// </summary>
        /// <returns>A dictionary containing key-code pairs</returns>
        public Dictionary<int, byte[]> GetDownloadInfo()
        {
            if (!IsAppNameUniqueInProject(ObjectName, _metaObject.ObjectGuid))
                throw new SafetyException(String.Format(StringsSafety.MultipleAppName, ObjectName));

            byte[] safetyCodeBlob;
            UInt32 uiCrc;
            IApplicationPositions appPositions;
            //Call de/serialize
            CheckedApplicationCollector safetyAppCode = _GetSafetyCode(out safetyCodeBlob, out uiCrc, out appPositions);
            // fail if GetApplicationPositions() returns null
            if (safetyAppCode == null || safetyCodeBlob == null || appPositions == null)
                return null;

            if (!CheckObjectNamesPreDownload())
                throw new SafetyException(StringsSafety.ObjectNamesCheckFailed);

            byte[] executionKey;

            //Pass collected code and obtained x-results to the checker code
            bool bSuccess = SafetyInstances.CheckerService.CheckApplicationCode(safetyCodeBlob, uiCrc, appPositions,
                out executionKey);

            Dictionary<int, byte[]> uncheckedCode = _GetApplicationCodeUnchecked(safetyAppCode);
            _AppendExecutionKey(uncheckedCode, executionKey);

            if (bSuccess)
            {
                byte[] ApplicationBinary = uncheckedCode[2];
                byte[] ApplicationBinaryTarget = ConvertToTarget(ApplicationBinary);
                uncheckedCode.Remove(2);
                uncheckedCode.Add(2, ApplicationBinaryTarget);

                if (uncheckedCode.ContainsKey(1) && uncheckedCode[1] != null && uncheckedCode[1].Length != 0)
                {
                    byte[] PinInfo = uncheckedCode[1];
                    byte[] PinInfoTarget = ConvertToTarget(PinInfo);
                    uncheckedCode.Remove(1);
                    uncheckedCode.Add(1, PinInfoTarget);
                }

                byte[] LibListBinary = uncheckedCode[5];
                byte[] LibListBinaryTarget = ConvertToTarget(LibListBinary);
                uncheckedCode.Remove(5);
                uncheckedCode.Add(5, LibListBinaryTarget);

                byte[] LogDevListBinary = uncheckedCode[4];
                byte[] LogDevListBinaryTarget = ConvertToTarget(LogDevListBinary);
                uncheckedCode.Remove(4);
                uncheckedCode.Add(4, LogDevListBinaryTarget);

                if (uncheckedCode.ContainsKey(3) && uncheckedCode[3] != null && uncheckedCode[3].Length != 0)
                {
                    byte[] ParamListBinary = uncheckedCode[3];
                    byte[] ParamListBinaryTarget = ConvertToTarget(ParamListBinary);
                    uncheckedCode.Remove(3);
                    uncheckedCode.Add(3, ParamListBinaryTarget);
                }
            }
            return bSuccess ? uncheckedCode : null;

        }

        private byte[] ConvertToTarget(byte[] abyCode)
        {
            if (abyCode == null || 4 > abyCode.Length)
                throw new SafetyException("Conversion download info to target format failed!");

            byte[] downloadToTargetFormat = new byte[abyCode.Length + 8];
            SetInt(ref downloadToTargetFormat, 0, unchecked((int)0xFF000000));
            SetInt(ref downloadToTargetFormat, 4, abyCode.Length + 8);
            Array.ConstrainedCopy(abyCode, abyCode.Length - 4, downloadToTargetFormat, 8, 4);
            Array.ConstrainedCopy(abyCode, 0, downloadToTargetFormat, 12, abyCode.Length - 4);
            return downloadToTargetFormat;
        }

        private static void SetInt(ref byte[] abyData, int iOffset, int iValue)
        {
            if (abyData == null || iOffset + 4 > abyData.Length)
            {
                throw new ArgumentOutOfRangeException();
            }
            abyData[iOffset] = (byte)(iValue & 0xff);
            abyData[iOffset + 1] = (byte)((iValue >> 8) & 0xff);
            abyData[iOffset + 2] = (byte)((iValue >> 16) & 0xff);
            abyData[iOffset + 3] = (byte)((iValue >> 24) & 0xff);
        }
        #endregion replace MD5 hashing by corresponding CRC

        #region pre-download object reference names check

        /// <summary>
        /// Check that symbolic object references of all required safety objects have the
        /// associated symbolic object names.
        /// </summary>
        /// <returns>Returns 'true' if all checks were ok, otherwise 'false'.</returns>
        private bool CheckObjectNamesPreDownload()
        {
            SafetyObjectsCollector objCollector = GetSafetyObjectCollection();

            foreach (AbstractSafetyCodeObject codeObject in objCollector.AllObjects)
            {
                int dwCurrentHProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                if (codeObject is SafetyMappingAuxObject)
                {
                    IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(dwCurrentHProject,
                        ((SafetyMappingAuxObject)codeObject).DeviceObjectGuid);

                    if (codeObject.ObjectName.ToLowerInvariant() != moStub.Name.ToLowerInvariant() &&
                        !codeObject.ObjectName.ToLowerInvariant().StartsWith(this.ObjectName.ToLowerInvariant()))
                    {
                        //error: the mapping aux object name is different from the device meta object name
                        return false;
                    }
                }
                else if (codeObject is SafetyProtParamAuxObject)
                {
                    string objectName = codeObject.ObjectName;

                    if (codeObject.ObjectName.Contains(IOConstants.stSTACKN_CONF))
                        objectName = codeObject.ObjectName.Substring(0, codeObject.ObjectName.IndexOf(IOConstants.stSTACKN_CONF));

                    IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(dwCurrentHProject,
                        ((SafetyProtParamAuxObject)codeObject).DeviceObjectGuid);

                    if (objectName.ToLowerInvariant() != moStub.Name.ToLowerInvariant() &&
                        !codeObject.ObjectName.ToLowerInvariant().StartsWith(this.ObjectName.ToLowerInvariant()))
                    {
                        //error: the prot param aux object name is different from the device meta object name
                        return false;
                    }
                }
                else if (codeObject is SafetyApplicationObject)
                {
                    if (codeObject.ObjectName.ToLowerInvariant() != codeObject.MetaObject.Name.ToLowerInvariant())
                    {
                        //error: the app object name is different from the app meta object name
                        return false;
                    }
                }
                else
                {
                    if (codeObject.ObjectName.ToLowerInvariant() != codeObject.MetaObject.Name.ToLowerInvariant())
                    {
                        //error: the object name is different from the meta object name
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion pre-download object reference names check
        #region code synthesis

        private SafetyObjectsCollector GetSafetyObjectCollection()
        {
            //use collector
            SafetyObjectsCollector objCollector = new SafetyObjectsCollector(_metaObject);

            //2008/07/03 it seems that the code below is here to support refactoring a typical case:
            //1) app-params is assigned to a safety application in 'old' projects.
            //2) project gets opened and for ex. 'Build' is performed:
            //   - this code below is executed by '_GetApplicationCodeUnchecked(...)'
            //3) better to avoid modifications of meta objects at build time. In addition all object changes
            //   during 'save' process will increase the RGR count also.
            //Idea: Instead of handling direct changes for that rare case, save the project afterwards and call
            //Build once again will result into the same behavior as direct changes did.
            //Take note, that refactoring also changes project meta objects, too. So users of the opened projects
            //get informed anyway.
            SafetyProtParamAuxObject confObj = null;
            SafetyMappingAuxObject mapObj = null;
            if (HasAppParams)
            {
                // new: atomic add of the app-params objects
                // due to forward referenced objects, here we add the auxiliary objects AFTER
                // the prot param device objects! all objects subordinate to a prot param object
                // would be visited before all objects that depend on it. 2006/06/26
                try {
                    SafetyAppParamAuxObject auxObjects = InitializeAppParamsForCodeObjects();
                    confObj = auxObjects.ConfigObj;
                    mapObj = auxObjects.MappingObj;

                    // register the LogicalIO types, which are used by this AppParams.
                    objCollector.AddExternalObjRefs(new string[] { mapObj.StackType });
                    objCollector.AddAppParamObjects(mapObj, confObj);
                } catch (Exception) {
                    ResetApplicationParameters();
                }
            }
            objCollector.Collect(true, true);
            return objCollector;
        }

        /// <summary>
        /// Download-part-II: Serialize code without executing fail-safety checks (for storing with
        /// compile code with off-line storage on the device and
        /// check letter until then)
        /// </summary>
        /// <returns>A dictionary containing key-code pairs</returns>
        public Dictionary<int, byte[]> GetCompleteUncheckedCode()
        {
            Dictionary<int, byte[]> uncheckedCode = _GetApplicationCodeUnchecked(null);
            return uncheckedCode;
        }

        [SuppressMessage("AP.Naming", "MethodName")]
        internal Dictionary<int, byte[]> _GetApplicationCodeUnchecked(CheckedApplicationCollector vv)
        {
            UncheckedApplicationCollector v = vv;
            if (v == null)
            {
                v = new UncheckedApplicationCollector();
                this._VisitApplicationCodeObjects(v);
            }

            Dictionary<int, byte[]> dictCode = new Dictionary<int, byte[]>();

            byte[] abyCode;
            v.GetCode(out abyCode, out _uDownloadCrc);

            _objectNameToPositionInStream = v._objectNameToPositionInStream;

            //no CRC value added at the end of array _pinCode for faster comparison
            dictCode.Add(0, abyCode);
            dictCode.Add(1, _pinCode);

            // 2006/10/23: adds the forgotten updates of the object references before creating the OBJ file code.
            UpdateObjectList();

            byte[] binTargetMetaDataOdata = GenerateObjectListCode();
            dictCode.Add(2, binTargetMetaDataOdata);   //add metadata segment

            // 2006/05/14: the LogicalIO library list for the ElreVia InstallAppTool
            GenerateLibListCode();
            dictCode.Add(4, _libListCode);

            // 2008/06/18: the LogicalIO device list for the ElreVia InstallAppTool
            // changed NOT to use the collector due to handling through SafetyObjectsCollector.
            GenerateLogDevListCode();
            dictCode.Add(5, _logDevListCode);

            //Parameter list for the connected to application SafetyIO.
            GenerateIParamAuxFileCode();
            dictCode.Add(3, _iparamAuxListCode);

            _monitoringMgr = new SafetyMonitoringManager(this, abyCode);

            return dictCode;
        }

        /// <summary>
        /// Download/GetCode-part-II: Append "Metadata" section with execution key (used for checked code only!)
        /// </summary>
        /// <param name="dictCode">segment names/segment code-buffer pairs</param>
        /// <param name="execkey">CRC-Byte-array of object name, CRC or code. Determined by SafetyChecker</param>
        [SuppressMessage("AP.Naming", "MethodName")]
        internal void _AppendExecutionKey(Dictionary<int, byte[]> dictCode, byte[] execkey)
        {
            GenerateMetaDataCode(execkey);
            dictCode.Add(6, _metaDataCode);
        }

        [SuppressMessage("AP.Naming", "MethodName")]
        private void _VisitApplicationCodeObjects(IApplicationCodeVisitor v)
        {
            Debug.Assert(_metaObject != null);

            SafetyObjectsCollector objCollector = GetSafetyObjectCollection();

            List<AbstractSafetyCodeObject> listOfTaggedObjects = objCollector.AllObjects;

            // For testing only: change order on user request. In case we have to investigate
            // whether Build (INNO) is deterministic (it is!).
            MaybeApplyTestManipulation(ref listOfTaggedObjects);

            SafetyTaskObject objTask = null;

            foreach (AbstractSafetyCodeObject objTagged in listOfTaggedObjects)
            {
                string siIdentifier = objTagged.ObjectName + ":" + objTagged.ObjectMetaInfo.Type.ToString();

                SafetyExternalPOUObject objExt = objTagged as SafetyExternalPOUObject;
                if (objExt != null)
                {
                    v.VisitCodeObject(
                        objTagged.Code, siIdentifier, objTagged,
                        objExt.CheckerDeclIds, null);
                }
                else
                {
                    AbstractSafetyPOUObject objPOU = objTagged as AbstractSafetyPOUObject;
                    if (objPOU != null)
                    {
                        v.VisitCodeObject(
                            objTagged.Code, siIdentifier, objTagged,
                            objPOU.CheckerDeclIds, objPOU.CheckerImplIds);
                    }
                    else
                    {
                        SafetyGVLObject objGVL = objTagged as SafetyGVLObject;
                        if (objGVL != null)
                        {
                            v.VisitCodeObject(
                                objTagged.Code, siIdentifier, objTagged,
                                objGVL.CheckerIds, null);
                        }
                        else
                        {
                            SafetyNVLSenderObject objNvlSender = objTagged as SafetyNVLSenderObject;
                            if (objNvlSender != null)
                            {
                                v.VisitCodeObject(
                                    objTagged.Code, siIdentifier, objTagged,
                                    objNvlSender.CheckerIds, null);
                            }
                            else
                            {
                                SafetyNVLReceiverObject objNvlReceiver = objTagged as SafetyNVLReceiverObject;
                                if (objNvlReceiver != null)
                                {
                                    v.VisitCodeObject(
                                        objTagged.Code, siIdentifier, objTagged,
                                        objNvlReceiver.CheckerIds, null);
                                }
                                else if (objTagged is SafetyMappingAuxObject || objTagged is SafetyProtParamAuxObject)
                                {
                                    v.VisitCodeObject(
                                        objTagged.Code, siIdentifier, objTagged,
                                        new long[] { }, null);
                                }
                                else
                                {
                                    SafetyTaskObject objTaskObj = objTagged as SafetyTaskObject;
                                    if (objTaskObj != null)
                                    {
                                        objTask = objTaskObj;
                                    }
                                    else
                                    {
                                        throw new SafetyException(StringsSafety.ErrorUnknownObjectType);
                                    }
                                }
                            }
                        }
                    }
                }
            } // foreach loop

            if (objTask == null)
                throw new SafetyException(StringsSafety.AppNoTaskObjFound);

            // Note 1: Since the APP object stands for the complete safety program
            // its identfier differs from all other identfiers.
            v.VisitCodeObject(_code, ObjectName + ":" + ObjectMetaInfo.Type.ToString(), this, new long[] { }, null);

            // Note 2: Add the task config as the last object within the code. The idea is to enable
            // an easy extraction of the application code for the CMPApplication VxD.
            v.VisitCodeObject(objTask.Code, objTask.ObjectName + ":" + objTask.ObjectMetaInfo.Type.ToString(),
                                objTask, new long[] { }, null);
        }

        /// <summary>
        /// On user request, change order in which code objects are written to the code object.
        /// </summary>
        private void MaybeApplyTestManipulation(ref List<AbstractSafetyCodeObject> codeObjects)
        {
            if (TestHelper.DataManipulationManager != null && TestHelper.DataManipulationManager.DoManipulationNow)
            {
                bool bReverseIt = false;
                if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bReverseIt,
                    "GetSafetyCode_WrongOrder"))
                {
                    codeObjects.Reverse();
                }
            }
        }

        #endregion code synthesis

        #region common methods used in code synthesis
        private void AddLogicalIOExternalObjRefs(string[] stTypeNames, LMObjectIDs ioExtObjRefs)
        {
            foreach( string stTypeName in stTypeNames )
            {
                Guid topLibGuid;
                int iObjVersion;
                if (TryFindFBInLibrary(_metaObject, stTypeName, out topLibGuid, out iObjVersion) != null)
                {
                    ioExtObjRefs.Add(topLibGuid, iObjVersion);
                }
            }
        }

        public static void AddExternalObjRef(IMetaObject mo, string stTypeName, LMObjectIDs ioExtObjRefs)
        {
            Guid topLibGuid;
            int iObjVersion;
            if (TryFindFBInLibrary(mo, stTypeName, out topLibGuid, out iObjVersion) != null)
            {
                ioExtObjRefs.Add(topLibGuid, iObjVersion);
            }
        }
        #endregion common methods used in code synthesis

        #region pin revision formatting

        private string ConvertPinRevisionToString(uint uPinRev)
        {
            return "#" + uPinRev.ToString();
        }
        #endregion pin revision formatting

        #region Code monitoring
        /// <summary>
        /// Returns the binary path referring to an instance path in symbolic syntax.
        /// 
        /// If it is a valid variable path, the returned array has path[0] = generation, path[1] = instance number.
        /// The upper-most instance number is stored at the end of the array.
        /// If the symbolic path is not a variable path (e.g. just pointing to a variable block, eg. MC1.Sin1),
        /// the returned array has path[0] = -generation and the further elements as already mentioned.
        /// The absolute value of the first element is the generation of the referring variable block.
        /// 
        /// If no monitoring was enabled or the symbolic path isn't defined, the return value is null.
        /// </summary>
        /// <param name="stSymbolicPath">Symbolic instance path whose binary path is to return.</param>
        /// <returns>Returns the binary path of the symbolic path in an int array. 
        /// If no monitoring mechanism is available, NULL.</returns>
        public Int32[]  GetBinaryInstancePath(string stSymbolicPath)
        {
            if (_monitoringMgr != null)
                return _monitoringMgr.GetBinaryPath(stSymbolicPath);
            return null;
        }

        #region event firing mechanism for cycle-based updates of code monitoring values.

        /// <summary>
        /// Common event handler for the runtime cycle events.
        /// To unregister, be sure to call it explicitly: *eventHandler -= OnMonitoringCycleCompleted*
        /// </summary>
        [SuppressMessage("AP.Patterns", "EventPattern")]
        public event MonitoringCycleCompletedEventHandler CycleCompleted;

        /// <summary>
        /// Fires new event with value updates: monitored variables and Online-Flow-Control.
        /// </summary>
        protected virtual void OnCycleCompleted(MonitoringCycleCompletedEventArgs e)
        {
            if (CycleCompleted != null)
            {
                CycleCompleted(this, e);
            }
        }

        /// <summary>
        /// Common event handler for the Online-Flow-Control only cycle events.
        /// To unregister, be sure to call it explicitly: *eventHandler -= OnMonitoringCycleCompleted*
        /// </summary>
        [SuppressMessage("AP.Patterns", "EventPattern")]
        public event MonitoringCycleCompletedEventHandler FlowCycleCompleted;

        /// <summary>
        /// Fires new event with update for the Online Color Monitoring (OFC) only.
        /// Do not update monitored variables for this.
        /// </summary>
        protected virtual void OnFlowCycleCompleted(MonitoringCycleCompletedEventArgs e)
        {
            if (FlowCycleCompleted != null)
            {
                FlowCycleCompleted(this, e);
            }
        }

        public void UpdateMonitoredValues(UInt64 ulCurrentCycle)
        {
            OnCycleCompleted(new MonitoringCycleCompletedEventArgs(ulCurrentCycle));
        }

        public void UpdateFlowValues()
        {
            OnFlowCycleCompleted(new MonitoringCycleCompletedEventArgs(0));
        }

        #endregion event firing mechanism for cycle-based updates of code monitoring values.

        #endregion Code monitoring

        #region Show PIN status of LogicalIO object
        private List<IObject> GetChildObjectsOfType(Type type)
        {
            List<IObject> listFoundObjects = new List<IObject>();
            Guid[] rgguidSubObjects = _metaObject.SubObjectGuids;

            for (int i = 0; i < rgguidSubObjects.Length; ++i)
            {
                IObject objSubObject = APEnvironment.ObjectMgr.GetObjectToRead(
                    _metaObject.ProjectHandle, rgguidSubObjects[i]).Object;

                if (type.IsAssignableFrom(objSubObject.GetType()))
                    listFoundObjects.Add(objSubObject);
            }
            return listFoundObjects;
        }

        /// <summary>
        /// Gets a short string, which can be used to show the object pin state.
        /// </summary>
        /// <param name="stObjectName">Name of the searched code object.</param>
        /// <param name="stObjectVersion">Version the the searched code object.</param>
        /// <param name="uContentCrc">Content CRC of the searched code object.</param>
        /// <returns>Description string of the pin state.</returns>
        public string GetObjectPinString(string stObjectName, string stObjectVersion, uint uContentCrc)
        {
            UpdateObjectList();
            IObjectEntry foundEntry = null;
            foreach (IObjectEntry curEntry in _currentEntries)
            {
                if (stObjectName == curEntry.Name
                 && stObjectVersion == curEntry.Version
                 && uContentCrc == curEntry.ContentCrc)
                {
                    foundEntry = curEntry;
                }
            }
            if (foundEntry == null)
                return StringsSafety.InWork;

            // is inside, is outside or changed
            string stPinState = StringsSafety.InWork;
            try
            {
                EditorPinUtil.GetObjectPinState(_pinCode, foundEntry, out stPinState);
            }
            catch (ArgumentException)
            {
                return null;
            }

            return stPinState;
        }

        /// <summary>
        /// Looks up the current pin if it contains the safety code object.
        /// </summary>
        /// <param name="stObjectName">Name of the searched code object.</param>
        /// <param name="stObjectVersion">Version the the searched code object.</param>
        /// <param name="uContentCrc">Content CRC of the searched code object.</param>
        /// <returns>returns the pin state of the object in relation to the pin.</returns>
        public bool IsObjectPartOfPin(string stObjectName, string stObjectVersion, uint uContentCrc)
        {
            if (_pinCode == null)
                return false;

            IObjectEntry foundEntry = null;
            foreach (IObjectEntry curEntry in _currentEntries)
            {
                if (stObjectName == curEntry.Name
                 && stObjectVersion == curEntry.Version
                 && uContentCrc == curEntry.ContentCrc)
                {
                    foundEntry = curEntry;
                }
            }
            if (foundEntry == null)
                return false;

            // is inside, is outside or changed
            string stPinState;

            return EditorPinUtil.GetObjectPinState(_pinCode, foundEntry, out stPinState);
        }

        /// <summary>
        /// Checks, if a project object (pou, gvl, device etc.) is part of the APD pin
        /// and has not been changed.
        /// </summary>
        /// <param name="guidObject">Object id to check.</param>
        /// <returns>Returns false if the pin does not exist, the object
        /// is not part of the pin or has been changed.</returns>
        public bool IsObjectPartOfPin(Guid guidObject)
        {
            try
            {
                // 2006/08/23: First fix against possible nullpointer crash.
                if (_metaObject == null || _pinCode == null)
                    return false;

                IMetaObjectStub mosObj = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, guidObject);
                if (typeof(AbstractSafetyCodeObject).IsAssignableFrom(mosObj.ObjectType))
                {
                    AbstractSafetyCodeObject codeObj = (AbstractSafetyCodeObject)APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, guidObject).Object;
                    return IsObjectPartOfPin(codeObj.ObjectName, codeObj.ObjectVersion, codeObj.ContentCRC);
                }
                if (typeof(IDeviceObject).IsAssignableFrom(mosObj.ObjectType))
                {
                    IDeviceObject devObj = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, guidObject).Object;
                    string stTemp = string.Empty;
                    string stResult = string.Empty;
                    uint uResult = 0;
                    GetSafetyMetaDataForLogicalIOObject(devObj, "MAP", out stTemp, out stResult, out uResult);
                    // type=MAP is obligate - test it first
                    if (! IsObjectPartOfPin(stTemp, stResult, uResult))
                        return false;

                    // type=CNF is optional - test it only for existence
                    if (SafetyLogicalIOEditor.ContainsObjectCommParameters(devObj))
                        if (GetSafetyMetaDataForLogicalIOObject(devObj, "CNF", out stTemp, out stResult, out uResult))
                            if (!IsObjectPartOfPin(stTemp, stResult, uResult))
                                return false;

                    // type=PAR is optional - test it only for existence
                    if (SafetyLogicalIOEditor.ContainsObjectDeviceParameters(devObj))
                        if (GetSafetyMetaDataForLogicalIOObject(devObj, "PAR", out stTemp, out stResult, out uResult))
                            if (!IsObjectPartOfPin(stTemp, stResult, uResult))
                                return false;

                    return true;
                }
            }
            catch (Exception)
            { }
            return false;
        }

        /// <summary>
        /// Recomputes the code only in memory and checks all objects for their pin info.
        /// </summary>
        /// <returns>All objects are contained in the pin?</returns>
        public bool AreAllObjectsPartOfPin()
        {
            string stPinState;
            byte[] abyUpdateCheckData;
            byte[] abyBinaryParameterFile = null;

            // the app object exists?
            if (FindTaskObject() == null)
                return false;

            //recompute all code and assocated hash values as well
            Dictionary<int, byte[]> dictCodeSegments = _GetApplicationCodeUnchecked(null);
            // does a segment exist
            if (! dictCodeSegments.ContainsKey(0))
                return false;

            //read parameter list only if exist
            if( dictCodeSegments.ContainsKey(3) )
            {
                if( dictCodeSegments[3].Length == 0 )
                    abyBinaryParameterFile = null;
                else
                    abyBinaryParameterFile = dictCodeSegments[3];
            }

            return EditorPinUtil.GetDownloadPinState(
                _pinCode,
                dictCodeSegments[0],
                abyBinaryParameterFile,
                out stPinState,
                out abyUpdateCheckData);
        }

        /// <summary>
        /// Get a set of metadata from the associated LogicalIO objects.
        /// </summary>
        /// <param name="devObj">Object with LogicalIO binary metadata.</param>
        /// <param name="stLogicalShortIOType">Wanted object type.</param>
        /// <param name="stObjectName">Name of the related SAFETY POU without version.</param>
        /// <param name="stObjectVersion">Version of the object.</param>
        /// <param name="uContentCrc">Content CRC of the object.</param>
        /// <returns>Success=true</returns>
        private bool GetSafetyMetaDataForLogicalIOObject(IDeviceObject devObj, string stLogicalShortIOType,
            out string stObjectName, out string stObjectVersion, out uint uContentCrc)
        {
            stObjectName = String.Empty;
            stObjectVersion = String.Empty;
            uContentCrc = 0;
            switch (stLogicalShortIOType)
            {
                case "MAP":
                    {
                        object objBinaryMapping = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(byte[]),
                            IOHelpers.TAGNAME_MAPPINGCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                        if (objBinaryMapping != null)
                        {
                            byte[] abyMappings = (byte[])objBinaryMapping;
                            ObjectsCommon.GetObjectMetaDataFromCode(abyMappings, out stObjectName, out stObjectVersion, out uContentCrc);
                            return true;
                        }
                    }
                    break;

                case "CNF":
                    {
                        string stParamArrayOjectName = IOHelpers.TAGNAME_FPARAMCODE;
                        object objBinaryParam = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(byte[]),
                            IOHelpers.TAGNAME_FPARAMCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                        if (objBinaryParam != null)
                        {
                            byte[] abyMappings = (byte[])objBinaryParam;
                            ObjectsCommon.GetObjectMetaDataFromCode(abyMappings, out stObjectName, out stObjectVersion, out uContentCrc);
                            //Remove suffix ":CONFIG"
                            stObjectName = stObjectName.Remove(stObjectName.IndexOf(":CONFIG"));
                            return true;
                        }
                    }
                    break;

                case "PAR":
                    {
                        string stIParamOjectName = IOHelpers.TAGNAME_IPARAMCODE;

                        object objIParamName = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(string),
                            IOHelpers.TAGNAME_IPAR_NAME, IOHelpers.FORMATTER_TAGNAME_STRING);
                        if (objIParamName != null)
                        {
                            stObjectName = (string)objIParamName;

                            objIParamName = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(UInt32),
                                IOHelpers.TAGNAME_IPAR_CONTCRC, IOHelpers.FORMATTER_TAGNAME_UINT);
                            if (objIParamName != null)
                            {
                                uContentCrc = (UInt32)objIParamName;
                                return true;
                            }
                        }
                    }
                    break;

                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Gets a short string, which can be used to show the application pin state.
        /// </summary>
        /// <returns>Description string of the pin state.</returns>
        public string GetAppPinString()
        {
            string stPinState;
            byte[] abyUpdateCheckData;
            byte[] abyBinaryParameterFile = null;

            // prepare APD object set
            Dictionary<int, byte[]> dictCodeSegments;
            try
            {
                dictCodeSegments = _GetApplicationCodeUnchecked(null);
            }
            catch (Exception)
            {
                return StringsSafety.InWork;
            }
            // does a segment exist
            if (!dictCodeSegments.ContainsKey(0))
                return StringsSafety.InWork;

            if (dictCodeSegments.ContainsKey(3))
            {
                if (dictCodeSegments[3].Length == 0)
                    abyBinaryParameterFile = null;
                else
                    abyBinaryParameterFile = dictCodeSegments[3];
            }
            stPinState = StringsSafety.InWork;
            try
            {
                EditorPinUtil.GetDownloadPinState(
                _pinCode,
                dictCodeSegments[0],
                abyBinaryParameterFile,
                out stPinState,
                out abyUpdateCheckData);
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (ApplicationException)
            {
                return null;
            }

            // is inside, is outside or changed
            return stPinState;
        }

        /// <summary>
        /// Get the complete pin information.
        /// </summary>
        /// <param name="stName">Name of the last pin.</param>
        /// <param name="stRevision">Last pin revision number.</param>
        /// <param name="stCrc">Last pin overall CRC.</param>
        /// <param name="stTime">Timestamp of the last pin.</param>
        /// <returns>If an APD pin exists, retrieved information was OK.</returns>
        public bool GetCurrentPinInfo(
            out string stName, out string stRevision, out string stCrc, out string stTime)
        {
            stName = String.Empty;
            stRevision = String.Empty;
            stCrc = String.Empty;
            stTime = String.Empty;

            string stTempName = null;
            uint uTempRevision = 0;
            uint uTempCrc = 0;
            DateTime dtmTimestamp = DateTime.MinValue;

            if (GetCurrentPinInfo(out stTempName, out uTempRevision, out uTempCrc, out dtmTimestamp))
            {
                stName = stTempName;
                stRevision = ConvertPinRevisionToString(uTempRevision);
                stCrc = ObjectsCommon.ConvertCrcToHex(uTempCrc);
                stTime = dtmTimestamp.ToString();

                return true;
            }
            return false;
        }
        #endregion Show PIN status of LogicalIO object

        #region ForceLibraryLMResolution(IMetaObjectStub mos)
        /// <summary>
        /// For each projects object reference, check if it has a language model in memory.
        /// </summary>
        /// <param name="mos">Object, which references are processed.</param>
        internal static void ForceLibLMResolution(IMetaObjectStub mos)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(mos.ProjectHandle, mos.ObjectGuid))
                return;

            if (! typeof(ISafetyApplicationObject).IsAssignableFrom(mos.ObjectType))
                return;

            foreach (Guid subObjGuid in mos.SubObjectGuids)
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(mos.ProjectHandle, subObjGuid))
                    continue;

                IMetaObjectStub moStub =
                    APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, (Guid)subObjGuid);

                if (!typeof(ILibManObject).IsAssignableFrom(moStub.ObjectType))
                    continue;

                //now it is certain that we found a library manager object
                ILanguageModelProvider lmProvider =
                    APEnvironment.ObjectMgr.GetObjectToRead(moStub.ProjectHandle, moStub.ObjectGuid).Object as ILanguageModelProvider;

                if (lmProvider != null)
                    APEnvironment.LanguageModelMgr.PutLanguageModel(lmProvider, false);

            }//:(each subObject)

            //try to determine language model before compilation or kind of,
            // because we have no chance to wait for it to appear.
            //Ref. to "LanguageModelManager.IsUpToDate(Guid guidObj, out bool bUpToDate)"
            bool bClearTwinsOnOutdated = false; //because there are no twins.
            APEnvironment.LanguageModelMgr.IsUpToDate(mos.ObjectGuid, out bClearTwinsOnOutdated);

        }
        #endregion ForceLibraryLMResolution(IMetaObjectStub mos)

    }
#if _ELREVIA_HOST_SIL
#pragma warning restore 0618
#pragma warning restore 1591
#else
#endif
}
