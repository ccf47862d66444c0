/*
 * Shows license servers from a LicenseServerModel in an editable multi-select tree-table. On load
 * and on resize it splits the view width 90/10 between its two columns, the Delete key removes the
 * selected rows from the model, and Save hands off to the model's SaveServers.
 */
using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia;
using System.Windows.Forms;
using System.Runtime.Remoting;

namespace LicenseManager
{
    public partial class OptionControl : UserControl
    {
        private readonly LicenseServerModel _licenseServerModel;

        public OptionControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates the view with a null Model and
            // ImmediateEdit off; these lines replace both values.
            _licenseServerModel = new LicenseServerModel();
            _LicenseServers.Model = _licenseServerModel;
            _LicenseServers.ImmediateEdit = true;
        }

        internal void Save()
        {
            _licenseServerModel.SaveServers();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            AdjustColumnWidth();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            AdjustColumnWidth();
        }

        private void AdjustColumnWidth()
        {
            // For example, a 305-pixel view leaves 300, giving columns of 270 and 30; any other
            // column count leaves the widths unchanged.
            var width = _LicenseServers.Width - 5;

            if (_LicenseServers.Columns.Count == 2)
            {
                _LicenseServers.Columns[0].Width = (int)(width * 0.9);
                _LicenseServers.Columns[1].Width = (int)(width * 0.1);
            }
        }
        private void _LicenseServers_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // Each selected row is mapped back to its model node; an empty selection passes an
                // empty array.
                var nodes = new LicenseServerNode[_LicenseServers.SelectedNodes.Count];

                for (var i = 0; i < nodes.Length; i++)
                    nodes[i] = (LicenseServerNode)_LicenseServers.GetModelNode(_LicenseServers.SelectedNodes[i]);

                (_LicenseServers.Model as LicenseServerModel).RemoveNodes(nodes);

            }
        }
    }
}
