/*
 * Lets the user type a search text, shows matching libraries in a FulltextSearchControl and
 * returns the chosen display name through SelectedLibrary. Every text change reruns the search
 * with LibraryFilter, and every search or selection change refreshes SelectedLibrary and the Open
 * button, which is enabled only while a library is selected. Double-clicking a result accepts it
 * the same way as Open.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System;

namespace PELTELOR.ElreVia.LibManEditor
{
   public class FindLibraryDialog2 : Form
   {
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.TextBox _findWhatTextBox;
      private System.Windows.Forms.Button _openButton;
      private System.Windows.Forms.Button _closeButton;
      private FulltextSearchControl _resultView;

      public FindLibraryDialog2()
      {
         InitializeComponent();
      }

      internal string[] LibraryFilter { get; set; }

      internal string SelectedLibrary { get; private set; }

      /// <summary>
      /// Runs the search once at load, so the list is filled from the initial text before the user
      /// types anything.
      /// </summary>
      protected override void OnLoad(System.EventArgs e)
      {
         base.OnLoad(e);
         _findWhatTextBox.Focus();
         _findWhatTextBox.Select();
         UpdateResults();
      }

      private void UpdateResults()
      {
         _resultView.SetFulltextSearchString(_findWhatTextBox.Text, LibraryFilter);
         UpdateControlStates();
      }

      private void UpdateControlStates()
      {
         SelectedLibrary = _resultView.SelectedDisplayName;
         _openButton.Enabled = SelectedLibrary != null;
      }

      private void _findWhatTextBox_TextChanged(object sender, System.EventArgs e)
      {
         UpdateResults();
      }

      private void OnListDoubleClick(object sender, System.EventArgs e)
      {
         UpdateControlStates();
         if (_openButton.Enabled)
         {
            DialogResult = DialogResult.OK;
            Close();
         }
      }

      private void OnSelectionChanged(object sender, System.EventArgs e)
      {
         UpdateControlStates();
      }

      /// <summary>
      /// Stops any running search; the button's Cancel DialogResult is what closes the dialog when
      /// it is shown modally.
      /// </summary>
      private void OnCloseButtonClick(object sender, EventArgs e)
      {
         _resultView.Cancel();
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindLibraryDialog2));
         this._findWhatTextBox = new System.Windows.Forms.TextBox();
         this._openButton = new System.Windows.Forms.Button();
         this._closeButton = new System.Windows.Forms.Button();
         this._resultView = new PELTELOR.ElreVia.LibManEditor.FulltextSearchControl();
         this.SuspendLayout();
         // 
         // _findWhatTextBox
         // 
         resources.ApplyResources(this._findWhatTextBox, "_findWhatTextBox");
         this._findWhatTextBox.Name = "_findWhatTextBox";
         this._findWhatTextBox.TextChanged += new System.EventHandler(this._findWhatTextBox_TextChanged);
         // 
         // _openButton
         // 
         resources.ApplyResources(this._openButton, "_openButton");
         this._openButton.DialogResult = System.Windows.Forms.DialogResult.OK;
         this._openButton.Name = "_openButton";
         this._openButton.UseVisualStyleBackColor = true;
         // 
         // _closeButton
         // 
         resources.ApplyResources(this._closeButton, "_closeButton");
         this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this._closeButton.Name = "_closeButton";
         this._closeButton.UseVisualStyleBackColor = true;
         this._closeButton.Click += new System.EventHandler(this.OnCloseButtonClick);
         // 
         // _resultView
         // 
         resources.ApplyResources(this._resultView, "_resultView");
         this._resultView.Name = "_resultView";
         this._resultView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
         this._resultView.ListDoubleClick += new System.EventHandler(this.OnListDoubleClick);
         // 
         // FindLibraryDialog2
         // 
         this.AcceptButton = this._openButton;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this._closeButton;
         this.Controls.Add(this._resultView);
         this.Controls.Add(this._findWhatTextBox);
         this.Controls.Add(this._openButton);
         this.Controls.Add(this._closeButton);
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "FindLibraryDialog2";
         this.ShowIcon = false;
         this.ShowInTaskbar = false;
         this.ResumeLayout(false);
         this.PerformLayout();

      }
   }
}
