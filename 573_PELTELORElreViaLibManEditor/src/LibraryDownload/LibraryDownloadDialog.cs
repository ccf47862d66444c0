/*
 * Shows the libraries that are not available, lets the user tick rows, start a download, cancel or
 * uninstall, and shows progress. The form is a thin view. The constructor creates a
 * LibraryDownloadController with this form as its listener and hands it the libraries, project
 * handle and guid. The controller then drives the controls through the
 * ILibraryDownloadModelListener methods. Clicks on the tree and the buttons go straight to the
 * controller, and destroying the window handle tells the controller to release its resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.LibraryDownload
{
	/// <summary>
	/// Dialog for downloading and installing missing libraries.
	/// </summary>
	public class LibraryDownloadDialog : System.Windows.Forms.Form, ILibraryDownloadModelListener
	{
		#region private fields

		private System.Windows.Forms.Button			_closeButton;
		private System.Windows.Forms.Button			_downloadButton;
		/// <summary>
		/// The controller, seen only through the view-listener interface; every user action is
		/// forwarded to it.
		/// </summary>
		private ILibraryDownloadViewListener		_libraryDownloadViewListener = null;
	    private System.ComponentModel.IContainer	components;
		private System.Windows.Forms.ProgressBar	_progressBar;
		private TreeTableView						_libraryView;
		private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button         _uninstallButton;

        #endregion
        #region ctor/dtor

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="unavailableLibraries">The libraries that are not available.</param>
        /// <param name="iProjectHandle">The handle of the project.</param>
        /// <param name="gdLibManObject">The guid of the library manager object.</param>
        internal LibraryDownloadDialog(IEnumerable<ILibraryDownloadItem> unavailableLibraries, int iProjectHandle, Guid gdLibManObject)
		{
			// The controls are created before the controller is built and given this form, so they
			// exist by the time it can call back.
			InitializeComponent();
			
			//
			//	build presentation model and give to view
			//
            _libraryDownloadViewListener = new LibraryDownloadController(this, false);
			_libraryDownloadViewListener.Initialize( unavailableLibraries, iProjectHandle, gdLibManObject);

            // register resize event
            this.SizeChanged += OnLibraryDownloadDialogSizeChanged;

            CenterToParent();
        }
        #endregion
        #region overrides

        /// <summary>
        /// The base handler runs before the controller is notified.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Request from .net, not to show Exception when Dialog is Canceled.
            // PresentationLayerDestroyed disposes the Downloader and the
            // IFtpObject of LibManModel!
            base.OnHandleDestroyed(e);

            // forward the event to presentation layer
            _libraryDownloadViewListener.PresentationLayerDestroyed();
        }
        #endregion

        /// <summary>
        /// Yields the rows a checkbox click should change. If the clicked row is part of the
        /// selection, every selected row is included; otherwise only the clicked row is. View rows
        /// whose model node is not a LibraryDownloadNode are skipped. As an iterator, it does
        /// nothing until the caller enumerates it.
        /// </summary>
        private IEnumerable<LibraryDownloadNode> GetSelectedNodes(TreeTableViewNode viewNode)
        {
            if (viewNode.Selected)
            {
                foreach (TreeTableViewNode node in _libraryView.SelectedNodes)
                {
                    LibraryDownloadNode ldn = _libraryView.GetModelNode(node) as LibraryDownloadNode;
                    if (ldn != null)
                    {
                        yield return ldn;
                    }
                }
            }
            else
            {
                // only 1 node
                LibraryDownloadNode ldn = _libraryView.GetModelNode(viewNode) as LibraryDownloadNode;
                if (ldn != null)
                {
                    yield return ldn;
                }
            }
        }

        private void OnLibraryDownloadDialogSizeChanged(object sender, EventArgs e)
        {
            // Keeps 25 pixels out and splits the rest 27/15/58 percent across the library, state
            // and URL columns. For example, a 525-pixel view leaves 500, which gives widths of
            // 135, 75 and 290.
            float columnWidthSum = _libraryView.Width - 25;

            _libraryView.Columns[0].Width = (int)(27.0 * columnWidthSum / 100.0);
            _libraryView.Columns[1].Width = (int)(15.0 * columnWidthSum / 100.0);
            _libraryView.Columns[2].Width = (int)(58.0 * columnWidthSum / 100.0);
        }

		#region Event handlers

        /// <summary>
        /// Only a left click on a row counts as a possible checkbox toggle; other clicks are not
        /// handled here.
        /// </summary>
        private void OnLibrariesViewMouseDown(object sender, MouseEventArgs e)
        {
            TreeTableViewNode viewNode = _libraryView.GetNodeAt(e.X, e.Y);
            if ((viewNode != null) && (e.Button == MouseButtons.Left))
            {
                Rectangle rect = viewNode.GetBounds(0, CellBoundsPortion.FullContent);
                // The checkbox hit area is the first 20 pixels of column 0, where
                // LibraryDownloadNode draws its checked or unchecked image.
                Rectangle rectCheckBox = new Rectangle(rect.X, rect.Y, 20, rect.Height);
                if (rectCheckBox.Contains(e.X, e.Y))
                {
                    try
                    {
                        // Begin/EndUpdate stops a repaint for each row, and the finally block
                        // makes sure painting resumes even if the controller throws.
                        _libraryView.BeginUpdate();

                        ITreeTableNode node = _libraryView.GetModelNode(viewNode);
                        // _bChecked
                        bool bChecked = !_libraryDownloadViewListener.IsSelected(node as LibraryDownloadNode);
                        // get nodes selected
                        var selectedNodes = GetSelectedNodes(viewNode);

                        // The new state is the inverse of the clicked row's own state and is
                        // applied to every row from GetSelectedNodes, so a mixed multi-selection
                        // ends up all checked or all unchecked.
                        _libraryDownloadViewListener.SetSelected( selectedNodes, bChecked );
                    }
                    finally
                    {
                        _libraryView.EndUpdate();
                    }
                }
            }
        }

        private void OnStartDownloadButtonClick(object sender, EventArgs e)
		{
            try
            {
                // the {Download, Install and Reselect} compound action may take some time
                // implement as little as possible in presentation layer
                Cursor = Cursors.WaitCursor;
                _libraryDownloadViewListener.DownloadMissingLibrariesCompoundAction();
			}
            finally
            {
                // Restored in finally so that an exception from the controller does not leave the
                // wait cursor showing.
                Cursor = Cursors.Default;
            }
		}

        private void OnCancelButtonClick(object sender, EventArgs e)
		{
            _libraryDownloadViewListener.CancelDownload();
        }

        private void OnUninstallButtonClick(object sender, EventArgs e)
        {
            try
            {
                // the uninstallation may take some time
                // implement as little code in the presentation layer as possible
                Cursor = Cursors.WaitCursor;
                _libraryDownloadViewListener.Uninstall();
            }
            finally
            {
                // Same cursor handling as the download button, for the same reason.
                Cursor = Cursors.Default;
            }
        }

        #endregion
        #region ILibraryDownloadModelListener implementation

        /// <summary>
        /// Binds the model to the view and gives the model a reference back to the view, which the
        /// model's OnDownloadStateChanged uses to scroll a changed row into view.
        /// </summary>
        public void SetTableModel(LibraryDownloadTreeModel tableModel)
		{
			_libraryView.Model = tableModel;

			//model need TreeTableView to raise ModelChanged during download
			tableModel.TreeTableView = _libraryView;
		}

		/// <summary>
		/// Maps a logical position to one control. Any position not handled in the switch is
		/// ignored.
		/// </summary>
		public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
		{
            switch (eEditorPosition)
            {
                case EEditorPosition.StartDownload:
                    _downloadButton.Enabled = bEnable;
                    break;

                case EEditorPosition.CancelDownload:
                    _cancelButton.Enabled = bEnable;
                    break;

                case EEditorPosition.Uninstall:
                    _uninstallButton.Enabled = bEnable;
                    break;

                case EEditorPosition.ProgressIndicator:
                    _progressBar.Enabled = bEnable;
                    break;

                case EEditorPosition.Close:
                    _closeButton.Enabled = bEnable;
                    break;
            }
        }

		/// <summary>
		/// Same mapping as SetEnabled, applied to visibility instead.
		/// </summary>
		public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
		{
            switch (eEditorPosition)
            {
                case EEditorPosition.StartDownload:
                    _downloadButton.Visible = bVisible;
                    break;

                case EEditorPosition.CancelDownload:
                    _cancelButton.Visible = bVisible;
                    break;

                case EEditorPosition.Uninstall:
                    _uninstallButton.Visible = bVisible;
                    break;

                case EEditorPosition.ProgressIndicator:
                    _progressBar.Visible = bVisible;
                    break;

                case EEditorPosition.Close:
                    _closeButton.Visible = bVisible;
                    break;
            }
        }

        public void TaskProgress( int iProgress )
        {
            // The value must lie within the bar's current Minimum and Maximum, otherwise
            // ProgressBar throws ArgumentOutOfRangeException.
            _progressBar.Value = iProgress;
            // Pumping messages lets the bar repaint and lets clicks such as Cancel be handled
            // while a long call is still running.
            Application.DoEvents();
        }

        /// <summary>
        /// The range is set before the value so the new value is checked against the new bounds;
        /// unlike the one-argument overload, this does not pump messages.
        /// </summary>
        public void TaskProgress(int iValue, int iMinimum, int iMaximum)
        {
            _progressBar.Minimum = iMinimum;
            _progressBar.Maximum = iMaximum;
            _progressBar.Value = iValue;
        }

        /// <summary>
        /// Does nothing when the model node has no row in the view.
        /// </summary>
        public void EnsureVisible(ITreeTableNode node)
		{
            // EnsureVisible
            var viewNode = _libraryView.GetViewNode(node);
            if (viewNode != null)
            {
                viewNode.EnsureVisible(0);
            }
        }

        #endregion
        #region private gui code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// This method is called from the constructor to initialize the form.
        /// Modifications in this method must be reflected in the designer.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryDownloadDialog));
            this._closeButton = new System.Windows.Forms.Button();
            this._downloadButton = new System.Windows.Forms.Button();
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this._libraryView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._cancelButton = new System.Windows.Forms.Button();
            this._uninstallButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._closeButton.Name = "_closeButton";
            // 
            // _downloadButton
            // 
            resources.ApplyResources(this._downloadButton, "_downloadButton");
            this._downloadButton.Name = "_downloadButton";
            this._downloadButton.Click += new System.EventHandler(this.OnStartDownloadButtonClick);
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Name = "_progressBar";
            // 
            // _libraryView
            // 
            this._libraryView.AllowColumnReorder = false;
            resources.ApplyResources(this._libraryView, "_libraryView");
            this._libraryView.AutoRestoreSelection = false;
            this._libraryView.BackColor = System.Drawing.SystemColors.Window;
            this._libraryView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._libraryView.DoNotShrinkColumnsAutomatically = true;
            this._libraryView.ForceFocusOnClick = false;
            this._libraryView.GridLines = false;
            this._libraryView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._libraryView.HideSelection = false;
            this._libraryView.ImmediateEdit = false;
            this._libraryView.Indent = 20;
            this._libraryView.KeepColumnWidthsAdjusted = true;
            this._libraryView.Model = null;
            this._libraryView.MultiSelect = true;
            this._libraryView.Name = "_libraryView";
            this._libraryView.NoSearchStrings = false;
            this._libraryView.OnlyWhenFocused = false;
            this._libraryView.OpenEditOnDblClk = false;
            this._libraryView.ReadOnly = false;
            this._libraryView.Scrollable = true;
            this._libraryView.ShowLines = true;
            this._libraryView.ShowPlusMinus = true;
            this._libraryView.ShowRootLines = false;
            this._libraryView.ToggleOnDblClk = false;
            this._libraryView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnLibrariesViewMouseDown);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // _uninstallButton
            // 
            resources.ApplyResources(this._uninstallButton, "_uninstallButton");
            this._uninstallButton.Name = "_uninstallButton";
            this._uninstallButton.Click += new System.EventHandler(this.OnUninstallButtonClick);
            // 
            // LibraryDownloadDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._uninstallButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._progressBar);
            this.Controls.Add(this._libraryView);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._downloadButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LibraryDownloadDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
