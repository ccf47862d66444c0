using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
    /// <summary>
    /// Utility class for handling user management
    /// </summary>
    [TypeGuid("{977BA4BF-D4CE-4529-99A6-B5FFBF12BF18}")]
    [StorageVersion("3.5.3.0")]
    public class UtilitiesVisuUserMgmt : IVisuUserMgmtUtilities
    {
        /// <summary>
        /// Does not determine a visu user management to be inherited.
        /// </summary>
        /// <param name="visManObjParent">Visu Manager owning this manager's owner</param>
        /// <param name="visuUserMgmtToUse">Always set to null</param>
        /// <returns>Always false</returns>
        public bool CheckRemoteUserMgmtsSettings(IVisualManagerObject5 visManObjParent, out IVisuUserManagement visuUserMgmtToUse)
        {
            visuUserMgmtToUse = null;
            return false;

        }

        /// <summary>
        /// Returns a list of all known ElreVia applications
        /// </summary>
        /// <returns>List of application meta objects</returns>
        public static IList<IMetaObjectStub> GetAllApplications()
        {
            // Only the primary project is searched.
            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] allManObjs = APEnvironment.ObjectMgr.GetAllObjects(projHandle);

            List<IMetaObjectStub> allApps = new List<IMetaObjectStub>();
            foreach (Guid id in allManObjs)
            {
                // The check uses only the stub's object type, so types derived from
                // IApplicationObject are included too.
                IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, id);
                if (typeof(IApplicationObject).IsAssignableFrom(metaObj.ObjectType))
                {
                    allApps.Add(metaObj);
                }
            }

            return allApps;
        }
    }
}
