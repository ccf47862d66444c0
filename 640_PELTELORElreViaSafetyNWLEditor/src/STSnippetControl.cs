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

		/// <summary>The ST text editor of the snippet, once one is placed in the control.</summary>
		public PELTELOR.ElreVia.IECTextEditor.IECTextEditor Editor { get; set; }
	}
}
