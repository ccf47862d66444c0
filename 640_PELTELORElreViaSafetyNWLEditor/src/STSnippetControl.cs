using System.Windows.Forms;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// Empty user control with a parameterless constructor and no child controls.
	/// </summary>
	internal class STSnippetControl : UserControl
	{
		public STSnippetControl()
		{
		}
	}
}
