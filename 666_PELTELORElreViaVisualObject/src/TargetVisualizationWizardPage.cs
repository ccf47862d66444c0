/*
 * Wizard page for creating target visualization objects; the factory holds one instance and
 * returns it and its name control, while the base class supplies the name text box and
 * always-passing validation.
 */
using System.Windows;
using System.Windows.Forms;
using System.Resources;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.VisualObject
{
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_obj_targetvisu.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/Target_Visualization.htm")]
    [AssociatedOnlineHelpTopic("core.visualTargetclienteditor.editor.chm::/core_visualtargetclienteditor_editor_home.htm")]
    public class TargetVisualizationWizardPage : VisualizationClientWizardPageBase
	{      
        
		#region Constructor

		/// <summary>
		/// Adds no setup; the base constructor builds the name label and text box.
		/// </summary>
		public TargetVisualizationWizardPage()
		{
		}
		#endregion		
	}
}
