using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using System;

namespace PELTELOR.ElreVia.HMIProjectWizard
{
	// The steps of Execute that no file of the part held, written from their caller.
	public partial class HMIProjectWizard
	{
		/// <summary>The program the visualization's task calls (the name 666's visu task updater looks for).</summary>
		const string VISU_PRG = "VISU_PRG";

		/// <summary>
		/// Reuses the task configuration of the application, or adds one. Where the program is to be
		/// added too, the configuration gets a cyclic MainTask that calls HMI_PRG, unless it holds a task.
		/// </summary>
		Guid AddTaskConfig(IProject project, Guid applicationObjectGuid, bool bAddProgram)
		{
			IMetaObjectStub mosTaskConfig = Utilities.FindFirstChildObjectStub<ITaskConfigObject>(project.Handle, applicationObjectGuid);
			Guid guidTaskConfig = mosTaskConfig != null ? mosTaskConfig.ObjectGuid
				: APEnvironment.ObjectMgr.AddObject(project.Handle, applicationObjectGuid, Guid.NewGuid(), APEnvironment.CreateTaskConfigObject(), "Task Configuration", -1);

			if (bAddProgram && Utilities.FindFirstChildObjectStub<ITaskObject>(project.Handle, guidTaskConfig) == null)
			{
				ITaskObject mainTask = APEnvironment.CreateTaskObject();
				mainTask.KindOf = KindOfTask.Cyclic;
				mainTask.POUs.Add(mainTask.CreatePOU("HMI_PRG"));
				Guid guidMainTask = APEnvironment.ObjectMgr.AddObject(project.Handle, guidTaskConfig, Guid.NewGuid(), mainTask, "MainTask", -1);
				APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(GUID_TASKOBJECTFACTORY).ObjectCreated(project.Handle, guidMainTask);
			}
			return guidTaskConfig;
		}

		/// <summary>
		/// The visu task (added with the visualization) calls VISU_PRG; it is added once, whatever
		/// its casing in the task.
		/// </summary>
		void AddVisuPRGToTask(IProject project, Guid applicationObjectGuid)
		{
			IMetaObjectStub mosTaskConfig = Utilities.FindFirstChildObjectStub<ITaskConfigObject>(project.Handle, applicationObjectGuid);
			if (mosTaskConfig == null)
				return;
			foreach (Guid guidTask in mosTaskConfig.SubObjectGuids)
			{
				IMetaObjectStub mosTask = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guidTask);
				if (!typeof(ITaskObject).IsAssignableFrom(mosTask.ObjectType) || !string.Equals(mosTask.Name, "VISU_TASK", StringComparison.OrdinalIgnoreCase))
					continue;
				IMetaObject moTask = APEnvironment.ObjectMgr.GetObjectToModify(project.Handle, guidTask);
				ITaskObject task = (ITaskObject)moTask.Object;
				bool bFound = false;
				foreach (IPouObject pou in task.POUs)
					bFound |= string.Equals(pou.Name, VISU_PRG, StringComparison.OrdinalIgnoreCase);
				if (!bFound)
					task.POUs.Add(task.CreatePOU(VISU_PRG));
				APEnvironment.ObjectMgr.SetObject(moTask, true, null);
				return;
			}
		}

		/// <summary>
		/// Where the user chose a gateway and a device on the connect page, the device's communication
		/// settings take them, with the way the device is tracked and what the scan found.
		/// </summary>
		void ConnectToDevice(HMIWizardDialog dlg, IDeviceObject deviceObject, Guid iidDeviceObject, int nProjectHandle)
		{
			if (deviceObject == null || dlg.Gateway == null || dlg.DeviceAddress == null)
				return;
			IMetaObject moDevice = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, iidDeviceObject);
			IDeviceObject device = (IDeviceObject)moDevice.Object;
			device.CommunicationSettings.Gateway = dlg.Gateway.GatewayGuid;
			device.CommunicationSettings.Address = dlg.DeviceAddress;
			if (device.CommunicationSettings is ICommunicationSettings5 settings5)
			{
				settings5.TrackingMode = DeviceTrackingMode.SystemAddress;
				if (settings5.ScanInformation != null)
				{
					settings5.ScanInformation.DeviceName = dlg.DeviceName ?? string.Empty;
					settings5.ScanInformation.IPAddressAndPort = dlg.DeviceIPAddress ?? string.Empty;
				}
			}
			APEnvironment.ObjectMgr.SetObject(moDevice, true, null);
		}
	}
}
