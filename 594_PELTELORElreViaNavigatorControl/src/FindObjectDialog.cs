/*
 * Dialog that lists the objects of a project tree whose names contain the typed text and exposes
 * the chosen one through SelectedObjectNode. Initialize must run before the form loads, because
 * OnLoad calls UpdateResults, which uses the FindResultModel that Initialize creates. Every text
 * change reruns the search, selects the first hit and enables Open.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using Cursors = System.Windows.Forms.Cursors;
using DialogResult = System.Windows.Forms.DialogResult;
using BorderStyle = System.Windows.Forms.BorderStyle;
using Form = System.Windows.Forms.Form;
using Label = System.Windows.Forms.Label;
using ColumnHeaderStyle = System.Windows.Forms.ColumnHeaderStyle;
using EventArgs = System.EventArgs;
using Button = System.Windows.Forms.Button;
using TextBox = System.Windows.Forms.TextBox;

namespace PELTELOR.ElreVia.NavigatorControl
{
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_dropdown_menu_in_standard_views.htm")]
	public class FindObjectDialog : Form
	{
		private System.ComponentModel.IContainer components;
		private TreeTableView _resultView;
		private Label _resultLabel;
		private Button _closeButton;
		private Button _openButton;
		private TextBox _findWhatTextBox;
		private FindResultModel _resultModel;
		/// <summary>
		/// A '\0' value means there is no initial character, so the search box starts empty.
		/// </summary>
		private char _initial;

		public FindObjectDialog()
		{
			InitializeComponent();
		}

		internal void Initialize(TreeTableModel projectModel, char initial)
		{
			_resultModel = new FindResultModel(projectModel);
			_resultView.Model = _resultModel;
			_initial = initial;
		}

		internal ObjectNode SelectedObjectNode
		{
			get
			{
				// Returns null when the selected view node does not map to a FindResultObjectNode.
				// MultiSelect is off, so only the first selected node matters.
				TreeTableViewNode node = (_resultView.SelectedNodes.Count > 0) ? _resultView.SelectedNodes[0] : null;
				FindResultObjectNode result = _resultView.GetModelNode(node) as FindResultObjectNode;
				if (result == null)
				{
					return null;
				}

				return result.ObjectNode;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (_initial != '\0')
			{
				// Setting Text raises TextChanged and runs a search. Select(1, 0) puts the caret
				// after the character, so further typing appends to it.
				_findWhatTextBox.Text = new string(_initial, 1);
				_findWhatTextBox.Select(1, 0);
			}

			_findWhatTextBox.Focus();
			_findWhatTextBox.Select();

			// Needed when no initial character was set, since in that case no TextChanged search
			// has run yet.
			UpdateResults();
		}

		private void UpdateResults()
		{
			try
			{
				_resultView.BeginUpdate();
				Cursor = Cursors.WaitCursor;

				int nResultCount = _resultModel.Find(_findWhatTextBox.Text);
				_resultLabel.Text = string.Format(Strings.ResultCount, nResultCount);

				if (_resultView.Nodes.Count > 0)
				{
					_resultView.Nodes[0].Selected = true;
					_resultView.Nodes[0].Focus(0);
				}

				_openButton.Enabled = (_resultView.Nodes.Count > 0);
			}
			finally
			{
				// Runs even if Find throws, so the cursor and the view's update state are always
				// restored.
				Cursor = Cursors.Default;
				_resultView.EndUpdate();
			}
		}

		private void _findWhatTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateResults();
		}

		private void _resultView_DoubleClick(object sender, EventArgs e)
		{
			// A double-click with nothing selected does nothing; with a selection it closes the
			// dialog with OK, like Open.
			if (_resultView.SelectedNodes.Count > 0)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void _resultView_SelectionChanged(object sender, EventArgs e)
		{
			// Open needs exactly one selected node; UpdateResults also sets this after each
			// search.
			_openButton.Enabled = (_resultView.SelectedNodes.Count == 1);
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindObjectDialog));
			_resultView = new TreeTableView();
			_resultLabel = new Label();
			_closeButton = new Button();
			_openButton = new Button();
			_findWhatTextBox = new TextBox();
			SuspendLayout();
			// 
			// _resultView
			// 
			resources.ApplyResources(_resultView, "_resultView");
			((System.Windows.Forms.Control)_resultView).BackColor = System.Drawing.SystemColors.Window;
			_resultView.BorderStyle = BorderStyle.Fixed3D;
			_resultView.DoNotShrinkColumnsAutomatically = false;
			_resultView.ForceFocusOnClick = false;
			_resultView.GridLines = false;
			_resultView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			_resultView.HideSelection = true;
			_resultView.ImmediateEdit = false;
			_resultView.Indent = 20;
			_resultView.KeepColumnWidthsAdjusted = true;
			_resultView.Model = null;
			_resultView.MultiSelect = false;
			((System.Windows.Forms.Control)_resultView).Name = "_resultView";
			_resultView.OpenEditOnDblClk = false;
			_resultView.ReadOnly = false;
			_resultView.Scrollable = true;
			_resultView.ShowLines = true;
			_resultView.ShowPlusMinus = true;
			_resultView.ShowRootLines = false;
			_resultView.SelectionChanged += _resultView_SelectionChanged;
			((System.Windows.Forms.Control)_resultView).DoubleClick += _resultView_DoubleClick;
			// 
			// _resultLabel
			// 
			resources.ApplyResources(_resultLabel, "_resultLabel");
			_resultLabel.Name = "_resultLabel";
			// 
			// _closeButton
			// 
			resources.ApplyResources(_closeButton, "_closeButton");
			_closeButton.DialogResult = DialogResult.Cancel;
			_closeButton.Name = "_closeButton";
			_closeButton.UseVisualStyleBackColor = true;
			// 
			// _openButton
			// 
			resources.ApplyResources(_openButton, "_openButton");
			_openButton.DialogResult = DialogResult.OK;
			_openButton.Name = "_openButton";
			_openButton.UseVisualStyleBackColor = true;
			// 
			// _findWhatTextBox
			// 
			resources.ApplyResources(_findWhatTextBox, "_findWhatTextBox");
			_findWhatTextBox.Name = "_findWhatTextBox";
			_findWhatTextBox.TextChanged += _findWhatTextBox_TextChanged;
			// 
			// FindObjectDialog
			// 
			AcceptButton = _openButton;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = _closeButton;
			Controls.Add(_findWhatTextBox);
			Controls.Add(_openButton);
			Controls.Add(_closeButton);
			Controls.Add(_resultView);
			Controls.Add(_resultLabel);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FindObjectDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
