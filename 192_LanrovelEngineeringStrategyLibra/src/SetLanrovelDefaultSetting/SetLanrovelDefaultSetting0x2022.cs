/*
 * Writes the unsigned value 1000 to parameter 0x2022, subindex 0, of the device. On success it
 * reports progress of 100 out of 100 to the caller's notification and returns true. On a write
 * error, the result's error object is passed to the notification and false is returned without any
 * progress report. ProgressChanged reaches the notification through a field set at the start of
 * the call.
 */
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.FactorySettings.Contracts.Strategies;
using DorsaVo;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.StrategyLibrary.SetLanrovelDefaultSetting
{
	[StrategyComponent]
	public class SetLanrovelDefaultSetting0x2022 : ISetLanrovelDefaultSetting
	{
		[Dependency]
		public IParameterCommunication ParameterCommunication { get; set; }

		/// <summary>
		/// Set at the start of SetLanrovelDefaultSetting and cleared after a successful write;
		/// ProgressChanged reads it from here.
		/// </summary>
		private IParameterSetTransferNotification currentNotification;

		public IDevice Device { get; set; }

		public bool CanSetLanrovelDefaultSetting
		{
			get { return true; }
		}

		/// <summary>
		/// Sets the lanrovel default setting.
		/// </summary>
		/// <param name="notification">The notification.</param>
		/// <returns>True if successfull.</returns>
		public bool SetLanrovelDefaultSetting(IParameterSetTransferNotification notification)
		{
			currentNotification = notification;

			var parameterId = new IndexId(0x2022, 0);
			// The write result is used directly, so its HasError flag alone decides between the
			// error and success paths.
			IResult<ParameterId, bool> result = ParameterCommunication.WriteUInt(Device, parameterId, 1000);
			if (result.HasError)
			{
				notification.NotifyError(result.ErrorObject);
				return false;
			}

			// A single jump to 100 percent, sent only after the write succeeded, with an empty
			// message.
			ProgressChanged(100);
			currentNotification = null;

			return true;
		}

		/// <summary>
		/// Aborts the current upload.
		/// </summary>
		public void Abort()
		{
		}

		public string EndingMessage
		{
			get { return null; }
		}

		/// <summary>
		/// Progress is always reported against a maximum of 100, and is dropped when no
		/// notification is set.
		/// </summary>
		private void ProgressChanged(int progress)
		{
			if (currentNotification != null)
			{
				currentNotification.NotifyProgress(progress, 100, "");
			}
		}
	}
}
