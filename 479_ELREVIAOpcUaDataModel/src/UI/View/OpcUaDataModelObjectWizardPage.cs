/*
 * Provides a wizard page that shows an object name in a read-only text box. Validate accepts every
 * input. The error provider belongs to the components container, which Dispose releases.
 */
using ELREVIA.OpcUaDataModel.UI.Presenter;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.UndoManager;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ELREVIA.OpcUaDataModel.UI.View
{
    public class OpcUaDataModelObjectWizardPage : UserControl, IValidateableControl
    {
        private Label label1;
        private TextBox _tbName;
        private IContainer components;
        private ErrorProvider _errorProvider;

        public OpcUaDataModelObjectWizardPage()
        {
            this.InitializeComponent();
        }

        public Control NameControl => this._tbName;

        /// <summary>
        /// Returns true without inspecting either argument, so this page never blocks the wizard.
        /// </summary>
        public bool Validate(ref String stMessage, ref Control failedControl)
        {
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OpcUaDataModelObjectWizardPage));
            this.label1 = new Label();
            this._tbName = new TextBox();
            this._errorProvider = new ErrorProvider(this.components);
            ((ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tbName
            // 
            resources.ApplyResources(this._tbName, "_tbName");
            this._errorProvider.SetIconPadding(this._tbName, ((int)(resources.GetObject("_tbName.IconPadding"))));
            this._tbName.Name = "_tbName";
            this._tbName.ReadOnly = true;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // OpcUaDataModelObjectWizardPage
            // 
            this.Controls.Add(this._tbName);
            this.Controls.Add(this.label1);
            resources.ApplyResources(this, "$this");
            this.Name = "OpcUaDataModelObjectWizardPage";
            ((ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
