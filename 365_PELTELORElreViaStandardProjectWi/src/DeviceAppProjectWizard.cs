/*
 * Builds a new project for one device chosen by the user: Execute creates the project and shows
 * the device dialog, then AddDeviceApplication fills it under a single undo step.
 * AddDeviceApplication walks down the object tree (device, then its PLC logic, then the
 * application) using FindChild. It adds only the children that are missing. Any failure along that
 * path closes the project and returns null or Guid.Empty to the caller.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.StandardProjectWizard
{
    [TypeGuid("{3CDA9A6A-747A-49A2-BAF6-31BD1545E0E0}")]
    public class DeviceAppProjectWizard : IProjectWizard
    {
        private const string DeviceAppObjectBaseName = "DeviceApplication";

        /// <summary>
        /// Type ids handed to ComponentManager.CreateInstance to build each object kind; the two
        /// ids in the Guids region below serve the same purpose.
        /// </summary>
        private static readonly Guid GUID_DEVICEOBJECTFACTORY = new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}");
        private static readonly Guid GUID_APPLICATIONOBJECT = new Guid("{639B491F-5557-464c-AF91-1471BAC9F549}");
        private static readonly Guid GUID_TASKCONFIGOBJECT = new Guid("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}");
        private static readonly Guid GUID_TASKOBJECT = new Guid("{98A2708A-9B18-4f31-82ED-A1465B24FA2D}");

        /// <summary>
        /// Creates the project, asks for the device and fills the project with it; null where the project could
        /// not be created or the user cancelled (the project is then closed).
        /// </summary>
        public IProject Execute(string stName, string stDirectory)
        {
            // The project is created before the device dialog opens, so every exit after this
            // point must close it when null is returned.
            IProject project = APEnvironment.Engine.Projects.CreateProject(stDirectory, stName,
                new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
            if (project == null)
                return null;

            IDeviceIdentification deviceId;
            using (DeviceSelectionDialog dialog = new DeviceSelectionDialog())
            {
                // Cancel and an OK without a selected device are handled alike.
                if (dialog.ShowDialog() != DialogResult.OK || dialog.SelectedDevice == null)
                {
                    project.Close();
                    return null;
                }
                deviceId = dialog.SelectedDevice.DeviceIdentification;
            }
            // AddDeviceApplication has already closed the project whenever it returns Guid.Empty,
            // so here only null is returned.
            return AddDeviceApplication(project, deviceId) == Guid.Empty ? null : project;
        }

        /// <summary>
        /// Adds the device, below its PLC logic the application (made the active one) and in it the library
        /// manager and the task configuration with a cyclic main task, all as one undo step. Returns the
        /// application; Guid.Empty where the device is unknown or not programmable (the project is then closed).
        /// </summary>
        internal Guid AddDeviceApplication(IProject project, IDeviceIdentification deviceId)
        {
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            IUndoManager undoManager = objectMgr.GetUndoManager(project.Handle);
            // Every object added below falls into this one compound action, and the finally block
            // closes it on every exit path, including early returns and exceptions.
            undoManager.BeginCompoundAction("Standard Project");
            try
            {
                IObjectFactory deviceFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(GUID_DEVICEOBJECTFACTORY);
                // The device factory gets the identification as three strings: type, id and
                // version.
                IObject device = deviceFactory.Create(new string[] { deviceId.Type.ToString(), deviceId.Id, deviceId.Version });
                if (device == null)
                {
                    project.Close();
                    return Guid.Empty;
                }
                // Guid.Empty as the parent places the device at the project root.
                Guid deviceGuid = objectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), device, "Device", -1);
                deviceFactory.ObjectCreated(project.Handle, deviceGuid);

                // The PLC logic is looked up only after the factory has been notified. A device
                // without a PLC logic child is treated as not programmable.
                Guid plcLogicGuid = FindChild(project.Handle, deviceGuid, typeof(IPlcLogicObject));
                if (plcLogicGuid == Guid.Empty)
                {
                    project.Close();
                    return Guid.Empty;
                }

                Guid applicationGuid = FindChild(project.Handle, plcLogicGuid, typeof(IApplicationObject));
                // An existing application below the PLC logic is reused; otherwise a new one is
                // added with the name from the target settings.
                if (applicationGuid == Guid.Empty)
                {
                    applicationGuid = objectMgr.AddObject(project.Handle, plcLogicGuid, Guid.NewGuid(),
                        ComponentManager.Singleton.CreateInstance<IObject>(GUID_APPLICATIONOBJECT), GetApplicationNameFromTargetSettings(deviceId), -1);
                }
                // The application found or created becomes the active one even when library
                // manager and task configuration already exist.
                project.ActiveApplication = applicationGuid;

                // The library manager and task configuration are added only when absent, so
                // objects already present under the application are not duplicated.
                if (FindChild(project.Handle, applicationGuid, typeof(ILibManObject)) == Guid.Empty)
                {
                    objectMgr.AddObject(project.Handle, applicationGuid, Guid.NewGuid(),
                        ComponentManager.Singleton.CreateInstance<IObject>(GUID_MANAGEDLIBRARYMANAGER), "Library Manager", -1);
                }

                if (FindChild(project.Handle, applicationGuid, typeof(ITaskConfigObject)) == Guid.Empty)
                {
                    Guid taskConfigGuid = objectMgr.AddObject(project.Handle, applicationGuid, Guid.NewGuid(),
                        ComponentManager.Singleton.CreateInstance<IObject>(GUID_TASKCONFIGOBJECT), "Task Configuration", -1);
                    ITaskObject task = ComponentManager.Singleton.CreateInstance<ITaskObject>(GUID_TASKOBJECT);
                    task.KindOf = KindOfTask.Cyclic;
                    // IEC 61131-3 duration literal: the main task runs every 20 milliseconds.
                    task.Interval = "T#20ms";
                    Guid taskGuid = objectMgr.AddObject(project.Handle, taskConfigGuid, Guid.NewGuid(), task, "MainTask", -1);
                    // The task factory is notified once the task has its guid in the project,
                    // mirroring the device factory call above.
                    objectMgr.ObjectFactoryManager.GetFactory(GUID_TASKOBJECTFACTORY).ObjectCreated(project.Handle, taskGuid);
                }
                return applicationGuid;
            }
            finally
            {
                // The check ends the compound action only if it is still open.
                if (undoManager.InCompoundAction)
                    undoManager.EndCompoundAction();
            }
        }

        /// <summary>The first object of that type directly below the parent; Guid.Empty where there is none.</summary>
        private static Guid FindChild(int nProjectHandle, Guid parentGuid, Type type)
        {
            // Only direct children are searched, in SubObjectGuids order, and the first match
            // wins.
            foreach (Guid childGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parentGuid).SubObjectGuids)
            {
                // IsAssignableFrom also matches object types that implement or derive from the
                // requested type.
                if (type.IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, childGuid).ObjectType))
                    return childGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Returns the fixed name only when the target allows exactly one application and names it.
        /// For example, MaxNumberOfApps 1 with a non-empty FixedAppName yields that name, while
        /// MaxNumberOfApps 2 yields "Application".
        /// </summary>
        private string GetApplicationNameFromTargetSettings(IDeviceIdentification deviceId)
        {
            if (deviceId != null)
            {
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);

                if (LocalTargetSettings.MaxNumberOfApps.GetIntValue(ts) == 1)
                {
                    string fixedAppName = LocalTargetSettings.FixedAppName.GetStringValue(ts);
                    // An empty fixed name falls through to the default.
                    if (fixedAppName != String.Empty)
                        return fixedAppName;
                }
            }
            return "Application";
        }

        #region Guids

        private static readonly Guid GUID_MANAGEDLIBRARYMANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
        private static readonly Guid GUID_TASKOBJECTFACTORY = new Guid("{EBBE0F73-C9FF-42e3-9DF9-113EF094F267}");
        private static readonly Guid TaskCallObjectGuid = new Guid("{413E2A7D-ADB1-4D2C-BE29-6AE6E4FAB820}");
        #endregion
    }
}
