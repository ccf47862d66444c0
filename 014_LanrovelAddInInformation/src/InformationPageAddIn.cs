/*
 * Offers an Information tab for a device or an unidentified device, and builds the control shown
 * in it. GetControlDescriptions decides whether the tab appears: a device needs a connection that
 * is not Disconnected and at least one description warning, while an unidentified device always
 * gets the tab. GetControl then fills an InformationControl with the device's warning sections, or
 * with the one section GetWarnings picks to explain why identification failed. StartUpAddIn must
 * run first so the three injected services are set, and ReleaseAddInControl disposes the control
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;

namespace Lanrovel.AddIn.Information
{
	public class InformationPageAddIn : IAddIn
	{
		#region IAddIn members

		[Dependency]
		public IConnectionManager ConnectionManager { get; set; }


		[Dependency]
		public IProjectManager ProjectManager { get; set; }


		[Dependency]
		public IAddInManager AddInManager { get; set; }


		/// <summary>
		/// Fills the [Dependency] properties through the system's service injection; the other
		/// members use these services without null checks.
		/// </summary>
		public void StartUpAddIn()
		{
			SystemManager.InjectServices(this);
		}
		

		public void ShutDownAddIn()
		{
		}


		public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
		{
			IDevice device = context as IDevice;
			if (device != null)
			{
				// A disconnected device gets no tab, even when it has warnings.
				if (ConnectionManager.GetConnectionState(device) == ConnectionState.Disconnected)
					return null;

				IDescriptionWarnings descriptionWarnings = SystemManager.GetService<IDescriptionWarnings>();
				if (!descriptionWarnings.HasWarnings(device)) return null;

				// Both tab descriptions share the page name, the value 10000 and the warning icon,
				// and differ only in their identifier string.
				IAddInControlDescription addInControlDescription = AddInManager.CreateAddInControlDescription(this, "Lanrovel.AddIn.Information.Device", Resources.TabPageNameInformation, 10000, CommonResources.Warning16x16);
				return new ReadOnlyCollection<IAddInControlDescription>(new[] { addInControlDescription });
			}

			var unidentifiedDevice = context as IUnidentifiedDevice;
			if (unidentifiedDevice != null)
			{
				IAddInControlDescription addInControlDescription = AddInManager.CreateAddInControlDescription(this, "Lanrovel.AddIn.Information.UnidentifiedDevice", Resources.TabPageNameInformation, 10000, CommonResources.Warning16x16);
				return new ReadOnlyCollection<IAddInControlDescription>(new[] { addInControlDescription });
			}

			return null;
		}


		public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
		{
			IDevice device = context as IDevice;
			if (device != null)
			{
				IDescriptionWarnings descriptionWarnings = SystemManager.GetService<IDescriptionWarnings>();
				List<IWarningSection> warningSections = descriptionWarnings.GetWarnings(device).ToList();
				// Warnings are read again here, so if none are left by the time the control is
				// requested, no control is returned.
				if (warningSections.Count == 0) return null;

				InformationControl informationPage = new InformationControl();
				informationPage.Initialize(controlDescription, warningSections);
				return informationPage;
			}

			var unidentifiedDevice = context as IUnidentifiedDevice;
			if (unidentifiedDevice != null)
			{
				InformationControl informationPage = new InformationControl();
				informationPage.Initialize(controlDescription, GetWarnings(unidentifiedDevice));
				return informationPage;
			}

			return null;
		}


		public void ReleaseAddInControl(IAddInControl addInControl)
		{
			if (addInControl != null && addInControl.AddInControl != null)
				addInControl.AddInControl.Dispose();
		}


		#endregion

		/// <summary>
		/// Picks exactly one section, checked in this order: failed authentication first, then no
		/// identification result yet, then no response received, then a missing description when
		/// the result reports a Lanrovel device, and otherwise a section for a device that is not
		/// one.
		/// </summary>
		public IEnumerable<IWarningSection> GetWarnings(IUnidentifiedDevice unidentifiedDevice)
		{
			IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();

			if (unidentifiedDevice != null &&
			    unidentifiedDevice.Reason == UnidentificationReason.AuthenticationFailed)
				return new List<IWarningSection> { new AuthenticationFailedSection() };

			var result = connectionManager.GetIdentificationResult(unidentifiedDevice);
			if (result == null)
				return new List<IWarningSection> { new NotYetIdentifiedSection() };

			if (!result.ResponseReceived)
				return new List<IWarningSection> { new NoResponseReceivedSection() };

			if (result.IsLanrovelDevice)
				return new List<IWarningSection> { new MissingDeviceDescriptionSection(unidentifiedDevice) };

			return new List<IWarningSection> { new NoLanrovelDeviceSection() };
		}
	}
}
