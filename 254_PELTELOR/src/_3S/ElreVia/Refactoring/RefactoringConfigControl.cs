namespace _3S.ElreVia.Refactoring {
	using PELTELOR.ElreVia.ImplementationObject;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;

	/// <summary>
	/// The options editor of the refactoring plugin.
	/// Creates the controls (<see cref="System.Windows.Forms.CheckBox"/>es with details) to manage the operations on automatic elements.
	/// </summary>
	public class RefactoringConfigControl : UserControl {
		/// <summary>
		/// Creates a RefactoringConfigControl that can be rendered as page in the ElreVia property view.
		/// </summary>
		public RefactoringConfigControl() {
			InitializeComponent();
		}

		#region OVERRIDDEN
		/// <summary>
		/// Creates the contained controls
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Stops here in design mode, so the designer never reaches the environment or the
			// option storage.
			if (DesignMode) return;
			// 
			// _checkBoxPreview
			// 
			this._checkBoxPreview.Checked = Options.PreviewRefactoringChanges;
			//
			// _languageComboBox
			//
			this._languageComboBox.DataSource = Common.Configuration.AvailableImplementationFactories;
			// Overrides the DisplayMember set in InitializeComponent.
			this._languageComboBox.DisplayMember = "Name";
			// Set after DataSource, since the item has to be found in the bound list.
			this._languageComboBox.SelectedItem = Common.Configuration.LanguageForCreatedImplementations;

			//generate the list of operations grouped by context
			int tabIndex = 1;
			// The templates supply position and style. Each new control advances top by its
			// height, so entries stack downwards.
			int top = _labelTemplate.Top;
			// Sorted by Description, so the order follows the shown text, not the ids.
			List<IAutomaticRefactoringOperationContext> contexts = Common.Configuration.DefinedAutomaticRefactoringContexts.ToList();
			contexts.Sort((IAutomaticRefactoringOperationContext a, IAutomaticRefactoringOperationContext b) => a.Description.CompareTo(b.Description));
			foreach (var context in contexts) {
				var idList = new List<Guid>(context.AvailableOperations);
				// Contexts without available operations get no heading.
				if (!idList.Any())
					continue;

				//create a Label for the context
				var label = new Label {
					Font = _labelTemplate.Font,
					Margin = _labelTemplate.Margin,
					Visible = true,
					Text = context.Description,
					TabIndex = tabIndex++,
					Top = top,
					Left = _labelTemplate.Left,
					Anchor = _labelTemplate.Anchor,
					Padding = _labelTemplate.Padding,
					AutoSize = true
				};
				_operationsListingPanel.Controls.Add(label);
				top += label.Height;

				//create a Checkbox for every available operation in the current context
				List<IAutomaticRefactoringOperationInfo> operations = idList.Select(Common.Configuration.OperationByGuid).Where(o => (o != null)).ToList();
				operations.Sort((IAutomaticRefactoringOperationInfo a, IAutomaticRefactoringOperationInfo b) => a.Description.CompareTo(b.Description));
				foreach (var operation in operations) {

					// Tag carries the context/operation pair that Validate reads back. Tab indices
					// run on across headings and boxes.
					var box = new CheckBox {
						Margin = _checkBoxTemplate.Margin,
						Text = operation.Description,
						Tag = Tuple.Create(context, operation),
						Checked = Common.Configuration.IsEnabled(context, operation),
						TabIndex = tabIndex++,
						Top = top,
						Left = _checkBoxTemplate.Left,
						Anchor = _checkBoxTemplate.Anchor,
						Padding = _checkBoxTemplate.Padding,
						AutoSize = true
					};
					// Only boxes in this list are saved; the templates are never added to it.
					_operationCheckBoxes.Add(box);
					_operationsListingPanel.Controls.Add(box);
					top += box.Height;
				}
			}
		}


		/// <summary>
		/// Saves all information entered in this editor and validates the entries.
		/// </summary>
		/// <param name="stMessage">Will be filled with text information if validation fails.</param>
		/// <param name="failedControl">Will be filled with a reference to the offending GUI element.</param>
		/// <returns>Whether validation was successful. All required GUI fields are stored even if validation returns false.</returns>
		internal bool Validate(ref string stMessage, ref Control failedControl) {
			//store the page setting
			Options.PreviewRefactoringChanges = this._checkBoxPreview.Checked;

			//store the language-selection
			var factory = this._languageComboBox.SelectedItem as IImplementationObjectFactory;
			if (factory != null) {
				Common.Configuration.LanguageForCreatedImplementations = factory;
				//store the operation-modes					
				foreach (var box in this._operationCheckBoxes) {
					var tag = box.Tag as Tuple<IAutomaticRefactoringOperationContext, IAutomaticRefactoringOperationInfo>;
					Trace.Assert(tag != null);
					Common.Configuration.SetEnabled(tag.Item1, tag.Item2, box.Checked);
				}
			}

			// Nothing is validated. stMessage and failedControl are left as passed, and the result
			// is always true.
			return true;
		}
		#endregion



		#region CHILD CONTROLS
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox _operationsGroupBox;
		private System.Windows.Forms.Label _languageLabel;
		private System.Windows.Forms.ComboBox _languageComboBox;
		private System.Windows.Forms.Panel _operationsListingPanel;
		private readonly List<System.Windows.Forms.CheckBox> _operationCheckBoxes = new List<System.Windows.Forms.CheckBox>();
		private System.Windows.Forms.Label _labelTemplate;
		private System.Windows.Forms.CheckBox _checkBoxTemplate;
		private System.Windows.Forms.CheckBox _checkBoxPreview;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RefactoringConfigControl));
			this._operationsGroupBox = new System.Windows.Forms.GroupBox();
			this._operationsListingPanel = new System.Windows.Forms.Panel();
			this._labelTemplate = new System.Windows.Forms.Label();
			this._checkBoxTemplate = new System.Windows.Forms.CheckBox();
			this._languageLabel = new System.Windows.Forms.Label();
			this._languageComboBox = new System.Windows.Forms.ComboBox();
			this._checkBoxPreview = new System.Windows.Forms.CheckBox();
			this._operationsGroupBox.SuspendLayout();
			this._operationsListingPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _operationsGroupBox
			// 
			resources.ApplyResources(this._operationsGroupBox, "_operationsGroupBox");
			this._operationsGroupBox.Controls.Add(this._operationsListingPanel);
			this._operationsGroupBox.Name = "_operationsGroupBox";
			this._operationsGroupBox.TabStop = false;
			// 
			// _operationsListingPanel
			// 
			resources.ApplyResources(this._operationsListingPanel, "_operationsListingPanel");
			this._operationsListingPanel.Controls.Add(this._labelTemplate);
			this._operationsListingPanel.Controls.Add(this._checkBoxTemplate);
			this._operationsListingPanel.Name = "_operationsListingPanel";
			// 
			// _labelTemplate
			// 
			resources.ApplyResources(this._labelTemplate, "_labelTemplate");
			this._labelTemplate.Name = "_labelTemplate";
			// 
			// _checkBoxTemplate
			// 
			resources.ApplyResources(this._checkBoxTemplate, "_checkBoxTemplate");
			this._checkBoxTemplate.Name = "_checkBoxTemplate";
			this._checkBoxTemplate.UseVisualStyleBackColor = true;
			// 
			// _languageLabel
			// 
			resources.ApplyResources(this._languageLabel, "_languageLabel");
			this._languageLabel.Name = "_languageLabel";
			// 
			// _languageComboBox
			// 
			resources.ApplyResources(this._languageComboBox, "_languageComboBox");
			this._languageComboBox.DisplayMember = "Descriptions";
			this._languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._languageComboBox.Name = "_languageComboBox";
			// 
			// _checkBoxPreview
			// 
			resources.ApplyResources(this._checkBoxPreview, "_checkBoxPreview");
			this._checkBoxPreview.Checked = true;
			this._checkBoxPreview.CheckState = System.Windows.Forms.CheckState.Checked;
			this._checkBoxPreview.Name = "_checkBoxPreview";
			this._checkBoxPreview.UseVisualStyleBackColor = true;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._checkBoxPreview);
			this.Controls.Add(this._languageComboBox);
			this.Controls.Add(this._languageLabel);
			this.Controls.Add(this._operationsGroupBox);
			this.Name = "RefactoringConfigControl";
			this._operationsGroupBox.ResumeLayout(false);
			this._operationsGroupBox.PerformLayout();
			this._operationsListingPanel.ResumeLayout(false);
			this._operationsListingPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
