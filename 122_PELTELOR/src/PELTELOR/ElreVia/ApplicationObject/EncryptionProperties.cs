/*
 * A property page that lets the user choose how an application object's download is protected,
 * picking one of the five modes listed in the drop-down, and that edits the certificate and code
 * settings each mode needs. Reload reads the object through the host editor and picks the mode
 * from its flags. It also works out what the runtime, the certificate provider and the device's
 * target settings support, then calls UpdateEncryptionFields to show, hide, enable or disable the
 * group boxes. The control event handlers write changes straight into the object returned by
 * GetObjectToModify. The shared _bReloadActive flag stops those writes while fields are being
 * filled from code. Initialize must run before anything else, because every editor member reads
 * _editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Resources;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ApplicationObject
{
    /// <summary>
    /// Serves as both the view and the editor: the IEditor members forward to the editor passed to
    /// Initialize, so this control can be handed on as an editor while storage stays with the host.
    /// </summary>
    public class EncryptionProperties : System.Windows.Forms.UserControl, IPropertiesEditorView, IEditor
    {
        /// <summary>
        /// Stores the host editor that ProjectHandle, ObjectGuid, GetObjectToRead and
        /// GetObjectToModify all delegate to; a null editor is rejected at once rather than failing
        /// later inside those members.
        /// </summary>
        public void Initialize(IEditor editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");

            this._editor = editor;
        }

        /// <summary>
        /// Returns the control itself so the host can place it in its view.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        public int ProjectHandle
        {
            get { return this._editor.ProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return this._editor.ObjectGuid; }
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }

        /// <summary>
        /// Rebuilds the whole page from the stored object; the guard stops re-entry when setting
        /// SelectedIndex below raises _dropSelection_SelectedIndexChanged, which can call Reload
        /// again.
        /// </summary>
        public void Reload()
        {
            if (this._bReloadActive)
            {
                return;
            }

            try
            {
                this._bReloadActive = true;

                // The read-only copy is enough here, because Reload only displays state and never
                // writes it.
                IMetaObject appobj = this.GetObjectToRead();
                ApplicationObject app = appobj.Object as ApplicationObject;

                // The flags are tested in a fixed order and the first true one wins; for example,
                // if both SimpleEncryption and EncryptedDownload are set, the simple mode is
                // shown. _initiallySelectedIndex is assigned before SelectedIndex so the change
                // handler sees equal values and skips its confirmation prompt.
                if (app.SimpleEncryption)
                {
                    _initiallySelectedIndex = _INDEX_SIMPLE_ENC;
                    _dropSelection.SelectedIndex = _INDEX_SIMPLE_ENC;
                }
                else if (app.EncryptedDownload)
                {
                    _initiallySelectedIndex = _INDEX_EXT_ENX;
                    _dropSelection.SelectedIndex = _INDEX_EXT_ENX;
                }
                else if (app.EncryptedDownloadWithX509Certificates)
                {
                    _initiallySelectedIndex = _INDEX_X509_ENC;
                    _dropSelection.SelectedIndex = _INDEX_X509_ENC;
                }
                else if (app.SignDownloadWithX509Certificate)
                {
                    _initiallySelectedIndex = _INDEX_X509_SIGN;
                    _dropSelection.SelectedIndex = _INDEX_X509_SIGN;
                }
                else
                {
                    _initiallySelectedIndex = _INDEX_NO_ENC;
                    _dropSelection.SelectedIndex = _INDEX_NO_ENC;
                }

                if (app.GetRuntimeVersion() >= new Version(3, 5, 10, 0) &&
                    APEnvironment.SecurityMgr.X509CertificateProvider is IX509CertificateProvider2)
                {
                    _bX509EncryptionSupported = APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseSupported(X509UseCase.EncryptIecDownloadCode);
                    _bX509SigningSupported = APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseSupported(X509UseCase.SignIecDownloadCode);
                }

                // The device named by the application's DeviceGuid supplies the target settings
                // that decide whether the firm and product code group may be enabled; if there is
                // no device or no settings, _bDongleEncryptionSupported keeps its previous value.
                IMetaObject simulationDeviceObject = APEnvironment.ObjectMgr.GetObjectToRead(appobj.ProjectHandle, app.DeviceGuid);
                if (simulationDeviceObject != null && simulationDeviceObject.Object is PELTELOR.ElreVia.DeviceObject.IDeviceObject)
                {
                    PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId = (simulationDeviceObject.Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject).DeviceIdentification;

                    ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
                    if (targetSettings != null)
                    {
                        _bDongleEncryptionSupported = LocalTargetSettings.EncryptedDownloadSupported.GetBoolValue(targetSettings);
                    }
                }

                // Runs while _bReloadActive is still true, so the text and checkbox values it sets
                // do not trigger saves.
                this.UpdateEncryptionFields(app);
            }
            finally
            {
                // Resetting in finally means an exception during loading cannot leave every change
                // handler muted for good.
                this._bReloadActive = false;
            }
        }

        private void UpdateEncryptionFields(ApplicationObject appobj)
        {
            Version runtimeVersion = appobj.GetRuntimeVersion();
            ITargetSettings ts = appobj.GetTargetSettings();
            // Missing target settings count as compact download, so an application without
            // settings always gets the hidden layout.
            bool bCompactDownload = ts == null || LocalTargetSettings.CompactDownload.GetBoolValue(ts);

            if (runtimeVersion < new Version(3, 5, 0, 0) || bCompactDownload)
            {
                this._textFirmCode.Visible = false;
                this._textProductCode.Visible = false;
                this._lbFirmCode.Visible = false;
                this._lbProductCode.Visible = false;
                this._dropSelection.Enabled = false;
                this._dropSelection.SelectedIndex = _INDEX_NO_ENC;
                this._grpX509.Visible = false;
                this._grbEncryption.Visible = false;
                this._grpBoxSigning.Visible = false;
                this._btnCSAApplicationEncryptionWizard.Visible = false;
            }
            else
            {
                this._grpX509.Visible = true;
                this._grbEncryption.Visible = true;
                this._grpBoxSigning.Visible = true;

                // The certificate table is filled before the enabling decisions below, so a
                // disabled group still shows the stored certificates.
                this.UpdateEncryptionFields_UpdateCertTable(appobj);

                // When signing is enforced, the checkbox is locked on so the user cannot turn it
                // off.
                if (APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.SignIecDownloadCode))
                {
                    _cbxSignApplication.Enabled = false;
                    _cbxSignApplication.Checked = true;
                }
                else
                {
                    // Showing the stored value must not raise a save through the checkbox handler.
                    bool bReloadActive = this._bReloadActive;
                    // The previous value is saved rather than assumed false, because under Reload
                    // the flag is already true and must stay true after this block.
                    this._bReloadActive = true;
                    try
                    {
                        _cbxSignApplication.Checked = appobj.SignDownloadWithX509Certificate;
                    }
                    finally
                    {
                        this._bReloadActive = bReloadActive;
                    }
                }

                // The wizard button is shown only when the command is registered and the manager
                // can also supply its display name and tooltip through ICommandManager3.
                ICommand wizzardcommand = APEnvironment.Engine.CommandManager.GetCommand(GUID_CSA_APPLICATIONENCRYPTIONWIZARD);
                ICommandManager3 commandmanager3 = APEnvironment.Engine.CommandManager as ICommandManager3;
                if (wizzardcommand != null && commandmanager3 != null)
                {
                    this._btnCSAApplicationEncryptionWizard.Visible = true;

                    string sCmdName = commandmanager3.GetCommandName(this.GUID_CSA_APPLICATIONENCRYPTIONWIZARD);
                    this._btnCSAApplicationEncryptionWizard.Text = sCmdName;
                    this._btnCSAApplicationEncryptionWizard.Width = TextRenderer.MeasureText(sCmdName, this._btnCSAApplicationEncryptionWizard.Font).Width + 30; // 30 for icon

                    this._tooltip.SetToolTip(this._btnCSAApplicationEncryptionWizard, commandmanager3.GetCommandToolTipText(this.GUID_CSA_APPLICATIONENCRYPTIONWIZARD));
                }
                else
                {
                    this._btnCSAApplicationEncryptionWizard.Visible = false;
                }

                // Encryption enforcement is checked before signing enforcement, so if both are
                // enforced the X.509 encryption mode is selected and the drop-down is locked.
                if (APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.EncryptIecDownloadCode))
                {
                    this._dropSelection.SelectedIndex = _INDEX_X509_ENC;
                    this._dropSelection.Enabled = false;
                    this._grbEncryption.Enabled = false;
                    this._grpX509.Enabled = _bX509EncryptionSupported;
                }
                else if (APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.SignIecDownloadCode))
                {
                    this._dropSelection.SelectedIndex = _INDEX_X509_SIGN;
                    this._dropSelection.Enabled = false;
                    this._grbEncryption.Enabled = false;
                    this._grpX509.Enabled = false;
                }
                else
                {
                    // Setting Text raises the TextChanged handlers; outside Reload they parse the
                    // same number back and store it unchanged.
                    this._textFirmCode.Text = appobj.FirmCode.ToString();
                    this._textProductCode.Text = appobj.ProductCode.ToString();

                    // Only the branch without enforcement derives group states from the current
                    // selection; the enforced branches above fix them directly.
                    this.UpdateEncryptionFields_UpdateGroupboxStates();

                    // gray out the cert panel if enc com is disabled! doing it here because for
                    // locked panels, it seems to be overwritten
                    if (this._grpX509.Enabled)
                    {
                        this._treeTableView.BackColor = System.Drawing.Color.White;
                    }
                    else
                    {
                        this._treeTableView.BackColor = this.BackColor;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the certificate table only when the object stores X.509 encryption thumbprints. A
        /// null or empty result, or any exception from the provider, leaves the table as it was.
        /// </summary>
        private void UpdateEncryptionFields_UpdateCertTable(ApplicationObject appobj)
        {
            if (appobj.EncryptedDownloadWithX509Certificates)
            {
                try
                {
                    X509Certificate2Collection certs =
                        ((IX509CertificateProvider2)(APEnvironment.SecurityMgr.X509CertificateProvider)).CollectCertificates(X509UseCase.EncryptIecDownloadCode, appobj.EncryptedDownloadX509Thumbprints);

                    if (certs != null && certs.Count > 0)
                    {
                        // Suspending layout around Refill keeps the view from laying out again for
                        // every added row.
                        _treeTableView.SuspendLayout();
                        this._model.Refill(certs);
                        _treeTableView.ResumeLayout();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Enables groups according to the selected mode. Firm and product codes can be edited only
        /// where _bDongleEncryptionSupported allows. Any other index, including 0 (no encryption),
        /// hides all three groups instead of disabling them.
        /// </summary>
        private void UpdateEncryptionFields_UpdateGroupboxStates()
        {
            if (this._dropSelection.SelectedIndex == _INDEX_SIMPLE_ENC)
            {
                this._grpX509.Enabled = false;
                this._grpBoxSigning.Enabled = false;
                // In the simple mode the firm code is fixed by SetAppValuesForSelection, so only
                // the product code stays editable.
                this._textFirmCode.Enabled = false;
                this._grbEncryption.Enabled = this._bDongleEncryptionSupported;
            }
            else if (this._dropSelection.SelectedIndex == _INDEX_EXT_ENX)
            {
                this._grpX509.Enabled = false;
                this._grpBoxSigning.Enabled = false;
                this._textFirmCode.Enabled = true;
                this._grbEncryption.Enabled = this._bDongleEncryptionSupported;
            }
            else if (this._dropSelection.SelectedIndex == _INDEX_X509_ENC)
            {
                // In the X.509 encryption mode the table and the signing checkbox follow the two
                // support flags set in Reload.
                this._grpX509.Enabled = this._bX509EncryptionSupported;
                this._grpBoxSigning.Enabled = this._bX509SigningSupported;
                this._cbxSignApplication.Enabled = this._bX509SigningSupported;
                this._grbEncryption.Enabled = false;
            }
            else if (this._dropSelection.SelectedIndex == _INDEX_X509_SIGN)
            {
                this._grpX509.Enabled = false;
                this._grbEncryption.Enabled = false;
                this._grpBoxSigning.Enabled = this._bX509SigningSupported;
                // In the signing-only mode the checkbox stays disabled, because
                // SetAppValuesForSelection always checks it for that mode.
                this._cbxSignApplication.Enabled = false;
            }
            else
            {
                this._grpX509.Visible = false;
                this._grbEncryption.Visible = false;
                this._grpBoxSigning.Visible = false;
            }
        }

        /// <summary>
        /// Shows certificate details for a double-clicked row, but only when exactly one row is
        /// selected and the UI provider implements IX509UIService. The row index is used as the
        /// child index under the model's Sentinel.
        /// </summary>
        private void _treeTableView_DoubleClick(object sender, EventArgs e)
        {
            if (this._treeTableView.SelectedNodes != null &&
                this._treeTableView.SelectedNodes.Count == 1 &&
                APEnvironment.SecurityMgr.X509UIProvider is IX509UIService)
            {
                CertNode node = (CertNode)_model.Sentinel.GetChild(_treeTableView.SelectedNodes[0].Index);
                if (node != null && node.Certificate != null)
                {
                    ((IX509UIService)(APEnvironment.SecurityMgr.X509UIProvider)).DisplayCertificateDetails(node.Certificate, this.Handle);
                }
            }
        }

        /// <summary>
        /// Changes reach the object through the event handlers, which write to GetObjectToModify as
        /// each control changes.
        /// </summary>
        public void Save(bool bCommit)
        {
        }

        /// <summary>
        /// Returns the read-only view of the object from the host editor.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            return this._editor.GetObjectToRead();
        }

        /// <summary>
        /// Returns the writable object from the host editor; the handlers treat null as "not
        /// editable" and fall back to Reload.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            return this._editor.GetObjectToModify();
        }

        /// <summary>
        /// Handles a mode change. If a mode was loaded and differs, and the active application has
        /// a reference context, the user must confirm first. Answering No puts the initial index
        /// back; that re-enters this handler with equal indexes, so it skips the prompt and writes
        /// the initial mode's values again.
        /// </summary>
        private void _dropSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 means Reload has not yet run, so the first selection never prompts.
            if (this._initiallySelectedIndex != -1 &&
                this._initiallySelectedIndex != this._dropSelection.SelectedIndex &&
                APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication) != null)
            {
                if (APEnvironment.Engine.MessageService.Prompt(Helper.I18N("BootAppInformationNeedsToBeDestroyedWithThisAction"), PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
                {
                    _dropSelection.SelectedIndex = this._initiallySelectedIndex;
                    return;
                }
                // Confirming discards the application's download context before the new mode is
                // stored.
                APEnvironment.LanguageModelMgr.ClearDownloadContext(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
            }

            // During Reload only the prompt logic above applies; nothing is written back.
            if (this._bReloadActive)
            {
                return;
            }

            try
            {
                // If the object cannot be modified or is not an ApplicationObject, Reload restores
                // the page from the stored state instead of writing.
                IMetaObject appobj = this.GetObjectToModify();
                if (appobj != null)
                {
                    ApplicationObject app = appobj.Object as ApplicationObject;
                    if (app != null)
                    {
                        this.SetAppValuesForSelection(app);
                    }
                    else
                    {
                        this.Reload();
                    }
                }
                else
                {
                    this.Reload();
                }
            }
            catch (Exception ex)
            {
                // Any failure while writing is reported to the user rather than passed on to the
                // WinForms event loop.
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Writes the object fields for the selected mode, then refreshes the page. No encryption
        /// zeroes both codes and clears thumbprints and signing. The license-code mode keeps the
        /// codes the user typed. Both X.509 modes zero the codes and store thumbprints through
        /// SaveUpdatedCertificates.
        /// </summary>
        private void SetAppValuesForSelection(ApplicationObject app)
        {
            if (this._dropSelection.SelectedIndex == _INDEX_NO_ENC)
            {
                app.FirmCode = 0;
                app.ProductCode = 0;
                app.SetEncryptedDownloadX509Thumbprints(null);
                app.SignDownloadWithX509Certificate = false;
            }

            else if (this._dropSelection.SelectedIndex == _INDEX_SIMPLE_ENC)
            {
                // A fixed firm code is stored for this mode; the firm code text box is disabled
                // for it, so only the product code can change.
                app.FirmCode = 101599;
                app.SetEncryptedDownloadX509Thumbprints(null);
                app.SignDownloadWithX509Certificate = false;
            }

            else if (this._dropSelection.SelectedIndex == _INDEX_EXT_ENX)
            {
                app.SetEncryptedDownloadX509Thumbprints(null);
                app.SignDownloadWithX509Certificate = false;
            }

            else if (this._dropSelection.SelectedIndex == _INDEX_X509_ENC)
            {
                app.FirmCode = 0;
                app.ProductCode = 0;

                if (APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.SignIecDownloadCode))
                {
                    // Checking the box before saving makes SaveUpdatedCertificates store signing
                    // as on; the check itself also raises CheckedChanged, which saves once more.
                    _cbxSignApplication.Checked = true;
                }

                // false means the thumbprints come from the certificate table, or the placeholder
                // entry if the table is empty.
                SaveUpdatedCertificates(false);
            }

            else if (this._dropSelection.SelectedIndex == _INDEX_X509_SIGN)
            {
                app.FirmCode = 0;
                app.ProductCode = 0;
                app.SetEncryptedDownloadX509Thumbprints(null);
                // Signing-only always signs; checking the box may already trigger a save through
                // CheckedChanged, and the explicit call below covers the case where it was already
                // checked.
                _cbxSignApplication.Checked = true;
                SaveUpdatedCertificates(true);
            }

            // Refreshes group states for the mode just written; this runs with _bReloadActive
            // false, so field updates inside it can write back.
            UpdateEncryptionFields(app);
        }

        /// <summary>
        /// Stores the firm code when the text parses as a 32-bit unsigned number. Text such as "",
        /// "-1", "abc" or "4294967296" fails, so an error marker is shown and the object keeps its
        /// previous value.
        /// </summary>
        private void _textFirmCode_TextChanged(object sender, EventArgs e)
        {
            if (!this._bReloadActive)
            {
                try
                {
                    IMetaObject appobj = this.GetObjectToModify();
                    if (appobj != null)
                    {
                        ApplicationObject app = appobj.Object as ApplicationObject;
                        if (app != null)
                        {
                            uint newFirmCode;
                            if (uint.TryParse(this._textFirmCode.Text, out newFirmCode))
                            {
                                app.FirmCode = newFirmCode;
                                this._errorProvider.SetError(this._textFirmCode, null);
                            }
                            else
                            {
                                this._errorProvider.SetError(this._textFirmCode, string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidFirmCode")));
                            }
                        }
                        else
                        {
                            this.Reload();
                        }
                    }
                    else
                    {
                        this.Reload();
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Works like the firm code handler: valid unsigned text is stored and clears the error
        /// marker, and invalid text only sets the marker.
        /// </summary>
        private void _textProductCode_TextChanged(object sender, EventArgs e)
        {
            if (!this._bReloadActive)
            {
                try
                {
                    IMetaObject appobj = this.GetObjectToModify();
                    if (appobj != null)
                    {
                        ApplicationObject app = appobj.Object as ApplicationObject;
                        if (app != null)
                        {
                            uint newProductCode;
                            if (uint.TryParse(this._textProductCode.Text, out newProductCode))
                            {
                                app.ProductCode = newProductCode;
                                this._errorProvider.SetError(this._textProductCode, null);
                            }
                            else
                            {
                                this._errorProvider.SetError(this._textProductCode, string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidProductCode")));
                            }
                        }
                        else
                        {
                            this.Reload();
                        }
                    }
                    else
                    {
                        this.Reload();
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Lets the user pick encryption certificates, starting from the ones already stored. The
        /// flag is raised so control changes during the dialog do not save; SaveUpdatedCertificates
        /// is called directly because it does not check the flag.
        /// </summary>
        private void _btnLoadX509_Click(object sender, EventArgs e)
        {
            try
            {
                this._bReloadActive = true;

                if (APEnvironment.SecurityMgr.X509UIProvider is IX509UIService &&
                    APEnvironment.SecurityMgr.X509CertificateProvider is IX509CertificateProvider2)
                {
                    ApplicationObject app = this.GetObjectToRead().Object as ApplicationObject;

                    X509Certificate2Collection preSelectedCerts = ((IX509CertificateProvider2)APEnvironment.SecurityMgr.X509CertificateProvider).CollectCertificates(X509UseCase.EncryptIecDownloadCode, app.EncryptedDownloadX509Thumbprints);
                    X509Certificate2Collection selectedCerts = ((IX509UIService)APEnvironment.SecurityMgr.X509UIProvider).DisplayAndSelectCertificates(X509UseCase.EncryptIecDownloadCode, preSelectedCerts, this.ProjectHandle, this.ObjectGuid, null);

                    // The table is replaced with the dialog's result, and that result is then
                    // saved as the new thumbprint list.
                    this._model.Refill(selectedCerts);
                    this.SaveUpdatedCertificates(false);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                this._bReloadActive = false;
            }

        }

        /// <summary>
        /// Stores the thumbprint list and the signing flag on the object. When no thumbprints come
        /// from the table, a single placeholder is stored instead. DUMMY_THUMPPRINT_SIGNONLY is
        /// used for signing only and DUMMY_THUMPPRINT for encryption with an empty table, so the
        /// list written here is never null.
        /// </summary>
        private void SaveUpdatedCertificates(bool skipEncriptionCerts = false)
        {
            try
            {
                string[] stThumbprints = null;

                stThumbprints = TryToGetThumbprintsFromModel(skipEncriptionCerts, stThumbprints);

                IMetaObject appobj = this.GetObjectToModify();
                if (appobj != null)
                {
                    if (appobj.Object is ApplicationObject)
                    {
                        if (stThumbprints == null)
                        {
                            stThumbprints = skipEncriptionCerts ? new string[] { DUMMY_THUMPPRINT_SIGNONLY } : new string[] { DUMMY_THUMPPRINT };
                        }
                        ((ApplicationObject)appobj.Object).SetEncryptedDownloadX509Thumbprints(stThumbprints);
                        ((ApplicationObject)appobj.Object).SignDownloadWithX509Certificate = this._cbxSignApplication.Checked;
                    }
                    else
                    {
                        this.Reload();
                    }
                }
                else
                {
                    this.Reload();
                }
            }
            catch (Exception ex)
            {
                // Errors are reported with their own context key instead of the plain message call
                // the other handlers use.
                APEnvironment.MessageService.Error(ex.Message, "EncryptionProperties_SavingCertificates");
            }
        }

        /// <summary>
        /// Returns the passed-in array unchanged when skipping or when the table is empty.
        /// Otherwise it returns one thumbprint per table row in row order; for example, two rows
        /// give a two-element array.
        /// </summary>
        private string[] TryToGetThumbprintsFromModel(bool skipEncriptionCerts, string[] stThumbprints)
        {
            if (!skipEncriptionCerts && this._model.Sentinel.ChildCount > 0)
            {
                stThumbprints = new string[this._model.Sentinel.ChildCount];
                for (int i = 0; i < this._model.Sentinel.ChildCount; i++)
                {
                    CertNode node = this._model.Sentinel.GetChild(i) as CertNode;
                    stThumbprints[i] = node.Certificate.Thumbprint;
                }
            }

            return stThumbprints;
        }

        /// <summary>
        /// Saves the new signing state; in the signing-only mode, encryption certificates are
        /// skipped so the placeholder for signing is stored.
        /// </summary>
        private void _cbxSignApplication_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bReloadActive)
            {
                this.SaveUpdatedCertificates(this._dropSelection.SelectedIndex == _INDEX_X509_SIGN);
            }
        }

        /// <summary>
        /// Runs the wizard command only while the command manager reports it enabled. The project
        /// handle and object GUID go to it as string arguments, and Reload afterwards shows
        /// anything the wizard changed.
        /// </summary>
        private void OnBtnCSAApplicationEncryptionWizardClick(object sender, EventArgs e)
        {
            try
            {
                ICommandManager3 cm3 = (APEnvironment.Engine.CommandManager as ICommandManager3);
                if (cm3 != null && cm3.GetCommandEnabled(this.GUID_CSA_APPLICATIONENCRYPTIONWIZARD))
                {
                    IMetaObject appObject = GetObjectToRead();

                    // Key length options are refreshed from the device before the wizard opens;
                    // failing to read them does not stop the wizard.
                    try
                    {
                        ApplicationObject app = appObject.Object as ApplicationObject;
                        if (app != null)
                            this.UpdateCertKeyLengthSelection(app);
                    }
                    catch { }

                    string[] args = { appObject.ProjectHandle.ToString(), appObject.ObjectGuid.ToString() };
                    (APEnvironment.Engine.CommandManager as ICommandManager2).ExecuteCommand(this.GUID_CSA_APPLICATIONENCRYPTIONWIZARD, args);
                    this.Reload();
                }
            }
            catch { }
        }

        /// <summary>
        /// Copies the key lengths offered by the online device into the global option storage. A
        /// device that is not online or lacks IOnlineX509CertificateAgent2 leaves the stored
        /// options untouched.
        /// </summary>
        private void UpdateCertKeyLengthSelection(ApplicationObject appObj)
        {
            IOnlineDevice device = APEnvironment.OnlineMgr.GetOnlineDevice(appObj.DeviceGuid);
            IOnlineX509CertificateAgent2 certAgent = device as IOnlineX509CertificateAgent2;

            if (certAgent == null)
                return;

            // Each element is unboxed as uint, so any element of another boxed type throws
            // InvalidCastException, which the caller's catch absorbs.
            uint[] additionalLps = ((IEnumerable)certAgent.GetAdditionalCertificateInformation(AdditionalCertificateInformationUsage.KeylengthSelection, null)).Cast<object>().Select(x => (uint)x).ToArray();

            APEnvironment.OptionStorage.GetRootKey(OptionRoot.Global).CreateSubKey(CERTIFICATE_OPTIONS_SUB_KEY)[CERTIFICATE_OPTIONS_SELECTABLE_KEYLENGTH] = additionalLps;
        }

        /// <summary>
        /// Opens the security settings through the standard command when ICommandManager2 is
        /// available, falling back to opening the view by factory GUID when only the frame is
        /// present.
        /// </summary>
        private void OnLinkLabelSecurityScreenClick(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            ICommandManager2 cm2 = APEnvironment.Engine.CommandManager as ICommandManager2;
            if (cm2 != null)
            {
                try
                {
                    cm2.ExecuteStandardCommand(this.SECURITY_SCREEN_CMD, false);
                }
                catch { /* silently ignore exception */ }
            }
            else if (APEnvironment.Engine.Frame != null)
            {
                APEnvironment.Engine.Frame.OpenView(this.SECURITY_SCREEN_FACTORY, null);
            }
        }

        #region initializer

        /// <summary>
        /// Shared by all instances and loaded once, on the first construction; the null test on
        /// BITMAP_CERT_STORE_OPEN stands for all four bitmaps.
        /// </summary>
        private static Bitmap
            BITMAP_CERT_STORE_OPEN;

        /// <summary>
        /// Internal so other types in the assembly can use the certificate icons.
        /// </summary>
        internal static Bitmap
            BITMAP_CERT,
            BITMAP_CERT_PRIVKEY,
            BITMAP_CERT_UNTRUSTED;

        /// <summary>
        /// Builds the page. The five drop-down items are added in the order the _INDEX_ fields
        /// expect, from 0 to 4, so changing that order breaks every mode mapping.
        /// </summary>
        public EncryptionProperties()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

            if (BITMAP_CERT_STORE_OPEN == null)
            {
                InitBitmaps(this);
            }

            // The load button shows only an icon, and its tooltip carries the label.
            _btnLoadX509.Text = string.Empty;
            _btnLoadX509.Image = BITMAP_CERT_STORE_OPEN;
            _tooltip.SetToolTip(_btnLoadX509, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ToolTip_SelectX509Certs"));

            this._dropSelection.Items.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EncSelectionNoEncryption"));
            this._dropSelection.Items.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EncSelectionSimpleEncryption"));
            this._dropSelection.Items.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EncSelectionWithLicenseManagement"));
            this._dropSelection.Items.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EncSelectionX509Certificates"));
            this._dropSelection.Items.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SignSelectionX509Certificates"));

            // The model must exist before Reload or any handler runs, since they refill and read
            // it.
            this._model = new CertSelectionModel();
            this._treeTableView.Model = this._model;
            this._treeTableView.Dock = DockStyle.Fill;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.MultiSelect = false;
            this._treeTableView.ShowLines = false;
            this._treeTableView.GridLines = true;
            this._treeTableView.ShowRootLines = false;
            // With in-place editing off, a double-click reaches _treeTableView_DoubleClick, which
            // shows certificate details instead.
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.Indent = 5;
            this._treeTableView.DoubleClick += new EventHandler(_treeTableView_DoubleClick);
            this._panelTreeTable.Controls.Add(this._treeTableView);
        }

        /// <summary>
        /// Loads the icons embedded next to the instance's type and converts them to bitmaps for
        /// buttons and rows.
        /// </summary>
        private static void InitBitmaps(EncryptionProperties prop)
        {
            BITMAP_CERT_STORE_OPEN = (Bitmap)APEnvironment.Engine.ResourceManager.GetIcon(prop.GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.IconCertStoreOpen.ico").ToBitmap();
            BITMAP_CERT = (Bitmap)APEnvironment.Engine.ResourceManager.GetIcon(prop.GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.IconCert.ico").ToBitmap();
            BITMAP_CERT_PRIVKEY = (Bitmap)APEnvironment.Engine.ResourceManager.GetIcon(prop.GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.IconCertPrivateKey.ico").ToBitmap();
            BITMAP_CERT_UNTRUSTED = (Bitmap)APEnvironment.Engine.ResourceManager.GetIcon(prop.GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.IconCertUntrusted.ico").ToBitmap();
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The components container owns the error provider and tooltip, so disposing it releases
        /// them with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the child controls from resources and wires every change handler
        /// the page depends on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EncryptionProperties));
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._grbEncryption = new System.Windows.Forms.GroupBox();
            this._tbDeprecated = new System.Windows.Forms.TextBox();
            this._textFirmCode = new System.Windows.Forms.TextBox();
            this._textProductCode = new System.Windows.Forms.TextBox();
            this._lbFirmCode = new System.Windows.Forms.Label();
            this._lbProductCode = new System.Windows.Forms.Label();
            this._dropSelection = new System.Windows.Forms.ComboBox();
            this._grpX509 = new System.Windows.Forms.GroupBox();
            this._btnCSAApplicationEncryptionWizard = new System.Windows.Forms.Button();
            this._panelTreeTable = new System.Windows.Forms.Panel();
            this._btnLoadX509 = new System.Windows.Forms.Button();
            this._cbxSignApplication = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this._tooltip = new System.Windows.Forms.ToolTip(this.components);
            this._grpBoxSigning = new System.Windows.Forms.GroupBox();
            this._lblSigning = new System.Windows.Forms.Label();
            this._lnkLblSecurityScreen = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._grbEncryption.SuspendLayout();
            this._grpX509.SuspendLayout();
            this._grpBoxSigning.SuspendLayout();
            this.SuspendLayout();
            //
            // _errorProvider
            //
            this._errorProvider.ContainerControl = this;
            //
            // _grbEncryption
            //
            resources.ApplyResources(this._grbEncryption, "_grbEncryption");
            this._grbEncryption.Controls.Add(this._tbDeprecated);
            this._grbEncryption.Controls.Add(this._textFirmCode);
            this._grbEncryption.Controls.Add(this._textProductCode);
            this._grbEncryption.Controls.Add(this._lbFirmCode);
            this._grbEncryption.Controls.Add(this._lbProductCode);
            this._grbEncryption.Name = "_grbEncryption";
            this._grbEncryption.TabStop = false;
            //
            // _tbDeprecated
            //
            this._tbDeprecated.BackColor = System.Drawing.SystemColors.Control;
            this._tbDeprecated.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._tbDeprecated, "_tbDeprecated");
            this._tbDeprecated.ForeColor = System.Drawing.Color.Red;
            this._tbDeprecated.Name = "_tbDeprecated";
            this._tbDeprecated.ReadOnly = true;
            //
            // _textFirmCode
            //
            resources.ApplyResources(this._textFirmCode, "_textFirmCode");
            this._textFirmCode.Name = "_textFirmCode";
            this._textFirmCode.TextChanged += new System.EventHandler(this._textFirmCode_TextChanged);
            //
            // _textProductCode
            //
            resources.ApplyResources(this._textProductCode, "_textProductCode");
            this._textProductCode.Name = "_textProductCode";
            this._textProductCode.TextChanged += new System.EventHandler(this._textProductCode_TextChanged);
            //
            // _lbFirmCode
            //
            resources.ApplyResources(this._lbFirmCode, "_lbFirmCode");
            this._lbFirmCode.Name = "_lbFirmCode";
            //
            // _lbProductCode
            //
            resources.ApplyResources(this._lbProductCode, "_lbProductCode");
            this._lbProductCode.Name = "_lbProductCode";
            //
            // _dropSelection
            //
            this._dropSelection.FormattingEnabled = true;
            resources.ApplyResources(this._dropSelection, "_dropSelection");
            this._dropSelection.Name = "_dropSelection";
            this._dropSelection.SelectedIndexChanged += new System.EventHandler(this._dropSelection_SelectedIndexChanged);
            //
            // _grpX509
            //
            resources.ApplyResources(this._grpX509, "_grpX509");
            this._grpX509.Controls.Add(this._btnCSAApplicationEncryptionWizard);
            this._grpX509.Controls.Add(this._panelTreeTable);
            this._grpX509.Controls.Add(this._btnLoadX509);
            this._grpX509.Name = "_grpX509";
            this._grpX509.TabStop = false;
            //
            // _btnCSAApplicationEncryptionWizard
            //
            resources.ApplyResources(this._btnCSAApplicationEncryptionWizard, "_btnCSAApplicationEncryptionWizard");
            this._btnCSAApplicationEncryptionWizard.Name = "_btnCSAApplicationEncryptionWizard";
            this._btnCSAApplicationEncryptionWizard.UseVisualStyleBackColor = true;
            this._btnCSAApplicationEncryptionWizard.Click += new System.EventHandler(this.OnBtnCSAApplicationEncryptionWizardClick);
            //
            // _panelTreeTable
            //
            resources.ApplyResources(this._panelTreeTable, "_panelTreeTable");
            this._panelTreeTable.Name = "_panelTreeTable";
            //
            // _btnLoadX509
            //
            resources.ApplyResources(this._btnLoadX509, "_btnLoadX509");
            this._btnLoadX509.Name = "_btnLoadX509";
            this._btnLoadX509.UseVisualStyleBackColor = true;
            this._btnLoadX509.Click += new System.EventHandler(this._btnLoadX509_Click);
            //
            // _cbxSignApplication
            //
            resources.ApplyResources(this._cbxSignApplication, "_cbxSignApplication");
            this._cbxSignApplication.Name = "_cbxSignApplication";
            this._cbxSignApplication.UseVisualStyleBackColor = true;
            this._cbxSignApplication.CheckedChanged += new System.EventHandler(this._cbxSignApplication_CheckedChanged);
            //
            // label1
            //
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            //
            // _grpBoxSigning
            //
            resources.ApplyResources(this._grpBoxSigning, "_grpBoxSigning");
            this._grpBoxSigning.Controls.Add(this._lblSigning);
            this._grpBoxSigning.Controls.Add(this._lnkLblSecurityScreen);
            this._grpBoxSigning.Controls.Add(this._cbxSignApplication);
            this._grpBoxSigning.Name = "_grpBoxSigning";
            this._grpBoxSigning.TabStop = false;
            //
            // _lblSigning
            //
            resources.ApplyResources(this._lblSigning, "_lblSigning");
            this._lblSigning.Name = "_lblSigning";
            //
            // _lnkLblSecurityScreen
            //
            resources.ApplyResources(this._lnkLblSecurityScreen, "_lnkLblSecurityScreen");
            this._lnkLblSecurityScreen.Name = "_lnkLblSecurityScreen";
            this._lnkLblSecurityScreen.TabStop = true;
            this._lnkLblSecurityScreen.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkLabelSecurityScreenClick);
            //
            // EncryptionProperties
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grpBoxSigning);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._grpX509);
            this.Controls.Add(this._grbEncryption);
            this.Controls.Add(this._dropSelection);
            this.Name = "EncryptionProperties";
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._grbEncryption.ResumeLayout(false);
            this._grbEncryption.PerformLayout();
            this._grpX509.ResumeLayout(false);
            this._grpBoxSigning.ResumeLayout(false);
            this._grpBoxSigning.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.GroupBox _grbEncryption;
        private System.Windows.Forms.Label _lbProductCode;
        private System.Windows.Forms.TextBox _textProductCode;
        private System.Windows.Forms.Label _lbFirmCode;
        private System.Windows.Forms.TextBox _textFirmCode;
        private System.Windows.Forms.ComboBox _dropSelection;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox _grpX509;
        private System.Windows.Forms.Button _btnLoadX509;
        private System.Windows.Forms.Panel _panelTreeTable;
        private System.Windows.Forms.CheckBox _cbxSignApplication;
        private System.Windows.Forms.ToolTip _tooltip;
        private System.Windows.Forms.Button _btnCSAApplicationEncryptionWizard;
        private System.Windows.Forms.GroupBox _grpBoxSigning;
        private System.Windows.Forms.Label _lblSigning;
        private System.Windows.Forms.LinkLabel _lnkLblSecurityScreen;
        private System.Windows.Forms.TextBox _tbDeprecated;
        /// <summary>
        /// Created when the field is initialised so the constructor body can configure it and add
        /// it to the panel.
        /// </summary>
        private TreeTableView _treeTableView = new TreeTableView();

        /// <summary>
        /// Holds the mode read by the last Reload; -1 until then, which disables the confirmation
        /// prompt in the selection handler.
        /// </summary>
        internal int _initiallySelectedIndex = -1;
        private IEditor _editor = null;
        /// <summary>
        /// True while the page fills controls from code; the change handlers check it so those
        /// updates are not written back as user edits.
        /// </summary>
        private bool _bReloadActive = false;

        /// <summary>
        /// Positions of the drop-down items; they must match the order in which the constructor
        /// adds the items.
        /// </summary>
        private int _INDEX_NO_ENC = 0;
        private int _INDEX_SIMPLE_ENC = 1;
        private int _INDEX_EXT_ENX = 2;
        private int _INDEX_X509_ENC = 3;
        private int _INDEX_X509_SIGN = 4;

        /// <summary>
        /// Set by Reload from target settings and provider support; false until then, which keeps
        /// the related groups disabled.
        /// </summary>
        private bool _bDongleEncryptionSupported = false;
        private bool _bX509EncryptionSupported = false;
        private bool _bX509SigningSupported = false;

        /// <summary>
        /// Identifies the command that the wizard button looks up, names and executes.
        /// </summary>
        private readonly Guid GUID_CSA_APPLICATIONENCRYPTIONWIZARD = new Guid("CFFF31B1-17DA-4BBC-8B48-490A41862347");

        /// Checkbox says you must configure the security settings! Hence the Link must open this window/Factory
        private readonly Guid SECURITY_SCREEN_FACTORY = new Guid("{EFAFC78B-53E0-4528-9B19-3838D7D427CC}");
        /// <summary>
        /// Standard command tried first by the security link before it falls back to the view
        /// factory.
        /// </summary>
        private readonly Guid SECURITY_SCREEN_CMD = new Guid("{F3812737-3D28-455F-81E0-F85FCD212ABA}");

        /// <summary>
        /// Backs the certificate table; its Sentinel children are the rows that thumbprints and
        /// details are read from.
        /// </summary>
        private CertSelectionModel _model = null;

        /// <summary>
        /// Placeholder entries stored instead of real thumbprints when none are taken from the
        /// table.
        /// </summary>
        internal const string DUMMY_THUMPPRINT_SIGNONLY = "SIGNONLY";
        internal const string DUMMY_THUMPPRINT = "0";

        /// <summary>
        /// Sub key and value name under the global option root where UpdateCertKeyLengthSelection
        /// stores the device's selectable key lengths.
        /// </summary>
        internal const string CERTIFICATE_OPTIONS_SUB_KEY = "{7C6058B9-091D-4C1C-A699-132D288AA777}";
        internal const string CERTIFICATE_OPTIONS_SELECTABLE_KEYLENGTH = "SelectableKeyLengthValues";
    }
}
