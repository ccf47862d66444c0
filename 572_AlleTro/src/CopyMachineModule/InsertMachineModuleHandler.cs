using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.POU.STObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Utilities;
using AlleTro.ACD;

namespace AlleTro.CopyMachineModule
{
    class InsertMachineModuleHandler
    {
        private List<CopyObject> _addedObject = new List<CopyObject>();
        private string _stCopyString;
        private string _stInsertBaseName;
        private string _stMMCopyObjectBaseName;

        public InsertMachineModuleHandler(string stCopyString)
        {
            _stCopyString = stCopyString;
        }

        /// <summary>
        ///     Get or set the BaseName
        /// </summary>
        public string InsertBaseName
        {
            get { return _stInsertBaseName; }
            set { _stInsertBaseName = value; }
        }

        /// <summary>
        ///     Check if context menu should be enabled
        /// </summary>
        /// <returns>true if context menu should be enabled</returns>
        internal bool IsValidInsertPosition()
        {
            IMetaObjectStub mosSelected = AlleTroHelper.GetSelectedObject();

            if (mosSelected == null || !(APEnvironment.Engine.Frame.ActiveView is INavigatorControl))
                return false;

            ISVNode svSelected = AlleTroHelper.GetSVNode(mosSelected.ObjectGuid, mosSelected.ProjectHandle);
            // A node is valid only if it is a folder named exactly A70_MACHINE_MODULE_SOURCES and
            // the navigator view is active.
            return svSelected.IsFolder && svSelected.Name == RefactoringConstants.A70_MACHINE_MODULE_SOURCES;
        }

        internal CopyObject GetCopyObjectFromFile(string stFileName, int nProjectHandle)
        {
            // get current last change by calling read only functionality 
            APEnvironment.ObjectMgr.GetLastChange(nProjectHandle);

            AuthFileStream aFileStream = null;
            CopyObject copyObject = null;

            try
            {
                //reset added objects before start adding new ones
                _addedObject.Clear();

                //read archive from file which is just created for instantiation process
                aFileStream = new AuthFileStream(stFileName, System.IO.FileMode.Open);
                IArchiveReader aArchiveIn = APEnvironment.CreateBinaryArchiveReader();
                aArchiveIn.Initialize(aFileStream);

                // load copy object object from file
                copyObject = aArchiveIn.Load() as CopyObject;
            }
            catch (Exception ex)
            {
                APEnvironment.ObjectMgr.GetLastChange(nProjectHandle);
                //create custom exception to stop the execution	
                throw new MachineModuleTemplatedInsertException(ex.Message);
            }
            finally
            {
                // The stream is closed on both success and failure, so the archive file is not
                // left locked.
                if (aFileStream != null)
                    aFileStream.Close();
            }

            return copyObject;
        }

        private void AddObject(CopyObject co, string stBaseName, int nProjectHandle, Guid parentObjectGuid)
        {
            if (co == null)
                throw new ArgumentNullException("co == null");

            if (String.IsNullOrEmpty(stBaseName))
                throw new ArgumentNullException("stBaseName == null");

            //check if the object is already added
            if (_addedObject.Contains(co) || !co.Insert)
            {
                return;
            }

            IObject newObject;
            string stTypeString;

            // create new instance template with the given basename
            AlleTroHelper.CreateAddObjectData(co, stBaseName, _stMMCopyObjectBaseName, out newObject,
                out stTypeString);

            // get the parent object where the data should be added
            ISVNode svParent = null;
            // Guid.Empty means there is no target node, so the object goes to the POUs structured
            // view instead.
            if (parentObjectGuid != Guid.Empty)
            {
                svParent = AlleTroHelper.GetSVNode(parentObjectGuid, nProjectHandle);
            }

            // set new object guids
            co.GenerateNewObjectGuid();

            // replace it in new app
            if (svParent == null)
            {
                IStructuredView svPous = AlleTroHelper.GetStructuredView(nProjectHandle,
                    AlleTroHelper.GUID_SVPOUS);
                if (svPous == null)
                {
                    throw new MachineModuleTemplatedInsertException(Properties.Resources.Error_StructuredView_Not_Found);
                }

                svPous.AddObject(co.AddObjectGuid, newObject, stTypeString);
            }
            else
            {
                //we have reached a node where we want to paste to and add the new node
                svParent.AddObject(co.AddObjectGuid, newObject, stTypeString, -1);
            }

            _addedObject.Add(co);
        }

