namespace PELTELOR.ElreVia.PrintEngine
{
	partial class PrintOptionControl
	{
		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage _paperTabPage;
		private System.Windows.Forms.Button _optionsButton;
		private System.Windows.Forms.ComboBox _qualityComboBox;
		private System.Windows.Forms.Label _qualityLabel;
		private System.Windows.Forms.ComboBox _sourceComboBox;
		private System.Windows.Forms.Label _sourceLabel;
		private System.Windows.Forms.ComboBox _formatComboBox;
		private System.Windows.Forms.Label _formatLabel;
		private System.Windows.Forms.GroupBox _orientationGroupBox;
		private System.Windows.Forms.RadioButton _portraitRadioButton;
		private System.Windows.Forms.PictureBox _portraitPictureBox;
		private System.Windows.Forms.PictureBox _landscapePictureBox;
		private System.Windows.Forms.RadioButton _landscapeRadioButton;
		private System.Windows.Forms.Button _previewButton;
		private System.Windows.Forms.TabPage _marginsTabPage;
		private System.Windows.Forms.Label _bottomUnitLabel;
		private System.Windows.Forms.Label _rightUnitLabel;
		private System.Windows.Forms.Label _leftUnitLabel;
		private System.Windows.Forms.Label _topUnitLabel;
		private System.Windows.Forms.NumericUpDown _bottomUpDown;
		private System.Windows.Forms.Label _bottomLabel;
		private System.Windows.Forms.NumericUpDown _rightUpDown;
		private System.Windows.Forms.Label _rightLabel;
		private System.Windows.Forms.NumericUpDown _leftUpDown;
		private System.Windows.Forms.NumericUpDown _topUpDown;
		private System.Windows.Forms.Label _topMarginLabel;
		private System.Windows.Forms.Button _optionsButton2;
		private System.Windows.Forms.Button _previewButton2;
		private System.Windows.Forms.TabPage _headerFooterTabPage;
		private System.Windows.Forms.GroupBox _footerGroupBox;
		private HeaderFooterPreviewControl _footerPreviewControl;
		private System.Windows.Forms.Button _footerButton;
		private System.Windows.Forms.GroupBox _headerGroupBox;
		private HeaderFooterPreviewControl _headerPreviewControl;
		private System.Windows.Forms.Button _headerButton;
		private System.Windows.Forms.Button _optionsButton3;
		private System.Windows.Forms.Button _previewButton3;
		private System.Windows.Forms.Label _leftMarginLabel;
		private System.Windows.Forms.TabPage _documentTabPage;
		private System.Windows.Forms.GroupBox _headingsGroupBox;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _headingsTreeTableView;
		private System.Windows.Forms.Button _optionsButton4;
		private System.Windows.Forms.Button _previewButton4;
		private System.Windows.Forms.Button _addLevelButton;
		private System.Windows.Forms.Button _editLevelButton;
		private System.Windows.Forms.Button _removeLevelButton;
		private System.Windows.Forms.GroupBox _tocGroupBox;
		private System.Windows.Forms.Label _tocFontLabel;
		private System.Windows.Forms.TextBox _tocFontTextBox;
		private System.Windows.Forms.Button _tocFontButton;
		private System.Windows.Forms.Label _tocLevelsLabel;
		private System.Windows.Forms.NumericUpDown _tocLevelsUpDown;
		private System.Windows.Forms.FontDialog _fontDialog;
		private System.Windows.Forms.CheckBox _onePagePerObjectCheckBox;
		private System.Windows.Forms.TabPage _titlePageTabPage;
		private System.Windows.Forms.Button _optionsButton5;
		private System.Windows.Forms.Button _previewButton5;
		private System.Windows.Forms.GroupBox _titlePageGroupBox;
		private HeaderFooterPreviewControl _titlePagePreviewControl;
		private System.Windows.Forms.Button _editTitlePageButton;
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintOptionControl));
			this._tabControl = new System.Windows.Forms.TabControl();
			this._paperTabPage = new System.Windows.Forms.TabPage();
			this._optionsButton = new System.Windows.Forms.Button();
			this._qualityComboBox = new System.Windows.Forms.ComboBox();
			this._qualityLabel = new System.Windows.Forms.Label();
			this._sourceComboBox = new System.Windows.Forms.ComboBox();
			this._sourceLabel = new System.Windows.Forms.Label();
			this._formatComboBox = new System.Windows.Forms.ComboBox();
			this._formatLabel = new System.Windows.Forms.Label();
			this._orientationGroupBox = new System.Windows.Forms.GroupBox();
			this._portraitRadioButton = new System.Windows.Forms.RadioButton();
			this._portraitPictureBox = new System.Windows.Forms.PictureBox();
			this._landscapePictureBox = new System.Windows.Forms.PictureBox();
			this._landscapeRadioButton = new System.Windows.Forms.RadioButton();
			this._previewButton = new System.Windows.Forms.Button();
			this._marginsTabPage = new System.Windows.Forms.TabPage();
			this._bottomUnitLabel = new System.Windows.Forms.Label();
			this._rightUnitLabel = new System.Windows.Forms.Label();
			this._leftUnitLabel = new System.Windows.Forms.Label();
			this._topUnitLabel = new System.Windows.Forms.Label();
			this._bottomUpDown = new System.Windows.Forms.NumericUpDown();
			this._bottomLabel = new System.Windows.Forms.Label();
			this._rightUpDown = new System.Windows.Forms.NumericUpDown();
			this._rightLabel = new System.Windows.Forms.Label();
			this._leftUpDown = new System.Windows.Forms.NumericUpDown();
			this._leftMarginLabel = new System.Windows.Forms.Label();
			this._topUpDown = new System.Windows.Forms.NumericUpDown();
			this._topMarginLabel = new System.Windows.Forms.Label();
			this._optionsButton2 = new System.Windows.Forms.Button();
			this._previewButton2 = new System.Windows.Forms.Button();
			this._headerFooterTabPage = new System.Windows.Forms.TabPage();
			this._footerGroupBox = new System.Windows.Forms.GroupBox();
			this._footerPreviewControl = new HeaderFooterPreviewControl();
			this._footerButton = new System.Windows.Forms.Button();
			this._headerGroupBox = new System.Windows.Forms.GroupBox();
			this._headerPreviewControl = new HeaderFooterPreviewControl();
			this._headerButton = new System.Windows.Forms.Button();
			this._optionsButton3 = new System.Windows.Forms.Button();
			this._previewButton3 = new System.Windows.Forms.Button();
			this._documentTabPage = new System.Windows.Forms.TabPage();
			this._onePagePerObjectCheckBox = new System.Windows.Forms.CheckBox();
			this._tocGroupBox = new System.Windows.Forms.GroupBox();
			this._tocLevelsUpDown = new System.Windows.Forms.NumericUpDown();
			this._tocLevelsLabel = new System.Windows.Forms.Label();
			this._tocFontButton = new System.Windows.Forms.Button();
			this._tocFontTextBox = new System.Windows.Forms.TextBox();
			this._tocFontLabel = new System.Windows.Forms.Label();
			this._optionsButton4 = new System.Windows.Forms.Button();
			this._previewButton4 = new System.Windows.Forms.Button();
			this._headingsGroupBox = new System.Windows.Forms.GroupBox();
			this._removeLevelButton = new System.Windows.Forms.Button();
			this._editLevelButton = new System.Windows.Forms.Button();
			this._addLevelButton = new System.Windows.Forms.Button();
			this._headingsTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._titlePageTabPage = new System.Windows.Forms.TabPage();
			this._titlePageGroupBox = new System.Windows.Forms.GroupBox();
			this._titlePagePreviewControl = new HeaderFooterPreviewControl();
			this._editTitlePageButton = new System.Windows.Forms.Button();
			this._optionsButton5 = new System.Windows.Forms.Button();
			this._previewButton5 = new System.Windows.Forms.Button();
			this._fontDialog = new System.Windows.Forms.FontDialog();
			this._tabControl.SuspendLayout();
			this._paperTabPage.SuspendLayout();
			this._orientationGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._portraitPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._landscapePictureBox)).BeginInit();
			this._marginsTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._bottomUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._rightUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._leftUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._topUpDown)).BeginInit();
			this._headerFooterTabPage.SuspendLayout();
			this._footerGroupBox.SuspendLayout();
			this._headerGroupBox.SuspendLayout();
			this._documentTabPage.SuspendLayout();
			this._tocGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._tocLevelsUpDown)).BeginInit();
			this._headingsGroupBox.SuspendLayout();
			this._titlePageTabPage.SuspendLayout();
			this._titlePageGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _tabControl
			// 
			this._tabControl.Controls.Add(this._paperTabPage);
			this._tabControl.Controls.Add(this._marginsTabPage);
			this._tabControl.Controls.Add(this._headerFooterTabPage);
			this._tabControl.Controls.Add(this._documentTabPage);
			this._tabControl.Controls.Add(this._titlePageTabPage);
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// _paperTabPage
			// 
			this._paperTabPage.Controls.Add(this._optionsButton);
			this._paperTabPage.Controls.Add(this._qualityComboBox);
			this._paperTabPage.Controls.Add(this._qualityLabel);
			this._paperTabPage.Controls.Add(this._sourceComboBox);
			this._paperTabPage.Controls.Add(this._sourceLabel);
			this._paperTabPage.Controls.Add(this._formatComboBox);
			this._paperTabPage.Controls.Add(this._formatLabel);
			this._paperTabPage.Controls.Add(this._orientationGroupBox);
			this._paperTabPage.Controls.Add(this._previewButton);
			resources.ApplyResources(this._paperTabPage, "_paperTabPage");
			this._paperTabPage.Name = "_paperTabPage";
			this._paperTabPage.UseVisualStyleBackColor = true;
			// 
			// _optionsButton
			// 
			resources.ApplyResources(this._optionsButton, "_optionsButton");
			this._optionsButton.Name = "_optionsButton";
			this._optionsButton.Click += new System.EventHandler(this.OnOptionsButtonClick);
			// 
			// _qualityComboBox
			// 
			this._qualityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._qualityComboBox, "_qualityComboBox");
			this._qualityComboBox.Name = "_qualityComboBox";
			// 
			// _qualityLabel
			// 
			resources.ApplyResources(this._qualityLabel, "_qualityLabel");
			this._qualityLabel.Name = "_qualityLabel";
			// 
			// _sourceComboBox
			// 
			this._sourceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._sourceComboBox, "_sourceComboBox");
			this._sourceComboBox.Name = "_sourceComboBox";
			// 
			// _sourceLabel
			// 
			resources.ApplyResources(this._sourceLabel, "_sourceLabel");
			this._sourceLabel.Name = "_sourceLabel";
			// 
			// _formatComboBox
			// 
			this._formatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._formatComboBox, "_formatComboBox");
			this._formatComboBox.Name = "_formatComboBox";
			// 
			// _formatLabel
			// 
			resources.ApplyResources(this._formatLabel, "_formatLabel");
			this._formatLabel.Name = "_formatLabel";
			// 
			// _orientationGroupBox
			// 
			this._orientationGroupBox.Controls.Add(this._portraitRadioButton);
			this._orientationGroupBox.Controls.Add(this._portraitPictureBox);
			this._orientationGroupBox.Controls.Add(this._landscapePictureBox);
			this._orientationGroupBox.Controls.Add(this._landscapeRadioButton);
			resources.ApplyResources(this._orientationGroupBox, "_orientationGroupBox");
			this._orientationGroupBox.Name = "_orientationGroupBox";
			this._orientationGroupBox.TabStop = false;
			// 
			// _portraitRadioButton
			// 
			resources.ApplyResources(this._portraitRadioButton, "_portraitRadioButton");
			this._portraitRadioButton.Name = "_portraitRadioButton";
			// 
			// _portraitPictureBox
			// 
			resources.ApplyResources(this._portraitPictureBox, "_portraitPictureBox");
			this._portraitPictureBox.Name = "_portraitPictureBox";
			this._portraitPictureBox.TabStop = false;
			// 
			// _landscapePictureBox
			// 
			resources.ApplyResources(this._landscapePictureBox, "_landscapePictureBox");
			this._landscapePictureBox.Name = "_landscapePictureBox";
			this._landscapePictureBox.TabStop = false;
			// 
			// _landscapeRadioButton
			// 
			resources.ApplyResources(this._landscapeRadioButton, "_landscapeRadioButton");
			this._landscapeRadioButton.Name = "_landscapeRadioButton";
			// 
			// _previewButton
			// 
			resources.ApplyResources(this._previewButton, "_previewButton");
			this._previewButton.Name = "_previewButton";
			this._previewButton.Click += new System.EventHandler(this.OnPreviewButtonClick);
			// 
			// _marginsTabPage
			// 
			this._marginsTabPage.Controls.Add(this._bottomUnitLabel);
			this._marginsTabPage.Controls.Add(this._rightUnitLabel);
			this._marginsTabPage.Controls.Add(this._leftUnitLabel);
			this._marginsTabPage.Controls.Add(this._topUnitLabel);
			this._marginsTabPage.Controls.Add(this._bottomUpDown);
			this._marginsTabPage.Controls.Add(this._bottomLabel);
			this._marginsTabPage.Controls.Add(this._rightUpDown);
			this._marginsTabPage.Controls.Add(this._rightLabel);
			this._marginsTabPage.Controls.Add(this._leftUpDown);
			this._marginsTabPage.Controls.Add(this._leftMarginLabel);
			this._marginsTabPage.Controls.Add(this._topUpDown);
			this._marginsTabPage.Controls.Add(this._topMarginLabel);
			this._marginsTabPage.Controls.Add(this._optionsButton2);
			this._marginsTabPage.Controls.Add(this._previewButton2);
			resources.ApplyResources(this._marginsTabPage, "_marginsTabPage");
			this._marginsTabPage.Name = "_marginsTabPage";
			this._marginsTabPage.UseVisualStyleBackColor = true;
			// 
			// _bottomUnitLabel
			// 
			resources.ApplyResources(this._bottomUnitLabel, "_bottomUnitLabel");
			this._bottomUnitLabel.Name = "_bottomUnitLabel";
			// 
			// _rightUnitLabel
			// 
			resources.ApplyResources(this._rightUnitLabel, "_rightUnitLabel");
			this._rightUnitLabel.Name = "_rightUnitLabel";
			// 
			// _leftUnitLabel
			// 
			resources.ApplyResources(this._leftUnitLabel, "_leftUnitLabel");
			this._leftUnitLabel.Name = "_leftUnitLabel";
			// 
			// _topUnitLabel
			// 
			resources.ApplyResources(this._topUnitLabel, "_topUnitLabel");
			this._topUnitLabel.Name = "_topUnitLabel";
			// 
			// _bottomUpDown
			// 
			this._bottomUpDown.DecimalPlaces = 1;
			this._bottomUpDown.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
			resources.ApplyResources(this._bottomUpDown, "_bottomUpDown");
			this._bottomUpDown.Name = "_bottomUpDown";
			// 
			// _bottomLabel
			// 
			resources.ApplyResources(this._bottomLabel, "_bottomLabel");
			this._bottomLabel.Name = "_bottomLabel";
			// 
			// _rightUpDown
			// 
			this._rightUpDown.DecimalPlaces = 1;
			this._rightUpDown.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
			resources.ApplyResources(this._rightUpDown, "_rightUpDown");
			this._rightUpDown.Name = "_rightUpDown";
			// 
			// _rightLabel
			// 
			resources.ApplyResources(this._rightLabel, "_rightLabel");
			this._rightLabel.Name = "_rightLabel";
			// 
			// _leftUpDown
			// 
			this._leftUpDown.DecimalPlaces = 1;
			this._leftUpDown.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
			resources.ApplyResources(this._leftUpDown, "_leftUpDown");
			this._leftUpDown.Name = "_leftUpDown";
			// 
			// _leftMarginLabel
			// 
			resources.ApplyResources(this._leftMarginLabel, "_leftMarginLabel");
			this._leftMarginLabel.Name = "_leftMarginLabel";
			// 
			// _topUpDown
			// 
			this._topUpDown.DecimalPlaces = 1;
			this._topUpDown.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
			resources.ApplyResources(this._topUpDown, "_topUpDown");
			this._topUpDown.Name = "_topUpDown";
			// 
			// _topMarginLabel
			// 
			resources.ApplyResources(this._topMarginLabel, "_topMarginLabel");
			this._topMarginLabel.Name = "_topMarginLabel";
			// 
			// _optionsButton2
			// 
			resources.ApplyResources(this._optionsButton2, "_optionsButton2");
			this._optionsButton2.Name = "_optionsButton2";
			this._optionsButton2.Click += new System.EventHandler(this.OnOptionsButtonClick);
			// 
			// _previewButton2
			// 
			resources.ApplyResources(this._previewButton2, "_previewButton2");
			this._previewButton2.Name = "_previewButton2";
			this._previewButton2.Click += new System.EventHandler(this.OnPreviewButtonClick);
			// 
			// _headerFooterTabPage
			// 
			this._headerFooterTabPage.Controls.Add(this._footerGroupBox);
			this._headerFooterTabPage.Controls.Add(this._headerGroupBox);
			this._headerFooterTabPage.Controls.Add(this._optionsButton3);
			this._headerFooterTabPage.Controls.Add(this._previewButton3);
			resources.ApplyResources(this._headerFooterTabPage, "_headerFooterTabPage");
			this._headerFooterTabPage.Name = "_headerFooterTabPage";
			this._headerFooterTabPage.UseVisualStyleBackColor = true;
			// 
			// _footerGroupBox
			// 
			this._footerGroupBox.Controls.Add(this._footerPreviewControl);
			this._footerGroupBox.Controls.Add(this._footerButton);
			resources.ApplyResources(this._footerGroupBox, "_footerGroupBox");
			this._footerGroupBox.Name = "_footerGroupBox";
			this._footerGroupBox.TabStop = false;
			// 
			// _footerPreviewControl
			// 
			this._footerPreviewControl.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this._footerPreviewControl, "_footerPreviewControl");
			this._footerPreviewControl.Name = "_footerPreviewControl";
			// 
			// _footerButton
			// 
			resources.ApplyResources(this._footerButton, "_footerButton");
			this._footerButton.Name = "_footerButton";
			this._footerButton.Click += new System.EventHandler(this.OnFooterButtonClick);
			// 
			// _headerGroupBox
			// 
			this._headerGroupBox.Controls.Add(this._headerPreviewControl);
			this._headerGroupBox.Controls.Add(this._headerButton);
			resources.ApplyResources(this._headerGroupBox, "_headerGroupBox");
			this._headerGroupBox.Name = "_headerGroupBox";
			this._headerGroupBox.TabStop = false;
			// 
			// _headerPreviewControl
			// 
			this._headerPreviewControl.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this._headerPreviewControl, "_headerPreviewControl");
			this._headerPreviewControl.Name = "_headerPreviewControl";
			// 
			// _headerButton
			// 
			resources.ApplyResources(this._headerButton, "_headerButton");
			this._headerButton.Name = "_headerButton";
			this._headerButton.Click += new System.EventHandler(this.OnHeaderButtonClick);
			// 
			// _optionsButton3
			// 
			resources.ApplyResources(this._optionsButton3, "_optionsButton3");
			this._optionsButton3.Name = "_optionsButton3";
			this._optionsButton3.Click += new System.EventHandler(this.OnOptionsButtonClick);
			// 
			// _previewButton3
			// 
			resources.ApplyResources(this._previewButton3, "_previewButton3");
			this._previewButton3.Name = "_previewButton3";
			this._previewButton3.Click += new System.EventHandler(this.OnPreviewButtonClick);
			// 
			// _documentTabPage
			// 
			this._documentTabPage.Controls.Add(this._onePagePerObjectCheckBox);
			this._documentTabPage.Controls.Add(this._tocGroupBox);
			this._documentTabPage.Controls.Add(this._optionsButton4);
			this._documentTabPage.Controls.Add(this._previewButton4);
			this._documentTabPage.Controls.Add(this._headingsGroupBox);
			resources.ApplyResources(this._documentTabPage, "_documentTabPage");
			this._documentTabPage.Name = "_documentTabPage";
			this._documentTabPage.UseVisualStyleBackColor = true;
			// 
			// _onePagePerObjectCheckBox
			// 
			resources.ApplyResources(this._onePagePerObjectCheckBox, "_onePagePerObjectCheckBox");
			this._onePagePerObjectCheckBox.Name = "_onePagePerObjectCheckBox";
			// 
			// _tocGroupBox
			// 
			this._tocGroupBox.Controls.Add(this._tocLevelsUpDown);
			this._tocGroupBox.Controls.Add(this._tocLevelsLabel);
			this._tocGroupBox.Controls.Add(this._tocFontButton);
			this._tocGroupBox.Controls.Add(this._tocFontTextBox);
			this._tocGroupBox.Controls.Add(this._tocFontLabel);
			resources.ApplyResources(this._tocGroupBox, "_tocGroupBox");
			this._tocGroupBox.Name = "_tocGroupBox";
			this._tocGroupBox.TabStop = false;
			// 
			// _tocLevelsUpDown
			// 
			resources.ApplyResources(this._tocLevelsUpDown, "_tocLevelsUpDown");
			this._tocLevelsUpDown.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
			this._tocLevelsUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this._tocLevelsUpDown.Name = "_tocLevelsUpDown";
			this._tocLevelsUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// _tocLevelsLabel
			// 
			resources.ApplyResources(this._tocLevelsLabel, "_tocLevelsLabel");
			this._tocLevelsLabel.Name = "_tocLevelsLabel";
			// 
			// _tocFontButton
			// 
			resources.ApplyResources(this._tocFontButton, "_tocFontButton");
			this._tocFontButton.Name = "_tocFontButton";
			this._tocFontButton.Click += new System.EventHandler(this._tocFontButton_Click);
			// 
			// _tocFontTextBox
			// 
			resources.ApplyResources(this._tocFontTextBox, "_tocFontTextBox");
			this._tocFontTextBox.Name = "_tocFontTextBox";
			this._tocFontTextBox.ReadOnly = true;
			// 
			// _tocFontLabel
			// 
			resources.ApplyResources(this._tocFontLabel, "_tocFontLabel");
			this._tocFontLabel.Name = "_tocFontLabel";
			// 
			// _optionsButton4
			// 
			resources.ApplyResources(this._optionsButton4, "_optionsButton4");
			this._optionsButton4.Name = "_optionsButton4";
			this._optionsButton4.Click += new System.EventHandler(this.OnOptionsButtonClick);
			// 
			// _previewButton4
			// 
			resources.ApplyResources(this._previewButton4, "_previewButton4");
			this._previewButton4.Name = "_previewButton4";
			this._previewButton4.Click += new System.EventHandler(this.OnPreviewButtonClick);
			// 
			// _headingsGroupBox
			// 
			this._headingsGroupBox.Controls.Add(this._removeLevelButton);
			this._headingsGroupBox.Controls.Add(this._editLevelButton);
			this._headingsGroupBox.Controls.Add(this._addLevelButton);
			this._headingsGroupBox.Controls.Add(this._headingsTreeTableView);
			resources.ApplyResources(this._headingsGroupBox, "_headingsGroupBox");
			this._headingsGroupBox.Name = "_headingsGroupBox";
			this._headingsGroupBox.TabStop = false;
			// 
			// _removeLevelButton
			// 
			resources.ApplyResources(this._removeLevelButton, "_removeLevelButton");
			this._removeLevelButton.Name = "_removeLevelButton";
			this._removeLevelButton.Click += new System.EventHandler(this._removeLevelButton_Click);
			// 
			// _editLevelButton
			// 
			resources.ApplyResources(this._editLevelButton, "_editLevelButton");
			this._editLevelButton.Name = "_editLevelButton";
			this._editLevelButton.Click += new System.EventHandler(this._editLevelButton_Click);
			// 
			// _addLevelButton
			// 
			resources.ApplyResources(this._addLevelButton, "_addLevelButton");
			this._addLevelButton.Name = "_addLevelButton";
			this._addLevelButton.Click += new System.EventHandler(this._addLevelButton_Click);
			// 
			// _headingsTreeTableView
			// 
			this._headingsTreeTableView.AllowColumnReorder = false;
			this._headingsTreeTableView.AutoRestoreSelection = false;
			this._headingsTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._headingsTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._headingsTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._headingsTreeTableView.ForceFocusOnClick = false;
			this._headingsTreeTableView.GridLines = false;
			this._headingsTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._headingsTreeTableView.HideSelection = false;
			this._headingsTreeTableView.ImmediateEdit = false;
			this._headingsTreeTableView.Indent = 20;
			this._headingsTreeTableView.KeepColumnWidthsAdjusted = true;
			resources.ApplyResources(this._headingsTreeTableView, "_headingsTreeTableView");
			this._headingsTreeTableView.Model = null;
			this._headingsTreeTableView.MultiSelect = false;
			this._headingsTreeTableView.Name = "_headingsTreeTableView";
			this._headingsTreeTableView.NoSearchStrings = false;
			this._headingsTreeTableView.OnlyWhenFocused = false;
			this._headingsTreeTableView.OpenEditOnDblClk = false;
			this._headingsTreeTableView.ReadOnly = false;
			this._headingsTreeTableView.Scrollable = true;
			this._headingsTreeTableView.ShowLines = false;
			this._headingsTreeTableView.ShowPlusMinus = false;
			this._headingsTreeTableView.ShowRootLines = false;
			this._headingsTreeTableView.ToggleOnDblClk = false;
			this._headingsTreeTableView.SelectionChanged += new System.EventHandler(this._headingsTreeTableView_SelectionChanged);
			this._headingsTreeTableView.DoubleClick += new System.EventHandler(this._headingsTreeTableView_DoubleClick);
			// 
			// _titlePageTabPage
			// 
			this._titlePageTabPage.Controls.Add(this._titlePageGroupBox);
			this._titlePageTabPage.Controls.Add(this._optionsButton5);
			this._titlePageTabPage.Controls.Add(this._previewButton5);
			resources.ApplyResources(this._titlePageTabPage, "_titlePageTabPage");
			this._titlePageTabPage.Name = "_titlePageTabPage";
			this._titlePageTabPage.UseVisualStyleBackColor = true;
			// 
			// _titlePageGroupBox
			// 
			this._titlePageGroupBox.Controls.Add(this._titlePagePreviewControl);
			this._titlePageGroupBox.Controls.Add(this._editTitlePageButton);
			resources.ApplyResources(this._titlePageGroupBox, "_titlePageGroupBox");
			this._titlePageGroupBox.Name = "_titlePageGroupBox";
			this._titlePageGroupBox.TabStop = false;
			// 
			// _titlePagePreviewControl
			// 
			this._titlePagePreviewControl.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this._titlePagePreviewControl, "_titlePagePreviewControl");
			this._titlePagePreviewControl.Name = "_titlePagePreviewControl";
			// 
			// _editTitlePageButton
			// 
			resources.ApplyResources(this._editTitlePageButton, "_editTitlePageButton");
			this._editTitlePageButton.Name = "_editTitlePageButton";
			this._editTitlePageButton.Click += new System.EventHandler(this.OnTitlePageButtonClick);
			// 
			// _optionsButton5
			// 
			resources.ApplyResources(this._optionsButton5, "_optionsButton5");
			this._optionsButton5.Name = "_optionsButton5";
			this._optionsButton5.Click += new System.EventHandler(this.OnOptionsButtonClick);
			// 
			// _previewButton5
			// 
			resources.ApplyResources(this._previewButton5, "_previewButton5");
			this._previewButton5.Name = "_previewButton5";
			this._previewButton5.Click += new System.EventHandler(this.OnPreviewButtonClick);
			// 
			// PrintOptionControl
			// 
			this.Controls.Add(this._tabControl);
			resources.ApplyResources(this, "$this");
			this.Name = "PrintOptionControl";
			this._tabControl.ResumeLayout(false);
			this._paperTabPage.ResumeLayout(false);
			this._paperTabPage.PerformLayout();
			this._orientationGroupBox.ResumeLayout(false);
			this._orientationGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._portraitPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._landscapePictureBox)).EndInit();
			this._marginsTabPage.ResumeLayout(false);
			this._marginsTabPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._bottomUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._rightUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._leftUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._topUpDown)).EndInit();
			this._headerFooterTabPage.ResumeLayout(false);
			this._footerGroupBox.ResumeLayout(false);
			this._headerGroupBox.ResumeLayout(false);
			this._documentTabPage.ResumeLayout(false);
			this._documentTabPage.PerformLayout();
			this._tocGroupBox.ResumeLayout(false);
			this._tocGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._tocLevelsUpDown)).EndInit();
			this._headingsGroupBox.ResumeLayout(false);
			this._titlePageTabPage.ResumeLayout(false);
			this._titlePageGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
