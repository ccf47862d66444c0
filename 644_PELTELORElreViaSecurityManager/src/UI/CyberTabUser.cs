/*
 * A settings tab for the current user's X.509 security profile. A dropdown of saved profiles sits
 * beside three certificate views: signature, project file decryption and communication. A group of
 * checkboxes holds the security levels the profile enforces. Reload fills the controls from the
 * stored profiles and SecurityManager.Singleton, and UpdateControlStates copies the current user's
 * flags into the checkboxes. Every user edit writes to the current user object, then calls Save to
 * persist all dropdown profiles through Options, then calls UpdateControlStates. Code that sets
 * controls itself raises _bUpdating first, so the change handlers skip that work.
 */
namespace PELTELOR.ElreVia.SecurityManager.UI
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Security;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Utilities;
    using _3S.ElreVia.SecurityManager;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Cryptography.Pkcs;

    public partial class CyberTabUser : UserControl
    {
        #region fields

        /// <summary>
        /// Set while the code itself changes controls. The CheckedChanged, TextChanged and
        /// SelectedIndexChanged handlers then return at once, so filling the form does not write
        /// the same values back to the user and save again.
        /// </summary>
        private bool _bUpdating;

        /// <summary>
        /// These views are made here rather than in the designer. The constructor sets up their
        /// columns and double-click handling and places each one in its designer panel. Later,
        /// UpdateCertView fills them with at most one certificate each.
        /// </summary>
        private TreeTableView _treeTableSignature = new TreeTableView();
        private TreeTableView _treeTableEncryption = new TreeTableView();
        private TreeTableView _treeTableCommunication = new TreeTableView();

        /// <summary>
        /// The change each settings control makes to the current X509User;
        /// GenericX509UserModifyingEventHandler runs it.
        /// </summary>
        private delegate void GenericX509UserModifyingEventHandlerAction(X509User x509User);

        #endregion

        #region constructors

        public CyberTabUser()
        {
            InitializeComponent();

            // These images and empty captions replace the ones set in InitializeComponent, so the
            // profile and delete buttons show only icons from UIHelper.
            _btnAddProfile.Text = string.Empty;
            _btnDeleteProfile.Text = string.Empty;

            _btnAddProfile.Image = UIHelper.BITMAP_SECURITY_ADD;
            _btnDeleteProfile.Image = UIHelper.BITMAP_GENERIC_DELETE;

            _btnSelectSignature.Image = UIHelper.BITMAP_CERT_STORE_OPEN;
            _btnSelectEncryption.Image = UIHelper.BITMAP_CERT_STORE_OPEN;
            _btnSelectCommunication.Image = UIHelper.BITMAP_CERT_STORE_OPEN;

            _btnDeleteCommunication.Text = string.Empty;
            _btnDeleteCommunication.Image = UIHelper.BITMAP_GENERIC_DELETE;

            _btnDeleteEncryption.Text = string.Empty;
            _btnDeleteEncryption.Image = UIHelper.BITMAP_GENERIC_DELETE;


            _btnDeleteSignature.Text = string.Empty;
            _btnDeleteSignature.Image = UIHelper.BITMAP_GENERIC_DELETE;

            // Each view gets the shared certificate column setup before it is put into its panel.
            // Panels created by the designer can hold it without layout changes.
            UIHelper.InitializeCertView(_treeTableSignature);
            _treeTableSignature.DoubleClick += UIHelper.DoubleClickTreeView;
            _panelSignature.Controls.Add(_treeTableSignature);

            UIHelper.InitializeCertView(_treeTableEncryption);
            _treeTableEncryption.DoubleClick += UIHelper.DoubleClickTreeView;
            _panelEncryption.Controls.Add(_treeTableEncryption);

            UIHelper.InitializeCertView(_treeTableCommunication);
            _treeTableCommunication.DoubleClick += UIHelper.DoubleClickTreeView;
            _panelCommunication.Controls.Add(_treeTableCommunication);

            _tooltip.SetToolTip(_btnSelectSignature, Resources.SelectCertificate_DigitalSignature);
            _tooltip.SetToolTip(_btnSelectEncryption, Resources.SelectCertificate_Encryption);
            _tooltip.SetToolTip(_btnSelectCommunication, Resources.Selectcertificate_EncryptedCommunication);

            _tooltip.SetToolTip(_btnAddProfile, Resources.ToolTip_AddUserProfile);
            _tooltip.SetToolTip(_btnDeleteProfile, Resources.ToolTip_DeleteUserProfile);

            // Reload runs before any visibility is changed. The dropdown, views and checkboxes are
            // therefore filled even for groups that are hidden next.
            Reload();

            // The communication certificate group is hidden in every case. Its handlers stay wired
            // and can only run if something else makes the panel visible.
            _panelEncryptComGrp.Visible = false;

            // An OEM setting can hide both the signature certificate group and the security level
            // checkboxes. HasValue is checked first so that a product without the key keeps both
            // visible.
            IOEMCustomization oemCustomization = ((IEngine3)APEnvironment.Engine).OEMCustomization;
            if (oemCustomization.HasValue("SecurityManager", "HideSignatureAndLevel"))
            {
                // An exception while reading the value as a bool is swallowed, so a setting that
                // cannot be read leaves both groups visible.
                try
                {
                    if (oemCustomization.GetBoolValue("SecurityManager", "HideSignatureAndLevel"))
                    {
                        _panelSignatureGrp.Visible = false;
                        _grbSecurityLevel.Visible = false;
                    }
                }
                catch
                {
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds the dropdown and the three certificate views from scratch. For each thumbprint
        /// on the selected profile it looks up the certificate; if the thumbprint is empty or no
        /// certificate is found, it shows an empty collection. The selection made here does not
        /// assign SecurityManager.Singleton.CurrentUser. So the views show the first dropdown
        /// profile, while UpdateControlStates takes the checkboxes from the current user.
        /// </summary>
        internal void Reload()
        {
            try
            {
                _bUpdating = true;

                // Clearing and refilling the items under _bUpdating keeps
                // _cbProfile_SelectedIndexChanged from switching the current user midway.
                _cbUserProfile.Items.Clear();
                string currentUserName = null;
                
                X509Certificate2Collection certColSi = new X509Certificate2Collection();
                X509Certificate2Collection certColEn = new X509Certificate2Collection();
                X509Certificate2Collection certColCm = new X509Certificate2Collection();

                // The current user goes in first so that index 0, chosen below, is the active
                // profile whenever it is an X509User.
                IList<X509User> profileCol = Options.ReadX509UsersFromOptionXml();
                if (SecurityManager.Singleton.CurrentUser is X509User)
                {
                    _cbUserProfile.Items.Add(SecurityManager.Singleton.CurrentUser);
                    currentUserName = SecurityManager.Singleton.CurrentUser.Name;
                };


                // Duplicates are matched by Name only. Example: stored profiles [A, B] with
                // current user B give items [B, A]. A stored profile with the same name as the
                // current user is dropped, even if its thumbprints differ.
                if ((profileCol != null) && (profileCol.Count > 0))
                 foreach (X509User xUser in profileCol)
                    // make sure, we do not add a 2nd time, the current profil
                    if (xUser.Name != currentUserName) 
                      _cbUserProfile.Items.Add(xUser);

                // add a system profile, if there is no profile, but for engineering
                if (_cbUserProfile.Items.Count == 0)
                   _cbUserProfile.Items.Add(new X509User(Environment.UserName, string.Empty, string.Empty, string.Empty)); 

                // The list always has at least one item by this point, because of the fallback
                // profile named after the Windows user with empty thumbprints. So index 0 is valid
                // and the casts below do not meet a null SelectedItem.
                _cbUserProfile.SelectedIndex = 0;
                
                // fill user data
                if (!String.IsNullOrEmpty(((X509User)_cbUserProfile.SelectedItem).SignatureThumbprint))
                {
                    X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.DigitalSignature, ((X509User)_cbUserProfile.SelectedItem).SignatureThumbprint);
                    if (cert != null)
                    {
                        certColSi = new X509Certificate2Collection(cert);
                    }                   
                }

                // The stored crypto certificate is looked up under X509UseCase.Encryption, but
                // below it is shown under X509UseCase.Decryption. _btnSelectEncryption_Click pairs
                // the same two use cases.
                if (!String.IsNullOrEmpty(((X509User)_cbUserProfile.SelectedItem).CryptoThumbprint))
                {
                    X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Encryption, ((X509User)_cbUserProfile.SelectedItem).CryptoThumbprint);
                    if (cert != null)
                    {
                        certColEn = new X509Certificate2Collection(cert);
                    }                  
                }

                if (!String.IsNullOrEmpty(((X509User)_cbUserProfile.SelectedItem).UserAuthenticationThumbprint))
                {
                    X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.TlsAuthentication, ((X509User)_cbUserProfile.SelectedItem).UserAuthenticationThumbprint);
                    if (cert != null)
                    {
                        certColCm = new X509Certificate2Collection(cert);
                    }                    
                }

                // The thumbprint is passed even when no certificate was found, so UpdateCertView
                // gets the stored value next to a possibly empty collection.
                UIHelper.UpdateCertView(_treeTableSignature, certColSi, ((X509User)_cbUserProfile.SelectedItem).SignatureThumbprint, X509UseCase.DigitalSignature);
                UIHelper.UpdateCertView(_treeTableEncryption, certColEn, ((X509User)_cbUserProfile.SelectedItem).CryptoThumbprint, X509UseCase.Decryption);
                UIHelper.UpdateCertView(_treeTableCommunication, certColCm, ((X509User)_cbUserProfile.SelectedItem).UserAuthenticationThumbprint, X509UseCase.TlsAuthentication);

                // Called last, because the delete buttons are enabled from the view contents set
                // just above.
                UpdateControlStates();
            }
            finally
            {
                _bUpdating = false;
            }
        }

        /// <summary>
        /// Copies the current user's enforcement flags and timestamping server into the controls.
        /// It also works out which controls are enabled and reports to the status field whether the
        /// signature certificate has a private key. If the current user is not an X509User, it
        /// clears and disables the whole security level group.
        /// </summary>
        private void UpdateControlStates()
        {
            try
            {
                // Setting Checked and Text here would otherwise fire the change handlers, which
                // would save and call this method again.
                _bUpdating = true;

                bool hasPrivateKey = false;
                X509User user = SecurityManager.Singleton.CurrentUser as X509User;
                if (user != null)
                {
                    _grbSecurityLevel.Enabled = true;
                    _cbxCommEncryption.Checked = user.IsCommEncryptionEnforced;
                    _cbxProjectEncryption.Checked = user.IsProjectEncryptionEnforced;
                    _cbxProjectSignature.Checked = user.IsProjectSignatureEnforced;
                    _cbxBootAppEncryption.Checked = user.IsBootAppEncryptionEnforced;
                    _cbxBootAppSignature.Checked = user.IsBootAppSignatureEnforced;
                    _cbxCompiledLibrarySignature.Checked = user.IsCompiledLibrarySignatureEnforced;
                    _cbxCompiledLibraryTimestamping.Checked = user.IsTimestampingOfSignedCompiledLibrariesEnforced;
                    _tbTimestampingServer.Text = user.TimestampingServer;

                    // The private key check looks up the certificate through
                    // CurrentUser2.SignatureThumbprint, not through the profile chosen in the
                    // dropdown. hasPrivateKey stays false if no certificate matches.
                    X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.DigitalSignature, SecurityManager.Singleton.CurrentUser2.SignatureThumbprint);
                    hasPrivateKey = (cert != null) && cert.HasPrivateKey;

                    // Timestamping only applies to signed compiled libraries. The server field is
                    // enabled only when both flags are on. Example: signature on and timestamping
                    // on enables it; with signature off it stays disabled, even if a stored
                    // timestamping flag keeps its checkbox ticked.
                    _cbxCompiledLibraryTimestamping.Enabled = user.IsCompiledLibrarySignatureEnforced;
                    bool timestampingActive = user.IsCompiledLibrarySignatureEnforced && _cbxCompiledLibraryTimestamping.Checked;
                    _tbTimestampingServer.Enabled = timestampingActive;
                    _lblTimestampingServer.Enabled = timestampingActive;
                }
                else
                {
                    // Only the Checked states and the server text are reset here. The Enabled
                    // states of the timestamping controls stay as last set, inside the disabled
                    // group.
                    _grbSecurityLevel.Enabled = false;
                    _cbxCommEncryption.Checked = false;
                    _cbxProjectEncryption.Checked = false;
                    _cbxProjectSignature.Checked = false;
                    _cbxBootAppEncryption.Checked = false;
                    _cbxBootAppSignature.Checked = false;
                    _cbxCompiledLibrarySignature.Checked = false;
                    _cbxCompiledLibraryTimestamping.Checked = false;
                    _tbTimestampingServer.Text = string.Empty;
                }

                // Each delete button is enabled only when its view shows exactly one entry, which
                // is the count the delete handlers also require.
                _btnDeleteSignature.Enabled = _treeTableSignature.Model.Sentinel.ChildCount == 1;
                _btnDeleteEncryption.Enabled = _treeTableEncryption.Model.Sentinel.ChildCount == 1;
                _btnDeleteCommunication.Enabled = _treeTableCommunication.Model.Sentinel.ChildCount == 1;

                // StatusField.Singleton may not exist yet, for example while this tab is built
                // before the status field, so it is skipped when null.
                if (StatusField.Singleton != null)
                    StatusField.Singleton.UpdateState(hasPrivateKey);
            }
            finally
            {
                _bUpdating = false;
            }
        }

        /// <summary>
        /// Persists every dropdown profile, with the selected one first and the rest in dropdown
        /// order. Example: items [A, B, C] with B selected are written as [B, A, C]. With a single
        /// item, only that one is written. Nothing is written when the selection is not an
        /// X509User.
        /// </summary>
        internal void Save()
        {
            // Das erste Item ist aktuell, alle anderen warden dann gespeichert
            if (_cbUserProfile.SelectedItem is X509User)
            {
                IList<X509User> profileCol = new LList<X509User>();
                profileCol.Add((X509User)_cbUserProfile.SelectedItem);
                if (_cbUserProfile.Items.Count > 1)
                for (int i = 0; i < _cbUserProfile.Items.Count; i++)
                {
                    // Comparing by index rather than by reference would skip every copy of the
                    // same object. Since the selected item is already first in the list, it is
                    // written only once.
                    if (i != _cbUserProfile.SelectedIndex)
                       profileCol.Add((X509User)_cbUserProfile.Items[i]);
                } 
                    
                Options.WriteX509ToOptionXml(profileCol);
            }                       
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Opens the certificate dialog for the signature role, preselecting the current
        /// certificate if it can be found. After OK with exactly one certificate, that
        /// certificate's thumbprint goes onto the current user. After OK with none or several, the
        /// signature thumbprint is cleared. Cancel changes nothing and saves nothing.
        /// </summary>
        private void _btnSelectSignature_Click(object sender, EventArgs e)
        {
            X509Certificate2Collection certCol = null;

            if ((SecurityManager.Singleton.CurrentUser2 != null) && !string.IsNullOrEmpty(SecurityManager.Singleton.CurrentUser2.SignatureThumbprint))
            {
                X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.DigitalSignature, SecurityManager.Singleton.CurrentUser2.SignatureThumbprint);
                if (cert != null)
                {
                    certCol = new X509Certificate2Collection(cert);
                }
            }

            // certCol stays null when there is no user, no thumbprint or no matching certificate,
            // so the dialog opens with nothing preselected.
            CertSelectionDialog certDlg = new CertSelectionDialog(certCol, X509UseCase.DigitalSignature);
            if (certDlg.ShowDialog() == DialogResult.OK)
            {
                if ((certDlg.SelectedCertificates != null) && (certDlg.SelectedCertificates.Count == 1))
                {
                    X509Certificate2 cert = certDlg.SelectedCertificates[0];

                    // With no current user, a new X509User is made from the Windows user name that
                    // carries only this thumbprint. It becomes the current user but is not added
                    // to the dropdown, so Save does not write it.
                    if (SecurityManager.Singleton.CurrentUser == null)
                        SecurityManager.Singleton.CurrentUser = new X509User(Environment.UserName, cert.Thumbprint, string.Empty, string.Empty);
                    else
                        SecurityManager.Singleton.CurrentUser2.SignatureThumbprint = cert.Thumbprint;

                    UIHelper.UpdateCertView(_treeTableSignature, certDlg.SelectedCertificates, cert.Thumbprint, X509UseCase.DigitalSignature);
                }
                else if (SecurityManager.Singleton.CurrentUser2 != null)
                {
                    // Clear user signature cert if no single certificate was selected
                    SecurityManager.Singleton.CurrentUser2.SignatureThumbprint = string.Empty;
                    UIHelper.UpdateCertView(_treeTableSignature, null, string.Empty, X509UseCase.DigitalSignature);
                }

                // Save runs after both the one-certificate branch and the clearing branch.
                // UpdateControlStates then refreshes the delete button and the private key status.
                Save();

                UpdateControlStates();
            }
        }
        /// <summary>
        /// Same flow as the signature selection, for the crypto thumbprint. Existing certificates
        /// are looked up as Encryption, while the dialog and the view use Decryption.
        /// </summary>
        private void _btnSelectEncryption_Click(object sender, EventArgs e)
        {
            X509Certificate2Collection certCol = null;

            if ((SecurityManager.Singleton.CurrentUser2 != null) && !string.IsNullOrEmpty(SecurityManager.Singleton.CurrentUser2.CryptoThumbprint))
            {
                X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Encryption, SecurityManager.Singleton.CurrentUser2.CryptoThumbprint);
                if (cert != null)
                {
                    certCol = new X509Certificate2Collection(cert);
                }
            }

            CertSelectionDialog certDlg = new CertSelectionDialog(certCol, X509UseCase.Decryption);
            if (certDlg.ShowDialog() == DialogResult.OK)
            {
                if ((certDlg.SelectedCertificates != null) && (certDlg.SelectedCertificates.Count == 1))
                {
                    X509Certificate2 cert = certDlg.SelectedCertificates[0];

                    if (SecurityManager.Singleton.CurrentUser == null)
                        SecurityManager.Singleton.CurrentUser = new X509User(Environment.UserName, string.Empty, cert.Thumbprint, string.Empty);
                    else
                        SecurityManager.Singleton.CurrentUser2.CryptoThumbprint = cert.Thumbprint;

                    UIHelper.UpdateCertView(_treeTableEncryption, certDlg.SelectedCertificates, cert.Thumbprint, X509UseCase.Decryption);
                }
                else if (SecurityManager.Singleton.CurrentUser2 != null)
                {
                    // Clear user crypto cert if no single certificate was selected
                    SecurityManager.Singleton.CurrentUser2.CryptoThumbprint = string.Empty;
                    UIHelper.UpdateCertView(_treeTableEncryption, null, string.Empty, X509UseCase.Decryption);
                }

                Save();

                UpdateControlStates();
            }
        }
        /// <summary>
        /// Same flow for the user authentication thumbprint with the TLS authentication use case.
        /// This handler reads and writes CurrentUser directly, where the other two go through
        /// CurrentUser2.
        /// </summary>
        private void _btnSelectCommunication_Click(object sender, EventArgs e)
        {
            X509Certificate2Collection certCol = null;

            if ((SecurityManager.Singleton.CurrentUser != null) && !string.IsNullOrEmpty(SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint))
            {
                X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.TlsAuthentication, SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint);
                if (cert != null)
                {
                    certCol = new X509Certificate2Collection(cert);
                }
            }

            CertSelectionDialog certDlg = new CertSelectionDialog(certCol, X509UseCase.TlsAuthentication);

            if (certDlg.ShowDialog() == DialogResult.OK)
            {
                if ((certDlg.SelectedCertificates != null) && (certDlg.SelectedCertificates.Count == 1))
                {
                    X509Certificate2 cert = certDlg.SelectedCertificates[0];

                    if (SecurityManager.Singleton.CurrentUser == null)
                        SecurityManager.Singleton.CurrentUser = new X509User(Environment.UserName, string.Empty, string.Empty, cert.Thumbprint);
                    else
                        SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint = cert.Thumbprint;

                    UIHelper.UpdateCertView(_treeTableCommunication, certDlg.SelectedCertificates, cert.Thumbprint, X509UseCase.TlsAuthentication);
                }
                else if (SecurityManager.Singleton.CurrentUser != null)
                {
                    // Clear user authentication cert if no single certificate was selected
                    SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint = string.Empty;
                    UIHelper.UpdateCertView(_treeTableCommunication, null, string.Empty, X509UseCase.TlsAuthentication);
                }

                Save();

                UpdateControlStates();
            }
        }
        
        /// <summary>
        /// Creates a profile named by the user, then selects it and makes it the current user. It
        /// copies the certificates shown in the three views and six of the enforcement checkboxes.
        /// The timestamping flag and server are not copied, so they keep the X509User defaults.
        /// </summary>
        private void _btnAddProfile_Click(object sender, EventArgs e)
        {
            try
            {
                _bUpdating = true;
                
                TextInputForm inputDlg = new TextInputForm(Resources.Info_Title_UserProfile, Resources.Info_Description_AddNewUserProfile);
                // On cancel or an empty name nothing is added, but Save and UpdateControlStates
                // below still run.
                if ((DialogResult.OK == inputDlg.ShowDialog())  && !string.IsNullOrEmpty(inputDlg.InfoText))
                {
                    X509User xUser = new X509User(inputDlg.InfoText, string.Empty, string.Empty, string.Empty);

                    // A certificate is copied only when its view holds exactly one node and that
                    // node is a CertNode with a certificate; otherwise that thumbprint stays
                    // empty.
                    if (_treeTableSignature.Model.Sentinel.ChildCount == 1)
                    {
                        CertNode certNode = (_treeTableSignature.Model.Sentinel.GetChild(0)) as CertNode;
                        if (certNode != null && certNode.Certificate != null)
                        {
                            xUser.SignatureThumbprint = certNode.Certificate.Thumbprint;
                        }
                    }

                    if (_treeTableEncryption.Model.Sentinel.ChildCount == 1)
                    {
                        CertNode certNode = (_treeTableEncryption.Model.Sentinel.GetChild(0)) as CertNode;
                        if (certNode != null && certNode.Certificate != null)
                        {
                            xUser.CryptoThumbprint = certNode.Certificate.Thumbprint;
                        }
                    }

                    if (_treeTableCommunication.Model.Sentinel.ChildCount == 1)
                    {
                        CertNode certNode = (_treeTableCommunication.Model.Sentinel.GetChild(0)) as CertNode;
                        if (certNode != null && certNode.Certificate != null)
                        {
                            xUser.UserAuthenticationThumbprint = certNode.Certificate.Thumbprint;
                        }
                    }

                    xUser.IsCommEncryptionEnforced = _cbxCommEncryption.Checked;
                    xUser.IsProjectEncryptionEnforced = _cbxProjectEncryption.Checked;
                    xUser.IsProjectSignatureEnforced = _cbxProjectSignature.Checked;
                    xUser.IsBootAppEncryptionEnforced = _cbxBootAppEncryption.Checked;
                    xUser.IsBootAppSignatureEnforced = _cbxBootAppSignature.Checked;
                    xUser.IsCompiledLibrarySignatureEnforced = _cbxCompiledLibrarySignature.Checked;

                    _cbUserProfile.Items.Add(xUser);
                    // Selecting under _bUpdating skips _cbProfile_SelectedIndexChanged. That is
                    // why the current user is assigned here by hand.
                    _cbUserProfile.SelectedItem = xUser;

                    if (_cbUserProfile.SelectedItem is X509User)
                        SecurityManager.Singleton.CurrentUser = (X509User)_cbUserProfile.SelectedItem;
                }
            }
            finally
            {
                _bUpdating = false;
            }

           // This runs after the guard is cleared. The new profile, now selected, is written
           // first.
           Save();
            UpdateControlStates();
        }

        /// <summary>
        /// Removes the selected profile and makes the first remaining one current. If the list
        /// becomes empty, it first adds a fallback profile named after the Windows user. It then
        /// saves and rebuilds the form. Any exception is shown through the message service rather
        /// than passed on.
        /// </summary>
        private void _btnDeleteProfile_Click(object sender, EventArgs e)
        {
            try
            {
                _bUpdating = true;
                
                // Removing an item can change the selection. The handler stays silent because
                // _bUpdating is set.
                _cbUserProfile.Items.Remove(_cbUserProfile.SelectedItem);
                // add a sytem profile, if last was deleted 
                if (_cbUserProfile.Items.Count == 0)
                {
                    X509User xUser = new X509User(Environment.UserName, String.Empty,  String.Empty,  String.Empty);
                    _cbUserProfile.Items.Add(xUser);
                    _cbUserProfile.SelectedItem = xUser;  
                }

                // Index 0 is valid here, since the fallback above keeps the list from being empty.
                _cbUserProfile.SelectedIndex = 0;
                SecurityManager.Singleton.CurrentUser = (X509User)_cbUserProfile.SelectedItem;

                // The list is written before Reload, because Reload reads the profiles back from
                // the options.
                Save();

                // reload 
                Reload();

            }
            catch (Exception ex)
            {
                // The second argument is passed as it stands to the message service.
                APEnvironment.MessageService.Error(ex.Message, "Error_CyberScreen_DeletingProfile");
            }
            finally
            {
                _bUpdating = false;
            }

            UpdateControlStates();
        }

        /// <summary>
        /// Each checkbox handler has the same shape. It ignores programmatic changes and does
        /// nothing without an X509User current user. Otherwise it writes one flag, saves every
        /// profile and refreshes the controls.
        /// </summary>
        private void _cbxCommEncryption_CheckedChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            if (SecurityManager.Singleton.CurrentUser is X509User)
            {
                ((X509User)SecurityManager.Singleton.CurrentUser).IsCommEncryptionEnforced = _cbxCommEncryption.Checked;
                
                Save();

                UpdateControlStates();
            }
        }

        private void _cbxProjectEncryption_CheckedChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            if (SecurityManager.Singleton.CurrentUser is X509User)
            {
                ((X509User)SecurityManager.Singleton.CurrentUser).IsProjectEncryptionEnforced = _cbxProjectEncryption.Checked;
                
                Save();

                UpdateControlStates();
            }
        }

        private void _cbxProjectSigning_CheckedChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            if (SecurityManager.Singleton.CurrentUser is X509User)
            {
                ((X509User)SecurityManager.Singleton.CurrentUser).IsProjectSignatureEnforced = _cbxProjectSignature.Checked;
                
                Save();

                UpdateControlStates();
            }
        }

        private void _cbxBootProjectEncryption_CheckedChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            if (SecurityManager.Singleton.CurrentUser is X509User)
            {
                ((X509User)SecurityManager.Singleton.CurrentUser).IsBootAppEncryptionEnforced = _cbxBootAppEncryption.Checked;

                Save();

                UpdateControlStates();
            }
        }

        private void _cbxBootProjectSignature_CheckedChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            if (SecurityManager.Singleton.CurrentUser is X509User)
            {
                ((X509User)SecurityManager.Singleton.CurrentUser).IsBootAppSignatureEnforced = _cbxBootAppSignature.Checked;

                Save();

                UpdateControlStates();
            }
        }

        /// <summary>
        /// Shared body for the newer settings handlers. It applies the action only to an X509User
        /// current user, then saves and refreshes the controls, and it does nothing while
        /// _bUpdating is set.
        /// </summary>
        private void GenericX509UserModifyingEventHandler(GenericX509UserModifyingEventHandlerAction action)
        {
            if (_bUpdating) return;

            if (SecurityManager.Singleton.CurrentUser is X509User x509User)
            {
                action(x509User);
                Save();
                UpdateControlStates();
            }
        }

        private void _cbxCompiledLibrarySignature_CheckedChanged(object sender, EventArgs e)
        {
            GenericX509UserModifyingEventHandler(x509User => 
            {
                x509User.IsCompiledLibrarySignatureEnforced = _cbxCompiledLibrarySignature.Checked;
            });
        }
        private void _cbxCompiledLibraryTimestamping_CheckedChanged(object sender, EventArgs e)
        {
            GenericX509UserModifyingEventHandler(x509User =>
            {
                x509User.IsTimestampingOfSignedCompiledLibrariesEnforced = _cbxCompiledLibraryTimestamping.Checked;
            });
        }

        /// <summary>
        /// TextChanged fires on each edit, so every keystroke in the server field updates the user
        /// and writes the options.
        /// </summary>
        private void _tbTimestampingServer_TextChanged(object sender, EventArgs e)
        {
            GenericX509UserModifyingEventHandler(x509User => 
            {
                x509User.TimestampingServer = _tbTimestampingServer.Text;
            });
        }

        /// <summary>
        /// Handles a profile chosen by the user. It makes that profile the current user, shows its
        /// certificates and reloads the checkboxes from it. When a thumbprint is empty or no
        /// certificate is found, the collection passed to the view stays null, where Reload passes
        /// an empty collection.
        /// </summary>
        private void _cbProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bUpdating) return;

            X509Certificate2Collection certColSi = null;
            X509Certificate2Collection certColEn = null;
            X509Certificate2Collection certColCm = null;

            if (_cbUserProfile.SelectedItem is X509User)
            {
                // The current user changes before the views and checkboxes are refreshed, because
                // UpdateControlStates reads its flags from SecurityManager.Singleton.CurrentUser.
                SecurityManager.Singleton.CurrentUser = (X509User)_cbUserProfile.SelectedItem;

                if (!string.IsNullOrEmpty(((X509User)_cbUserProfile.SelectedItem).SignatureThumbprint))
                {
                    X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.DigitalSignature, ((X509User)_cbUserProfile.SelectedItem).SignatureThumbprint);
                    if (cert != null)
                    {
                        certColSi = new X509Certificate2Collection(cert);
                    }
                }

                if (!string.IsNullOrEmpty(((X509User)_cbUserProfile.SelectedItem).CryptoThumbprint))
                {
                    X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Encryption, ((X509User)_cbUserProfile.SelectedItem).CryptoThumbprint);
                    if (cert != null)
                    {
                        certColEn = new X509Certificate2Collection(cert);
                    }
                }

                if (!string.IsNullOrEmpty(((X509User)_cbUserProfile.SelectedItem).UserAuthenticationThumbprint))
                {
                    X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.TlsAuthentication, ((X509User)_cbUserProfile.SelectedItem).UserAuthenticationThumbprint);
                    if (cert != null)
                    {
                        certColCm = new X509Certificate2Collection(cert);
                    }
                }

                UIHelper.UpdateCertView(_treeTableSignature, certColSi, ((X509User)_cbUserProfile.SelectedItem).SignatureThumbprint, X509UseCase.DigitalSignature);
                UIHelper.UpdateCertView(_treeTableEncryption, certColEn, ((X509User)_cbUserProfile.SelectedItem).CryptoThumbprint, X509UseCase.Decryption);
                UIHelper.UpdateCertView(_treeTableCommunication, certColCm, ((X509User)_cbUserProfile.SelectedItem).UserAuthenticationThumbprint, X509UseCase.TlsAuthentication);

                UpdateControlStates();
            }
        }

        /// <summary>
        /// Clears the signature thumbprint, saves and empties the view, but only while the view
        /// shows exactly one certificate. The guard is set and cleared without try/finally.
        /// UpdateControlStates then disables the delete button once the view is empty.
        /// </summary>
        private void _btnDeleteSignature_Click(object sender, EventArgs e)
        {
            _bUpdating = true;
            if (_treeTableSignature.Model.Sentinel.ChildCount == 1)
            {
                if (SecurityManager.Singleton.CurrentUser2 != null)
                    SecurityManager.Singleton.CurrentUser2.SignatureThumbprint = string.Empty;
               
                Save();

                UIHelper.UpdateCertView(_treeTableSignature, null, string.Empty, X509UseCase.DigitalSignature);
            }
            _bUpdating = false;
            UpdateControlStates();
        }

        /// <summary>
        /// Same as the signature delete, for the crypto thumbprint on CurrentUser2 and the
        /// decryption view.
        /// </summary>
        private void _btnDeleteEncryption_Click(object sender, EventArgs e)
        {
            _bUpdating = true;
            if (_treeTableEncryption.Model.Sentinel.ChildCount == 1)
            {
               if (SecurityManager.Singleton.CurrentUser2 != null)
                   SecurityManager.Singleton.CurrentUser2.CryptoThumbprint = string.Empty;
            
               Save();
                
               UIHelper.UpdateCertView(_treeTableEncryption, null, string.Empty, X509UseCase.Decryption);
            }
            _bUpdating = false;
            UpdateControlStates();
        }

        /// <summary>
        /// Same as the other deletes, but it clears UserAuthenticationThumbprint on CurrentUser
        /// directly.
        /// </summary>
        private void _btnDeleteCommunication_Click(object sender, EventArgs e)
        {
            _bUpdating = true;
            if (_treeTableCommunication.Model.Sentinel.ChildCount == 1)
            {
               if (SecurityManager.Singleton.CurrentUser != null)
                   SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint = string.Empty;

               Save();

               UIHelper.UpdateCertView(_treeTableCommunication, null, string.Empty, X509UseCase.TlsAuthentication);
            }
            _bUpdating = false;
            UpdateControlStates();
        }
        #endregion
    }
}