        private void AddObjects(CopyObject copyObject, string stBaseName, int nProjectHandle, Guid parentObjectGuid)
        {
            if (copyObject == null)
                throw new ArgumentNullException("rootObject == null");

            //insert root node
            AddObject(copyObject, stBaseName, nProjectHandle, parentObjectGuid);

            // check if root node exists
            if (copyObject == null || copyObject.Items.Length == 0)
            {
                return;
            }

            //add child nodes
            foreach (CopyObject co in copyObject.Items)
            {
                //co should never be null
                if (co == null)
                {
                    throw new MachineModuleTemplatedInsertException(String.Format(Properties.Resources.Error_Insert_Object,
                        "co == null"));
                }

                // Recursion is depth-first, with each child parented under the guid its parent was
                // just given.
                AddObjects(co, stBaseName, nProjectHandle, copyObject.AddObjectGuid);
            }
        }

        /// <summary>
        ///     Returns true if the clipboard contains data in the copy format
        /// </summary>
        internal bool CanPaste
        {
            get
            {
                try
                {
                    // Clipboard calls can throw, for example when another process holds the
                    // clipboard. Any failure is reported as nothing to paste.
                    return Clipboard.ContainsData(_stCopyString);
                }
                catch
                {
                    // if a clipboard operation failes it's not savte that the thread gets enough time to hold (incorrect behaiour)
                    return false;
                }
            }
        }

        /// <summary>
        ///     Set or get the CopyObject BaseName
        /// </summary>
        public string CopyObjectBaseName
        {
            get { return _stMMCopyObjectBaseName; }
            set { _stMMCopyObjectBaseName = value; }
        }

        /// <summary>
        ///     Returns the string that will be pasted only objects data that contains this string belong to Mirror-Engineer
        /// </summary>
        public string CopyString
        {
            get { return _stCopyString; }
        }

        /// <summary>
        ///     Paste the given copy object below <paramref name="newRootNode" />.
        /// </summary>
        /// <param name="newRootNode">node the objects are added to</param>
        /// <param name="data">data to paste</param>
        /// <param name="stBaseName">base name of the new objects</param>
        internal void Paste(ISVNode newRootNode, CopyObject data, string stBaseName, out bool bHasBeenEffective)
        {
            int nProjectHandle;

            nProjectHandle = newRootNode.ProjectHandle;

            //Get lastChangeBeforeCopy
            DateTime lastChangeBeforCopy = APEnvironment.ObjectMgr.GetLastChange(nProjectHandle);
            try
            {
                //reset added objects before start adding new ones
                _addedObject.Clear();

                if (data != null)
                {
                    AlleTroHelper.GetSelectedObject();
                    Paste(newRootNode, data, stBaseName, nProjectHandle);
                }

                //check if project has been changed by past process
                DateTime lastChangeAfterCopy = APEnvironment.ObjectMgr.GetLastChange(nProjectHandle);
                // Effective means the project's last-change time moved. It is also reported before
                // rethrowing, because a failed paste may already have added some objects.
                bHasBeenEffective = lastChangeBeforCopy != lastChangeAfterCopy;
            }
            catch (Exception ex)
            {
                //check if project has been changed by past process
                DateTime lastChangeAfterCopy = APEnvironment.ObjectMgr.GetLastChange(nProjectHandle);
                bHasBeenEffective = lastChangeBeforCopy != lastChangeAfterCopy;
                // The original exception type and stack are not kept. Only the message is passed
                // on.
                throw new MachineModuleTemplatedInsertException(ex.Message);
            }
        }

        internal void Paste(ISVNode newRootNode, string stBaseName, string stFileName, out bool bHasBeenEffective)
        {
            int nProjectHandle;
            nProjectHandle = newRootNode.ProjectHandle;

            //Get lastChangeBeforeCopy
            DateTime lastChangeBeforCopy = APEnvironment.ObjectMgr.GetLastChange(nProjectHandle);

            System.IO.FileStream aFileStream = null;

            try
            {
                //reset added objects before start adding new ones
                _addedObject.Clear();

                //read archive from file which is just created for instantiation process
                aFileStream = new AuthFileStream(stFileName, System.IO.FileMode.Open);
                IArchiveReader aArchiveIn = APEnvironment.CreateBinaryArchiveReader();
                aArchiveIn.Initialize(aFileStream);

                // load copy object object from file
                CopyObject copyObject = aArchiveIn.Load() as CopyObject;

                // A null copyObject reaches Paste, where data.Name throws. The catch block reports
                // that as an insert exception.
                Paste(newRootNode, copyObject, stBaseName, nProjectHandle);

                //check if project has been changed by past process
                DateTime lastChangeAfterCopy = APEnvironment.ObjectMgr.GetLastChange(nProjectHandle);
                bHasBeenEffective = lastChangeBeforCopy != lastChangeAfterCopy;
            }
            catch (Exception ex)
            {
                //check if project has been changed by past process
                DateTime lastChangeAfterCopy = APEnvironment.ObjectMgr.GetLastChange(nProjectHandle);
                bHasBeenEffective = lastChangeBeforCopy != lastChangeAfterCopy;
                //create custom exception to stop the execution	
                throw new MachineModuleTemplatedInsertException(ex.Message);
            }
            finally
            {
                if (aFileStream != null)
                    aFileStream.Close();
            }
        }

