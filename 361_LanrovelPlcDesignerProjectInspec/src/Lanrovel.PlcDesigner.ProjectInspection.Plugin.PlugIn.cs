/*
 * Hooks into project switching so that a newly primary project is checked against its saved
 * profile, and its opening can be undone. The switch handler runs the inspection, which may set
 * closeProject through a ref argument. The after-switch handler then reads and clears that flag
 * and closes the new project. Both handlers are attached only when the inspector is not disabled,
 * Is_noUI_Passed is false and the customization flag is true.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Microsoft.Win32;
using Lanrovel.PlcDesigner.Common;

namespace Lanrovel.PlcDesigner.ProjectInspection.Plugin
{
    [TypeGuid("{6DBE3F21-287A-4CCB-BEB8-CF113382B792}")]
    [SystemInterface(SystemInterfaceName)]
    public class PlugIn : IProjectInspection, ISystemInstanceRequiresInitialization
    {
        private const string SystemInterfaceName = "Lanrovel.PlcDesigner.ProjectInspection.Plugin.IProjectInspection";

        #region member fields
        /// <summary>
        /// Static, so across all PlugIn instances the events are subscribed at most once per
        /// process.
        /// </summary>
        private static bool _isInitialized = false;
        /// <summary>
        /// Shared by the two handlers: the inspection writes it during PrimaryProjectSwitched, and
        /// AfterPrimaryProjectSwitched consumes it.
        /// </summary>
        bool closeProject = false;
        #endregion

        #region ISystemInstanceRequiresInitialization Members

        /// <summary>
        /// We need to subscribe to project startup event
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            if (_isInitialized)
                return;

            _isInitialized = true; // only one registration is needed anyway, so keep it.

            if (LanrovelHelper.Is_DisablePrjInspector())
            {
                return;
            }

            if (!LanrovelHelper.Is_noUI_Passed() && ProjectInspectionCustomizationProvider.USE_LANROVEL_PROJECT_INSPECTOR.Value)
            {
                APEnvironment.Engine.Projects.PrimaryProjectSwitched += ProjectsOnPrimaryProjectSwitched;
            }
            if (LanrovelHelper.Is_noUI_Passed())
            {
                return;
            }

            if (!LanrovelHelper.Is_DisablePrjInspector() && ProjectInspectionCustomizationProvider.USE_LANROVEL_PROJECT_INSPECTOR.Value)
                APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += AfterProjectsOnPrimaryProjectSwitched;
        }

        private void AfterProjectsOnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (closeProject)
            {
                // Cleared before closing, so a later switch does not act on an old request, even
                // when newProject is null.
                closeProject = false;
                if (newProject != null)
                {
                    bool result = APEnvironment.Engine.Projects.GetProjectByHandle(newProject.Handle)?.Close() ?? false;
                    // The cancellation exception is thrown only when Close reports success; a
                    // failed or missing close leaves the project open.
                    if (result)
                        throw new SilentOperationCancelledException(new OperationCanceledException("Opening has been canceled"));

                }
            }
        }

        private void ProjectsOnPrimaryProjectSwitched(IProject oldproject, IProject newproject)
        {
            if (newproject != null)
            {
                OEMInstaller.ProjectInspection projectInspection = new OEMInstaller.ProjectInspection();
                // A profile stored in the project's save context takes priority; otherwise the
                // object manager's profile for the handle is used.
                if (!projectInspection.TryGetSaveContextProfile(newproject.Handle, out var profile, out var profileName))
                {
                    APEnvironment.ObjectMgr.GetProfile(newproject.Handle, out profile, out profileName);
                }
                projectInspection.CheckProjectForCompatibility(newproject, profile, profileName, ref closeProject);
            }
        }

        #endregion
    }
}
