/*
 * Finds objects of the primary project that belong to a given application. It first collects
 * candidate GUIDs from the object manager, opens each one for reading and keeps the first whose
 * application parent matches, using IsApplicationParent from APEnvironment.LanrovelUtilities.
 * IsChildOfObject answers the ancestry question by following parent GUIDs upward.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    public class LanrovelUtilitiesObjects : ILanrovelUtilitiesObjects
    {
        #region ILanrovelUtilitiesObjects Members

        /// <summary>
        /// Get an object (by name) from an application
        /// </summary>
        /// <param name="appObject"></param>
        /// <param name="objectName"></param>
        /// <returns>found object or null</returns>
        public IObject GetObjectOfApplicationByName(IApplicationObject appObject, string objectName)
        {
            // The search always runs in the primary project, whatever project appObject belongs
            // to.
            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] aguidObjects = APEnvironment.ObjectMgr.GetAllObjects(projHandle, objectName);

            if (aguidObjects.Length == 0)   // no object found 
                return null;

            // Candidates are checked in the order GetAllObjects returns them; the first one under
            // the application is returned, even if more than one would match.
            foreach (Guid aguidObject in aguidObjects)
            {
                IMetaObject mohTmp = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, aguidObject);
                if (!APEnvironment.LanrovelUtilities.Application.IsApplicationParent(appObject.MetaObject.ObjectGuid, mohTmp))
                    continue;
                return mohTmp.Object;
            }
            return null;
        }

        /// <summary>
        /// Get an object (by type) from an application
        /// </summary>
        /// <param name="appObject"></param>
        /// <param name="objectTypeName"></param>
        /// <returns>found object or null</returns>
        public IObject GetObjectOfApplicationByTypeName(IApplicationObject appObject, string objectTypeName)
        {
            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // Reads every object of the project before filtering, so the cost grows with project
            // size.
            Guid[] aguidObjects = APEnvironment.ObjectMgr.GetAllObjects(projHandle);

            if (aguidObjects.Length == 0)   // no object found 
                return null;

            foreach (Guid aguidObject in aguidObjects)
            {
                IMetaObject mohTmp = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, aguidObject);
                // Compares Type.Name, which has no namespace, so types with the same short name in
                // different namespaces both match.
                if (mohTmp.Object.GetType().Name != objectTypeName)
                    continue;
                if (!APEnvironment.LanrovelUtilities.Application.IsApplicationParent(appObject.MetaObject.ObjectGuid, mohTmp))
                    continue;
                return mohTmp.Object;
            }
            return null;
        }

        /// <summary>
        /// Recurses from the stub's parent up to the root, so an object is never its own child. For
        /// a chain A &gt; B &gt; C, IsChildOfObject(A, stub of C) checks B, then A, and returns
        /// true. A root stub with Guid.Empty as parent gives false.
        /// </summary>
        public bool IsChildOfObject(Guid guidObject, IMetaObjectStub mos)
        {
            if (mos.ParentObjectGuid == Guid.Empty)
                return false;

            if (mos.ParentObjectGuid == guidObject)
                return true;

            return IsChildOfObject(guidObject, APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid));
        }
        #endregion
    }
}
