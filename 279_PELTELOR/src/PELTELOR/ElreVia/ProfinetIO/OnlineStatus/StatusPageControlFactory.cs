/*
 * Decides from a connector's module type, role and PROFINET configuration whether a device gets an
 * extra status-page control, and which kind. GetMatch and GetAddtionalControl both run the same
 * GetType classification. The Device variant yields a StatusPageControlDevice and any other
 * variant a StatusPageControl, each unregistered when disposed.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Config;
using System;


namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
	[TypeGuid("{1D64F419-0287-4a70-863E-62CE33DC3242}")]
	internal class StatusPageControlFactory : IStatusPageAdditionalControlFactory
	{
		internal enum StatusDialogVariant
		{
			None,
			ControllerLegacy,
			Controller,
			Device
		}

		/// <summary>
		/// Matches whenever GetType finds any variant other than None.
		/// </summary>
		public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			StatusPageControlFactory.StatusDialogVariant type = this.GetType(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid, connector);
			bool result = type != StatusPageControlFactory.StatusDialogVariant.None;
			return result;
		}

		private StatusPageControlFactory.StatusDialogVariant GetType(int projectHandle, Guid objectGuid, IConnector connector)
		{
			StatusPageControlFactory.StatusDialogVariant result = StatusPageControlFactory.StatusDialogVariant.None;
			// Module types 81, 82 and 84 qualify only as Child and only when CheckPNIO2Config
			// accepts the connector; otherwise the result is None. For example, type 82 as a
			// parent matches no branch.
			if ((connector.ModuleType == 81 || connector.ModuleType == 82 || connector.ModuleType == 84) && connector.ConnectorRole == ConnectorRole.Child)
			{

				if (ConfigManager.CheckPNIO2Config(connector))
				{
					PNIOConfig pNIOConfig = APEnvironment.ConfigController.FindPNConfigByDevice(projectHandle, objectGuid);
					// A found config that reports at least one device state picks Controller. A
					// missing config or zero states picks ControllerLegacy.
					if (pNIOConfig != null && pNIOConfig.masterConfig.numDeviceStates > 0)
					{
						result = StatusPageControlFactory.StatusDialogVariant.Controller;
					}
					else
					{
						result = StatusPageControlFactory.StatusDialogVariant.ControllerLegacy;
					}
				}
			}
			else if (connector.ModuleType == 80)
			{
				// Type 80 is ControllerLegacy only when the host parameter set holds the
				// module-parameters parameter. Without it, the result stays None.
				IParameter parameter = connector.HostParameterSet.GetParameter((long)Parameters.ModuleParameters.Id);
				if (parameter != null)
				{
					result = StatusPageControlFactory.StatusDialogVariant.ControllerLegacy;
				}
			}
			else if (connector.ModuleType == 83 || (connector.ModuleType == 87 && connector.ConnectorRole == ConnectorRole.Child) || (connector.ModuleType == 86 && connector.ConnectorRole == ConnectorRole.Child))
			{
				// Type 83 is a Device in any role, while types 86 and 87 are Devices only as
				// Child.
				result = StatusPageControlFactory.StatusDialogVariant.Device;
			}
			return result;
		}

		public IStatusPageAdditionalControl GetAddtionalControl(IDeviceObject deviceObject, IConnector connector)
		{
			// GetType runs again here, so a None result still builds a plain StatusPageControl
			// carrying None.
			StatusPageControlFactory.StatusDialogVariant type = this.GetType(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid, connector);
			IStatusPageAdditionalControl result;
			if (type == StatusPageControlFactory.StatusDialogVariant.Device)
			{
				StatusPageControlDevice statusPageControlDevice = new StatusPageControlDevice(deviceObject, connector, type);
				try
				{
					// Unregister is tied to Disposed. If subscribing throws, the control is still
					// returned, just without that hook.
					statusPageControlDevice.Disposed += delegate(object a, EventArgs b)
					{
						statusPageControlDevice.Unregister();
					};
					result = statusPageControlDevice;
					return result;
				}
				catch (Exception)
				{
					result = statusPageControlDevice;
					return result;
				}
			}
			StatusPageControl statusPageControl = new StatusPageControl(deviceObject, connector, type);
			try
			{
				statusPageControl.Disposed += delegate(object a, EventArgs b)
				{
					statusPageControl.Unregister();
				};
				result = statusPageControl;
			}
			catch (Exception)
			{
				result = statusPageControl;
			}
			return result;
		}
	}
}
