using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.BrowserCommands
{
    /// <summary>
    /// Helper class for go to definition handling and library manager objects
    /// </summary>
    static internal class LibManHelper
    {
        /// <summary>
        /// Trys to find a library manager referencing the given project.
        /// </summary>
        /// <param name="proj">The project which has to be in the library manager</param>
        /// <param name="bRecursiv">Indicates if a recursiv search has to be done</param>
        /// <returns>Guid of the library manager object or Guid.Empty if not found</returns>
        internal static Guid FindLibMan(IProject proj, bool bRecursiv)
        {
            // The search order is the active application's library manager, then the first
            // top-level one, then every top-level one; the first that contains the project wins.
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid guidActiveApp = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            Guid gdLibId = GetApplicationLibMan(nProjectHandle, guidActiveApp);
            if (Guid.Empty != gdLibId && ContainsLibrary(nProjectHandle, gdLibId, proj, bRecursiv))
            {
                return gdLibId;
            }

            // GetPoolLibMan returns the first top-level library manager, which the loop below
            // checks again; a manager that fails here also fails there.
            gdLibId = GetPoolLibMan(nProjectHandle);
            if (Guid.Empty != gdLibId && ContainsLibrary(nProjectHandle, gdLibId, proj, bRecursiv))
            {
                return gdLibId;
            }

            foreach (Guid gdProjLibMan in GetProjectLibMans(nProjectHandle))
            {
                if (ContainsLibrary(nProjectHandle, gdProjLibMan, proj, bRecursiv))
                {
                    return gdProjLibMan;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Checks if the given library manager contains the given project.
        /// </summary>
        private static bool ContainsLibrary(int nProjectHandle, Guid guidLibMan, IProject proj, bool bRecursiv)
        {
            IMetaObject iMoLibs = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidLibMan);
            if (null != iMoLibs)
            {
                ILibManObject iLibMan = iMoLibs.Object as ILibManObject;
                if (null != iLibMan)
                {
                    foreach (ILibManItem iLibItem in iLibMan.GetAllLibraries(bRecursiv))
                    {
                        // Matching is by path string equality of the library reference against the
                        // project path, so differently written paths to the same file do not
                        // match.
                        if (null != iLibItem.FileReference && iLibItem.FileReference.RelativePath == proj.Path)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the library manager object of the given application
        /// </summary>
        private static Guid GetApplicationLibMan(int nProjectHandle, Guid guidApp)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidApp))
            {
                return Guid.Empty;
            }
            
            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidApp).SubObjectGuids)
            {
                IMetaObjectStub iMo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                // Only direct children of the application are checked, and the first library
                // manager found is used even if others exist.
                if (typeof(ILibManObject).IsAssignableFrom(iMo.ObjectType))
                {
                    return objectGuid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Gets the guid of the library manager object whose parent is empty
        /// </summary>
        private static Guid GetPoolLibMan(int nProjectHandle)
        {
            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub iMo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                // A library manager with an empty parent guid sits at the project root rather than
                // under an application.
                if (typeof(ILibManObject).IsAssignableFrom(iMo.ObjectType) && iMo.ParentObjectGuid == Guid.Empty)
                {
                    return objectGuid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Gets all library manager objects of a project whose parent is empty
        /// </summary>
        private static Guid[] GetProjectLibMans(int nProjectHandle)
        {
            List<Guid> list = new List<Guid>();
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (typeof(ILibManObject).IsAssignableFrom(mo.ObjectType) && Guid.Empty == mo.ParentObjectGuid)
                {
                    list.Add(guid);
                }
            }
            return list.ToArray();
        }
    }
}
