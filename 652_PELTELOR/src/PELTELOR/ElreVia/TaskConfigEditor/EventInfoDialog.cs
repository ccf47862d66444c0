/*
 * Shows the details of one system event in a fixed-size modal dialog. The constructor builds the
 * controls, then copies the event's name, component, event and parameter identifiers, version and
 * structure into value labels. The library row appears only when the event names a library.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
    public class EventInfoDialog : Form
    {
        private IContainer components;
        private Button _buttonClose;
        private Label _lbEventNameText;
        private Label _lbComponentIdText;
        private Label _lbParameterIdText;
        private Label _lbEventIdText;
        private Label _lbParameterVersionText;
        private Label _lbParameterStructureText;
        private Label _lbLibraryText;
        private Label _lbLibrary;
        private Label _lbParameterStructure;
        private Label _lbParameterVersion;
        private Label _lbEventId;
        private Label _lbParameterId;
        private Label _lbComponentId;
        private Label _lbEventName;

        /// <summary>
        /// The labels are created in InitializeComponent, so that call must come before any text is
        /// assigned.
        /// </summary>
        public EventInfoDialog(ISysEvent sysevent)
        {
            InitializeComponent();

            _lbEventName.Text = sysevent.Eventname;
            _lbComponentId.Text = sysevent.ComponentId;
            _lbEventId.Text = sysevent.EventId;
            _lbParameterId.Text = sysevent.ParameterId;
            _lbParameterVersion.Text = sysevent.ParameterVersion;
            _lbParameterStructure.Text = sysevent.ParameterStruct;

            // For a null or empty library, both the caption and the value label are hidden and the
            // value is cleared.
            if (!string.IsNullOrEmpty(sysevent.Library))
            {
                _lbLibraryText.Visible = true; _lbLibrary.Visible = true;
                _lbLibrary.Text = sysevent.Library;
            } 
            else
            {
                _lbLibraryText.Visible = false; _lbLibrary.Visible = false;
                _lbLibrary.Text = string.Empty;
            }
        }

        #region Vom Designer erstellter Code

        /// <summary>
        /// Alle verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose, not when called from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts and positions come from the form's resources; the close button returns
        /// DialogResult.OK and is the AcceptButton, so Enter closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(EventInfoDialog));

            this._buttonClose = new System.Windows.Forms.Button();
            this._lbEventNameText = new System.Windows.Forms.Label();
            this._lbComponentIdText = new System.Windows.Forms.Label();
            this._lbParameterIdText = new System.Windows.Forms.Label();
            this._lbEventIdText = new System.Windows.Forms.Label();
            this._lbParameterVersionText = new System.Windows.Forms.Label();
            this._lbParameterStructureText = new System.Windows.Forms.Label();
            this._lbLibraryText = new System.Windows.Forms.Label();
            this._lbLibrary = new System.Windows.Forms.Label();
            this._lbParameterStructure = new System.Windows.Forms.Label();
            this._lbParameterVersion = new System.Windows.Forms.Label();
            this._lbEventId = new System.Windows.Forms.Label();
            this._lbParameterId = new System.Windows.Forms.Label();
            this._lbComponentId = new System.Windows.Forms.Label();
            this._lbEventName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _buttonClose
            // 
            this._buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._buttonClose, "_buttonClose");
            this._buttonClose.Name = "_buttonClose";
            // 
            // _lbEventNameText
            // 
            resources.ApplyResources(this._lbEventNameText, "_lbEventNameText");
            this._lbEventNameText.Name = "_lbEventNameText";
            // 
            // _lbComponentIdText
            // 
            resources.ApplyResources(this._lbComponentIdText, "_lbComponentIdText");
            this._lbComponentIdText.Name = "_lbComponentIdText";
            // 
            // _lbParameterIdText
            // 
            resources.ApplyResources(this._lbParameterIdText, "_lbParameterIdText");
            this._lbParameterIdText.Name = "_lbParameterIdText";
            // 
            // _lbEventIdText
            // 
            resources.ApplyResources(this._lbEventIdText, "_lbEventIdText");
            this._lbEventIdText.Name = "_lbEventIdText";
            // 
            // _lbParameterVersionText
            // 
            resources.ApplyResources(this._lbParameterVersionText, "_lbParameterVersionText");
            this._lbParameterVersionText.Name = "_lbParameterVersionText";
            // 
            // _lbParameterStructureText
            // 
            resources.ApplyResources(this._lbParameterStructureText, "_lbParameterStructureText");
            this._lbParameterStructureText.Name = "_lbParameterStructureText";
            // 
            // _lbLibraryText
            // 
            resources.ApplyResources(this._lbLibraryText, "_lbLibraryText");
            this._lbLibraryText.Name = "_lbLibraryText";
            // 
            // _lbLibrary
            // 
            resources.ApplyResources(this._lbLibrary, "_lbLibrary");
            this._lbLibrary.Name = "_lbLibrary";
            // 
            // _lbParameterStructure
            // 
            resources.ApplyResources(this._lbParameterStructure, "_lbParameterStructure");
            this._lbParameterStructure.Name = "_lbParameterStructure";
            // 
            // _lbParameterVersion
            // 
            resources.ApplyResources(this._lbParameterVersion, "_lbParameterVersion");
            this._lbParameterVersion.Name = "_lbParameterVersion";
            // 
            // _lbEventId
            // 
            resources.ApplyResources(this._lbEventId, "_lbEventId");
            this._lbEventId.Name = "_lbEventId";
            // 
            // _lbParameterId
            // 
            resources.ApplyResources(this._lbParameterId, "_lbParameterId");
            this._lbParameterId.Name = "_lbParameterId";
            // 
            // _lbComponentId
            // 
            resources.ApplyResources(this._lbComponentId, "_lbComponentId");
            this._lbComponentId.Name = "_lbComponentId";
            // 
            // _lbEventName
            // 
            resources.ApplyResources(this._lbEventName, "_lbEventName");
            this._lbEventName.Name = "_lbEventName";
            // 
            // EventInfoDialog
            // 
            this.AcceptButton = this._buttonClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._lbLibrary);
            this.Controls.Add(this._lbParameterStructure);
            this.Controls.Add(this._lbParameterVersion);
            this.Controls.Add(this._lbEventId);
            this.Controls.Add(this._lbParameterId);
            this.Controls.Add(this._lbComponentId);
            this.Controls.Add(this._lbEventName);
            this.Controls.Add(this._lbLibraryText);
            this.Controls.Add(this._lbParameterStructureText);
            this.Controls.Add(this._lbParameterVersionText);
            this.Controls.Add(this._lbEventIdText);
            this.Controls.Add(this._lbParameterIdText);
            this.Controls.Add(this._lbComponentIdText);
            this.Controls.Add(this._lbEventNameText);
            this.Controls.Add(this._buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EventInfoDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
