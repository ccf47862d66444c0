/*
 * Presenter behind the trace wizard. It decides whether task selection applies, gathers the task
 * names for the application above the current selection, and keeps the chosen task and its error
 * hint in step with the view. Initialize fills the view through ShowTasks and TaskChanged records
 * the user's pick. Both end in Validate, which shows a hint until a task is chosen.
 */
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TraceObject.Resources;

namespace PELTELOR.ElreVia.TraceObject
{
	sealed class TraceObjectWizardController : ITraceObjectWizardViewListener
	{
	    private readonly ITraceObjectWizardModelListener _traceObjectWizardModelListener;
        private string _selectedTask;

	    internal TraceObjectWizardController(ITraceObjectWizardModelListener traceObjectWizardModelListener)
        {
            _traceObjectWizardModelListener = traceObjectWizardModelListener;
        }

        public void Initialize(bool bDeviceTrace)
	    {
            if (bDeviceTrace)
            {
                //Sampling of Device-Traces is tasklong performed,
                //so for Device-Traces no task dependency is offered
                _traceObjectWizardModelListener.SetVisible(EEditorPosition.Task, false);
                // Returns before ShowTasks and Validate, so no error hint is shown and
                // SelectedTask stays null.
                return;
            }

	        var allTasks = new List<string>();
	        var project = APEnvironment.Engine.Projects.PrimaryProject;
	        if (project?.SelectedSVNodes != null && project.SelectedSVNodes.Any())
	        {
	            // Only the first selected node is used as the starting point.
	            var nProjectHandle = project.SelectedSVNodes[0].ProjectHandle;
	            var node = project.SelectedSVNodes[0];
	            var mosAppl = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, node.ObjectGuid);
                //search for application-metaobject
                while (typeof(IFolderObject).IsAssignableFrom(mosAppl.ObjectType) && node.Parent != null)
                {
                    // Climbs through folder objects until it reaches a non-folder object or a node
                    // without a parent. For example, a selection inside two nested folders under
                    // an application goes up two steps.
                    node = node.Parent;
                    mosAppl = APEnvironment.ObjectMgr.GetMetaObjectStub(mosAppl.ProjectHandle, node.ObjectGuid);
                }

                // Application tasks are listed first, then system tasks, and the view shows them
                // in that order.
                foreach (var task in DetermineApplicationTasks(mosAppl))
                {
                    allTasks.Add(task);
                }

                foreach (var task in DetermineSystemTasks(mosAppl))
                {
                    allTasks.Add(task);
                }
            }

            // The selection is reset because the list is rebuilt, so the Validate call below shows
            // the no-task hint.
            _selectedTask = null;
            _traceObjectWizardModelListener.ShowTasks(allTasks);
            Validate();
        }

        public void TaskChanged(string task)
        {
            _selectedTask = task;
            Validate();
        }

	    public string SelectedTask => _selectedTask;

	    private void Validate()
	    {
            // An empty string removes the error shown in the view.
            _traceObjectWizardModelListener.ShowErrorMessage(_selectedTask == null ? Strings.NoTaskSelectedHint : string.Empty);                
	    }

	    private IEnumerable<string> DetermineApplicationTasks(IMetaObjectStub mosAppl)
	    {
            List<IMetaObjectStub> tasks = null;
            var mos = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(
                mosAppl.ProjectHandle, typeof(ITaskConfigObject), mosAppl.ObjectGuid);
            // Tasks are read only when exactly one task configuration exists under the
            // application; zero or several configurations give no application tasks.
            if (mos != null && 1 == mos.Count)
            {
                tasks = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(
                    mos[0].ProjectHandle, typeof(ITaskObject), mos[0].ObjectGuid);
            }
            if (tasks != null)
            {
                foreach (var mosTask in tasks)
                {
                    yield return mosTask.Name;
                }
            }
        }

        private IEnumerable<string> DetermineSystemTasks(IMetaObjectStub mosAppl)
	    {
            // With no owning device object, no system tasks are offered.
            var deviceObjectMetaStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(mosAppl.ProjectHandle, mosAppl.ObjectGuid, typeof(DeviceObject.IDeviceObject));
            if (deviceObjectMetaStub != null)
            {
                //its a controller!
                var deviceObject = (DeviceObject.IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(deviceObjectMetaStub.ProjectHandle, deviceObjectMetaStub.ObjectGuid).Object;
                var targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
                // System tasks are offered only when the device's target settings enable the trace
                // manager.
                if (LocalTargetSettings.Tracemanager.GetBoolValue(targetSettings))
                {
                    var systemTasks = LocalTargetSettings.SystemTasks.GetStringValue(targetSettings);
                    if (systemTasks != string.Empty)
                    {
                        // The setting is a comma-separated list and each name is trimmed, so "A,
                        // B" gives "A" and "B"; an empty setting adds nothing.
                        var tasks = systemTasks.Split(new[] { ',' });
                        foreach (var systemTask in tasks)
                        {
                            yield return systemTask.Trim();
                        }
                    }
                }
            }
        }
	}
}
