/*
 * Wizard page with a name box and a comment box, laid out entirely from resources; it hands out
 * the name box as a control, the comment as text, and a fixed help topic.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Safety.GVL
{
	public class SafetyGVLWizardPage : System.Windows.Forms.UserControl, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
	{
		private System.Windows.Forms.Label _labelName;
		private System.Windows.Forms.TextBox _textBoxName;
		private System.Windows.Forms.Label _labelComment;
		private System.Windows.Forms.TextBox _textComment;
		private System.ComponentModel.IContainer components = null;

		public SafetyGVLWizardPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns the text box itself rather than its text, so callers read or set the name
		/// through the control.
		/// </summary>
		public Control ObjectNameControl { get { return _textBoxName; } }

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

		/// <summary>
		/// Always returns null; this page's help comes only from GetOnlineHelpUrl.
		/// </summary>
		public string GetOnlineHelpKeyword()
		{
			string keyWord = null;
			return keyWord;
		}

		public string GetOnlineHelpUrl()
		{
			string keyWord = OnlineHelpTopics.CTRL_GVL_EDITOR;
			return keyWord;
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Position, size and caption of each control come from resources keyed by control name;
		/// layout stays suspended until all four are added.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyGVLWizardPage));
			_labelName = new System.Windows.Forms.Label();
			_textBoxName = new System.Windows.Forms.TextBox();
			_labelComment = new System.Windows.Forms.Label();
			_textComment = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _labelName
			// 
			resources.ApplyResources(this._labelName, "_labelName");
			this._labelName.Name = "_labelName";
			// 
			// _textBoxName
			// 
			resources.ApplyResources(this._textBoxName, "_textBoxName");
			this._textBoxName.Name = "_textBoxName";
			// 
			// _labelComment
			// 
			resources.ApplyResources(this._labelComment, "_labelComment");
			this._labelComment.Name = "_labelComment";
			// 
			// _textComment
			// 
			resources.ApplyResources(this._textComment, "_textComment");
			this._textComment.Name = "_textComment";
			// 
			// SafetyGVLWizardPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._textComment);
			this.Controls.Add(this._labelComment);
			this.Controls.Add(this._textBoxName);
			this.Controls.Add(this._labelName);
			this.Name = "SafetyGVLWizardPage";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
