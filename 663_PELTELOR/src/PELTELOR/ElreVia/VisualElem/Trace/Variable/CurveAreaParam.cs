/*
 * Panel of combo boxes and a color picker; construction only runs the designer layout.
 */
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;


namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
	public partial class CurveAreaParam : UserControl
	{
		public CurveAreaParam()
		{
			this.InitializeComponent();
		}
	}
}
