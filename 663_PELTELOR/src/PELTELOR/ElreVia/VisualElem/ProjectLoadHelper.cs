/*
 * Finishes loading the library projects that supply visualization content. AllProjectHandlesToLoad
 * walks every library manager object in the primary project and takes all its libraries. It
 * matches each library by name to an open project id, ignoring case, and keeps the projects marked
 * ProvidesLanguageModel. HaveToLoadProject then keeps only projects whose info object sets one of
 * two visualization properties to boolean true. FinishLoadNeededVisuProjects loads those handles,
 * and HaveToLoadProjects reports whether any of them is still unfinished.
 */
using System;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceIdentification;
using System.Collections;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.VisualElem
{
    class ProjectLoadHelper
    {
        public void FinishLoadNeededVisuProjects()
        {
            int[] aiAllProjects = ProjectLoadHelper.AllProjectHandlesToLoad;
            ArrayList listToLoad = new ArrayList();
            // The whole list is built before the first FinishLoadProject call, so every check
            // reads project state from before any loading. Unlike HaveToLoadProjects, this loop
            // does not skip handles whose loading has already finished.
            foreach (int hProject in aiAllProjects)
            {
                if (HaveToLoadProject(hProject))
                    listToLoad.Add(hProject);
            }

            foreach (int hProject in listToLoad)
            {
                APEnvironment.ObjectMgr.FinishLoadProject(hProject);
            }

        }

        private static bool HaveToLoadProject(int iProjHandle)
        {
            // A project without an info object never qualifies.
            if(APEnvironment.ObjectMgr.ExistsObject(iProjHandle, Guids.ProjectInfoObject))
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjHandle, Guids.ProjectInfoObject);
                Debug.Assert(metaObject != null);
                IProjectInfoObject projectInfoObject = (IProjectInfoObject)metaObject.Object;
                Debug.Assert(projectInfoObject != null);
                if (projectInfoObject.ContainsValue(Common.VisuLibProperties.ProvidesVisuStructures))
                {
                    object obj = projectInfoObject.GetValue(Common.VisuLibProperties.ProvidesVisuStructures);
                    // Only an actual boolean true counts; a value of any other type, even a string
                    // such as "True", is ignored.
                    if (obj.GetType() == typeof(bool) && (bool)obj)
                        return true;
                }
                if (projectInfoObject.ContainsValue(Common.VisuLibProperties.ProvidesElements))
                {
                    object obj = projectInfoObject.GetValue(Common.VisuLibProperties.ProvidesElements);
                    if (obj.GetType() == typeof(bool) && (bool)obj)
                        return true;
                }
            }
            return false;
        }

        public bool HaveToLoadProjects
        {
            get
            {
                int iStatus;
                foreach (int iHandle in AllProjectHandlesToLoad)
                {
                    // The finished check runs first and short-circuits, so info objects are read
                    // only for unfinished projects; the first match returns true.
                    if (!APEnvironment.ObjectMgr.IsLoadProjectFinished(iHandle, out iStatus) && HaveToLoadProject(iHandle))
                        return true;
                }
                return false;
            }
        }

        private static int[] AllProjectHandlesToLoad
        {
            get
            {
                IProject pPrimaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                Hashtable hashResult = new Hashtable();

                // With no primary project the result is an empty array.
                if(pPrimaryProject != null)
                {
                    foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(pPrimaryProject.Handle))
                    {
                        IMetaObjectStub iStub = APEnvironment.ObjectMgr.GetMetaObjectStub(pPrimaryProject.Handle, gd);
                        Debug.Assert(iStub != null);
                        if(typeof(ILibManObject).IsAssignableFrom(iStub.ObjectType))
                        {
                            IMetaObject iObj = APEnvironment.ObjectMgr.GetObjectToRead(iStub.ProjectHandle, iStub.ObjectGuid);
                            Debug.Assert(iObj!=null);
                            ILibManObject iLibMan = (ILibManObject)iObj.Object;
                            Debug.Assert(iLibMan != null);
                            foreach (ILibManItem iLib in iLibMan.GetAllLibraries(true))
                            {
                                // Keyed by the upper-cased library name, so a library listed
                                // twice, or as "Base" and "BASE", adds only one handle.
                                if(!hashResult.ContainsKey(iLib.Name.ToUpperInvariant()))
                                {
                                    IProject pLib = GetProjectById(iLib.Name);
                                    if(pLib != null && pLib.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
                                        hashResult.Add(iLib.Name.ToUpperInvariant(), pLib.Handle);
                                }
                            }
                        }
                    }
                }
                // Hashtable values come out in no defined order, so callers cannot rely on the
                // order of the handles.
                int[] result = new int[hashResult.Values.Count];
                hashResult.Values.CopyTo(result, 0);
                return result;
            }
        }

        /// <summary>
        /// A linear, case-insensitive ordinal search over the open projects; it returns the first
        /// project whose Id matches, or null.
        /// </summary>
        static IProject GetProjectById(string stId)
        {
            IProject[] ipros = APEnvironment.Engine.Projects.Projects;
            Debug.Assert(ipros != null);
            foreach (IProject project in ipros)
            {
                if (String.Compare(stId, project.Id, StringComparison.OrdinalIgnoreCase) == 0)
                    return project;
            }
            return null;
        }
    }
}
