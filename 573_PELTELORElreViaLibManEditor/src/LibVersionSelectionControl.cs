using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// *View* to select a specific version for a given set of "Library Versions".
	/// </summary>
	public class LibVersionSelectionControl : UserControl, IVersionSelectionControl2, IVersionSelectionControl, ILibVersionSelectionModelListener
	{
	   /// <summary>
	   /// Listener (controller) receiving the requests of this view.
	   /// </summary>
	   private readonly ILibVersionSelectionViewListener _viewListener;

		/// <summary>
		/// Provide GUID of <see cref="VersionSelectionControlProvider.GUID">control provider</see>.
		/// </summary>
		public Guid Provider
		{
			get
			{
				return VersionSelectionControlProvider.GUID;
			}
		}

		/// <summary>
		/// Sets the table model of the view.
		/// </summary>
		public void SetTableModel(ITreeTableModel tableModel)
		{
			// Setting the model replaces the rows shown in the view.
			_treeTableView.Model = tableModel;
		}



		/// <summary>
		/// Asks the controller whether newer versions exist; the flag is passed on unchanged.
		/// </summary>
		public bool NewVersionAvailable(bool bAutomaticUpdate)
		{
			return _viewListener.NewVersionAvailable(bAutomaticUpdate);
		}

	   public void Initialize()
	   {
	      _viewListener.Initialize();
	   }


		/// <summary>
		/// Saves the versions assigned to libraries in the library manager.
		/// </summary>
		public void Save()
		{
			_viewListener.Save();
		}

		public void Cancel()
		{
			_viewListener.Cancel();
		}

		public Dictionary<string, string> SetAllItemsToNewestVersion()
		{
			return _viewListener.SetAllItemsToNewestVersion();
		}


		/// <summary>
		/// Shows the given hint.
		/// </summary>
		public void ShowHint(string stHint)
		{
			_noteLabel.Text = stHint;
		}


	   /// <summary>
	   /// Ends the editing of all nodes.
	   /// </summary>
	   public void FinalizeEditingAction()
		{
			// Ends editing of column 3 for each top-level node only; child nodes are not visited.
			for (var i = 0; i < _treeTableView.Nodes.Count; i++)
		{
				_treeTableView.Nodes[i].EndEdit(3, false);
			}
		}


		#region Constructor, dispose pattern

		public LibVersionSelectionControl()
		{
			InitializeComponent();
			// The controller is created after InitializeComponent because it receives this view
			// and may access its controls.
			_viewListener = new LibVersionSelectionController(this);
		}
		private System.ComponentModel.IContainer components = null;
		private TreeTableView _treeTableView;
		private Label label1;
		private Label _noteLabel;
      /// <summary>
      /// Release managed ressources.
      /// </summary>
      /// <param name="disposing"></param>
      [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Reviewed")]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibVersionSelectionControl));
			this._treeTableView = new TreeTableView();
			this.label1 = new Label();
			this._noteLabel = new Label();
			this.SuspendLayout();
			//
			// _treeTableView
			//
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = false;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.OpenEditOnDblClk = true;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = false;
			this._treeTableView.ShowPlusMinus = false;
			this._treeTableView.ShowRootLines = false;
			//
			// label1
			//
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			//
			// _noteLabel
			//
			resources.ApplyResources(this._noteLabel, "_noteLabel");
			this._noteLabel.BackColor = System.Drawing.SystemColors.Info;
			this._noteLabel.BorderStyle = BorderStyle.FixedSingle;
			this._noteLabel.ForeColor = System.Drawing.Color.Blue;
			this._noteLabel.Name = "_noteLabel";
			//
			// LibVersionSelectionControl
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._noteLabel);
			this.Controls.Add(this._treeTableView);
			this.Controls.Add(this.label1);
			this.MinimumSize = new System.Drawing.Size(580, 486);
			this.Name = "LibVersionSelectionControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
