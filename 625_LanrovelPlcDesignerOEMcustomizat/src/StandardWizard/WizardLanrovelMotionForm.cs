/*
 * A Windows Forms dialog for choosing the controller, version, implementation language, project
 * template and options of a new project. OnLoad groups repository device descriptions by id and
 * type into a dictionary, fills a tree with controller and drive folders, and restores the
 * selection saved in OptionsHelper. The device can come from the tree or from an ESD container
 * file chosen on the second tab, and _devDescFromEsd decides which source
 * GetSelectedDeviceIdentification uses. Changing the version refreshes the templates, the detail
 * labels, the web visu checkbox and the OPC UA and multicore combos. Clicking OK writes the choice
 * back to OptionsHelper, and callers then read DeviceDescription, ImplementationObjectFactory,
 * TemplatePath and the option flags.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImplementationObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.OEMcustomization.Plugin.Templates;
using Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    public class WizardLanrovelMotionForm : Form
    {
        #region Fields and Properties

        /// <summary>
        /// Root folder for every device that is not sorted into the drives folder; created in
        /// OnLoad and filled through AddNodeToWizardBaseNode.
        /// </summary>
        private StandardWizardTreeTableNodeFolder _rootControllerNode;
        /// <summary>
        /// Root folder for ids whose vendor part matches LANROVEL_VENDOR_ID and whose hex product
        /// part has a bit set under LANROVEL_DRIVE_TARGET_ID_MASK.
        /// </summary>
        private StandardWizardTreeTableNodeFolder _rootDrivesNode;
        /// <summary>
        /// Entry of the device node currently selected in the tree; its SortedVersions fill the
        /// version combo.
        /// </summary>
        private DeviceDescriptionEntry _selectedDeviceDescriptionEntry;
        /// <summary>
        /// Set only in the OK click handler and cleared when the ESD tab is opened, so
        /// DeviceDescription is null until OK is pressed.
        /// </summary>
        private IDeviceDescription _selectedDeviceDescription;
        /// <summary>
        /// Tracks whether the selected version has a web visu twin; set in the version change
        /// handler and checked with the checkbox state when the result is built.
        /// </summary>
        private bool _checkBoxWebVisuIsVisible;
        /// <summary>
        /// Repository description matching the ESD manifest's controller type and id; while it is
        /// non-null, GetSelectedDeviceIdentification resolves the device through the ESD path
        /// instead of the tree.
        /// </summary>
        private IDeviceDescription _devDescFromEsd;

        public string TemplatePath { get; set; }
        public EsdContainer EsdContainer { get; set; }

        /// <summary>
        /// Implementation object factory that becomes the default language when OptionsHelper holds
        /// no factory yet (Guid.Empty).
        /// </summary>
        private static readonly Guid GUID_STIMPLEMENTATIONOBJECTFACTORY = new Guid("{CC393387-A21C-4f68-A3E3-84C36951965D}");
        /// <summary>
        /// Catalogue filter created in OnLoad; when it cannot be created, a fallback test on
        /// top-level, hidden and type flags is used instead.
        /// </summary>
        private static readonly Guid GUID_PLCFILTER = new Guid("{03C2B5AE-3177-4457-8F3F-24B86BB94F8B}");
        /// <summary>
        /// Compared with the first space-separated part of a device id, e.g. the "1028" of "1028
        /// 2115".
        /// </summary>
        private static readonly string LANROVEL_VENDOR_ID = "1028";
        /// <summary>
        /// ANDed with the second part of the id parsed as hex; any set bit marks the device as a
        /// drive.
        /// </summary>
        private static readonly UInt16 LANROVEL_DRIVE_TARGET_ID_MASK = 0xE000;
        #endregion

        #region Construction

        public WizardLanrovelMotionForm()
        {
            // initialize the wizard form
            InitializeComponent();
            // Must run after InitializeComponent because it fills cbOPCUA and cbMulticore, which
            // only exist once the designer code has created them.
            InitializeOptionCombos();
            // hide/show the web visu checkbox if there is/is not a web visu device available in repository
            _checkBoxWebVisuIsVisible = this.chWebVisualization.Visible;

            // disable the ok button until the user selects a controller
            _okButton.Enabled = false;
        }

        // Common devices are grouped in this dictionary with the common key "id and type".
        // Therefore it is possible to determine the associated web visu from the dictionary.
        Dictionary<DeviceIdAndType, List<IDeviceDescription>> deviceDescriptionsCommonTypeAndId = new Dictionary<DeviceIdAndType, List<IDeviceDescription>>();

        #endregion

        #region PrivateMethods

        /// <summary>
        /// loads the available devices in the catalogue and sets the combobox properties
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // The base call comes first so the form's Load event still fires before the tree model
            // is built.
            base.OnLoad(e);
            _rootControllerNode = new StandardWizardTreeTableNodeFolder(Resources.StandardWizardController);
            _rootDrivesNode = new StandardWizardTreeTableNodeFolder(Resources.StandardWizardDrives);

            // Both root folders hang under the model's sentinel, so they become the top-level rows
            // of the tree.
            StandardWizardTreeTableModel model = new StandardWizardTreeTableModel();
            model.Sentinel.AddFolderChildNode(_rootControllerNode);
            model.Sentinel.AddFolderChildNode(_rootDrivesNode);

            // Every device in the repository is scanned; the filter below decides which ones enter
            // the grouping dictionary.
            IDeviceRepository rep = ComponentManager.Singleton.InstanceFactory.GetSystemInstance <IDeviceRepository>();
            IDeviceCatalogueFilter plcFilter;
            try
            {
                // When creating the filter throws, plcFilter stays null and the else-branch
                // criteria apply.
                plcFilter = ComponentManager.Singleton.CreateInstance<IDeviceCatalogueFilter>(GUID_PLCFILTER);
            }
            catch
            {
                plcFilter = null;
            }

            // add all eligible devices to the catalogue
            foreach (IDeviceDescription description in rep.GetAllDevices())
            {
                // With a filter, only its Match result counts; without one, a description needs
                // AllowTopLevel, must not be hidden, and must have type DeviceType.DeviceType.
                if (plcFilter != null)
                {
                    if (!plcFilter.Match(description))
                        continue;
                }
                else if (!description.AllowTopLevel || description.HideInCatalogue || (description.DeviceIdentification.Type != (int)DeviceType.DeviceType))
                    continue;
                // Descriptions are keyed by id and type, so the different versions of one device
                // land in one list. GetMatchedWebVisuDescription later looks up the web visu twin
                // in the same dictionary.
                DeviceIdAndType idAndType = new DeviceIdAndType(description.DeviceIdentification.Id, description.DeviceIdentification.Type);
                // is there another device description with the same type and id?
                if (deviceDescriptionsCommonTypeAndId.ContainsKey(idAndType))
                {
                    // store it 
                    try
                    {
                        // there should be only one main device, therefore the first in the list will be taken
                        deviceDescriptionsCommonTypeAndId[idAndType].Add(description);
                        // A duplicate key only extends the existing list; the first description
                        // added stays at index 0 and is used to represent the group in the tree.
                        continue;
                    }
                    catch { continue; }
                }

                // try to add new common description
                List<IDeviceDescription> tempList = new List<IDeviceDescription>();
                // The first description for a key starts a new list, so each dictionary value has
                // at least one element.
                tempList.Add(description);
                deviceDescriptionsCommonTypeAndId.Add(idAndType, tempList);
            }

            // fill the tree with the devices
            foreach (List<IDeviceDescription> descriptionlist in deviceDescriptionsCommonTypeAndId.Values)
            {
                // Index 0 holds the first description found for this id and type, and it decides
                // where the node goes.
                IDeviceDescription deviceDescription = descriptionlist[0];
                string id = deviceDescription.DeviceIdentification.Id.Replace(" ", string.Empty);

                // add all Lanrovel drives to the drives node
                try
                {
                    // Even descriptions that passed the catalogue filter enter the tree only when
                    // their type is DeviceType.DeviceType.
                    if (deviceDescription.DeviceIdentification.Type == (int)DeviceType.DeviceType)
                    {
                        // The node wraps the whole list, so its entry can offer every version of
                        // the device in the version combo.
                        StandardWizardTreeTableNodeDevice node = new StandardWizardTreeTableNodeDevice(new DeviceDescriptionEntry(descriptionlist));
                        bool added = false;
                        // "1028 2115"
                        string DeviceDesctiptionIdString = deviceDescription.DeviceIdentification.Id;
                        // Create string array with id's to make sure that it is a lanrovel device and not only a privalix device with c7xx labeling
                        string[] deviceId = DeviceDesctiptionIdString?.Split(' ');
                        // Receives the hex product part; e.g. "2115" parses to 0x2115.
                        UInt16 deviceIdPart;

                        // add all drives to the drives node
                        if (deviceId != null && deviceId.Length == 2)
                        {
                            // Both parts must match: the vendor string exactly and the product
                            // part as a hex UInt16. A part that does not parse leaves the device
                            // unsorted here, and it falls through to the controller test.
                            if ((deviceId[0] == LANROVEL_VENDOR_ID) &&
                                UInt16.TryParse(deviceId[1], System.Globalization.NumberStyles.HexNumber, null, out deviceIdPart))
                            {                              
                                // Example: 0x2115 & 0xE000 = 0x2000, which is non-zero, so the
                                // device becomes a drive; 0x0115 & 0xE000 = 0, so that device goes
                                // on to the controller test.
                                if ((deviceIdPart & LANROVEL_DRIVE_TARGET_ID_MASK) != 0)
                                {
                                    // AddNodeToWizardBaseNode may place the node in a subcategory
                                    // folder under the drives root instead of directly under it.
                                    AddNodeToWizardBaseNode(_rootDrivesNode, node);
                                    added = true;
                                }
                            }
                        }
                        // Devices not placed under drives go to the controller folder unless
                        // Helper.IsWinCeControllerOrC7xx reports their id; those are left out of
                        // the tree altogether.
                        if (!added && !Helper.IsWinCeControllerOrC7xx(DeviceDesctiptionIdString))
                        {
                            //add everything else in the controller topic
                            AddNodeToWizardBaseNode(_rootControllerNode, node);
                        }
                    }
                }
                catch { }
            }

            // set the implementation object factory combo
            ImplObjectFactoryEntry defaultImplementationObjectFactory=null;
            // Every registered IImplementationObjectFactory plugin becomes one language combo
            // entry; a factory whose creation throws is skipped by the empty catch.
            foreach (Guid implFactoryGuid in PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IImplementationObjectFactory).FullName, null))
            {
                try
                {
                    IImplementationObjectFactory factory = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(implFactoryGuid);
                    ImplObjectFactoryEntry comboboxEntry = new ImplObjectFactoryEntry(implFactoryGuid, factory);
                    _languageComboBox.Items.Add(comboboxEntry);

                    // The stored option wins when it is set; while it is Guid.Empty, the entry for
                    // GUID_STIMPLEMENTATIONOBJECTFACTORY is taken as the default instead.
                    if ((OptionsHelper.ImplementationObjectFactory == System.Guid.Empty && implFactoryGuid == GUID_STIMPLEMENTATIONOBJECTFACTORY)
                        || (implFactoryGuid == OptionsHelper.ImplementationObjectFactory))
                    {
                        defaultImplementationObjectFactory = comboboxEntry;
                    }

                }
                catch { }
            }
            // The combo is Sorted, so index 0 is the alphabetically first entry, used when no
            // default was found.
            if (_languageComboBox.Items.Count > 0)
            {
                if (defaultImplementationObjectFactory != null)
                {
                    _languageComboBox.SelectedItem = defaultImplementationObjectFactory;
                }
                else
                {
                    _languageComboBox.SelectedIndex = 0;
                }
            }

            // configure the ttv
            this.panel1.Controls.Add(ttvController);
            // The model is attached only after both folders are filled, and ExpandAll then opens
            // every folder so the devices are visible at once.
            ttvController.Model = model;
            ttvController.ExpandAll();

            // check the options to preselect the webvisu support
            bool webVisuPresent = false;
            // The stored id may be that of a web visu twin, which OK stores when the checkbox was
            // ticked.
            string selectedDeviceId = OptionsHelper.DeviceId;
            if (selectedDeviceId != null)
            {
                // A stored id ending in '1' is turned back into the main id and ticks the
                // checkbox; e.g. "X1" becomes "X0" with webVisuPresent = true. This undoes the
                // '0'→'1' mapping of GetMatchedWebVisuDescription.
                if (selectedDeviceId[selectedDeviceId.Length - 1] == '1')
                {
                    webVisuPresent = true;
                    char[] chars = selectedDeviceId.ToCharArray();
                    chars[chars.Length - 1] = '0';
                    selectedDeviceId = new string(chars);
                }
            }

            // select the available device in the device discription catalog at startup
            foreach (TreeTableViewNode node in ttvController.Nodes)
            {
                // Only the direct children of each top-level node are inspected, so devices held
                // in a subcategory folder one level deeper are not matched here.
                foreach (TreeTableViewNode node1 in node.Nodes)
                {
                    StandardWizardTreeTableNodeDevice cellValue = node1.CellValues[0] as StandardWizardTreeTableNodeDevice;
                    if (cellValue?.DeviceDescription != null)
                    {
                        IDeviceIdentification deviceId = cellValue.DeviceDescription.DeviceIdentification;
                        // Both the id and the type must equal the stored options; the id is
                        // compared as stored, spaces included.
                        if (deviceId.Id == selectedDeviceId && deviceId.Type == OptionsHelper.DeviceType)
                        {
                            node1.Selected = true;
                            this.chWebVisualization.Checked = webVisuPresent;
                            if (OptionsHelper.DeviceVersion != null)
                            {
                                string deviceVersion = OptionsHelper.DeviceVersion;
                                // select version from dropdown menu
                                foreach (DeviceDescriptionVersionEntry versionEntry in _deviceVersionComboBox.Items)
                                {
                                    if (versionEntry.DeviceDescription.DeviceIdentification.Version.CompareTo(deviceVersion) == 0)
                                    {
                                        _deviceVersionComboBox.SelectedItem = versionEntry;
                                        break;
                                    }
                                }
                            }
                            // Ends only the inner loop, so the remaining top-level folders are
                            // still scanned.
                            break;
                        }
                    }
                }
            }
            // OK is enabled only if the preselection left a usable version in the combo.
            UpdateControlStates();
        }
        #endregion

        /// <summary>
        /// Files a device node under the given root, grouped by the default name of its first
        /// subtype category when the device info provides one.
        /// </summary>
        private void AddNodeToWizardBaseNode(StandardWizardTreeTableNodeFolder folder, StandardWizardTreeTableNodeDevice node)
        {
            if (node.DeviceDescription == null)
                return;
            // Descriptions whose DeviceInfo does not implement IDeviceInfo5, or that have no
            // subtype categories, go directly under the root folder.
            IDeviceInfo5 deviceInfo5 = node.DeviceDescription.DeviceInfo as IDeviceInfo5;
            if (deviceInfo5 != null && deviceInfo5.SubTypeCagegories.Count > 0)
            {
                string first = deviceInfo5.SubTypeCagegories[0]?.SubCategory.Default;
                // An existing subfolder with that name is reused, so devices of the same category
                // share one folder rather than each creating its own.
                StandardWizardTreeTableNodeFolder folderNode = folder.FindSubFolder(first);
                if (folderNode == null)
                {
                    folderNode = new StandardWizardTreeTableNodeFolder(first);
                    folder.AddFolderChildNode(folderNode);
                }
                folderNode.AddDeviceChildNode(node);
            }
            else
                folder.AddDeviceChildNode(node);
        }

        #region Events
        /// <summary>
        /// OK is enabled exactly when the version combo's selected item is a
        /// DeviceDescriptionVersionEntry with a non-null description.
        /// </summary>
        private void UpdateControlStates()
        {
            DeviceDescriptionVersionEntry item = _deviceVersionComboBox.SelectedItem as DeviceDescriptionVersionEntry;

            if (item == null || item.DeviceDescription == null)
            {
                _okButton.Enabled = false;
                return;
            }

            _okButton.Enabled = true;
        }

        private void _languageComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        // returns the matching deviceDescription. if the technologoy moduel is choosed the webvisu device will returned. 
        private IDeviceDescription GetSelectedDeviceIdentification()
        {
            // Resolves the device for OK: from the ESD container if one was loaded, otherwise from
            // the selected catalogue version, and then maybe swapped for its web visu twin.
            IDeviceDescription normalDevice=null;

            if (_devDescFromEsd != null)
            {
                // Version entry of Esd container
                // The DeviceDescription from ESD container is a partial one of a normal one.
                // Therefore get the related normal one from the version entry of the Esd container device
                DeviceDescriptionVersionEntry item = _deviceVersionComboBox.SelectedItem as DeviceDescriptionVersionEntry;
                if (item != null && item.DeviceDescription != null)
                {
                    // The ESD description is matched back to a repository description with the
                    // same type and id and the version chosen in the combo.
                    IDeviceRepository rep = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>();
                    foreach (IDeviceDescription desc in rep.GetAllDevices())
                    {
                        if (desc.DeviceIdentification.Type == _devDescFromEsd.DeviceIdentification.Type &&
                            desc.DeviceIdentification.Id == _devDescFromEsd.DeviceIdentification.Id &&
                            desc.DeviceIdentification.Version == item.DeviceDescription.DeviceIdentification.Version)
                        {
                            // No break follows, so when several descriptions match, the last one
                            // in repository order is kept.
                            normalDevice = desc;
                        }
                    }
                }
                // in case no device description from normal list is found, use the description from ESD container
                if (normalDevice == null)
                {
                    // Without a repository match, the description read through the ESD manifest is
                    // used as it is.
                    normalDevice = _devDescFromEsd;
                }
            }
            else
            {
                // Version entry from catalog
                DeviceDescriptionVersionEntry item = _deviceVersionComboBox.SelectedItem as DeviceDescriptionVersionEntry;
                if (item != null && item.DeviceDescription != null)
                {
                    normalDevice = item.DeviceDescription;
                }
            }

            if (normalDevice == null)
                return null;

            // Both the tracked visibility and the checked state are needed. When no twin with the
            // same version exists, GetMatchedWebVisuDescription returns null, and so does this
            // method.
            if (_checkBoxWebVisuIsVisible && chWebVisualization.Checked)
            {
                // Return the corresponding webvisu device
                return GetMatchedWebVisuDescription(normalDevice);
            }
            else
            {
                // return the "normal" device
                return normalDevice;
            }
        }

        /// <summary>
        /// Runs before the dialog closes with OK, because the designer sets _okButton.DialogResult
        /// to OK.
        /// </summary>
        private void _okButton_Click(object sender, System.EventArgs e)
        {
            _selectedDeviceDescription = GetSelectedDeviceIdentification();
            if (_selectedDeviceDescription != null)
            {
                // Saves the resolved id, type and version so that the next OnLoad can preselect
                // them; for a web visu twin the id ends in '1', which OnLoad maps back.
                OptionsHelper.DeviceId = _selectedDeviceDescription.DeviceIdentification.Id;
                OptionsHelper.DeviceType = _selectedDeviceDescription.DeviceIdentification.Type;
                OptionsHelper.DeviceVersion = _selectedDeviceDescription.DeviceIdentification.Version;
            }
            // The factory GUID is stored only when an entry is selected, so an empty language
            // combo leaves the previous option untouched.
            if (_languageComboBox.SelectedItem is ImplObjectFactoryEntry comboItem)
                OptionsHelper.ImplementationObjectFactory = comboItem.FactoryGuid;
            // A null template item is passed on when no template is selected; TemplateManager
            // decides the path.
            TemplatePath = TemplateManager.GetTemplatePath(this.cbProjectTemplate.SelectedItem as TemplateItem);
        }

        /// <summary>
        /// implements the part of the wizard when the user selects an controller in the ttv
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ttvController_SelectionChanged(object sender, EventArgs e)
        {
            TtvControllerSelectionChanged();
        }

        /// <summary>
        /// Fills the version combobox with the versions of the selected device
        /// </summary>
        private void TtvControllerSelectionChanged()
        {
            // Only a single selected node is handled; folders fail the cast below and leave the
            // combo unchanged.
            if (ttvController.SelectedNodes.Count == 1)
            {
                StandardWizardTreeTableNodeDevice node = ttvController.SelectedNodes[0].CellValues[0] as StandardWizardTreeTableNodeDevice;

                if (node?.DeviceDescription != null)
                {
                    _selectedDeviceDescriptionEntry = node.DeviceDescriptionEntry;
                    // Clearing before the refill keeps versions of the previous device out of the
                    // list.
                    _deviceVersionComboBox.Items.Clear();

                    // fill the version combobox with sorted entries
                    if (_selectedDeviceDescriptionEntry != null)
                    {
                        foreach (DeviceDescriptionVersionEntry entry in _selectedDeviceDescriptionEntry.SortedVersions)
                        {
                            _deviceVersionComboBox.Items.Add(entry);
                        }

                        if (_deviceVersionComboBox.Items.Count > 0)
                        {
                            int itemIndex = 0;
                            // Moving from no selection to index 0 raises SelectedIndexChanged,
                            // which loads templates, details and options for the newest sorted
                            // entry.
                            _deviceVersionComboBox.SelectedIndex = itemIndex;
                        }
                    }

                    // The picture box is hidden by the ESD tab reset and is shown again here.
                    this.pbController.Visible = true;
                    // This enables OK directly, even if no version entry was added.
                    _okButton.Enabled = true;
                }
            }
        }


        private void _deviceVersionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reads the type, id and version that pick compatible templates; the cast assumes the
            // selected item is a version entry.
            DeviceDescriptionVersionEntry deviceDescription = (DeviceDescriptionVersionEntry)this._deviceVersionComboBox.SelectedItem;
            int type = deviceDescription.DeviceDescription.DeviceIdentification.Type;
            string devId = deviceDescription.DeviceDescription.DeviceIdentification.Id;
            string version = deviceDescription.DeviceDescription.DeviceIdentification.Version;

            // Get project templates for the selected device version
            this.cbProjectTemplate.Items.Clear();

            List<TemplateItem> items;
            // Templates depend on the exact type, id and version, so they are reloaded on every
            // version change and the first returned item is preselected.
            items = TemplateManager.GetCompatibleTemplates(type, devId, version);
            foreach (TemplateItem item in items)
            {
                this.cbProjectTemplate.Items.Add(item);
            }

            this.cbProjectTemplate.SelectedItem = items[0];
            
            if (deviceDescription.DeviceDescription.DeviceInfo.Image != null)
            {
                this.pbController.Image = deviceDescription.DeviceDescription.DeviceInfo.Image;
            }
            else
            {
                this.pbController.Image = null;
            }
            // The detail labels show the selected version's DeviceInfo, not the tree node's first
            // description.
            this.lbName.Text = deviceDescription.DeviceDescription.DeviceInfo.Name;
            this.lbVendor.Text = deviceDescription.DeviceDescription.DeviceInfo.Vendor;
            this.lbVersion.Text = deviceDescription.DeviceDescription.DeviceIdentification.Version;
            this.lbOrderNumber.Text = deviceDescription.DeviceDescription.DeviceInfo.OrderNumber;
            this.lbDescription.Text = deviceDescription.DeviceDescription.DeviceInfo.Description;
            
            // evaluate webvisu availability of the device
            if (GetMatchedWebVisuDescription(deviceDescription.DeviceDescription) != null)
                _checkBoxWebVisuIsVisible = true;
            else
                _checkBoxWebVisuIsVisible = false;

            // The checkbox is shown only when a web visu twin with the same version exists in the
            // grouping dictionary.
            chWebVisualization.Visible = _checkBoxWebVisuIsVisible;

            
            // The OPC UA option is shown only for devices with a connector whose interface is
            // exactly "Lanrovel.OpcUaConnectivity", compared case-sensitively.
            if (IsOpcUaCapable(deviceDescription.DeviceDescription) == true)
            {
                // When capable, both the OPC UA combo and its label are shown.
                this.cbOPCUA.Visible = true;
                this.lblOPCUA.Visible = true;
                this.cbOPCUA.SelectedText = Resources.WizardLanrovelMotionFormOptionYes;
            }
            else
            {
                // When not capable, the combo is set back to the "No" item before it is hidden, so
                // IsOpcUaProject reads false.
                this.cbOPCUA.SelectedItem = Resources.StandardWizardOpcUaPresettingsNo;
                this.cbOPCUA.Visible = false;
                this.lblOPCUA.Visible = false;
            }

            // Multicore follows the same pattern as OPC UA, using the flag from the device's
            // custom UI options.
            if (IsMultiCoreCapable(deviceDescription.DeviceDescription) == true)
            {
                this.cbMulticore.Visible = true;
                this.lblMulticore.Visible = true;
                this.cbMulticore.SelectedText = Resources.WizardLanrovelMotionFormOptionYes;
            }
            else
            {
                // The "Single" item is selected before the combo is hidden, so IsMulticoreProject
                // reads false for devices without multicore.
                this.cbMulticore.SelectedItem = Resources.StandardWizardMulticorePresettingsSelectionSingle;
                this.cbMulticore.Visible = false;
                this.lblMulticore.Visible = false;
            }
        }

        /// <summary>
        /// For some platforms e.g. wince, there are mutlicore preferences
        /// </summary>        
        private bool IsMultiCoreCapable(IDeviceDescription devDesc)
        {
            // Reads the device's custom UI options through StandardWizardUtilities and returns
            // only the multicore flag.
            PlcDeviceCustomOptionsForUi plcDeviceOptions = StandardWizardUtilities.GetPlcDeviceCustomOptionsForUi(devDesc);

            return plcDeviceOptions.IsMulticoreAvailable;
        }

        /// <summary>
        /// for some controller opc ua is deactivatable, therefore making this opion visible
        /// </summary>        
        private bool IsOpcUaCapable(IDeviceDescription devDesc)
        {
            // Returns true at the first connector with a matching interface and false when the
            // device has no such connector.
            foreach (IConnector c in devDesc.Connectors)
            {
                if (c.Interface.Equals("Lanrovel.OpcUaConnectivity"))
                    return true;
            }
            return false;
        }

        // The activeline interfaces have a two ids, the normal one and the one with the webvisu. 
        // There only differ in the last number of the id. From the given description the webvisu equivalent 
        // will be returned. If no webvisu description is available, null will be returned.
        private IDeviceDescription GetMatchedWebVisuDescription(IDeviceDescription mainDeviceDescription)
        {
            // Returns null when the stripped id does not end in '0', when no dictionary entry
            // exists for the derived id and type, or when no version matches.
            List<IDeviceDescription> matchedDescriptions=null;
            var id = mainDeviceDescription.DeviceIdentification.Id.Replace(" ", string.Empty); // hack because in some cases there is a space at the end

            // check for the webvisu
            if (id[id.Length - 1]=='0')
            {
                // Generate the description Id of the webvisu by overwrite the last character by a '1' at a temporary description id.
                char[] chars = id.ToCharArray();
                // Example: a stripped id "A0" becomes "A1", which is looked up together with the
                // original type.
                chars[chars.Length - 1] = '1';

                if (deviceDescriptionsCommonTypeAndId.TryGetValue(new DeviceIdAndType(new string(chars), mainDeviceDescription.DeviceIdentification.Type), out matchedDescriptions))
                {
                    // Each candidate twin is checked with VersionCompare, and the first with an
                    // equal version is returned; a candidate whose compare throws is skipped.
                    VersionCompare vComp = new VersionCompare();
                    foreach (IDeviceDescription desc in matchedDescriptions)
                    {
                        try
                        {
                            // Compare the version, they have to match together
                            if (vComp.Compare(mainDeviceDescription.DeviceIdentification.Version, desc.DeviceIdentification.Version) == 0)
                            {
                                return desc;
                            }
                        }
                        catch { }
                    }
                }
            }

            return null;
        }
        #endregion

        /// <summary>
        /// The description resolved when OK was clicked, possibly the web visu twin; null when OK
        /// was not clicked or after the ESD tab reset.
        /// </summary>
        internal IDeviceDescription DeviceDescription
        {
            get
            {
                return _selectedDeviceDescription;
            }
        }

        /// <summary>
        /// The factory of the selected language entry, or null when nothing is selected.
        /// </summary>
        internal IImplementationObjectFactory ImplementationObjectFactory
        {
            get
            {
                var item = _languageComboBox.SelectedItem as ImplObjectFactoryEntry;
                if (item == null)
                {
                    return null;
                }
                else
                {
                    return item.Factory;
                }
            }
        }

        /// <summary>
        /// Lets the user pick an ESD export file, remembers its folder in a temp file, reads the
        /// manifest and loads the matching repository versions into the version combo.
        /// </summary>
        private void btSelectEsdContainer_Click(object sender, EventArgs e)
        {
            string selectedFilePath = null;

            // Used as the dialog's start folder when the temp file is missing or cannot be read.
            string initialDir = "C:\\";
            // check if there is a valid file path in the text file
            string tempPath = Path.GetTempPath();
            // The temp file holds one line: the folder of the last chosen file.
            string fileName = "LastUsedEsdFilePath.txt";
            string fullFilePathString = Path.Combine(tempPath, fileName);
            if (File.Exists(fullFilePathString))
            {
                try
                {
                    StreamReader filestream = new StreamReader(fullFilePathString);
                    initialDir = filestream.ReadLine();
                    filestream.Close();
                }
                catch (Exception)
                {
                }
            }

            // RestoreDirectory puts the process's current directory back after the dialog closes.
            OpenFileDialog open = new OpenFileDialog();
            open.InitialDirectory = initialDir;
            open.Filter = "(*.plcExportFile)|*.plcExportFile|All files (*.*)|*.*";
            open.FilterIndex = 1;
            open.RestoreDirectory = true;

            if (open.ShowDialog() == DialogResult.OK)
            {
                selectedFilePath = open.FileName;

                // The folder is rebuilt by joining every backslash-separated part except the file
                // name; e.g. "C:\exports\m.plcExportFile" yields "C:\exports". A path with two
                // parts or fewer is not saved, and OK is not enabled at this point.
                var pathSeparated = selectedFilePath.Split('\\');

                if (pathSeparated.Length > 2)
                {
                    string reducedFilepath = string.Empty;
                    for (int index = 0; index < pathSeparated.Length - 1; index++)
                    {
                        if (index > 0)
                            reducedFilepath += "\\";
                        reducedFilepath += pathSeparated[index];
                    }
                    try
                    {
                        StreamWriter lastPath = new StreamWriter(fullFilePathString, false);
                        lastPath.WriteLine(reducedFilepath);
                        lastPath.Close();
                    }
                    catch (Exception)
                    {
                    }
                    // Initially enable/disable controls for the ESD container file selection

                    this.pbController.Visible = true;
                    _okButton.Enabled = true;
                }
            }
            else
            {
                // Cancelling the dialog leaves the earlier ESD state unchanged.
                return;
            }

            this.EsdContainer = new EsdContainer(selectedFilePath);
            EsdContainer.ESDimportErrorResult error;
            // Reading the manifest reports wrong-password and corrupted files through the error
            // value; either one shows a message and stops before any state is changed.
            EsdManifestContent manifestContent = this.EsdContainer.ReadManifest(out error);

            if (error == EsdContainer.ESDimportErrorResult.wrongPassword)
            {
                ((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).MessageService.Error(Resources.WrongPasswordForEsdFile);
                return;
            }
            else if (error == EsdContainer.ESDimportErrorResult.corrupted)
            {
                ((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).MessageService.Error(Resources.CorruptedEsdFile);
                return;
            }

            var lstIDevD = new List<IDeviceDescription>();
            IDeviceRepository repo = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>();
            // Collects every repository description whose type and id equal the manifest's
            // controller; _devDescFromEsd ends up holding the last match.
            foreach (IDeviceDescription desc in repo.GetAllDevices())
            {
                if ((desc.DeviceIdentification.Type == manifestContent.ControllerType) &&
                   (desc.DeviceIdentification.Id == manifestContent.ControllerId))
                {
                    _devDescFromEsd = desc;
                    lstIDevD.Add(desc);
                }
            }

            // When no description matches, the labels and version combo are left as they are and
            // the ESD path is not active.
            if (_devDescFromEsd != null)
            {
                this.labelContentName.Text = manifestContent.ControllerName;
                this.labelContentOwner.Text = manifestContent.ControllerOwner;
                this.labelContentDate.Text = manifestContent.ControllerDate;
                this.linkLabel.Text = "Link";
                // The manifest link is kept in Tag and opened by linkLabel_LinkClicked.
                this.linkLabel.Tag = manifestContent.ControllerLink;
                this.pictureBoxMachineImage.ImageLocation = manifestContent.ControllerImagePath;

                _deviceVersionComboBox.Items.Clear();
                DeviceDescriptionEntry entry = new DeviceDescriptionEntry(lstIDevD);
                // The versions of every matched description fill the combo, and selecting index 0
                // triggers the version change handler.
                foreach (DeviceDescriptionVersionEntry versionEntry in entry.SortedVersions)
                {
                    _deviceVersionComboBox.Items.Add(versionEntry);
                }

                if (_deviceVersionComboBox.Items.Count > 0)
                {
                    _deviceVersionComboBox.SelectedIndex = 0;
                }
                _okButton.Enabled = true;
                this.cbProjectTemplate.Visible = true;
                this._deviceVersionComboBox.Visible = true;
                this._languageComboBox.Visible = true;
                this.label2.Visible = true;
            }
        }

        /// <summary>
        /// Tab index 0 is the repository tab: it rebuilds the versions from the tree selection and
        /// drops the ESD state. Any other tab clears the details, the ESD data, the version list
        /// and OK until a container is loaded.
        /// </summary>
        private void tabControlControllerSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is TabControl control && (control.SelectedIndex == 0))
            {
                // Reloads the version combo from the node still selected in the tree before the
                // ESD fields are cleared.
                TtvControllerSelectionChanged();
                _devDescFromEsd = null;
                this.EsdContainer = null;
                if (this._deviceVersionComboBox.Items.Count != 0)
                    this._deviceVersionComboBox.SelectedIndex = 0;
                this._deviceVersionComboBox.Visible = true;
                this.label2.Visible = true;
            }
            else
            {
                // reset the values
                this.lbName.Text = "";
                this.lbVendor.Text = "";
                this.lbVersion.Text = "";
                this.lbOrderNumber.Text = "";
                this.lbDescription.Text = "";
                this.pbController.Visible = false;

                // Cleared so that a DeviceDescription read earlier does not survive the switch to
                // ESD selection.
                _selectedDeviceDescription = null;
                this.labelContentName.Text = "";
                this.labelContentOwner.Text = "";
                this.labelContentDate.Text = "";
                this.linkLabel.Text = "";
                this.linkLabel.Tag = null;
                this.pictureBoxMachineImage.ImageLocation = null;
                this.EsdContainer = null;
                _devDescFromEsd = null;
                this._deviceVersionComboBox.Items.Clear();
                this._deviceVersionComboBox.Visible = false;
                this.label2.Visible = false;

                // OK stays disabled until a container file is picked on this tab.
                this._okButton.Enabled = false;
            }
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Leaves at once for a null sender, a sender that is not a LinkLabel, or an empty Tag.
            if (sender == null)
                return;

            LinkLabel label = sender as LinkLabel;
            if (label == null)
                return;
            if (label.Tag == null)
                return;

            try
            {
                // only web links from the ESD Container manifest file are opened
                Uri link;
                // The Tag must parse as an absolute URI with the http or https scheme; anything
                // else is ignored without a message.
                if (!Uri.TryCreate(label.Tag.ToString(), UriKind.Absolute, out link) ||
                    (link.Scheme != Uri.UriSchemeHttp && link.Scheme != Uri.UriSchemeHttps))
                    return;

                // Start the default browse with the URL from ESD Container manifest file
                System.Diagnostics.Process.Start(link.AbsoluteUri);
            }
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                // A Win32Exception is shown only for this one error code; other codes are
                // swallowed without a message.
                if (noBrowser.ErrorCode == -2147467259)
                    System.Windows.Forms.MessageBox.Show(noBrowser.Message);
            }
            catch (System.Exception other)
            {
                // Any other failure to start the process is shown to the user.
                System.Windows.Forms.MessageBox.Show(other.Message);
            }
        }

        /// <summary>
        /// Replaces the designer items of both option combos with resource strings and selects
        /// their "off" values.
        /// </summary>
        private void InitializeOptionCombos()
        {
            ConfigureOpcUaOptionComboBox(cbOPCUA);
            ConfigureMulticoreOptionComboBox(cbMulticore);
        }

        /// <summary>
        /// Sorted is turned off before the items are added, which overrides the designer's Sorted =
        /// true so "No" and "Yes" keep this order.
        /// </summary>
        private static void ConfigureOpcUaOptionComboBox(ComboBox comboBox)
        {
            if (comboBox == null) return;
            // BeginUpdate and EndUpdate bracket the refill, and finally makes sure EndUpdate runs
            // even when adding an item throws.
            comboBox.BeginUpdate();
            try
            {
                comboBox.Sorted = false;
                comboBox.Items.Clear();
                comboBox.Items.Add(Resources.StandardWizardOpcUaPresettingsNo);
                comboBox.Items.Add(Resources.StandardWizardOpcUaPresettingsYes);
                comboBox.SelectedItem = Resources.StandardWizardOpcUaPresettingsNo;
            }
            finally
            {
                comboBox.EndUpdate();
            }
        }

        /// <summary>
        /// Same pattern as the OPC UA combo, with "Single" before "Multi" and "Single" preselected.
        /// </summary>
        private static void ConfigureMulticoreOptionComboBox(ComboBox comboBox)
        {
            if (comboBox == null) return;
            comboBox.BeginUpdate();
            try
            {
                comboBox.Sorted = false;
                comboBox.Items.Clear();
                comboBox.Items.Add(Resources.StandardWizardMulticorePresettingsSelectionSingle);
                comboBox.Items.Add(Resources.StandardWizardMulticorePresettingsSelectionMulti);
                comboBox.SelectedItem = Resources.StandardWizardMulticorePresettingsSelectionSingle;
            }
            finally
            {
                comboBox.EndUpdate();
            }
        }

        /// <summary>
        /// True only when the selected item equals the "Yes" resource, compared ignoring case under
        /// the current culture.
        /// </summary>
        internal bool IsOpcUaProject => string.Equals(cbOPCUA.SelectedItem as string, Resources.StandardWizardOpcUaPresettingsYes, StringComparison.CurrentCultureIgnoreCase);

        /// <summary>
        /// True only when the selected item equals the "Multi" resource, compared the same way as
        /// IsOpcUaProject.
        /// </summary>
        internal bool IsMulticoreProject => string.Equals(cbMulticore.SelectedItem as string, Resources.StandardWizardMulticorePresettingsSelectionMulti, StringComparison.CurrentCultureIgnoreCase);

        #region Designer

        /// <summary>
        /// Owns the components created with it, such as imageList and the column headers, and is
        /// disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ComboBox _deviceVersionComboBox;
        private Button _okButton;
        private Button _cancelButton;
        private ComboBox _languageComboBox;
        private ImageList imageList;
        private CheckBox chWebVisualization;
        private PictureBox pbController;
        private TableColumnHeader tableColumnHeaderName;
        private TableColumnHeader tableColumnHeaderVendor;
        private TreeTableView ttvController;
        private Label lbName;
        private Label lbVendor;
        private Label lbVersion;
        private Label lbOrderNumber;
        private Label lbDescription;
        private ComboBox cbProjectTemplate;
        private Button btSelectEsdContainer;
        private TabControl tabControlControllerSelect;
        private TabPage tabPageReposSelect;
        private TabPage tabPageEsdSelect;
        private Panel panel1;
        private Panel panel2;
        private PictureBox pictureBoxMachineImage;
        private Label labelContentOwner;
        private Label labelContentDate;
        private Label labelContentName;
        private Label labelLinkToESD;
        private Label labelOwner;
        private Label labelDate;
        private Label labelName;
        private Label labelInformation;
        private LinkLabel linkLabel;
        private Label label2;
        private ComboBox cbOPCUA;
        private ComboBox cbMulticore;
        private Label lblOPCUA;
        private Label lblMulticore;

        /// <summary>
        /// Disposes the owned components only on an explicit dispose, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies the localized resources and wires the handlers for version
        /// change, OK click, tree selection, tab change, ESD button and link click. The OK and
        /// Cancel buttons are set as the form's accept and cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardLanrovelMotionForm));
            this.lblOPCUA = new Label();
            this.lblMulticore = new Label();
            this._deviceVersionComboBox = new ComboBox();
            this._okButton = new Button();
            this._cancelButton = new Button();
            this._languageComboBox = new ComboBox();
            this.imageList = new ImageList(this.components);
            this.chWebVisualization = new CheckBox();
            this.pbController = new PictureBox();
            this.tableColumnHeaderName = new TableColumnHeader(this.components);
            this.tableColumnHeaderVendor = new TableColumnHeader(this.components);
            this.ttvController = new TreeTableView();
            this.lbName = new Label();
            this.lbVendor = new Label();
            this.lbVersion = new Label();
            this.lbOrderNumber = new Label();
            this.lbDescription = new Label();
            this.cbProjectTemplate = new ComboBox();
            this.btSelectEsdContainer = new Button();
            this.tabControlControllerSelect = new TabControl();
            this.tabPageReposSelect = new TabPage();
            this.panel1 = new Panel();
            this.tabPageEsdSelect = new TabPage();
            this.linkLabel = new LinkLabel();
            this.pictureBoxMachineImage = new PictureBox();
            this.labelContentOwner = new Label();
            this.labelContentDate = new Label();
            this.labelContentName = new Label();
            this.labelLinkToESD = new Label();
            this.labelOwner = new Label();
            this.labelDate = new Label();
            this.labelName = new Label();
            this.labelInformation = new Label();
            this.panel2 = new Panel();
            this.label2 = new Label();
            this.cbOPCUA = new ComboBox();
            this.cbMulticore = new ComboBox();
            Label label6 = new Label();
            Label label7 = new Label();
            Label label8 = new Label();
            Label label10 = new Label();
            Label label11 = new Label();
            Label label12 = new Label();
            Label label1 = new Label();
            Label label9 = new Label();
            Label label14 = new Label();
            PictureBox pictureBox2 = new PictureBox();
            Label label3 = new Label();
            PictureBox pictureBox1 = new PictureBox();
            Label label13 = new Label();
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbController)).BeginInit();
            this.tabControlControllerSelect.SuspendLayout();
            this.tabPageReposSelect.SuspendLayout();
            this.tabPageEsdSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMachineImage)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            // 
            // label10
            // 
            resources.ApplyResources(label10, "label10");
            label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(label11, "label11");
            label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(label12, "label12");
            label12.Name = "label12";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label9
            // 
            resources.ApplyResources(label9, "label9");
            label9.Name = "label9";
            // 
            // label14
            // 
            resources.ApplyResources(label14, "label14");
            label14.Name = "label14";
            // 
            // pictureBox2
            // 
            resources.ApplyResources(pictureBox2, "pictureBox2");
            pictureBox2.Name = "pictureBox2";
            pictureBox2.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // label13
            // 
            resources.ApplyResources(label13, "label13");
            label13.Name = "label13";
            // 
            // lblOPCUA
            // 
            resources.ApplyResources(this.lblOPCUA, "lblOPCUA");
            this.lblOPCUA.Name = "lblOPCUA";
            // 
            // lblMulticore
            // 
            resources.ApplyResources(this.lblMulticore, "lblMulticore");
            this.lblMulticore.Name = "lblMulticore";
            // 
            // _deviceVersionComboBox
            // 
            resources.ApplyResources(this._deviceVersionComboBox, "_deviceVersionComboBox");
            this._deviceVersionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._deviceVersionComboBox.FormattingEnabled = true;
            this._deviceVersionComboBox.Name = "_deviceVersionComboBox";
            this._deviceVersionComboBox.SelectedIndexChanged += new EventHandler(this._deviceVersionComboBox_SelectedIndexChanged);
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _languageComboBox
            // 
            resources.ApplyResources(this._languageComboBox, "_languageComboBox");
            this._languageComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._languageComboBox.FormattingEnabled = true;
            this._languageComboBox.Name = "_languageComboBox";
            this._languageComboBox.Sorted = true;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = Color.Transparent;
            this.imageList.Images.SetKeyName(0, "XPfolder_closed.png");
            this.imageList.Images.SetKeyName(1, "XPfolder_Open.png");
            // 
            // chWebVisualization
            // 
            resources.ApplyResources(this.chWebVisualization, "chWebVisualization");
            this.chWebVisualization.Name = "chWebVisualization";
            this.chWebVisualization.UseVisualStyleBackColor = true;
            // 
            // pbController
            // 
            resources.ApplyResources(this.pbController, "pbController");
            this.pbController.Name = "pbController";
            this.pbController.TabStop = false;
            // 
            // tableColumnHeaderName
            // 
            this.tableColumnHeaderName.Editor = null;
            this.tableColumnHeaderName.Renderer = null;
            this.tableColumnHeaderName.Sorter = null;
            this.tableColumnHeaderName.Text = "Name";
            this.tableColumnHeaderName.Value = null;
            // 
            // tableColumnHeaderVendor
            // 
            this.tableColumnHeaderVendor.Editor = null;
            this.tableColumnHeaderVendor.Renderer = null;
            this.tableColumnHeaderVendor.Sorter = null;
            this.tableColumnHeaderVendor.Text = "Vendor";
            this.tableColumnHeaderVendor.Value = null;
            // 
            // ttvController
            // 
            this.ttvController.AllowColumnReorder = false;
            this.ttvController.AutoRestoreSelection = false;
            this.ttvController.BackColor = SystemColors.Window;
            this.ttvController.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this.ttvController, "ttvController");
            this.ttvController.DoNotShrinkColumnsAutomatically = false;
            this.ttvController.ForceFocusOnClick = false;
            this.ttvController.GridLines = true;
            this.ttvController.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.ttvController.HideSelection = false;
            this.ttvController.ImmediateEdit = false;
            this.ttvController.Indent = 20;
            this.ttvController.KeepColumnWidthsAdjusted = true;
            this.ttvController.Model = null;
            this.ttvController.MultiSelect = false;
            this.ttvController.Name = "ttvController";
            this.ttvController.NoSearchStrings = false;
            this.ttvController.OnlyWhenFocused = false;
            this.ttvController.OpenEditOnDblClk = false;
            this.ttvController.ReadOnly = false;
            this.ttvController.Scrollable = true;
            this.ttvController.ShowLines = true;
            this.ttvController.ShowPlusMinus = true;
            this.ttvController.ShowRootLines = true;
            this.ttvController.ToggleOnDblClk = false;
            this.ttvController.SelectionChanged += new EventHandler(this.ttvController_SelectionChanged);
            // 
            // lbName
            // 
            resources.ApplyResources(this.lbName, "lbName");
            this.lbName.Name = "lbName";
            // 
            // lbVendor
            // 
            resources.ApplyResources(this.lbVendor, "lbVendor");
            this.lbVendor.Name = "lbVendor";
            // 
            // lbVersion
            // 
            resources.ApplyResources(this.lbVersion, "lbVersion");
            this.lbVersion.Name = "lbVersion";
            // 
            // lbOrderNumber
            // 
            resources.ApplyResources(this.lbOrderNumber, "lbOrderNumber");
            this.lbOrderNumber.Name = "lbOrderNumber";
            // 
            // lbDescription
            // 
            resources.ApplyResources(this.lbDescription, "lbDescription");
            this.lbDescription.Name = "lbDescription";
            // 
            // cbProjectTemplate
            // 
            resources.ApplyResources(this.cbProjectTemplate, "cbProjectTemplate");
            this.cbProjectTemplate.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbProjectTemplate.FormattingEnabled = true;
            this.cbProjectTemplate.Name = "cbProjectTemplate";
            this.cbProjectTemplate.Sorted = true;
            // 
            // btSelectEsdContainer
            // 
            resources.ApplyResources(this.btSelectEsdContainer, "btSelectEsdContainer");
            this.btSelectEsdContainer.Name = "btSelectEsdContainer";
            this.btSelectEsdContainer.UseVisualStyleBackColor = true;
            this.btSelectEsdContainer.Click += new EventHandler(this.btSelectEsdContainer_Click);
            // 
            // tabControlControllerSelect
            // 
            this.tabControlControllerSelect.Controls.Add(this.tabPageReposSelect);
            this.tabControlControllerSelect.Controls.Add(this.tabPageEsdSelect);
            resources.ApplyResources(this.tabControlControllerSelect, "tabControlControllerSelect");
            this.tabControlControllerSelect.Name = "tabControlControllerSelect";
            this.tabControlControllerSelect.SelectedIndex = 0;
            this.tabControlControllerSelect.SelectedIndexChanged += new EventHandler(this.tabControlControllerSelect_SelectedIndexChanged);
            // 
            // tabPageReposSelect
            // 
            this.tabPageReposSelect.Controls.Add(label3);
            this.tabPageReposSelect.Controls.Add(pictureBox2);
            this.tabPageReposSelect.Controls.Add(label14);
            this.tabPageReposSelect.Controls.Add(this.panel1);
            resources.ApplyResources(this.tabPageReposSelect, "tabPageReposSelect");
            this.tabPageReposSelect.Name = "tabPageReposSelect";
            this.tabPageReposSelect.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // tabPageEsdSelect
            // 
            this.tabPageEsdSelect.Controls.Add(this.linkLabel);
            this.tabPageEsdSelect.Controls.Add(this.pictureBoxMachineImage);
            this.tabPageEsdSelect.Controls.Add(this.labelContentOwner);
            this.tabPageEsdSelect.Controls.Add(this.labelContentDate);
            this.tabPageEsdSelect.Controls.Add(this.labelContentName);
            this.tabPageEsdSelect.Controls.Add(this.labelLinkToESD);
            this.tabPageEsdSelect.Controls.Add(this.labelOwner);
            this.tabPageEsdSelect.Controls.Add(this.labelDate);
            this.tabPageEsdSelect.Controls.Add(this.labelName);
            this.tabPageEsdSelect.Controls.Add(this.labelInformation);
            this.tabPageEsdSelect.Controls.Add(pictureBox1);
            this.tabPageEsdSelect.Controls.Add(label13);
            this.tabPageEsdSelect.Controls.Add(this.btSelectEsdContainer);
            resources.ApplyResources(this.tabPageEsdSelect, "tabPageEsdSelect");
            this.tabPageEsdSelect.Name = "tabPageEsdSelect";
            this.tabPageEsdSelect.UseVisualStyleBackColor = true;
            // 
            // linkLabel
            // 
            this.linkLabel.AutoEllipsis = true;
            resources.ApplyResources(this.linkLabel, "linkLabel");
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.TabStop = true;
            this.linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // pictureBoxMachineImage
            // 
            resources.ApplyResources(this.pictureBoxMachineImage, "pictureBoxMachineImage");
            this.pictureBoxMachineImage.Name = "pictureBoxMachineImage";
            this.pictureBoxMachineImage.TabStop = false;
            // 
            // labelContentOwner
            // 
            this.labelContentOwner.AutoEllipsis = true;
            resources.ApplyResources(this.labelContentOwner, "labelContentOwner");
            this.labelContentOwner.Name = "labelContentOwner";
            // 
            // labelContentDate
            // 
            this.labelContentDate.AutoEllipsis = true;
            resources.ApplyResources(this.labelContentDate, "labelContentDate");
            this.labelContentDate.Name = "labelContentDate";
            // 
            // labelContentName
            // 
            this.labelContentName.AutoEllipsis = true;
            resources.ApplyResources(this.labelContentName, "labelContentName");
            this.labelContentName.Name = "labelContentName";
            // 
            // labelLinkToESD
            // 
            resources.ApplyResources(this.labelLinkToESD, "labelLinkToESD");
            this.labelLinkToESD.Name = "labelLinkToESD";
            // 
            // labelOwner
            // 
            resources.ApplyResources(this.labelOwner, "labelOwner");
            this.labelOwner.Name = "labelOwner";
            // 
            // labelDate
            // 
            resources.ApplyResources(this.labelDate, "labelDate");
            this.labelDate.Name = "labelDate";
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // labelInformation
            // 
            resources.ApplyResources(this.labelInformation, "labelInformation");
            this.labelInformation.Name = "labelInformation";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.tabControlControllerSelect);
            this.panel2.Name = "panel2";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cbOPCUA
            // 
            resources.ApplyResources(this.cbOPCUA, "cbOPCUA");
            this.cbOPCUA.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbOPCUA.FormattingEnabled = true;
            this.cbOPCUA.Name = "cbOPCUA";
            this.cbOPCUA.Sorted = true;
            // 
            // cbMulticore
            // 
            resources.ApplyResources(this.cbMulticore, "cbMulticore");
            this.cbMulticore.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbMulticore.FormattingEnabled = true;
            this.cbMulticore.Name = "cbMulticore";
            this.cbMulticore.Sorted = true;
            // 
            // WizardLanrovelMotionForm
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this.lblMulticore);
            this.Controls.Add(this.cbMulticore);
            this.Controls.Add(this.lblOPCUA);
            this.Controls.Add(this.cbOPCUA);
            this.Controls.Add(this.panel2);
            this.Controls.Add(label9);
            this.Controls.Add(this.cbProjectTemplate);
            this.Controls.Add(label1);
            this.Controls.Add(this.lbDescription);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.lbVersion);
            this.Controls.Add(this.lbVendor);
            this.Controls.Add(this.lbName);
            this.Controls.Add(label10);
            this.Controls.Add(label11);
            this.Controls.Add(label12);
            this.Controls.Add(label8);
            this.Controls.Add(label7);
            this.Controls.Add(label6);
            this.Controls.Add(this.ttvController);
            this.Controls.Add(this.pbController);
            this.Controls.Add(this.chWebVisualization);
            this.Controls.Add(this._languageComboBox);
            this.Controls.Add(this._deviceVersionComboBox);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this.label2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardLanrovelMotionForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbController)).EndInit();
            this.tabControlControllerSelect.ResumeLayout(false);
            this.tabPageReposSelect.ResumeLayout(false);
            this.tabPageReposSelect.PerformLayout();
            this.tabPageEsdSelect.ResumeLayout(false);
            this.tabPageEsdSelect.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMachineImage)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
