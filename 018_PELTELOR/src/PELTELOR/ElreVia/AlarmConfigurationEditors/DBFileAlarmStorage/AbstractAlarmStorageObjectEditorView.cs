using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage
{
	/// <summary>
	/// Abstract editor view for a database-file alarm storage object. Derived views supply only the
	/// icon name; one controller instance serves as view listener and editor.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_alarm_storage.htm")]
	[AssociatedOnlineHelpTopic("ElreVia.chm::/alarm_storage_editor.htm")]
	public abstract class AbstractAlarmStorageObjectEditorView : AlarmObjectEditorView, IEditorView, IDatabaseFileAlarmStorageObjectEditorModelListener2
	{

		private IDatabaseFileAlarmStorageObjectEditorViewListener _databaseFileAlarmStorageObjectEditorViewListener;
		private IEditor _databaseFileAlarmStorageObjectEditor;
		private Label _lbSubdirectory;
		private TextBox _tbSubDirectory;
		private bool _bFromController;
		private System.Collections.Generic.Dictionary<EditorPosition, IObservationType> _mapEditorPositionToIObservationType = new Dictionary<EditorPosition, IObservationType>();
		private System.Collections.Generic.Dictionary<AcknowledgeMethod, Bitmap> _mapAcknowledgeMethodBitmaps = new Dictionary<AcknowledgeMethod, Bitmap>();
		protected abstract string SmallIconName { get; }
		private GroupBox _gbLimit;
		private CheckBox _cbCircularBuffer;
		private RadioButton _rbNoLimit;		
		private ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		private ComboBox _cmbUnit;
		private RadioButton _rbMaxRecordCount;
		private NumericUpDown _nudMaxRecordCount;
		private RadioButton _rbStorageSize;
		private NumericUpDown _nudStorageSize;
		private int _maxStorageSize;
		private int _maxStorageNumAlarms;
		private ErrorProvider _errorProvider;
		private ImageTooltip _toolTip1;

		/// <summary>
		/// Constructor of AbstractAlarmStorageObjectEditorView.
		/// </summary>
		public AbstractAlarmStorageObjectEditorView()
		{
			// The same controller object is stored under three interfaces, so Editor, the commands
			// and the change notifications all go to one instance.
			DatabaseFileAlarmStorageObjectEditorController controller = new DatabaseFileAlarmStorageObjectEditorController(this);
			this.AlarmObjectEditorViewListener = controller;
			this._databaseFileAlarmStorageObjectEditorViewListener = controller;
			this._databaseFileAlarmStorageObjectEditor = controller;
			InitializeComponent();

			_toolTip1 = new ImageTooltip();

			// TextChanged is hooked as well as ValueChanged, so these handlers also run when the
			// text of the box is edited, not only when Value is committed.
			this._nudStorageSize.TextChanged += new EventHandler(_nudStorageSize_ValueChanged);
			this._nudMaxRecordCount.TextChanged += new EventHandler(_nudMaxRecordCount_ValueChanged);

		}

		#region IView members
		/// <summary>
		/// The editor.
		/// </summary>
		public IEditor Editor
		{
			get { return _databaseFileAlarmStorageObjectEditor; }
		}
				
		/// <summary>
		/// Selects the text within the given range.
		/// </summary>
		/// <param name="nPosition">Value >= 0: absolute text position, value &lt; 0: not defined.</param>
		/// <param name="nLength">Value > 0: the length of text, value &lt; 0: not defined.</param>
		/// <param name="lPositionId">[out] Value > 0: identifier for a particular position, value &lt; 0: not defined.</param>
		/// <param name="sPositionOffset">[out]  Value = 0: absolute text position is <paramref name="nPosition"/>, value &lt; 0: absolute text position is before <paramref name="nPosition"/>, value > 0:  absolute text position is after <paramref name="nPosition"/>, 0 if <paramref name="sPositionOffset"/> is not defined.</param>
		/// <seealso cref="PELTELOR.ElreVia.Core.Views.IView.Select"/>
		protected override void Select(long nPosition, int nLength, long lPositionId, short sPositionOffset)
		{
			// The position id is read as an EditorPosition value; ids outside the handled cases
			// leave the focus unchanged.
			SetFocus((EditorPosition)lPositionId);
		}

		/// <summary>
		/// Tests if the given standard command is available.
		/// </summary>
		/// <param name="commandGuid">The guid of the command.
		/// May be one of the constants of <see cref="StandardCommands"/>.</param>
		/// <returns><see langword="true"/> if the command is available, <see langword="false"/> otherwise.</returns>
		/// <seealso cref="PELTELOR.ElreVia.Core.Views.IView.CanExecuteStandardCommand"/>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return this._databaseFileAlarmStorageObjectEditorViewListener.CanExecuteStandardCommand(commandGuid, false);
		}

		/// <summary>
		/// Properties of the view.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		/// <summary>
		/// Name of the view. This may be displayed to the user.
		/// </summary>
		/// <seealso cref="PELTELOR.ElreVia.Core.Views.IView.Description"/>
		public string Description
		{
			get
			{
				return this._databaseFileAlarmStorageObjectEditorViewListener.Description;
			}
		}

		/// <summary>
		/// Caption of the view. This may be displayed to the user.
		/// </summary>
		public string Caption
		{
			get
			{
				return this._databaseFileAlarmStorageObjectEditorViewListener.Caption;
			}
		}

		/// <summary>
		/// Executes the given standard command.<br></br>
		/// This assumes <code>CanExecuteStandardCommand(commandGuid) == true</code>.
		/// </summary>
		/// <param name="commandGuid">The guid of the command.
		/// May be one of the constants of <see cref="StandardCommands"/>.</param>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			this._databaseFileAlarmStorageObjectEditorViewListener.ExecuteStandardCommand(commandGuid);
		}

		/// <summary>
		/// Properties of the view.
		/// </summary>
		/// <seealso cref="PELTELOR.ElreVia.Core.Views.IView.SmallIcon"/>
		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), this.SmallIconName); }
		}

		/// <summary>
		/// Raises the Load event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data. </param>
		/// <remarks>This method is invoked when a control is loaded and inherited 
		/// classes and derived classes should override this method to specify 
		/// actions to occur when a control is loaded.</remarks>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
		}

		#endregion

		#region Object overrides
		/// <summary>
		/// Returns a value indicating whether this instance is equal to a specified object.
		/// </summary>
		/// <param name="obj">An <see cref="Object"></see> to compare to this instance. </param>
		/// <returns><see cref="bool"/>: true if obj is equal to this instance; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			// Views are equal only when their controllers are equal, and GetHashCode uses the same
			// controller so the two stay consistent.
			AbstractAlarmStorageObjectEditorView otherView = obj as AbstractAlarmStorageObjectEditorView;
			bool linkedObjectEditorViewControllersAreEqual = false;
			if (otherView != null)
				linkedObjectEditorViewControllersAreEqual = this._databaseFileAlarmStorageObjectEditorViewListener.Equals(
					otherView._databaseFileAlarmStorageObjectEditorViewListener);

			return linkedObjectEditorViewControllersAreEqual;
		}


		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>System.Int32: A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			return this._databaseFileAlarmStorageObjectEditorViewListener.GetHashCode();
		}
		#endregion

		#region Initialization

		/// <summary>
		/// This method is called from the constructor to initialize the controls of the UI
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AbstractAlarmStorageObjectEditorView));
			this._lbSubdirectory = new System.Windows.Forms.Label();
			this._tbSubDirectory = new System.Windows.Forms.TextBox();
			this._gbLimit = new System.Windows.Forms.GroupBox();
			this._cmbUnit = new System.Windows.Forms.ComboBox();
			this._rbNoLimit = new System.Windows.Forms.RadioButton();
			this._rbMaxRecordCount = new System.Windows.Forms.RadioButton();
			this._nudMaxRecordCount = new System.Windows.Forms.NumericUpDown();
			this._rbStorageSize = new System.Windows.Forms.RadioButton();
			this._nudStorageSize = new System.Windows.Forms.NumericUpDown();
			this._cbCircularBuffer = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._gbLimit.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._nudMaxRecordCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._nudStorageSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _lbSubdirectory
			// 
			resources.ApplyResources(this._lbSubdirectory, "_lbSubdirectory");
			this._lbSubdirectory.Name = "_lbSubdirectory";
			// 
			// _tbSubDirectory
			// 
			resources.ApplyResources(this._tbSubDirectory, "_tbSubDirectory");
			this._tbSubDirectory.Name = "_tbSubDirectory";
			this._tbSubDirectory.TextChanged += new System.EventHandler(this._tbSubDirectory_TextChanged);
			// 
			// _gbLimit
			// 
			this._gbLimit.Controls.Add(this._cmbUnit);
			this._gbLimit.Controls.Add(this._rbNoLimit);
			this._gbLimit.Controls.Add(this._rbMaxRecordCount);
			this._gbLimit.Controls.Add(this._nudMaxRecordCount);
			this._gbLimit.Controls.Add(this._rbStorageSize);
			this._gbLimit.Controls.Add(this._nudStorageSize);
			resources.ApplyResources(this._gbLimit, "_gbLimit");
			this._gbLimit.Name = "_gbLimit";
			this._gbLimit.TabStop = false;
			// 
			// _cmbUnit
			// 
			this._cmbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbUnit.FormattingEnabled = true;
			resources.ApplyResources(this._cmbUnit, "_cmbUnit");
			this._cmbUnit.Name = "_cmbUnit";
			this._cmbUnit.SelectedIndexChanged += new System.EventHandler(this._cmbUnit_SelectedIndexChanged);
			// 
			// _rbNoLimit
			// 
			resources.ApplyResources(this._rbNoLimit, "_rbNoLimit");
			this._rbNoLimit.Name = "_rbNoLimit";
			this._rbNoLimit.TabStop = true;
			this._rbNoLimit.UseVisualStyleBackColor = true;
			this._rbNoLimit.CheckedChanged += new System.EventHandler(this._rbNoLimit_CheckedChanged);
			// 
			// _rbMaxRecordCount
			// 
			resources.ApplyResources(this._rbMaxRecordCount, "_rbMaxRecordCount");
			this._rbMaxRecordCount.Name = "_rbMaxRecordCount";
			this._rbMaxRecordCount.TabStop = true;
			this._rbMaxRecordCount.UseVisualStyleBackColor = true;
			this._rbMaxRecordCount.CheckedChanged += new System.EventHandler(this._rbMaxRecordCount_CheckedChanged);
			// 
			// _nudMaxRecordCount
			// 
			resources.ApplyResources(this._nudMaxRecordCount, "_nudMaxRecordCount");
			this._nudMaxRecordCount.Maximum = new decimal(new int[] {
            -1,
            -1,
            0,
            0});
			this._nudMaxRecordCount.Name = "_nudMaxRecordCount";
			this._nudMaxRecordCount.ValueChanged += new System.EventHandler(this._nudMaxRecordCount_ValueChanged);
			// 
			// _rbStorageSize
			// 
			resources.ApplyResources(this._rbStorageSize, "_rbStorageSize");
			this._rbStorageSize.Name = "_rbStorageSize";
			this._rbStorageSize.TabStop = true;
			this.toolTip1.SetToolTip(this._rbStorageSize, resources.GetString("_rbStorageSize.ToolTip"));
			this._rbStorageSize.UseVisualStyleBackColor = true;
			this._rbStorageSize.CheckedChanged += new System.EventHandler(this._rbStorageSize_CheckedChanged);
			// 
			// _nudStorageSize
			// 
			resources.ApplyResources(this._nudStorageSize, "_nudStorageSize");
			this._nudStorageSize.Maximum = new decimal(new int[] {
            -1,
            -1,
            0,
            0});
			this._nudStorageSize.Name = "_nudStorageSize";
			this._nudStorageSize.ValueChanged += new System.EventHandler(this._nudStorageSize_ValueChanged);
			// 
			// _cbCircularBuffer
			// 
			resources.ApplyResources(this._cbCircularBuffer, "_cbCircularBuffer");
			this._cbCircularBuffer.Name = "_cbCircularBuffer";
			this._cbCircularBuffer.UseVisualStyleBackColor = true;
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// AbstractAlarmStorageObjectEditorView
			// 
			this.Controls.Add(this._cbCircularBuffer);
			this.Controls.Add(this._gbLimit);
			this.Controls.Add(this._tbSubDirectory);
			this.Controls.Add(this._lbSubdirectory);
			resources.ApplyResources(this, "$this");
			this.Name = "AbstractAlarmStorageObjectEditorView";
			this._gbLimit.ResumeLayout(false);
			this._gbLimit.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._nudMaxRecordCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._nudStorageSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion


		#region UI events

		/// <summary>
		/// Each UI handler forwards to the controller only when _bFromController is false. Without
		/// this check, the values the controller pushes in would be echoed back to it as user
		/// edits.
		/// </summary>
		private void _tbSubDirectory_TextChanged(object sender, EventArgs e)
		{
			if (_bFromController == false)
			{
				_databaseFileAlarmStorageObjectEditorViewListener.SubDirectoryChanged(this._tbSubDirectory.Text);
			}
		}

		/// <summary>
		/// CheckedChanged fires both for the button being unchecked and for the one being checked;
		/// only the newly checked one reports a limit.
		/// </summary>
		private void _rbNoLimit_CheckedChanged(object sender, EventArgs e)
		{
			if (_bFromController == false && _rbNoLimit.Checked)
			{
				_databaseFileAlarmStorageObjectEditorViewListener.LimitChanged(FileLimit.NoLimit);
			}
		}
		private void _rbMaxRecordCount_CheckedChanged(object sender, EventArgs e)
		{
			if (_bFromController == false && _rbMaxRecordCount.Checked)
			{
				_databaseFileAlarmStorageObjectEditorViewListener.LimitChanged(FileLimit.MaxRecordCount);
			}
		}
		private void _rbStorageSize_CheckedChanged(object sender, EventArgs e)
		{
			if (_bFromController == false && _rbStorageSize.Checked)
			{
				_databaseFileAlarmStorageObjectEditorViewListener.LimitChanged(FileLimit.MaxStorageSize);
			}
		}

		/// <summary>
		/// The overflow check runs even for controller-driven changes, so the warning also reflects
		/// values loaded from the object.
		/// </summary>
		private void _nudMaxRecordCount_ValueChanged(object sender, EventArgs e)
		{
			if (_bFromController == false)
			{
				// The cast to ulong cannot overflow: Maximum of the box is ulong.MaxValue and the
				// minimum is not negative.
				_databaseFileAlarmStorageObjectEditorViewListener.CountRecordsChanged((ulong)_nudMaxRecordCount.Value);
			}
			CheckStorageNumAlarmsOverflow();
		}

		private void _nudStorageSize_ValueChanged(object sender, EventArgs e)
		{
			if (_bFromController == false)
			{
				_databaseFileAlarmStorageObjectEditorViewListener.StorageSizeChanged((ulong)_nudStorageSize.Value);
			}
			CheckStorageSizeOverflow();
		}

		private void _cmbUnit_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_bFromController == false)
			{
				// The combo holds StorageSizeUnit values added by SetStorageSizeUnits, so the
				// selected item unboxes directly to that enum.
				StorageSizeUnit unit
					= (StorageSizeUnit)_cmbUnit.SelectedItem;
				_databaseFileAlarmStorageObjectEditorViewListener.StorageSizeUnitChanged(unit);
			}
			CheckStorageSizeOverflow();
		}

		#endregion

		#region IDatabaseFileAlarmStorageObjectEditorModelListener implemenatation

		/// <summary>
		/// The editor controller calls this method once it has changed its SubDirectory. 
		/// </summary>
		public void SubDirectoryChanged(string stSubDirectory)
		{
			// Each controller-to-view setter raises _bFromController around the assignment. The
			// finally block resets it even if the assignment throws, so later user edits are still
			// reported.
			_bFromController = true;
			try
			{
				_tbSubDirectory.Text = stSubDirectory;
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// This method is called frequently from the editor controller. It sets the focus on the given position if possible.<br/>
		/// If the given position is not permitted, this method forwards the request to the next permitted position.
		/// </summary>
		/// <param name="position">The position requested for the focus</param>
		public void SetFocus(EditorPosition position)
		{
			// Positions that map to no control are ignored without error.
			switch (position)
			{
				case EditorPosition.SubDirectory:
					this._tbSubDirectory.Focus();
					break;
				case EditorPosition.NoLimit:
					this._rbNoLimit.Focus();
					break;
				case EditorPosition.CountRecords:
					this._rbMaxRecordCount.Focus();
					break;
				case EditorPosition.CountRecordsValue:
					this._nudMaxRecordCount.Focus();
					break;
				case EditorPosition.MaximumStorage:
					this._rbStorageSize.Focus();
					break;
				case EditorPosition.MaximumStorageValue:
					this._nudStorageSize.Focus();
					break;
				case EditorPosition.MaximumStorageUnit:
					this._cmbUnit.Focus();
					break;
				case EditorPosition.CircularBuffer:
					this._cbCircularBuffer.Focus();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// The editor controller calls this method if it wants to set a new disabled/enabled status at the given position.<br/>
		/// If the given position does not exist, this method may be without any effect.
		/// </summary>
		/// <param name="position">The position affected</param>
		/// <param name="bEnable">The new enabled state for the given position</param>
		public void SetEnabled(EditorPosition position, bool bEnable)
		{
			// Only the value fields, the unit and the circular-buffer box can be enabled or
			// disabled; other positions trigger a debug assertion.
			switch (position)
			{
				case EditorPosition.CountRecordsValue:
					this._nudMaxRecordCount.Enabled = bEnable;
					break;
				case EditorPosition.MaximumStorageValue:
					this._nudStorageSize.Enabled = bEnable;
					break;
				case EditorPosition.MaximumStorageUnit:
					this._cmbUnit.Enabled = bEnable;
					break;
				case EditorPosition.CircularBuffer:
					this._cbCircularBuffer.Enabled = bEnable;
					break;				
				default:
					System.Diagnostics.Debug.Assert(
						false,
						"Unexpected call of SetEnabled for EditorPosition value = " + position.ToString());
					break;
			}
		}

		public void LimitChanged(FileLimit limit)
		{
			_bFromController = true;
			try
			{
				// All three buttons are set explicitly, so a limit value that matches none of them
				// leaves every button unchecked.
				this._rbNoLimit.Checked = limit == FileLimit.NoLimit;
				this._rbMaxRecordCount.Checked = FileLimit.MaxRecordCount == limit;
				this._rbStorageSize.Checked = FileLimit.MaxStorageSize == limit;
			}
			finally
			{
				_bFromController = false;
			}
		}


		public void CircularBufferChanged(bool bCircularBuffer)
		{
			_bFromController = true;
			try
			{
				this._cbCircularBuffer.Checked = bCircularBuffer;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void CountRecordsChanged(ulong ulCountRecords)
		{
			_bFromController = true;
			try
			{
				this._nudMaxRecordCount.Value = ulCountRecords;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void StorageSizeChanged(ulong ulSize)
		{
			_bFromController = true;
			try
			{
				this._nudStorageSize.Value = ulSize;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void SetStorageSizeUnits(StorageSizeUnit[] units)
		{
			_bFromController = true;
			try
			{
				// Null leaves the combo empty; with no selection, the size overflow check is
				// skipped.
				_cmbUnit.Items.Clear();

				if (units != null)
				{				
					for (int i = 0; i < units.Length; i++)
					{
						_cmbUnit.Items.Add(units[i]);
					}
				}
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void StorageSizeUnitChanged(StorageSizeUnit unit)
		{
			_bFromController = true;
			try
			{
				this._cmbUnit.SelectedItem = unit;
			}
			finally
			{
				_bFromController = false;
			}
		}

		#endregion

		/// <summary>
		/// Applies limits from the target device's settings. It returns without change if there is
		/// no object, the object is not a database-file storage object, or the device has no
		/// ITargetSettings2.
		/// </summary>
		public void ReloadEditorWithTargetSettings(PELTELOR.ElreVia.Core.Objects.IMetaObject CurrentMetaObject)
		{
			
			if (CurrentMetaObject == null || CurrentMetaObject.Object == null )
				return;

			if (CurrentMetaObject.Object is IDatabaseFileAlarmStorageObject == false)
				return;

			IDatabaseFileAlarmStorageObject obDatabaseFile = (IDatabaseFileAlarmStorageObject)CurrentMetaObject.Object;

			// Get the device
			IDeviceIdentification deviceId = AlarmConfigurationEditors.Common.Utils.GetDeviceId(CurrentMetaObject.Object);

			ITargetSettings2 targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId) as ITargetSettings2;
			if (targetSettings != null)
			{
				// The "no limit" choice is hidden only while another limit is selected, so an
				// object already set to NoLimit keeps its visible, checked button.
				if (((IDatabaseFileAlarmStorageObject)obDatabaseFile).FileLimit.Type != FileLimit.NoLimit)
				{
					if (targetSettings.HasSetting("alarmmanager\\storage\\HideNoLimit") && Common.LocalTargetSettings.HideNoLimit.GetBoolValue(targetSettings))
					{
						ShowRadioNoLimit(false);
					}
					else
					{
						ShowRadioNoLimit(true);
					}
				}

				// A maximum of zero or less turns the matching overflow check off.
				_maxStorageNumAlarms = Common.LocalTargetSettings.StorageMaxNumOfAlarmsHelp(targetSettings);
				CheckStorageNumAlarmsOverflow();

				_maxStorageSize = Common.LocalTargetSettings.StorageMaxStorageSizeHelp(targetSettings);
				CheckStorageSizeOverflow();
			}

		}

		private void CheckStorageNumAlarmsOverflow()
		{
			if (_maxStorageNumAlarms > 0)
			{
				// A null message clears the error icon, so a value that drops back within range
				// removes the earlier warning.
				string err = (_nudMaxRecordCount.Value > _maxStorageNumAlarms) ? string.Format(Strings.MaxStorageNumAlarmsExceeded_Error, _maxStorageNumAlarms) : null;
				_errorProvider.SetError(_nudMaxRecordCount, err);
			}
		}

		private void CheckStorageSizeOverflow()
		{
			if (_maxStorageSize > 0 && _cmbUnit.SelectedItem != null)
			{
				// Size in bytes is the entered value times the numeric value of the selected unit.
				// For example, 10 in a unit whose value is 1024 gives 10240, which is flagged when
				// the maximum is 8192.
				string err = (_nudStorageSize.Value * (ulong)(StorageSizeUnit)_cmbUnit.SelectedItem > (ulong)this._maxStorageSize) ? string.Format(Strings.MaxStorageSizeExceeded_Error, _maxStorageSize) : null;
				_errorProvider.SetError(_nudStorageSize, err);
			}
		}

		private void ShowRadioNoLimit(bool bShow)
		{
			// Acts only on an actual change of visibility, so repeated calls do not shift the
			// layout again and again.
			if (_rbNoLimit.Visible != bShow)
			{
				_rbNoLimit.Visible = bShow;
				// The button height plus a 6-pixel gap is the vertical space freed or needed. For
				// example, a height of 17 moves every control below by 23 and resizes the group by
				// 23.
				int dy = _rbNoLimit.Height + 6;
				if (bShow == true)
				{
					// Showing uses a negative offset, so the group grows and the controls below
					// move down. This exactly reverses an earlier hide.
					dy *= -1;
				}
				_gbLimit.Height -= dy;

				System.Drawing.Point pt = _rbMaxRecordCount.Location;
				pt.Y -= dy;
				_rbMaxRecordCount.Location = pt;
				pt = _nudMaxRecordCount.Location;
				pt.Y -= dy;
				_nudMaxRecordCount.Location = pt;

				pt = _rbStorageSize.Location;
				pt.Y -= dy;
				_rbStorageSize.Location = pt;
				pt = _nudStorageSize.Location;
				pt.Y -= dy;
				_nudStorageSize.Location = pt;

				pt = _cmbUnit.Location;
				pt.Y -= dy;
				_cmbUnit.Location = pt;

				// The circular-buffer box lies outside the group but below it, so it must move by
				// the same amount.
				pt = _cbCircularBuffer.Location;
				pt.Y -= dy;
				_cbCircularBuffer.Location = pt;
			}
		}
	}
}
