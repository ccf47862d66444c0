using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualToolsUtilities.Properties;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    /// <summary>
    /// Shows a modal prompt for a new language name. OK is enabled only while the text is
    /// non-empty, not an existing language and not the current name. The buttons' DialogResult
    /// values close the form, and the caller reads NewName after OK.
    /// </summary>
    public class RenameLanguageDlg : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        private HashSet<string> _existingLanguages;
        private string _previousName;

        private System.Windows.Forms.Button _cancel;
        private System.Windows.Forms.Button _ok;
        private System.Windows.Forms.Label _lbl;
        private System.Windows.Forms.TextBox _language;

        public RenameLanguageDlg(string currentName, IEnumerable<string> existingLanguages)
        {
            Debug.Assert(currentName != null, "currentName != null");
            Debug.Assert(existingLanguages != null, "existingLanguages != null");

            InitializeComponent();
            // Copied into a HashSet for lookups. The default comparer is case-sensitive, so "de"
            // and "DE" count as different names.
            _existingLanguages = new HashSet<string> (existingLanguages);
            _previousName = currentName;

            UtilitiesIntern.AddCulturesToAutoCompletion(_language);

            _lbl.Text = String.Format(Resources.RenameLanguagePattern, currentName);

            // Sets the initial button state, since TextChanged only updates it after an edit.
            UpdateControlStates();
        }

        /// <summary>
        /// For existing {"de","fr"} and previous name "en", typing "fr" disables OK and typing "es"
        /// enables it.
        /// </summary>
        private void UpdateControlStates()
        {
            _ok.Enabled = 
                _language.Text != String.Empty 
                && !_existingLanguages.Contains(_language.Text)
                && _language.Text != _previousName;
        }

        public string NewName
        {
            get 
            {
                return _language.Text;
            }
        }

        private void _language_TextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Disposes the designer component container along with the form.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenameLanguageDlg));
            this._cancel = new System.Windows.Forms.Button();
            this._ok = new System.Windows.Forms.Button();
            this._lbl = new System.Windows.Forms.Label();
            this._language = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _cancel
            // 
            resources.ApplyResources(this._cancel, "_cancel");
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.Name = "_cancel";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // _ok
            // 
            resources.ApplyResources(this._ok, "_ok");
            this._ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._ok.Name = "_ok";
            this._ok.UseVisualStyleBackColor = true;
            // 
            // _lbl
            // 
            resources.ApplyResources(this._lbl, "_lbl");
            this._lbl.Name = "_lbl";
            // 
            // _language
            // 
            resources.ApplyResources(this._language, "_language");
            this._language.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._language.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this._language.Name = "_language";
            this._language.TextChanged += new System.EventHandler(this._language_TextChanged);
            // 
            // RenameLanguageDlg
            // 
            this.AcceptButton = this._ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancel;
            this.Controls.Add(this._language);
            this.Controls.Add(this._lbl);
            this.Controls.Add(this._cancel);
            this.Controls.Add(this._ok);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenameLanguageDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
