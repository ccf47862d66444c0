/*
 * Shows a safety device's identity (device object name, PLC ident, current node name) and lets the
 * user enter a new node name and an instance id. Initialize must be called after construction and
 * before showing the form. It fills the texts, shortens long values, seeds the new name with the
 * current one and resizes the form for the connection type, removing the instance-id row for
 * CONFIRM_BY_ACTION. Text-change handlers enable OK only while both inputs pass validation. On OK,
 * both values are copied into fields that NewNodeName and InstanceID return after the dialog
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObjectAppObj;
using PELTELOR.ElreVia.Dialogs;
using PELTELOR.ElreVia.LowLevelModElProg;
using PELTELOR.ElreVia.OnlineHelp;
using PELTELOR.ElreVia.SafetyUtilities;
using APCore = PELTELOR.ElreVia.Core.Application;

using APEnvironment = PELTELOR.ElreVia.SafetyUtilities.Environment;
using Sm = PELTELOR.ElreVia.Core.LanguageModel;
using Sm3 = PELTELOR.ElreVia.Core.LanguageModel3;
using Svc = PELTELOR.ElreVia.Core.ServiceManager;

namespace PELTELOR.ElreVia.SafetyOnline.SK1.Internal
{
	#region Class DialogSafetyRenameDevice

	/// <summary>
	/// Dialog for user input - for rename and enable the node name downlaod
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	public class DialogSafetyRenameDevice : Form, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
	{
		#region Public Initialization

		/// <summary>
		/// Constructor
		/// </summary>
		public DialogSafetyRenameDevice ()
		{
			// Only builds the controls; all texts, colors and sizes are set later in Initialize.
			InitializeComponent ();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Initialize
		/// </summary>
		internal void Initialize (
			Guid guidDeviceObject, SosConnectionType type, string stNameOfDeviceObject, 
			string stPLCIdent, string stCurrNodeName, string stNewNodeName, string stCustomPlcInfo)
		{
			_guidDeviceObject = guidDeviceObject;
			// While this flag is true, the TextChanged event raised by seeding _tbNewNodeName
			// below does not re-evaluate the OK button.
			_bReloading = true;

			// Select cancel button
			_cancelButton.Select ();

			// Label
			_lbCurrent.Text = ResourcesSK1.GenericCurrent;
			// Label
			_lbTarget.Text = ResourcesSK1.GenericDeviceType;
			// Label
			_lbDevice.Text = ResourcesSK1.GenericDeviceObject;
			// Label
			_lbNew.Text = ResourcesSK1.GenericNew;
			// Label
			_grpBox.Text = ResourcesSK1.GenericNodeName;

			// Colors
			BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbDevice.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbDevObj.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbTarget.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbInstName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_grpBox.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbCurrent.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbNew.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_tbCurrNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
	
			// Create valid node name entry
			if (stCurrNodeName.Length > 42) 
			{
				// The same rule applies to all three identity texts: over 42 characters, keep the
				// first 40 and append "(...)".
				_tbCurrNodeName.Text = stCurrNodeName.Substring (0, 40) + "(...)";
			}
			else 
			{
				_tbCurrNodeName.Text = stCurrNodeName;
			}

			if (stNameOfDeviceObject.Length > 42) 
			{
				_lbDevObj.Text = stNameOfDeviceObject.Substring (0, 40) + "(...)";
			}
			else 
			{
				_lbDevObj.Text = stNameOfDeviceObject;
			}


			// PLC ident
			if (stPLCIdent.Length > 42) 
			{
				_lbInstName.Text = stPLCIdent.Substring (0, 40) + "(...)";
			}
			else 
			{
				_lbInstName.Text = stPLCIdent;
			}

			// New node name
			_tbNewNodeName.Text = stCurrNodeName;
			// Seeded with the current name, so NewNodeName returns the unchanged current name if
			// OK is never clicked.
			_stNewNodeName = stCurrNodeName;

			// The height of this message label is compared with its MinimumSize below to decide
			// how much the form is resized.
			_lbMessage.Text = stCustomPlcInfo;

			// Texts
			_lbIdName.Text = ResourcesSK1.DialogConnectLabelDeviceIdentification;
			_tbInfoText.Text = ResourcesSK1.DialogRenameLabelConfirmConnectionToPlc;
			Text = ResourcesSK1.DialogConnectTitleConnectToSafetyPlc;

			// Height depending on type			
			if (type == SosConnectionType.CONFIRM_BY_ACTION)
			{
				// Complete height
				int nHeight = _lbIdName.Size.Height + _lbIdName.Size.Height + PADDING_PIXEL;
				// The shrink amount is twice the ID label height plus 15 px for the removed ID
				// row. Any extra height of the message label is taken off that amount. Example:
				// label 13 px, message 40 px against a 20 px minimum gives 13 + 13 + 15 = 41,
				// minus 20, so the form shrinks by 21 px.
				if (_lbMessage.Size.Height > _lbMessage.MinimumSize.Height)
				{
					nHeight -= _lbMessage.Height - _lbMessage.MinimumSize.Height;
				}
				else
				{
					// fxcop correction
					InternalHelper.DoNothingButRespectCodingRules();
				}
				Size = new Size (Size.Width, Size.Height - nHeight);

				// Remove ID controls
				Controls.Remove (_lbIdName);
				// With the instance-id box removed, the user cannot edit it. InstanceID then
				// returns whatever text the box holds when OK is clicked.
				Controls.Remove (_tbInstanceId);

			}
			else
			{
				if (_lbMessage.Size.Height > _lbMessage.MinimumSize.Height)
				{
					// For other types the form grows by the message's extra height; a 40 px
					// message with a 20 px minimum adds 20 px.
					Size = new Size (Size.Width, Size.Height + _lbMessage.Height - _lbMessage.MinimumSize.Height);
				}
				else
				{
					// fxcop correction
					InternalHelper.DoNothingButRespectCodingRules();
				}
			}

			// From here on, edits to the new node name re-evaluate the OK button.
			_bReloading = false;

		}


		#endregion

		#region Public Name

		/// <summary>
		/// Accesor to get the changed node name
		/// </summary>
		public string NewNodeName
		{
			get
			{
				// Returns the current node name until OK is clicked, and the box's text
				// afterwards.
				return _stNewNodeName;
			}
		}

		/// <summary>
		/// Accesor to get the (probably) changed instance id
		/// </summary>
		public string InstanceID
		{
			get
			{
				// Stays empty unless OK was clicked.
				return _stInstanceID;
			}
		}

		#endregion

		#region Private Initialization

		/// <summary>
		/// Extra height, in pixels, removed along with the ID row in CONFIRM_BY_ACTION.
		/// </summary>
		private const int PADDING_PIXEL = 15;
		/// <summary>
		/// Suppresses node-name validation while Initialize fills the controls.
		/// </summary>
		private bool _bReloading = false;
		private string _stNewNodeName;
		private string _stInstanceID = string.Empty;
		private Guid _guidDeviceObject = Guid.Empty;

		#endregion

		#region MessageHandler

		/// <summary>
		/// Used when the ok button is clicked.
		/// Stores the entered node name and instance id.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OkButtonClick(object sender, EventArgs e)
		{
			// This runs in the Click handler, before the form closes with DialogResult OK. Both
			// values are therefore stored by the time ShowDialog returns OK.
			_stNewNodeName = _tbNewNodeName.Text;
			_stInstanceID = _tbInstanceId.Text;
		}

		/// <summary>
		/// Called when the instance id text changes: the ok button is enabled only
		/// when the text contains valid characters.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1",
			Justification = "Is only used in an object initializer which cannot be marked with the CAContract attribute.")]
		private void IDTextChanged(object sender, EventArgs e)
		{
			// Unlike node-name edits, instance-id edits are not suppressed during Initialize.
			_okButton.Enabled = AreInstanceIdAndNodeNameValid();
		}

		/// <summary>
		/// OK stays enabled only if the instance id and the new node name are both valid.
		/// </summary>
		private bool AreInstanceIdAndNodeNameValid()
		{
			// All four checks must pass, and the characters allowed are decided by InternalHelper.
			// For example, an empty name fails, a 79-character name passes the length check and an
			// 80-character name fails it.
			return InternalHelper.CheckTextForValidCharacters(_tbInstanceId.Text)
                && (_tbNewNodeName.Text != string.Empty)
                && InternalHelper.CheckTextForValidCharacters(_tbNewNodeName.Text)
                && (_tbNewNodeName.Text.Length < 80);
		}

		/// <summary>
		/// Called when the node name text changes: the ok button is enabled only
		/// when the new node name is not empty, contains valid characters and is shorter than 80 characters.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1",
			Justification = "Is only used in an object initializer which cannot be marked with the CAContract attribute.")]
		private void NewNodeNameTextChanged(object sender, EventArgs e)
		{
			// Skipped while Initialize seeds the name, so setting the text there does not touch
			// the OK button.
			if (_bReloading)
			{
				// Ignore
			}
			else
			{
				// fxcop correction
				InternalHelper.DoNothingButRespectCodingRules();

				// ok button is enabled only if new node name is not empty, contains no forbidden chars and is not too long,
				// and the instance id is valid too
				_okButton.Enabled = AreInstanceIdAndNodeNameValid();
			}
		}

		#endregion

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// Returns the Url of this ui element
        /// </summary>
        /// <returns></returns>
        public string GetOnlineHelpUrl()
        {
            // Topic constant for this dialog's online help.
            return SrtsOnlineHelpTopics.DIALOG_RENAME;
        }


        ///<summary>Does not support a keyword.</summary>
        ///<returns>null</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public string GetOnlineHelpKeyword()
        {
            // Returning null means no keyword lookup is offered.
            return null;
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// All of these are created in InitializeComponent. Initialize removes _lbIdName and
        /// _tbInstanceId from Controls for CONFIRM_BY_ACTION, but the fields keep their references.
        /// </summary>
        private GroupBox _grpBox;
        private Button _okButton;
        private Button _cancelButton;
        private TextBox _tbNewNodeName;
        private Label _lbInstName;
        private Label _lbDevObj;
        private TextBox _tbCurrNodeName;
        private Label _lbDevice;
        private Label _lbTarget;
        private Label _lbCurrent;
        private Label _lbNew;
        private Label _lbIdName;
        private TextBox _tbInstanceId;
        private TextBox _tbInfoText;
        private Label _lbMessage;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so only the base disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSafetyRenameDevice));
            this._lbDevice = new Label();
            this._lbTarget = new Label();
            this._lbCurrent = new Label();
            this._grpBox = new GroupBox();
            this._tbCurrNodeName = new TextBox();
            this._tbNewNodeName = new TextBox();
            this._lbNew = new Label();
            this._okButton = new Button();
            this._cancelButton = new Button();
            this._lbInstName = new Label();
            this._lbDevObj = new Label();
            this._lbIdName = new Label();
            this._tbInstanceId = new TextBox();
            this._tbInfoText = new TextBox();
            this._lbMessage = new Label();
            this._grpBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lbDevice
            // 
            resources.ApplyResources(this._lbDevice, "_lbDevice");
            this._lbDevice.Name = "_lbDevice";
            // 
            // _lbTarget
            // 
            resources.ApplyResources(this._lbTarget, "_lbTarget");
            this._lbTarget.Name = "_lbTarget";
            // 
            // _lbCurrent
            // 
            resources.ApplyResources(this._lbCurrent, "_lbCurrent");
            this._lbCurrent.Name = "_lbCurrent";
            // 
            // _grpBox
            // 
            resources.ApplyResources(this._grpBox, "_grpBox");
            this._grpBox.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._grpBox.Controls.Add(this._tbCurrNodeName);
            this._grpBox.Controls.Add(this._tbNewNodeName);
            this._grpBox.Controls.Add(this._lbNew);
            this._grpBox.Controls.Add(this._lbCurrent);
            this._grpBox.Name = "_grpBox";
            this._grpBox.TabStop = false;
            // 
            // _tbCurrNodeName
            // 
            resources.ApplyResources(this._tbCurrNodeName, "_tbCurrNodeName");
            this._tbCurrNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._tbCurrNodeName.Name = "_tbCurrNodeName";
            this._tbCurrNodeName.ReadOnly = true;
            this._tbCurrNodeName.TabStop = false;
            // 
            // _tbNewNodeName
            // 
            resources.ApplyResources(this._tbNewNodeName, "_tbNewNodeName");
            this._tbNewNodeName.Name = "_tbNewNodeName";
            this._tbNewNodeName.TextChanged += new EventHandler(this.NewNodeNameTextChanged);
            // 
            // _lbNew
            // 
            resources.ApplyResources(this._lbNew, "_lbNew");
            this._lbNew.Name = "_lbNew";
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new EventHandler(this.OkButtonClick);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _lbInstName
            // 
            resources.ApplyResources(this._lbInstName, "_lbInstName");
            this._lbInstName.Name = "_lbInstName";
            // 
            // _lbDevObj
            // 
            resources.ApplyResources(this._lbDevObj, "_lbDevObj");
            this._lbDevObj.Name = "_lbDevObj";
            // 
            // _lbIdName
            // 
            resources.ApplyResources(this._lbIdName, "_lbIdName");
            this._lbIdName.Name = "_lbIdName";
            // 
            // _tbInstanceId
            // 
            resources.ApplyResources(this._tbInstanceId, "_tbInstanceId");
            this._tbInstanceId.Name = "_tbInstanceId";
            this._tbInstanceId.TextChanged += new EventHandler(this.IDTextChanged);
            // 
            // _tbInfoText
            // 
            resources.ApplyResources(this._tbInfoText, "_tbInfoText");
            this._tbInfoText.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._tbInfoText.BorderStyle = BorderStyle.None;
            this._tbInfoText.Name = "_tbInfoText";
            this._tbInfoText.ReadOnly = true;
            this._tbInfoText.TabStop = false;
            // 
            // _lbMessage
            // 
            resources.ApplyResources(this._lbMessage, "_lbMessage");
            this._lbMessage.Name = "_lbMessage";
            // 
            // DialogSafetyRenameDevice
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._lbMessage);
            this.Controls.Add(this._tbInfoText);
            this.Controls.Add(this._tbInstanceId);
            this.Controls.Add(this._lbIdName);
            this.Controls.Add(this._lbDevObj);
            this.Controls.Add(this._lbInstName);
            this.Controls.Add(this._lbTarget);
            this.Controls.Add(this._lbDevice);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._grpBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogSafetyRenameDevice";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._grpBox.ResumeLayout(false);
            this._grpBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
	#endregion


}
