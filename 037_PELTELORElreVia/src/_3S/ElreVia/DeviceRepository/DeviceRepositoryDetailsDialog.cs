/*
 * Shows a device description's details in a fixed-size form. Initialize must be called before the
 * form loads, because OnLoad throws while no device is set. OnLoad appends one caption/value line
 * per field to the read-only rich text box, with captions in bold and category or family names
 * built by GetGroupsString. It then fills the icon and image picture boxes, falling back to
 * resource images when the device supplies none.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceRepository {

	/// <summary>
	/// Modeless dialog for the DeviceRepository details.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_device_repository.htm")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/Device_Repository.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.DeviceRepository.Devices.chm::/Device_Repository....htm")]
	public class DeviceRepositoryDetailsDialog : System.Windows.Forms.Form {
		/// <summary>
		/// Creates a new instance of <see cref="DeviceRepositoryDetailsDialog"/>. Since this dialog 
		/// is a modeless one, it can be assigned to the dialog view.
		/// </summary>
		public DeviceRepositoryDetailsDialog() {
			// Only builds the controls; _device stays null until Initialize runs, and OnLoad
			// checks for that.
			InitializeComponent();
		}

		/// <summary>
		/// Initializes this dialog: sets the data object.
		/// </summary>
		/// <param name="device">The device to display the details on.</param>
		/// <param name="bVendorSpecific">True if Vendor specific grouping is active.</param>
		public void Initialize(IDeviceDescription device, bool bVendorSpecific) {
			// A null device is rejected here rather than failing later in OnLoad.
			if (device == null)
				throw new ArgumentNullException("device");
			// Both values are only stored; nothing is rendered until the form loads.
			_device = device;
			_bVendorSpecific = bVendorSpecific;
		}

		#region Control Events

		/// <summary>
		/// Performs exit cleanup.
		/// </summary>
		/// <param name="disposing">True if we are disposing</param>
		protected override void Dispose( bool disposing ) {
			// The designer container is released only on an explicit Dispose, not on the finalizer
			// path.
			if ( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Executed when the dialog load has completed.
		/// </summary>
		/// <param name="e">EventArgs of the current event.</param>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Showing the form without calling Initialize first ends here with an exception.
			if (_device == null)
				throw new InvalidOperationException("This dialog has not been initialized yet.");
			IDeviceInfo deviceInfo = null;
			// For a DeviceDescriptionBase, the info comes from its device object, so a missing
			// device object gives null and the early return below.
			if (_device is DeviceDescriptionBase)
				deviceInfo = (_device as DeviceDescriptionBase).DeviceObject?.DeviceInfo;
			else
				deviceInfo = _device.DeviceInfo;
			// Returning here leaves the text box empty, and the picture boxes and no-image label
			// keep the state the designer resources gave them.
			if (deviceInfo == null)
				return;
			// Each call appends one line, so the call order is the display order; a null value
			// becomes empty so the caption still appears.
			AddRichText(_richTextBox, Strings.InformationName, deviceInfo.Name != null ? deviceInfo.Name :string.Empty);
			AddRichText(_richTextBox, Strings.InformationVendor, deviceInfo.Vendor != null ? deviceInfo.Vendor : string.Empty);
			AddRichText(_richTextBox, Strings.InformationGroups, GetGroupsString(_device, _bVendorSpecific));
			AddRichText(_richTextBox, Strings.InformationType, _device.DeviceIdentification.Type.ToString());
			AddRichText(_richTextBox, Strings.InformationID, _device.DeviceIdentification.Id);
			AddRichText(_richTextBox, Strings.InformationVersion, _device.DeviceIdentification.Version != null ? _device.DeviceIdentification.Version : string.Empty);
			// Unlike the other fields, the model number line is left out entirely when the order
			// number is empty.
			if (!string.IsNullOrEmpty(deviceInfo.OrderNumber))
				AddRichText(_richTextBox, Strings.InformationModelNumber, deviceInfo.OrderNumber != null ? deviceInfo.OrderNumber : string.Empty);
			AddRichText(_richTextBox, Strings.InformationDescription, deviceInfo.Description != null ? deviceInfo.Description : string.Empty);
			Icon icon = _device.DeviceInfo.Icon;
			Image image = _device.DeviceInfo.Image;
			// Without a device icon, the large default device icon from the resource manager is
			// converted to a bitmap through its handle.
			if (icon != null)
				_iconPictureBox.Image =  icon.ToBitmap();
			else
				_iconPictureBox.Image = (Image)Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(
					typeof(AbstractDeviceGroupNode),
					"_3S.ElreVia.DeviceRepository.Images.DeviceIconLarge.ico").Handle);
			if (image != null) {
				_imagePictureBox.Image = image;
				// Both sides must be strictly smaller than the box to show the image unscaled. For
				// example, 100x80 in a 200x150 box is centered at its own size, while 300x80 is
				// zoomed down, keeping its aspect ratio.
				if (image.Height < _imagePictureBox.Size.Height && image.Width < _imagePictureBox.Size.Width)
					_imagePictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
				else
					_imagePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			} else {
				// The default bitmap keeps the size mode set by the designer.
				_imagePictureBox.Image = (Image)APEnvironment.Engine.ResourceManager.GetBitmap(
					this.GetType(), 
					"_3S.ElreVia.DeviceRepository.Images.DefaultDeviceBitmap.bmp");
			}
			_imagePictureBox.Visible = true;
			_noImageFoundLabel.Visible = false;
		}

		#endregion Control Events

		#region Private Methods

		/// <summary>
		/// Text is inserted at the current selection, which follows the last insert, so repeated
		/// calls build successive lines. The selection font is set before each insert, so the
		/// caption is bold and the value uses the form font.
		/// </summary>
		private void AddRichText(RichTextBox textBox, string stCaption, string stValue) {
			using (Font fontBold = new Font(this.Font, FontStyle.Bold)) {
				textBox.SelectionFont = fontBold;
				textBox.SelectedText = stCaption + " ";
				textBox.SelectionFont = this.Font;
				textBox.SelectedText = stValue + "\n";
			}
		}

		/// <summary>
		/// Builds a comma-separated list from family names when vendor grouping is on, and from
		/// category names otherwise. A lookup that throws or returns null is skipped.
		/// </summary>
		private static string GetGroupsString(IDeviceDescription device, bool bVendorSpecific) {
			Debug.Assert(device != null);
			LStringBuilder sb = new LStringBuilder();
			bool bFirst = true;
			if (bVendorSpecific) {
				string[] saFamilies = device.DeviceInfo.Families;
				if (saFamilies != null)
					foreach (string s in saFamilies) {
						if (!bFirst)
							sb.Append(", ");
						try {
							IDeviceFamily family = APEnvironment.DeviceRepository.GetDeviceFamily(s);
							if (family != null) {
								sb.Append(family.Name);
								bFirst = false;
							}
						} catch {
						}
					}
			} else {
				int[] intCategories = device.DeviceInfo.Categories;
				if (intCategories != null)
					foreach (int intCategory in intCategories) {
						if (!bFirst)
							sb.Append(", ");
						try {
							IDeviceCategory category = APEnvironment.DeviceRepository.GetDeviceCategory(intCategory);
							if (category != null) {
								sb.Append(category.Name);
								bFirst = false;
							}
						} catch {
						}
					}
			}
			// The separator is appended before a lookup that may fail, so failures can leave stray
			// separators. For example, if A resolves and B fails, the text is "A, ", and the trim
			// turns it into "A".
			return sb.ToString().Trim(new char[]{' ',','});
		}
		#endregion Private Methods

		private IDeviceDescription _device;
		private bool _bVendorSpecific;
		private System.Windows.Forms.GroupBox _generalGroupBox;
		private System.Windows.Forms.PictureBox _iconPictureBox;
		private System.Windows.Forms.GroupBox _imageGroupBox;
		private System.Windows.Forms.PictureBox _imagePictureBox;
		private System.Windows.Forms.Button _closeButton;
		private System.Windows.Forms.Label _noImageFoundLabel;
		private System.Windows.Forms.RichTextBox _richTextBox;

		// Required designer variable.
		private readonly System.ComponentModel.Container components;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceRepositoryDetailsDialog));
			this._generalGroupBox = new System.Windows.Forms.GroupBox();
			this._richTextBox = new System.Windows.Forms.RichTextBox();
			this._iconPictureBox = new System.Windows.Forms.PictureBox();
			this._imageGroupBox = new System.Windows.Forms.GroupBox();
			this._imagePictureBox = new System.Windows.Forms.PictureBox();
			this._noImageFoundLabel = new System.Windows.Forms.Label();
			this._closeButton = new System.Windows.Forms.Button();
			this._generalGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).BeginInit();
			this._imageGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._imagePictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _generalGroupBox
			// 
			this._generalGroupBox.Controls.Add(this._richTextBox);
			this._generalGroupBox.Controls.Add(this._iconPictureBox);
			resources.ApplyResources(this._generalGroupBox, "_generalGroupBox");
			this._generalGroupBox.Name = "_generalGroupBox";
			this._generalGroupBox.TabStop = false;
			// 
			// _richTextBox
			// 
			resources.ApplyResources(this._richTextBox, "_richTextBox");
			this._richTextBox.Name = "_richTextBox";
			this._richTextBox.ReadOnly = true;
			this._richTextBox.BorderStyle = BorderStyle.None;
			// 
			// _iconPictureBox
			// 
			resources.ApplyResources(this._iconPictureBox, "_iconPictureBox");
			this._iconPictureBox.Name = "_iconPictureBox";
			this._iconPictureBox.TabStop = false;
			// 
			// _imageGroupBox
			// 
			this._imageGroupBox.Controls.Add(this._imagePictureBox);
			this._imageGroupBox.Controls.Add(this._noImageFoundLabel);
			resources.ApplyResources(this._imageGroupBox, "_imageGroupBox");
			this._imageGroupBox.Name = "_imageGroupBox";
			this._imageGroupBox.TabStop = false;
			// 
			// _imagePictureBox
			// 
			resources.ApplyResources(this._imagePictureBox, "_imagePictureBox");
			this._imagePictureBox.Name = "_imagePictureBox";
			this._imagePictureBox.TabStop = false;
			// 
			// _noImageFoundLabel
			// 
			resources.ApplyResources(this._noImageFoundLabel, "_noImageFoundLabel");
			this._noImageFoundLabel.Name = "_noImageFoundLabel";
			// 
			// _closeButton
			// 
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._closeButton.Name = "_closeButton";
			// 
			// DeviceRepositoryDetailsDialog
			// 
			this.AcceptButton = this._closeButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._imageGroupBox);
			this.Controls.Add(this._generalGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceRepositoryDetailsDialog";
			this.ShowInTaskbar = false;
			this._generalGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).EndInit();
			this._imageGroupBox.ResumeLayout(false);
			this._imageGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._imagePictureBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion Windows Form Designer generated code
	}
}
