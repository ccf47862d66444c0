/*
 * A settings dialog that acts as the view half of a view/controller pair for exporting stored
 * alarms to a file. The constructor builds a controller around this form and initializes it. From
 * then on, each user edit is forwarded to the controller through one of the change handlers. The
 * controller pushes values back through the Show*, SetEnabled and ShowError methods. The
 * _bFromController flag is shared by both directions, so values the controller writes into
 * controls are not echoed back to it as user edits. Timestamps are held as UTC ticks on the
 * controller side and shown as local time in the pickers.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Export
{
	using System;
	using System.Windows.Forms;
	using System.Globalization;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Objects;

	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_alarm_storage.htm")]
	internal sealed class AlarmStorageExpoDlg : System.Windows.Forms.Form, IAlarmStorageExportConfigModelListener
	{
		/// <summary>
		/// The controller created in the constructor; every handler below reports user input
		/// through it, and OkClicked decides whether the dialog may close.
		/// </summary>
		private IAlarmStorageExportConfigViewListener	_alarmStorageExportConfigViewListener;

		/// <summary>
		/// True only while a Show* method is writing into a control, so the Changed event that
		/// assignment raises is not forwarded back to the controller; each setter clears it in a
		/// finally block, so an exception cannot leave the dialog deaf to user input.
		/// </summary>
		private bool									_bFromController;

		private System.Windows.Forms.Label				_lblExportFile;
		private System.Windows.Forms.TextBox			_tbExportFile;
		private System.Windows.Forms.Button				_btCancel;
		private System.Windows.Forms.Button				_btSelectExportFile;

		private System.Windows.Forms.TabControl			_tabControl;
		private System.Windows.Forms.TabPage			_tabPageBasicSettings;
		private System.Windows.Forms.ComboBox			_cmbLanguage;
		private System.Windows.Forms.Label				_lblLanguage;
		private System.Windows.Forms.GroupBox			_gbFilter;
		private System.Windows.Forms.Label				_lblTimestampTo;
		private System.Windows.Forms.Label				_lblTimestampFrom;
		private System.Windows.Forms.RadioButton		_rbExportTimestampRange;
		private System.Windows.Forms.RadioButton		_rbExportAll;

		private System.Windows.Forms.TabPage			_tabPageAdvancedSettings;
		private System.Windows.Forms.GroupBox			_gbFileFormat;
		private System.Windows.Forms.RadioButton		_rbRaw;
		private System.Windows.Forms.RadioButton		_rbFormatted;
		private System.Windows.Forms.GroupBox			_gbSorting;
		private System.Windows.Forms.RadioButton		_rbAscending;
		private System.Windows.Forms.RadioButton		_rbDescending;
		private System.Windows.Forms.GroupBox			_gbFormattingOptions;
		private System.Windows.Forms.TextBox			_tbTimeFormat;
		private System.Windows.Forms.Label				_lblTimeFormat;
		private System.Windows.Forms.TextBox			_tbDateFormat;
		private System.Windows.Forms.Label				_lblDateFormat;
		private System.Windows.Forms.TextBox			_tbNumberFormat;
		private System.Windows.Forms.Label				_lblNumberFormat;
		private System.Windows.Forms.DateTimePicker		_dtpTo;
		private System.Windows.Forms.DateTimePicker		_dtpFrom;

		private System.Windows.Forms.ErrorProvider		_errorProvider;

		private System.ComponentModel.IContainer		components;
		private System.Windows.Forms.GroupBox			_gbSeparator;
		private System.Windows.Forms.RadioButton		_rbTab;
		private System.Windows.Forms.RadioButton		_rbComma;
		private System.Windows.Forms.RadioButton		_rbSemicolon;
		private System.Windows.Forms.CheckBox			_cbLocalTime;
		private System.Windows.Forms.Button				_btOK;

		/// <summary>
		/// Order matters here: controls must exist and the pickers must be formatted before the
		/// controller is initialized, because the controller receives this form as its listener and
		/// may call the Show* methods straight away.
		/// </summary>
		public AlarmStorageExpoDlg(IOnlineDevice onlineDevice, IMetaObjectStub mosAppl)
		{
			InitializeComponent();

			// Combines the current culture's long date pattern with its short time pattern, so the
			// pickers show both date and minutes. For example, under en-US this gives "dddd, MMMM
			// d, yyyy h:mm tt".
			string stDateTimeFMI = CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern + " " +
								   CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
			_dtpFrom.Format = DateTimePickerFormat.Custom;
			_dtpFrom.CustomFormat = stDateTimeFMI;

			_dtpTo.Format = DateTimePickerFormat.Custom;
			_dtpTo.CustomFormat = stDateTimeFMI;

			AlarmStorageExportConfigController alarmStorageExportConfigViewListener = new AlarmStorageExportConfigController(this, onlineDevice, mosAppl);
			_alarmStorageExportConfigViewListener = alarmStorageExportConfigViewListener;
			_alarmStorageExportConfigViewListener.Initialize();
		}

		/// <summary>
		/// Exposes the controller's model, so code that opens the dialog can read the chosen
		/// settings after it closes.
		/// </summary>
		internal AlarmStorageExportConfigModel Model
		{
			get
			{
				return _alarmStorageExportConfigViewListener.Model;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		/// <summary>
		/// Designer-style setup of the form. Each editable control's change event is wired to a
		/// handler below, and the OK button is the AcceptButton, so Enter also runs _btOK_Click.
		/// The Cancel button carries DialogResult.Cancel and is the CancelButton, so it and Escape
		/// close the form without consulting the controller.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmStorageExpoDlg));
			this._lblExportFile = new System.Windows.Forms.Label();
			this._tbExportFile = new System.Windows.Forms.TextBox();
			this._btCancel = new System.Windows.Forms.Button();
			this._btOK = new System.Windows.Forms.Button();
			this._btSelectExportFile = new System.Windows.Forms.Button();
			this._tabControl = new System.Windows.Forms.TabControl();
			this._tabPageBasicSettings = new System.Windows.Forms.TabPage();
			this._cmbLanguage = new System.Windows.Forms.ComboBox();
			this._lblLanguage = new System.Windows.Forms.Label();
			this._gbFilter = new System.Windows.Forms.GroupBox();
			this._dtpTo = new System.Windows.Forms.DateTimePicker();
			this._dtpFrom = new System.Windows.Forms.DateTimePicker();
			this._lblTimestampTo = new System.Windows.Forms.Label();
			this._lblTimestampFrom = new System.Windows.Forms.Label();
			this._rbExportTimestampRange = new System.Windows.Forms.RadioButton();
			this._rbExportAll = new System.Windows.Forms.RadioButton();
			this._tabPageAdvancedSettings = new System.Windows.Forms.TabPage();
			this._cbLocalTime = new System.Windows.Forms.CheckBox();
			this._gbSeparator = new System.Windows.Forms.GroupBox();
			this._rbTab = new System.Windows.Forms.RadioButton();
			this._rbComma = new System.Windows.Forms.RadioButton();
			this._rbSemicolon = new System.Windows.Forms.RadioButton();
			this._gbFormattingOptions = new System.Windows.Forms.GroupBox();
			this._tbTimeFormat = new System.Windows.Forms.TextBox();
			this._lblTimeFormat = new System.Windows.Forms.Label();
			this._tbDateFormat = new System.Windows.Forms.TextBox();
			this._lblDateFormat = new System.Windows.Forms.Label();
			this._tbNumberFormat = new System.Windows.Forms.TextBox();
			this._lblNumberFormat = new System.Windows.Forms.Label();
			this._gbFileFormat = new System.Windows.Forms.GroupBox();
			this._rbRaw = new System.Windows.Forms.RadioButton();
			this._rbFormatted = new System.Windows.Forms.RadioButton();
			this._gbSorting = new System.Windows.Forms.GroupBox();
			this._rbAscending = new System.Windows.Forms.RadioButton();
			this._rbDescending = new System.Windows.Forms.RadioButton();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._tabControl.SuspendLayout();
			this._tabPageBasicSettings.SuspendLayout();
			this._gbFilter.SuspendLayout();
			this._tabPageAdvancedSettings.SuspendLayout();
			this._gbSeparator.SuspendLayout();
			this._gbFormattingOptions.SuspendLayout();
			this._gbFileFormat.SuspendLayout();
			this._gbSorting.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _lblExportFile
			// 
			resources.ApplyResources(this._lblExportFile, "_lblExportFile");
			this._lblExportFile.Name = "_lblExportFile";
			// 
			// _tbExportFile
			// 
			resources.ApplyResources(this._tbExportFile, "_tbExportFile");
			this._tbExportFile.Name = "_tbExportFile";
			this._tbExportFile.TextChanged += new System.EventHandler(this._tbExportFile_TextChanged);
			// 
			// _btCancel
			// 
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			// 
			// _btOK
			// 
			resources.ApplyResources(this._btOK, "_btOK");
			this._btOK.Name = "_btOK";
			this._btOK.Click += new System.EventHandler(this._btOK_Click);
			// 
			// _btSelectExportFile
			// 
			resources.ApplyResources(this._btSelectExportFile, "_btSelectExportFile");
			this._btSelectExportFile.Name = "_btSelectExportFile";
			this._btSelectExportFile.UseVisualStyleBackColor = true;
			this._btSelectExportFile.Click += new System.EventHandler(this._btSelectExportFile_Click);
			// 
			// _tabControl
			// 
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Controls.Add(this._tabPageBasicSettings);
			this._tabControl.Controls.Add(this._tabPageAdvancedSettings);
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// _tabPageBasicSettings
			// 
			this._tabPageBasicSettings.Controls.Add(this._cmbLanguage);
			this._tabPageBasicSettings.Controls.Add(this._lblLanguage);
			this._tabPageBasicSettings.Controls.Add(this._gbFilter);
			resources.ApplyResources(this._tabPageBasicSettings, "_tabPageBasicSettings");
			this._tabPageBasicSettings.Name = "_tabPageBasicSettings";
			this._tabPageBasicSettings.UseVisualStyleBackColor = true;
			// 
			// _cmbLanguage
			// 
			this._cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbLanguage.FormattingEnabled = true;
			resources.ApplyResources(this._cmbLanguage, "_cmbLanguage");
			this._cmbLanguage.Name = "_cmbLanguage";
			this._cmbLanguage.SelectedIndexChanged += new System.EventHandler(this._cmbLanguage_SelectedIndexChanged);
			// 
			// _lblLanguage
			// 
			resources.ApplyResources(this._lblLanguage, "_lblLanguage");
			this._lblLanguage.Name = "_lblLanguage";
			// 
			// _gbFilter
			// 
			resources.ApplyResources(this._gbFilter, "_gbFilter");
			this._gbFilter.Controls.Add(this._dtpTo);
			this._gbFilter.Controls.Add(this._dtpFrom);
			this._gbFilter.Controls.Add(this._lblTimestampTo);
			this._gbFilter.Controls.Add(this._lblTimestampFrom);
			this._gbFilter.Controls.Add(this._rbExportTimestampRange);
			this._gbFilter.Controls.Add(this._rbExportAll);
			this._gbFilter.Name = "_gbFilter";
			this._gbFilter.TabStop = false;
			// 
			// _dtpTo
			// 
			resources.ApplyResources(this._dtpTo, "_dtpTo");
			this._dtpTo.Name = "_dtpTo";
			this._dtpTo.ValueChanged += new System.EventHandler(this._dtpTo_ValueChanged);
			// 
			// _dtpFrom
			// 
			resources.ApplyResources(this._dtpFrom, "_dtpFrom");
			this._dtpFrom.Name = "_dtpFrom";
			this._dtpFrom.ValueChanged += new System.EventHandler(this._dtpFrom_ValueChanged);
			// 
			// _lblTimestampTo
			// 
			resources.ApplyResources(this._lblTimestampTo, "_lblTimestampTo");
			this._lblTimestampTo.Name = "_lblTimestampTo";
			// 
			// _lblTimestampFrom
			// 
			resources.ApplyResources(this._lblTimestampFrom, "_lblTimestampFrom");
			this._lblTimestampFrom.Name = "_lblTimestampFrom";
			// 
			// _rbExportTimestampRange
			// 
			resources.ApplyResources(this._rbExportTimestampRange, "_rbExportTimestampRange");
			this._rbExportTimestampRange.Name = "_rbExportTimestampRange";
			this._rbExportTimestampRange.TabStop = true;
			this._rbExportTimestampRange.UseVisualStyleBackColor = true;
			this._rbExportTimestampRange.CheckedChanged += new System.EventHandler(this._rbExportTimestampRange_CheckedChanged);
			// 
			// _rbExportAll
			// 
			resources.ApplyResources(this._rbExportAll, "_rbExportAll");
			this._rbExportAll.Name = "_rbExportAll";
			this._rbExportAll.TabStop = true;
			this._rbExportAll.UseVisualStyleBackColor = true;
			this._rbExportAll.CheckedChanged += new System.EventHandler(this._rbExportAll_CheckedChanged);
			//
			// _tabPageAdvancedSettings
			//
			this._tabPageAdvancedSettings.Controls.Add(this._cbLocalTime);
			this._tabPageAdvancedSettings.Controls.Add(this._gbSeparator);
			this._tabPageAdvancedSettings.Controls.Add(this._gbFormattingOptions);
			this._tabPageAdvancedSettings.Controls.Add(this._gbFileFormat);
			this._tabPageAdvancedSettings.Controls.Add(this._gbSorting);
			resources.ApplyResources(this._tabPageAdvancedSettings, "_tabPageAdvancedSettings");
			this._tabPageAdvancedSettings.Name = "_tabPageAdvancedSettings";
			this._tabPageAdvancedSettings.UseVisualStyleBackColor = true;
			// 
			// _cbLocalTime
			// 
			resources.ApplyResources(this._cbLocalTime, "_cbLocalTime");
			this._cbLocalTime.Name = "_cbLocalTime";
			this._cbLocalTime.UseVisualStyleBackColor = true;
			this._cbLocalTime.CheckedChanged += new System.EventHandler(this._cbLocalTime_CheckedChanged);
			// 
			// _gbSeparator
			// 
			resources.ApplyResources(this._gbSeparator, "_gbSeparator");
			this._gbSeparator.Controls.Add(this._rbTab);
			this._gbSeparator.Controls.Add(this._rbComma);
			this._gbSeparator.Controls.Add(this._rbSemicolon);
			this._gbSeparator.Name = "_gbSeparator";
			this._gbSeparator.TabStop = false;
			// 
			// _rbTab
			// 
			resources.ApplyResources(this._rbTab, "_rbTab");
			this._rbTab.Name = "_rbTab";
			this._rbTab.TabStop = true;
			this._rbTab.UseVisualStyleBackColor = true;
			this._rbTab.CheckedChanged += new System.EventHandler(this._rbTab_CheckedChanged);
			// 
			// _rbComma
			// 
			resources.ApplyResources(this._rbComma, "_rbComma");
			this._rbComma.Name = "_rbComma";
			this._rbComma.TabStop = true;
			this._rbComma.UseVisualStyleBackColor = true;
			this._rbComma.CheckedChanged += new System.EventHandler(this._rbComma_CheckedChanged);
			// 
			// _rbSemicolon
			// 
			resources.ApplyResources(this._rbSemicolon, "_rbSemicolon");
			this._rbSemicolon.Name = "_rbSemicolon";
			this._rbSemicolon.TabStop = true;
			this._rbSemicolon.UseVisualStyleBackColor = true;
			this._rbSemicolon.CheckedChanged += new System.EventHandler(this._rbSemicolon_CheckedChanged);
			//
			// _gbFormattingOptions
			//
			this._gbFormattingOptions.Controls.Add(this._tbTimeFormat);
			this._gbFormattingOptions.Controls.Add(this._lblTimeFormat);
			this._gbFormattingOptions.Controls.Add(this._tbDateFormat);
			this._gbFormattingOptions.Controls.Add(this._lblDateFormat);
			this._gbFormattingOptions.Controls.Add(this._tbNumberFormat);
			this._gbFormattingOptions.Controls.Add(this._lblNumberFormat);
			resources.ApplyResources(this._gbFormattingOptions, "_gbFormattingOptions");
			this._gbFormattingOptions.Name = "_gbFormattingOptions";
			this._gbFormattingOptions.TabStop = false;
			// 
			// _tbTimeFormat
			// 
			resources.ApplyResources(this._tbTimeFormat, "_tbTimeFormat");
			this._tbTimeFormat.Name = "_tbTimeFormat";
			this._tbTimeFormat.TextChanged += new System.EventHandler(this._tbTimeFormat_TextChanged);
			// 
			// _lblTimeFormat
			// 
			resources.ApplyResources(this._lblTimeFormat, "_lblTimeFormat");
			this._lblTimeFormat.Name = "_lblTimeFormat";
			// 
			// _tbDateFormat
			// 
			resources.ApplyResources(this._tbDateFormat, "_tbDateFormat");
			this._tbDateFormat.Name = "_tbDateFormat";
			this._tbDateFormat.TextChanged += new System.EventHandler(this._tbDateFormat_TextChanged);
			// 
			// _lblDateFormat
			// 
			resources.ApplyResources(this._lblDateFormat, "_lblDateFormat");
			this._lblDateFormat.Name = "_lblDateFormat";
			// 
			// _tbNumberFormat
			// 
			resources.ApplyResources(this._tbNumberFormat, "_tbNumberFormat");
			this._tbNumberFormat.Name = "_tbNumberFormat";
			this._tbNumberFormat.TextChanged += new System.EventHandler(this._tbNumberFormat_TextChanged);
			// 
			// _lblNumberFormat
			// 
			resources.ApplyResources(this._lblNumberFormat, "_lblNumberFormat");
			this._lblNumberFormat.Name = "_lblNumberFormat";
			//
			// _gbFileFormat
			//
			resources.ApplyResources(this._gbFileFormat, "_gbFileFormat");
			this._gbFileFormat.Controls.Add(this._rbRaw);
			this._gbFileFormat.Controls.Add(this._rbFormatted);
			this._gbFileFormat.Name = "_gbFileFormat";
			this._gbFileFormat.TabStop = false;
			// 
			// _rbRaw
			// 
			resources.ApplyResources(this._rbRaw, "_rbRaw");
			this._rbRaw.Name = "_rbRaw";
			this._rbRaw.TabStop = true;
			this._rbRaw.UseVisualStyleBackColor = true;
			this._rbRaw.CheckedChanged += new System.EventHandler(this._rbRaw_CheckedChanged);
			// 
			// _rbFormatted
			// 
			resources.ApplyResources(this._rbFormatted, "_rbFormatted");
			this._rbFormatted.Name = "_rbFormatted";
			this._rbFormatted.TabStop = true;
			this._rbFormatted.UseVisualStyleBackColor = true;
			this._rbFormatted.CheckedChanged += new System.EventHandler(this._rbFormatted_CheckedChanged);
			//
			// _gbSorting
			//
			this._gbSorting.Controls.Add(this._rbAscending);
			this._gbSorting.Controls.Add(this._rbDescending);
			resources.ApplyResources(this._gbSorting, "_gbSorting");
			this._gbSorting.Name = "_gbSorting";
			this._gbSorting.TabStop = false;
			// 
			// _rbAscending
			// 
			resources.ApplyResources(this._rbAscending, "_rbAscending");
			this._rbAscending.Name = "_rbAscending";
			this._rbAscending.TabStop = true;
			this._rbAscending.UseVisualStyleBackColor = true;
			this._rbAscending.CheckedChanged += new System.EventHandler(this._rbAscending_CheckedChanged);
			// 
			// _rbDescending
			// 
			resources.ApplyResources(this._rbDescending, "_rbDescending");
			this._rbDescending.Name = "_rbDescending";
			this._rbDescending.TabStop = true;
			this._rbDescending.UseVisualStyleBackColor = true;
			this._rbDescending.CheckedChanged += new System.EventHandler(this._rbDescending_CheckedChanged);
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// AlarmStorageExpoDlg
			//
			this.AcceptButton = this._btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btCancel;
			this.Controls.Add(this._tabControl);
			this.Controls.Add(this._btSelectExportFile);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOK);
			this.Controls.Add(this._tbExportFile);
			this.Controls.Add(this._lblExportFile);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AlarmStorageExportConfigDialog";
			this.ShowInTaskbar = false;
			this._tabControl.ResumeLayout(false);
			this._tabPageBasicSettings.ResumeLayout(false);
			this._tabPageBasicSettings.PerformLayout();
			this._gbFilter.ResumeLayout(false);
			this._gbFilter.PerformLayout();
			this._tabPageAdvancedSettings.ResumeLayout(false);
			this._tabPageAdvancedSettings.PerformLayout();
			this._gbSeparator.ResumeLayout(false);
			this._gbSeparator.PerformLayout();
			this._gbFormattingOptions.ResumeLayout(false);
			this._gbFormattingOptions.PerformLayout();
			this._gbFileFormat.ResumeLayout(false);
			this._gbFileFormat.PerformLayout();
			this._gbSorting.ResumeLayout(false);
			this._gbSorting.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#region IAlarmStorageExportConfigModelListener Members
		/// <summary>
		/// MinDate and MaxDate are both applied to the same picker, so From and To share one
		/// allowed range.
		/// </summary>
		private void SetMinMaxTimestampRange(DateTimePicker dateTimePicker, DateTime dtMinTimestamp, DateTime dtMaxTimestamp)
		{
			dateTimePicker.MinDate = dtMinTimestamp;
			dateTimePicker.MaxDate = dtMaxTimestamp;
		}
	
		/// <summary>
		/// Enables or disables the control for an editor position; most positions also toggle their
		/// label so it greys out with the input. FormattingOptions disables the whole group box at
		/// once. Any position not listed, such as ExportFile, only trips the debug assertion.
		/// </summary>
		public void SetEnabled(EditorPosition position, bool bEnable)
		{
			switch(position)
			{
				case EditorPosition.Ok:
					_btOK.Enabled = bEnable;
					break;
				case EditorPosition.TimestampFrom:
					_dtpFrom.Enabled = bEnable;
					_lblTimestampFrom.Enabled = bEnable;
					break;
				case EditorPosition.TimestampTo:
					_dtpTo.Enabled = bEnable;
					_lblTimestampTo.Enabled = bEnable;
					break;
				case EditorPosition.Language:
					_cmbLanguage.Enabled = bEnable;
					_lblLanguage.Enabled = bEnable;
					break;
				case EditorPosition.RealFormat:
					_tbNumberFormat.Enabled = bEnable;
					_lblNumberFormat.Enabled = bEnable;
					break;
				case EditorPosition.DateFormat:
					_tbDateFormat.Enabled = bEnable;
					_lblDateFormat.Enabled = bEnable;
					break;
				case EditorPosition.TimeFormat:
					_tbTimeFormat.Enabled = bEnable;
					_lblTimeFormat.Enabled = bEnable;
					break;
				case EditorPosition.FormattingOptions:
					_gbFormattingOptions.Enabled = bEnable;
					break;
				case EditorPosition.LocalTime:
					_cbLocalTime.Enabled = bEnable;
					break;
				default:
					System.Diagnostics.Debug.Assert(false, "Unexpected call of SetEnabled for EditorPosition value = " + position.ToString());
					break;
			}
		}

		/// <summary>
		/// Attaches the message to the control matching the position; ErrorProvider treats an empty
		/// message as clearing the icon. TimestampTo and Language have no error target here, and
		/// their messages are dropped. Export range errors are shown on the "all" radio button.
		/// </summary>
		public void ShowError(EditorPosition editorPosition, string stErrorMsg)
		{
			switch(editorPosition)
			{
				case EditorPosition.ExportFile:
					_errorProvider.SetError(_tbExportFile, stErrorMsg);
					_errorProvider.SetIconAlignment(_tbExportFile, ErrorIconAlignment.MiddleLeft);
					break;
				case EditorPosition.ExportRange:
					_errorProvider.SetError(_rbExportAll, stErrorMsg);
					_errorProvider.SetIconAlignment(_rbExportAll, ErrorIconAlignment.MiddleRight);
					break;
				case EditorPosition.TimestampFrom:
					_errorProvider.SetError(_dtpFrom, stErrorMsg);
					_errorProvider.SetIconAlignment(_dtpFrom, ErrorIconAlignment.MiddleRight);
					break;
				case EditorPosition.TimestampTo:
					break;
				case EditorPosition.Language:
					break;
				case EditorPosition.RealFormat:
					_errorProvider.SetError(_tbNumberFormat, stErrorMsg);
					_errorProvider.SetIconAlignment(_tbNumberFormat, ErrorIconAlignment.MiddleRight);
					break;
				case EditorPosition.DateFormat:
					_errorProvider.SetError(_tbDateFormat, stErrorMsg);
					_errorProvider.SetIconAlignment(_tbDateFormat, ErrorIconAlignment.MiddleRight);
					break;
				case EditorPosition.TimeFormat:
					_errorProvider.SetError(_tbTimeFormat, stErrorMsg);
					_errorProvider.SetIconAlignment(_tbTimeFormat, ErrorIconAlignment.MiddleRight);
					break;
				case EditorPosition.Ok:
					_errorProvider.SetError(_btOK, stErrorMsg);
					_errorProvider.SetIconAlignment(_btOK, ErrorIconAlignment.MiddleLeft);
					break;
				default:
					break;
			}
		}

		public void ShowExportFile(string stExportFile)
		{
			_bFromController = true;
			try
			{
				_tbExportFile.Text = stExportFile;
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Converts all four UTC tick values to local ticks before turning them into DateTime
		/// values, so the pickers show local time. The selected From and To values are assigned
		/// before the shared minimum and maximum bounds are applied.
		/// </summary>
		public void ShowMinMaxTimestampRange(long lMinTimestamp, long lMaxTimestamp, long lFromTimestamp, long lToTimestamp)
		{
			_bFromController = true;
			try
			{
				lMinTimestamp = TimestampToLocal(lMinTimestamp);
				lMaxTimestamp = TimestampToLocal(lMaxTimestamp);
				lFromTimestamp = TimestampToLocal(lFromTimestamp);
				lToTimestamp = TimestampToLocal(lToTimestamp);

				DateTime dtMinTimestamp = AlarmConfigurationEditors.Common.Utils.ConvertToDateTime(lMinTimestamp);
				DateTime dtMaxTimestamp = AlarmConfigurationEditors.Common.Utils.ConvertToDateTime(lMaxTimestamp);
				DateTime dtFrom = AlarmConfigurationEditors.Common.Utils.ConvertToDateTime(lFromTimestamp);
				DateTime dtTo = AlarmConfigurationEditors.Common.Utils.ConvertToDateTime(lToTimestamp);
				_dtpFrom.Value = dtFrom;
				_dtpTo.Value = dtTo;
				SetMinMaxTimestampRange(_dtpFrom, dtMinTimestamp, dtMaxTimestamp);
				SetMinMaxTimestampRange(_dtpTo, dtMinTimestamp, dtMaxTimestamp);
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Each button is checked only on an exact match, so a separator other than comma,
		/// semicolon or tab leaves all three unchecked.
		/// </summary>
		public void ShowSeparator(string stSeparator)
		{
			_bFromController = true;
			try
			{
				_rbComma.Checked = (@"," == stSeparator);
				_rbSemicolon.Checked = (@";" == stSeparator);
				_rbTab.Checked = ("\t" == stSeparator);
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Sets both buttons explicitly rather than relying on radio-group auto-uncheck, so the
		/// pair is consistent even with the flag raised.
		/// </summary>
		public void ShowExportAll(bool bExportAll)
		{
			_bFromController = true;
			try
			{
				_rbExportAll.Checked = bExportAll;
				_rbExportTimestampRange.Checked = !bExportAll;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void ShowSortAscending(bool bSortAscending)
		{
			_bFromController = true;
			try
			{
				_rbAscending.Checked	= bSortAscending;
				_rbDescending.Checked	= !bSortAscending;
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Rebuilds the list in the given order. A null or empty entry stands for the default
		/// language: it is displayed with the localized default text, and its index is kept in the
		/// combo box Tag. If several entries are empty, the last one's index wins. A null array
		/// leaves the list empty.
		/// </summary>
		public void ShowLanguages(string[] stLanguages)
		{
			_bFromController = true;
			try
			{
				_cmbLanguage.Items.Clear();
				if(stLanguages != null)
				{
					for(int i = 0; i < stLanguages.Length; i++)
					{
						if(string.IsNullOrEmpty(stLanguages[i]))
						{
							_cmbLanguage.Items.Add(Strings.AlarmStorageExportDefaultLanguage_Text);
							_cmbLanguage.Tag = i;
						}
						else
						{
							_cmbLanguage.Items.Add(stLanguages[i]);
						}
					}
				}
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// An empty language means the default entry, found through the index stored in Tag by
		/// ShowLanguages; a non-empty one is selected by matching the item text.
		/// </summary>
		public void ShowLanguage(string stLanguage)
		{
			_bFromController = true;
			try
			{
				if(string.IsNullOrEmpty(stLanguage))
				{
					if(_cmbLanguage.Tag != null && _cmbLanguage.Tag is Int32)
					{
						Int32 i = (Int32)_cmbLanguage.Tag;
						_cmbLanguage.SelectedIndex = i;
					}
				}
				else
				{
					_cmbLanguage.SelectedItem = stLanguage;
				}
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void ShowFormattedOutput(bool bFormattedOutput)
		{
			_bFromController = true;
			try
			{
				_rbFormatted.Checked	= bFormattedOutput;
				_rbRaw.Checked			= !bFormattedOutput;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void ShowRealFormat(string stRealFormat)
		{
			_bFromController = true;
			try
			{
				_tbNumberFormat.Text = stRealFormat;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void ShowDateFormat(string stDateFormat)
		{
			_bFromController = true;
			try
			{
				_tbDateFormat.Text = stDateFormat;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void ShowTimeFormat(string stTimeFormat)
		{
			_bFromController = true;
			try
			{
				_tbTimeFormat.Text = stTimeFormat;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void ShowLocalTime(bool bLocalTime)
		{
			_bFromController = true;
			try
			{
				_cbLocalTime.Checked = bLocalTime;
			}
			finally
			{
				_bFromController = false;
			}
		}
		#endregion

		/// <summary>
		/// Forwards every keystroke, so the controller sees partial paths while the user types.
		/// </summary>
		private void _tbExportFile_TextChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.ExportFileChanged(_tbExportFile.Text);
			}
		}

		private void _btSelectExportFile_Click(object sender, System.EventArgs e)
		{
			_alarmStorageExportConfigViewListener.SelectExportFile();
		}

		/// <summary>
		/// The picker value is local time; it is converted to ticks and then back to UTC, mirroring
		/// ShowMinMaxTimestampRange.
		/// </summary>
		private void _dtpFrom_ValueChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				long lTimestampFrom = AlarmConfigurationEditors.Common.Utils.ConvertFromDateTime(_dtpFrom.Value);
				lTimestampFrom = TimestampToUTC(lTimestampFrom);
				_alarmStorageExportConfigViewListener.TimestampFromChanged(lTimestampFrom);
			}
		}

		private void _dtpTo_ValueChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				long lTimestampTo = AlarmConfigurationEditors.Common.Utils.ConvertFromDateTime(_dtpTo.Value);
				lTimestampTo = TimestampToUTC(lTimestampTo);
				_alarmStorageExportConfigViewListener.TimestampToChanged(lTimestampTo);
			}
		}

		/// <summary>
		/// Checking one radio button of a pair unchecks the other, so both handlers fire for one
		/// click. Each reports the same resulting value: here from the checked state, in the
		/// partner handler from the negated state.
		/// </summary>
		private void _rbExportAll_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.ExportAllChanged(_rbExportAll.Checked);
			}
		}

		private void _rbExportTimestampRange_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.ExportAllChanged(!_rbExportTimestampRange.Checked);
			}
		}

		private void _rbAscending_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.SortAscendingChanged(_rbAscending.Checked);
			}
		}

		private void _rbDescending_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.SortAscendingChanged(!_rbDescending.Checked);
			}
		}

		private void _rbFormatted_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.FormattedOutputChanged(_rbFormatted.Checked);
			}
		}

		private void _rbRaw_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.FormattedOutputChanged(!_rbRaw.Checked);
			}
		}

		/// <summary>
		/// Maps the display back to model values: the default entry, whose index is in Tag, becomes
		/// an empty string, and any other entry is sent as its text. For example, with languages
		/// {"", "en", "de"}, Tag is 0; selecting index 0 sends "", and selecting index 2 sends
		/// "de". When no default entry has been recorded, the index is -1 and is never matched.
		/// </summary>
		private void _cmbLanguage_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				Int32 iDefaultIndex = -1;
				if(_cmbLanguage.Tag != null && _cmbLanguage.Tag is Int32)
				{
					iDefaultIndex = (Int32)_cmbLanguage.Tag;
				}
				string stLanguage = string.Empty;
				if(_cmbLanguage.SelectedIndex != iDefaultIndex)
				{
					stLanguage = _cmbLanguage.SelectedItem as string;
				}
				_alarmStorageExportConfigViewListener.LanguageChanged(stLanguage);
			}
		}

		private void _tbNumberFormat_TextChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.RealFormatChanged(_tbNumberFormat.Text);
			}
		}

		private void _tbDateFormat_TextChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.DateFormatChanged(_tbDateFormat.Text);
			}
		}

		private void _tbTimeFormat_TextChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.TimeFormatChanged(_tbTimeFormat.Text);
			}
		}

		/// <summary>
		/// The dialog closes with OK only when the controller accepts the settings; otherwise it
		/// stays open for correction.
		/// </summary>
		private void _btOK_Click(object sender, System.EventArgs e)
		{
			if(_alarmStorageExportConfigViewListener.OkClicked())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Each separator handler sends its own fixed separator string, without reading the
		/// button's Checked state.
		/// </summary>
		private void _rbSemicolon_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.SeparatorChanged(@";");
			}
		}

		private void _rbComma_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.SeparatorChanged(@",");
			}
		}

		private void _rbTab_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.SeparatorChanged("\t");
			}
		}

		private void _cbLocalTime_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
			{
				_alarmStorageExportConfigViewListener.LocalTimeChanged(_cbLocalTime.Checked);
			}
		}

		/// <summary>
		/// Treats the value as UTC DateTime ticks and returns the same instant as local ticks. For
		/// example, in a UTC+2 zone, ticks for 10:00 UTC become ticks for 12:00.
		/// </summary>
		private static long TimestampToLocal(long lTimestamp)
		{
			DateTime dtUTC = new DateTime(lTimestamp, DateTimeKind.Utc);
			return dtUTC.ToLocalTime().Ticks;
		}

		/// <summary>
		/// Inverse of TimestampToLocal: it treats the ticks as local time and returns UTC ticks, so
		/// 12:00 in a UTC+2 zone becomes 10:00.
		/// </summary>
		private static long TimestampToUTC(long lTimestamp)
		{
			DateTime dtLocal = new DateTime(lTimestamp, DateTimeKind.Local);
			return dtLocal.ToUniversalTime().Ticks;
		}
	}
}
