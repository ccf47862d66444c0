#region Using Directives
using System.ComponentModel;
using System.Windows.Forms;
#endregion

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Control to ask user not to ask again.
	/// </summary>
	public class DontAskAgainControl : UserControl
	{
		#region fields
		IContainer components;
		private CheckBox _cbDontAskAgain;
		#endregion

		#region constructor
		/// <summary>
		///Creates an instance of class <see cref="DontAskAgainControl"/>.
		/// </summary>
		public DontAskAgainControl()
		{
			// The checkbox's text, size and position come from the resource file through
			// ApplyResources, so they are changed there.
			InitializeComponent();
		}

		#endregion

		#region properties
		/// <summary>
		/// Accepts user input.
		/// </summary>
		internal CheckBox DontAskAgain
		{
			// Exposes the checkbox itself; callers read its Checked state directly.
			get { return _cbDontAskAgain; }
		}
		#endregion

		#region functions
		/// <summary>
		/// Cleans up all the resources currently used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The base call disposes child controls such as the checkbox.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DontAskAgainControl));
			this._cbDontAskAgain = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// _cbDontAskAgain
			// 
			resources.ApplyResources(this._cbDontAskAgain, "_cbDontAskAgain");
			this._cbDontAskAgain.Name = "_cbDontAskAgain";
			this._cbDontAskAgain.UseVisualStyleBackColor = true;
			// 
			// DontAskAgainControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._cbDontAskAgain);
			this.Name = "DontAskAgainControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
