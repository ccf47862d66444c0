/*
 * Modal dialog that lets the user pick one device description from a given set, shown in a device
 * catalogue control that is filtered down to the dictionary's keys. OnLoad creates the catalogue,
 * hooks its selection and double-click events and installs the filter. Every selection change runs
 * DoControls, which enables or disables OK and fills the icon, picture and rich-text details for
 * the selected device. GetSelectedIndex maps the catalogue selection back to a key position.
 * Window size and position live in static fields shared by all instances: OnClosed saves them and
 * the next constructor reapplies them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan.Resources;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.DeviceScan
{
	public class DeviceDescriptionSelectForm : Form
	{
		#region member variables		
		/// <summary>
		/// Candidate descriptions. Only the keys are read here, and they feed the catalogue
		/// context, the filter and GetSelectedIndex.
		/// </summary>
		private LDictionary<IDeviceDescription, string> _dictDevices;
		/// <summary>
		/// Created in OnLoad, so it is null until the form has loaded.
		/// </summary>
		protected IDeviceCatalogue2 _deviceCatalogue;
		/// <summary>
		/// Static, so one value serves every instance of the form. A zero width or height means
		/// nothing has been saved yet, and the designer size is kept.
		/// </summary>
		private static Size _size;
		private static Point _location ;
		#endregion

		#region constructor

		/// <summary>
		/// Creates an instance of <see cref="PELTELOR.ElreVia.DeviceScan.DeviceDescriptionSelectForm"/>.
		/// </summary>
		/// <param name="dictDevices"></param>
		public DeviceDescriptionSelectForm(LDictionary<IDeviceDescription, string> dictDevices)
		{
			InitializeComponent();
			if (_size.Height != 0 && _size.Width != 0)
			{
				this.Size = _size;
			}

			// Restored only when both coordinates are non-zero. For example, a saved location of
			// (0, 120) leaves the default start position in place.
			if (_location.X != 0 && _location.Y !=0)
			{
				// Manual start position is required, or WinForms would ignore the assigned
				// Location when the form is shown.
				StartPosition = FormStartPosition.Manual;
				this.Location = _location;
			}
			_dictDevices = dictDevices; 
		}
		#endregion

		#region	methods

		/// <summary>
		/// Is called by the OnLoad event to perform basic initialization.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			_deviceCatalogue = APEnvironment.CreateFirstDeviceCatalogue() as IDeviceCatalogue2;

			APEnvironment.DpiAdapter.AdaptControl(this._deviceCatalogue.Control);

			this._deviceCatalogue.Control.Dock = DockStyle.Fill;
			this._deviceListPanel.Controls.Add(this._deviceCatalogue.Control);
			this._deviceCatalogue.SelectionChanged += new EventHandler(this._deviceCatalogue_SelectionChanged);
			_deviceCatalogue.CatalogueTreeDoubleClick += new EventHandler(this._deviceCatalogue_CatalogueTreeDoubleClick);
			// Context stays null unless a key's identification is a module identification. The
			// first such key in enumeration order wins, and later module keys are ignored.
			this._deviceCatalogue.Context = null;
			foreach (IDeviceDescription deviceDescription in this._dictDevices.Keys)
			{
				if (deviceDescription.DeviceIdentification is IModuleIdentification)
				{
					this._deviceCatalogue.Context = deviceDescription.DeviceIdentification;
					break;
				}
			}
			try
			{
				// The filter is set between BeginUpdate and EndUpdate, and the finally block makes
				// EndUpdate run even if building or assigning the filter throws.
				this._deviceCatalogue.BeginUpdate();
				this._deviceCatalogue.Filter = new PELTELOR.ElreVia.DeviceScan.DeviceScanFilter(this._dictDevices);
			}
			finally
			{
				this._deviceCatalogue.EndUpdate();
			}

			// Sets the initial state, e.g. OK disabled and the placeholder text when the catalogue
			// starts with no selection.
			DoControls();
		}

		protected override void OnClosed(EventArgs e)
		{
			// Saved before base.OnClosed so the next instance of the form opens with this size and
			// position.
			_size = this.Size;
			_location = this.Location;
			base.OnClosed(e);
		}
		private void _deviceCatalogue_CatalogueTreeDoubleClick(object sender, EventArgs e)
		{
			// A double-click acts as OK only while a device is selected. Otherwise the dialog
			// stays open.
			if (this._deviceCatalogue?.SelectedDevice != null)
			{
				this.DialogResult = DialogResult.OK;
				Close();
			}
		}
		
		private void _deviceCatalogue_SelectionChanged(object sender, EventArgs e)
		{
			DoControls();
		}
		
		private void DoControls()
		{
			this._btOk.Enabled = this._deviceCatalogue?.SelectedDevice != null;	
			IDeviceDescription deviceDescription = _deviceCatalogue?.SelectedDevice;
			if (deviceDescription != null)
			{
				_iconPictureBox.Visible = true;
				Icon icon = deviceDescription.DeviceInfo.Icon;
				if (icon != null)
				{
					_iconPictureBox.Image = icon.ToBitmap();
				}
				else
				{
					// If the device has no icon, the form's own icon is shown instead.
					_iconPictureBox.Image = Bitmap.FromHicon(this.Icon.Handle);
				}
				_imagePictureBox.Visible = true;
				Image bitmap = deviceDescription.DeviceInfo.Image;
				if (bitmap == null)
				{
					// If the device supplies no image, the built-in default bitmap is used. If
					// that lookup also yields null, the picture box keeps whatever image it showed
					// before.
					bitmap = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.DeviceScan.Resources.DefaultDeviceBitmap.bmp");
				}
				if (bitmap != null)
				{	
					_imagePictureBox.Image = bitmap;
					// CenterImage is used only when the bitmap is strictly smaller in both
					// dimensions. For example, 64x48 in a 100x80 box shows at natural size, while
					// 120x60 is scaled with Zoom.
					if ((bitmap.Height < _imagePictureBox.Size.Height) && (bitmap.Width < _imagePictureBox.Size.Width))
					{
						_imagePictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
					}
					else
					{
						_imagePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
					}
				}

				_richTextBox.Clear();
				_richTextBox.SelectionAlignment = HorizontalAlignment.Left;

			
				IDeviceIdentification devId = deviceDescription.DeviceIdentification;
				IDeviceInfo devInfo = deviceDescription.DeviceInfo;
				// The details come from a device object that the factory creates for this
				// identification. If creation throws or returns null, the description's own
				// DeviceInfo is shown instead.
				try
				{
					// [ELREVIA V3-title#14][ELREVIA V3.5-title#118] Set valid version for new device
					IObjectFactory factory = APEnvironment.CreateDeviceObjectFactory();
					IDeviceObject deviceObject;
					// Module identifications also pass their module id to the factory as a fourth
					// argument.
					if (deviceDescription.DeviceIdentification is IModuleIdentification)
					{
						string stModuleId = ((IModuleIdentification)devId).ModuleId;
						deviceObject = (IDeviceObject)factory.Create(
							devId.Type.ToString(),
							devId.Id,
							devId.Version,
							stModuleId);
					}
					else
					{
						deviceObject = (IDeviceObject)factory.Create(
							devId.Type.ToString(),
							devId.Id,
							devId.Version);
					}

					if (deviceObject != null)
					{
						devInfo = deviceObject.DeviceInfo;
					}
				}
				catch
				{
					// [ELREVIA V3-title#15][ELREVIA V3.5-title#119] use default version format intead of failing
				}

				AddRichText(_richTextBox, Strings.InformationName, devInfo.Name);
				AddRichText(_richTextBox, Strings.InformationVendor, devInfo.Vendor);

				// [ELREVIA V3.5-title#162] show all the specified groups used for identification of the device
				AddRichText(_richTextBox, Strings.InformationGroups, GetGroupsString(deviceDescription, _deviceCatalogue.VendorSpecificStructure));
				// [elrevia#47054] show normalized version in ui
				string version = devId.Version;
				Version semanticVersion;
				// Only strings that System.Version can parse are rewritten, e.g. "03.05.0001"
				// becomes "3.5.1". Anything else, such as "3.5 beta", is shown unchanged.
				if (System.Version.TryParse(version, out semanticVersion))
				{
					version = semanticVersion.ToString();
				}
				AddRichText(_richTextBox, Strings.InformationVersion, version);

				AddRichText(_richTextBox, Strings.InformationModelNumber, devInfo.OrderNumber);
				AddRichText(_richTextBox, Strings.InformationDescription, devInfo.Description);
			}
			else		// nichts selektiert
			{
				// With no selection, both pictures are hidden and a centred italic placeholder
				// replaces the details.
				_iconPictureBox.Visible = false;
				_imagePictureBox.Visible = false;
				_richTextBox.Clear();
				_richTextBox.SelectionAlignment = HorizontalAlignment.Center;
				using (Font font = new Font(this.Font, FontStyle.Italic))
				{
					_richTextBox.SelectionFont = font;
					_richTextBox.SelectedText = Strings.InformationNothingSelected;
				}
			}
		}

		/// <summary>
		/// Joins the display names of the device's families (vendor-specific structure) or
		/// categories (generic structure). The separator is appended before each lookup, and ids
		/// whose lookup returns null or throws get no name. Trim then strips spaces and commas from
		/// both ends only.
		/// </summary>
		private static string GetGroupsString(IDeviceDescription deviceDescription, bool bVendorSpecific)
		{
			StringBuilder result = new StringBuilder();
			bool bFirstItem = true;

			// use vendor specifc or generic group ids according to mechanism on catalogue
			if (bVendorSpecific)
			{
				string[] groups = deviceDescription.DeviceInfo.Families;
				if (groups != null)
				{
					foreach (string groupId in groups)
					{
						if (!bFirstItem)
						{
							result.Append(", ");
						}
						
						try
						{
							IDeviceFamily family = APEnvironment.DeviceRepository.GetDeviceFamily(groupId);
							if (family != null)
							{
								result.Append(family.Name);
								bFirstItem = false;
							}
						}
						catch
						{
							//don't add missing family
						}
					}
				}
			}
			else
			{
				int[] groups = deviceDescription.DeviceInfo.Categories;
				if (groups != null)
				{
					foreach (int catId in groups)
					{
						if (!bFirstItem)
						{
							result.Append(", ");
						}
						
						try
						{
							IDeviceCategory category = APEnvironment.DeviceRepository.GetDeviceCategory(catId);
							if (category != null)
							{
								result.Append(category.Name);
								bFirstItem = false;
							}
						}
						catch
						{
							//don't add missing categories
						}
					}
				}
			}
			return result.ToString().Trim(new char[] { ' ', ',' });	//remove the leading ", " if any
		}

		/// <summary>
		/// Each call writes one line at the caret: the caption and a space in bold, then the value
		/// in the form's regular font and a newline. SelectionFont must be set before each
		/// SelectedText assignment for the inserted text to take that font. A null value yields
		/// just the newline.
		/// </summary>
		private void AddRichText(RichTextBox textBox, string stCaption, string stValue)
		{
			using (Font font = new Font(this.Font, FontStyle.Bold))
			{
				textBox.SelectionFont = font;
				textBox.SelectedText = stCaption + " ";
				textBox.SelectionFont = this.Font;
				textBox.SelectedText = stValue + "\n";
			}			
		}

		private void _btOk_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			Close();
		}

		private void _btCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			Close();
		}
		#endregion
		/// <summary>
		/// Returns the position of the catalogue's selected description in key enumeration order,
		/// compared with Equals, or -1 if no key matches. It reads the catalogue directly, so
		/// OnLoad must have run first.
		/// </summary>
		public int GetSelectedIndex
		{
			get
			{
				int index = 0;
				foreach (IDeviceDescription deviceDescription in _dictDevices.Keys)
				{
					if (deviceDescription.Equals(this._deviceCatalogue.SelectedDevice))
					{
						return index;
					}
					else
					{
						index++;
					}
				}

				return -1;	// selection not found
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Texts, sizes and positions come from the form's resources through ApplyResources. Both
		/// buttons also carry DialogResult values, and Escape triggers Cancel through CancelButton.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceDescriptionSelectForm));
			this._btOk = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this._deviceListPanel = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this._imagePictureBox = new System.Windows.Forms.PictureBox();
			this._richTextBox = new System.Windows.Forms.RichTextBox();
			this._iconPictureBox = new System.Windows.Forms.PictureBox();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._imagePictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _btOk
			// 
			resources.ApplyResources(this._btOk, "_btOk");
			this._btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btOk.Name = "_btOk";
			this._btOk.UseVisualStyleBackColor = true;
			this._btOk.Click += new System.EventHandler(this._btOk_Click);
			// 
			// _btCancel
			// 
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			this._btCancel.UseVisualStyleBackColor = true;
			this._btCancel.Click += new System.EventHandler(this._btCancel_Click);
			// 
			// _deviceListPanel
			// 
			resources.ApplyResources(this._deviceListPanel, "_deviceListPanel");
			this._deviceListPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._deviceListPanel.Name = "_deviceListPanel";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this._imagePictureBox);
			this.panel1.Controls.Add(this._richTextBox);
			this.panel1.Controls.Add(this._iconPictureBox);
			this.panel1.Name = "panel1";
			// 
			// _imagePictureBox
			// 
			resources.ApplyResources(this._imagePictureBox, "_imagePictureBox");
			this._imagePictureBox.Name = "_imagePictureBox";
			this._imagePictureBox.TabStop = false;
			// 
			// _richTextBox
			// 
			resources.ApplyResources(this._richTextBox, "_richTextBox");
			this._richTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._richTextBox.Name = "_richTextBox";
			this._richTextBox.ReadOnly = true;
			// 
			// _iconPictureBox
			// 
			resources.ApplyResources(this._iconPictureBox, "_iconPictureBox");
			this._iconPictureBox.Name = "_iconPictureBox";
			this._iconPictureBox.TabStop = false;
			// 
			// DeviceDescriptionSelectForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btCancel;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this._deviceListPanel);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOk);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceDescriptionSelectForm";
			this.ShowInTaskbar = false;
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._imagePictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).EndInit();
			this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components;
		private Button _btOk;
		private Button _btCancel;
		private Panel _deviceListPanel;
		private Panel panel1;
		private PictureBox _iconPictureBox;
		private RichTextBox _richTextBox;
		private PictureBox _imagePictureBox;
	}
}
