using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Web visualization client settings dialog (in object wizard).
	/// </summary>
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_obj_webvisu.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/Web-Visualization.htm")]
	[AssociatedOnlineHelpTopic("core.visualwebclienteditor.editor.chm::/core_visualwebclienteditor_editor_home.htm")]
	public class WebVisualizationWizardPage : VisualizationClientWizardPageBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WebVisualizationWizardPage"/> class.
		/// </summary>
		public WebVisualizationWizardPage()
		{
		}
	}
}
