/*
 * Wizard page that collects a name and a comment for a new safety application. The constructor
 * builds its controls from resources, then pre-fills the name box from
 * SafetyApplicationObjectFactory.UniqueNewAppName. The host reads the values back through
 * ObjectNameControl.Text and Comment.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Safety.Application
{
	public class SafetyApplicationWizardPage : UserControl, IHasAssociatedOnlineHelpTopic
	{
		#region Fields

		private System.Windows.Forms.TextBox _textComment;
		private System.Windows.Forms.Label _labelComment;
		private System.Windows.Forms.TextBox _textBoxName;
		private System.Windows.Forms.Label _labelName;
		private System.ComponentModel.IContainer components = null;

		#endregion Fields

		#region constructor

		// Constructor
		public SafetyApplicationWizardPage()
		{
			// This must run first: it creates _textBoxName, so setting the name before it would
			// dereference a null field.
			InitializeComponent();
			// set object name control text
			ObjectNameControl.Text = SafetyApplicationObjectFactory.UniqueNewAppName(StringsSafety.S_APP_INST);
		}

		#endregion constructor

		#region Properties

		/// <summary>
		/// Exposes the name text box only as a Control; callers get and set the name through its
		/// Text.
		/// </summary>
		public System.Windows.Forms.Control ObjectNameControl
		{
			get
			{
				return _textBoxName;
			}
		}

		public string Comment
		{
			get
			{
				return _textComment.Text;
			}
			set
			{
				_textComment.Text = value;
			}
		}

		#endregion Properties

		#region Interface IHasAssociatedOnlineHelpTopic

		public string GetOnlineHelpKeyword()
		{
			// No keyword is supplied; the help topic is given only by URL.
			string s = null;
			return s;
		}

		public string GetOnlineHelpUrl()
		{
			return OnlineHelpTopics.CTRL_APP_EDITOR;
		}

		#endregion Interface IHasAssociatedOnlineHelpTopic

		#region Protected methods

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Each control's text, size and position come from the resource entry named after its
		/// field, and "$this" holds the page's own settings.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyApplicationWizardPage));
			this._textComment = new System.Windows.Forms.TextBox();
			this._labelComment = new System.Windows.Forms.Label();
			this._textBoxName = new System.Windows.Forms.TextBox();
			this._labelName = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _textComment
			// 
			resources.ApplyResources(this._textComment, "_textComment");
			this._textComment.Name = "_textComment";
			// 
			// _labelComment
			// 
			resources.ApplyResources(this._labelComment, "_labelComment");
			this._labelComment.Name = "_labelComment";
			// 
			// _textBoxName
			// 
			resources.ApplyResources(this._textBoxName, "_textBoxName");
			this._textBoxName.Name = "_textBoxName";
			// 
			// _labelName
			// 
			resources.ApplyResources(this._labelName, "_labelName");
			this._labelName.Name = "_labelName";
			// 
			// SafetyApplicationWizardPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._textComment);
			this.Controls.Add(this._labelComment);
			this.Controls.Add(this._textBoxName);
			this.Controls.Add(this._labelName);
			this.Name = "SafetyApplicationWizardPage";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
