/*
 * View model for the parameter list that passes reads and writes through to the safety editor
 * controller. It raises property notifications for controller events and after its own setters.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Engineering.WpfInfrastructure;

namespace Lanrovel.AddIn.SafetyEditor.ViewModel
{
	internal class SafetyParameterListViewModel : BindableObject
	{
		private readonly ISafetyEditorController safetyEditorController;

		public SafetyParameterListViewModel(ISafetyEditorController safetyEditorController)
		{
			this.safetyEditorController = safetyEditorController;

			// Controller events are turned into property notifications so that bindings read the
			// controller's new values again.
			this.safetyEditorController.SafetyEditorControlChanged += (sender, args) =>
			{
				OnPropertyChanged("SafetyEditorControl");
			};

			this.safetyEditorController.DeviceInformationChanged += (sender, args) =>
			{
				OnPropertyChanged("Information");
				// Raised together because visibility is derived from Information.
				OnPropertyChanged("InformationIsVisible");
			};
			ShowHelpCommand = new DelegateCommand(ShowHelp);
		}

		public ICommand ShowHelpCommand { get; }

		private void ShowHelp()
		{
			safetyEditorController?.ShowHelp();
		}

		public bool StoreAtDevice
		{
			get { return safetyEditorController.DriveMode  == DriveMode.StoreAtDevice; }
			set
			{
				// Radio-button style: setting false changes nothing but still raises the
				// notification, so the binding reads the real state again.
				if (value)
				{
					safetyEditorController.DriveMode = DriveMode.StoreAtDevice;
				}
				OnPropertyChanged("StoreAtDevice");
			}
		}

		public bool StoreAtController
		{
			get { return safetyEditorController.DriveMode == DriveMode.StoreAtController; }
			set
			{
				if (value)
				{
					// Selecting this mode makes StoreAtDevice read false, because both getters
					// compare the same DriveMode.
					safetyEditorController.DriveMode = DriveMode.StoreAtController;
				}
				OnPropertyChanged("StoreAtController");
			}
		}

		public Control SafetyEditorControl
		{
			get { return safetyEditorController.SafetyEditorControl; }
		}

		public bool CanSelectDriveMode
		{
			get { return safetyEditorController.IsDriveModeSelectable; }
		}

		public IEnumerable<System.Version> ParametersetVersions
		{
			get { return safetyEditorController.AvailableParameterSetVersions; }
		}

		public System.Version CurrentParametersetVersion
		{
			get
			{
				return safetyEditorController.ParameterSetVersion;
			}
			set
			{
				safetyEditorController.ParameterSetVersion = value;
				OnPropertyChanged("CurrentParametersetVersion");
			}
		}

		public string Information
		{
			get { return safetyEditorController.DeviceInformation; }
			set
			{
				safetyEditorController.DeviceInformation = value;
				OnPropertyChanged("Information");
				OnPropertyChanged("InformationIsVisible");
			}
		}

		public bool InformationIsVisible
		{
			// Hidden when the controller's device information is null or empty.
			get { return string.IsNullOrEmpty(Information) == false; }
		}
	}
}
