/*
 * Hosts a standard CheckBox in a tool strip and exposes it, typed, through the CheckBox property.
 */
using System.Windows.Forms;

namespace ELREVIA.OpcUaSymbolPublishing.UI.View
{
	public class ToolStripCheckBox : ToolStripControlHost
	{
		public ToolStripCheckBox() : base( new CheckBox() )
		{
		}

		public CheckBox CheckBox => Control as CheckBox;
	}
}
