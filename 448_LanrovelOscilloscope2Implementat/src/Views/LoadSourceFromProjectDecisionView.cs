/*
 * A popup offering two load sources, the device or a project file, plus cancel. Each click sets
 * IsLoadingFromDeviceDecided and IsLoadingFromProjectDecided and then commits or dismisses
 * ParentDialog, which the caller uses to read the outcome. Unlike the other views, the file choice
 * here sets its own flag. Only cancelling leaves both flags false, and it dismisses instead of
 * committing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
	public class LoadSourceFromProjectDecisionView : UserControl, ILoadSourceFromProjectDecisionView
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel SourceSelectionPanel;
		private System.Windows.Forms.Label HintTextLabel;
		private System.Windows.Forms.Button DataSourceFromFileButton;
		private System.Windows.Forms.Button DataSourceFromDeviceButton;
		private System.Windows.Forms.Button CancelationButton;

		public LoadSourceFromProjectDecisionView(IToolBase toolBase)
		{
			ToolBase = toolBase;
			InitializeComponent();

			// The device is the default outcome before any click, and the default focus goes to
			// the same button.
			IsLoadingFromDeviceDecided = true;

			// Host icons replace the designer images only when the whole chain resolves to a
			// non-null image.
			var deviceImage = ToolBase?.FrameAdapterFactory?.CreateFrameEnvironmentAdapter()?.ResourceProvider?.DeviceImage16X16;
			if (deviceImage != null)
				DataSourceFromDeviceButton.Image = deviceImage;

			var directoryOpenImage = ToolBase?.FrameAdapterFactory?.CreateFrameEnvironmentAdapter()?.ResourceProvider?.DirectoryOpenImage16X16;
			if (directoryOpenImage != null)
				DataSourceFromFileButton.Image = directoryOpenImage;
		}

		#region ILoadSourceFromProjectDecisionView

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
		/// Resulting flag pairs (device, project): device button gives true/false, file button
		/// gives false/true, and cancel gives false/false.
		/// </summary>
		public bool IsLoadingFromDeviceDecided { get; private set; }
		public bool IsLoadingFromProjectDecided { get; private set; }
		#endregion

		#region Events
		/// <summary>
		/// Each handler sets both flags before calling ParentDialog, so the flags are already final
		/// when Commit or Dismiss runs; ParentDialog must be assigned before any click.
		/// </summary>
		private void DataSourceFromDeviceButton_Click(object sender, EventArgs e)
		{
			IsLoadingFromProjectDecided = false;
			IsLoadingFromDeviceDecided = true;
			ParentDialog.Commit();
		}

		private void DataSourceFromFileButton_Click(object sender, EventArgs e)
		{
			IsLoadingFromProjectDecided = true;
			IsLoadingFromDeviceDecided = false;
			ParentDialog.Commit();
		}


		private void CancelationButton_Click(object sender, EventArgs e)
		{
			IsLoadingFromProjectDecided = false;
			IsLoadingFromDeviceDecided = false;
			ParentDialog.Dismiss();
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LoadSourceFromProjectDecisionView));
			SourceSelectionPanel = new Panel();
			CancelationButton = new Button();
			HintTextLabel = new Label();
			DataSourceFromFileButton = new Button();
			DataSourceFromDeviceButton = new Button();
			SourceSelectionPanel.SuspendLayout();
			SuspendLayout();
			//
			// SourceSelectionPanel
			//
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
			// LoadSourceFromProjectDecisionView
			//
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(SourceSelectionPanel);
			Name = "LoadSourceFromProjectDecisionView";
			SourceSelectionPanel.ResumeLayout(false);
			SourceSelectionPanel.PerformLayout();
			ResumeLayout(false);
		}

		#region IPopupDialogView
		/// <summary>
		/// Explicit interface members forward the control's current size, which is the size after
		/// ApplyResources has run.
		/// </summary>
		int IPopupDialogView.Width { get => Width; }
		int IPopupDialogView.Height { get => Height; }
		#endregion
	}
}
