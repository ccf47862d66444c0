/*
 * Shows a modal dialog in the safety colors with the node name and three messages from the caller,
 * then reports which button the user chose. The caller builds the form, calls Initialize with the
 * texts, shows it, and reads CreateBootApp after it closes. Initialize stacks the auto-sized
 * messages from top to bottom and grows the form by their extra height. The Paint handler draws a
 * separator line in each gap between them. The create and temporary-download buttons both close
 * with OK, so only the flag set by their Click handlers tells them apart.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.SafetyOnline.Commands;

namespace PELTELOR.ElreVia.SafetyOnline.SK1.Internal
{
	[ConditionalActivateMessages("AP.Safety")]
	public class DialogAppLogin : Form, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Set to true only by the create button's handler; Initialize and the other two buttons
		/// reset it to false.
		/// </summary>
		private bool _bCreateBootApp;
		private static readonly Color LINECOLOR = Color.FromArgb(80, 80, 5);
		/// <summary>
		/// Static pen shared by every instance; the Paint handler uses it for the separator lines.
		/// </summary>
		private static readonly Pen s_pencil = new Pen(LINECOLOR, 1);
		private const int MAXMESSAGEHEIGHT = 400;
		private const int DISTANCEBETWEENMESSAGES = 16;
		/// <summary>
		/// Half the gap, so a separator sits in the middle of the 16-pixel space between two
		/// messages.
		/// </summary>
		private const int HALFDISTANCEBETWEENMESSAGES = 8;
		private const int LINETHICKNESS = 1;
		private const int LININDENT = 4;
		
		private System.Windows.Forms.PictureBox _boxIcon;
		private System.Windows.Forms.Label _lbNodeName;
		private System.Windows.Forms.TextBox _tbCurrNodeName;
		private System.Windows.Forms.Label _lbMessage1;
		private System.Windows.Forms.Label _lbMessage2;
		private System.Windows.Forms.Label _lbMessage3;
		private System.Windows.Forms.Button _buttonCreateBA;
		private System.Windows.Forms.Button _buttonTempDl;
		private System.Windows.Forms.Button _buttonCancel;
		private System.ComponentModel.IContainer components = null;

		public DialogAppLogin()
		{
			InitializeComponent();
			
			Text = ResourcesSK1.DialogDownloadTitle;
			BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_buttonCreateBA.Text = ResourcesSK1.ButtonCreateBootapp;
			_buttonTempDl.Text = ResourcesSK1.ButtonTempDownload;
			_buttonCancel.Text = ResourcesSK1.ButtonNo;
			_tbCurrNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
		}
		/// <summary>
		/// Must run before the form is shown, because message 2's position depends on message 1's
		/// auto-sized height, and message 3's on message 2's.
		/// </summary>
		internal void Initialize(string stNodeName, string stAppStatusMessage, string stDebugModeMessage, string stDebugModeQuestion)
		{
			_bCreateBootApp = false;
			
			int iButtonSize = Math.Max(_buttonCreateBA.Height, _buttonTempDl.Height);
			_buttonCreateBA.Height = iButtonSize;
			_buttonTempDl.Height = iButtonSize;
			_buttonCancel.Height = iButtonSize;
			
			_boxIcon.Image = ResourcesSK1.InfoIcon.ToBitmap();
			_lbNodeName.Text = ResourcesSK1.GenericNodeName + ":";
			
			// Names longer than 42 characters become the first 40 plus "(...)". For example, a
			// 50-character name turns into 45 characters, while names of 41 or 42 characters stay
			// as they are.
			if (stNodeName.Length > 42)
			{
				_tbCurrNodeName.Text = stNodeName.Substring(0, 40) + "(...)";
			}
			else
			{
				_tbCurrNodeName.Text = stNodeName;
			}
			
			_lbMessage1.AutoSize = true;
			// The width is fixed at the designer's minimum, so AutoSize wraps the text and grows
			// the label only in height, up to 400.
			_lbMessage1.MaximumSize = new Size(_lbMessage1.MinimumSize.Width, MAXMESSAGEHEIGHT);
			_lbMessage1.Text = stAppStatusMessage;
			
			// For example, message 1 at Y=60 with a height of 30 puts message 2 at 60+30+16+1=107.
			_lbMessage2.Location = new Point(_lbMessage2.Location.X, _lbMessage1.Location.Y + _lbMessage1.Size.Height + DISTANCEBETWEENMESSAGES + LINETHICKNESS);
			_lbMessage2.AutoSize = true;
			_lbMessage2.MaximumSize = new Size(_lbMessage2.MinimumSize.Width, MAXMESSAGEHEIGHT);
			_lbMessage2.Text = stDebugModeMessage;
			
			_lbMessage3.Location = new Point(_lbMessage3.Location.X, _lbMessage2.Location.Y + _lbMessage2.Size.Height + DISTANCEBETWEENMESSAGES + LINETHICKNESS);
			_lbMessage3.AutoSize = true;
			_lbMessage3.MaximumSize = new Size(_lbMessage3.MinimumSize.Width, MAXMESSAGEHEIGHT);
			_lbMessage3.Text = stDebugModeQuestion;
			
			// The form grows by the height the labels need beyond their designer minimums. For
			// example, minimums of 20 each and actual heights of 40, 20 and 20 add 20 pixels.
			if ((_lbMessage1.Size.Height + _lbMessage2.Size.Height + _lbMessage3.Size.Height) > (_lbMessage1.MinimumSize.Height + _lbMessage2.MinimumSize.Height + _lbMessage3.MinimumSize.Height))
			{
				Size = new Size(Size.Width,
				                Size.Height + (_lbMessage1.Size.Height - _lbMessage1.MinimumSize.Height) + (_lbMessage2.Size.Height - _lbMessage2.MinimumSize.Height)  + (_lbMessage3.Size.Height - _lbMessage3.MinimumSize.Height));
			}
			else
			{
				InternalHelper.DoNothingButRespectCodingRules();
			}
			
			// Focus starts on the No button, so pressing Enter does not pick a download option.
			_buttonCancel.Select();
		}
		void OnButtonCreateBAClicked(object sender, EventArgs e)
		{
			_bCreateBootApp = true;
		}
		void OnButtonTempDlClicked(object sender, EventArgs e)
		{
			_bCreateBootApp = false;
		}
		void OnCancelButtonClicked(object sender, EventArgs e)
		{
			_bCreateBootApp = false;
		}
		internal bool CreateBootApp
		{
			get { return _bCreateBootApp; }
		}
		#region - IHasAssociatedOnlineHelpTopic
		public string GetOnlineHelpKeyword()
		{
			string stKeyword = null;
			return stKeyword;
		}
		
		public string GetOnlineHelpUrl()
		{
			string stUrl = OnlineHelpTopics.CMD_LOGIN_APP_SIL3;
			return stUrl;
		}
		#endregion
		
		/// <summary>
		/// Each line is drawn 9 pixels above its label. With message 2 at Y=107, the line is at 98,
		/// between message 1's bottom (90) and 107. It starts 4 pixels right of the label's left
		/// edge and ends 8 pixels short of its right edge.
		/// </summary>
		void DialogAppLogin_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.DrawLine(s_pencil, _lbMessage2.Location.X + LININDENT, _lbMessage2.Location.Y - HALFDISTANCEBETWEENMESSAGES - LINETHICKNESS, _lbMessage2.Location.X + _lbMessage2.Size.Width - HALFDISTANCEBETWEENMESSAGES, _lbMessage2.Location.Y - HALFDISTANCEBETWEENMESSAGES - LINETHICKNESS);
			e.Graphics.DrawLine(s_pencil, _lbMessage3.Location.X + LININDENT, _lbMessage3.Location.Y - HALFDISTANCEBETWEENMESSAGES - LINETHICKNESS, _lbMessage3.Location.X + _lbMessage3.Size.Width - HALFDISTANCEBETWEENMESSAGES, _lbMessage3.Location.Y - HALFDISTANCEBETWEENMESSAGES - LINETHICKNESS);
		}
		
		#region + Windows Forms Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogAppLogin));
			this._boxIcon = new System.Windows.Forms.PictureBox();
			this._lbNodeName = new System.Windows.Forms.Label();
			this._tbCurrNodeName = new System.Windows.Forms.TextBox();
			this._lbMessage1 = new System.Windows.Forms.Label();
			this._lbMessage2 = new System.Windows.Forms.Label();
			this._lbMessage3 = new System.Windows.Forms.Label();
			this._buttonCreateBA = new System.Windows.Forms.Button();
			this._buttonTempDl = new System.Windows.Forms.Button();
			this._buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this._boxIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// _boxIcon
			// 
			resources.ApplyResources(this._boxIcon, "_boxIcon");
			this._boxIcon.Name = "_boxIcon";
			this._boxIcon.TabStop = false;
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
			// _lbMessage1
			// 
			resources.ApplyResources(this._lbMessage1, "_lbMessage1");
			this._lbMessage1.Name = "_lbMessage1";
			// 
			// _lbMessage2
			// 
			resources.ApplyResources(this._lbMessage2, "_lbMessage2");
			this._lbMessage2.Name = "_lbMessage2";
			// 
			// _lbMessage3
			// 
			resources.ApplyResources(this._lbMessage3, "_lbMessage3");
			this._lbMessage3.Name = "_lbMessage3";
			// 
			// _buttonCreateBA
			// 
			resources.ApplyResources(this._buttonCreateBA, "_buttonCreateBA");
			this._buttonCreateBA.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._buttonCreateBA.Name = "_buttonCreateBA";
			this._buttonCreateBA.UseVisualStyleBackColor = true;
			this._buttonCreateBA.Click += new System.EventHandler(this.OnButtonCreateBAClicked);
			// 
			// _buttonTempDl
			// 
			resources.ApplyResources(this._buttonTempDl, "_buttonTempDl");
			this._buttonTempDl.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._buttonTempDl.Name = "_buttonTempDl";
			this._buttonTempDl.UseVisualStyleBackColor = true;
			this._buttonTempDl.Click += new System.EventHandler(this.OnButtonTempDlClicked);
			// 
			// _buttonCancel
			// 
			resources.ApplyResources(this._buttonCancel, "_buttonCancel");
			this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonCancel.Name = "_buttonCancel";
			this._buttonCancel.UseVisualStyleBackColor = true;
			this._buttonCancel.Click += new System.EventHandler(this.OnCancelButtonClicked);
			// 
			// DialogAppLogin
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			this.CancelButton = this._buttonCancel;
			this.Controls.Add(this._boxIcon);
			this.Controls.Add(this._lbNodeName);
			this.Controls.Add(this._tbCurrNodeName);
			this.Controls.Add(this._lbMessage1);
			this.Controls.Add(this._lbMessage2);
			this.Controls.Add(this._lbMessage3);
			this.Controls.Add(this._buttonCreateBA);
			this.Controls.Add(this._buttonTempDl);
			this.Controls.Add(this._buttonCancel);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogAppLogin";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.DialogAppLogin_Paint);
			((System.ComponentModel.ISupportInitialize)(this._boxIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
