/*
 * Runs a four-page wizard: choose an HMI device type, connect to a device, choose the project
 * objects to add, then choose a project tree perspective. The page 1 list is filled only when
 * Initialize calls InitPage1DeviceType. That method keeps the filtered repository devices in two
 * dictionaries, one for every version and one for the versions currently shown as newest. The
 * "show only newest" check box rebuilds the list from one of these dictionaries and tries to keep
 * the selection. Next and Back handlers prepare later pages, and the internal properties read each
 * page's choices back from its control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CoDe = PELTELOR.ElreVia;
using ControlsContrib = PELTELOR.ElreVia.ControlsContrib;
using DevObj = PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.HMIProjectWizard {
	public class HMIWizardDialog : PELTELOR.ElreVia.ControlsContrib.Forms.WizardDialog {
		/// <summary>
		/// Image used for any device whose DeviceInfo has no icon, both when page 1 is first filled
		/// and when the check box rebuilds it.
		/// </summary>
		public readonly static System.Drawing.Icon DEFAULT_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(HMIWizardDialog), "PELTELOR.ElreVia.HMIProjectWizard.Resources.ELREVIAHMIrunning.ico");

		/// <summary>
		/// Set only by list view selection when the item's key is found in _HMI_all_devices; it
		/// stays null until then. InitPage2Connect and DeviceDescription read it.
		/// </summary>
		public DevObj.IDeviceDescription _currentDevDesc = null;

		/// <summary>
		/// Both dictionaries use the key "Id Version" built in InitPage1DeviceType. This one gets
		/// every matched device, and the newest one gets only the entries that are currently
		/// listed.
		/// </summary>
		public Dictionary<string, DevObj.IDeviceDescription> _HMI_all_devices = new Dictionary<string, DevObj.IDeviceDescription>();
		public Dictionary<string, DevObj.IDeviceDescription> _HMI_newest_devices = new Dictionary<string, DevObj.IDeviceDescription>();
		/// <summary>
		/// Device ids seen so far; a repeated id is what triggers the version comparison against
		/// the already listed entries.
		/// </summary>
		private List<string> _HMI_types = new List<string>();

		#region constructors

		public HMIWizardDialog() {
			InitializeComponent();
		}

		#endregion

		#region methods

		internal void Initialize() {
			InitPage1DeviceType();
		}

		internal DevObj.IDeviceDescription DeviceDescription {
			get { return _currentDevDesc; }
		}

		internal CoDe.Core.Online.IGateway Gateway {
			get { return _pg2deviceConnectControl.GatewayToUse; }
		}

		internal CoDe.Core.Online.IDeviceAddress DeviceAddress {
			get { return _pg2deviceConnectControl.DeviceAddress; }
		}

		internal string DeviceName {
			get { return _pg2deviceConnectControl.DeviceName; }
		}

		internal string DeviceIPAddress {
			get { return _pg2deviceConnectControl.DeviceIPAddress; }
		}

		internal bool AddAlarmConfig {
			get { return _pg3selectProjectObjects.AddAlarmConfig; }
		}

		internal bool AddImagePool {
			get { return _pg3selectProjectObjects.AddImagePool; }
		}

		internal bool AddRecipeManager {
			get { return _pg3selectProjectObjects.AddRecipeManager; }
		}

		internal bool AddTextlist {
			get { return _pg3selectProjectObjects.AddTextlist; }
		}

		internal bool AddUnitConversion {
			get { return _pg3selectProjectObjects.AddUnitConversion; }
		}

		internal bool AddTrendRecordingManager {
			get { return _pg3selectProjectObjects.AddTrendRecordingManager; }
		}

		internal bool AddProgram {
		  get { return _pg3selectProjectObjects.AddProgram; }
		}

		internal bool UseHMIPerspective {
		  get { return _pg4selectProjectTreePerspectiveControl.UseHMIPerspective; }
		}

		/// <summary>
		/// True while InitPage1DeviceType runs, so the CheckedChanged handler returns early instead
		/// of rebuilding a list that is still being filled.
		/// </summary>
		bool bInitPage1 = false;

		private void InitPage1DeviceType() {
			bInitPage1 = true;
			// Setting Checked raises CheckedChanged; bInitPage1 is already true here, so the
			// handler does nothing.
			_pg1checkBoxShowOnlyNewest.Checked = true;
			_pg1deviceInfoControl.SetDeviceToDisplay(null, false, Strings.DeviceInformationNothingSelected);
			// Next stays disabled until an item is selected in the list view.
			wizardControl.EnableNextButton = ControlsContrib.Controls.WizardControl.Status.Disabled;

			_HMI_all_devices = new Dictionary<string, DevObj.IDeviceDescription>();

			DevObj.IDeviceCollection devs = APEnvironment.DeviceRepository.GetAllDevices();

			HMIFilter hMIFilter = new HMIFilter();
			_pg1deviceTypesListView.Clear();
			foreach (DevObj.IDeviceDescription dev in devs) {
				if (!hMIFilter.Match(dev))
					continue;

        // Starts as the default image and is replaced by the device's own icon when it has one.
        System.Drawing.Image deviceTypeImage = System.Drawing.Bitmap.FromHicon(DEFAULT_ICON.Handle);
				System.Drawing.Icon icon = dev.DeviceInfo.Icon;
				if (icon != null) {
					deviceTypeImage = System.Drawing.Bitmap.FromHicon(icon.Handle);
					// The icon has already been copied into a bitmap, so the device's icon can be
					// released through IDeviceInfo3.
					if (dev.DeviceInfo is DevObj.IDeviceInfo3) {
						((DevObj.IDeviceInfo3)dev.DeviceInfo).DestroyIcon();
					}
				}
				// Key such as "X 2.0" for id X and version 2.0; it is used as dictionary key,
				// image key and list item name.
				string identifier = dev.DeviceIdentification.Id + " " + dev.DeviceIdentification.Version;
				bool hmiTypeFound = false;
				if (!_HMI_types.Contains(dev.DeviceIdentification.Id)) {
					_HMI_types.Add(dev.DeviceIdentification.Id);
				} else {
					hmiTypeFound = true;
				}
				if(!_HMI_all_devices.ContainsKey(identifier)) {
					bool toSkip = false;
          // For a repeated id, only the first listed key containing the id is compared. If "X 1.0"
          // is listed and "X 2.0" arrives, "X 1.0" is removed and "X 2.0" is added below. If "X
          // 0.5" arrives, it goes into _HMI_all_devices only and is not shown.
          if (hmiTypeFound) {
						foreach (String key in _HMI_newest_devices.Keys) {
							//if this device is newer remove the old device
              if(key.Contains(dev.DeviceIdentification.Id)) {
								if (IsIdNewer(dev.DeviceIdentification.Version, key)) {
									_pg1deviceTypeImageList.Images.RemoveByKey(key);
									_pg1deviceTypesListView.Items.RemoveByKey(key);
									_HMI_newest_devices.Remove(key);
									break;
								} else {
									_HMI_all_devices.Add(identifier, dev);
									toSkip = true;
									break;
								}
							}
						}
					}
					if (!toSkip) {
						_pg1deviceTypeImageList.Images.Add(identifier, deviceTypeImage);
						// Item text is "Name, Version" and the image key is the identifier;
						// setting Name lets RemoveByKey above find the item.
						ListViewItem item = new ListViewItem(dev.DeviceInfo.Name + ", " + dev.DeviceIdentification.Version, identifier);
						item.Name = identifier;
						_pg1deviceTypesListView.Items.Add(item);

						_HMI_all_devices.Add(identifier, dev);
						_HMI_newest_devices.Add(identifier, dev);
					}
				}
			}
			bInitPage1 = false;
		}

		#endregion

		#region event implementations

		/// <summary>
		/// Leaving page 1 passes the selected device to the connect page. Leaving page 3 prepares
		/// the perspective page from the AddProgram choice and disables Next on that page.
		/// </summary>
		protected override void OnNextClick(object sender, System.ComponentModel.CancelEventArgs e) {
			if (wizardControl.SelectedIndex == INDEX_PAGE1_CHOOSETYPE) {
				InitPage2Connect();
			} else if (wizardControl.SelectedIndex == INDEX_PAGE3_ADDOBJECTS) {
				_pg4selectProjectTreePerspectiveControl.InitControl(this.AddProgram);
				wizardControl.EnableNextButton = ControlsContrib.Controls.WizardControl.Status.Disabled;
			}
		}

		/// <summary>
		/// Going back from the perspective page re-enables Next, which OnNextClick disabled on
		/// arrival there.
		/// </summary>
		protected override void OnBackClick(object sender, System.ComponentModel.CancelEventArgs e) {
			if (wizardControl.SelectedIndex == INDEX_PAGE4_PERSPECTIVE) {
				wizardControl.EnableNextButton = ControlsContrib.Controls.WizardControl.Status.Enabled;
			}
		}

		/// <summary>
		/// ImageKey holds the identifier, so it is used to look up the description; Next is enabled
		/// on any selection, even if the key is not found.
		/// </summary>
		private void _pg1deviceTypesListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
			if (e.IsSelected) {
				ListViewItem item = e.Item;
				if (_HMI_all_devices.ContainsKey(item.ImageKey)) {
					_currentDevDesc = _HMI_all_devices[item.ImageKey];
					_pg1deviceInfoControl.SetDeviceToDisplay(_currentDevDesc, false, string.Empty);
				}
				wizardControl.EnableNextButton = ControlsContrib.Controls.WizardControl.Status.Enabled;
			}
		}

		/// <summary>
		/// show every or only the newest device version.
		/// </summary>
		private void _pg1checkBoxShowOnlyNewest_CheckedChanged(object sender, EventArgs e) {
			// Skips the rebuild while InitPage1DeviceType sets the initial check state.
			if (bInitPage1) {
				return;
			}
			ListViewItem lastSelectedItem = null;
			bool alreadyJustSelected = false;
			// MultiSelect is off, so at most one item can be selected; it is remembered so its key
			// can be reselected after the rebuild.
			if (_pg1deviceTypesListView.SelectedItems.Count == 1) {
				System.Collections.IEnumerator enumerator = _pg1deviceTypesListView.SelectedItems.GetEnumerator();
				enumerator.MoveNext();
				lastSelectedItem = enumerator.Current as ListViewItem;
				alreadyJustSelected = true;
			}

			// Items and images are rebuilt from scratch out of the dictionaries, so the list and
			// the image list keys stay in step.
			_pg1deviceTypesListView.Clear();
			_pg1deviceTypeImageList.Images.Clear();
			_pg1deviceTypesListView.Select();
			IntPtr defaultIconHandle = DEFAULT_ICON.Handle;
			if (_pg1checkBoxShowOnlyNewest.Checked) {
				foreach (KeyValuePair<string, DevObj.IDeviceDescription> item in _HMI_newest_devices) {
					System.Drawing.Icon icon = item.Value.DeviceInfo.Icon;
					// Falls back to the default icon's handle when the device has no icon.
					System.Drawing.Image deviceTypeImage = System.Drawing.Bitmap.FromHicon(icon != null ? icon.Handle : defaultIconHandle);
					if (icon != null) {
						if (item.Value.DeviceInfo is DevObj.IDeviceInfo3) {
							((DevObj.IDeviceInfo3)item.Value.DeviceInfo).DestroyIcon();
						}
					}
					_pg1deviceTypeImageList.Images.Add(item.Key, deviceTypeImage);
					ListViewItem listViewItem = new ListViewItem(item.Value.DeviceInfo.Name + ", " + item.Value.DeviceIdentification.Version, item.Key);
					// Reselects the first rebuilt item whose image key matches the earlier
					// selection, once only; alreadyJustSelected then turns false.
					if (lastSelectedItem != null && lastSelectedItem.ImageKey == listViewItem.ImageKey) {
						if (alreadyJustSelected) {
							listViewItem.Selected = true;
							listViewItem.Focused = true;
							alreadyJustSelected = false;
						}
					}
					_pg1deviceTypesListView.Items.Add(listViewItem);
				}
			} else {
				foreach (KeyValuePair<string, DevObj.IDeviceDescription> item in _HMI_all_devices) {
					System.Drawing.Icon icon = item.Value.DeviceInfo.Icon;
					System.Drawing.Image deviceTypeImage = System.Drawing.Bitmap.FromHicon(icon != null ? icon.Handle : defaultIconHandle);
					if (icon != null) {
						if (item.Value.DeviceInfo is DevObj.IDeviceInfo3) {
							((DevObj.IDeviceInfo3)item.Value.DeviceInfo).DestroyIcon();
						}
					}
					_pg1deviceTypeImageList.Images.Add(item.Key, deviceTypeImage);
					ListViewItem listViewItem = new ListViewItem(item.Value.DeviceInfo.Name + ", " + item.Value.DeviceIdentification.Version, item.Key);
					if (lastSelectedItem != null && lastSelectedItem.ImageKey == listViewItem.ImageKey) {
						if (alreadyJustSelected) {
							listViewItem.Selected = true;
							listViewItem.Focused = true;
							alreadyJustSelected = false;
						}
					}
					_pg1deviceTypesListView.Items.Add(listViewItem);
				}
			}
			// If there was a selection and no rebuilt item matched it, the first item is selected
			// instead.
			if (alreadyJustSelected && _pg1deviceTypesListView.Items.Count > 0) {
				_pg1deviceTypesListView.Items[0].Selected = true;
			}
			_pg1deviceTypesListView.Update();
		}

		//check if a version is newer
		private bool IsIdNewer(string newId, string existingKey) {
			// Returns true only if newId parses as a Version greater than the one read from
			// existingKey. The third space-separated part of the key is taken as the existing
			// version. Any parse failure or missing part is caught and leaves the result false.
			// For example, "2.0" against the version "1.5" gives true.
			bool result = false;
			if (string.IsNullOrEmpty(newId)) {
				return false;
			}
			//the end of the key string is the version
			string[] keyVersion = existingKey.Split(' '); 
			try {
				Version newVersion = new Version(newId);
				Version existingVersion = new Version(keyVersion[2]);
				if (newVersion > existingVersion) {
					result = true;
				}
			}catch{ }
			return result;
		}

		/// <summary>
		/// The connect control is reset first and then given the selected device's identification;
		/// with no selection it is only reset.
		/// </summary>
		private void InitPage2Connect() {
			_pg2deviceConnectControl.Initialise();
			if (_currentDevDesc != null) {
				_pg2deviceConnectControl.DeviceIdentification = _currentDevDesc.DeviceIdentification;
			}
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// These indices match the order of pages passed to WizardPages.AddRange and are compared
		/// against wizardControl.SelectedIndex in the click handlers.
		/// </summary>
		private const short INDEX_PAGE1_CHOOSETYPE = 0;
		private const short INDEX_PAGE2_CONNECT = 1;
		private const short INDEX_PAGE3_ADDOBJECTS = 2;
		private const short INDEX_PAGE4_PERSPECTIVE = 3;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HMIWizardDialog));
			this._Page1DeviceType = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			this._pg1checkBoxShowOnlyNewest = new System.Windows.Forms.CheckBox();
			this._pg1deviceInfoControl = new PELTELOR.ElreVia.HMIProjectWizard.HMIWizardControls.DeviceInfoControl();
			this._pg1deviceTypesListView = new System.Windows.Forms.ListView();
			this._pg1deviceTypeImageList = new System.Windows.Forms.ImageList(this.components);
			this._Page2DeviceConnection = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			this._pg2deviceConnectControl = new PELTELOR.ElreVia.HMIProjectWizard.HMIWizardControls.DeviceConnectControl();
			this._Page3AddObjects = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			this._pg3selectProjectObjects = new PELTELOR.ElreVia.HMIProjectWizard.HMIWizardControls.SelectProjectObjects();
			this._Page4SetPerspective = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			this._pg4selectProjectTreePerspectiveControl = new PELTELOR.ElreVia.HMIProjectWizard.HMIWizardControls.SelectProjectTreePerspectiveControl();
			this._Page1DeviceType.SuspendLayout();
			this._Page2DeviceConnection.SuspendLayout();
			this._Page3AddObjects.SuspendLayout();
			this._Page4SetPerspective.SuspendLayout();
			this.SuspendLayout();
			// 
			// wizardControl
			// 
			resources.ApplyResources(this.wizardControl, "wizardControl");
			this.wizardControl.Picture = ((System.Drawing.Image)(resources.GetObject("wizardControl.Picture")));
			this.wizardControl.SelectedIndex = 0;
			this.wizardControl.WizardPages.AddRange(new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage[] {
																											 this._Page1DeviceType,
																											 this._Page2DeviceConnection,
																											 this._Page3AddObjects,
																											 this._Page4SetPerspective});
			// 
			// _Page1DeviceType
			// 
			resources.ApplyResources(this._Page1DeviceType, "_Page1DeviceType");
			this._Page1DeviceType.Controls.Add(this._pg1checkBoxShowOnlyNewest);
			this._Page1DeviceType.Controls.Add(this._pg1deviceInfoControl);
			this._Page1DeviceType.Controls.Add(this._pg1deviceTypesListView);
			this._Page1DeviceType.FullPage = false;
			this._Page1DeviceType.Name = "_Page1DeviceType";
			// 
			// _pg1checkBoxShowOnlyNewest
			// 
			resources.ApplyResources(this._pg1checkBoxShowOnlyNewest, "_pg1checkBoxShowOnlyNewest");
			this._pg1checkBoxShowOnlyNewest.Name = "_pg1checkBoxShowOnlyNewest";
			this._pg1checkBoxShowOnlyNewest.UseVisualStyleBackColor = true;
			this._pg1checkBoxShowOnlyNewest.CheckedChanged += _pg1checkBoxShowOnlyNewest_CheckedChanged;
			// 
			// _pg1deviceInfoControl
			// 
			resources.ApplyResources(this._pg1deviceInfoControl, "_pg1deviceInfoControl");
			this._pg1deviceInfoControl.Name = "_pg1deviceInfoControl";
			// 
			// _pg1deviceTypesListView
			// 
			this._pg1deviceTypesListView.HideSelection = false;
			this._pg1deviceTypesListView.LargeImageList = this._pg1deviceTypeImageList;
			resources.ApplyResources(this._pg1deviceTypesListView, "_pg1deviceTypesListView");
			this._pg1deviceTypesListView.MultiSelect = false;
			this._pg1deviceTypesListView.Name = "_pg1deviceTypesListView";
			this._pg1deviceTypesListView.UseCompatibleStateImageBehavior = false;
			this._pg1deviceTypesListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this._pg1deviceTypesListView_ItemSelectionChanged);
			// 
			// _pg1deviceTypeImageList
			// 
			this._pg1deviceTypeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(_pg1deviceTypeImageList, "_pg1deviceTypeImageList");
            this._pg1deviceTypeImageList.TransparentColor = System.Drawing.Color.Transparent;            
            // 
			// _Page2DeviceConnection
			// 
			resources.ApplyResources(this._Page2DeviceConnection, "_Page2DeviceConnection");
			this._Page2DeviceConnection.Controls.Add(this._pg2deviceConnectControl);
			this._Page2DeviceConnection.FullPage = false;
			this._Page2DeviceConnection.Name = "_Page2DeviceConnection";
			this._Page2DeviceConnection.Selected = false;
			// 
			// _pg2deviceConnectControl
			// 
			resources.ApplyResources(this._pg2deviceConnectControl, "_pg2deviceConnectControl");
			this._pg2deviceConnectControl.Name = "_pg2deviceConnectControl";
			// 
			// _Page3AddObjects
			// 
			resources.ApplyResources(this._Page3AddObjects, "_Page3AddObjects");
			this._Page3AddObjects.Controls.Add(this._pg3selectProjectObjects);
			this._Page3AddObjects.FullPage = false;
			this._Page3AddObjects.Name = "_Page3AddObjects";
			this._Page3AddObjects.Selected = false;
			// 
			// _pg3selectProjectObjects
			// 
			resources.ApplyResources(this._pg3selectProjectObjects, "_pg3selectProjectObjects");
			this._pg3selectProjectObjects.Name = "_pg3selectProjectObjects";
			// 
			// _Page4SetPerspective
			// 
			resources.ApplyResources(this._Page4SetPerspective, "_Page4SetPerspective");
			this._Page4SetPerspective.Controls.Add(this._pg4selectProjectTreePerspectiveControl);
			this._Page4SetPerspective.FullPage = false;
			this._Page4SetPerspective.Name = "_Page4SetPerspective";
			this._Page4SetPerspective.Selected = false;
			// 
			// _pg4selectProjectTreePerspectiveControl
			// 
			resources.ApplyResources(this._pg4selectProjectTreePerspectiveControl, "_pg4selectProjectTreePerspectiveControl");
			this._pg4selectProjectTreePerspectiveControl.Name = "_pg4selectProjectTreePerspectiveControl";
			// 
			// this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "HMIWizardDialog";
			this._Page1DeviceType.ResumeLayout(false);
			this._Page1DeviceType.PerformLayout();
			this._Page2DeviceConnection.ResumeLayout(false);
			this._Page3AddObjects.ResumeLayout(false);
			this._Page4SetPerspective.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region _pages
		private ControlsContrib.Controls.WizardPage _Page1DeviceType;
		private ControlsContrib.Controls.WizardPage _Page2DeviceConnection;
		private ControlsContrib.Controls.WizardPage _Page3AddObjects;
		private System.Windows.Forms.ListView _pg1deviceTypesListView;
		private HMIWizardControls.DeviceInfoControl _pg1deviceInfoControl;
		private System.Windows.Forms.ImageList _pg1deviceTypeImageList;
		private HMIWizardControls.DeviceConnectControl _pg2deviceConnectControl;
		private HMIWizardControls.SelectProjectObjects _pg3selectProjectObjects;
		private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _Page4SetPerspective;
		private HMIWizardControls.SelectProjectTreePerspectiveControl _pg4selectProjectTreePerspectiveControl;
		private System.Windows.Forms.CheckBox _pg1checkBoxShowOnlyNewest;
		#endregion

		private class HMIFilter : DevObj.IDeviceCatalogueFilter {
			public bool Match(DevObj.IDeviceDescription device) {
				if (device == null) {
					return false;
				}
				// Accepts only devices whose identification type equals 4101; null devices are
				// rejected.
				return device.DeviceIdentification.Type == 4101;
			}
		}
	}
}
