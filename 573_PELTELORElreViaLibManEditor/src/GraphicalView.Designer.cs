using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
	partial class GraphicalView
	{
		private readonly Container components;
		private Panel _panel;

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(GraphicalView));
			_panel = new Panel();
			SuspendLayout();
			// 
			// _panel
			// 
			resources.ApplyResources(_panel, "_panel");
			_panel.Name = "_panel";
			_panel.Paint += new PaintEventHandler(OnPanelPaint);
			// 
			// GraphicalView
			// 
			resources.ApplyResources(this, "$this");
			BackColor = Color.White;
			Controls.Add(_panel);
			Name = "GraphicalView";
			ResumeLayout(false);
		}
	}
}
