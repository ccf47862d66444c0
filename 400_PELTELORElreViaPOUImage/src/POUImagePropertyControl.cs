/*
 * Provides the properties-editor page for choosing, removing and configuring an object's image.
 * Reload reads the image property from the editor's read object and shows either the 32×32 preview
 * with its transparency controls or a "none" label. The link, checkbox and color-button handlers
 * write to the object returned by GetObjectToModify, creating or removing the image property
 * there. After each change they refresh the preview from RenderedImage. Initialize must be called
 * with an editor before any other member is used, because every object access goes through it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.ActionObject;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.POUImage
{
    public class POUImagePropertyControl : System.Windows.Forms.UserControl, IPropertiesEditorView
    {
        private IEditor _editor;
        /// <summary>
        /// Set while Reload updates the controls, so that the checkbox's CheckedChanged handler
        /// does not write back values that were only just read.
        /// </summary>
        private bool _bDuringReload;
        private System.Windows.Forms.GroupBox _currentBitmapGroupBox;
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.Label _noneLabel;
        private System.Windows.Forms.LinkLabel _selectBitmapLinkLabel;
        private System.Windows.Forms.LinkLabel _unselectBitmapLinkLabel;
        private System.Windows.Forms.OpenFileDialog _openFileDialog;
        private System.Windows.Forms.CheckBox _makeTransparentCheckBox;
        private System.Windows.Forms.Button _transparentColorButton;
        private System.Windows.Forms.ColorDialog _colorDialog;
        private System.ComponentModel.Container components = null;


        public POUImagePropertyControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's component container is disposed here; child controls are
            // disposed by the base class.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

    #region Component Designer generated code
        private bool ThumbnailImageAbort()
        {
            return false;
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(POUImagePropertyControl));
            this._currentBitmapGroupBox = new System.Windows.Forms.GroupBox();
            this._transparentColorButton = new System.Windows.Forms.Button();
            this._makeTransparentCheckBox = new System.Windows.Forms.CheckBox();
            this._noneLabel = new System.Windows.Forms.Label();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._selectBitmapLinkLabel = new System.Windows.Forms.LinkLabel();
            this._unselectBitmapLinkLabel = new System.Windows.Forms.LinkLabel();
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._colorDialog = new System.Windows.Forms.ColorDialog();
            this._currentBitmapGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _currentBitmapGroupBox
            // 
            this._currentBitmapGroupBox.AccessibleDescription = null;
            this._currentBitmapGroupBox.AccessibleName = null;
            resources.ApplyResources(this._currentBitmapGroupBox, "_currentBitmapGroupBox");
            this._currentBitmapGroupBox.BackgroundImage = null;
            this._currentBitmapGroupBox.Controls.Add(this._transparentColorButton);
            this._currentBitmapGroupBox.Controls.Add(this._makeTransparentCheckBox);
            this._currentBitmapGroupBox.Controls.Add(this._noneLabel);
            this._currentBitmapGroupBox.Controls.Add(this._pictureBox);
            this._currentBitmapGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this._currentBitmapGroupBox.Font = null;
            this._currentBitmapGroupBox.Name = "_currentBitmapGroupBox";
            this._currentBitmapGroupBox.TabStop = false;
            // 
            // _transparentColorButton
            // 
            this._transparentColorButton.AccessibleDescription = null;
            this._transparentColorButton.AccessibleName = null;
            resources.ApplyResources(this._transparentColorButton, "_transparentColorButton");
            this._transparentColorButton.BackgroundImage = null;
            this._transparentColorButton.Font = null;
            this._transparentColorButton.Name = "_transparentColorButton";
            this._transparentColorButton.Click += new System.EventHandler(this.OnTransparentColorButtonClick);
            // 
            // _makeTransparentCheckBox
            // 
            this._makeTransparentCheckBox.AccessibleDescription = null;
            this._makeTransparentCheckBox.AccessibleName = null;
            resources.ApplyResources(this._makeTransparentCheckBox, "_makeTransparentCheckBox");
            this._makeTransparentCheckBox.BackgroundImage = null;
            this._makeTransparentCheckBox.Font = null;
            this._makeTransparentCheckBox.Name = "_makeTransparentCheckBox";
            this._makeTransparentCheckBox.CheckedChanged += new System.EventHandler(this.OnMakeTransparentCheckBoxCheckedChanged);
            // 
            // _noneLabel
            // 
            this._noneLabel.AccessibleDescription = null;
            this._noneLabel.AccessibleName = null;
            resources.ApplyResources(this._noneLabel, "_noneLabel");
            this._noneLabel.Font = null;
            this._noneLabel.Name = "_noneLabel";
            // 
            // _pictureBox
            // 
            this._pictureBox.AccessibleDescription = null;
            this._pictureBox.AccessibleName = null;
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.BackgroundImage = null;
            this._pictureBox.Font = null;
            this._pictureBox.ImageLocation = null;
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // _selectBitmapLinkLabel
            // 
            this._selectBitmapLinkLabel.AccessibleDescription = null;
            this._selectBitmapLinkLabel.AccessibleName = null;
            this._selectBitmapLinkLabel.ActiveLinkColor = System.Drawing.Color.Blue;
            resources.ApplyResources(this._selectBitmapLinkLabel, "_selectBitmapLinkLabel");
            this._selectBitmapLinkLabel.DisabledLinkColor = System.Drawing.Color.Blue;
            this._selectBitmapLinkLabel.Font = null;
            this._selectBitmapLinkLabel.Name = "_selectBitmapLinkLabel";
            this._selectBitmapLinkLabel.TabStop = true;
            this._selectBitmapLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this._selectBitmapLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnSelectBitmapLinkLabelLinkClicked);
            // 
            // _unselectBitmapLinkLabel
            // 
            this._unselectBitmapLinkLabel.AccessibleDescription = null;
            this._unselectBitmapLinkLabel.AccessibleName = null;
            this._unselectBitmapLinkLabel.ActiveLinkColor = System.Drawing.Color.Blue;
            resources.ApplyResources(this._unselectBitmapLinkLabel, "_unselectBitmapLinkLabel");
            this._unselectBitmapLinkLabel.DisabledLinkColor = System.Drawing.Color.Blue;
            this._unselectBitmapLinkLabel.Font = null;
            this._unselectBitmapLinkLabel.Name = "_unselectBitmapLinkLabel";
            this._unselectBitmapLinkLabel.TabStop = true;
            this._unselectBitmapLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this._unselectBitmapLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnUnselectBitmapLinkLabelLinkClicked);
            // 
            // _openFileDialog
            // 
            resources.ApplyResources(this._openFileDialog, "_openFileDialog");
            // 
            // _colorDialog
            // 
            this._colorDialog.AnyColor = true;
            this._colorDialog.FullOpen = true;
            // 
            // POUImagePropertyControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this._unselectBitmapLinkLabel);
            this.Controls.Add(this._currentBitmapGroupBox);
            this.Controls.Add(this._selectBitmapLinkLabel);
            this.Name = "POUImagePropertyControl";
            this._currentBitmapGroupBox.ResumeLayout(false);
            this._currentBitmapGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    #endregion
        #region IPropertiesEditorView implementation
        /// <summary>
        /// Stores the editor that supplies the read and modify objects and the project handle; it
        /// rejects null because those members would otherwise fail later.
        /// </summary>
        public void Initialize(IEditor editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");
            _editor = editor;
        }

        public Control Control { get => this; }

        public IMetaObject GetObjectToRead()
        {
            return _editor.GetObjectToRead();
        }

        public Guid ObjectGuid { get => _editor.ObjectGuid; }

        /// <summary>
        /// Updates the visible state to match the stored property. The flag is reset in finally, so
        /// an exception during the update cannot leave checkbox changes ignored permanently.
        /// </summary>
        public void Reload()
        {
            try
            {
                _bDuringReload = true;

                IMetaObject obj = GetObjectToRead();
                Debug.Assert(obj != null);
                POUImageProperty imageProperty = obj.GetProperty(POUImageProperty.Guid) as POUImageProperty;
                // RenderedImage is null when the property has no original image, so a property
                // without an image is shown the same way as a missing property.
                if (imageProperty != null && imageProperty.RenderedImage != null)
                {
                    _noneLabel.Visible = false;
                    _pictureBox.Image = imageProperty.RenderedImage;
                    _pictureBox.Visible = true;
                    _unselectBitmapLinkLabel.Visible = true;
                    _makeTransparentCheckBox.Visible = true;
                    // Assigning Checked can raise CheckedChanged; the _bDuringReload flag makes
                    // that handler return without touching the object.
                    _makeTransparentCheckBox.Checked = imageProperty.MakeTransparent;
                    _transparentColorButton.Visible = true;
                    _transparentColorButton.Enabled = imageProperty.MakeTransparent;
                    _transparentColorButton.BackColor = imageProperty.TransparencyColor;
                }
                else
                {
                    _noneLabel.Visible = true;
                    _pictureBox.Visible = false;
                    _unselectBitmapLinkLabel.Visible = false;
                    _makeTransparentCheckBox.Visible = false;
                    // Clearing the checkbox also keeps the color button disabled if an image is
                    // added later.
                    _makeTransparentCheckBox.Checked = false;
                    _transparentColorButton.Visible = false;
                    _transparentColorButton.Enabled = false;
                }
            }
            finally
            {
                _bDuringReload = false;
            }
        }

        /// <summary>
        /// Does nothing; the object is always obtained through the editor passed to Initialize.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            //NONE
        }

        public int ProjectHandle { get => _editor.ProjectHandle; }

        /// <summary>
        /// Does nothing, because the handlers write their changes directly to the modifiable object
        /// as they happen.
        /// </summary>
        public void Save(bool bCommit)
        {
            // Nothing to do!
        }

        public IMetaObject GetObjectToModify()
        {
            return _editor.GetObjectToModify();
        }
        #endregion

        /// <summary>
        /// Asks for a file, loads it as an image, and stores it on the modifiable object. Load
        /// errors show a localized "invalid format" message, while other failures show the
        /// exception text.
        /// </summary>
        private void OnSelectBitmapLinkLabelLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            IMetaObject obj = GetObjectToModify();
            // A null modify object means the object cannot be changed now, so the dialog is never
            // shown.
            if (obj == null)
                return;

            // Fixed key under which FileDialogHelper saves and restores this dialog's state; it is
            // saved only after a confirmed choice.
            Guid helpID = new Guid("{24FFC220-000F-4698-8206-A0D69CC41BC1}");
                // GUID for storing open file dialog box restore state
            FileDialogHelper.RestoreState(_openFileDialog, helpID);

            if (_openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                FileDialogHelper.StoreState(_openFileDialog, helpID);
                Image image = null;
                try
                {
                    Image imageTemp = Image.FromFile(_openFileDialog.FileName);
                    Debug.Assert(imageTemp != null);
                    image = imageTemp;
                }
                catch
                {
                    string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidImageFormat");
                    APEnvironment.Engine.MessageService.Error(message);
                    return;
                }

                try
                {
                    Debug.Assert(image != null);

                    // Adds the image property on the first selection and reuses it afterwards; the
                    // OriginalImage setter then clears the old cached renderings.
                    POUImageProperty imageProperty = obj.GetProperty(POUImageProperty.Guid) as POUImageProperty;
                    if (imageProperty == null)
                    {
                        imageProperty = new POUImageProperty();
                        obj.AddProperty(imageProperty);
                    }
                    imageProperty.OriginalImage = image;
                    _unselectBitmapLinkLabel.Visible = true;
                    _noneLabel.Visible = false;
                    _pictureBox.Visible = true;
                    _pictureBox.Image = imageProperty.RenderedImage;
                    _makeTransparentCheckBox.Visible = true;
                    _transparentColorButton.Visible = true;
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Removes the whole image property, including its transparency settings, and then switches
        /// the view to the "none" state.
        /// </summary>
        private void OnUnselectBitmapLinkLabelLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            IMetaObject obj = GetObjectToModify();
            if (obj == null)
                return;
            
            try
            {
                obj.RemoveProperty(POUImageProperty.Guid);
                _unselectBitmapLinkLabel.Visible = false;
                _noneLabel.Visible = true;
                _pictureBox.Visible = false;
                _makeTransparentCheckBox.Visible = false;
                _transparentColorButton.Visible = false;
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Writes the checkbox state to the property and re-renders the preview so that the change
        /// in transparency shows at once.
        /// </summary>
        private void OnMakeTransparentCheckBoxCheckedChanged(object sender, System.EventArgs e)
        {
            if (_bDuringReload)
                // We are currently reloading *this
                return;

            IMetaObject obj = GetObjectToModify();
            if (obj == null)
                return;

            try
            {
                POUImageProperty imageProperty = obj.GetProperty(POUImageProperty.Guid) as POUImageProperty;
                // Assumes the property exists, because the checkbox is visible only when an image
                // is present.
                Debug.Assert(imageProperty != null);
                imageProperty.MakeTransparent = _makeTransparentCheckBox.Checked;
                // Requiring Visible keeps the color button disabled while the checkbox is hidden.
                _transparentColorButton.Enabled = _makeTransparentCheckBox.Checked && _makeTransparentCheckBox.Visible;
                _pictureBox.Image = imageProperty.RenderedImage;
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Seeds the color dialog from the read object, then looks the property up again on the
        /// modify object before storing the chosen color. Canceling the dialog changes nothing.
        /// </summary>
        private void OnTransparentColorButtonClick(object sender, System.EventArgs e)
        {
            try
            {
                IMetaObject obj = GetObjectToRead();
                Debug.Assert(obj != null);
                POUImageProperty imageProperty = obj.GetProperty(POUImageProperty.Guid) as POUImageProperty;
                Debug.Assert(imageProperty != null);
                _colorDialog.Color = imageProperty.TransparencyColor;
                if (_colorDialog.ShowDialog(this) == DialogResult.OK)
                {
                    obj = GetObjectToModify();
                    // Returns silently when the object cannot be modified, leaving the button
                    // color and preview unchanged.
                    if (obj == null)
                        return;
                    imageProperty = obj.GetProperty(POUImageProperty.Guid) as POUImageProperty;
                    Debug.Assert(imageProperty != null);
                    imageProperty.TransparencyColor = _colorDialog.Color;
                    // The button background shows the current transparency color, read back from
                    // the property after it is stored.
                    _transparentColorButton.BackColor = imageProperty.TransparencyColor;
                    _pictureBox.Image = imageProperty.RenderedImage;
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }
    }
}
