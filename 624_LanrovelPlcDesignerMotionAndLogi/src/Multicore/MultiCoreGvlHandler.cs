using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.VarDeclObject;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    /// <summary>
    /// Handles the global variable list (GVL) for multicore projects.
    /// </summary>
    internal class MultiCoreGvlHandler
    {
        /// <summary>
        /// Handles the global variable list (GVL) for multicore projects.
        /// Creates or deletes it based on the number of tasks and multicore capability.
        /// </summary>
        /// <param name="appGuid">GUID of the application object.</param>
        public static void HandleGvlMulticore(Guid appGuid)
        {
            var device = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(appGuid);
            // Only tasks relevant for multicore are requested; the result decides below whether
            // the list exists at all.
            var taskList = MultiCoreTaskUtilities.GetMultiCoreTasks((IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid).Object, true);
            // With zero or one task, or a controller that is not multicore capable, any existing
            // list is removed so no stale declaration stays behind.
            if (!MultiCoreProjectHandler.IsPlcMulticoreCapable(device) || taskList.Count <= 1)
            {
                DeleteGvl(appGuid);
            }
            else
            {
                // The capability check above may accept a null device, so the device is checked
                // again before anything is created or changed.
                if (device == null || appGuid == Guid.Empty)
                {
                    return;
                }

                if (APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(appGuid) == null)
                {
                    return;
                }

                // The list is found by its name inside the application, so a renamed list is
                // treated as missing and a second one is created.
                var gvl = GetGvL(appGuid);
                if (gvl == null)
                {
                    CreateGvl(appGuid, taskList);
                }
                else
                {
                    ModifyGvl(gvl, appGuid, taskList);
                }
            }
        }

        /// <summary>
        /// The generated list is looked up by this exact name; changing it leaves older lists in
        /// projects unmanaged.
        /// </summary>
        public static readonly string NAME_MULTICORE_GVL = "GVL_SyncTaskInfo";
        /// <summary>
        /// Component type used to create the list instance through the component manager.
        /// </summary>
        private static readonly Guid GUID_GVLOBJECT = new Guid("{ffbfa93a-b94d-45fc-a329-229860183b1d}");

        /// <summary>
        /// Deletes the multicore synchronization GVL object from the given application.
        /// </summary>
        /// <param name="appGuid">GUID of the application.</param>
        private static void DeleteGvl(Guid appGuid)
        {
            var gvl = GetGvL(appGuid);
            if (gvl == null)
            {
                return;
            }

            // Removal goes by the object GUID of the list that was found, not by name.
            APEnvironment.ObjectMgr.RemoveObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, gvl.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// Creates a global variable list for multicore task control within the specified application.
        /// </summary>
        /// <remarks>The created GVL defines a task info function block instance for each task. The GVL is added to
        /// the application's object hierarchy and can be retrieved later by its name.</remarks>
        /// <param name="appGuid">The unique identifier of the application in which the GVL will be created.</param>
        /// <param name="taskList">A list of task objects whose names will be included in the GVL declaration.</param>
        private static void CreateGvl(Guid appGuid, List<ITaskObject> taskList)
        {
            if (appGuid == Guid.Empty)
            {
                return;
            }

            if (taskList == null)
            {
                return;
            }

            // The new object is filled with its declaration before it is added, so it never exists
            // in the project with empty text.
            var gvl = ComponentManager.Singleton.CreateInstance<IGVLObject>(GUID_GVLOBJECT);
            ((ITextVarDeclObject)gvl.Interface).TextDocument.Text = CreateGvlDeclaration(taskList);
            // Position -1 is passed as the insert index; a fresh GUID is assigned on every
            // creation.
            APEnvironment.ObjectMgr.AddObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid, Guid.NewGuid(), gvl, NAME_MULTICORE_GVL, -1);
        }

        /// <summary>
        /// Updates the content of a global variable list according to the specified task list, ensuring declarations match
        /// the current set of tasks.
        /// </summary>
        /// <remarks>If the updated declaration matches the existing content of the GVL, no modifications
        /// are performed, preventing unnecessary updates to the object manager.</remarks>
        /// <param name="gvl">The global variable list object to be updated. Must not be null.</param>
        /// <param name="guidApp">The globally unique identifier of the application.</param>
        /// <param name="taskList">A list of task objects representing the tasks to be included in the updated global variable list
        /// declaration.</param>
        private static void ModifyGvl(IGVLObject gvl, Guid guidApp, List<ITaskObject> taskList)
        {
            string updatedDeclaration = CreateGvlDeclaration(taskList);

            var existingGvl = APEnvironment.ObjectMgr
                .GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, gvl.MetaObject.ObjectGuid)?.Object as IGVLObject;

            // Comparing the text first avoids taking the object for modification when nothing
            // changed, which would otherwise mark the project as modified.
            if (existingGvl != null && ((ITextVarDeclObject)existingGvl.Interface).TextDocument.Text == updatedDeclaration)
            {
                // No change needed - avoid SetObject to prevent unnecessary modification.
                return;
            }

            // Actual change → modify is required
            IMetaObject metaObject =  null; 
            try
            {
                metaObject = APEnvironment.ObjectMgr
                   .GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, gvl.MetaObject.ObjectGuid);

                if (metaObject?.Object is IGVLObject gvlToModify)
                {
                    ((ITextVarDeclObject)gvlToModify.Interface).TextDocument.Text = updatedDeclaration;
                }
            } finally
            {
                // SetObject runs in the finally block so an object taken for modification is
                // always handed back, even if setting the text throws.
                if (metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, true, null); 
                }
            }
        }

        /// <summary>
        /// Generates the declaration text for a global variable list (GVL) based on the specified list of tasks.
        /// </summary>
        /// <param name="taskList">The list of task objects used to generate the GVL declaration. Each task's name is included in the
        /// declaration.</param>
        /// <returns>A string containing the GVL declaration, with a function block instance for each task.</returns>
        private static string CreateGvlDeclaration(List<ITaskObject> taskList)
        {
            List<string> declTasks = new List<string>();

            foreach (var task in taskList)
            {
                // The task name is used both as the instance name and as the string parameter, so
                // it must be a valid identifier and contain no single quote. Example for a task
                // "Main": a tab, then "Main : L_SSYP_CalculateTaskInfo(sTaskName := 'Main'); " and
                // a newline.
                string declTask = "	" + task.Name + " : L_SSYP_CalculateTaskInfo(sTaskName := '" + task.Name + "'); " + "\n";
                declTasks.Add(declTask);
            }

            string strVarList = "";
            foreach (var declTask in declTasks)
            {
                strVarList += declTask;
            }

            // qualified_only forces access through the list name; linkalways keeps the instances
            // linked even when nothing references them. An empty task list still yields a valid,
            // empty VAR_GLOBAL block.
            string gvlDeclaration = "(* This code is generated automatically *)\n" +
                  "(* Don't change the content! *)\n\n" +
                  "{attribute 'qualified_only'}\n" +
                  "{attribute 'linkalways'}\n" +
                  "VAR_GLOBAL\n" +
                 strVarList + "END_VAR";

            return gvlDeclaration;
        }

        /// <summary>
        /// Retrieves the global variable list (GVL) object associated with the specified application GUID.
        /// </summary>
        /// <param name="appGuid">The unique identifier of the application for which to retrieve the GVL object.</param>
        /// <returns>An IGVLObject instance representing the global variable list if found; otherwise, null.</returns>
        private static IGVLObject GetGvL(Guid appGuid)
        {
            if (appGuid == Guid.Empty)
            {
                return null;
            }


            // Returns null when the application cannot be read as an application object; the
            // lookup below then receives null.
            var app = APEnvironment.ObjectMgr
                .GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid).Object as IApplicationObject;


            if (APEnvironment.LanrovelUtilities.Objects.GetObjectOfApplicationByName(app, NAME_MULTICORE_GVL) is IGVLObject gvlApp)
            {
                return gvlApp;
            }

            return null;
        }
    }
}
