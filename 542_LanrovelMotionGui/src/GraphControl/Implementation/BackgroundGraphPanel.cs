/*
 * Subclasses BackgroundPanel without adding behaviour; its internal constructor hands the graph
 * control state straight to the base panel.
 */
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
	public class BackgroundGraphPanel : BackgroundPanel
	{
		#region - constructor -
		internal BackgroundGraphPanel(Lanrovel.Motion.Gui.GraphControl.Contracts.IGraphControlState state) : base(state)
		{
		}
		#endregion - constructor -
	}
}
