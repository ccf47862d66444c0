using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Wizard page for creating a remote target visualization client.
	/// </summary>
	public class RemoteTargetVisualizationClientWizardPage : VisualizationClientWizardPageBase
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public RemoteTargetVisualizationClientWizardPage()
			: base()
		{
		}
	}
}
