/*
 * Text box cell type for the data grid that adds nothing to DataGridViewTextBoxCell beyond a
 * parameterless constructor.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
	public class IoSliceParameterValueCell : DataGridViewTextBoxCell
	{
		public IoSliceParameterValueCell() : base()
		{
		}
	}
}
