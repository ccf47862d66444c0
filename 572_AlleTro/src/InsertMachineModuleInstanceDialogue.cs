namespace AlleTro
{
    using System;
    using System.Drawing;

    using PELTELOR.ElreVia.CFCObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.POUObject;

    // The rest of the dialog, declared by no part: written from the callers in its designer file.
    public partial class InsertMachineModuleInstanceDialogue
    {
        /// <summary>
        /// Writes the machine module tree the user put together into the application's MMT: the instance boxes that
        /// are no longer in the tree are removed with their connections, each instance of the tree that has no box
        /// yet gets one (its type and instance name as its last two texts, as the tool reads them), placed below the
        /// boxes there are.
        /// </summary>
        internal void UpdateMMT()
        {
            IMetaObjectStub application = AlleTroHelper.GetApplication(AlleTroHelper.GetSelectedObject());
            IPOUObject mmt = AlleTroHelper.GetMMTObjectToModify(application);
            ICFCImplementationObject cfcImpl = mmt.Implementation as ICFCImplementationObject;
            try
            {
                DeleteNoLongerExistingElements(_mmtModel, cfcImpl);
                int nY = 0;
                foreach (ICFCItem item in cfcImpl.Items)
                {
                    nY = Math.Max(nY, item.Bounds.Bottom);
                }
                for (int i = 0; i < _mmtModel.Sentinel.ChildCount; i++)
                {
                    MachineModuleInstanceTreeNode node = _mmtModel.Sentinel.GetChild(i) as MachineModuleInstanceTreeNode;
                    int nYPosition;
                    if (node == null || CFCBoxAlreadyExists(node.Name, node.Type, cfcImpl, out nYPosition))
                    {
                        continue;
                    }
                    ICFCElement box = APEnvironment.CreateCFCBoxElement();
                    box.KindOfCall = KindOfCall.POUorActionCall;
                    box.Texts.Add(AlleTroHelper.CreateCFCText(false, node.Type));
                    box.Texts.Add(AlleTroHelper.CreateCFCText(true, node.Name));
                    box.Bounds = new Rectangle(0, nY + 2, 0, 0);
                    nY = box.Bounds.Bottom + 2;
                    cfcImpl.Items.Add(box);
                }
            }
            finally
            {
                if (mmt.MetaObject != null && mmt.MetaObject.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(mmt.MetaObject, true, null);
                }
            }
        }

        /// <summary>
        /// The namespace path under which the project reaches the library project: the namespace of the library
        /// manager entry that names the library (the application's library manager first, then the others of the
        /// project); where the library is reached through another library, that library's namespace, a dot and the
        /// path inside it. Empty where the project does not reach it.
        /// </summary>
        static string GetNamespaceFromProjectRecursive(IProject project, Guid applicationGuid, IProject libraryProject)
        {
            return GetNamespaceFromProjectRecursive(project, applicationGuid, libraryProject, 0) ?? string.Empty;
        }

        static string GetNamespaceFromProjectRecursive(IProject project, Guid applicationGuid, IProject libraryProject, int nDepth)
        {
            IObjectManager objectManager = APEnvironment.ObjectMgr;
            foreach (Guid objectGuid in objectManager.GetAllObjects(project.Handle))
            {
                IMetaObjectStub stub = objectManager.GetMetaObjectStub(project.Handle, objectGuid);
                if (!typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
                {
                    continue;
                }
                ILibManObject libMan = objectManager.GetObjectToRead(project.Handle, objectGuid).Object as ILibManObject;
                for (int i = 0; libMan != null && i < libMan.Count; i++)
                {
                    ILibManItem item = libMan[i];
                    string stProjectId = GetProjectIdFromLibManItem(item);
                    if (stProjectId == libraryProject.Id)
                    {
                        return item.Namespace;
                    }
                    // A library reached through this one: look inside it (libraries referencing each other end the
                    // search at a depth as deep as the open projects are many).
                    if (nDepth >= APEnvironment.Engine.Projects.Projects.Length)
                    {
                        continue;
                    }
                    foreach (IProject projectItem in APEnvironment.Engine.Projects.Projects)
                    {
                        if (projectItem.Library && projectItem.Id == stProjectId)
                        {
                            string stInner = GetNamespaceFromProjectRecursive(projectItem, Guid.Empty, libraryProject, nDepth + 1);
                            if (stInner != null)
                            {
                                return item.Namespace + "." + stInner;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
