/*
 * Wizard page control with one text box and two labels whose text, placement and sizes are all
 * applied from this class's resources when it is constructed.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.RecipeManObject
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_recipe_definition.htm")]
	[AssociatedOnlineHelpTopic("core.recipemanager.editor.chm::/Recipe_Definition.htm")]
	public class RecipeDefinitionConfigWizardPage : UserControl
	{
		private TextBox _tbName;
		private Label label1;
		private Label label2;
		private Container components;

		public RecipeDefinitionConfigWizardPage()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(RecipeDefinitionConfigWizardPage));
			_tbName = new TextBox();
			label1 = new Label();
			label2 = new Label();
			SuspendLayout();
			componentResourceManager.ApplyResources(_tbName, "_tbName");
			_tbName.Name = "_tbName";
			componentResourceManager.ApplyResources(label1, "label1");
			label1.Name = "label1";
			componentResourceManager.ApplyResources(label2, "label2");
			label2.Name = "label2";
			Controls.Add(label2);
			Controls.Add(_tbName);
			Controls.Add(label1);
			componentResourceManager.ApplyResources(this, "$this");
			Name = "RecipeDefinitionConfigWizardPage";
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Exposes the name text box only as a Control, so callers can read its Text or focus it
		/// without depending on TextBox.
		/// </summary>
		public Control NameControl
		{
			get
			{
				return _tbName;
			}
		}
	}
}
