using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ProjectComparison;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Safety.LogicalIO;
using PELTELOR.ElreVia.Safety.POU;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyVersion;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.PLCLogicObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.OnlineUI;
using System.Diagnostics;
using PELTELOR.ElreVia.SafetyChecker.SafetyViews;

namespace PELTELOR.ElreVia.Safety.Application
{
    #region class DevObjectFindReplaceHelper
    /// <summary>
    /// This class delegates the search and replace works to the SafetyMappingObject of a device
    /// It implements IDeviceObjectFindReplaceFactory2 to search and replace the 
    /// SafetyMappingObject as an normal IFindReplace object
    /// It does not implement IObjectFactory because it was not used for creation
    /// </summary>
    [TypeGuid("{1D4383F9-E3BE-4C76-8D5C-0A55E31F6D46}")]
    public class DevObjectFindReplaceHelper : IDeviceObjectFindReplaceFactory2, IDeviceObjectFindReplaceFactory, IFindReplace, ISupportRefactoring
    {
        /// <summary>
        /// Empty constructor
        /// </summary>
        public DevObjectFindReplaceHelper() { }

        #region IDeviceObjectFindReplaceFactory implementation
        /// <summary>
        /// interface method
        /// </summary>
        /// <param name="mo"></param>
        /// <returns></returns>
        public bool GetMatch(IMetaObject mo)
        {
            // Reports a match only when the object is a device that lies under a safety
            // application. A null meta object never matches.
            if (mo != null)
            {
                IDeviceObject devObject;
                SafetyApplicationObject safetyApp;
                SafetyApplicationObject.IoHelper.CheckIfDevObjUnderSafetyApplication(mo.ObjectGuid, mo.ProjectHandle, out devObject, out safetyApp);
                if (safetyApp != null && devObject != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// interface method - has no function here
        /// </summary>
        /// <returns></returns>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            // Returns null. The overload that takes the meta object is the one that returns the
            // searchable text.
            SearchableTextBlock[] ret = null;
            return ret;
        }

        /// <summary>
        /// interface method - has no function here
        /// </summary>
        /// <param name="nPosition"></param>
        /// <param name="nLength"></param>
        /// <param name="stReplacement"></param>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            // empty, Replace(nPosition, nLength, stReplacement, mMeta) should be called
        }
        #endregion IDeviceObjectFindReplaceFactory implementation

        #region ISupportRefactoring implementation
        /// <summary>
        /// interface method - has no function here
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        public bool Supports(Type operation)
        {
            return false;
        }
        /// <summary>
        /// interface method - has no function here
        /// </summary>
        /// <param name="refactoringEvent"></param>
        /// <param name="crossReferences"></param>
        /// <returns></returns>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
        {
            return false;
        }
        #endregion ISupportRefactoring implementation

        #region IDeviceObjectFindReplaceFactory2 implementation
        /// <summary>
        /// interface method - has no function here
        /// </summary>
        /// <param name="refactoringEvent"></param>
        /// <param name="crossReferences"></param>
        /// <param name="mo"></param>
        /// <returns></returns>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, IMetaObject mo)
        {
            return Perform(refactoringEvent, crossReferences);
        }

        /// <summary>
        /// interface method - has no function here
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="mo"></param>
        /// <returns></returns>
        public bool Supports(Type operation, IMetaObject mo)
        {
            return Supports(operation);
        }

        /// <summary>
        /// interface method - delegates this work to the SafetyMappingObject class
        /// </summary>
        /// <param name="nPosition"></param>
        /// <param name="nLength"></param>
        /// <param name="bWord"></param>
        /// <param name="mo"></param>
        /// <returns></returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord, IMetaObject mo)
        {
            if (mo != null)
            {
                IDeviceObject devObject;
                SafetyApplicationObject safetyApp;
                SafetyApplicationObject.IoHelper.CheckIfDevObjUnderSafetyApplication(mo.ObjectGuid, mo.ProjectHandle, out devObject, out safetyApp);
                // Content is read from the device's safety mapping object. For an object outside a
                // safety application, or one without a mapping, an empty string is returned.
                if (safetyApp != null)
                {
                    IObject mapObj = SafetyApplicationObject.GetSafetyMappingObject(mo);
                    if (mapObj != null)
                    {
                        return mapObj.GetContentString(ref nPosition, ref nLength, bWord);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// interface method - delegates this work to the SafetyMappingObject class
        /// </summary>
        /// <param name="nPosition"></param>
        /// <param name="mo"></param>
        /// <returns></returns>
        public string GetPositionText(long nPosition, IMetaObject mo)
        {
            if (mo != null)
            {
                IDeviceObject devObject;
                SafetyApplicationObject safetyApp;
                SafetyApplicationObject.IoHelper.CheckIfDevObjUnderSafetyApplication(mo.ObjectGuid, mo.ProjectHandle, out devObject, out safetyApp);
                if (safetyApp != null)
                {
                    IObject mapObj = SafetyApplicationObject.GetSafetyMappingObject(mo);
                    if (mapObj != null)
                    {
                        return mapObj.GetPositionText(nPosition);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// interface method - delegates this work to the SafetyMappingObject class
        /// </summary>
        /// <param name="mo"></param>
        /// <returns></returns>
        public SearchableTextBlock[] GetSearchableTextBlocks(IMetaObject mo)
        {
            if (mo != null)
            {
                IDeviceObject devObject;
                SafetyApplicationObject safetyApp;
                SafetyApplicationObject.IoHelper.CheckIfDevObjUnderSafetyApplication(mo.ObjectGuid, mo.ProjectHandle, out devObject, out safetyApp);
                if (safetyApp != null)
                {
                    IFindReplace findRepl = SafetyApplicationObject.GetSafetyMappingObject(mo) as IFindReplace;
                    if (findRepl != null)
                    {
                        return findRepl.GetSearchableTextBlocks();
                    }
                }
            }
            return null;
        }

        // used for list of already replaced IOs and its IOs which needs to be updated later on document operations
        static Dictionary<Guid, List<StoredReplacement>> s_dictIoDevicesToUpdateLater = new Dictionary<Guid, List<StoredReplacement>>();
        /// <summary>
        /// Holds one pending replacement: the position, length and new text, exactly as they were
        /// passed to Replace.
        /// </summary>
        private class StoredReplacement
        {
            long _nPosition;
            int _lenght;
            string _replacement;

            private StoredReplacement() { }
            public StoredReplacement(long position, int length, string replacement)
            {
                _nPosition = position;
                _lenght = length;
                _replacement = replacement;
            }

            public long Position { get { return _nPosition; } }
            public int Length { get { return _lenght; } }
            public string Replacement { get { return _replacement; } }
        }

        /// <summary>
        /// interface method - delegates this work to the SafetyMappingObject class
        /// </summary>
        /// <param name="nPosition"></param>
        /// <param name="nLength"></param>
        /// <param name="stReplacement"></param>
        /// <param name="mo"></param>
        public void Replace(long nPosition, int nLength, string stReplacement, IMetaObject mo) 
        {
            if (mo != null)
            {
                IDeviceObject devObject;
                SafetyApplicationObject safetyApp;
                SafetyApplicationObject.IoHelper.CheckIfDevObjUnderSafetyApplication(mo.ObjectGuid, mo.ProjectHandle, out devObject, out safetyApp);
                if (safetyApp != null)
                {
                    ISafetyMappingObject mappObj = SafetyApplicationObject.GetSafetyMappingObject(mo);
                    IFindReplace findRepl = mappObj as IFindReplace;
                    // The auxiliary cast may yield null. In that case no replace check applies and
                    // every replacement is queued.
                    SafetyMappingAuxObject mapAuxObject = mappObj as SafetyMappingAuxObject;
                    if (mappObj != null && findRepl != null)
                    {
                        // A replacement that the auxiliary mapping object refuses aborts with a
                        // SafetyException, and nothing is queued for it.
                        if ((mapAuxObject != null) && (!mapAuxObject.IsReplaceAllowed(nPosition, nLength, stReplacement)))
                        {
                            throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
                        }

                        // The project structure is subscribed only when the first replacement for
                        // this device is recorded. Removing the handler before adding it keeps at
                        // most one subscription of this instance's handler on the structure.
                        if (!s_dictIoDevicesToUpdateLater.ContainsKey(mo.ObjectGuid))
                        {
                            IProjectStructure ps = APEnvironment.ObjectMgr.GetProjectStructure(mo.ProjectHandle);
                            ps.Changed -= OnProjectStructureChanged;
                            ps.Changed += OnProjectStructureChanged;
                        }

                        // memorize mapping object replaced in tree and update later on project structure change
                        AddOneEntryToDict(mo.ObjectGuid, new StoredReplacement(nPosition, nLength, stReplacement));
                    }
                }
            }
        }

        /// <summary>
        /// Drops all pending replacements for the device. They will not be replayed on later
        /// structure changes.
        /// </summary>
        internal static void RemoveIOFromList(Guid ioToRemove)
        {
            if (s_dictIoDevicesToUpdateLater.ContainsKey(ioToRemove))
            {
                s_dictIoDevicesToUpdateLater.Remove(ioToRemove);
            }
        }

        /// <summary>
        /// Removes only the newest entry for the device, and removes the key once its list is
        /// empty. It does nothing if the device is unknown.
        /// </summary>
        static void RemoveLastEntryFromDictList(Guid ioToRemove)
        {
            // remove result from list
            if (s_dictIoDevicesToUpdateLater.ContainsKey(ioToRemove))
            {
                List<StoredReplacement> list;
                s_dictIoDevicesToUpdateLater.TryGetValue(ioToRemove, out list);
                if (list.Count > 0)
                {
                    list.RemoveAt(list.Count - 1);
                }

                if (list.Count == 0)
                {
                    s_dictIoDevicesToUpdateLater.Remove(ioToRemove);
                }
            }
        }

        /// <summary>
        /// Appends to the device's list, creating the list on first use, so the entries keep the
        /// order in which the calls were made.
        /// </summary>
        static void AddOneEntryToDict(Guid ioToAdd, StoredReplacement replacementToAdd)
        {
            if (s_dictIoDevicesToUpdateLater.ContainsKey(ioToAdd))
            {
                // add result to list
                List<StoredReplacement> list;
                s_dictIoDevicesToUpdateLater.TryGetValue(ioToAdd, out list);
                list.Add(replacementToAdd);
            }
            else
            {
                // create list and add result to it
                List<StoredReplacement> list = new List<StoredReplacement>();
                list.Add(replacementToAdd);
                s_dictIoDevicesToUpdateLater.Add(ioToAdd, list);
            }
        }

        void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            foreach (IPSChange psChange in e.Changes)
            {
                Guid affectedItem = psChange.AffectedNode.ObjectGuid;
                // Lookups here always use the primary project's handle, not the handle of the
                // object the replacement was recorded for.
                int ownerHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                if (s_dictIoDevicesToUpdateLater.ContainsKey(affectedItem))
                {
                    SafetyApplicationObject safetyApp = null;
                    IDeviceObject devObject;
                    ISafetyMappingObject mappObj = null;
                    List<StoredReplacement> list;
                    if (s_dictIoDevicesToUpdateLater.TryGetValue(affectedItem, out list))
                    {
                        if (list.Count > 0)
                        {
                            SafetyApplicationObject.IoHelper.CheckIfDevObjUnderSafetyApplication(affectedItem, ownerHandle, out devObject, out safetyApp);
                            if (safetyApp != null)
                            {
                                mappObj = safetyApp.GetSafetyMappingObject(affectedItem);
                            }

                            IFindReplace findRepl = mappObj as IFindReplace;

                            // The loop runs from the newest stored replacement back to the oldest.
                            // Each pass removes the last list entry, so index i always points at
                            // the current last element and the list empties itself. The stored
                            // replacements are replayed in the reverse order from the one in which
                            // Replace recorded them.
                            for (int i = list.Count - 1; i >= 0; i--)
                            {
                                StoredReplacement repl = list[i];
                                if (findRepl != null)
                                {
                                    findRepl.Replace(repl.Position, repl.Length, repl.Replacement);
                                }
                                // This removes exactly the entry just replayed, because entry i is
                                // always the last one at this point. Once the list is empty, the
                                // device key is removed from the dictionary as well.
                                RemoveLastEntryFromDictList(affectedItem);
                            }
                        }
                    }

                    // The changed mapping object is written back to the safety application only
                    // after all pending replacements for this device have been replayed on it.
                    if ((safetyApp != null) && (mappObj != null))
                    {
                        safetyApp.SetSafetyMappingObject(mappObj, affectedItem);
                    }
                }
                else
                {
                    // The handler is detached only when a change arrives for a node that is not
                    // tracked and no replacements are pending for any device. A change for a
                    // tracked device never detaches it.
                    if(s_dictIoDevicesToUpdateLater.Count == 0) // remove eventhandler after last update
                    {
                        IProjectStructure ps = APEnvironment.ObjectMgr.GetProjectStructure(ownerHandle);
                        ps.Changed -= OnProjectStructureChanged;
                    }
                }
            }
        }
        #endregion IDeviceObjectFindReplaceFactory2 implementation

    }
    #endregion class DevObjectFindReplaceHelper

    #region class SafetyApplicationObjectFactory
    /// <summary>
    /// </summary>
    [TypeGuid("{1F122C90-6700-4537-9B32-E66E46C2E62B}")]
    [StorageVersionAttribute("3.4.4.70")]
    public class SafetyApplicationObjectFactory : IObjectFactory2, IObjectFactory
    {
        // here defined as member, because it is used often 
        private SafetyApplicationWizardPage _wizardPage;

        /// <summary>
        /// </summary>
        public SafetyApplicationObjectFactory()
        {
            _wizardPage = new SafetyApplicationWizardPage();
        }
        /// <summary>
        /// </summary>
        public System.Windows.Forms.Control WizardPage
        {
            get { return _wizardPage; }
        }
        /// <summary>
        /// </summary>
        public System.Windows.Forms.Control ObjectNameControl
        {
            get { return _wizardPage.ObjectNameControl; }
        }

        /// <summary>
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public Type[] EmbeddedObjectTypes
        {
            // Returning null means no other object types can be embedded in a safety application.
            get { return null; }   // bugfix #10321 Hub+Application -> not allowed to contain another of them        
        }

        /// <summary>
        /// </summary>
        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public Guid Namespace
        {
            get { return AbstractSafetyObject.NamespaceGuid; }
        }

        /// <summary>
        /// </summary>
        public Type ObjectType
        {
            get
            {
                return typeof(SafetyApplicationObject);
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="objPotParent"></param>
        /// <returns></returns>
        public bool AcceptsParentObject(IObject objPotParent)
        {
            // A safety application is accepted only under an acceptable parent that has no sub
            // objects yet.
            return SafetyApplicationObject.AcceptableAsParent(objPotParent) && objPotParent.MetaObject.SubObjectGuids.Length == 0;
        }

        /// <summary>
        /// </summary>
        public string Name
        {
            get
            {
                return StringsSafety.S_APP_TYPE;
            }
        }

        /// <summary>
        /// </summary>
        public string ObjectBaseName
        {
            get
            {
                return UniqueNewAppName(StringsSafety.S_APP_INST);
            }
        }

        /// <summary>
        /// </summary>
        public string Description
        {
            get
            {
                return StringsSafety.S_APP_DESC;
            }
        }

        /// <summary>
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return APEnvironment.SafetyColors.Icons.SafetyIconApplication;
            }
        }

        /// <summary>
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get
            {
                return APEnvironment.SafetyColors.Icons.SafetyIconApplicationLarge;
            }
        }

        internal static string UniqueNewAppName(string basename)
        {
            string stTrial = basename;

            return stTrial;
        }


        /// <summary>
        /// </summary>
        /// <param name="stBatchArguments"></param>
        /// <returns></returns>
        public IObject Create(string[] stBatchArguments)
        {
            // The batch arguments must hold at least two entries: index 0 is the name and index 1
            // is the comment. This is the same layout that CreateBatchArgumentsFromWizardPage
            // produces.
            SafetyApplicationObject safetyApp = new SafetyApplicationObject();
            safetyApp.ObjectName = stBatchArguments[0];
            safetyApp.ObjectComment = stBatchArguments[1];
            safetyApp.CreateApplicationParametersInitially();
            safetyApp.CommitObjectChange(null);
            return safetyApp;
        }

        /// <summary>
        /// </summary>
        /// <returns></returns>
        public IObject Create()
        {
            SafetyApplicationObject safety = new SafetyApplicationObject();
            safety.ObjectName = _wizardPage.ObjectNameControl.Text;
            safety.ObjectComment = _wizardPage.Comment;
            safety.CreateApplicationParametersInitially();
            safety.CommitObjectChange(null);
            return safety;
        }

        /// <summary>
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        public void EditObject(int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            Debug.Assert(mos != null);
            Debug.Assert(APEnvironment.Engine.Frame != null);

            Guid guid = GetDefaultEditorViewFactory(mos);
            APEnvironment.Engine.Frame.OpenEditorView(mos, guid, null);
        }

        static Guid GetDefaultEditorViewFactory(IMetaObjectStub mos)
        {
            Debug.Assert(mos != null);
            Debug.Assert(APEnvironment.Engine.Frame != null);

            Type type = mos.ObjectType;
            Type[] embeddedTypes = mos.EmbeddedObjectTypes;
            Guid guid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, embeddedTypes);
            return guid;
        }

        /// <summary>
        /// Is called after the created object is inserted into the project
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="guidObject"></param>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            IObject obj = null;
            IObject safetyobj = ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToModify(nProjectHandle, guidObject).Object;
            SafetyApplicationObject safetyApp = safetyobj as SafetyApplicationObject;
            if (safetyApp != null && safetyApp.MetaObject != null)
            {
                // All further newly created SafetyPLC's should use default ExecutionVersion
                safetyApp.SetDefaultExecutionVersion();
                safetyApp.CommitObjectChange(null);
                ((IObjectManager)APEnvironment.ObjectMgr).SetObject(safetyApp.MetaObject, true, null);
            }

            // std lib objects
            try
            {
                // Any failure to create the standard library manager is swallowed. The application
                // is then created without it.
                obj = APEnvironment.CreateStdLibmanObject();
            }
            catch
            {
            }

            if (obj != null)
            {
                Guid guidNewStd = ((IObjectManager)APEnvironment.ObjectMgr).AddObject(nProjectHandle, guidObject, Guid.NewGuid(), obj, StringsSafety.STD_LIBMAN_INST, -1);
            }

            // create task object and logical io folder object 

            SafetyTaskObjectFactory safetyTaskFactory = new SafetyTaskObjectFactory();
            SafetyTaskObject safetyTask = (SafetyTaskObject)safetyTaskFactory.Create();

            // The task is inserted first. Its name is then set again and committed through the
            // task editor.
            Guid guidNewSafetyTask = ((IObjectManager)APEnvironment.ObjectMgr).AddObject(nProjectHandle, guidObject, Guid.NewGuid(), safetyTask, StringsSafety.S_TASK_NAME, -1);
            safetyTask.ObjectName = StringsSafety.S_TASK_NAME;
            SafetyTaskEditor.DoCommitObjectChange(safetyTask, null);

            ILogicalObject logicalIoObj = APEnvironment.CreateLogicalObject();

            // The logical I/O folder is the last child to be added, after the library manager and
            // the task.
            Guid guidNewLogical = ((IObjectManager)APEnvironment.ObjectMgr).AddObject(nProjectHandle, guidObject, Guid.NewGuid(), logicalIoObj, StringsSafety.S_LOGICALIO_FOLDER, -1);
            // Do not open Device Editor View for logical IO object
        }

        /// <summary>
        /// </summary>
        /// <param name="wizardPage"></param>
        /// <returns></returns>
        public string[] CreateBatchArgumentsFromWizardPage(System.Windows.Forms.Control wizardPage)
        {
            string[] stsBatchArguments = new string[2];
            stsBatchArguments[0] = ((SafetyApplicationWizardPage)wizardPage).ObjectNameControl.Text;
            stsBatchArguments[1] = ((SafetyApplicationWizardPage)wizardPage).Comment;
            return stsBatchArguments;
        }

        /// <summary>
        /// </summary>
        /// <param name="wizardPage"></param>
        /// <param name="stsArguments"></param>
        public void AssignBatchArgumentsToWizardPage(System.Windows.Forms.Control wizardPage, string[] stsArguments)
        {
            ((SafetyApplicationWizardPage)wizardPage).ObjectNameControl.Text = stsArguments[0];
            ((SafetyApplicationWizardPage)wizardPage).Comment = stsArguments[1];
        }

        /// <summary>
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="guidObject"></param>
        /// <param name="stsArguments"></param>
        public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
        {
            ObjectCreated(nProjectHandle, guidObject);
        }
    }
    #endregion class SafetyApplicationObjectFactory

    #region class LibraryFBsDownloadOrderFixer
    /// <summary>
    /// Library function blocks must be downloaded in a special order
    /// First the library function blocks which does not call any other function blocks must be downloaded
    /// To guarantee that the lib of a not SILxxx device will be recompiled on safe project lib switch
    /// </summary>
    public class LibraryFBsDownloadOrderFixer
    {
        LMObjectIDs _allExtObjRefs;
        LMObjectIDs _properOrder;
        List<string> _allLibFBNames;

        /// <summary>
        /// </summary>
        /// <param name="allExtObjRefs"></param>
        public LibraryFBsDownloadOrderFixer(LMObjectIDs allExtObjRefs)
        {
            _allExtObjRefs = allExtObjRefs;
            _properOrder = new LMObjectIDs();
            _allLibFBNames = new List<string>();
        }
        /// <summary>
        /// </summary>
        /// <returns></returns>
        public LMObjectIDs GetProperDownloadOrder()
        {
            return _properOrder;
        }

        /// <summary>
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllLibraryFBNames()
        {
            return _allLibFBNames;
        }

        /// <summary>
        /// Returns true only if the block is found in callList and every type it uses, compared in
        /// upper case, is already in alreadyIn. A block that is not in callList returns false, with
        /// an empty name.
        /// </summary>
        [SuppressMessage("AP.Naming", "MethodName")]
        private bool bAllMyFBsAlreadyInList(Guid guid, int nHandle, List<LibFBCallsOfType> callList, List<string> alreadyIn, out string stName)
        {
            stName = string.Empty;
            foreach (LibFBCallsOfType it in callList)
            {
                if (guid == it.guid && nHandle == it.handle)
                {
                    stName = it.stName;
                    foreach (string name in it.CallsFBs)
                    {
                        if (!alreadyIn.Contains(name.ToUpper()))
                            return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// </summary>
        public void DetermineProperDownloadOrder()
        {
            List<LibFBCallsOfType> ExtLibraryFBCallList = new List<LibFBCallsOfType>();
            {
                LMObjectIDs listOfExtPous = new LMObjectIDs();
                for (int i = 0; i < _allExtObjRefs.Count; i++)
                {
                    // Function blocks are always ExtPou's
                    AbstractSafetyCodeObject codeObject = AbstractSafetyCodeObject.GetCodeObject(_allExtObjRefs[i].SignGuid, _allExtObjRefs[i].ProjectHandle);
                    if (codeObject != null && (codeObject is SafetyExternalPOUObject))
                    {
                        // determine all other calls (FBs) inside my body - save names of these calls
                        SafetyExternalPOUObject extPou = (SafetyExternalPOUObject)codeObject;
                        ISafetyVarDeclObject declObj = extPou.Interface;
                        LibFBCallsOfType lfbcot;
                        lfbcot.guid = _allExtObjRefs[i].SignGuid;
                        lfbcot.handle = _allExtObjRefs[i].ProjectHandle;
                        // Names are compared in upper case throughout, so "Timer" and "TIMER"
                        // count as the same block.
                        lfbcot.stName = extPou.ObjectName.ToUpper();
                        lfbcot.CallsFBs = new List<string>();
                        foreach (ISafetyDeclarationTableEntry decl in declObj.TableEntries)
                        {
                            // Every declared type that is not a base type counts as a call,
                            // whether or not it is a function block in this list. A type that is
                            // never added to the name list keeps its block out of the ordered
                            // passes, so that block is appended at the end.
                            if (!SafetyTypes.IsBaseType(decl.Type))
                            {
#pragma warning disable IDE0037 // Die Memberzugriffe können reduziert werden
                                lfbcot.CallsFBs.Add(decl.Type.ToUpper());
#pragma warning restore IDE0037 // Die Memberzugriffe können reduziert werden
                            }
                        }
                        ExtLibraryFBCallList.Add(lfbcot);
                        listOfExtPous.Add(_allExtObjRefs[i].SignGuid, _allExtObjRefs[i].ProjectHandle);
                    }
                }

                // Blocks whose interface uses no non-base types form the first layer of the order,
                // in input order.
                foreach (LibFBCallsOfType it in ExtLibraryFBCallList)
                {
                    // all FBs which have no FB calls inside are added first
                    if (it.CallsFBs.Count == 0)
                    {
                        _properOrder.Add(it.guid, it.handle);
                        _allLibFBNames.Add(it.stName.ToUpper());
                        listOfExtPous.Remove(it.guid, it.handle);
                    }
                }

                // now all other FBs
                if (_allLibFBNames.Count == 0)
                {
                    // no fast start, there are only lib FBs with cross dependencies
                    // add all remaining FBs to the end of the library
                    for (int i = 0; i < listOfExtPous.Count; i++)
                    {
                        _properOrder.Add(listOfExtPous[i].SignGuid, listOfExtPous[i].ProjectHandle);
                    }
                }
                else
                {
                    // exec over max. lib depth 
                    for (int inner = 0; inner <= 100; inner++)
                    {
                        // check remaining list of FBs
                        LMObjectIDs todoNow = new LMObjectIDs();
                        List<string> todoNames = new List<string>();
                        for (int i = 0; i < listOfExtPous.Count; i++)
                        {
                            Guid guid = listOfExtPous[i].SignGuid;
                            int nHandle = listOfExtPous[i].ProjectHandle;
                            string stName;

                            // check if we can add this remainig lib FB at the end of lib (all called FBs already in the lib)
                            if (bAllMyFBsAlreadyInList(guid, nHandle, ExtLibraryFBCallList, _allLibFBNames, out stName))
                            {
                                todoNow.Add(guid, nHandle);
                                todoNames.Add(stName);
                            }
                        }

                        // now add all FBs with all called FBs already in the lib
                        for (int j = 0; j < todoNow.Count; j++)
                        {
                            _properOrder.Add(todoNow[j].SignGuid, todoNow[j].ProjectHandle);
                            listOfExtPous.Remove(todoNow[j].SignGuid, todoNow[j].ProjectHandle);
                        }
                        // memorize FB names in lib
                        for (int j = 0; j < todoNames.Count; j++)
                        {
                            _allLibFBNames.Add(todoNames[j].ToUpper());
                        }

                        // latest test if ready
                        if (listOfExtPous.Count <= 0)
                        {
                            break;  // finished
                        }
                    }

                    // add all FBs which could not been put into the lib - they should have cross-referencing FB calls
                    for (int i = 0; i < listOfExtPous.Count; i++)
                    {
                        _properOrder.Add(listOfExtPous[i].SignGuid, listOfExtPous[i].ProjectHandle);
                    }
                }
            }
        }   // end of DetermineProperDownloadOrder
    }       // end of class LibraryFBsDownloadOrderFixer
    #endregion class LibraryFBsDownloadOrderFixer

    #region class ProjectFBsDownloadOrderFixer
    /// <summary>
    /// Project defined function blocks must be downloaded in a special order
    /// First the function blocks which does not call any other project defined function blocks must be downloaded
    /// </summary>
    public class ProjectFBsDownloadOrderFixer
    {
        List<AbstractSafetyPOUObject> _allProjectFBObjects;
        List<AbstractSafetyPOUObject> _properOrder;
        List<string> _allLibFBNames;

        /// <summary>
        /// </summary>
        /// <param name="allFBObjects"></param>
        /// <param name="allLibFBNames"></param>
        public ProjectFBsDownloadOrderFixer(List<AbstractSafetyPOUObject> allFBObjects, List<string> allLibFBNames)
        {
            _allProjectFBObjects = allFBObjects;
            _allLibFBNames = allLibFBNames;
            _properOrder = new List<AbstractSafetyPOUObject>();
        }

        /// <summary>
        /// </summary>
        /// <returns></returns>
        public List<AbstractSafetyPOUObject> GetProperDownloadOrder()
        {
            return _properOrder;
        }

        [SuppressMessage("AP.Naming", "MethodName")]
        private bool bAllMyFBsAlreadyInList(AbstractSafetyPOUObject pou, List<ProjectFBCallsOfType> callList, List<string> alreadyIn)
        {
            foreach (ProjectFBCallsOfType it in callList)
            {
                if (pou == it.PouFB)
                {
                    foreach (string name in it.CallsFBs)
                    {
                        if (!alreadyIn.Contains(name.ToUpper()))
                            return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// </summary>
        public void DetermineProperDownloadOrder()
        {
            List<ProjectFBCallsOfType> ProjectFBCallList = new List<ProjectFBCallsOfType>();
            List<AbstractSafetyPOUObject> listOfProjectPous = new List<AbstractSafetyPOUObject>();
            List<string> tempAllProjectFBNameList = new List<string>();

            for (int i = 0; i < _allProjectFBObjects.Count; i++)
            {
                // determine all other calls (FBs) inside my body - save names of these calls
                ISafetyVarDeclObject declObj = (_allProjectFBObjects[i]).Interface;
                ProjectFBCallsOfType pfbcot;
                pfbcot.PouFB = _allProjectFBObjects[i];
                pfbcot.CallsFBs = new List<string>();
                foreach (ISafetyDeclarationTableEntry decl in declObj.TableEntries)
                {
                    // Library FB names are excluded here, so only calls to other project types
                    // hold a block back.
                    if (!SafetyTypes.IsBaseType(decl.Type) && !_allLibFBNames.Contains(decl.Type.ToUpper()))
                    {
                        pfbcot.CallsFBs.Add(decl.Type.ToUpper());
                    }
                }
                ProjectFBCallList.Add(pfbcot);
                listOfProjectPous.Add(_allProjectFBObjects[i]);
            }

            // Project blocks with no project-level calls come first, in input order.
            foreach (ProjectFBCallsOfType it in ProjectFBCallList)
            {
                // all FBs which have no FB calls inside are added first
                if (it.CallsFBs.Count == 0)
                {
                    _properOrder.Add(it.PouFB);
                    listOfProjectPous.Remove(it.PouFB);
                    tempAllProjectFBNameList.Add(it.PouFB.ObjectName.ToUpper());
                }
            }

            // now all other FBs
            if (tempAllProjectFBNameList.Count == 0)
            {
                // fast start, do not bother with iteration
                foreach (AbstractSafetyPOUObject it in listOfProjectPous)
                {
                    _properOrder.Add(it);
                }
            }
            else
            {
                // exec over max. worst case depth 
                for (int inner = 0; inner <= 100; inner++)
                {
                    // check remaining list of FBs
                    List<AbstractSafetyPOUObject> todoNow = new List<AbstractSafetyPOUObject>();
                    for (int i = 0; i < listOfProjectPous.Count; i++)
                    {
                        AbstractSafetyPOUObject pou = listOfProjectPous[i];

                        // check if we can add this remainig lib FB at the end of lib (all called FBs already in the lib)
                        if (bAllMyFBsAlreadyInList(pou, ProjectFBCallList, tempAllProjectFBNameList))
                        {
                            todoNow.Add(pou);
                        }
                    }

                    // now add all FBs with all called FBs already in the lib
                    for (int j = 0; j < todoNow.Count; j++)
                    {
                        _properOrder.Add(todoNow[j]);
                        tempAllProjectFBNameList.Add(todoNow[j].ObjectName.ToUpper());
                        listOfProjectPous.Remove(todoNow[j]);
                    }

                    // latest test if ready
                    if (listOfProjectPous.Count <= 0)
                    {
                        break;
                    }
                }

                // add all FBs which could not been put into the lib - they should have cross-referencing FB calls
                for (int i = 0; i < listOfProjectPous.Count; i++)
                {
                    _properOrder.Add(listOfProjectPous[i]);
                }
            }
        } // end of DetermineProperDownloadOrder
    } // end of class ProjectFBsDownloadOrderFixer
    #endregion class ProjectFBsDownloadOrderFixer
}
