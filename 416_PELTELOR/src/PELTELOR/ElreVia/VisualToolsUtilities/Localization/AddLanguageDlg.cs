/*
 * Modal dialog that asks for the name of a new language and, optionally, an existing language
 * whose texts should be copied. The constructor fills the copy-from list with a placeholder entry
 * followed by the given languages, and it also stores those languages in a set. Every edit of the
 * name box re-runs the button check, so OK is enabled only for a non-empty name that is not
 * already in that set. After the dialog closes with OK, the caller reads NewLanguageName and
 * OptionalCopyFromExisting.
 */
using System;
using System.Windows.Forms;

using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    public class AddLanguageDlg : Form
    {
        //---- public -----------------------------------------------------------
        #region public

        public AddLanguageDlg(IEnumerable<string> existingLanguages)
        {
            System.Diagnostics.Debug.Assert(existingLanguages != null, "existingLanguages != null");
            InitializeComponent();
            // The placeholder goes in first, so index 0 (selected below) means no copy.
            // OptionalCopyFromExisting yields null for it because it is not a string.
            _copyFrom.Items.Add(new NoCopyFromItem());
            foreach (string lang in existingLanguages)
            {
                _copyFrom.Items.Add(lang);
                _existingLanguages.Add(lang);
            }
            
            _copyFrom.SelectedIndex = 0;

            // Feeds the name box's custom auto-complete source, which the designer code selects
            // through AutoCompleteSource.CustomSource.
            UtilitiesIntern.AddCulturesToAutoCompletion(_language);

            // Sets the initial OK state, so the empty name box starts with OK disabled.
            UpdateButtonStates();
        }

        public string NewLanguageName
        {
            get
            {
                return _language.Text;
            }
        }

        public string OptionalCopyFromExisting
        {
            get
            {
                return _copyFrom.SelectedItem as string;
            }
        }
        #endregion
        

        //---- private methods --------------------------------------------------
        #region private methods

        private void _language_TextChanged(object sender, EventArgs e)
        {
            UpdateButtonStates();
        }

        private void UpdateButtonStates()
        {
            // The set uses the default case-sensitive comparison, so "de" is rejected when "de"
            // exists but "DE" is accepted.
            _ok.Enabled = _language.Text != string.Empty && !_existingLanguages.Contains(_language.Text);
        }
        #endregion


        //---- Component Designer generated code --------------------------------
        #region Component Designer generated code

        //---- dispose ----------------------------------------------------------
        #region dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion


        #region Windows Form Designer generated code
        //---- InitializeComponent ----------------------------------------------
        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddLanguageDlg));
            this._ok = new System.Windows.Forms.Button();
            this._cancel = new System.Windows.Forms.Button();
            this._language = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._copyFrom = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _ok
            // 
            resources.ApplyResources(this._ok, "_ok");
            this._ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._ok.Name = "_ok";
            this._ok.UseVisualStyleBackColor = true;
            // 
            // _cancel
            // 
            resources.ApplyResources(this._cancel, "_cancel");
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.Name = "_cancel";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // _language
            // 
            resources.ApplyResources(this._language, "_language");
            this._language.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._language.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this._language.Name = "_language";
            this._language.TextChanged += new System.EventHandler(this._language_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _copyFrom
            // 
            resources.ApplyResources(this._copyFrom, "_copyFrom");
            this._copyFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._copyFrom.FormattingEnabled = true;
            this._copyFrom.Name = "_copyFrom";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // AddLanguageDlg
            // 
            this.AcceptButton = this._ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancel;
            this.Controls.Add(this.label2);
            this.Controls.Add(this._copyFrom);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._language);
            this.Controls.Add(this._cancel);
            this.Controls.Add(this._ok);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddLanguageDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _ok;
        private System.Windows.Forms.Button _cancel;
        private System.Windows.Forms.TextBox _language;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox _copyFrom;
        private System.Windows.Forms.Label label2;
        #endregion
        

        #region NoCopyFromItem

        private class NoCopyFromItem
        {
            public override string ToString()
            {
                return Properties.Resources.NoTextsCopy;
            }
        }

        #endregion


        #region private fields
        
        /// <summary>
        /// Filled once in the constructor and consulted by UpdateButtonStates to reject duplicate
        /// names.
        /// </summary>
        private HashSet<string> _existingLanguages = new HashSet<string>();

        #endregion
    }
}