        /// <summary>
        /// The data argument must not be null, because its name is read first.
        /// </summary>
        internal void Paste(ISVNode newRootNode, CopyObject data, string stBaseName, int nProjectHandle)
        {
            // the root files are added as child objects
            // of the given ISVNode object
            Guid addObjectParentGuid = Guid.Empty;

            //store copies object base name to update templates belong the instance later
            //this is needed because during templated insert objects has been renamed and we REALLY want to rename them
            _stMMCopyObjectBaseName = data.Name.Replace(RefactoringConstants.MM_PREFIX, String.Empty);
            // Only a trailing PACKML_POSTFIX triggers the strip, but Replace then removes every
            // occurrence of it in the name, not just the trailing one.
            if (_stMMCopyObjectBaseName.EndsWith(RefactoringConstants.PACKML_POSTFIX))
            {
                _stMMCopyObjectBaseName = _stMMCopyObjectBaseName.Replace(RefactoringConstants.PACKML_POSTFIX,
                    String.Empty);
            }

            if (newRootNode != null)
            {
                addObjectParentGuid = newRootNode.ObjectGuid;
            }
            AddObjects(data, stBaseName, nProjectHandle, addObjectParentGuid);
        }

        internal void ReplaceOrAddIfNotExists(CopyObject[] selectedEntries, string stInstanceBaseName, string stBaseName,
            int nProjectHandle, IMetaObjectStub mosApplicationObject, bool bInstanceExists)
        {
            //first set the new basename for all copy objects
            //because they are changed after templated inserting process with new base name
            foreach (CopyObject co in selectedEntries)
            {
                // Paths are rewritten only when the base name changed. Each entry is updated in
                // place, so calling this twice on the same array rewrites already-updated paths.
                if (!stBaseName.Equals(CopyObjectBaseName))
                    co.UpdatePath(stBaseName, CopyObjectBaseName);

                IObject newObject;
                string stTypeString;

                //Get the guid from path. Or empty
                Guid existingGuid = GetExistingObjectGuid(co, selectedEntries, nProjectHandle);

                //Check if an object with name as path already exists on the specific path
                bool existInstance = existingGuid != Guid.Empty;

                // existing folders are kept as they are
                if (!(co.IsFolder && existInstance))
                {
                    // create ADD-Data of the instance template copy object
                    AlleTroHelper.CreateAddObjectData(co, stBaseName, CopyObjectBaseName, out newObject,
                        out stTypeString);

                    // replace it in new app
                    // swith to IMetaObject2 to replace the content of the objects
                    // not only the object itself!
                    if (existInstance)
                    {
                        //we have got a matching template instance with the same name
                        //It is neccessary to get the object to modify here. Otherwise ReplaceObject results an InvalidCastException
                        IMetaObject2 mo2 = null;
                        try
                        {
                            // GetObjectToModify opens the object for editing. The finally block
                            // must hand it back with SetObject even if the type check or
                            // ReplaceObject throws, or it stays open for modification.
                            mo2 = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle,
                                existingGuid) as IMetaObject2;

                            // replace only objects of the same type
                            if (newObject.GetType() == mo2.Object.GetType())
                                mo2.ReplaceObject(newObject);
                        }
                        finally
                        {
                            //release
                            if (mo2 != null && mo2.IsToModify)
                            {
                                APEnvironment.ObjectMgr.SetObject(mo2, true, null);
                            }
                        }
                    }
                    else
                    {
                        // An entry without a parent in selectedEntries, and not found in the
                        // project, is skipped silently.
                        CopyObject copyParent = co.GetParent(selectedEntries);
                        if (copyParent != null)
                        {
                            //Paste template into folder
                            Guid[] templates =
                                APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle,
                                    copyParent.Name);
                            foreach (Guid guid in templates)
                            {
                                ISVNode node = AlleTroHelper.GetSVNode(guid, nProjectHandle);
                                // With a single object of the parent's name it is used directly.
                                // With several, only those whose own parent name is also among the
                                // selected entries receive the new object. This can still add it
                                // to more than one match.
                                if (templates.Length <= 1 ||
                                    SelectedEntriesContains(selectedEntries, node.Parent.Name))
                                {
                                    // A folder entry is only pasted under a folder, and a
                                    // non-folder only under a non-folder, to match the type of the
                                    // copy parent.
                                    if (copyParent.IsFolder == node.IsFolder)
                                        node.AddObject(Guid.NewGuid(), newObject, co.Name, -1);
                                }
                            }
                        }
                    }
                }
            }

