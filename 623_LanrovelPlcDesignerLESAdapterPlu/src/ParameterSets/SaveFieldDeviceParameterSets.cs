/*
 * Starts the save-field-device-parameter-sets command on an online device through the monitoring
 * service and polls its status. GetStatus stores each reply in lastStatus, which
 * IsFinishedSuccesful and HasError read. Both properties stay false until GetStatus has been
 * called at least once.
 */
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;
using System;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets
{
	/// <summary>
	/// This class starts and monitors the command SaveFieldDeviceParameterSets
	/// </summary>
	class SaveFieldDeviceParameterSets : ISaveParameterSets
	{
		StatusSavingParametersets lastStatus;
		public string CommandName
		{
			get { return Resources.CommandSaveFieldDeviceParameterSets; }
		}

		public bool Start(IOnlineDevice onlineDevice)
		{
			return LanrovelMonitoringService.CommandSaveFieldDeviceParameterSets(onlineDevice);
		}

		public StatusSavingParametersets GetStatus(IOnlineDevice onlineDevice)
		{
			lastStatus = LanrovelMonitoringService.GetStatusSaveFieldDeviceParametersets(onlineDevice);
			return lastStatus;
		}

		public bool IsFinishedSuccesful
		{
			get
			{
				if (lastStatus == null)
				{
					return false;
				}
				// A reply that is still Busy but reports 100 percent progress already counts as
				// success.
				if (lastStatus.Status == CurrentStatusSavingParametersets.Finished || (lastStatus.Status == CurrentStatusSavingParametersets.Busy && lastStatus.Progress == 100))
				{
					return true;
				}
				return false;
			}
		}

		public bool HasError
		{
			get
			{
				if (lastStatus == null)
				{
					return false;
				}
				// Only the Error status counts as a failure; Busy, with any progress value, does
				// not.
				if (lastStatus.Status == CurrentStatusSavingParametersets.Error)
				{
					return true;
				}
				return false;
			}
		}
	}


}
