using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
    [SystemInterface("PELTELOR.ElreVia.TaskConfigEditor.EventListener")]
    [TypeGuid("{340608A6-8798-4330-9FC5-45CC65CFA934}")]
    public class EventListener : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Keyed by application GUID; an entry's presence is what IsLoggedIn reports.
        /// </summary>
        private readonly Dictionary<Guid, ApplicationState> _onlineApplicationState;
        /// <summary>
        /// Structure of the current primary project, whose Changed event this instance is
        /// subscribed to.
        /// </summary>
        private IProjectStructure _projectStructure;
        private readonly TaskObjectOnlineStateObserver _taskObjectOnlineStateObserver;

        public EventListener()
        {
            _onlineApplicationState = new Dictionary<Guid, ApplicationState>();
            _taskObjectOnlineStateObserver = new TaskObjectOnlineStateObserver();
        }

        /// <summary>
        /// Subscriptions are made here rather than in the constructor, because the engine and
        /// managers are only reachable once all system instances are available.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnEngine_PrimaryProjectSwitched;
            APEnvironment.CompilerVersionMgr.CompilerVersionChanged += OnCompilerVersionChanged;
            APEnvironment.OnlineUI.AfterLogin += OnAfterApplicationLogin;
            APEnvironment.OnlineUI.AfterLogout += OnAfterApplicationLogout;
            APEnvironment.OnlineMgr.ApplicationStateChanged += OnAfterApplicationStateChanged;
        }

        private void OnEngine_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (null == _projectStructure)
            {
                _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
            }
            else
            {
                // The handler is removed from the old structure first, so changes in a project
                // that is no longer primary are not processed.
                _projectStructure.Changed -= ProjectStructure_OnProjectChanged;
                _projectStructure = (null == newProject) ? null : APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
            }

            if (null != _projectStructure)
            {
                _projectStructure.Changed += ProjectStructure_OnProjectChanged;
            }
        }

        private void ProjectStructure_OnProjectChanged(object sender, PSChangedEventArgs e)
        {
            // Only the first change in the batch is examined; an empty batch is ignored.
            if (1 <= e.Changes.Length)
            {
                switch (e.Changes[0].Action)
                {
                    case PSChangeAction.NodeCreated:
                    case PSChangeAction.NodeChanged:
                    case PSChangeAction.NodeDeleted:
                    case PSChangeAction.NodeDeleted2:
                        UpdateTaskGroupViewIfNecessary(e.Changes[0]);
                        break;
                }
            }
        }

        private void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
        {
            // check if the Compiler Version crossed the border of 3.5.12.0
            Version compilerVersion3_5_12_0 = new Version(3, 5, 12, 0);
            bool borderOnOutWard = args.PreviousCompilerVersion < compilerVersion3_5_12_0 && compilerVersion3_5_12_0 <= args.NewCompilerVersion;
            bool borderOnInWard = compilerVersion3_5_12_0 <= args.PreviousCompilerVersion && args.NewCompilerVersion < compilerVersion3_5_12_0;

            if (borderOnOutWard || borderOnInWard)
            {
                // check if all TaskConfigEditors should be open for the TaskGroupWindow
                var editors = APEnvironment.Engine.EditorManager.GetEditors();
                if (null != editors)
                {
                    foreach (var editor in editors)
                    {
                        // Other editor kinds are skipped; only TaskConfigEditor instances rebuild
                        // their task group window.
                        var taskConfigEditor = editor as TaskConfigEditor;
                        if (null != taskConfigEditor)
                        {
                            // refresh tab pages of TaskConfigEditor
                            taskConfigEditor.ShowTaskGroupWindow();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The state is recorded before monitoring starts, so the navigator update sees the
        /// application as logged in.
        /// </summary>
        private void OnAfterApplicationLogin(object sender, OnlineUIServicesEventArgs e)
        {
            DetermineOnlineApplicationState(e.OnlineApplicationGuid);
            _taskObjectOnlineStateObserver.StartMonitoring(e.OnlineApplicationGuid);
            _taskObjectOnlineStateObserver.UpdateNagivator(e.OnlineApplicationGuid);
        }

        private void OnAfterApplicationLogout(object sender, OnlineUIServicesEventArgs e)
        {
            // Removing the entry makes IsLoggedIn return false for this application from now on.
            _onlineApplicationState.Remove(e.OnlineApplicationGuid);
            _taskObjectOnlineStateObserver.StopMonitoring(e.OnlineApplicationGuid);
            _taskObjectOnlineStateObserver.UpdateNagivator(e.OnlineApplicationGuid);
        }

        private void OnAfterApplicationStateChanged(object sender, OnlineEventArgs e)
        {
            // Re-reads the state from the online manager and stores it under this GUID.
            DetermineOnlineApplicationState(e.GuidObject);
            _taskObjectOnlineStateObserver.UpdateNagivator(e.GuidObject);
        }

        private void UpdateTaskGroupViewIfNecessary(IPSChange change)
        {
            // check if the change is about a task object
            if (typeof(ITaskObject).IsAssignableFrom(change.AffectedNode.ObjectType))
            {
                // get editor for the parent object guid which is not saved in view model
                var editors = APEnvironment.Engine.EditorManager.GetEditors(change.AffectedNode.ProjectHandle, change.AffectedNode.ParentNode.ObjectGuid);

                // there should be no more than one editor for the object: 
                if (null != editors && 1 == editors.Length)
                {
                    // save view model to views object
                    editors[0].Save(true);

                    // init view model with views object
                    editors[0].SetObject(change.AffectedNode.ProjectHandle, change.AffectedNode.ParentNode.ObjectGuid);
                }
            }
        }

        private void DetermineOnlineApplicationState(Guid guidApplication)
        {
            var onlineApplication = APEnvironment.OnlineMgr.GetApplication(guidApplication);
            // An application unknown to the online manager is still recorded, with state
            // Undefined.
            _onlineApplicationState[guidApplication] = (null == onlineApplication) ? ApplicationState.Undefined : onlineApplication.ApplicationState;
        }

        internal bool IsLoggedIn(Guid gdApplication)
        {
            return _onlineApplicationState.ContainsKey(gdApplication);
        }

        internal ApplicationState GetOnlineApplicationState(Guid gdApplication)
        {
            ApplicationState applicationState;
            // For an unknown GUID TryGetValue leaves the default ApplicationState value, which is
            // returned as is.
            _onlineApplicationState.TryGetValue(gdApplication, out applicationState);

            return applicationState;
        }

        /// <summary>
        /// Delegates to the observer, which holds the per-application task states.
        /// </summary>
        internal TaskStates GetTaskState(Guid gdTask, Guid gdAppl)
        {
            return _taskObjectOnlineStateObserver.GetTaskState(gdTask, gdAppl);
        }
    }
}
