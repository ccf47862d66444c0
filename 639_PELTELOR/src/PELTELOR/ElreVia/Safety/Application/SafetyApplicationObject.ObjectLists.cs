/*
 * Builds the lists that describe a safety application's contents, and uses them to pin that state
 * and compare it with the pin. UpdateObjectList fills _currentEntries from the application's
 * sub-objects. Each entry carries a name, a parent, a kind, a version and a content CRC.
 * Externally referenced POU objects found through the collected reference IDs are appended at the
 * end. UpdateDeviceList fills _deviceEntries from the safety PLC above the application and from
 * the mapping SDD data of devices. PinCurrentList writes the current entries into _pinCode,
 * Compare matches _pinCode against the same entries for display, and GetSafetyCode collects code
 * and stream positions.
 */
namespace PELTELOR.ElreVia.Safety.Application
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Xml.XPath;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.SafetyChecker;
    using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
    using PELTELOR.ElreVia.SafetyEditor;
    using PELTELOR.ElreVia.SafetyEditor.PinUtil;
    using PELTELOR.ElreVia.Safety.GVL;
    using PELTELOR.ElreVia.Safety.LogicalIO;
    using PELTELOR.ElreVia.Safety.NetVar;
    using PELTELOR.ElreVia.Safety.POU;
    using PELTELOR.ElreVia.Safety.Test;

    public partial class SafetyApplicationObject : AbstractSafetyCodeObject, ISafetyApplicationObject4
    {
        #region ISafetyApplicationObject2 Members
        /// <summary>
        /// Rebuilds _currentEntries in traversal order: the application, its parameter objects,
        /// each sub-object in SubObjectGuids order, and finally the external POUs gathered from all
        /// references. Sorting happens later, in PinCurrentList. Without a MetaObject the method
        /// returns before clearing, so the previous list stays in place.
        /// </summary>
        public void UpdateObjectList()
        {
            if (MetaObject == null)
                return;
            // Clearing first means repeated calls replace the list instead of appending duplicate
            // entries.
            _currentEntries.Clear();
            // collect all safety relevant objects of application
            LMObjectIDs aCurrentReferenceIDs = new LMObjectIDs();

            // The application is always the first entry; it is the only one with an empty parent
            // name and the kind "APP".
            ObjectEntry appEntry = new ObjectEntry(this.ObjectName, string.Empty, "APP", this.ObjectVersion, this.ContentCRC);
            _currentEntries.Add(appEntry);

            // application parameter
            if (HasAppParams)
            {
                // Any exception while building the parameter aux objects is caught and handled by
                // ResetApplicationParameters, so the sub-object pass below still runs.
                try
                {
                    // Both parameter entries share one name, the application name plus the
                    // app-params suffix; only the kind differs, "CNF" for the config and "MAP" for
                    // the mapping.
                    SafetyAppParamAuxObject appParamObj = InitializeAppParamsForCodeObjects();

                    // config of app parameter
                    {
                        SafetyProtParamAuxObject cnfAuxObj = appParamObj.ConfigObj;
                        ObjectEntry cnfEntry = new ObjectEntry(this.ObjectName + IOConstants.stOBJECTN_APPPARAMS, this.ObjectName, "CNF", cnfAuxObj.ObjectVersion, cnfAuxObj.ContentCRC);
                        _currentEntries.Add(cnfEntry);
                    }
                    // mapping of app parameter
                    {
                        SafetyMappingAuxObject mapAuxObj = appParamObj.MappingObj;
                        ObjectEntry mapEntry = new ObjectEntry(this.ObjectName + IOConstants.stOBJECTN_APPPARAMS, this.ObjectName, "MAP", mapAuxObj.ObjectVersion, mapAuxObj.ContentCRC);
                        _currentEntries.Add(mapEntry);
                        // The mapping's stack type references go straight into the
                        // application-wide set, so they take part in the external-POU pass at the
                        // end.
                        AddExternalObjRef(_metaObject, mapAuxObj.StackType, aCurrentReferenceIDs);
                    }
                }
                catch (Exception)
                {
                    // something went wrong while reading editor objects
                    // mark all app params as missing for object list
                    ResetApplicationParameters();
                }
            }

            // application objects
            Guid[] subObjectGuids = MetaObject.SubObjectGuids;
            // Each sub-object is classified by its runtime type, and only the first matching
            // branch runs. An object that matches no branch adds neither an entry nor references.
            foreach (Guid handGuid in subObjectGuids)
            {
                IObject handObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, handGuid).Object;
                // Fresh per-object reference set. The POU and GVL branches replace it, the sender
                // and receiver branches add to it, and it is merged into aCurrentReferenceIDs
                // after the chain.
                LMObjectIDs aSubObjectIDs = new LMObjectIDs();
                if (handObject is AbstractSafetyPOUObject)
                {
                    AbstractSafetyPOUObject pou = (AbstractSafetyPOUObject)handObject;
                    // DetermineReferenceData is called before ExternalObjectReferences is read,
                    // and that collection then becomes this object's reference set.
                    pou.DetermineReferenceData();
                    aSubObjectIDs = pou.ExternalObjectReferences;
                    // add POU to object entry list
                    string kind = pou.POUType == "PROGRAM" ? "PRG" : "FB";
                    ObjectEntry pouEntry = new ObjectEntry(pou.ObjectName, this.ObjectName, kind, pou.ObjectVersion, pou.ContentCRC);
                    _currentEntries.Add(pouEntry);

                }
                else if (handObject is SafetyGVLObject)
                {
                    SafetyGVLObject gvl = (SafetyGVLObject)handObject;
                    // Same order as for POUs: reference data is determined first, then the GVL's
                    // external references are taken over.
                    gvl.DetermineReferenceData();
                    aSubObjectIDs = gvl.ExternalObjectReferences;
                    // add GVL to object entry list
                    ObjectEntry gvlEntry = new ObjectEntry(gvl.ObjectName, this.ObjectName, "GVL", gvl.ObjectVersion, gvl.ContentCRC);
                    _currentEntries.Add(gvlEntry);

                }
                else if (handObject is SafetyTaskObject)
                {
                    // Tasks add an entry but contribute no external references.
                    SafetyTaskObject task = (SafetyTaskObject)handObject;
                    // add task to object entry list
                    ObjectEntry taskEntry = new ObjectEntry(task.ObjectName, this.ObjectName, "TASK", task.ObjectVersion, task.ContentCRC);
                    _currentEntries.Add(taskEntry);
                }
                else if (handObject is SafetyNVLSenderObject)
                {
                    // Senders are listed with the kind "MAP". Their references come from three
                    // sources: the sender type, the activation FB type and the types of their
                    // mapping FBs.
                    SafetyNVLSenderObject sender = (SafetyNVLSenderObject)handObject;
                    // add sender to object entry list
                    ObjectEntry taskEntry = new ObjectEntry(sender.ObjectName, this.ObjectName, "MAP", sender.ObjectVersion, sender.ContentCRC);
                    _currentEntries.Add(taskEntry);

                    // external references of sender MetaObject
                    AddExternalObjRef(sender.MetaObject, NVLConstants.TypeSender, aSubObjectIDs);
                    AddExternalObjRef(sender.MetaObject, NVLConstants.TypeActivateFB, aSubObjectIDs);

                    // external references of mapping fbs
                    AddLogicalIOExternalObjRefs(sender.TypesOfMappingFBs, aSubObjectIDs);
                }
                else if (handObject is SafetyNVLReceiverObject)
                {
                    // Receivers follow the sender pattern, with the kind "MAP", but without an
                    // activation FB reference.
                    SafetyNVLReceiverObject receiver = (SafetyNVLReceiverObject)handObject;
                    // add receiver to object entry list
                    ObjectEntry recEntry = new ObjectEntry(receiver.ObjectName, this.ObjectName, "MAP", receiver.ObjectVersion, receiver.ContentCRC);
                    _currentEntries.Add(recEntry);

                    // external references of receiver MetaObject
                    AddExternalObjRef(receiver.MetaObject, NVLConstants.TypeReceiver, aSubObjectIDs);

                    // external references of mapping fbs
                    AddLogicalIOExternalObjRefs(receiver.TypesOfMappingFBs, aSubObjectIDs);
                }
                else if (handObject is ILogicalObject) // safety protocol device
                {
                    // The logical object's own children are scanned. Each device object among them
                    // can add up to three entries, CNF, MAP and PAR, all named after the device
                    // and parented to this application.
                    foreach (Guid subGuid in handObject.MetaObject.SubObjectGuids)
                    {
                        IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, subGuid).Object;
                        if (obj is IDeviceObject)
                        {
                            IDeviceObject deviceObj = (IDeviceObject)obj;
                            string stFBTypes = string.Empty;
                            string[] listFBTypes = null;
                            // The mapping FB list is stored as one comma-separated string; a
                            // missing item yields null and adds no references.
                            object result = IOHelpers.GetCustomItemFromDeviceObject(deviceObj, typeof(string), IOHelpers.TAGNAME_MAPP_FBLIST, IOHelpers.FORMATTER_TAGNAME_STRING);
                            if (result != null)
                            {
                                stFBTypes = (string)result;
                                // For example, "A,B" splits into "A" and "B". An empty string
                                // produces no references, because the split result is only used
                                // when the string is non-empty.
                                listFBTypes = stFBTypes.Split(',');
                                if (stFBTypes != string.Empty)
                                {
                                    AddLogicalIOExternalObjRefs(listFBTypes, aSubObjectIDs);
                                }

                            }

                            // FPARAMCODE
                            result = IOHelpers.GetCustomItemFromDeviceObject(deviceObj, typeof(byte[]), IOHelpers.TAGNAME_FPARAMCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                            // A CNF entry needs both the FPARAMCODE data and its SDD file; if
                            // either is missing, no CNF entry is added. The code is assigned to
                            // the aux object before its version and CRC are read for the entry.
                            if (result != null)
                            {
                                byte[] codeFPAR = (byte[])result;

                                result = IOHelpers.GetCustomItemFromDeviceObject(deviceObj, typeof(byte[]), IOHelpers.TAGNAME_FPAR_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                                if (result != null)
                                {
                                    byte[] sddFile = (byte[])result;
                                    SafetyProtParamAuxObject cnfAuxObj = new SafetyProtParamAuxObject(deviceObj, sddFile);
                                    cnfAuxObj.Code = codeFPAR;
                                    ObjectEntry cnfEntry = new ObjectEntry(deviceObj.MetaObject.Name, this.ObjectName, "CNF", cnfAuxObj.ObjectVersion, cnfAuxObj.ContentCRC);
                                    _currentEntries.Add(cnfEntry);
                                }
                            }

                            // MAPPINGCODE
                            result = IOHelpers.GetCustomItemFromDeviceObject(deviceObj, typeof(byte[]), IOHelpers.TAGNAME_MAPPINGCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                            // Same two-step lookup for the mapping: the MAPPINGCODE data and its
                            // SDD file must both be present before a MAP entry is built.
                            if (result != null)
                            {
                                byte[] codeMAPP = (byte[])result;

                                result = IOHelpers.GetCustomItemFromDeviceObject(deviceObj, typeof(byte[]), IOHelpers.TAGNAME_MAPP_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                                if (result != null)
                                {
                                    byte[] sddFile = (byte[])result;
                                    SafetyMappingAuxObject mapAuxObj = new SafetyMappingAuxObject(deviceObj, sddFile);
                                    mapAuxObj.Code = codeMAPP;
                                    ObjectEntry mapEntry = new ObjectEntry(deviceObj.MetaObject.Name, this.ObjectName, "MAP", mapAuxObj.ObjectVersion, mapAuxObj.ContentCRC);
                                    _currentEntries.Add(mapEntry);
                                }
                            }

                            // IPARAMCODE
                            result = IOHelpers.GetCustomItemFromDeviceObject(deviceObj, typeof(byte[]), IOHelpers.TAGNAME_IPARAMCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                            // The PAR entry has an empty version. Its CRC is the one
                            // CheckByteArrayAgainstIncludedCRC returns through its out parameter,
                            // and the entry is added whatever the method's bool result is.
                            if (result != null)
                            {
                                byte[] codeIPAR = (byte[])result;

                                bool bInclude = AbstractSafetyCodeObject.CheckByteArrayAgainstIncludedCRC(codeIPAR, out uint uDeviceCRC);
                                ObjectEntry parEntry = new ObjectEntry(deviceObj.MetaObject.Name, this.ObjectName, "PAR", string.Empty, uDeviceCRC);
                                _currentEntries.Add(parEntry);
                            }
                        }
                    }
                }

                // Merges this sub-object's references into the application-wide set as guid and
                // project-handle pairs.
                foreach (LMObjectIDs.GuidAndHandle aObject in aSubObjectIDs)
                {
                    aCurrentReferenceIDs.Add(aObject.SignGuid, aObject.ProjectHandle);
                }
            }
            // Second pass after all sub-objects. Each reference is read with its own project
            // handle, which may differ from the application's, and only SafetyExternalPOUObject
            // instances become entries.
            for (int i = 0; i < aCurrentReferenceIDs.Count; i++)
            {
                IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(aCurrentReferenceIDs[i].ProjectHandle, aCurrentReferenceIDs[i].SignGuid).Object;
                if (obj is SafetyExternalPOUObject)
                {
                    // The parent column of an external POU is the file name, with extension, of
                    // the project that holds it. For example, a project at "C:\x\Lib.project"
                    // gives "Lib.project".
                    FileInfo fileInfoPro = new FileInfo(APEnvironment.Engine.Projects.GetProjectByHandle(aCurrentReferenceIDs[i].ProjectHandle).Path);
                    string aFileNameWithExtension = fileInfoPro.Name;

                    SafetyExternalPOUObject sefeObject = (SafetyExternalPOUObject)obj;
                    // External POUs are always listed with the kind "FB", whatever POU they are.
                    ObjectEntry related = new ObjectEntry(sefeObject.ObjectName, aFileNameWithExtension, "FB", sefeObject.ObjectVersion, sefeObject.ContentCRC);
                    _currentEntries.Add(related);
                }
            }
        }

        /// <summary>
        /// Rebuilds _deviceEntries: the safety PLC node first, then one node for each device under
        /// a logical object that has a mapping SDD file, and finally a sort with
        /// DeviceTableNodeComparer.
        /// </summary>
        public void UpdateDeviceList()
        {
            _deviceEntries.Clear();
            string stName;
            string stIdent;
            string stCreator;
            // The PLC node is added even when no safety PLC is found; its name, ident and creator
            // then stay empty.
            ReadDeviceInfoFromSafetyPlc(out stName, out stIdent, out stCreator);
            SafetyAppDeviceTableNode safePlc = new SafetyAppDeviceTableNode("SAFEPLC", stName, stIdent, stCreator);
            _deviceEntries.Add(safePlc);

            Guid[] subObjectGuids = MetaObject.SubObjectGuids;
            foreach (Guid handGuid in subObjectGuids)
            {
                IObject handObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, handGuid).Object;
                // Only logical objects are searched; devices placed anywhere else do not appear in
                // the table.
                if (handObject is ILogicalObject) // domain
                {
                    foreach (Guid subGuid in handObject.MetaObject.SubObjectGuids)
                    {
                        IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, subGuid).Object;
                        if (obj is IDeviceObject)
                        {
                            IDeviceObject deviceObj = (IDeviceObject)obj;

                            // SDD file of mapping
                            object result = IOHelpers.GetCustomItemFromDeviceObject(deviceObj, typeof(byte[]), IOHelpers.TAGNAME_MAPP_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                            // Devices without a mapping SDD file are skipped entirely.
                            if (result != null)
                            {
                                byte[] sddFile = (byte[])result;
                                bool bFailSafe;
                                string stIdent_2;
                                string stCreator_2;
                                ReadDeviceInfoFromSddFile(sddFile, out bFailSafe, out stIdent_2, out stCreator_2);
                                string stTypeName;
                                // The failsafe flag from the SDD file is checked first, then the
                                // device identification type. For example, a non-failsafe device
                                // of type 152 becomes "XVARDEF", a failsafe device of type 152
                                // becomes "SAFEDEV", and any other device becomes "STDDEF".
                                if (bFailSafe)
                                {
                                    stTypeName = "SAFEDEV";
                                }
                                else if(152 == deviceObj.DeviceIdentification.Type)
                                {
                                    stTypeName = "XVARDEF";
                                }
                                else
                                {
                                    stTypeName = "STDDEF";
                                }
                                // The node name comes from the device object, while the ident and
                                // creator come from the SDD file.
                                SafetyAppDeviceTableNode device = new SafetyAppDeviceTableNode(stTypeName, deviceObj.MetaObject.Name, stIdent_2, stCreator_2);
                                _deviceEntries.Add(device);
                            }
                        }
                    }
                }
            }
            // Sorting happens once, after all nodes are added, so the PLC node's position depends
            // on the comparer.
            _deviceEntries.Sort(new DeviceTableNodeComparer());
        }

        /// <summary>
        /// retrieves device information from the current safety PLC
        /// </summary>
        /// <param name="stName">intermediate name of safety plc</param>
        /// <param name="stIdent">device ident of safety plc</param>
        /// <param name="stCreator">device vendor of safety plc</param>
        private void ReadDeviceInfoFromSafetyPlc(out string stName, out string stIdent, out string stCreator)
        {
            // The out values are assigned before the try, so every failure path still returns
            // empty strings.
            stName = string.Empty;
            stIdent = string.Empty;
            stCreator = string.Empty;
            try
            {
                // Walks two levels up: first the application's parent, then that parent's parent,
                // which is expected to be the device. The variable appParams holds the first
                // parent's guid.
                Guid appParams = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ObjectGuid).ParentObjectGuid;
                Guid parentGuid = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, appParams).ParentObjectGuid;
                IObject parentObj = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, parentGuid).Object;
                if (parentObj is IDeviceObject)
                {
                    IDeviceObject parentDevice = (IDeviceObject)parentObj;
                    // check if device is a safety plc and finally retrieve device information
                    if (4098 == parentDevice.DeviceIdentification.Type)
                    {
                        // The values are filled only when the identification type is 4098; any
                        // other device, or a parent that is not a device, leaves them empty.
                        stName = parentDevice.DeviceInfo.Name;
                        stIdent = parentDevice.DeviceIdentification.Version;
                        stCreator = parentDevice.DeviceInfo.Vendor;
                    }
                }
            }
            catch
            {
                // silent catch, nothing to show up for the user
            }
        }

        /// <summary>
        /// Parses the SDD bytes as XML in two separate navigations from the document root. The
        /// first reads the ident and creator under the device facet's info node; the second reads
        /// the failsafe attribute of the protocol type node.
        /// </summary>
        private void ReadDeviceInfoFromSddFile(byte[] abFile, out bool bFailSafe, out string stIdent, out string stCreator)
        {
            // Defaults returned when nodes are missing. If parsing throws, any values read before
            // the exception are kept.
            bFailSafe = false;
            stIdent = string.Empty;
            stCreator = string.Empty;
            try
            {
                MemoryStream stream = new MemoryStream(abFile);

                XPathDocument doc = new XPathDocument(stream);
                XPathNavigator nav = doc.CreateNavigator();
                // Each MoveToChild only advances on success, so a missing level leaves the
                // corresponding values at their defaults.
                if (nav.MoveToChild(SddStrings.NODE_DEVICE_FACET, string.Empty))
                {
                    if (nav.MoveToChild(SddStrings.NODE_INFO, string.Empty))
                    {
                        if (nav.MoveToChild(SddStrings.NODE_IDENT, string.Empty))
                        {
                            stIdent = nav.Value;
                            // The creator is looked up as a later sibling of the ident node, so it
                            // is read only if it follows the ident in the file.
                            if (nav.MoveToNext(SddStrings.NODE_CREATOR, string.Empty))
                            {
                                stCreator = nav.Value;
                            }
                        }
                    }
                }

                // A new navigator restarts from the root, because the first lookup left the cursor
                // on the ident or creator node.
                nav = doc.CreateNavigator();
                if (nav.MoveToChild(SddStrings.NODE_DEVICE_FACET, string.Empty))
                {
                    if (nav.MoveToChild(SddStrings.NODE_PROT_INFO, string.Empty))
                    {
                        if (nav.MoveToChild(SddStrings.NODE_PROT_TYPE, string.Empty))
                        {
                            // GetAttribute returns an empty string when the attribute is absent.
                            // TryParse then fails and leaves bFailSafe false, as it does for any
                            // text other than "true" or "false" in any letter case.
                            string failSafe = nav.GetAttribute(SddStrings.ATTR_FAILSAFE, string.Empty);
                            _ = bool.TryParse(failSafe, out bFailSafe);  
                        }
                    }
                }
            }
            catch
            {
                // silent catch, tolerate writing no device information to device table
            }
        }

        /// <summary>
        /// Pins the current entries. The application code is generated first, and the download CRC
        /// used below is read only after that call.
        /// </summary>
        public void PinCurrentList(string stPinName)
        {
            _GetApplicationCodeUnchecked(null);
            // manipulate crc of safety code for tests of pin creation
            if (PELTELOR.ElreVia.Safety.Test.TestHelper.DataManipulationManager != null)
            {
                // A test hook can replace the download CRC just before it is written into the pin.
                _uDownloadCrc = (uint)PELTELOR.ElreVia.Safety.Test.TestHelper.DataManipulationManager.ManipulateIncomingObject(_uDownloadCrc, "ManipulateDownloadCrcBeforeWritingToPin");
            }
            // sort object entries alphabetically to programs, gvls, fbs, tasks
            _currentEntries.Sort(new ObjectEntryComparer());

            byte[] pin;
            string stDescribeName;
            uint uDescribeRevision;
            DateTime dtPinDescribeDate;
            uint uDescribeAppCrc;
            uint uDescribeReqDownloadCrc;
            try
            {
                // CreatePin receives the previous _pinCode as well as the new name, entries and
                // CRC. _uPinDownloadCrc is updated only after both pin calls succeed.
                pin = EditorPinUtil.CreatePin(stPinName, _pinCode, _currentEntries, _uDownloadCrc);
                // Reads the descriptive values back from the newly created pin.
                EditorPinUtil.GetPinInfoContent(pin, out stDescribeName, out uDescribeRevision, out dtPinDescribeDate, out uDescribeAppCrc, out uDescribeReqDownloadCrc);
                _uPinDownloadCrc = _uDownloadCrc;
            }
            catch (ArgumentException)
            {
                // On an ArgumentException an error is reported and the method returns with none of
                // the pin fields below changed.
                IMessageService aMessageService = APEnvironment.Engine.MessageService;
                aMessageService.Error(StringsSafety.InternalErrorInPinningCode);
                return;
            }
            // set private pin values
            _pinCode = pin;
            _stPinName = stDescribeName;
            _uPinRevision = uDescribeRevision;
            _dtPin = dtPinDescribeDate;
            _uPinCrc = uDescribeAppCrc;
            _uDownloadCrc = uDescribeReqDownloadCrc;

        }

        /// <summary>
        /// Compares _pinCode with _currentEntries and rebuilds _comparedEntries. Each node gets the
        /// meta stub of the object with the same name, and the list is sorted at the end.
        /// </summary>
        public void Compare()
        {
            List<IObjectCompareEntry> result = null;
            try
            {
                result = EditorPinUtil.GetPinListDisplay(_pinCode, _currentEntries); ;
            }
            catch (ArgumentException)
            {
                IMessageService aMessageService = APEnvironment.Engine.MessageService;
                aMessageService.Error(StringsSafety.InternalErrorInPinningCode);
                // On failure, every open application editor whose object name matches this one,
                // ignoring case, has its view closed, is saved and is closed. The exception is
                // then rethrown.
                foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors())
                {
                    if (editor is SafetyApplicationEditor && editor is IEditorView)
                    {
                        SafetyApplicationObject appObj = ((SafetyApplicationEditor)editor).GetObjectToRead().Object as SafetyApplicationObject;
                        if (appObj != null && appObj.ObjectName.ToLowerInvariant() == this.ObjectName.ToLowerInvariant())
                        {
                            APEnvironment.Engine.Frame.CloseView((IEditorView)editor);
                            editor.Save(false);
                            APEnvironment.Engine.EditorManager.CloseEditor(editor);
                        }
                    }
                }
                // Rethrowing here leaves _comparedEntries as it was, because it is cleared only
                // after the compare succeeds.
                throw;
            }

            _comparedEntries.Clear();
            foreach (IObjectCompareEntry entry in result)
            {
                SafetyAppObjectTableNode node = new SafetyAppObjectTableNode(entry);
                _comparedEntries.Add(node);

                // find device name of code object
                Guid[] subObjectGuids = this.MetaObject.SubObjectGuids;
                foreach (Guid handGuid in subObjectGuids)
                {
                    IMetaObjectStub subObject = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, handGuid);

                    // The type test runs on the meta stub's ObjectType, so no full object has to
                    // be read to decide whether to look at its children.
                    if (typeof(ILogicalObject).IsAssignableFrom(subObject.ObjectType))
                    {
                        Guid[] objs = subObject.SubObjectGuids;
                        for (int i = 0; i < objs.Length; i++)
                        {
                            IMetaObjectStub io = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, objs[i]);
                            if (io != null && io.Name.ToLowerInvariant() == node.ObjectName.ToLowerInvariant())
                            {
                                node.MetaObjectStub = io;
                            }
                        }
                    }
                    else
                    {
                        if (subObject != null && subObject.Name.ToLowerInvariant() == node.ObjectName.ToLowerInvariant())
                        {
                            node.MetaObjectStub = subObject;
                        }
                    }
                }
            }
            // Sorted once after all nodes and stubs are set.
            _comparedEntries.Sort(new ObjectTableNodeComparer());
        }

        /// <summary>
        /// With a test manager present, DoManipulationNow is true only for the duration of the
        /// inner call and is reset afterwards. The collector that _GetSafetyCode returns is not
        /// used here.
        /// </summary>
        public void GetSafetyCode(out byte[] abyAppCode,
            out uint uAppCrc, out IApplicationPositions appPositions)
        {
            if (TestHelper.DataManipulationManager != null)
            {
                TestHelper.DataManipulationManager.DoManipulationNow = true;
                _GetSafetyCode(out abyAppCode, out uAppCrc, out appPositions);
                TestHelper.DataManipulationManager.DoManipulationNow = false;
            }
            else
            {
                _GetSafetyCode(out abyAppCode, out uAppCrc, out appPositions);
            }
        }

        #endregion

        #region AbstractSafetyCodeObject members

        /// <summary>
        /// Collects the application code, CRC and stream positions through a
        /// CheckedApplicationCollector. The pin must be readable for the positions to be set: on an
        /// ArgumentException from the pin, appPositions is null and null is returned.
        /// </summary>
        [SuppressMessage("AP.Naming", "MethodName")]
        private CheckedApplicationCollector _GetSafetyCode(out byte[] abyAppCode,
                out uint uAppCrc, out IApplicationPositions appPositions)
        {
            CheckedApplicationCollector cac = new CheckedApplicationCollector();
            _VisitApplicationCodeObjects(cac);
            // The code and CRC are assigned before the pin check, so those out values are set even
            // when the pin cannot be read.
            cac.GetCode(out abyAppCode, out uAppCrc);

            string aName;
            uint aRevision;
            DateTime aDate;

            try
            {
                // The values read here are discarded; the call only serves to check that _pinCode
                // can be parsed.
                EditorPinUtil.GetPinInfoContent(_pinCode, out aName, out aRevision, out aDate, out aRevision, out aRevision);
            }
            catch (ArgumentException)
            {
                appPositions = null;
                IMessageService aMessageService = APEnvironment.Engine.MessageService;
                aMessageService.Error(StringsSafety.InternalErrorInPinningCode);
                return null;
            }

            appPositions = SafetyInstances.CheckerService.NewApplicationPositions();
            bool bWasManipulated = false;

            // test functionallity
            if (TestHelper.DataManipulationManager != null && TestHelper.DataManipulationManager.DoManipulationNow)
            {
                var bManip = false;
                // The test hook decides whether the positions are manipulated; when it does, one
                // position is dropped from the list.
                bWasManipulated = (bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bManip, "GetSafetyCode_AdditionalObjects");
                if (bWasManipulated)
                {
                    // positionsList refers to the collector's own list, so the removal also
                    // changes cac's data.
                    List<ICodeObjectPositions> positionsList = cac._positionInStreamToObjectPosition;
                    // The middle element is removed: with 5 positions, index 2 is dropped; with 1
                    // position, index 0 is dropped.
                    int nObj = positionsList.Count / 2;
                    positionsList.RemoveAt(nObj);
                    appPositions.SetData(APEnvironment.Engine.Projects.PrimaryProject.Handle, this.ApplicationGuid, positionsList);
                }
            }

            if (!bWasManipulated)
            {
                // Normal path: all collected positions are stored under the primary project's
                // handle and this application's guid.
                appPositions.SetData(APEnvironment.Engine.Projects.PrimaryProject.Handle,
                                    this.ApplicationGuid, cac._positionInStreamToObjectPosition);
            }

            return cac;
        }
        #endregion
    }
}
