/*
 * An options page that shows the download servers in an editable tree table backed by a
 * DownloadUrlsModel. The constructor binds the model and decides whether the default-server label
 * is shown. Save writes the model back to the options, and the Delete key removes the selected
 * rows. With a secure server provider present, the URL list is neither saved nor deletable, but
 * the deactivated list is still written.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
    public partial class LibraryDownloadOptionControl : UserControl
    {
        private DownloadUrlsModel _model;

        #region constructor
        public LibraryDownloadOptionControl()
        {
            InitializeComponent();
            // Creating the model and reading options happen only outside the designer.
            if (!DesignMode)
            {
                _model = new DownloadUrlsModel();
                _urlsView.Model = _model;

                //Server label
                var defaultServer = OptionsHelper.LibraryDownloadDefaultServer;
                if (!DownloadServerHelper.IsUsingSecureServer() && !string.IsNullOrWhiteSpace(defaultServer))
                {
                    _standardDownloadServerLabel.Text = string.Format(Strings.LibraryDownloadStandardDownloadServerInfo, defaultServer);
                    _standardDownloadServerLabel.Show();
                }
                else
                {
                    // The hidden label's height is given to the list so that no empty gap remains.
                    _urlsView.Height += _standardDownloadServerLabel.Height;
                    _standardDownloadServerLabel.Hide();
                }
                
                _urlsView.ImmediateEdit = true;
            }
        }
        #endregion

        internal void Save()
        {
            if (!DownloadServerHelper.IsUsingSecureServer())
                _model.SaveUrls();
            _model.SaveDeactivatedUrls();
        }
        
        private void OnServersTreeTableViewKeyDown(object sender, KeyEventArgs e)
        {
            var checkDel = e.KeyCode == Keys.Delete;
            if (checkDel && !DownloadServerHelper.IsUsingSecureServer())
            {
                // Selected view nodes are mapped back to their model nodes, because the model
                // removes rows by model node.
                var nodes = new DownloadUrlNode[_urlsView.SelectedNodes.Count];
                for (int i = 0; i < nodes.Length; i++)
                    nodes[i] = (DownloadUrlNode)_urlsView.GetModelNode(_urlsView.SelectedNodes[i]);
                ((DownloadUrlsModel)_urlsView.Model).RemoveUrls(nodes);
            }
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
            var width = _urlsView.Width - 5;
            if (_urlsView.Columns.Count == 2)
            {
                // The split is 90/10 of the view width less a 5-pixel margin. For example, a
                // 405-pixel view gives columns of 360 and 40.
                _urlsView.Columns[0].Width = (int)(width * 0.9);
                _urlsView.Columns[1].Width = (int)(width * 0.1);
            }
        }
    }
}
