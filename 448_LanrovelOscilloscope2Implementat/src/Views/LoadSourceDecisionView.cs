/*
 * A popup in which the user picks where to load data from: a connected device, a linked offline
 * device, or a file, or cancels. Each button handler sets the two decision flags and then commits
 * or dismisses ParentDialog. The caller reads the flags afterwards; a file choice leaves both
 * flags false, the same as cancelling, so only Commit versus Dismiss tells them apart. The
 * constructor makes the device the default choice, swaps in host icons when they are available,
 * and enables the offline button only for an adapter with a linked offline device.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
	public class LoadSourceDecisionView : UserControl, ILoadSourceDecisionView
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel SourceSelectionPanel;
		private System.Windows.Forms.Label HintTextLabel;
		private System.Windows.Forms.Button DataSourceFromFileButton;
		private System.Windows.Forms.Button DataSourceFromDeviceButton;
		private System.Windows.Forms.Button CancelationButton;
		private System.Windows.Forms.Button DataSourceFromOfflineDeviceButton;

		public LoadSourceDecisionView(IToolBase toolBase)
		{
			ToolBase = toolBase;
			InitializeComponent();

			// Before any click, the decision reads as loading from the device, which matches the
			// default focus.
			IsLoadingFromDeviceDecided = true;

			// If any link in this null-conditional chain is null, the button keeps the
			// ViewResources icon set by InitializeComponent.
			var deviceImage = ToolBase?.FrameAdapterFactory?.CreateFrameEnvironmentAdapter()?.ResourceProvider?.DeviceImage16X16;
			if (deviceImage != null)
			{
				DataSourceFromDeviceButton.Image = deviceImage;
				DataSourceFromOfflineDeviceButton.Image = deviceImage;
			}

			// Calls the factory again for a fresh adapter instead of reusing the one above.
			var directoryOpenImage = ToolBase?.FrameAdapterFactory?.CreateFrameEnvironmentAdapter()?.ResourceProvider?.DirectoryOpenImage16X16;
			if (directoryOpenImage != null)
				DataSourceFromFileButton.Image = directoryOpenImage;


			// The as-cast yields null for adapters that do not implement the linkable interface,
			// and the else branch then disables the offline button.
			var linkableOfflineDeviceAdapter = ToolBase?.DeviceFacade?.DeviceAdapter as ILinkableOfflineDeviceAdapter;
			if (linkableOfflineDeviceAdapter != null)
			{
				if (linkableOfflineDeviceAdapter.HasLinkedOfflineDevice == false)
					DataSourceFromOfflineDeviceButton.Enabled = false;
			}
			else
			{
				DataSourceFromOfflineDeviceButton.Enabled = false;
			}
		}

		#region ILoadSourceDecisionView

		public IToolBase ToolBase { get; }

		public IPresenter Presenter { get; set; }

		public bool IsReadOnly { get; set; }

		public void RefreshView()
		{
		}

		public void CleanUp()
		{
		}

		public IViewContainerPopupDialog ParentDialog { get; set; }

		public bool IsReloadable => false;

		public void Reload()
		{
		}

		/// <summary>
		/// Focuses the device button, matching the initial decision.
		/// </summary>
		public void SetDefaultFocus()
		{
			DataSourceFromDeviceButton.Focus();
		}

		public void Close()
		{
		}

		public string RequestText
		{
			get => HintTextLabel.Text;
			set => HintTextLabel.Text = value;
		}

		/// <summary>
		/// Resulting flag pairs (device, offline): device button gives true/false, offline button
		/// gives false/true, and both file and cancel give false/false.
		/// </summary>
		public bool IsLoadingFromDeviceDecided { get; private set; }
		public bool IsLoadingFromOfflineDeviceDecided { get; private set; }
		#endregion

		#region Events

		/// <summary>
		/// ParentDialog must be assigned before any click; the handlers call it without a null
		/// check.
		/// </summary>
		private void DataSourceFromDeviceButton_Click(object sender, EventArgs e)
		{
			IsLoadingFromOfflineDeviceDecided = false;
			IsLoadingFromDeviceDecided = true;
			ParentDialog.Commit();
		}

		/// <summary>
		/// Clears both flags, so the caller infers a file choice only because the dialog is
		/// committed rather than dismissed.
		/// </summary>
		private void DataSourceFromFileButton_Click(object sender, EventArgs e)
		{
			IsLoadingFromOfflineDeviceDecided = false;
			IsLoadingFromDeviceDecided = false;
			ParentDialog.Commit();
		}

		private void CancelationButton_Click(object sender, EventArgs e)
		{
			IsLoadingFromOfflineDeviceDecided = false;
			IsLoadingFromDeviceDecided = false;
			ParentDialog.Dismiss();
		}

		private void DataSourceFromOfflineDeviceButton_Click(object sender, EventArgs e)
		{
			IsLoadingFromOfflineDeviceDecided = true;
			IsLoadingFromDeviceDecided = false;
			ParentDialog.Commit();
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LoadSourceDecisionView));
			SourceSelectionPanel = new Panel();
			CancelationButton = new Button();
			HintTextLabel = new Label();
			DataSourceFromFileButton = new Button();
			DataSourceFromDeviceButton = new Button();
			DataSourceFromOfflineDeviceButton = new Button();
			SourceSelectionPanel.SuspendLayout();
			SuspendLayout();
			//
			// SourceSelectionPanel
			//
			SourceSelectionPanel.Controls.Add(DataSourceFromOfflineDeviceButton);
			SourceSelectionPanel.Controls.Add(CancelationButton);
			SourceSelectionPanel.Controls.Add(HintTextLabel);
			SourceSelectionPanel.Controls.Add(DataSourceFromFileButton);
			SourceSelectionPanel.Controls.Add(DataSourceFromDeviceButton);
			resources.ApplyResources(SourceSelectionPanel, "SourceSelectionPanel");
			SourceSelectionPanel.Name = "SourceSelectionPanel";
			//
			// CancelationButton
			//
			resources.ApplyResources(CancelationButton, "CancelationButton");
			CancelationButton.Name = "CancelationButton";
			CancelationButton.UseVisualStyleBackColor = true;
			CancelationButton.Click += CancelationButton_Click;
			//
			// HintTextLabel
			//
			resources.ApplyResources(HintTextLabel, "HintTextLabel");
			HintTextLabel.Name = "HintTextLabel";
			//
			// DataSourceFromFileButton
			//
			resources.ApplyResources(DataSourceFromFileButton, "DataSourceFromFileButton");
			DataSourceFromFileButton.Image = ViewResources.open_16x16;
			DataSourceFromFileButton.Name = "DataSourceFromFileButton";
			DataSourceFromFileButton.UseVisualStyleBackColor = true;
			DataSourceFromFileButton.Click += DataSourceFromFileButton_Click;
			//
			// DataSourceFromDeviceButton
			//
			resources.ApplyResources(DataSourceFromDeviceButton, "DataSourceFromDeviceButton");
			DataSourceFromDeviceButton.Image = ViewResources.device_offline_16x16;
			DataSourceFromDeviceButton.Name = "DataSourceFromDeviceButton";
			DataSourceFromDeviceButton.UseVisualStyleBackColor = true;
			DataSourceFromDeviceButton.Click += DataSourceFromDeviceButton_Click;
			//
			// DataSourceFromOfflineDeviceButton
			//
			resources.ApplyResources(DataSourceFromOfflineDeviceButton, "DataSourceFromOfflineDeviceButton");
			DataSourceFromOfflineDeviceButton.Image = ViewResources.device_offline_16x16;
			DataSourceFromOfflineDeviceButton.Name = "DataSourceFromOfflineDeviceButton";
			DataSourceFromOfflineDeviceButton.UseVisualStyleBackColor = true;
			DataSourceFromOfflineDeviceButton.Click += DataSourceFromOfflineDeviceButton_Click;
			//
			// LoadSourceDecisionView
			//
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(SourceSelectionPanel);
			Name = "LoadSourceDecisionView";
			SourceSelectionPanel.ResumeLayout(false);
			SourceSelectionPanel.PerformLayout();
			ResumeLayout(false);
		}

		#region IPopupDialogView
		int IPopupDialogView.Width { get => Width; }
		int IPopupDialogView.Height { get => Height; }
		#endregion
	}
}
