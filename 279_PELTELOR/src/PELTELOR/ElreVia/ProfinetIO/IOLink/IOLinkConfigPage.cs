/*
 * Editor page that shows an IOLinkConfigModel's two flags as check boxes for a PROFINET submodule
 * connector editor. register has to run before Reload, Save or any check-box change, because it
 * creates the model and the UpdateHandler they use; unregister disposes that handler. Values flow
 * both ways: model PropertyChanged redraws the boxes and revalidates, and a user's click writes
 * back into the model. The updateGui flag stops that loop by making the CheckedChanged handlers
 * ignore changes made while model values are copied into the boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Tasks;

namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    public partial class IOLinkConfigPage : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
    {
        bool _IsOnline = false;
        bool _IsHidden = false;
               
        private PNIOSubmoduleConnectorEditor _editor;

        private DeviceEditor.Util.UpdateHandler updateHandler;
        private IOLinkConfigModel configModel;

        internal string visibleStationName = string.Empty;

        public IOLinkConfigPage()
        {
            InitializeComponent();
        }

        #region IEditorPage Members
        public Control Control
        {
            get { return this; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.IoLinkPageName; }
        }

        public string PageIdentifier
        {
            get { return "ProfinetIOLinkPage"; }
        }
        #endregion

        #region IEditorPageAppearance3 Members
        public bool HasOnlineMode
        {
            get { return false; }
        }

        public IList<Control> OnlineModeExcludeList
        {
            // Builds a new empty list on every get, so a caller that adds to it does not affect
            // the page.
            get { Control[] controls = new Control[0]; return new List<Control>(controls); }
        }
        #endregion

        public bool IsOnline
        {
            get { return _IsOnline; }
            set { this._IsOnline = value; }
        }
        public bool IsHidden
        {
            get { return _IsHidden; }
            // Showing the page revalidates it so error marks are current; hiding it runs nothing.
            set { _IsHidden = value; if (!value) ValidateInput(); }
        }

        internal void register(PNIOSubmoduleConnectorEditor editor)
        {
            _editor = editor;
            // The model and handler are created here, and Reload runs before the PropertyChanged
            // subscription. Property changes raised by that first load therefore do not reach the
            // lambda. The lambda ignores which property changed and refreshes both boxes on every
            // notification.
            configModel = new IOLinkConfigModel();

            updateHandler = new DeviceEditor.Util.UpdateHandler(editor, configModel);
            updateHandler.Reload();

            configModel.PropertyChanged += (a, b) => { this.DisplayModelValues(); this.ValidateInput(); };
         
            this.InitEvents();
        }

        private bool updateGui = false;
        private void DisplayModelValues()
        {            
            // Setting Checked raises CheckedChanged when the value actually changes; with
            // updateGui true both handlers skip the write-back, so redrawing does not assign the
            // same values to the model again.
            updateGui = true;

            // update checkboxes
            this.ioDownloadCheckBox.Checked = this.configModel.DownloadIO;
            this.adjustIDCheckBox.Checked = this.configModel.AdjustID;

            this.updateGui = false;
        }

        #region Validate
        private void ValidateInput()
        {
            List<ValidationResult> validationResults = new List<ValidationResult>();

            // Apply all validation messages
            ApplyValidation(validationResults);
        }

        /// <summary>
        /// For each result, the position is mapped to a control and results without a control are
        /// skipped. SetError is called only when the message differs from the one already shown, so
        /// unchanged results leave the ErrorProvider untouched.
        /// </summary>
        internal void ApplyValidation(List<ValidationResult> results)
        {
            List<Control> foundControls = new List<Control>();
            foreach (ValidationResult result in results)
            {
                Control control = GetControl(result.position);
                if (control != null)
                {
                    foundControls.Add(control);

                    if (this.errorProvider.GetError(control) != result.message)
                    {
                        this.errorProvider.SetError(control, result.message);
                    }
                }
            }
        }

        /// <summary>
        /// The long position is cast to ValidationPos. The method focuses the matching control and
        /// reports whether one was found.
        /// </summary>
        internal bool TrySelect(long lPosition, int nLength)
        {
            ValidationPos enPosition = (ValidationPos)lPosition;
            Control foundControl = GetControl(enPosition);
            if (foundControl != null)
            {
                foundControl.Focus();
                return true;
            }
            return false;
        }

        internal Control GetControl(ValidationPos position)
        {
            return null;
        }
        #endregion

        #region Eval Changed EventHandlers
        private void InitEvents()
        {
        }
        #endregion

        internal void unregister(PNIOSubmoduleConnectorEditor editor)
        {
            this.updateHandler.Dispose();
        }

        public void Reload()
        {
            // Events are switched off around the handler reload and back on afterwards. The boxes
            // are then refreshed and validated explicitly instead of relying on notifications from
            // the load.
            configModel.EnableEvents = false;       // disable dirtyflag

            IDeviceObject selectedConnector;
            selectedConnector = this._editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);

            updateHandler.Reload();

            configModel.EnableEvents = true;

            DisplayModelValues();

            ValidateInput();
        }

        public void Save(bool bCommit)
        {
            updateHandler.Save(bCommit);
        }

        #region EventHandlers

        private void ioDownloadCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only on this box's own event and only outside DisplayModelValues, so only user
            // clicks reach the model.
            if (!updateGui && object.ReferenceEquals(sender, ioDownloadCheckBox))
            {
                // update model
                configModel.DownloadIO = ioDownloadCheckBox.Checked;            
            }
        }

        private void adjustIDCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!updateGui && object.ReferenceEquals(sender, adjustIDCheckBox))
            {
                // update model
                configModel.AdjustID = adjustIDCheckBox.Checked;                
            }
        }
        #endregion
    }  
}
