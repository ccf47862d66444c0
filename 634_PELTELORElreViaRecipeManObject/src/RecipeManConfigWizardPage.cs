/*
 * Read-only page that shows the recipe manager's name in a text box beside a label, with its texts
 * and layout taken from resources. The text box is exposed through NameControl so other code in
 * the assembly can set its content. Dispose releases the designer's component container.
 */
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Wizard page showing the name of the recipe manager.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_recipe_manager.htm")]
	[AssociatedOnlineHelpTopic("core.recipemanager.editor.chm::/core_recipemanager_editor_home.htm")]
	public class RecipeManConfigWizardPage : System.Windows.Forms.UserControl
	{
		System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _tbName;
		private System.ComponentModel.Container components = null;


		public RecipeManConfigWizardPage()
		{
			InitializeComponent();
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecipeManConfigWizardPage));
			this.label1 = new System.Windows.Forms.Label();
			this._tbName = new System.Windows.Forms.TextBox();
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
			this._tbName.Name = "_tbName";
			this._tbName.ReadOnly = true;
			// 
			// RecipeManConfigWizardPage
			// 
			this.Controls.Add(this._tbName);
			this.Controls.Add(this.label1);
			resources.ApplyResources(this, "$this");
			this.Name = "RecipeManConfigWizardPage";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		internal Control NameControl
		{
			get { return _tbName; }
		}
	}
}
