/*
 * Lets the user choose a text list for an enum from a name-to-stub dictionary supplied by the
 * caller. The constructor fills a combo box with an empty first entry followed by one icon item
 * per dictionary entry, then fixes the form's size limits from the measured controls. On OK, the
 * selected item's text is looked up in the same dictionary, and a match is published through
 * SelectedTextList for the caller to read after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.TextList
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_add_textlist_support.htm")]
	public class AddTextListToEnumDialog : Form
	{
		#region Fields

	    private Dictionary<string, IMetaObjectStub> _dictMosTextLists;

        private const int MAXIMUM_WIDTH = 2000;

        private System.Windows.Forms.Label _lbImportTranslations;
        private System.Windows.Forms.Button _cancelButton;

		private IContainer components;
        private IconComboBox _textListComboBox;
        private Panel _mainPanel;
        private Button _okButton;
        #endregion

        #region ctor & init

        public AddTextListToEnumDialog(string enumName, Dictionary<string, IMetaObjectStub> dictMosTextLists)
        {
            InitializeComponent();
            _dictMosTextLists = dictMosTextLists;

            this.Text = string.Format(Strings.AddTextListToEnumDialogTitle_Text, enumName);
            _lbImportTranslations.Text = Strings.ImportTranslationsFrom_Text;

            System.Drawing.Icon fileIcon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.TextListSmall.ico");
            // The empty first entry lets the user choose no text list; its text is empty, so the
            // OK lookup finds nothing unless the dictionary has an empty key.
            _textListComboBox.Items.Add("");

            foreach (string key in dictMosTextLists.Keys)
            {
                _textListComboBox.Items.Add(new IconComboBoxItem(dictMosTextLists[key].Name, fileIcon, dictMosTextLists[key]));
            }

            // Must run after InitializeComponent, since it measures the control sizes that
            // InitializeComponent sets.
            SetSizeLimits();
        }

        /// <summary>
        /// Sets the maximum and minimum size of this form.
        /// </summary>
        private void SetSizeLimits()
        {
            int minWidthButtons = _okButton.Width + _okButton.Margin.Left + _okButton.Margin.Right +
                                     _cancelButton.Width + _cancelButton.Margin.Left + _cancelButton.Margin.Right;
            int minWidthLabel = _lbImportTranslations.Width + _lbImportTranslations.Margin.Left + _lbImportTranslations.Margin.Right;

            int fromContentMinWidth = Math.Max(minWidthButtons, minWidthLabel);

            // Width minus ClientRectangle.Width is the border and caption allowance. For example,
            // buttons of 75+3+3 each give 162, and a label of 200+3+3 gives 206, so the content
            // needs 206; with a 16-pixel frame the minimum width is 222.
            int minWidth = fromContentMinWidth + Width - ClientRectangle.Width;

            int fromContentMinHeight = _okButton.Height + _okButton.Margin.Top + _okButton.Margin.Bottom +
                                            _lbImportTranslations.Height + _lbImportTranslations.Margin.Top + _lbImportTranslations.Margin.Bottom +
                                            _textListComboBox.Height + _textListComboBox.Margin.Top + _textListComboBox.Margin.Bottom;
            int minHeight = fromContentMinHeight + Height - ClientRectangle.Height;

            MinimumSize = new Size(minWidth, minHeight);
            // Maximum height equals minimum height, so the form can only be resized horizontally,
            // up to MAXIMUM_WIDTH.
            MaximumSize = new Size(MAXIMUM_WIDTH, minHeight);
        }

        #endregion

        #region Properties

        public IMetaObjectStub SelectedTextList { get; set; }

        #endregion

        #region EventHandling

		private void _okButton_Click(object sender, EventArgs e)
		{
		    IMetaObjectStub selectedTextList;
		    // The selected item's ToString() is used as the key, so a match needs that text to
		    // equal a dictionary key. With no match, SelectedTextList keeps its earlier value
		    // while the dialog still closes with OK.
		    if (this._textListComboBox.SelectedItem != null
		        && this._dictMosTextLists != null
		        && this._dictMosTextLists.TryGetValue(this._textListComboBox.SelectedItem.ToString(), out selectedTextList))
		    {
		        this.SelectedTextList = selectedTextList;
		    }
		}

		#endregion

		#region Window Controls Generates

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support ? do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddTextListToEnumDialog));
            this._textListComboBox = new IconComboBox();
            this._lbImportTranslations = new System.Windows.Forms.Label();
            this._cancelButton = new System.Windows.Forms.Button();
            this._mainPanel = new System.Windows.Forms.Panel();
            this._okButton = new System.Windows.Forms.Button();
            this._mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _textListComboBox
            // 
            resources.ApplyResources(this._textListComboBox, "_textListComboBox");
            ((System.Windows.Forms.ComboBox)(this._textListComboBox)).DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._textListComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._textListComboBox.FormattingEnabled = true;
            this._textListComboBox.Name = "_textListComboBox";
            // 
            // _lbImportTranslations
            // 
            resources.ApplyResources(this._lbImportTranslations, "_lbImportTranslations");
            this._lbImportTranslations.Name = "_lbImportTranslations";
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            // 
            // _mainPanel
            // 
            resources.ApplyResources(this._mainPanel, "_mainPanel");
            this._mainPanel.Controls.Add(this._cancelButton);
            this._mainPanel.Controls.Add(this._lbImportTranslations);
            this._mainPanel.Controls.Add(this._okButton);
            this._mainPanel.Controls.Add(this._textListComboBox);
            this._mainPanel.Name = "_mainPanel";
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // AddTextListToEnumDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._mainPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddTextListToEnumDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._mainPanel.ResumeLayout(false);
            this._mainPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		#endregion


    }
}
