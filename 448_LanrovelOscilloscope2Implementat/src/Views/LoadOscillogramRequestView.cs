/*
 * A popup view that shows a message label and a single check box. The view keeps no state of its
 * own: IsReadOnly and LoadAlwaysWithoutRequest read and write the check box directly. The
 * lifecycle members required by the view interface do nothing here. Its popup size is the
 * control's current size.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
	public class LoadOscillogramRequestView : UserControl, ILoadOscillogramRequestView
	{
		private readonly IToolBase _toolBase;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label MessageTextLabel;
		private System.Windows.Forms.CheckBox AutoUploadCheckBox;

		public LoadOscillogramRequestView(IToolBase toolBase)
		{
			_toolBase = toolBase;
			// The properties below dereference AutoUploadCheckBox, so they can only be used after
			// this call has created it.
			InitializeComponent();
		}


		#region ILoadOscillogramRequestView

		public IToolBase ToolBase => _toolBase;

		public IPresenter Presenter { get; set; }

		/// <summary>
		/// Inverts Enabled: setting true disables the check box, and reading then returns true
		/// again.
		/// </summary>
		public bool IsReadOnly
		{
			get => !AutoUploadCheckBox.Enabled;
			set => AutoUploadCheckBox.Enabled = !value;
		}

		public void RefreshView()
		{
		}

		/// <summary>
		/// Stored only in the check box's Checked state; setting it raises no notification of its
		/// own here.
		/// </summary>
		public bool LoadAlwaysWithoutRequest { get => AutoUploadCheckBox.Checked; set => AutoUploadCheckBox.Checked = value; }

		public IViewContainerPopupDialog ParentDialog { get; set; }

		public bool IsReloadable => false;

		public void Reload()
		{
		}

		public void SetDefaultFocus()
		{
		}

		public void CleanUp()
		{
		}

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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LoadOscillogramRequestView));
			MessageTextLabel = new Label();
			AutoUploadCheckBox = new CheckBox();
			SuspendLayout();
			//
			// MessageTextLabel
			//
			resources.ApplyResources(MessageTextLabel, "MessageTextLabel");
			MessageTextLabel.Name = "MessageTextLabel";
			//
			// AutoUploadCheckBox
			//
			resources.ApplyResources(AutoUploadCheckBox, "AutoUploadCheckBox");
			AutoUploadCheckBox.Name = "AutoUploadCheckBox";
			AutoUploadCheckBox.UseVisualStyleBackColor = true;
			//
			// LoadOscillogramRequestView
			//
			AutoScaleMode = AutoScaleMode.Inherit;
			Controls.Add(AutoUploadCheckBox);
			Controls.Add(MessageTextLabel);
			Name = "LoadOscillogramRequestView";
			resources.ApplyResources(this, "$this");
			ResumeLayout(false);
		}

		#endregion

		#region IPopupDialogView

		public void Close()
		{
		}
		#endregion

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
