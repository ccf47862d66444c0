/*
 * Shows a modal safety-PLC dialog that asks for a password, warns about switching to an unsafe
 * mode, or both, as chosen by two constructor flags. The constructor fills the texts from
 * resources and shortens a long node name. It removes the controls a mode does not use, then
 * stacks the remaining ones with fixed gaps and sizes the form to fit them. Typed text is copied
 * into a field on every edit, and after the dialog closes the caller reads it back as an MD5
 * digest through GetPwHash. With auto-close set, the form closes itself as soon as it is first
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObjectAppObj;
using PELTELOR.ElreVia.Dialogs;
using PELTELOR.ElreVia.DocumentEditor;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.IECPropEditor;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.OnlineHelp;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyOnline;
using PELTELOR.ElreVia.SafetyUtilities;
using PELTELOR.ElreVia.SafetyUtilities.Forms;
using APCore = PELTELOR.ElreVia.Core.Application;

using APEnvironment = PELTELOR.ElreVia.SafetyUtilities.Environment;
using Sm = PELTELOR.ElreVia.Core.LanguageModel;
using Sm3 = PELTELOR.ElreVia.Core.LanguageModel3;
using Svc = PELTELOR.ElreVia.Core.ServiceManager;
using OptionStorage = PELTELOR.ElreVia.OptionStorage;
using UserIface = PELTELOR.ElreVia.SafetyUtilities.UserIface;


namespace PELTELOR.ElreVia.SafetyOnline.SK1.Internal
{
	#region Class DialogSafetyAuthentification

	/// <summary>
	/// Authentification dialog for user input of password and for debug attention.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety"),
    SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class DialogSafetyAuthentification : Form, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="bWithPassword">With a password dialog?</param>
		/// <param name="bWithDebugAttention">Or a debug attention dialog?</param>
		/// <param name="stNodeName">The safety PLC NodeName</param>
		/// <param name="bAutoClose">Automatic close after creation</param>
		public DialogSafetyAuthentification (bool bWithPassword, bool bWithDebugAttention, string stNodeName, bool bAutoClose)
		{
			// Must run first: every control field used below is created here and is null until
			// then.
			InitializeComponent ();

			Text = ResourcesSK1.DialogAuthTitle;

			// Background color
			BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_tbCurrNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;

            //lbNodeName
            _lbNodeName.Text = ResourcesSK1.GenericNodeName + ":";
            // Label _lbNewPw
            _lbNewPw.Text = ResourcesSK1.GenericBootAppPassword;

            // Label _lbActionDescr
			_lbActionDescr.AutoSize = true; 
			// Capping the width at the designer's minimum width makes AutoSize wrap long resource
			// text onto more lines, up to 400 px high, instead of widening the label. The Height
			// read in the layout below therefore grows with the wrapped text.
			_lbActionDescr.MaximumSize = new Size (_lbActionDescr.MinimumSize.Width, 400);
			_lbActionDescr.Text = ResourcesSK1.DialogAuthLabelRequestPwd;

			// Label _lbChangeDebug1
			_lbChangeDebug1.AutoSize = true; 
			_lbChangeDebug1.MaximumSize = new Size (_lbChangeDebug1.MinimumSize.Width, 400);
			_lbChangeDebug1.Text = ResourcesSK1.DialogAuthWarningUnsafeModeWithStop;

			// Label _lbChangeDebug2
			_lbChangeDebug2.AutoSize = true; 
			_lbChangeDebug2.MaximumSize = new Size (_lbChangeDebug2.MinimumSize.Width, 400);
			_lbChangeDebug2.Text = ResourcesSK1.DialogAuthWarningUnsafeModeQuestion;

			// Other initializations
			_stPassword = string.Empty;
			// Read once, in OnShown.
			_bAutoClose = bAutoClose;
			
			// Create valid node name entry
			if (stNodeName.Length > 42) 
			{
				// Names over 42 characters are cut to their first 40 plus "(...)", so a
				// 50-character name shows as 45 characters. A name of exactly 42 characters is
				// shown unchanged, and the length test guarantees Substring never runs past the
				// end.
				_tbCurrNodeName.Text = stNodeName.Substring (0, 40) + "(...)";
			}
			else 
			{
				_tbCurrNodeName.Text = stNodeName;
			}

			// Check parameters
			Debug.Assert (bWithPassword || bWithDebugAttention);

			// Calculate height of final dialog

			// Initial height and height of upper controls
			int nNewHeight = 0;
			// The height starts with a 12 px top margin, the node name box and a 10 px gap, and
			// each kept block then adds its own height plus gaps. For example, with box 20,
			// description 26, password box 20, two warnings of 26 and buttons of 23: 42, 78, 118,
			// 164, 210, and finally 283 px.
			nNewHeight += 12 + _tbCurrNodeName.Height + 10;

			// Depending on password parameter
			if (bWithPassword) 
			{
				// lb and tb plus space
				nNewHeight += _lbActionDescr.Height + 10;
				nNewHeight += _tbNewPw.Height + 10 + 10;

				// Relocate controls
				_lbNewPw.Location =  new Point (_lbNewPw.Location.X, _lbActionDescr.Location.Y + _lbActionDescr.Height + 10+ 1);
				// The password box sits 10 px under the wrapped description, with its label set 1
				// px lower just above. Both therefore follow however many lines the description
				// took.
				_tbNewPw.Location =  new Point (_tbNewPw.Location.X, _lbActionDescr.Location.Y + _lbActionDescr.Height + 10);
				// Each warning label is chained under the control above it with a 20 px gap, so
				// the layout holds whatever the earlier labels' heights are.
				_lbChangeDebug1.Location = new Point (_lbChangeDebug1.Location.X, _tbNewPw.Location.Y + _tbNewPw.Height + 10 + 10);
				_lbChangeDebug2.Location = new Point (_lbChangeDebug2.Location.X, _lbChangeDebug1.Location.Y + _lbChangeDebug1.Height + 10 + 10);
			}
			else 
			{
				// Relocate controls
				_lbChangeDebug1.Location = new Point (_lbChangeDebug1.Location.X, _lbActionDescr.Location.Y);
				// Without a password, the warning labels move up to the description's position.
				// The password controls are then removed, so they are neither shown nor counted in
				// the height.
				_lbChangeDebug2.Location = new Point (_lbChangeDebug2.Location.X, _lbChangeDebug1.Location.Y + _lbChangeDebug1.Height + 10 + 10);

				// Hide controls that are not visible
				Controls.Remove (_lbActionDescr);
				Controls.Remove (_lbNewPw);
				Controls.Remove (_tbNewPw);
			}


			// Depending on debug parameter
			if (bWithDebugAttention) 
			{
				// lbs plus space
				nNewHeight += _lbChangeDebug1.Height + 10 + 10;
				nNewHeight += _lbChangeDebug2.Height + 10 + 10;

				// Set text for OK/Cancel button to Yes/No
				_okButton.Text = ResourcesSK1.ButtonYes;
				// Only the captions change. The buttons keep the DialogResult OK and Cancel set in
				// InitializeComponent, so a caller tests for OK in both modes.
				_cancelButton.Text = ResourcesSK1.ButtonNo;
			}
			else 
			{
				// Hide controls that are not visible
				Controls.Remove (_lbChangeDebug1);
				// Without the warning, both warning labels leave the form and add no height.
				Controls.Remove (_lbChangeDebug2);

				// Set text for OK/Cancel button to OK/Cancel
				_okButton.Text = ResourcesSK1.ButtonOK;
				_cancelButton.Text = ResourcesSK1.ButtonCancel;
			}
			
			// Button height plus space
			nNewHeight += Math.Max (_okButton.Height, _cancelButton.Height) + 50;
			
			// Final resize
			Size = new Size (Size.Width, nNewHeight);

			// Select cancel button
			_cancelButton.Select ();
		}

		/// <summary>
		/// OnShown
		/// - for autoclose
		/// </summary>
		/// <param name="e"></param>
		protected override void OnShown(EventArgs e)
		{
			// The base call comes first so the Shown event still reaches its subscribers before an
			// auto-close.
			base.OnShown (e);	
			
			// Autoclose after initialization
			if (_bAutoClose)
			{
				// Closing here ends a modal ShowDialog right after its first display, without user
				// input.
				Close ();
			}
			else
			{
                // fxcop correction
                InternalHelper.DoNothingButRespectCodingRules();
			}
	
		}


		#endregion

		#region Private Properties

		/// <summary>
		/// Set by the constructor and consulted only in OnShown.
		/// </summary>
		private bool _bAutoClose = false;
		/// <summary>
		/// Holds the plain text of the password box, refreshed on each edit by PasswordChanged. It
		/// stays empty if the user never types.
		/// </summary>
		private string _stPassword = string.Empty;

		#endregion

		#region Private Methods
	
		/// <summary>
		/// Password changed
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1",
			Justification = "Only used locally.")]
		private void PasswordChanged(object sender, EventArgs e)
		{
			// Fires on every edit, including one that clears the box, so OK becomes enabled after
			// any change at all.
			_stPassword = _tbNewPw.Text;
            // enable ok button
            _okButton.Enabled = true;
		}

        /// <summary>Calculates and returns the MD5 hash value of the entered password.</summary>
        [SuppressMessage("Microsoft.Security", "CA5351:DoNotUseBrokenCryptographicAlgorithms", Justification = "MD5 hash is used to compare password with PLC password.", MessageId = "System.Security.Cryptography.MD5.Create")]
        [SuppressMessage("Microsoft.Security", "CA1304:SpecifyCultureInfo", Justification = "just necessary for byte structure", MessageId = "System.Text.Encoding.GetBytes(System.String)")]
        public byte[] GetPwHash()
        {
            // The text is turned into bytes with Encoding.Default before hashing, so the 16-byte
            // digest depends on that encoding. An empty password yields the MD5 of an empty byte
            // array.
            MD5 md5Hash = MD5.Create();
            byte[] hash = md5Hash.ComputeHash(Encoding.Default.GetBytes(_stPassword));
            return hash;
        }

		#endregion
	
        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// Returns the Url of this ui element
        /// </summary>
        /// <returns></returns>
        public string GetOnlineHelpUrl()
        {
            // Topic constant that the online help uses for this dialog.
            return SrtsOnlineHelpTopics.DIALOG_AUTHENTICATION;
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
        /// All of these controls are created in InitializeComponent. The constructor may later
        /// remove some of them from Controls, but the fields keep their references.
        /// </summary>
        private Label _lbNodeName;
        private TextBox _tbCurrNodeName;
        private Button _okButton;
        private Button _cancelButton;
        private Label _lbActionDescr;
        private TextBox _tbNewPw;
        private Label _lbNewPw;
        private Label _lbChangeDebug1;
        private Label _lbChangeDebug2;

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
            // InitializeComponent never assigns components, so in practice only the base disposal
            // runs.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSafetyAuthentification));
            this._lbNodeName = new Label();
            this._tbCurrNodeName = new TextBox();
            this._okButton = new Button();
            this._cancelButton = new Button();
            this._lbActionDescr = new Label();
            this._tbNewPw = new TextBox();
            this._lbNewPw = new Label();
            this._lbChangeDebug1 = new Label();
            this._lbChangeDebug2 = new Label();
            this.SuspendLayout();
            // 
            // _lbNodeName
            // 
            resources.ApplyResources(this._lbNodeName, "_lbNodeName");
            this._lbNodeName.Name = "_lbNodeName";
            // 
            // _tbCurrNodeName
            // 
            resources.ApplyResources(this._tbCurrNodeName, "_tbCurrNodeName");
            this._tbCurrNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._tbCurrNodeName.Name = "_tbCurrNodeName";
            this._tbCurrNodeName.ReadOnly = true;
            this._tbCurrNodeName.TabStop = false;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _lbActionDescr
            // 
            resources.ApplyResources(this._lbActionDescr, "_lbActionDescr");
            this._lbActionDescr.Name = "_lbActionDescr";
            // 
            // _tbNewPw
            // 
            this._tbNewPw.AcceptsReturn = true;
            resources.ApplyResources(this._tbNewPw, "_tbNewPw");
            this._tbNewPw.Name = "_tbNewPw";
            this._tbNewPw.UseSystemPasswordChar = true;
            this._tbNewPw.TextChanged += new EventHandler(this.PasswordChanged);
            // 
            // _lbNewPw
            // 
            resources.ApplyResources(this._lbNewPw, "_lbNewPw");
            this._lbNewPw.Name = "_lbNewPw";
            // 
            // _lbChangeDebug1
            // 
            resources.ApplyResources(this._lbChangeDebug1, "_lbChangeDebug1");
            this._lbChangeDebug1.Name = "_lbChangeDebug1";
            // 
            // _lbChangeDebug2
            // 
            resources.ApplyResources(this._lbChangeDebug2, "_lbChangeDebug2");
            this._lbChangeDebug2.Name = "_lbChangeDebug2";
            // 
            // DialogSafetyAuthentification
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._lbChangeDebug2);
            this.Controls.Add(this._lbChangeDebug1);
            this.Controls.Add(this._tbNewPw);
            this.Controls.Add(this._lbNewPw);
            this.Controls.Add(this._lbActionDescr);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._tbCurrNodeName);
            this.Controls.Add(this._lbNodeName);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogSafetyAuthentification";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
	#endregion

}
