/*
 * Gathers the objects of one safety application into a single ordered list of safety code objects.
 * Collect loads every sub-object of the application and sorts them by name. It then appends to
 * AllObjects in a fixed sequence: external library function blocks (optional), project function
 * blocks, GVLs, the application's parameter and mapping objects if AddAppParamObjects was called
 * first, logical I/O and NVL objects, programs and finally tasks. When download sorting is
 * requested, helper classes put library and project function blocks in download order, and logical
 * I/O and NVL objects are ordered by module ID. Results build up in instance fields, and Collect
 * appends to them without clearing.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.Safety.POU;
using PELTELOR.ElreVia.Safety.GVL;
using PELTELOR.ElreVia.Safety.PlcLogic;
using PELTELOR.ElreVia.Safety.NetVar;
using PELTELOR.ElreVia.Safety.LogicalIO;

using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.Safety.Application
{
    public class SafetyObjectsCollector
    {
        #region Internal classes

        /// <summary>
        /// Orders objects by meta object name, ignoring case. If reading either name throws, for
        /// example because an object is null, the pair is treated as equal.
        /// </summary>
        private class ObjectNameComparer : IComparer<IObject>
        {
            #region IComparer<IObject> Members

            public int Compare(IObject x, IObject y)
            {
                try
                {
                    return string.Compare(x.MetaObject.Name, y.MetaObject.Name, true);
                }
                catch (Exception)
                {
                    return 0;
                }
            }

            #endregion
        }

        /// <summary>
        /// Sorts handlers by ascending module ID, so IDs 3 and 1 come out as 1 then 3. Equal IDs,
        /// and any pair that includes a null handler, compare as equal.
        /// </summary>
        private class LogicalIOAndNetVarDownloadComparer : IComparer<LogicalIOAndNetVarHandler>
        {
            #region IComparer<LogicalIOAndNetVarHandler> Members

            public int Compare(LogicalIOAndNetVarHandler x, LogicalIOAndNetVarHandler y)
            {
                if ((x != null) && (y != null))
                {
                    // ascending
                    if (x.GetModuleId() < y.GetModuleId())
                    {
                        return -1;
                    }
                    else if (y.GetModuleId() < x.GetModuleId())
                    {
                        return 1;
                    }
                }
                return 0;
            }

            #endregion
        }

        /// <summary>
        /// Wraps one logical I/O entry (a mapping plus its parameter object), one NVL sender or one
        /// NVL receiver, so all of them can be sorted together by module ID. Each constructor fills
        /// only its own fields and leaves the others null.
        /// </summary>
        private class LogicalIOAndNetVarHandler
        {
            private SafetyMappingAuxObject _mapping;
            private SafetyProtParamAuxObject _parameters;
            private SafetyNVLSenderObject _sender;
            private SafetyNVLReceiverObject _receiver;

            public LogicalIOAndNetVarHandler(SafetyMappingAuxObject mapping, SafetyProtParamAuxObject parameters)
            {
                _mapping = mapping;
                _parameters = parameters;
            }

            public LogicalIOAndNetVarHandler(SafetyNVLSenderObject sender)
            {
                _sender = sender;
            }

            public LogicalIOAndNetVarHandler(SafetyNVLReceiverObject receiver)
            {
                _receiver = receiver;
            }

            /// <summary>
            /// Takes the ID from the first object that is set, checking mapping, then sender, then
            /// receiver. A handler with none of them reports 0. The sender's first logical module
            /// ID is cast to int.
            /// </summary>
            public int GetModuleId()
            {
                if (_mapping != null)
                {
                    return _mapping.LogicalDeviceId;
                }
                else if (_sender != null)
                {
                    return (int)_sender.FirstLogicalModuleId;
                }
                else if (_receiver != null)
                {
                    return _receiver.LogicalModuleId;
                }
                return 0;
            }

            #region Properties

            public SafetyMappingAuxObject Mapping
            {
                get { return _mapping; }
            }

            public SafetyProtParamAuxObject Parameters
            {
                get { return _parameters; }
            }

            public SafetyNVLSenderObject Sender
            {
                get { return _sender; }
            }

            public SafetyNVLReceiverObject Receiver
            {
                get { return _receiver;  }
            }
            #endregion

        }

        #endregion

        private IMetaObject                 _metaObj;   // the metaObj of the safety application to collect the objects for
        /// <summary>
        /// The application's own mapping and parameter objects, set by AddAppParamObjects; while
        /// this is null, Collect adds neither.
        /// </summary>
        private LogicalIOAndNetVarHandler   _appParameters;
        /// <summary>
        /// Sub-objects of the application, loaded and sorted by name in Collect; every Collect
        /// helper walks this list.
        /// </summary>
        private List<IObject>               _subObjects = new List<IObject>();
        /// <summary>
        /// Library function blocks referenced by the application, stored as signature GUID and
        /// project handle pairs; SortExternals replaces this instance with one in download order.
        /// </summary>
        private LMObjectIDs                 _allExtObjRefs = new LMObjectIDs();
        /// <summary>
        /// The result list, appended to in the order in which Collect calls its helpers.
        /// </summary>
        private List<AbstractSafetyCodeObject> _allObjects = new List<AbstractSafetyCodeObject>();
        /// <summary>
        /// Logical I/O and NVL handlers, filled and optionally sorted by
        /// CollectLogicalIOAndNetVarObjects.
        /// </summary>
        private List<LogicalIOAndNetVarHandler> _logicalObjects = new List<LogicalIOAndNetVarHandler>();

        /// <summary>
        /// Rejects a null meta object or one whose sub-object GUID array is null. An empty array is
        /// accepted; the result then holds at most the application parameter objects.
        /// </summary>
        public SafetyObjectsCollector(IMetaObject appMetaObj)
        {
            if ((appMetaObj == null) || (appMetaObj.SubObjectGuids == null))
            {
                throw new ArgumentException("metaObj");
            }
            _metaObj = appMetaObj;
        }

        #region Members

        /// <summary>
        /// The order of the calls below fixes the order of AllObjects. For example, with externals
        /// included and sorting on, the list reads: external FBs in download order, project FBs,
        /// GVLs, app parameters then mapping, logical I/O and NVL objects by module ID, programs,
        /// then tasks.
        /// </summary>
        public void Collect(bool bIncludeExternals,
                            bool bSortForDownload)
        {
            // Stays empty unless externals are sorted for download. In that case SortExternals
            // fills it with the library FB names that CollectProjectFBs passes on to the project
            // FB ordering.
            List<string>   allLibraryFBNames = new List<string>();

            for (int i = 0; i < _metaObj.SubObjectGuids.Length; ++i)
            {
                _subObjects.Add(APEnvironment.ObjectMgr.GetObjectToRead(_metaObj.ProjectHandle, _metaObj.SubObjectGuids[i]).Object);
            }
            // This name order is the order that GVLs, programs, tasks, and unsorted FBs and
            // logical objects take in the result.
            _subObjects.Sort(new ObjectNameComparer());

            if(bIncludeExternals)
            {
                CollectExternals();
                if(bSortForDownload)
                {
                    SortExternals(out allLibraryFBNames);
                }
                // Only references that resolve to a SafetyExternalPOUObject reach the result;
                // references that don't resolve, or resolve to another kind of code object, are
                // skipped.
                for (int i = 0; i < _allExtObjRefs.Count; ++i)
                {
                    AbstractSafetyCodeObject safetyFb = AbstractSafetyCodeObject.GetCodeObject(_allExtObjRefs[i].SignGuid, _allExtObjRefs[i].ProjectHandle);
                    if (safetyFb != null && safetyFb is SafetyExternalPOUObject)
                    {
                        _allObjects.Add(safetyFb);
                    }
                }
            }

            CollectProjectFBs(bSortForDownload, allLibraryFBNames);

            CollectGVLs();

            // The application's own parameter and mapping objects are placed ahead of all logical
            // I/O objects.
            if (_appParameters != null)
            {
                _allObjects.Add(_appParameters.Parameters);
                _allObjects.Add(_appParameters.Mapping);
            }

            CollectLogicalIOAndNetVarObjects(bSortForDownload);
            CollectPrograms();
            CollectTaskObject();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Returns the collector's own list, not a copy, so any change the caller makes is seen by
        /// the collector.
        /// </summary>
        public List<AbstractSafetyCodeObject> AllObjects
        {
            get 
            { 
                List<AbstractSafetyCodeObject> ret = _allObjects;
                return ret;
            }
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// collects all safety FB objects from the project (external FBs), gets reference data and adds the external object refs to a 
        /// list for sorting (whole list sorting for download is done in SortExternals())
        /// </summary>
        private void CollectExternals()
        {
            // NVL senders, NVL receivers and user code objects each compute their reference data
            // first and then contribute their external references. The NVL objects also add the
            // library FBs named by their mapping FB types, plus the fixed activation and sender FB
            // types, or the receiver FB type.
            for (int i = 0; i < _subObjects.Count; ++i)
            {
                IObject subObject = _subObjects[i];
                LMObjectIDs extRefs = new LMObjectIDs();
                if (subObject is SafetyNVLSenderObject)
                {
                    SafetyNVLSenderObject sender = (SafetyNVLSenderObject)subObject;
                    sender.DetermineReferenceData();
                    extRefs = sender.ExternalObjectReferences;
                    // add function blocks
                    AddExternalObjRefs(sender.TypesOfMappingFBs);
                    AddExternalObjRefs(new string[] { NVLConstants.TypeActivateFB, NVLConstants.TypeSender });
                }
                else if (subObject is SafetyNVLReceiverObject)
                {
                    SafetyNVLReceiverObject receiver = (SafetyNVLReceiverObject)subObject;
                    receiver.DetermineReferenceData();
                    extRefs = receiver.ExternalObjectReferences;
                    // add function blocks
                    AddExternalObjRefs(receiver.TypesOfMappingFBs);
                    AddExternalObjRefs(new string[] { NVLConstants.TypeReceiver });
                }
                else if (subObject is AbstractSafetyUserCodeObject)
                {
                    AbstractSafetyUserCodeObject plcLogic = (AbstractSafetyUserCodeObject)subObject;
                    plcLogic.DetermineReferenceData();
                    extRefs = plcLogic.ExternalObjectReferences;
                }
                else if (subObject is ILogicalObject)
                {
                    // A logical object contributes FB names read from a custom item of each child
                    // device. The item is a comma-separated list, so "A,B" looks up library FBs
                    // named A and B; an empty string adds nothing.
                    Guid[]  subObjGuids = subObject.MetaObject.SubObjectGuids;
                    for (int j = 0; j < subObjGuids.Length; ++j)
                    {
                        IObject guidObject = APEnvironment.ObjectMgr.GetObjectToRead(subObject.MetaObject.ProjectHandle, subObjGuids[j]).Object;
                        if (guidObject is IDeviceObject)
                        {
                            string stMappingFBList = string.Empty;
                            string[] multipleValues = null;
                            object checkCustom = IOHelpers.GetCustomItemFromDeviceObject((IDeviceObject)guidObject, typeof(string), IOHelpers.TAGNAME_MAPP_FBLIST, IOHelpers.FORMATTER_TAGNAME_STRING);
                            if (checkCustom != null)
                            {
                                stMappingFBList = (string)checkCustom;
                                multipleValues = stMappingFBList.Split(',');
                                if (string.Empty != stMappingFBList)
                                {
                                    AddExternalObjRefs(multipleValues);
                                }
                            }
                        }
                    }
                }

                // add to total ExtObjRef list
                for (int j = 0; j < extRefs.Count; ++j)
                {
                    _allExtObjRefs.Add(extRefs[j].SignGuid, extRefs[j].ProjectHandle);
                }
            }
            // The merged list is sorted once, after all sub-objects are processed and before any
            // download ordering.
            _allExtObjRefs.Sort();
        }

        /// <summary>
        /// collects all safety FB objects from the project, sorts these objects for download and gets all sorted objects
        /// </summary>
        private void CollectProjectFBs(bool bSort, List<string> allLibFBNames)
        {
            // Only POUs whose meta info type is FunctionBlock are taken; programs are added later
            // by CollectPrograms.
            List<AbstractSafetyPOUObject>  fbList = new List<AbstractSafetyPOUObject>();
            // Get function blocks of the current application and put them in the list
            for (int i = 0; i < _subObjects.Count; ++i)
            {
                IObject subObject = _subObjects[i];
                if (subObject is AbstractSafetyPOUObject)
                {
                    AbstractSafetyPOUObject fb = (AbstractSafetyPOUObject)subObject;
                    if (CodeFormatObjectType.FunctionBlock == fb.ObjectMetaInfo.Type)
                    {
                        fbList.Add(fb);
                    }
                }
            }

            // Project FBs are put in download order only when sorting is requested; without bSort
            // they are added in name order.
            if (bSort)
            {
                // sort list: create a new instance to avoid sorting across applications in the download
                ProjectFBsDownloadOrderFixer downloadOrderFixer = new ProjectFBsDownloadOrderFixer(fbList, allLibFBNames);
                // The fixer receives the library FB names from SortExternals; when externals were
                // not sorted, that name list is empty.
                downloadOrderFixer.DetermineProperDownloadOrder();

                foreach (AbstractSafetyPOUObject fb in downloadOrderFixer.GetProperDownloadOrder())
                {
                    _allObjects.Add(fb);
                }
            }
            else
            {
                foreach (AbstractSafetyPOUObject fb in fbList)
                {
                    _allObjects.Add(fb);
                }
            }
        }

        private void CollectGVLs()
        {
            for (int i = 0; i < _subObjects.Count; ++i)
            {
                IObject subObject = _subObjects[i];
                if (subObject is SafetyGVLObject)
                {
                    _allObjects.Add((SafetyGVLObject)subObject);
                }
            }
        }

        /// <summary>
        /// collects and sorts all logical io and net var objects for download (if bSort is true)
        /// </summary>
        /// <param name="bSort"></param>
        private void CollectLogicalIOAndNetVarObjects(bool bSort)
        {
            // Nothing is collected here unless the meta object's object is a
            // SafetyApplicationObject.
            if (_metaObj.Object is SafetyApplicationObject)
            {
                for (int i = 0; i < _subObjects.Count; ++i)
                {
                    IObject subObject = _subObjects[i];
                    if (subObject is ILogicalObject)
                    {
                        Guid[] subGuids = subObject.MetaObject.SubObjectGuids;
                        SafetyApplicationObject appObj = (SafetyApplicationObject)_metaObj.Object;
                        // For each child of a logical object, the application supplies the mapping
                        // and communication parameter aux objects. A child produces a handler only
                        // when it has a mapping, and its parameter object, which may be null, goes
                        // into the same handler.
                        for (int j = 0; j < subGuids.Length; ++j)
                        {
                            // Get mapping and/or communication parameter auxiliary object
                            SafetyMappingAuxObject mappingAux = 
                                (SafetyMappingAuxObject)appObj.GetSafetyMappingObject(subGuids[j]);
                            SafetyProtParamAuxObject paramAux = 
                                (SafetyProtParamAuxObject)appObj.GetSafetyCommParameterObject(subGuids[j]);

                            // Metaobject needed for sorting
                            IMetaObject mObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObj.ProjectHandle, subGuids[j]).Object.MetaObject;
                            if (paramAux != null)
                            {
                                paramAux.MetaObject = mObject;
                            }

                            if (mappingAux != null)
                            {
                                mappingAux.MetaObject = mObject;
                                _logicalObjects.Add(new LogicalIOAndNetVarHandler(mappingAux, paramAux));
                            }
                        }
                    }
                    else if (subObject is SafetyNVLSenderObject)
                    {
                        _logicalObjects.Add(new LogicalIOAndNetVarHandler((SafetyNVLSenderObject)subObject));
                    }
                    else if (subObject is SafetyNVLReceiverObject)
                    {
                        _logicalObjects.Add(new LogicalIOAndNetVarHandler((SafetyNVLReceiverObject)subObject));
                    }
                }
                if (bSort)
                {
                    // Without sorting, handlers keep their discovery order: sub-objects in name
                    // order, then children in order within each logical object. List.Sort is not
                    // stable, so handlers with equal module IDs may come out in any order.
                    _logicalObjects.Sort(new LogicalIOAndNetVarDownloadComparer());
                }

                // Each handler adds its parameters before its mapping, so a logical device's
                // parameter object directly precedes its mapping.
                foreach (LogicalIOAndNetVarHandler logicalOrNetVarObj in _logicalObjects)
                {
                    if (logicalOrNetVarObj.Parameters != null)
                    {
                        _allObjects.Add(logicalOrNetVarObj.Parameters);
                    }
                    if (logicalOrNetVarObj.Mapping != null)
                    {
                        _allObjects.Add(logicalOrNetVarObj.Mapping);
                    }
                    if (logicalOrNetVarObj.Sender != null)
                    {
                        _allObjects.Add(logicalOrNetVarObj.Sender);
                    }
                    if (logicalOrNetVarObj.Receiver != null)
                    {
                        _allObjects.Add(logicalOrNetVarObj.Receiver);
                    }
                }
            }
        }

        /// <summary>
        /// Programs are appended after all logical I/O and NVL objects.
        /// </summary>
        private void CollectPrograms()
        {
            for (int i = 0; i < _subObjects.Count; ++i)
            {
                IObject subObject = _subObjects[i];
                if (subObject is AbstractSafetyPOUObject)
                {
                    AbstractSafetyPOUObject pouObject = (AbstractSafetyPOUObject)subObject;
                    if (CodeFormatObjectType.Program == pouObject.ObjectMetaInfo.Type)
                    {
                        _allObjects.Add(pouObject);
                    }
                }
            }
        }

        /// <summary>
        /// Task objects are appended last, after all other collected objects.
        /// </summary>
        private void CollectTaskObject()
        {
            for (int i = 0; i < _subObjects.Count; ++i)
            {
                IObject subObject = _subObjects[i];
                if (subObject is SafetyTaskObject)
                {
                    _allObjects.Add((SafetyTaskObject)subObject);
                }
            }
        }
        #endregion

        #region Public methodes
        #region ExtObjRefs modifiers
        /// <summary>
        /// finds the safety function blocks given by string[] in the libraries and adds them to the external object refs
        /// </summary>
        /// <param name="stTypeNames"></param>
        public void AddExternalObjRefs(string[] stTypeNames)
        {
            // Type names that cannot be found in a library are skipped. A found FB is added
            // together with the project handle of its library. A null array throws.
            for (int i = 0; i < stTypeNames.Length; i++)
            {
                Guid safetyFBHandle;
                int libraryProjectHandle;

                if (AbstractSafetyCodeObject.TryFindFBInLibrary(_metaObj, stTypeNames[i], out safetyFBHandle, out libraryProjectHandle) != null)
                {
                    _allExtObjRefs.Add(safetyFBHandle, libraryProjectHandle);
                }
            }
        }

        /// <summary>
        /// Both objects are given the application's own meta object, so neither may be null. This
        /// must be called before Collect for the objects to be included.
        /// </summary>
        public void AddAppParamObjects(SafetyMappingAuxObject mappObj, SafetyProtParamAuxObject protObj)
        {
            mappObj.MetaObject = _metaObj;
            protObj.MetaObject = _metaObj;

            _appParameters = new LogicalIOAndNetVarHandler(mappObj, protObj);
        }
        #endregion
        #endregion

        private void SortExternals(out List<string> allLibraryFBNames)
        {
            // Replaces _allExtObjRefs with the helper's ordered list and returns the names of
            // every library FB it handled, for use in the project FB ordering.
            LibraryFBsDownloadOrderFixer downloadOrderFixer = new LibraryFBsDownloadOrderFixer(_allExtObjRefs);
            downloadOrderFixer.DetermineProperDownloadOrder();

            _allExtObjRefs = downloadOrderFixer.GetProperDownloadOrder();
            allLibraryFBNames = downloadOrderFixer.GetAllLibraryFBNames();
        }
    }
}
