/*
 * View model for the messages view. It combines the controller's state with an optional exception
 * text passed in by the add-in control, and offers commands to copy the error text and to retry
 * opening the editor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Engineering.WpfInfrastructure;

namespace Lanrovel.AddIn.SafetyEditor.ViewModel
{
	public class MessagesViewModel : BindableObject
	{
		private readonly ISafetyEditorController safetyEditorController;
		private readonly string errorMessage;

		public MessagesViewModel(ISafetyEditorController safetyEditorController,
			string errorMessage,
			Action openSafetyEditorAction)
		{
			this.safetyEditorController = safetyEditorController;
			this.errorMessage = errorMessage;

			// Copies whatever Error resolves to at the time the command runs.
			CopyToClipboardCommand = new DelegateCommand(() => Clipboard.SetText(Error));
			OpenSafetyEditorCommand = new DelegateCommand(openSafetyEditorAction);
		}

		public bool IsDescriptionMissing
		{
			get { return safetyEditorController.HasSafetyDeviceDescription == false; }
		}

		public bool HasMessage
		{
			get { return safetyEditorController.IsCurrentlyUnavailable; }
		}

		public bool HasError
		{
			get
			{
				// True when exception text was supplied, or when the controller has a message
				// while it is not currently unavailable. For example, an unavailable controller
				// with a message sets HasMessage but not HasError.
				return string.IsNullOrEmpty(errorMessage) == false || 
					   (string.IsNullOrEmpty(safetyEditorController.Message) == false && 
					    safetyEditorController.IsCurrentlyUnavailable == false);
			}
		}

		public string Message
		{
			get { return safetyEditorController.Message; }
		}

		public string Error
		{
			get
			{
				// Supplied exception text takes precedence over the controller's message.
				if (string.IsNullOrEmpty(errorMessage) == false)
				{
					return errorMessage;
				}
				return safetyEditorController.Message;
			}
		}

		public string PackageMissedSolution
		{
			get
			{
				var customization = SystemManager.GetService<ICustomization>();
				return customization.ReplaceProductNames(Resources.PackageMissedSolution);
			}
		}

		public ICommand CopyToClipboardCommand { get; }

		public ICommand OpenSafetyEditorCommand { get; }
	}
}
