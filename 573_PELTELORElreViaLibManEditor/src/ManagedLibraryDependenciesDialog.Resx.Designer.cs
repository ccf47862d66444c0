using System;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using PELTELOR.ElreVia.LibManEditor.TestAutomation;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Dialog showing the libraries a library depends on.
	/// </summary>
   [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_library_repository.htm"), AssociatedOnlineHelpTopicAttribute("core.LibManObject.Installation.chm::/library_repository.htm")]
   public class ManagedLibraryDependenciesDialog : System.Windows.Forms.Form
	{
      private TreeTableView _libraryListView;
      private System.Windows.Forms.Label _libraryListLabel;
      private System.Windows.Forms.Button _closeButton;
      private System.Windows.Forms.Label _divider;
      private System.Windows.Forms.Button _detailsButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
      /// <summary>
      /// Creates the dialog displaying the dependencies of a library.
      /// </summary>
      public ManagedLibraryDependenciesDialog()
      {
         //
         // Required for Windows Form Designer support
         //
         InitializeComponent();
      }

      /// <summary>
      /// Sets the library whose dependencies are displayed.
      /// </summary>
      /// <param name="managedLibrary">The library to display the dependencies of.</param>
      public void Initialize(IManagedLibrary managedLibrary)
      {
	      if (managedLibrary == null)
	      { throw new ArgumentNullException("managedLibrary"); }

	      Text = string.Format("{0} - {1}", Text, managedLibrary.DisplayName);
         _libraryListView.Model = new ManagedLibraryDepModel(managedLibrary);
      }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

	   protected override void OnLoad(EventArgs e)
	   {
		   base.OnLoad(e);

		   _libraryListView.ExpandAll();
		}


	   /// <summary>
	   /// Determines the library of the selected node and its repository.
	   /// </summary>
	   private void GetSelection(out IManagedLibrary library, out IManagedLibraryRepository repos)
		{
			if (_libraryListView.SelectedNodes.Count == 1)
			{
				var node = _libraryListView.GetModelNode(_libraryListView.SelectedNodes[0]) as ManagedLibraryDepNode;
				System.Diagnostics.Debug.Assert(node != null);

				if (!node.DisplayName.StartsWith("#"))
				{
					library = APEnvironment.ManagedLibraryMgr.FindLibrary(node.DisplayName, out repos);
				}
				else
				{
					library = null;
					repos = null;
				}
			}
			else
			{
				library = null;
				repos = null;
			}
      }


	   /// <summary>
	   /// Required method for Designer support - do not modify the contents of this method with the code editor.
	   /// </summary>
	   private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManagedLibraryDependenciesDialog));
         this._libraryListView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
         this._libraryListLabel = new System.Windows.Forms.Label();
         this._closeButton = new System.Windows.Forms.Button();
         this._divider = new System.Windows.Forms.Label();
         this._detailsButton = new System.Windows.Forms.Button();
         this.SuspendLayout();
         //
         // _libraryListView
         //
         this._libraryListView.AccessibleDescription = null;
         this._libraryListView.AccessibleName = null;
         resources.ApplyResources(this._libraryListView, "_libraryListView");
         this._libraryListView.BackColor = System.Drawing.SystemColors.Window;
         this._libraryListView.BackgroundImage = null;
         this._libraryListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this._libraryListView.DoNotShrinkColumnsAutomatically = false;
         this._libraryListView.Font = null;
         this._libraryListView.GridLines = false;
         this._libraryListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
         this._libraryListView.HideSelection = false;
         this._libraryListView.ImmediateEdit = false;
         this._libraryListView.Indent = 20;
         this._libraryListView.KeepColumnWidthsAdjusted = true;
         this._libraryListView.Model = null;
         this._libraryListView.MultiSelect = false;
         this._libraryListView.Name = "_libraryListView";
         this._libraryListView.OpenEditOnDblClk = false;
         this._libraryListView.Scrollable = true;
         this._libraryListView.ShowLines = true;
         this._libraryListView.ShowPlusMinus = true;
         this._libraryListView.ShowRootLines = true;
         this._libraryListView.SelectionChanged += new System.EventHandler(this.OnLibraryListViewSelectionChanged);
         //
         // _libraryListLabel
         //
         this._libraryListLabel.AccessibleDescription = null;
         this._libraryListLabel.AccessibleName = null;
         resources.ApplyResources(this._libraryListLabel, "_libraryListLabel");
         this._libraryListLabel.Font = null;
         this._libraryListLabel.Name = "_libraryListLabel";
         //
         // _closeButton
         //
         this._closeButton.AccessibleDescription = null;
         this._closeButton.AccessibleName = null;
         resources.ApplyResources(this._closeButton, "_closeButton");
         this._closeButton.BackgroundImage = null;
         this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
         this._closeButton.Font = null;
         this._closeButton.Name = "_closeButton";
         //
         // _divider
         //
         this._divider.AccessibleDescription = null;
         this._divider.AccessibleName = null;
         resources.ApplyResources(this._divider, "_divider");
         this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this._divider.Font = null;
         this._divider.Name = "_divider";
         //
         // _detailsButton
         //
         this._detailsButton.AccessibleDescription = null;
         this._detailsButton.AccessibleName = null;
         resources.ApplyResources(this._detailsButton, "_detailsButton");
         this._detailsButton.BackgroundImage = null;
         this._detailsButton.Font = null;
         this._detailsButton.Name = "_detailsButton";
         this._detailsButton.Click += new System.EventHandler(this.OnDetailsButtonClick);
         //
         // ManagedLibraryDependenciesDialog
         //
         this.AcceptButton = this._closeButton;
         this.AccessibleDescription = null;
         this.AccessibleName = null;
         resources.ApplyResources(this, "$this");
         this.BackgroundImage = null;
         this.CancelButton = this._closeButton;
         this.Controls.Add(this._detailsButton);
         this.Controls.Add(this._closeButton);
         this.Controls.Add(this._divider);
         this.Controls.Add(this._libraryListView);
         this.Controls.Add(this._libraryListLabel);
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "ManagedLibraryDependenciesDialog";
         this.ShowInTaskbar = false;
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      /// <summary>
      /// Opens the details dialog for the selected library.
      /// </summary>
      private void OnDetailsButtonClick(object sender, System.EventArgs e)
      {
         IManagedLibrary library;
         IManagedLibraryRepository repos;
         GetSelection(out library, out repos);

         System.Diagnostics.Debug.Assert(library != null);
         System.Diagnostics.Debug.Assert(repos != null);

         ModalDialogManager.Instance.CreateManagedManagedLibraryDetailsDialog(
            (dialog) =>
            {
               dialog.Initialize(library, repos, Guid.Empty);
               dialog.ShowDialog(this);
            });
      }

      /// <summary>
      /// Enables the details button if the selected library is available.
      /// </summary>
      private void OnLibraryListViewSelectionChanged(object sender, System.EventArgs e)
      {
         IManagedLibrary library;
         IManagedLibraryRepository repos;
         GetSelection(out library, out repos);

         _detailsButton.Enabled = library != null && repos != null;
      }
	}
}
