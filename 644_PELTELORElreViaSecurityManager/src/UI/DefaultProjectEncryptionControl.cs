/*
 * A user control for choosing the certificates used to encrypt a project. Initialize must run
 * first: it stores the project handle, loads the project's existing circle of trust into _certs,
 * and builds the certificate tree view inside the panel. The select button replaces _certs with
 * the dialog's choice, and double-clicking a row shows that certificate's details. Save writes
 * _certs back to the project and marks the project dirty. Whenever the set is loaded or changed,
 * CheckCerts shows a red warning if no certificate in it has a private key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    public partial class DefaultProjectEncryptionControl : UserControl, IX509ProjectEncryptionControl
    {
        /// <summary>
        /// Current certificate set. It stays null until Initialize finds a non-empty circle of
        /// trust or the user confirms the dialog, and Save refuses to continue while it is null or
        /// empty.
        /// </summary>
        X509Certificate2Collection _certs;
        private Controls.Controls.TreeTableView _treeTableView = new Controls.Controls.TreeTableView();
        /// <summary>
        /// Stays -1 until Initialize runs; Save passes it on unchanged.
        /// </summary>
        private int _nProjectHandle = -1;

        public DefaultProjectEncryptionControl()
        {
            InitializeComponent();
            // Replaces the image set by the designer with the bitmap from UIHelper.
            _btnSelectCircleOfTrust.Image = UIHelper.BITMAP_CERT_STORE_OPEN;
        }

        #region IX509ProjectEncryptionControl Members

        public Control Control
        {
            get { return this; }
        }

        public void Initialize(int nProjectHandle)
        {
            _lbWarning.Text = string.Empty;
            _nProjectHandle = nProjectHandle;
            IList<X509Certificate2> circleOfTrust = APEnvironment.ObjectMgr.GetX509CircleOfTrust(nProjectHandle);
            if (circleOfTrust != null && circleOfTrust.Count > 0)
            {
                _certs = new X509Certificate2Collection(circleOfTrust.ToArray());
                CheckCerts(_certs);
            }

            _tooltip.SetToolTip(_btnSelectCircleOfTrust, Resources.ToolTip_SelectCertsForProjectEncryption);

            UIHelper.InitializeCertView(_treeTableView);
            // Each call adds the view to the panel and subscribes the handler again, so Initialize
            // is meant to run once per instance.
            _treeTableView.DoubleClick += new EventHandler(_treeTableView_DoubleClick);
            _panelProject.Controls.Add(_treeTableView);
            UIHelper.UpdateCertView(_treeTableView, _certs, string.Empty, X509UseCase.ProjectEncryption);
        }

        private void _treeTableView_DoubleClick(object sender, EventArgs e)
        {
            // Acts only when exactly one row is selected; that row's index picks the matching
            // CertNode among the model's top-level children.
            if (_treeTableView.SelectedNodes != null && _treeTableView.SelectedNodes.Count == 1)
            {
                CertNode node = (CertNode)_treeTableView.Model.Sentinel.GetChild(_treeTableView.SelectedNodes[0].Index);
                if (node != null && node.Certificate != null && APEnvironment.FrameForm != null)
                {
                    // Uses the security manager's X509 UI service when it has one, otherwise the
                    // standard Windows certificate dialog; both are parented to this control's
                    // window handle.
                    if (SecurityManager.Singleton.X509UIProvider is IX509UIService)
                    {
                        ((IX509UIService)SecurityManager.Singleton.X509UIProvider).DisplayCertificateDetails(node.Certificate, this.Handle);
                    }
                    else
                    {
                        //ensure there is a window to show the cert detail view
                        if (APEnvironment.FrameForm != null)
                        {
                            X509Certificate2UI.DisplayCertificate(node.Certificate, this.Handle);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false, with a message and this control as failedControl, when no certificates
        /// are chosen or when any step throws, in which case the exception message is passed on.
        /// </summary>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            try
            {
                if (_certs == null || _certs.Count == 0)
                {
                    stMessage = Resources.Error_FileEncryption_NoCertificate;
                    failedControl = this;
                    return false;
                }

                // Copies the collection into a list, the form that EnableX509ProjectEncryption
                // takes.
                IList<X509Certificate2> certs = new Utilities.LList<X509Certificate2>();
                foreach (X509Certificate2 cert in _certs)
                    certs.Add(cert);

                APEnvironment.ObjectMgr.EnableX509ProjectEncryption(_nProjectHandle, certs);
                // Marks the project dirty so the new encryption settings are saved with it.
                APEnvironment.Engine.Projects.GetProjectByHandle(_nProjectHandle).SetDirty();
                return true;
            }
            catch (Exception ex)
            {
                stMessage = ex.Message;
                failedControl = this;
                return false;
            }
        }

        #endregion

        private void _btnSelectCircleOfTrust_Click(object sender, EventArgs e)
        {
            CertSelectionDialog dlg = new CertSelectionDialog(_certs, X509UseCase.ProjectEncryption);
            if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                // The view and the warning are refreshed before _certs is reassigned; cancelling
                // the dialog leaves all three unchanged.
                UIHelper.UpdateCertView(_treeTableView, dlg.SelectedCertificates, string.Empty, X509UseCase.ProjectEncryption);
                CheckCerts(dlg.SelectedCertificates);
                _certs = dlg.SelectedCertificates;
            }
        }

        /// <summary>
        /// Clears the warning first so an old one does not linger; a null or empty set gets no
        /// warning. Example: two certificates, neither with a private key, show the warning; if the
        /// second has one, the loop stops there and the label stays empty.
        /// </summary>
        private void CheckCerts(X509Certificate2Collection certs)
        {
            _lbWarning.Text = string.Empty;
            if (certs == null || certs.Count == 0) return;

            bool bOk = false;
            foreach (X509Certificate2 cert in certs)
                if (cert.HasPrivateKey)
                {
                    bOk = true;
                    break;
                }
            if (!bOk) _lbWarning.Text = Resources.Warning_ProjectEncryption_NoCertWithPrivateKey;
        }
    }
}