            // if _stMMBaseName is already equal to stBaseName 
            // update of new objects is not necessary
            // otherwise they will contain a path to an object in another
            // Machinemodule named by stBaseName
            // (It was a interesting bug)
            if (!CopyObjectBaseName.Equals(stBaseName))
            {
                // This must run after the loop so every replaced or added object exists before its
                // references are renamed. The flag passed is false.
                AlleTroHelper.UpdateTemplateObjects(CopyObjectBaseName, stBaseName, nProjectHandle, false);
            }

            // if this machine module belongs an existing instance of this 
            // machine module (we got here because machine module exists in templates folder, but not in instance folder)
            // we do not need to update the object names and we do not need to copy the global variable lists
            if (!String.IsNullOrEmpty(stInstanceBaseName) && !bInstanceExists)
                AlleTroHelper.UpdateGlobalVariableLists(mosApplicationObject, stBaseName, stInstanceBaseName);
        }

        private Guid GetExistingObjectGuid(CopyObject co, CopyObject[] selectedEntries, int nProjectHandle)
        {
            //This method will return the guid of an existing object. Or return Guid.Empty
            Guid[] templates =
                APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle,
                    co.Name);

            // The first node of the right kind that qualifies wins. Later duplicates are ignored.
            for (int i = 0; i < templates.Length; i++)
            {
                Guid guid = templates[i];
                ISVNode node = AlleTroHelper.GetSVNode(guid, nProjectHandle);
                //Object and node are both folders or both no folders
                if (co.IsFolder == node.IsFolder)
                {
                    //If there is more than one object with the same name.
                    //Check the path!
                    if (templates.Length > 1)
                    {
                        // start with the parent of the object
                        ISVNode parent = node.Parent;

                        if (CheckObjectPath(selectedEntries, parent))
                            return guid;
                    }
                    else
                    {
                        return guid;
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// This returns true for a null start node. The walk stops just below
        /// A70_MACHINE_MODULE_SOURCES, so the folder itself is never compared.
        /// </summary>
        private bool CheckObjectPath(CopyObject[] selectedEntries, ISVNode svNode)
        {
            bool bCheck = true;
            ISVNode parent = svNode;

            // loop until the node is null or it is the machine module sources folder
            while (parent != null)
            {
                //Compare the name of the Objects from nodes
                if (!SelectedEntriesContains(selectedEntries, parent.Name))
                {
                    bCheck = false;
                    break;
                }
                parent = parent.Parent;
                if (parent != null && parent.Name.Equals(RefactoringConstants.A70_MACHINE_MODULE_SOURCES))
                    break; // current parent contains the untemplated rootnode
            }
            return bCheck;
        }


        //Check if the #SelectedEntries contains an Object with selected value as name
        private bool SelectedEntriesContains(CopyObject[] selectedEntries, string stObjectName)
        {
            if (selectedEntries == null)
                throw new ArgumentNullException("selectedEntries == null");

            foreach (CopyObject co in selectedEntries)
            {
                if (co.Name.Equals(stObjectName))
                    return true;
            }
            return false;
        }

        private IObject[] CollectUnselectedObjects(CopyObject co, int nProjectHandle)
        {
            if (co == null)
            {
                throw new ArgumentNullException("co == null");
            }

            List<IObject> objects = new List<IObject>();
            // get unselected child objects
            CopyObject[] unselectedChildObjects = GetUnselectedChildObjects(co.Items);

            // check if we got any childs which are not selected to include
            // this is needed to ensure that even unselected indexes will be updated if ..
            foreach (CopyObject ent in unselectedChildObjects)
            {
                // Only names that occur exactly once in the project are collected. Ambiguous names
                // are left out.
                Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, ent.Name);
                // only add objects which are unique!
                if (guids.Length == 1)
                {
                    objects.Add(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guids[0]).Object);
                }
            }
            return objects.ToArray();
        }

        private CopyObject[] GetUnselectedChildObjects(CopyObject[] items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items == null");
            }

            List<CopyObject> co = new List<CopyObject>();
            foreach (CopyObject item in items)
            {
                // This looks at direct children only, without recursing.
                if (item.Insert == false)
                {
                    co.Add(item);
                }
            }
            return co.ToArray();
        }

        internal void ClearACDSlaveAccessSections(IMetaObjectStub mosApplication)
        {
            // The slave sections are found by MFB_PREFIX plus the insert base name, so
            // InsertBaseName must be set before this is called.
            string stMFBName = RefactoringConstants.MFB_PREFIX + _stInsertBaseName;
            ACDHandler acdHandler = new ACDHandler();
            CreateACDSlaveAccess.DeleteExistingACDSlaveSections(stMFBName, acdHandler, mosApplication);
        }
    }
}
