/*
 * Shows the CodeMeter dongles and remote license servers in a combo box and, for the selected
 * entry, lists its licenses in a tree table, with the details of the selected license in read-only
 * text boxes. Initialize and SetDefaultValues are meant to be called before the dialog is shown:
 * OnLoad and every refresh read the required licenses, and the update wizard receives the callback
 * and the defaults. Control flows from RefreshDongleList or a combo change into
 * RefreshProductList, which gets a firm code filter from GetFirmCodesToDisplay, queries the dongle
 * or server, and builds a ProductModel. The resulting _allLicenses array is shared with the update
 * and return dialogs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.MessageBoxes;
using PELTELOR.ElreVia.Controls.Controls;
using System.Net;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.CodeMeter.Properties;

namespace PELTELOR.ElreVia.CodeMeter
{       
    /// <summary>
    /// Dialog to show license information.
    /// </summary>
    public partial class LicenseManagerDialog : Form
    {
        /// <summary>
        /// Copied from the caller in Initialize. When it is null, no firm codes come from it, and
        /// every license a server reports is kept instead of only the matching network ones.
        /// </summary>
        RequiredLicenseInfo[] _requiredLicenses;        
        /// <summary>
        /// Holds the last list built by RefreshProductList. It is set to null at the start of each
        /// rebuild, so it stays null if that rebuild throws, and that value is then what the update
        /// and return dialogs receive.
        /// </summary>
        ILicenseInfo[] _allLicenses;

        /// <summary>
        /// Set by Initialize and only passed on to the update wizard.
        /// </summary>
        TempFilenameCallback _tempFileCallback;

        /// <summary>
        /// IsPatchProtectionDongle hides a dongle from the list when one of its licenses has both
        /// this product code and the firm code below.
        /// </summary>
        readonly uint _PATCHPROTECTION_PRODUCTCODE = 13;
        readonly uint _FIRMCODE_3S_SOFTLICENSE = 5000304;
        #region Initialization / Overrides

        public LicenseManagerDialog()
        {
            InitializeComponent();
            // The icons are converted to bitmaps for the colour legend in the info panel.
            _greenPictureBox.Image  = Bitmap.FromHicon(Resources.Green.Handle);
            _yellowPictureBox.Image = Bitmap.FromHicon(Resources.Yellow.Handle);
            _redPictureBox.Image    = Bitmap.FromHicon(Resources.Red.Handle);
        }

        public void Initialize(IEnumerable<RequiredLicenseInfo> requiredLicenses, TempFilenameCallback tempFileCallback)
        {
            // The sequence is copied into an array, so later changes to the caller's collection do
            // not reach the dialog. The list is replaced before the callback is checked, so a call
            // that throws still leaves the new list in place.
            _requiredLicenses = null;
            if (requiredLicenses != null)
                _requiredLicenses = new List<RequiredLicenseInfo>(requiredLicenses).ToArray();

            if (tempFileCallback == null)
                throw new ArgumentNullException("tempFileCallback");

            _tempFileCallback = tempFileCallback;
        }

        public void SetDefaultValues(string stDefaultLicenseServer, IEnumerable<uint> defaultFirmCodes)
        {
            // An empty string is rejected with the same exception as null. The firm codes may be
            // null, and both values are only handed on to the update wizard.
            if (string.IsNullOrEmpty(stDefaultLicenseServer))
                throw new ArgumentNullException("stDefaultLicenseServer");

            DefaultLicenseServer = stDefaultLicenseServer;
            DefaultFirmCodes = defaultFirmCodes;
        }

        public string DefaultLicenseServer { get; private set; }

        public IEnumerable<uint> DefaultFirmCodes { get; private set; }

        /// <summary>
        /// Method that is called when the form is loaded.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // No combo entry is selected yet, so this pass shows only the required licenses.
            // RefreshDongleList then refreshes again once an entry is selected.
            RefreshProductList();
            RefreshDongleList();
        }

        bool IsPatchProtectionDongle(CodeMeterDongleInfo dongleInfo)
        {
            // Opens the dongle by serial number and returns true only when a license matches both
            // codes. A null info or a null license array gives false, while an exception from
            // opening goes to the caller's catch.
            if (dongleInfo == null)
                return false;

            using (CodeMeterDongle codeMeterDongle = CodeMeterDongle.CreateBySerialNumber(dongleInfo.SerialNumber, true))
            {
                CodeMeterLicenseInfo[] licenses = codeMeterDongle.GetLicenses(null, false);

                if(licenses != null)
                {
                    foreach (CodeMeterLicenseInfo license in licenses)
                    {
                        if (license.ProductCode == _PATCHPROTECTION_PRODUCTCODE && license.FirmCode == _FIRMCODE_3S_SOFTLICENSE)
                            return true;
                    }

                    return false;
                }

                return false;
            }
        }

        #endregion Initialization / Overrides

        #region List Display Update / License List

        /// <summary>
        /// Refreshes the license dongle list.
        /// </summary>
        private void RefreshDongleList()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                _dongleComboBox.Items.Clear();

                // An exception anywhere in this block stops the listing, but the entries already
                // added stay. A malformed server address string makes IPAddress.Parse throw, for
                // example.
                using (CodeMeterSubSystem codeMeterSubSystem = new CodeMeterSubSystem(true))
                {
                    foreach (CodeMeterDongleInfo dongleInfo in codeMeterSubSystem.GetConnectedDongles())
                    {
                        if (!IsPatchProtectionDongle(dongleInfo))
                        {
                            DongleItem dongleItem = new DongleItem(dongleInfo);
                            _dongleComboBox.Items.Add(dongleItem);
                        }
                    }

                    foreach (string strIpAddress in CodeMeterSubSystem.GetIpAddressesOfRemoteServers())
                    {
                        ServerItem serverItem = new ServerItem(IPAddress.Parse(strIpAddress));
                        _dongleComboBox.Items.Add(serverItem);
                    }
                }
            }
            catch (Exception e)
            {
                DisplayMessage.Error(e.Message);
            }
            finally
            {
                // The placeholder guarantees at least one item, so setting index 0 below can never
                // be out of range.
                if (_dongleComboBox.Items.Count == 0)
                    _dongleComboBox.Items.Add(new NoDongleFoundItem());

                // Assigning the index raises SelectedIndexChanged, whose handler also refreshes
                // the product list and sets the state of the return-license button.
                _dongleComboBox.SelectedIndex = 0;
                
                // Ensure that the license info is set correctly.
                RefreshProductList();

                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Gets the available firm codes (company codes) for the selected dongle.
        /// </summary>
        /// <returns></returns>
        private uint[] GetFirmCodesToDisplay()
        {
            // The set removes duplicates. For example, required firm codes 10, 10 and 20 plus
            // dongle licenses with firm code 10 give just 10 and 20.
            HashSet<uint> firmCodes = new HashSet<uint>();

            if (_requiredLicenses != null)
            {
                foreach (ILicenseInfo licenseInfo in _requiredLicenses)
                    firmCodes.Add(licenseInfo.FirmCode);
            }

            // At most one of the dongle and server branches applies. For the placeholder item or
            // no selection, only the required firm codes are returned, and the array may be empty.
            DongleItem dongleItem = _dongleComboBox.SelectedItem as DongleItem;
            if (dongleItem != null)
            {
                using (CodeMeterDongle dongle = CodeMeterDongle.CreateBySerialNumber(dongleItem.DongleInfo.SerialNumber, true))
                {
                    CodeMeterLicenseInfo[] licenses = dongle.GetLicenses(null, false);
                    if (licenses != null)
                    {
                        foreach (CodeMeterLicenseInfo license in licenses)
                        {
                            // Only licenses flagged IsAPLicense add their firm code to the filter.
                            if (license.IsAPLicense)
                                firmCodes.Add(license.FirmCode);
                        }
                    }
                }
            }

            ServerItem serverItem = _dongleComboBox.SelectedItem as ServerItem;
            if (serverItem != null)
            {
                using (CodeMeterSubSystem subsystem = new CodeMeterSubSystem(serverItem.IpAddress, true))
                {
                    CodeMeterLicenseInfo [] licenses = subsystem.GetLicenses(null);
                    if (licenses != null)
                    {
                        foreach (CodeMeterLicenseInfo license in licenses)
                        {
                            if (license.IsAPLicense)
                                firmCodes.Add(license.FirmCode);
                        }
                    }
                }
            }

            // The order of the array follows the set's enumeration and is not sorted.
            uint[] firmCodeArray = new uint[firmCodes.Count];
            firmCodes.CopyTo(firmCodeArray);

            return firmCodeArray;
        }

        /// <summary>
        /// Refreshes the product list with available licenses.
        /// </summary>
        private void RefreshProductList()
        {
            // These two buttons are only usable for a local dongle. The return-license button is
            // set in the combo selection handler instead.
            _blinkButton.Enabled = _dongleComboBox.SelectedItem is DongleItem;
            _updateLicensesButton.Enabled = _dongleComboBox.SelectedItem is DongleItem;

            // Fills the detail boxes from the selection in the view as it stands, before the model
            // is replaced below.
            RefreshProductInfo();

            try
            {
                Cursor = Cursors.WaitCursor;

                uint[] firmCodes = GetFirmCodesToDisplay();

                DongleItem dongleItem = _dongleComboBox.SelectedItem as DongleItem;

                // Clearing first means that if a query below throws, the view stays empty and
                // _allLicenses stays null.
                _productView.Model = null;
                _allLicenses = null;

                List<ILicenseInfo> allLicenses = new List<ILicenseInfo>();

                if (dongleItem != null)
                {
                    using (CodeMeterDongle dongle = CodeMeterDongle.CreateBySerialNumber(dongleItem.DongleInfo.SerialNumber, true))
                    {
                        // The dongle query is restricted to the firm codes collected above.
                        CodeMeterLicenseInfo[] licenses = dongle.GetLicenses(firmCodes, false);
                        if (licenses != null)
                            allLicenses.AddRange(licenses);
                    }
                }

                ServerItem serverItem = _dongleComboBox.SelectedItem as ServerItem;
                if (serverItem != null)
                {
                    using (CodeMeterSubSystem subsystem = new CodeMeterSubSystem(serverItem.IpAddress, true))
                    {
                        CodeMeterLicenseInfo[] licenses = subsystem.GetLicenses(firmCodes);
                        if (licenses != null)
                        {
                            // With required licenses, a server license is kept only if a required
                            // entry has the same firm and product code and AllowNetwork set. The
                            // break stops a license from being added twice when several required
                            // entries match.
                            if (_requiredLicenses != null)
                            {
                                // Ensure that only Network AP Licenses are shown, if network was required 
                                // by this function or project. Other applications might also query local licenses.

                                foreach (CodeMeterLicenseInfo licenseInfo in licenses)
                                {
                                    foreach (RequiredLicenseInfo requiredLicense in _requiredLicenses)
                                    {
                                        if (licenseInfo.FirmCode == requiredLicense.FirmCode && licenseInfo.ProductCode == requiredLicense.ProductCode && requiredLicense.AllowNetwork)
                                        {
                                            allLicenses.Add(licenseInfo);
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                allLicenses.AddRange(licenses);
                            }
                        }
                    }
                }

                // Required licenses are appended whatever their state. ProductModel later drops
                // the Missing ones that have an available match with the same codes.
                if (_requiredLicenses != null)
                    allLicenses.AddRange(_requiredLicenses);  // If a required license is not available anymore (missing), still display it.

                _allLicenses = allLicenses.ToArray();
                _productView.Model = new ProductModel(_allLicenses);
            }
            catch (Exception e)
            {
                DisplayMessage.Error(e.Message);
            }
            finally
            {
                Cursor = Cursors.Default;

                // Runs even after an error, and selects and focuses the first node whenever the
                // view has any.
                if (_productView.Nodes != null && _productView.Nodes.Count > 0)
                {
                    _productView.Nodes[0].Selected = true;
                    _productView.Nodes[0].Focus(0);
                    _productView.Focus();
                    _productView.Select();
                }
            }
        }

        /// <summary>
        /// Refreshes the product info with the currently selected license.
        /// </summary>
        private void RefreshProductInfo()
        {            
            LicenseNode licenseNode = null;

            // Details are filled only when exactly one node is selected and its model node is a
            // LicenseNode. Otherwise every box is cleared.
            if (_productView.SelectedNodes != null && _productView.SelectedNodes.Count == 1)
            {
                TreeTableViewNode selectedNode = _productView.SelectedNodes[0];
                licenseNode = _productView.GetModelNode(selectedNode) as LicenseNode;
            }


            if (licenseNode != null)
            {
                _nameTextBox.Text = licenseNode.Name;
                _companyTextBox.Text = licenseNode.Company;
                _unitCounterTextBox.Text = licenseNode.UnitCounter;
                _licenseQuantityTextBox.Text = licenseNode.Quantity;
                _usagePeriodTextBox.Text = licenseNode.UsagePeriod;
                _featureMapTextBox.Text = licenseNode.FeatureMap;
                _activationTimeTextBox.Text = licenseNode.ActivationTime;
                _expirationTimeTextBox.Text = licenseNode.ExpirationTime;
                _firmCodeTextBox.Text = licenseNode.FirmCode;
                _productCodeTextBox.Text = licenseNode.ProductCode;
                _descriptionTextBox.Text = licenseNode.Description;
            }
            else
            {
                _nameTextBox.Text = string.Empty;
                _companyTextBox.Text = string.Empty;
                _unitCounterTextBox.Text = string.Empty;
                _licenseQuantityTextBox.Text = string.Empty;
                _usagePeriodTextBox.Text = string.Empty;
                _featureMapTextBox.Text = string.Empty;
                _activationTimeTextBox.Text = string.Empty;
                _expirationTimeTextBox.Text = string.Empty;
                _firmCodeTextBox.Text = string.Empty;
                _productCodeTextBox.Text = string.Empty;
                _descriptionTextBox.Text = string.Empty;
            }
        }
    
        #endregion List Display Update / License List

        #region Event handler (Controls and Forms)

        private void _refreshButton_Click(object sender, EventArgs e)
        {
            RefreshDongleList();
        }

        private void _blinkButton_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                // The cast relies on the button being enabled only while a DongleItem is selected.
                using (CodeMeterDongle dongle = CodeMeterDongle.CreateBySerialNumber(((DongleItem)_dongleComboBox.SelectedItem).DongleInfo.SerialNumber, true))
                {
                    dongle.Blink();
                }
            }
            catch (Exception exception)
            {
                DisplayMessage.Error(exception.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void _dongleComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshProductList();
            DongleItem item = _dongleComboBox.SelectedItem as DongleItem;
            // The return button is enabled only for a hard dongle. Server entries and the
            // placeholder disable it.
            _btnReturnLicense.Enabled = (item != null) ? item.DongleInfo.IsHardDongle : false;
        }

        private void _productView_SelectionChanged(object sender, EventArgs e)
        {
            RefreshProductInfo();
        }

        private void _updateLicensesButton_Click(object sender, EventArgs e)
        {
            // A direct cast, which relies on the update button being enabled only for a
            // DongleItem.
            DongleItem dongleItem = (DongleItem)_dongleComboBox.SelectedItem;

            UpdateLicensesWizardDialog dlg = new UpdateLicensesWizardDialog();
            // _allLicenses may be null if the last refresh failed.
            dlg.Initialize(_allLicenses, dongleItem.DongleInfo, DefaultLicenseServer, DefaultFirmCodes, _tempFileCallback);
            dlg.ShowDialog(this);

            // The list is rebuilt after the wizard closes, whatever its result.
            RefreshProductList();
        }

        #endregion Event handler (Controls and Forms)

        private void OnBtnReturnLicenseClick(object sender, EventArgs e)
        {
            // The wait cursor stays on while the modal return dialog is open, until ReturnLicense
            // comes back.
            Cursor.Current = Cursors.WaitCursor;
            ReturnLicense();
            Cursor.Current = Cursors.Default;
        }

        private void ReturnLicense()
        {
            ReturnLicensesDialog dialog = new ReturnLicensesDialog();
            // The as cast can yield null, but the button that leads here is enabled only for a
            // hard dongle.
            DongleItem selectedDongleItem = _dongleComboBox.SelectedItem as DongleItem;
            dialog.Initialize(selectedDongleItem, _allLicenses);
            // Shown without an owner, unlike the update wizard. The product list is rebuilt after
            // it closes.
            dialog.ShowDialog();
            RefreshProductList();
        }
    }

    /// <summary>
    /// Item for combo box that represents a license dongle.
    /// </summary>
    public class DongleItem
    {
        /// <summary>
        /// Read by the dialog to open the dongle by serial number and to check IsHardDongle.
        /// </summary>
        public readonly CodeMeterDongleInfo DongleInfo;

        public DongleItem(CodeMeterDongleInfo dongleInfo)
        {
            DongleInfo = dongleInfo;
        }

        public override string ToString()
        {
            // The combo box shows this text: a resource prefix followed by the dongle's display
            // name.
            return Resources.DongleItem_Prefix + DongleInfo.DisplayName;
        }
    }
    
    /// <summary>
    /// Item for combo box that represents a network license server.
    /// </summary>
    public class ServerItem
    {
        /// <summary>
        /// Passed to CodeMeterSubSystem to query that server's licenses.
        /// </summary>
        public readonly IPAddress IpAddress;

        public ServerItem(IPAddress ipAddress)
        {
            IpAddress = ipAddress;
        }

        public override string ToString()
        {
            // The display text is a resource prefix followed by the address.
            return Resources.ServerItem_Prefix + IpAddress.ToString();
        }
    }

    /// <summary>
    /// Item for combo box to show that there is no license dongle.
    /// </summary>
    class NoDongleFoundItem
    {
        public override string ToString()
        {
            // Shown as the only combo entry when nothing was found or the listing failed before
            // adding any entry.
            return Resources.NoDongleFound;
        }
    }

    /// <summary>
    /// Model for tree table view with product view.
    /// </summary>
    class ProductModel : AbstractTreeTableModel
    { 
        internal ProductModel(ILicenseInfo[] licenses)
        {
            // The model has one column with an empty header, matching the view's hidden header.
            UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            if (licenses != null)
            {
                // Works on a copy so the caller's array is unchanged. Walking i from the end means
                // RemoveAt(i) never shifts an entry that is still to be visited.
                List<ILicenseInfo> licensesList = new List<ILicenseInfo>(licenses);

                // Remove all "missing licenses", if the full license is also in the list.
                // This case can happen, if a required license is also available, but the wrong count or different usage period.
                for (int i = licensesList.Count - 1; i >= 0; i--)
                {
                    // For example, the list [A available, A missing, B missing] is processed as
                    // follows. At i=2, B has no non-missing match and is kept. At i=1, j=0 matches
                    // and the missing A is removed. The result is [A available, B missing].
                    if (licensesList[i].State == LicenseState.Missing)
                    {
                        for (int j = 0; j < licensesList.Count; j++)
                        {
                            if (licensesList[j].FirmCode == licensesList[i].FirmCode && 
                                licensesList[j].ProductCode == licensesList[i].ProductCode &&
                                licensesList[j].State != LicenseState.Missing)
                            {
                                licensesList.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }

                // Each remaining license becomes a root node, in list order: available licenses
                // first, then the required ones that are left.
                foreach (ILicenseInfo license in licensesList)
                    UnderlyingModel.AddRootNode(new LicenseNode(license));                 
            }
        }
    }
}
