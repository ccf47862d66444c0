using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
	/// <summary>
	/// Text cell for parameter values in the slice grid; it adds nothing to the base cell yet, but
	/// gives the grid its own cell type.
	/// </summary>
	public class IoSliceParameterValueCell : DataGridViewTextBoxCell
	{
		public IoSliceParameterValueCell() : base()
		{
		}
	}
}
