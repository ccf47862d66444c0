/*
 * Shows the channels of one oscillogram as rows of a grid and keeps the grid and the channel model
 * in step in both directions. Assigning Oscillogram rebuilds every row, subscribes to channel and
 * oscillogram events, and those handlers write model changes back into individual cells. User
 * edits travel the other way, through CellValueChanged into UpdateDataFromView or through
 * CellValidating for typed scale values. Three guard flags stop the two directions from feeding
 * each other. Cursor readouts are recomputed per row, context menus and double clicks open dialogs
 * for sources, colors, scaling and math channels, and CleanUp must run to detach the event
 * subscriptions.
 */
using Lanrovel.Oscilloscope2.Common;
using Lanrovel.Oscilloscope2.Implementations.View.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using IArchivedOscillogram = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IArchivedOscillogram;
using IChannel = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IChannel;
using IChannelTrigger = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IChannelTrigger;
using IMathChannelConfigurationView = Lanrovel.Engineering.Oscilloscope.Contracts.View.IMathChannelConfigurationView;
using IMathSignalSource = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IMathSignalSource;
using IMergedChannel = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IMergedChannel;
using IMergedOscillogram = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IMergedOscillogram;
using INumber = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data.INumber;
using INumberSet = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data.INumberSet;
using IOnlineOscillogram = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IOnlineOscillogram;
using IOscillogram = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IOscillogram;
using IPlcChannel = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IPlcChannel;
using IPlcSignalSourceCollection = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IPlcSignalSourceCollection;
using IPresenter = Lanrovel.Engineering.Oscilloscope.Contracts.Presenter.IPresenter;
using IScaled = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IScaled;
using ISignalSource = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.ISignalSource;
using ISignalSourceCollection = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.ISignalSourceCollection;
using ISignalSourceSelectionView = Lanrovel.Engineering.Oscilloscope.Contracts.View.ISignalSourceSelectionView;
using ITask = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.ITask;
using ITriggerWithValue = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.ITriggerWithValue;
using IUserScalable = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IUserScalable;
using IView = Lanrovel.Engineering.Oscilloscope.Contracts.View.IView;
using IChannelListView = Lanrovel.Engineering.Oscilloscope.Contracts.View.IChannelListView;
using IViewContainerPopupDialog = Lanrovel.Engineering.Oscilloscope.Contracts.View.IViewContainerPopupDialog;
using IPopupDialogView = Lanrovel.Engineering.Oscilloscope.Contracts.View.IPopupDialogView;
using IMementoView = Lanrovel.Engineering.Oscilloscope.Contracts.View.IMementoView;
using IConfigurableScaling = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IConfigurableScaling;
using ChannelEventArgs = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.ChannelEventArgs;
using NumberSymbol = Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data.NumberSymbol;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
	/// <summary>
	/// Several handlers compare columns by index range, so the column order added in
	/// InitializeComponent matters. From left: Color 0, Origin 1, Channel 2, Visible 3, IsInverted
	/// 4, Symbol 5, Name 6, TaskContext 7, yPos1 8, yPos2 9, DeltaY 10, Unit 11, AutoScale 12, Div
	/// 13, Offset 14, Position 15.
	/// </summary>
	public sealed class ChannelListView : UserControl, IChannelListView
	{
		#region Constructors

		/// <summary>
		/// The tool base is stored only after InitializeComponent, and the grid's custom key events
		/// are wired here rather than in the designer code. CleanUp removes these handlers again.
		/// </summary>
		public ChannelListView(IToolBase toolBase)
		{
			// Initialize component before updating any property
			IsReadOnly = false;
			InitializeComponent();
			ToolBase = toolBase;
			// The third cursor column shows either a delta or a root mean square, depending on the
			// global summarization setting. RefreshView repeats these two lines whenever that
			// setting changes.
			DeltaYPosColumn.HeaderText = GlobalToolSettings.Instance.CursorValuesSummarizationSelection == SummarizationMethod.DeltaY ? ViewResources.DeltaY : ViewResources.RootMeanSquare;
			DeltaYPosColumn.ToolTipText = GlobalToolSettings.Instance.CursorValuesSummarizationSelection == SummarizationMethod.DeltaY ? ViewResources.DeltaYToolTipText : ViewResources.RootMeanSquareToolTipText;
			// The settings object is a shared singleton, so this handler keeps the control
			// reachable until CleanUp detaches it.
			GlobalToolSettings.Instance.CursorValuesSummarizationSelectionChanged += ToolBase_CursorValuesSummarizationSelectionChanged;

			dataGridView.ShowEditingIcon = false;
			dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
			dataGridView.DataError += dataGridView_DataError;
			dataGridView.DownArrowKeyPressed += dataGridView_DownArrowKeyPressed;
			dataGridView.UpArrowKeyPressed += dataGridView_UpArrowKeyPressed;
			dataGridView.CtrlAPressed += dataGridView_CtrlAPressed;
			dataGridView.DeletePressed += dataGridView_DeletePressed;

			// The INT32 number set is fetched once and used by AddChannelRow to create the zero
			// given to channels whose Position or Offset is null.
			_int32NumberSet = ToolBase.GetNumberSet("INT32");
		}

		/// <summary>
		/// Handles Delete inside the Div combo editor by editing the text directly. With no
		/// selection it removes the one character after the caret; otherwise it removes the
		/// selected span. Example: text "10 m", caret at 2, nothing selected, gives "10m" with the
		/// caret still at 2. At the end of the text nothing happens.
		/// </summary>
		private void dataGridView_DeletePressed(object sender, MyKeyPressEventArgs e)
		{
			if (dataGridView.CurrentCell.ColumnIndex == DivColumn.Index)
			{
				var comboBox = dataGridView.EditingControl as ComboBox;
				var selectionStart = comboBox.SelectionStart;
				var editbox = ((ComboBox)dataGridView.EditingControl);
				if (selectionStart < editbox.Text.Length)
				{
					if (comboBox.SelectionLength == 0)
					{
						editbox.Text = editbox.Text.Remove(comboBox.SelectionStart, 1);
					}
					else
					{
						editbox.Text = editbox.Text.Remove(comboBox.SelectionStart, comboBox.SelectionLength);
					}
					// Assigning Text moves the caret, so it is put back at the position where the
					// deletion happened.
					comboBox.SelectionStart = selectionStart;
				}
			}
		}

		/// <summary>
		/// Ctrl+A selects all of the Div editor's text. It does nothing in any other column.
		/// </summary>
		private void dataGridView_CtrlAPressed(object sender, MyKeyPressEventArgs e)
		{
			if (dataGridView.CurrentCell.ColumnIndex == DivColumn.Index)
			{
				((ComboBox)dataGridView.EditingControl).SelectAll();
			}
		}

		/// <summary>
		/// A full refresh rebuilds the rows and updates the DeltaY header and tooltip for the new
		/// summarization method.
		/// </summary>
		private void ToolBase_CursorValuesSummarizationSelectionChanged(object sender, SummarizationSelectionEventArgs e)
		{
			RefreshView();
		}
	
		#endregion

		#region IView Members

		/// <summary>
		/// The setter is the single rebuild path. RefreshView reassigns the current value to redraw
		/// everything, and CleanUp assigns null to detach.
		/// </summary>
		public IOscillogram Oscillogram
		{
			get
			{
				return _oscillogram;
			}
			set
			{
				// This flag makes UpdateDataFromView ignore the CellValueChanged events that
				// Rows.Clear and Rows.Add raise while the grid is rebuilt. Without it, the freshly
				// loaded values would be written back into the channels.
				_updatingDataFromModel3 = true;
				try
				{
					// Store the currently selected row index
					int selectedRowIndex = dataGridView.SelectedCells.Count > 0 ? dataGridView.SelectedCells[0].RowIndex : -1;

					// This must happen before the rows are cleared, because the row Tags are the
					// only record of which channels this view subscribed to.
					UnregisterAllChannelPropertyChangedEvents();

					try
					{
						// Clearing may commit a pending edit. skipValidating makes CellValidating
						// ignore that commit.
						skipValidating = true;
						dataGridView.Rows.Clear();
					}
					catch (InvalidOperationException)
					{
						// If Clear throws because an edit is still active, the edit is cancelled
						// and Clear is retried.
						dataGridView.CancelEdit();
						dataGridView.Rows.Clear();
					}
					finally
					{
						skipValidating = false;
					}


					// This is filled from the first PLC channel whose source belongs to a PLC
					// source collection. Its tasks become the choices of the task context column.
					IPlcSignalSourceCollection plcSignalSource = null;

					if (value != null)
					{
						// Update channel to grid view
						bool enableVisibility = false;
						foreach (IChannel channel in value.Channels)
						{
							// The results are OR-ed together, so the task context column is shown
							// if at least one row was added for a PLC channel.
							enableVisibility |= UpdateChannelToGridView(value, channel, ref plcSignalSource);
						}

						// show column 'TaskContextColumn' in case of PLC trace data
						TaskContextColumn.Visible = enableVisibility;
					}

					// The Div choices are rebuilt from the tool's list on each refresh. Values
					// added through ToolBase.AddValue in AddChannelRow or CellValidating therefore
					// appear here.
					DivColumn.Items.Clear();
					// add default values
					foreach (INumber yDivValue in ToolBase.DivYSelectionValues)
					{
						DivColumn.Items.Add(yDivValue.ToStringExt());
					}

					TaskContextColumn.Items.Clear();
					if (plcSignalSource != null)
					{
						foreach (ITask task in plcSignalSource.Tasks)
						{
							TaskContextColumn.Items.Add(task.Name);
						}
					}

					// Unregister oscillogram events
					if (_oscillogram != null && _oscillogram.Channels != null)
					{
						// Handlers are removed from the previous oscillogram before it is
						// replaced. Because a refresh reassigns the same object, this removal is
						// what prevents the handlers from being attached twice.
						_oscillogram.Channels.ChannelAdded -= Channels_ChannelAdded;
						_oscillogram.Channels.ChannelRemoved -= Channels_ChannelRemoved;
						_oscillogram.Channels.ChannelSignalSourceChanged -= Channels_ChannelSignalSourceChanged;
					}

					// Unregister oscillogram property changed event
					if (_oscillogram != null)
					{
						_oscillogram.PropertyChanged -= Oscillogram_PropertyChanged;
					}

					// The field is assigned only after the old subscriptions are removed, so the
					// unsubscription above still reaches the previous oscillogram.
					_oscillogram = value;

					// Register oscillogram property changed event
					if (_oscillogram != null)
					{
						_oscillogram.PropertyChanged += Oscillogram_PropertyChanged;
						_oscillogram.Channels.ChannelAdded += Channels_ChannelAdded;
						_oscillogram.Channels.ChannelRemoved += Channels_ChannelRemoved;
						_oscillogram.Channels.ChannelSignalSourceChanged += Channels_ChannelSignalSourceChanged;
					}

					// Restore the selected row
					if (selectedRowIndex < 0 || dataGridView.Rows.Count <= selectedRowIndex)
					{
						return;
					}
					OriginColumn.Visible = Oscillogram is IMergedOscillogram;
					dataGridView.ClearSelection();
					dataGridView.Rows[selectedRowIndex].Selected = true;
					dataGridView.CurrentCell = dataGridView.Rows[selectedRowIndex].Cells[0];
				}
				finally
				{
					// The flag is reset on every exit path, including the early return above and
					// any exception.
					_updatingDataFromModel3 = false;
				}
			}
		}

		/// <summary>
		/// Adds one row for a channel, tags the row with the channel, colors and locks its cells,
		/// and subscribes to the channel's changes. It returns whether the channel is a PLC
		/// channel. A false result also comes back when no row was added.
		/// </summary>
		private bool UpdateChannelToGridView(IOscillogram value, IChannel channel, ref IPlcSignalSourceCollection plcSignalSourceCollection)
		{
			bool isSignalSourceDefined = channel.SignalSource != null && !String.IsNullOrEmpty(channel.SignalSource.Name);

			// needed for column task context
			IPlcChannel plcChannel = channel as IPlcChannel;
			bool isPlcChannel = plcChannel != null;
			// The collection is captured only while the ref argument is still null, so the first
			// PLC channel that has a parent collection wins.
			if (plcChannel != null && plcChannel.SignalSource != null && plcSignalSourceCollection == null)
			{
				plcSignalSourceCollection = plcChannel.SignalSource.Parent as IPlcSignalSourceCollection;
			}

			int rowIndex = AddChannelRow(channel, isSignalSourceDefined, plcChannel);
			// AddChannelRow returns -1 only for a null channel.
			if (rowIndex == -1)
			{
				return false;
			}
			// The Tag links the row back to its channel. FindRow, SelectedChannel and every edit
			// handler depend on it.
			dataGridView.Rows[rowIndex].Tag = channel;

			if (isSignalSourceDefined)
			{
				dataGridView.Rows[rowIndex].Cells[0].Style.BackColor = Color.FromArgb(channel.Color);
				dataGridView.Rows[rowIndex].Cells[0].Style.SelectionBackColor = Color.FromArgb(channel.Color);
			}
			else
			{
				// Rows without a defined source get this fixed ARGB constant instead of the
				// channel's own color.
				dataGridView.Rows[rowIndex].Cells[0].Style.BackColor = Color.FromArgb(-6710887);
				dataGridView.Rows[rowIndex].Cells[0].Style.SelectionBackColor = Color.FromArgb(-6710887);
			}

			// update read only flag of Task context depending on online or offline trace
			bool isOnlineTraceData = value is IOnlineOscillogram && plcChannel != null && plcChannel.SignalSource != null && plcChannel.SignalSource.Parent is IPlcSignalSourceCollection;
			dataGridView.Rows[rowIndex].Cells["TaskContextColumn"].ReadOnly = !isOnlineTraceData;
			dataGridView.Rows[rowIndex].Cells["TaskContextColumn"].Style.ForeColor = isOnlineTraceData ? SystemColors.ControlText : SystemColors.GrayText;
			dataGridView.Rows[rowIndex].Cells["DivColumn"].ReadOnly = false;
			dataGridView.Rows[rowIndex].Cells["OffsetColumn"].ReadOnly = false;
			dataGridView.Rows[rowIndex].Cells["PositionColumn"].ReadOnly = false;

			// This subscription is removed by UnregisterAllChannelPropertyChangedEvents at the
			// start of the next rebuild.
			channel.PropertyChanged += Channel_PropertyChanged;

			// A row whose source is missing or has an empty name is made fully read-only. This
			// overrides the ReadOnly = false settings made just above.
			if (isSignalSourceDefined)
				return isPlcChannel;

			// Read-only cells
			foreach (DataGridViewCell cell in dataGridView.Rows[rowIndex].Cells)
			{
				cell.ReadOnly = true;
			}

			return isPlcChannel;
		}

		/// <summary>
		/// Builds the row's cell values in column order and returns the new row index, or -1 for a
		/// null channel. Afterwards it gives null Position and Offset values a zero. The view
		/// subscribes to the channel only after this method returns, so its own handler does not
		/// see these assignments.
		/// </summary>
		private int AddChannelRow(IChannel channel, bool isSignalSourceDefined, IPlcChannel plcChannel)
		{
			if (channel == null)
			{
				return -1;
			}
			CultureInfo culture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
			// A channel's Div that is missing from the tool's selection values is added to them
			// when its number set reports "DOUBLE". This lets the Div combo list show it on the
			// next rebuild.
			if (!ToolBase.DivYSelectionValues.Contains(channel.Div))
			{
				if (channel.Div != null && (channel.Div.NumberSet).ToString() == "DOUBLE")
				{
						ToolBase.AddValue(channel.Div);
				}
			}
			IScaled scaled = channel.SignalSource as IScaled;
			IMergedChannel mergedChannel = channel as IMergedChannel;
			// The sixteen arguments follow the column order. The color cell is left empty because
			// its color comes from the cell style. The origin reads as parent oscillogram, a dot,
			// the channel abbreviation and the number, and only for merged channels that reference
			// a channel. Channel number 0 shows as empty, and the checkboxes show false without a
			// source. The three cursor cells start empty. Position is formatted with at most three
			// decimals, so 1.23456 shows as "1.235".
			int index = dataGridView.Rows.Add(
				string.Empty,
				mergedChannel != null && mergedChannel.ReferencedChannel != null && mergedChannel.ReferencedChannel.ParentOscillogram != null
				? mergedChannel.ReferencedChannel.ParentOscillogram?.ToString()
				+ "." + ViewResources.ChannelAbbreviation
				+ mergedChannel.ReferencedChannel.Number.ToString()
				: string.Empty,
				channel.Number > 0u ? channel.Number.ToString((IFormatProvider)culture) : string.Empty,
				channel.IsVisible && isSignalSourceDefined,
				channel.IsInverted && isSignalSourceDefined,
				Common.GetChannelSymbolImage(channel),
				isSignalSourceDefined ? channel.SignalSource.Name : string.Empty,
				isSignalSourceDefined && (plcChannel != null) && (plcChannel.TaskContext != null) ? plcChannel.TaskContext.Name : string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				scaled != null ? scaled.Unit : string.Empty,
				isSignalSourceDefined && channel.IsAutoScaled,
				isSignalSourceDefined ? channel.Div.ToStringExt() : string.Empty,
				isSignalSourceDefined ? Converter.ToString(channel.Offset) : string.Empty,
				isSignalSourceDefined && (channel.Position != null) ? channel.Position.ToString("0.###", culture) : string.Empty);
			// The same zero instance is used for both Position and Offset, and only for channels
			// that have a source.
			INumber nullPosition = this._int32NumberSet.CreateNumber(0);
			if (null == channel.Position && null != channel.SignalSource)
				channel.Position = nullPosition;

			if (null == channel.Offset && null != channel.SignalSource)
				channel.Offset = nullPosition;
			return index;
		}

		/// <summary>
		/// MultiSelect is off and selection covers full rows, so at most one row can be selected.
		/// The getter returns that row's channel or null.
		/// </summary>
		public IChannel SelectedChannel
		{
			get
			{
				if (dataGridView.SelectedRows.Count <= 0)
				{
					return null;
				}
				return dataGridView.SelectedRows[0].Tag as IChannel;
			}
			// Setting the property always clears the selection first. A null value, or a channel
			// with no row, leaves nothing selected. Selecting a row raises SelectionChanged, which
			// sets the oscillogram's cursor channel.
			set
			{
				dataGridView.ClearSelection();
				if (value == null)
				{
					return;
				}
				DataGridViewRow row = dataGridView.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Tag == value);
				if (row != null)
				{
					row.Selected = true;
				}

			}
		}

		/// <summary>
		/// Set in the constructor and cleared by CleanUp. After CleanUp, any handler that reaches
		/// ToolBase will fail.
		/// </summary>
		public IToolBase ToolBase { get; private set; }

		public IPresenter Presenter { get; set; }

		#endregion

		#region IView Members

		/// <summary>
		/// When true, double clicks only open the color and scaling dialogs, right-click menus do
		/// not open, and KeyUp does nothing.
		/// </summary>
		public bool IsReadOnly { get; set; }

		/// <summary>
		/// Reassigning the current oscillogram runs the whole setter again: it unsubscribes,
		/// rebuilds every row and resubscribes.
		/// </summary>
		public void RefreshView()
		{
			// Bulk removals set this flag so the change event from each channel does not rebuild
			// the grid. They refresh once when they finish.
			if (_isRefreshViewSuppressed)
			{
				return;
			}
			Oscillogram = _oscillogram;
			DeltaYPosColumn.HeaderText = GlobalToolSettings.Instance.CursorValuesSummarizationSelection == SummarizationMethod.DeltaY ? ViewResources.DeltaY : ViewResources.RootMeanSquare;
			DeltaYPosColumn.ToolTipText = GlobalToolSettings.Instance.CursorValuesSummarizationSelection == SummarizationMethod.DeltaY ? ViewResources.DeltaYToolTipText : ViewResources.RootMeanSquareToolTipText;
		}

		/// <summary>
		/// Removes this view's handler from every channel tagged on a row. Rows without a channel
		/// Tag are skipped.
		/// </summary>
		private void UnregisterAllChannelPropertyChangedEvents()
		{
			foreach (DataGridViewRow row in dataGridView.Rows)
			{
				IChannel channel = row.Tag as IChannel;
				if (channel != null)
				{
					channel.PropertyChanged -= Channel_PropertyChanged;
				}
			}
		}

		/// <summary>
		/// Does a linear search by reference equality on row Tags. It returns null when the channel
		/// has no row.
		/// </summary>
		private DataGridViewRow FindRow(IChannel channel)
		{
			return dataGridView.Rows.Cast<DataGridViewRow>().FirstOrDefault(row => row.Tag == channel);
		}

		/// <summary>
		/// Writes one edited cell back to its channel. The column decides which property changes.
		/// Any column to the right of Div also switches auto scaling off.
		/// </summary>
		private void UpdateDataFromView(int columnIndex, int rowIndex)
		{
			// Any of the three flags means the cell change came from the model or from a rebuild,
			// so nothing is written back.
			if (_updatingDataFromModel || _updatingDataFromModel2 || _updatingDataFromModel3)
			{
				return;
			}
			if (rowIndex < 0 || columnIndex < 0)
			{
				return;
			}
			IChannel channel = dataGridView.Rows[rowIndex].Tag as IChannel;
			if (channel == null)
			{
				return;
			}
			DataGridViewColumn column = dataGridView.Columns[columnIndex];
			if (column == null)
			{
				return;
			}
			CultureInfo culture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
			// The checkbox cells always hold a bool once the rows are built, so a direct cast is
			// used.
			if (column == VisibleColumn)
			{
				channel.IsVisible = (bool)dataGridView.Rows[rowIndex].Cells[columnIndex].Value;
			}
			else if (column == IsInvertedColumn)
			{
				channel.IsInverted = (bool)dataGridView.Rows[rowIndex].Cells[columnIndex].Value;
			}
			else if (column == AutoScaleColumn)
			{
				channel.IsAutoScaled = (bool)dataGridView.Rows[rowIndex].Cells[columnIndex].Value;
				// A change to auto scaling, whichever way it goes, leaves the scale cells
				// editable.
				dataGridView.Rows[rowIndex].Cells["DivColumn"].ReadOnly = false;
				dataGridView.Rows[rowIndex].Cells["OffsetColumn"].ReadOnly = false;
				dataGridView.Rows[rowIndex].Cells["PositionColumn"].ReadOnly = false;

			}
			else if (column == DivColumn)
			{
				// Div is matched by its display text against the tool's selection values. Text
				// that matches none of them leaves Div unchanged. CellValidating handles values
				// that were typed freely.
				foreach (INumber number in ToolBase.DivYSelectionValues)
				{
					if (number.ToStringExt() == dataGridView.Rows[rowIndex].Cells[columnIndex].Value.ToString())
					{
						channel.Div = number;
						break;
					}
				}
			}
			else if (column == TaskContextColumn)
			{
				// Each failure below locks the task context cell, grays it, and leaves the channel
				// unchanged.
				if (!(Oscillogram is IOnlineOscillogram))
				{
					dataGridView.Rows[rowIndex].Cells["TaskContextColumn"].ReadOnly = true;
					dataGridView.Rows[rowIndex].Cells["TaskContextColumn"].Style.ForeColor = SystemColors.GrayText;
					return;
				}
				IPlcSignalSourceCollection signalSourceCollection = channel.SignalSource.Parent as IPlcSignalSourceCollection;
				if (signalSourceCollection == null)
				{
					dataGridView.Rows[rowIndex].Cells["TaskContextColumn"].ReadOnly = true;
					dataGridView.Rows[rowIndex].Cells["TaskContextColumn"].Style.ForeColor = SystemColors.GrayText;
					return;
				}
				IPlcChannel plcChannel = channel as IPlcChannel;
				if (plcChannel == null)
				{
					dataGridView.Rows[rowIndex].Cells["TaskContextColumn"].ReadOnly = true;
					dataGridView.Rows[rowIndex].Cells["TaskContextColumn"].Style.ForeColor = SystemColors.GrayText;
					return;
				}
				foreach (ITask task in signalSourceCollection.Tasks)
				{
					if (task.Name == dataGridView.Rows[rowIndex].Cells[columnIndex].Value.ToString())
					{
						IOnlineOscillogram oscillogram = (IOnlineOscillogram)Oscillogram;
						// The online oscillogram is marked as changed by the user only when one
						// task replaces a different one. Setting a task where none was set does
						// not mark it.
						if (plcChannel.TaskContext != null && plcChannel.TaskContext.Name != task.Name)
						{
							oscillogram.IsChangedByUser = true;
						}
						plcChannel.TaskContext = task;
						break;
					}
				}
				// After the checks pass, the cell is unlocked again even if no task name matched
				// the cell text.
				dataGridView.Rows[rowIndex].Cells["TaskContextColumn"].ReadOnly = false;
				dataGridView.Rows[rowIndex].Cells["TaskContextColumn"].Style.ForeColor = SystemColors.ControlText;
			}
			else if (column == OffsetColumn)
			{
				// An empty cell resets the offset to zero. Text that cannot be parsed makes
				// CreateNumber return null, and the ?? keeps the old offset.
				if (channel.SignalSource != null)
				{
					if (dataGridView.Rows[rowIndex].Cells[columnIndex].Value == null)
					{
						channel.Offset = ToolBase.CreateNumber(0d);
					}
					else
					{
						channel.Offset = ToolBase.CreateNumber("DOUBLE", dataGridView.Rows[rowIndex].Cells[columnIndex].Value.ToString(), culture) ?? channel.Offset;
					}
				}
			}
			else if (column == PositionColumn)
			{
				// Position follows the same rules as Offset: an empty cell gives zero and
				// unparsable text keeps the old value.
				if (dataGridView.Rows[rowIndex].Cells[columnIndex].Value == null)
				{
					channel.Position = ToolBase.CreateNumber(0d);
				}
				else
				{
					channel.Position = ToolBase.CreateNumber("DOUBLE", dataGridView.Rows[rowIndex].Cells[columnIndex].Value.ToString(), culture) ?? channel.Position;
				}
			}
			// Offset (14) and Position (15) are the only columns after Div (13). Editing them
			// turns auto scaling off and clears the checkbox. That write raises CellValueChanged
			// for the AutoScale column (12), which sets IsAutoScaled to false again. Because 12 is
			// not greater than 13, the chain stops there.
			if (column.Index > DivColumn.Index)
			{
				channel.IsAutoScaled = false;
				dataGridView.Rows[rowIndex].Cells[AutoScaleColumn.Index].Value = false;
			}
		}

		/// <summary>
		/// Blanks all three cursor cells. This is used when a row cannot show cursor values at all.
		/// </summary>
		private static void ResetCursorRow(DataGridViewRow row)
		{
			row.Cells["yPos1Column"].Value = string.Empty;
			row.Cells["yPos2Column"].Value = string.Empty;
			row.Cells["DeltaYPosColumn"].Value = string.Empty;
		}
		/// <summary>
		/// A "-" marks an invalid first cursor. The summary cell is also marked, because it depends
		/// on both cursors.
		/// </summary>
		private static void InvalidateCursor1Row(DataGridViewRow row)
		{
			row.Cells["yPos1Column"].Value = "-";
			row.Cells["DeltaYPosColumn"].Value = "-";
		}
		/// <summary>
		/// Same as the first-cursor case, but for the second cursor.
		/// </summary>
		private static void InvalidateCursor2Row(DataGridViewRow row)
		{
			row.Cells["yPos2Column"].Value = "-";
			row.Cells["DeltaYPosColumn"].Value = "-";
		}

		/// <summary>
		/// Moves the oscillogram's cursor channel to the selected row's channel. If the oscillogram
		/// reports that change, Oscillogram_PropertyChanged selects the row again. Its guard flag
		/// stops that reselection from looping.
		/// </summary>
		private void dataGridView_SelectionChanged(object sender, EventArgs e)
		{
			if (Oscillogram == null)
			{
				return;
			}
			if (dataGridView.SelectedRows.Count <= 0)
			{
				return;
			}
			IChannel channel = dataGridView.SelectedRows[0].Tag as IChannel;
			Oscillogram.CursorChannel = channel;
		}

		/// <summary>
		/// Double-clicking the color or unit cell opens that dialog even in read-only mode. Every
		/// other column must first pass the read-only check and, for online oscillograms, the
		/// recording permission check before the source selection opens.
		/// </summary>
		private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= dataGridView.RowCount)
			{
				return;
			}
			if (e.ColumnIndex < 0)
			{
				return;
			}
			DataGridViewColumn column = dataGridView.Columns[e.ColumnIndex];
			IChannel channel = dataGridView.Rows[e.RowIndex].Tag as IChannel;
			if (channel == null)
			{
				return;
			}
			if (column == ColorColumn)
			{
				SelectColor(channel);
				return;
			}
			if (column == UnitColumn)
			{
				EditScaling(channel);
				return;
			}
			// The source selection checks below do not apply to the color and unit cells handled
			// above.
			if (IsReadOnly)
			{
				return;
			}
			if (Oscillogram is IOnlineOscillogram && !ToolBase.DeviceFacade.CheckIfRecordingConfigurationIsAllowed())
			{
				return;
			}
			if (column == TaskContextColumn)
			{
				return;
			}
			// Only column 0, the channel column, or columns 5 through 10 (Symbol to DeltaY) open
			// the source selection. Example: a double click on Div (13) or Visible (3) returns
			// here.
			if (e.ColumnIndex != 0 && e.ColumnIndex != ChannelColumn.Index &&
				(e.ColumnIndex < ChannelSymbolColumn.Index || e.ColumnIndex > DeltaYPosColumn.Index))
			{
				return;
			}
			// For every oscillogram that is not merged, recording permission is checked again
			// before the dialog opens.
			if (!(Oscillogram is IMergedOscillogram) && !ToolBase.DeviceFacade.CheckIfRecordingConfigurationIsAllowed())
			{
				return;
			}
			SelectSignalSource(channel);
		}

		/// <summary>
		/// On a right click, records the clicked cell for the copy command, moves the cursor
		/// channel and selection to the clicked row, enables the menu items, and opens the menu
		/// that belongs to the column. Columns that have no menu still update the recorded cell.
		/// </summary>
		private void dataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return;

			if (IsReadOnly || e.RowIndex < 0 || e.RowIndex >= dataGridView.RowCount)
				return;

			// These indices are read by copyValueToolStripMenuItem_Click and reset to -1 after a
			// successful copy.
			_selectedColumnIndex = e.ColumnIndex;
			_selectedRowIndex = e.RowIndex;
			_contextMenuChannel = dataGridView.Rows[e.RowIndex].Tag as IChannel;
			Oscillogram.CursorChannel = _contextMenuChannel;
			SelectedChannel = Oscillogram.CursorChannel;

			selectSignalSourceMenuItem.Enabled = Oscillogram is IOnlineOscillogram;
			// In these conditions a null channel counts as allowed. Example: on an online
			// oscillogram, a row whose channel has no source gets the remove item disabled.
			removeSignalSourceMenuItem.Enabled = Oscillogram is IOnlineOscillogram &&
				(_contextMenuChannel == null ? true : _contextMenuChannel.SignalSource != null);
			removeAllSignalSourcesMenuItem.Enabled = Oscillogram is IOnlineOscillogram &&
				(_contextMenuChannel == null ? true : _contextMenuChannel.SignalSource != null);
			colorContextMenuStrip.Enabled = _contextMenuChannel != null && _contextMenuChannel.SignalSource != null;
			removeMathSignalSourceMenuItem.Enabled = !(Oscillogram is IArchivedOscillogram) &&
				(_contextMenuChannel == null ? true : _contextMenuChannel.SignalSource != null);
			removeAllSignalSourcesMathMenuItem.Enabled = !(Oscillogram is IArchivedOscillogram) &&
				(_contextMenuChannel == null ? true : _contextMenuChannel.SignalSource != null);
			// Adding a math channel is offered only from a row that already has a math source.
			addMathChannelMenuItem.Enabled = _contextMenuChannel != null && _contextMenuChannel.SignalSource is IMathSignalSource;
			copyToolStripMenuItem.Enabled = _contextMenuChannel == null ? true : _contextMenuChannel.SignalSource != null;

			removeMergedChannelMenuItem.Enabled = Oscillogram is IMergedOscillogram &&
			(_contextMenuChannel == null ? true : _contextMenuChannel.SignalSource != null);

			removeAllMergedChannelsMenuItem.Enabled = Oscillogram is IMergedOscillogram &&
			(_contextMenuChannel == null ? true : _contextMenuChannel.SignalSource != null);

			copyValueToolStripMenuItem.Enabled = _contextMenuChannel == null ? true : _contextMenuChannel.SignalSource != null;

			// The color menu is not opened for a merged channel that has no source.
			if (e.ColumnIndex == ColorColumn.Index)
			{
				if (_contextMenuChannel is IMergedChannel && _contextMenuChannel.SignalSource == null)
				{
					return;
				}
				colorContextMenuStrip.Show(Cursor.Position);
			}
			else if (e.ColumnIndex == UnitColumn.Index)
			{
				scalingContextMenuStrip.Show(Cursor.Position);
			}
			else if (e.ColumnIndex == ChannelColumn.Index || e.ColumnIndex >= NameColumn.Index &&
				e.ColumnIndex <= DeltaYPosColumn.Index)
			{
				// The channel column and columns Name through DeltaY show the merged-channel menu
				// for merged channels and the signal-source menu for all others.
				if (_contextMenuChannel is IMergedChannel)
				{
					channelContextMenuStrip.Show(Cursor.Position);
				}
				else
				{
					signalSourceContextMenuStrip.Show(Cursor.Position);
				}
			}
		}

		/// <summary>
		/// Checks the text being edited in the current cell. Blank text fails. A plain number
		/// passes, but in the Div column it must also lie between 1e-9 and 1e12 and have at most 16
		/// digits after the decimal separator. Div also accepts "number space suffix" with µ, mili,
		/// k, M or G. Example: "5 k" scales to 5000 and passes. "5 x" fails because its suffix is
		/// not in the list.
		/// </summary>
		private bool validate()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			int rowIndex = dataGridView.CurrentCell.RowIndex;
			int columnIndex = dataGridView.CurrentCell.ColumnIndex;
			string decimalSeparator = culture.NumberFormat.NumberDecimalSeparator;
			// These styles allow neither group separators nor exponents, so text such as "1e3"
			// fails the first parse and passes only through the suffix form in the Div column.
			NumberStyles numberStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;
			double value;
			string text = dataGridView.Rows[rowIndex].Cells[columnIndex].EditedFormattedValue.ToString();
			if (string.IsNullOrWhiteSpace(text))
			{
				return false;
			}
			if (!double.TryParse(text, numberStyles, CultureInfo.CurrentCulture, out value))
			{
				// The suffix form is considered only for Div and only when the trimmed text
				// contains a space.
				if (columnIndex == DivColumn.Index)
				{
					text = text.Trim();
					if (text.IndexOf(' ') != -1)
					{
						string[] parts = text.Split(' ');
						if (!double.TryParse(parts[0], numberStyles, CultureInfo.CurrentCulture, out value))
						{
							return false;
						}
						if (text.Contains(decimalSeparator) && text.Split(char.Parse(decimalSeparator))[1].Length > 16)
						{
							return false;
						}
						// The range check applies to the scaled value. Example: "2 G" gives 2e9,
						// which is inside the range. "0.5 µ" gives 5e-7, also inside the range.
						if (UnitToValue(text) > System.Math.Pow(10d, 12d) || UnitToValue(text) < System.Math.Pow(10d, -9d))
						{
							return false;
						}
						// The text must have exactly two parts, so "5  k" with two spaces splits
						// into three parts and fails.
						if (parts.Length == 2)
						{
							if (parts[1] == "µ" || parts[1] == "mili" || parts[1] == "k" || parts[1] == "M" || parts[1] == "G")
							{
								return true;
							}
						}
					}
				}
				return false;
			}
			// This is the same Div range as in the suffix path, applied to a plain number.
			// Example: 0.0000000005 is below 1e-9 and is rejected.
			if (columnIndex == DivColumn.Index)
			{
				if (value > System.Math.Pow(10d, 12d) || value < System.Math.Pow(10d, -9d))
				{
					return false;
				}
			}
			if (columnIndex == DivColumn.Index && text.Contains(decimalSeparator) && text.Split(char.Parse(decimalSeparator))[1].Length > 16)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// This handler is attached to the grid and, through EditingControlShowing, to each editing
		/// control as well. It cancels a Div edit on Escape and removes a source on Delete outside
		/// edit mode. It blocks navigation on rows without a source and colors the editor text by
		/// validity.
		/// </summary>
		private void dataGridView_KeyUp(object sender, KeyEventArgs e)
		{
			if (IsReadOnly)
			{
				return;
			}
			if (this._oscillogram == null)
			{
				return;
			}
			if (e.KeyCode == Keys.Escape && dataGridView.CurrentCell.ColumnIndex == DivColumn.Index)
			{
				dataGridView.CancelEdit();
				e.Handled = true;
			}
			// Delete outside an edit removes the selected channel's source, asking for
			// confirmation first when math channels depend on it.
			if (e.KeyCode == Keys.Delete && !dataGridView.IsCurrentCellInEditMode)
			{
				ConfirmAndRemoveChannel(SelectedChannel);
				e.Handled = true;
			}
			// Arrow keys, Return, Left and Right are swallowed while the selected channel has no
			// source.
			if (((e.KeyCode == Keys.Down || e.KeyCode == Keys.Up) ||
				(e.KeyCode == Keys.Return || e.KeyCode == Keys.Right)) || e.KeyCode == Keys.Left)
			{
				if (SelectedChannel != null && SelectedChannel.SignalSource == null)
				{
					e.Handled = true;
					return;
				}
			}
			// Text that fails validate turns red while it is typed and black again once it is
			// valid or empty.
			if (dataGridView.EditingControl != null)
			{
				if (string.IsNullOrWhiteSpace(dataGridView.EditingControl.Text))
				{
					dataGridView.EditingControl.ForeColor = Color.Black;
				}
				else if (validate())
				{
					dataGridView.EditingControl.ForeColor = Color.Black;
				}
				else
				{
					dataGridView.EditingControl.ForeColor = Color.Red;
				}
			}
		}
		/// <summary>
		/// While a Position cell is being edited, Up raises the channel's position by 0.01 and
		/// writes the new value, rounded to three decimals, into the editor text. Example: 1.005
		/// becomes 1.015. In every other case the event is marked cancelled.
		/// </summary>
		private void dataGridView_UpArrowKeyPressed(object sender, MyKeyPressEventArgs e)
		{
			bool handled = false;
			if (dataGridView.CurrentCell.ColumnIndex == PositionColumn.Index && dataGridView.CurrentCell.IsInEditMode)
			{
				DataGridViewRow selectedRow = dataGridView.SelectedRows[0]; // the values in the row may have been changed during value editing
				IChannel channel = selectedRow.Tag as IChannel;
				if (channel != null && channel.Position != null)
				{
					channel.Position = channel.Position.Add(0.01);
					CultureInfo culture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
					if (_positionEditControl != null)
					{
						// The editor text is set directly because the cell keeps its old value
						// until the edit is committed.
						_positionEditControl.Text = Lanrovel.Oscilloscope2.Common.Math.Round(channel.Position, 3).ToString(culture);
					}
					handled = true;
				}
			}
			if (!handled)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Mirrors the Up handler: the position is lowered by 0.01 and shown rounded to three
		/// decimals.
		/// </summary>
		private void dataGridView_DownArrowKeyPressed(object sender, MyKeyPressEventArgs e)
		{
			bool handled = false;
			if (dataGridView.CurrentCell.ColumnIndex == PositionColumn.Index && dataGridView.CurrentCell.IsInEditMode)
			{
				DataGridViewRow selectedRow = dataGridView.SelectedRows[0]; // the values in the row may have been changed during value editing
				IChannel channel = selectedRow.Tag as IChannel;
				if (channel != null && channel.Position != null)
				{
					channel.Position = channel.Position.Sub(0.01);
					CultureInfo culture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
					if (_positionEditControl != null)
					{
						_positionEditControl.Text = Lanrovel.Oscilloscope2.Common.Math.Round(channel.Position, 3).ToString(culture);
					}
					handled = true;
				}
			}
			if (!handled)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// This fires for programmatic cell writes as well as user edits. The guard flags in
		/// UpdateDataFromView filter out the programmatic ones.
		/// </summary>
		private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			UpdateDataFromView(e.ColumnIndex, e.RowIndex);
		}

		/// <summary>
		/// Commits a checkbox edit on the left mouse button's release. A checkbox cell otherwise
		/// keeps its change uncommitted until the cell is left, so CellValueChanged would arrive
		/// late.
		/// </summary>
		private void dataGridView_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.ColumnIndex < 0 || e.RowIndex < 0)
			{
				return;
			}
			if (!(dataGridView.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn))
			{
				return;
			}
			if (e.Button == MouseButtons.Left &&
				dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].IsInEditMode)
			{
				dataGridView.EndEdit();
			}
		}

		/// <summary>
		/// Replaces the value that failed to format with the last normalized Div text saved by
		/// CellValidating, whatever the failing column. That text is empty until a Div value has
		/// been typed.
		/// </summary>
		private void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = divValue;
		}

		/// <summary>
		/// Whenever the grid is resized, the name column takes up the remaining width.
		/// </summary>
		private void dataGridView_Resize(object sender, EventArgs e)
		{
			AlignColumnsSize();
		}
		/// <summary>
		/// Configures the editor for the current cell. The Div combo is set up for free typing and
		/// custom drawing. The Position text box is remembered for the arrow-key handlers. In every
		/// case KeyUp is hooked so the editor text is colored as it is typed.
		/// </summary>
		private void dataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			_positionEditControl = null;

			if (dataGridView.CurrentCell.ColumnIndex == DivColumn.Index)
			{
				ComboBox comboBox = e.Control as ComboBox;
				if (comboBox == null)
				{
					return;
				}
				// The DropDown style lets the user type values that are not in the list.
				// CellValidating then parses and adds them.
				comboBox.DropDownStyle = ComboBoxStyle.DropDown;
				comboBox.DrawMode = DrawMode.OwnerDrawFixed;
				comboBox.DrawItem += ComboBox_DrawItem;
				IChannel channel = GetChannelBasedOnCurrentCell();
				if (channel == null)
				{
					return;
				}
				// When the channel is auto scaled, the combo's selected item at the start of the
				// edit is stored as the cell's Tag. Later, IsAutoScaled stays true only while the
				// chosen text still equals this Tag.
				dataGridView.CurrentCell.Tag = channel.IsAutoScaled ? comboBox.SelectedItem : null;
				// must be first because e.Control can change
				comboBox.SelectedIndexChanged -= comboBox_SelectedIndexChanged;
				// comboBox must have event
				comboBox.SelectedIndexChanged += comboBox_SelectedIndexChanged;
			}
			else if (dataGridView.CurrentCell.ColumnIndex == PositionColumn.Index)
			{
				// Stays null for every other column, which turns off the arrow-key nudging in the
				// Up and Down handlers.
				_positionEditControl = e.Control as TextBox;
			}

			e.Control.KeyUp += dataGridView_KeyUp;
		}

		/// <summary>
		/// Draws each list item as plain black text in the combo's font over the standard
		/// background.
		/// </summary>
		private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			string input = ((ComboBox)sender).Items[e.Index].ToString();

			e.Graphics.DrawString(input, ((Control)sender).Font,
			  Brushes.Black, e.Bounds.X, e.Bounds.Y);
		}

		/// <summary>
		/// Converts "number space suffix" into a plain value. Example: "2.5 mili" gives 0.0025 and
		/// "3 M" gives 3,000,000. An unknown suffix leaves the number unchanged. Callers pass only
		/// text that contains a space.
		/// </summary>
		private double UnitToValue(string inputvalue)
		{
			string suffix = inputvalue.Substring(inputvalue.IndexOf(' ') + 1);
			double resultvalue = Convert.ToDouble(inputvalue.Substring(0, inputvalue.IndexOf(' ')));
			switch (suffix)
			{
				case "µ":
					resultvalue = resultvalue / 1000000;
					break;
				case "mili":
					resultvalue = resultvalue / 1000;
					break;
				case "k":
					resultvalue = resultvalue * 1000;
					break;
				case "M":
					resultvalue = resultvalue * 1000000;
					break;
				case "G":
					resultvalue = resultvalue * 1000000000;
					break;
			}
			return resultvalue;
		}

		/// <summary>
		/// Commits a Div value typed into the cell, and rejects unparsable Offset or Position text.
		/// Every exception is swallowed, so a failure leaves the cell as it was typed.
		/// </summary>
		private void dataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			try
			{
				// Validation is skipped during a rebuild, for header cells, and for rows whose
				// channel has no source.
				if (skipValidating || e.FormattedValue == null || e.RowIndex < 0 || e.ColumnIndex < 0)
					return;
				IChannel channel = dataGridView.Rows[e.RowIndex].Tag as IChannel;
				if (channel?.SignalSource == null)
					return;

				CultureInfo culture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;

				if (e.ColumnIndex == DivColumn.Index)
				{
					// Text that already matches a list item only updates auto scaling, in the else
					// branch. Any other text is parsed, normalized, added to the lists and
					// applied.
					if (!DivColumn.Items.Contains(e.FormattedValue))
					{
						if (validate())
						{
							string text = e.FormattedValue.ToString();
							text = text.Trim();
							if (text.IndexOf(' ') != -1)
							{
								string[] parts = text.Split(' ');
								// The result is discarded. An unparsable first part throws here,
								// the catch below swallows it, and nothing changes.
								double.Parse(parts[0]);
								// The number is normalized through CreateNumber before its suffix
								// is applied. Example: "5 k" gives 5000.
								double value = UnitToValue(ToolBase.CreateNumber("DOUBLE", parts[0], culture).ToString() + " " + parts[1]);
								// The value is turned back into display text with ToStringExt, the
								// same formatting the combo list uses.
								text = ToolBase.CreateNumber("DOUBLE", value.ToString(), culture).ToStringExt();
							}
							else
							{
								text = ToolBase.CreateNumber("DOUBLE", text, culture).ToStringExt();
							}
							string divText = text;
							divValue = divText;
							// This keeps the list free of duplicates when the same value is typed
							// again.
							if (!DivColumn.Items.Contains(text))
							{
								DivColumn.Items.Add(text);
							}
							// ToStringExt output that contains a space is turned back into a plain
							// number before CreateNumber parses it.
							if (text.IndexOf(' ') != -1)
							{
								text = UnitToValue(text).ToString();
							}
							// If parsing returns null, the channel keeps its current Div.
							INumber div = ToolBase.CreateNumber("DOUBLE", text, culture) ?? channel.Div;
							if (!ToolBase.DivYSelectionValues.Contains(div))
							{
								ToolBase.AddValue(div);
							}
							channel.Div = div;
							// Auto scaling stays on only when the typed value equals the item that
							// was selected when editing began.
							channel.IsAutoScaled = divText == (string)dataGridView.CurrentCell.Tag;
							// Writing the cell raises CellValueChanged. UpdateDataFromView then
							// finds the value just added to the tool's list by its text and
							// assigns it to the channel again.
							dataGridView.CurrentCell.Value = divText;
						}
					}
					else
					{
						// The cell Tag holds a string or null, so a direct cast is used for the
						// comparison.
						channel.IsAutoScaled = (string)e.FormattedValue == (string)dataGridView.CurrentCell.Tag;
					}
				}
				// For these two columns an invalid entry cancels both the edit and the validation,
				// so the old value stays and focus stays on the cell.
				if (e.ColumnIndex == PositionColumn.Index || e.ColumnIndex == OffsetColumn.Index)
				{
					if (!validate())
					{
						dataGridView.CancelEdit();
						e.Cancel = true;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Uses the same parse rules as validate, without the Div range or suffix rules. CellLeave
		/// uses it for Offset and Position.
		/// </summary>
		private bool ValidateNumberValue(string formattedValue)
		{
			if (string.IsNullOrEmpty(formattedValue) || string.IsNullOrWhiteSpace(formattedValue))
			{
				return false;
			}
			double dummy;
			return double.TryParse(formattedValue, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out dummy);
		}

		/// <summary>
		/// Adding or removing any channel rebuilds the whole grid.
		/// </summary>
		private void Channels_ChannelRemoved(object sender, ChannelEventArgs args)
		{
			RefreshView();
		}

		private void Channels_ChannelAdded(object sender, ChannelEventArgs args)
		{
			RefreshView();
		}

		/// <summary>
		/// When a channel's source changes, a merged channel takes position, offset and scale from
		/// the channel it references. Any other channel is reset to position 0 and to an offset of
		/// zero in its source's number set. If that set cannot be reached, the tool's zero is used.
		/// </summary>
		private void Channels_ChannelSignalSourceChanged(object sender, ChannelEventArgs args)
		{
			if (args != null)
			{
				if (args.Channel != null)
				{
					IMergedChannel mergedChannel = args.Channel as IMergedChannel;
					if (mergedChannel != null && mergedChannel.ReferencedChannel != null)
					{
						args.Channel.Position = mergedChannel.ReferencedChannel.Position;
						args.Channel.Offset = mergedChannel.ReferencedChannel.Offset;
						args.Channel.Div = mergedChannel.ReferencedChannel.Div;
					}
					else
					{
						args.Channel.Position = ToolBase.CreateNumber(0d);
						args.Channel.Offset =
							args.Channel.SignalSource?.NumberSet?.CreateNumber(NumberSymbol.Zero)
								?? ToolBase.CreateNumber(0);
					}
				}
			}
			RefreshView();
		}


		/// <summary>
		/// Copies one changed channel property into its row. The flag keeps the resulting cell
		/// writes from reaching the channels through UpdateDataFromView, and makes nested channel
		/// events return at once.
		/// </summary>
		private void Channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (_updatingDataFromModel)
			{
				return;
			}
			_updatingDataFromModel = true;
			try
			{
				IChannel channel = sender as IChannel;
				if (channel == null)
					return;
				// A source counts as defined only if it exists and its name is not empty, the same
				// test used when the row was built.
				bool isSignalSourceDefined = (channel.SignalSource != null) && !(String.IsNullOrEmpty(channel.SignalSource.Name));
				switch (e.PropertyName)
				{
					case "Color":
						var dataGridViewRow = FindRow(channel);
						if (dataGridViewRow == null)
						{
							break;
						}
						dataGridViewRow.Cells[ColorColumn.Index].Style.BackColor = Color.FromArgb(channel.Color);
						dataGridViewRow.Cells[ColorColumn.Index].Style.SelectionBackColor = Color.FromArgb(channel.Color);
						break;
					case "IsVisible":
						dataGridViewRow = FindRow(channel);
						if (dataGridViewRow != null)
						{
							dataGridViewRow.Cells[VisibleColumn.Index].Value = channel.IsVisible && isSignalSourceDefined;
						}
						// A visibility change recomputes this row's cursor values while cursors
						// are shown, and blanks them otherwise.
						if (Oscillogram.IsCursorVisible)
						{
							UpdateChannel(dataGridViewRow);
							break;
						}
						ResetCursorRow(dataGridViewRow);
						break;
					case "IsInverted":
						dataGridViewRow = FindRow(channel);
						if (dataGridViewRow == null)
						{
							break;
						}
						dataGridViewRow.Cells[IsInvertedColumn.Index].Value = channel.IsInverted && isSignalSourceDefined;
						break;
					case "Unit":
						dataGridViewRow = FindRow(channel);
						if (dataGridViewRow == null)
						{
							break;
						}
						// A scaled source's unit takes priority over the channel's own unit.
						IScaled scaled = channel.SignalSource as IScaled;
						if (scaled != null)
						{
							dataGridViewRow.Cells[UnitColumn.Index].Value = scaled.Unit;
							break;
						}
						dataGridViewRow.Cells[UnitColumn.Index].Value = channel.Unit;
						break;
					// A change to a source, to its name, operator or operands, or to the same
					// properties reached through ReferencedChannel, refreshes the color cell and
					// the name. Configure raises one of these names directly.
					case "SignalSource":
					case "SignalSource.Name":
					case "SignalSource.Operator":
					case "SignalSource.ChannelA":
					case "SignalSource.ChannelB":
					case "ReferencedChannel.SignalSource":
					case "ReferencedChannel.SignalSource.Name":
					case "ReferencedChannel.SignalSource.Operator":
					case "ReferencedChannel.SignalSource.ChannelA":
					case "ReferencedChannel.SignalSource.ChannelB":
						dataGridViewRow = FindRow(channel);
						if (dataGridViewRow == null)
						{
							break;
						}
						if (isSignalSourceDefined)
						{
							dataGridViewRow.Cells[ColorColumn.Index].Style.BackColor = Color.FromArgb(channel.Color);
							dataGridViewRow.Cells[ColorColumn.Index].Style.SelectionBackColor = Color.FromArgb(channel.Color);
						}
						else
						{
							dataGridViewRow.Cells[ColorColumn.Index].Style.BackColor = Color.FromArgb(-6710887);
							dataGridViewRow.Cells[ColorColumn.Index].Style.SelectionBackColor = Color.FromArgb(-6710887);
						}
						// The name column is addressed by name here, while the other cases use
						// column indexes.
						dataGridViewRow.Cells[NameColumn.Name].Value = (channel.SignalSource != null ? channel.SignalSource.Name : String.Empty);
						break;
					case "Div":
						dataGridViewRow = FindRow(channel);
						if (dataGridViewRow == null)
						{
							break;
						}
						dataGridViewRow.Cells[DivColumn.Index].Value = channel.Div != null ? channel.Div.ToStringExt() : String.Empty;
						break;
					case "TaskContext":
						dataGridViewRow = FindRow(channel);
						IPlcChannel plcChannel = channel as IPlcChannel;
						// The task name is shown only for PLC channels whose source belongs to a
						// PLC source collection. Otherwise the cell is emptied.
						bool isOnlineTraceData = (plcChannel != null) && (plcChannel.SignalSource != null) && (plcChannel.SignalSource.Parent is IPlcSignalSourceCollection);
						if (dataGridViewRow == null)
						{
							break;
						}
						dataGridViewRow.Cells[TaskContextColumn.Index].Value = ((plcChannel != null) && (plcChannel.TaskContext != null) && isOnlineTraceData) ? plcChannel.TaskContext.Name : String.Empty;
						break;
					case "IsAutoScaled":
						dataGridViewRow = FindRow(channel);
						if (dataGridViewRow == null)
						{
							break;
						}
						dataGridViewRow.Cells[AutoScaleColumn.Index].Value = channel.IsAutoScaled && isSignalSourceDefined;
						break;
					case "Offset":
						dataGridViewRow = FindRow(channel);
						if (dataGridViewRow == null)
						{
							break;
						}
						// Offset is shown with plain ToString, while Position below uses the
						// regional culture and at most three decimals.
						dataGridViewRow.Cells[OffsetColumn.Index].Value = channel.Offset != null ? channel.Offset.ToString() : string.Empty;
						break;
					case "Position":
						dataGridViewRow = FindRow(channel);
						var culture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
						if (dataGridViewRow != null)
						{
							dataGridViewRow.Cells[PositionColumn.Index].Value = channel.Position != null ? channel.Position.ToString("0.###", culture) : string.Empty;
						}
						break;
					default:
						break;
				}
			}
			finally
			{
				_updatingDataFromModel = false;
			}
		}

		/// <summary>
		/// Reacts only to the cursor properties and "Position". It recomputes every row's cursor
		/// values and reselects the cursor channel while cursors are visible, and blanks every
		/// cursor cell otherwise. The guard flag stops the reselection from reentering, and it
		/// makes UpdateDataFromView ignore these cell writes.
		/// </summary>
		private void Oscillogram_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (_updatingDataFromModel2)
			{
				return;
			}
			_updatingDataFromModel2 = true;
			try
			{
				if (e.PropertyName != "IsCursorVisible"
					&& e.PropertyName != "Cursor1Index"
					&& e.PropertyName != "Cursor2Index"
					&& e.PropertyName != "CursorChannel"
					&& e.PropertyName != "Position")
				{
					return;
				}
				if (Oscillogram.IsCursorVisible)
				{
					foreach (DataGridViewRow row in dataGridView.Rows)
					{
						UpdateChannel(row);
					}
					if (Oscillogram.CursorChannel != null)
					{
						SelectedChannel = Oscillogram.CursorChannel;
					}
					return;
				}
				foreach (DataGridViewRow row in dataGridView.Rows)
				{
					ResetCursorRow(row);
				}
			}
			finally
			{
				_updatingDataFromModel2 = false;
			}
		}

		/// <summary>
		/// Fills one row's cursor values: the two cursor readings rounded to seven digits, then the
		/// summary value. The row is blanked whenever its channel cannot be compared with the
		/// cursor channel or a value is missing.
		/// </summary>
		private void UpdateChannel(DataGridViewRow row)
		{
			IChannel tag = row.Tag as IChannel;
			if (tag != null && tag.SignalSource != null && tag.IsVisible && Oscillogram.CursorChannel != null)
			{
				ulong sampleRate = GetSampleRate(tag);
				ulong sampleRate2 = GetSampleRate(Oscillogram.CursorChannel);
				// A rate of zero means the sample rate is unknown, for example when the channel
				// has no parent oscillogram, so nothing is compared.
				if (sampleRate == 0 || sampleRate2 == 0)
				{
					ResetCursorRow(row);
					return;
				}
				// Example: a channel sampled at 1000 next to a cursor channel at 2000 gets blank
				// cursor cells.
				if (sampleRate != sampleRate2)
				{
					ResetCursorRow(row);
					return;
				}
				IMergedOscillogram mergedOscillogram = Oscillogram as IMergedOscillogram;
				// In a merged oscillogram both channels must come from parts placed at the same
				// position. Otherwise the cursor indexes would refer to different samples.
				if (mergedOscillogram != null)
				{
					long position = mergedOscillogram.GetPosition(tag.ParentOscillogram);
					long position2 = mergedOscillogram.GetPosition(Oscillogram.CursorChannel.ParentOscillogram);
					if (position != position2)
					{
						ResetCursorRow(row);
						return;
					}
				}
				INumber cursor1Y = Oscillogram.GetCursor1Y(tag.Number);
				if (cursor1Y == null)
				{
					ResetCursorRow(row);
					return;
				}
				// Each cell is written as soon as its value is known, but any later null result
				// blanks the whole row.
				INumber value = Lanrovel.Oscilloscope2.Common.Math.Round(cursor1Y, 7);
				row.Cells[yPos1Column.Index].Value = Converter.ToString(value);
				INumber cursor2Y = Oscillogram.GetCursor2Y(tag.Number);
				if (cursor2Y == null)
				{
					ResetCursorRow(row);
					return;
				}
				INumber number2 = Lanrovel.Oscilloscope2.Common.Math.Round(cursor2Y, 7);
				row.Cells[yPos2Column.Index].Value = Converter.ToString(number2);
				// The summary is computed by the oscillogram from the tool and the channel. The
				// header set from the global setting names it as delta or RMS.
				INumber number3 = Oscillogram.SummarizeChannel(ToolBase, tag);
				if (number3 == null)
				{
					ResetCursorRow(row);
					return;
				}
				row.Cells[DeltaYPosColumn.Index].Value = number3.ToString(CultureInfo.CurrentCulture);
				// A single invalid cursor shows "-" for that reading and for the summary, and
				// keeps the other reading. Example: cursor 1 invalid and cursor 2 valid gives "-",
				// the number, and "-".
				if (!Oscillogram.GetCursor1Valid(tag.Number))
				{
					InvalidateCursor1Row(row);
				}
				if (!Oscillogram.GetCursor2Valid(tag.Number))
				{
					InvalidateCursor2Row(row);
					return;
				}
			}
			else
			{
				ResetCursorRow(row);
			}
		}

		/// <summary>
		/// The menu click handlers below act on the channel recorded at the last right click, or on
		/// the whole oscillogram.
		/// </summary>
		private void selectSignalSourceMenuItem_Click(object sender, EventArgs e)
		{
			SelectSignalSource(_contextMenuChannel);
		}

		private void removeSignalSourceMenuItem_Click(object sender, EventArgs e)
		{
			ConfirmAndRemoveChannel(SelectedChannel);
		}

		private void removeAllSignalSourcesMenuItem_Click(object sender, EventArgs e)
		{
			RemoveAllSignalSources(Oscillogram);
		}

		/// <summary>
		/// Copies the text of the right-clicked cell. The recorded indices are reset after a
		/// successful copy, so a second copy without a new right click does nothing.
		/// </summary>
		private void copyValueToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (_selectedColumnIndex < 0 || _selectedRowIndex < 0) return;

			object selectedCellValue = dataGridView.Rows[_selectedRowIndex].Cells[_selectedColumnIndex].Value;

			if (selectedCellValue == null) return;

			try
			{
				// SetDataObject with true keeps the text on the clipboard after the application
				// exits.
				Clipboard.Clear();
				DataObject data = new DataObject();
				data.SetData(DataFormats.Text, true, selectedCellValue.ToString());
				Clipboard.SetDataObject(data, true);

				_selectedColumnIndex = -1;
				_selectedRowIndex = -1;
			}
			catch (Exception ex)
			{
				// Clipboard failures are reported through the frame's quiet error display instead
				// of being thrown.
				var adapter = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter();
				adapter.ShowQuietError(ViewResources.ErrorCopyOperation, ex);
			}
		}

		private void selectMergedChannelMenuItem_Click(object sender, EventArgs e)
		{
			SelectSignalSource(_contextMenuChannel);
		}

		private void removeMergedChannelMenuItem_Click(object sender, EventArgs e)
		{
			RemoveReferencedChannel(_contextMenuChannel as IMergedChannel);
		}

		private void removeAllMergedChannelsMenuItem_Click(object sender, EventArgs e)
		{
			RemoveAllReferencedChannels(Oscillogram);
		}

		private void selectChannelColorMenuItem_Click(object sender, EventArgs e)
		{
			SelectColor(_contextMenuChannel);
		}

		/// <summary>
		/// Takes the channel under the last right click. A null channel does nothing.
		/// </summary>
		private void resetChannelColorMenuItem_Click(object sender, EventArgs e)
		{
			ResetColor(_oscillogram, _contextMenuChannel);
		}

		private void resetAllChannelColorsMenuItem_Click(object sender, EventArgs e)
		{
			ResetAllChannelColors(_oscillogram);
		}

		private void editValueScalingMenuItem_Click(object sender, EventArgs e)
		{
			EditScaling(_contextMenuChannel);
		}

		/// <summary>
		/// These two items open the math configuration dialog for the right-clicked channel's
		/// source. A source that is not a math source makes Configure return at once.
		/// </summary>
		private void addMathChannelMenuItem_Click(object sender, EventArgs e)
		{
			if (_contextMenuChannel != null)
			{
				Configure(_contextMenuChannel.SignalSource as IMathSignalSource);
			}
		}

		private void configureMathChannelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (_contextMenuChannel != null)
			{
				Configure(_contextMenuChannel.SignalSource as IMathSignalSource);
			}
		}

		private void removeMathChannelMenuItem_Click(object sender, EventArgs e)
		{
			ConfirmAndRemoveChannel(_contextMenuChannel);
		}

		private void removeAllSignalSourcesMenuItem2_Click(object sender, EventArgs e)
		{
			RemoveAllSignalSources(Oscillogram);
		}

		/// <summary>
		/// Opens the source selection for a channel and applies the result. Archived oscillograms
		/// are left unchanged. Merged oscillograms use a dialog that picks a channel to reference.
		/// All others pick a signal source, and that source then decides unit, scaling, task
		/// context and math configuration.
		/// </summary>
		private void SelectSignalSource(IChannel channel)
		{
			if (channel == null)
			{
				return;
			}
			if (Oscillogram is IArchivedOscillogram)
			{
				return;
			}
			if (Oscillogram is IMergedOscillogram)
			{
				using (var mergedChannelSelectionView = new MergedChannelSelectionView(ToolBase))
				{
					// The memento keeps the dialog's state between openings. Here it is saved even
					// when the dialog is cancelled.
					mergedChannelSelectionView.SetMemento(_mergedChannelSelectionViewMemento);
					using (var dialog = ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(ToolBase))
					{
						dialog.Title = ViewResources.MergedChannelSelection;
						dialog.View = mergedChannelSelectionView;
						dialog.ShowPopupDialog();
						_mergedChannelSelectionViewMemento = mergedChannelSelectionView.CreateMemento();

						if (!dialog.IsCommitted)
							return;

						// Only merged channels can take a reference. Any other channel is left
						// unchanged after the dialog closes.
						IMergedChannel mergedChannel = channel as IMergedChannel;
						if (null == mergedChannel)
							return;
						// A channel whose new reference is set is made visible. Clearing the
						// reference leaves visibility unchanged.
						mergedChannel.ReferencedChannel = mergedChannelSelectionView.SelectedChannel;
						if (null != mergedChannel.ReferencedChannel)
							mergedChannel.IsVisible = true;
					}
				}
				return;
			}

			var signalSourceSelectionView = ToolBase.ViewFactory.CreateView<ISignalSourceSelectionView>(ToolBase);
			// Counts the channels that already use a non-math source, so the selection view can
			// compare that count with the total number of sources.
			int selectedSignalSourceCount = 0;
			foreach (IChannel selectedChannel in Oscillogram.Channels.ToList())
				if (selectedChannel != null && selectedChannel.SignalSource != null && !(selectedChannel.SignalSource is IMathSignalSource))
					selectedSignalSourceCount++;

			signalSourceSelectionView.SetCountOfChannelsPresent(
				Oscillogram.Channels.SignalSourcesCount,
				selectedSignalSourceCount,
				channel.SignalSource is IMathSignalSource,
				channel.SignalSource == null);

			// The device's source collections are passed through an as-cast, so a result of any
			// other type arrives as null.
			signalSourceSelectionView.SignalSources = ToolBase.DeviceFacade.GetAllSignalSourceCollections() as IEnumerable<ISignalSourceCollection>;

			var popupDialog = ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(ToolBase);
			popupDialog.Title = ViewResources.SignalSourceSelection;
			popupDialog.View = (IPopupDialogView)signalSourceSelectionView;
			popupDialog.SetDimensions(DialogSettings.SignalSourceDialogWidth, DialogSettings.SignalSourceDialogHeight);
			((IMementoView)signalSourceSelectionView).SetMemento(_memento);
			// Unlike the merged dialog above, this view's memento is saved only when the dialog is
			// committed.
			popupDialog.ShowPopupDialog();

			if (!popupDialog.IsCommitted)
				return;

			_memento = ((IMementoView)signalSourceSelectionView).CreateMemento();
			ISignalSource signalSource = signalSourceSelectionView.SelectedSignalSource;
			if (signalSource == null)
				return;

			// The channel receives the result of Clone, not the instance held by the selection
			// view.
			signalSource = signalSource.Clone();
			IOnlineOscillogram onlineOscillogram = channel.ParentOscillogram as IOnlineOscillogram;
			if (onlineOscillogram != null)
				onlineOscillogram.IsChangedByUser = true;
			// A math source first gets its parent channel and then goes through the configuration
			// dialog. The channel takes it only if that dialog is committed.
			IMathSignalSource mathSignalSource = signalSource as IMathSignalSource;
			if (mathSignalSource != null)
			{
				mathSignalSource.ParentChannel = channel;
				IMathSignalSource configuredSignalSource = Configure(mathSignalSource);
				if (configuredSignalSource != null)
					channel.SignalSource = configuredSignalSource;
			}
			else
				channel.SignalSource = signalSource;

			// The unit and the scaling update are taken from the source selected in the dialog.
			IScaled scaled = signalSource as IScaled;
			if (scaled != null)
			{
				channel.Unit = scaled.Unit;
			}
			IConfigurableScaling scaling = signalSource as IConfigurableScaling;
			if (scaling != null && scaling.IsConfigurationEnabled)
			{
				scaling.UpdateScalingValues();
			}
			IPlcChannel plcChannel = channel as IPlcChannel;
			if (plcChannel != null)
			{
				// A PLC channel whose source comes from a PLC collection keeps its task context.
				// If it had none, it gets the task with index 0. In every other case the task
				// context is cleared. Example: a new PLC source on a channel without a task is
				// given task 0.
				bool resetTaskContext = true;
				if (plcChannel.SignalSource != null)
				{
					IPlcSignalSourceCollection plcSignalSourceCollection = plcChannel.SignalSource.Parent as IPlcSignalSourceCollection;
					if (plcSignalSourceCollection != null)
					{
						if (plcChannel.TaskContext == null)
						{
							foreach (ITask task in plcSignalSourceCollection.Tasks)
							{
								if (task.Index == 0)
								{
									plcChannel.TaskContext = task;
									resetTaskContext = false;
									break;
								}
							}
						}
						else
						{
							resetTaskContext = false;
						}
					}
				}
				if (resetTaskContext)
				{
					plcChannel.TaskContext = null;
				}
			}
			// The oscillogram's auto scaling runs once after the channel has been updated.
			ToolBase.AutoScale(Oscillogram);
		}

		/// <summary>
		/// Removes a channel's source, first asking for confirmation when math channels use it. The
		/// parameter hides the field with the same name, so only the argument is used here.
		/// </summary>
		private void ConfirmAndRemoveChannel(IChannel _contextMenuChannel)
		{
			if (_contextMenuChannel == null || _contextMenuChannel.SignalSource == null)
				return;
			// Counts the channel itself and every math channel with an operand whose source is the
			// same as this channel's source. Counting stops once it passes 1, because that already
			// means there is at least one dependent.
			int mathSourceCount = 0;
			foreach (IChannel channel in Oscillogram.Channels.ToList())
			{
				if (mathSourceCount > 1)
					break;
				if (channel != null && channel.SignalSource != null)
				{
					IMathSignalSource mathSignalSource = channel.SignalSource as IMathSignalSource;
					if (mathSignalSource != null)
					{
						if (mathSignalSource.ChannelA != null && mathSignalSource.ChannelA.SignalSource != null && mathSignalSource.ChannelA.SignalSource == _contextMenuChannel.SignalSource)
							mathSourceCount++;
						else if (mathSignalSource.ChannelB != null && mathSignalSource.ChannelB.SignalSource != null && mathSignalSource.ChannelB.SignalSource == _contextMenuChannel.SignalSource)
							mathSourceCount++;
						else if (channel == _contextMenuChannel)
							mathSourceCount++;
					}
					else if (channel == _contextMenuChannel)
					{
						mathSourceCount++;
					}
				}
			}

			// Example: channel 1 has source S, and math channel 5 uses channel 1 as operand A. The
			// count reaches 2, so the dialog lists channels 5 and 1.
			if (mathSourceCount > 1)
			{

				// The dictionary is keyed by channel number, so a channel reached along several
				// dependency paths appears only once.
				dependentChannelsDict = new Dictionary<int, string>();
				recursiveFillChannelDict(_contextMenuChannel);
				dependentChannelsDict[(int)_contextMenuChannel.Number] = _contextMenuChannel.SignalSource.Name; // add the current channel at last 
				using (var channelsRemoveForm = new ChannelsRemoveForm(dependentChannelsDict))
				{
					if (channelsRemoveForm.ShowDialog() == DialogResult.OK)
					{
						foreach (var kvp in dependentChannelsDict)
						{
							int channelNumber = kvp.Key;
							// Only channel numbers that still exist are removed. A channel that is
							// missing is skipped without error.
							if (Oscillogram.Channels.Any(ch => (int)ch.Number == channelNumber))
							{
								RemoveSignalSource(Oscillogram.Channels.FirstOrDefault(ch => (int)ch.Number == channelNumber));
							}
						}
					}
				}
			}
			else
			{
				RemoveSignalSource(_contextMenuChannel);
			}
		}

		/// <summary>
		/// Clears one channel's source. Merged channels drop their reference instead, and other
		/// channels also lose their task context and mark the online oscillogram as changed by the
		/// user. Channels of archived oscillograms are left unchanged.
		/// </summary>
		private void RemoveSignalSource(IChannel channel)
		{
			if (channel == null)
			{
				return;
			}
			if (channel.ParentOscillogram is IArchivedOscillogram)
			{
				return;
			}
			IMergedChannel mergedChannel = channel as IMergedChannel;
			if (null != mergedChannel)
			{
				RemoveReferencedChannel(mergedChannel);
			}
			else
			{
				channel.SignalSource = null;
				IPlcChannel plcChannel = channel as IPlcChannel;
				if (plcChannel != null)
				{
					plcChannel.TaskContext = null;
				}
				IOnlineOscillogram onlineOscillogram = channel.ParentOscillogram as IOnlineOscillogram;
				if (onlineOscillogram != null)
				{
					onlineOscillogram.IsChangedByUser = true;
				}
			}

			// The oscillogram's auto scaling runs after every single removal.
			ToolBase.AutoScale(Oscillogram);
		}

		/// <summary>
		/// Clears every channel's source and rebuilds the grid once at the end instead of once per
		/// channel.
		/// </summary>
		private void RemoveAllSignalSources(IOscillogram oscillogram)
		{
			if (oscillogram == null)
			{
				return;
			}
			try
			{
				_isRefreshViewSuppressed = true;
				// ToList takes a snapshot, so change events raised during removal cannot disturb
				// the loop.
				foreach (IChannel channel in oscillogram.Channels.ToList())
				{
					RemoveSignalSource(channel);
				}
			}
			finally
			{
				_isRefreshViewSuppressed = false;
			}
			RefreshView();
		}

		/// <summary>
		/// Collects, depth first, every math channel whose operand A or B has this channel's
		/// source, then the channels that depend on those. Descendants are entered before their
		/// parent. Example: channel 5 uses channel 1, and channel 7 uses channel 5, so the entries
		/// are 7, then 5, and the caller adds 1 last.
		/// </summary>
		private void recursiveFillChannelDict(IChannel channel)
		{
			if (channel == null)
			{
				return;
			}
			if (channel.ParentOscillogram is IArchivedOscillogram)
			{
				return;
			}
			ISignalSource signalSource = channel.SignalSource;
			foreach (IChannel ch in Oscillogram.Channels.ToList())
			{
				IMathSignalSource mathSignalSource = ch.SignalSource as IMathSignalSource;
				if (mathSignalSource != null)
				{
					if (mathSignalSource.ChannelA != null && mathSignalSource.ChannelA.SignalSource != null && mathSignalSource.ChannelA.SignalSource == signalSource)
					{
						// The recursion runs before the entry is stored, which is why deeper
						// dependents come first.
						recursiveFillChannelDict(ch);
						dependentChannelsDict[(int)ch.Number] = ch.SignalSource.Name;
					}
					else if (mathSignalSource.ChannelB != null && mathSignalSource.ChannelB.SignalSource != null && mathSignalSource.ChannelB.SignalSource == signalSource)
					{
						recursiveFillChannelDict(ch);
						dependentChannelsDict[(int)ch.Number] = ch.SignalSource.Name;
					}
				}
			}
		}

		/// <summary>
		/// Lets the user pick a channel color from the standard dialog, owned by the frame's
		/// window. Channels without a source are left unchanged.
		/// </summary>
		private void SelectColor(IChannel channel)
		{
			if (channel.SignalSource == null)
			{
				return;
			}
			int color = channel.Color;
			colorDialog.Color = Color.FromArgb(channel.Color);
			var adapter = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter();
			var window = (IWin32Window)adapter.FrameApplicationWindow;
			// Cancelling assigns the old color again, so the channel's Color setter runs in both
			// cases.
			channel.Color = colorDialog.ShowDialog(window) == DialogResult.OK
				? colorDialog.Color.ToArgb()
				: color;
			// This notification is raised after every color dialog, whether or not the channel is
			// the trigger channel.
			Oscillogram.OnPropertyChanged("Trigger.TriggerChannel.Color");
		}

		/// <summary>
		/// Resets one channel to its default color. The trigger color notification is raised only
		/// when the oscillogram has a channel trigger on the same channel number.
		/// </summary>
		private static void ResetColor(IOscillogram oscillogram, IChannel channel)
		{
			if (oscillogram == null)
			{
				return;
			}
			if (channel != null)
			{
				channel.Color = channel.DefaultColor;
				IChannelTrigger channelTrigger = oscillogram.Trigger as IChannelTrigger;
				if (channelTrigger == null)
				{
					return;
				}
				// Trigger channels are matched by number, not by reference.
				if (channel.Number == channelTrigger.TriggerChannel.Number)
				{
					oscillogram.OnPropertyChanged("Trigger.TriggerChannel.Color");
				}
			}
		}

		/// <summary>
		/// Resets every channel to its default color. A notification is raised for the matching
		/// trigger channel inside the loop, and once more at the end in every case.
		/// </summary>
		private static void ResetAllChannelColors(IOscillogram oscillogram)
		{
			if (oscillogram == null)
			{
				return;
			}
			IChannelTrigger channelTrigger = oscillogram.Trigger as IChannelTrigger;
			foreach (IChannel channel in oscillogram.Channels)
			{
				channel.Color = channel.DefaultColor;
				if (channelTrigger != null && (channel.Number == channelTrigger.TriggerChannel.Number))
				{
					oscillogram.OnPropertyChanged("Trigger.TriggerChannel.Color");
				}
			}
			oscillogram.OnPropertyChanged("Trigger.TriggerChannel.Color");
		}

		/// <summary>
		/// Edits the user scaling of a scalable source. When the trigger is set on this channel,
		/// its value is kept in scaled units: it is read through the old scaling and converted back
		/// through the new limits. The dialog and the views refresh after a commit.
		/// </summary>
		private void EditScaling(IChannel channel)
		{
			IUserScalable userScalable = channel.SignalSource as IUserScalable;
			if (userScalable == null)
			{
				return;
			}
			using (var dialog = new UserScalingEditDialog(ToolBase, userScalable))
			{
				dialog.ShowPopupDialog();
				if (!dialog.IsCommitted)
				{
					return;
				}
				IChannelTrigger channelTrigger = Oscillogram.Trigger as IChannelTrigger;
				INumber scaledTriggerValue = null;
				try
				{
					// The trigger value is captured in scaled units before the limits change.
					// Capturing it afterwards would convert through the new scaling.
					if (channelTrigger != null && channelTrigger.TriggerChannel != null && channelTrigger.TriggerChannel.Number == channel.Number)
					{
						scaledTriggerValue = userScalable.Scale(((ITriggerWithValue)channelTrigger).TriggerValue);
					}
					userScalable.LowerLimit = dialog.LowerLimit;
					userScalable.UpperLimit = dialog.UpperLimit;
					userScalable.Unit = dialog.Unit;
					channel.Unit = dialog.Unit;
					// Converting back with the new limits keeps the trigger at the same displayed
					// value. The raw value changes whenever the limits do.
					if (channelTrigger != null && scaledTriggerValue != null)
					{
						((ITriggerWithValue)channelTrigger).TriggerValue = userScalable.UnScale(scaledTriggerValue);
					}
				}
				catch (OverflowException)
				{
					// If the conversion overflows, the settings view validates the trigger value
					// and the refreshes below are skipped.
					ToolBase.OscilloscopeControl.SettingsView.ValidateTriggerValue();
					return;
				}
			}

			// After a commit, this view, the channel's graph, auto scaling and the settings view
			// all refresh, and the trigger value is checked again.
			RefreshView();
			ToolBase.OscilloscopeControl.GraphView.RefreshView(channel);
			ToolBase.AutoScale(Oscillogram);
			((IView)ToolBase.OscilloscopeControl.SettingsView).RefreshView();
			ToolBase.OscilloscopeControl.SettingsView.ValidateTriggerValue();
		}

		/// <summary>
		/// Clears a merged channel's reference, runs auto scaling, and rebuilds the grid. A null
		/// channel does nothing.
		/// </summary>
		private void RemoveReferencedChannel(IMergedChannel channel)
		{
			if (null == channel)
				return;

			channel.ReferencedChannel = null;

			ToolBase.AutoScale(Oscillogram);
			RefreshView();
		}

		/// <summary>
		/// Clears every merged channel's reference while refreshes are suppressed, runs auto
		/// scaling once, and rebuilds the grid once.
		/// </summary>
		private void RemoveAllReferencedChannels(IOscillogram oscillogram)
		{
			if (oscillogram == null)
			{
				return;
			}
			try
			{
				_isRefreshViewSuppressed = true;
				foreach (IChannel channel in oscillogram.Channels.ToList())
				{
					IMergedChannel mergedChannel = channel as IMergedChannel;
					if (null != mergedChannel)
					{
						mergedChannel.ReferencedChannel = null;
					}
				}
				ToolBase.AutoScale(Oscillogram);
			}
			finally
			{
				_isRefreshViewSuppressed = false;
			}
			RefreshView();
		}

		/// <summary>
		/// Shows the math configuration dialog for a math source. It returns the configured source
		/// on commit, and null when the source is null or the dialog is cancelled. The source's
		/// ParentChannel must be set, because a commit writes through it. SelectSignalSource sets
		/// it before calling.
		/// </summary>
		private IMathSignalSource Configure(IMathSignalSource mathSignalSource)
		{
			if (mathSignalSource == null)
			{
				return null;
			}
			var view = ToolBase.ViewFactory.CreateView<IMathChannelConfigurationView>(ToolBase);
			var dialog = ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(ToolBase);
			dialog.Title = ViewResources.EditCalculation;
			view.MathSignalSource = mathSignalSource;
			dialog.View = (IPopupDialogView)view;
			dialog.ShowPopupDialog();
			// The view is cleaned up right after the dialog closes, whether or not it was
			// committed.
			view.CleanUp();

			if (!dialog.IsCommitted)
			{
				return null;
			}
			// The source is assigned to its channel both before and after its operands and
			// operator are copied from the view. After the second assignment the channel holds the
			// fully configured source.
			mathSignalSource.ParentChannel.SignalSource = mathSignalSource;
			mathSignalSource.ChannelA = view.ChannelA;
			mathSignalSource.ChannelB = view.ChannelB;
			mathSignalSource.Operator = view.Operator;
			mathSignalSource.WindowFunction = view.WindowFunction;
			mathSignalSource.ParentChannel.SignalSource = mathSignalSource;

			// The handler is called directly with a source-name change, so the row's color and
			// name refresh even when no event reaches this view.
			Channel_PropertyChanged(mathSignalSource.ParentChannel, new PropertyChangedEventArgs("ReferencedChannel.SignalSource.Name"));
			ToolBase.AutoScale(Oscillogram);
			return mathSignalSource;
		}

		/// <summary>
		/// Returns the sample rate used to decide whether cursor values are comparable. Online
		/// oscillograms report the rate from their record setup, and all others their own rate. A
		/// channel without a parent oscillogram gives 0.
		/// </summary>
		private static UInt64 GetSampleRate(IChannel channel)
		{
			IOscillogram oscillogram = channel.ParentOscillogram;
			if (oscillogram == null)
			{
				return 0u;
			}
			IOnlineOscillogram onlineOscillogram = oscillogram as IOnlineOscillogram;
			if (onlineOscillogram != null)
			{
				return onlineOscillogram.RecordSetup.SampleRate;
			}
			return oscillogram.SampleRate;
		}

		/// <summary>
		/// Applies a Div value picked from the list. Example: the editor opened with auto scaling
		/// on item X, so the Tag holds X. Picking Y turns auto scaling off, and picking X again
		/// turns it back on.
		/// </summary>
		private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
		{

			ComboBox comboBox = sender as ComboBox;
			if (comboBox == null)
			{
				return;
			}
			else if (comboBox.SelectedItem == null)
			{
				return;
			}

			IChannel channel = GetChannelBasedOnCurrentCell();

			if (channel == null)
			{
				return;
			}

			foreach (INumber divNumber in ToolBase.DivYSelectionValues)
			{
				if (divNumber.ToStringExt() == comboBox.SelectedItem.ToString())
				{
					// The channel's current Div is found by its text, so the change check below
					// works on list entries rather than on the channel's own instance.
					INumber currentDiv = ToolBase.DivYSelectionValues.FirstOrDefault((INumber number) => number.ToStringExt() == channel.Div.ToStringExt());
					// Auto scaling is changed only when the picked value differs from the current
					// one. Picking the current value again leaves it as it is.
					if (currentDiv != null && !currentDiv.IsEqualTo(divNumber))
					{
						channel.IsAutoScaled = (string)comboBox?.SelectedItem == (string)dataGridView.CurrentCell.Tag;
					}
					channel.Div = divNumber;
					break;
				}
			}

			// Items picked from the list are valid, so the red text that KeyUp may have set is
			// cleared.
			dataGridView.EditingControl.ForeColor = Color.Black;
		}

		/// <summary>
		/// Returns the channel of the row holding the current cell, or null for header positions.
		/// It is called from editing events, where a current cell exists.
		/// </summary>
		private IChannel GetChannelBasedOnCurrentCell()
		{
			int columnIndex = dataGridView.CurrentCell.ColumnIndex;
			int rowIndex = dataGridView.CurrentCell.RowIndex;
			if (columnIndex < 0)
			{
				return null;
			}
			if (rowIndex < 0)
			{
				return null;
			}
			return dataGridView.Rows[rowIndex].Tag as IChannel;
		}

		/// <summary>
		/// Gives the name column the width that is left over. Example: with a client width of 800
		/// and 14 visible columns totalling 700, the sum is 714 with one pixel per grid line. Then
		/// 800 - 714 - 5 = 81, so the name column grows by 81. A negative result makes it narrower.
		/// </summary>
		private void AlignColumnsSize()
		{
			var width = 0;
			for (int i = 0; i < dataGridView.Columns.Count; i++)
			{
				DataGridViewColumn column = dataGridView.Columns[i];
				if (!column.Visible)
				{
					continue;
				}
				width += (column.Width + 1);
			}

			var restWidth = dataGridView.ClientSize.Width - width - 5;
			NameColumn.Width += restWidth;
		}

		/// <summary>
		/// Detaches the grid and global event handlers, then the model subscriptions. The presenter
		/// is cleaned up and dropped. The view must not be used afterwards.
		/// </summary>
		public void CleanUp()
		{
			dataGridView.DataError -= dataGridView_DataError;
			dataGridView.DownArrowKeyPressed -= dataGridView_DownArrowKeyPressed;
			dataGridView.UpArrowKeyPressed -= dataGridView_UpArrowKeyPressed;
			dataGridView.CtrlAPressed -= dataGridView_CtrlAPressed;
			dataGridView.DeletePressed -= dataGridView_DeletePressed;
			GlobalToolSettings.Instance.CursorValuesSummarizationSelectionChanged -= ToolBase_CursorValuesSummarizationSelectionChanged;

			// Assigning null runs the setter, which unsubscribes from the channels and the
			// oscillogram and clears the rows. ToolBase is still set at this point, and the setter
			// needs it to rebuild the Div list.
			Oscillogram = null;
			foreach (DataGridViewRow row in dataGridView.Rows)
			{
				row.Tag = null;
			}
			Presenter?.Cleanup();
			Presenter = null;
			// ToolBase is cleared last, after everything that reads it has run.
			ToolBase = null;
		}

		private void dataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
		}

		/// <summary>
		/// When a Div, Offset or Position cell is left while its text is invalid, the edit is
		/// cancelled so the cell goes back to its committed value. Any exception raised during that
		/// check cancels the edit too.
		/// </summary>
		private void dataGridView_CellLeave(object sender, DataGridViewCellEventArgs e)
		{
			if (dataGridView.CurrentCell.IsInEditMode && e.ColumnIndex == DivColumn.Index)
			{
				try
				{
					if (!validate())
					{
						dataGridView.CancelEdit();
					}
				}
				catch (Exception)
				{
					dataGridView.CancelEdit();
				}
			}
			if (dataGridView.CurrentCell.IsInEditMode
				&&
				(e.ColumnIndex == OffsetColumn.Index
				|| e.ColumnIndex == PositionColumn.Index))
			{
				try
				{
					// Offset and Position are checked only with the plain number rules. They have
					// no range limit.
					if (!ValidateNumberValue(dataGridView.CurrentCell.GetEditedFormattedValue(e.RowIndex, DataGridViewDataErrorContexts.LeaveControl) as string))
					{
						dataGridView.CancelEdit();
					}
				}
				catch (Exception)
				{
					dataGridView.CancelEdit();
				}
			}
		}

		/// <summary>
		/// Sorts the five numeric columns by number instead of by text, when both cells parse under
		/// the current culture. Example: "10" sorts after "9" numerically, while text order would
		/// put it first. Cells holding "-" markers or other text fall back to string comparison.
		/// </summary>
		private void dataGridView_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			if (e.Column.Name == "PositionColumn" || e.Column.Name == "OffsetColumn"
				|| e.Column.Name == "yPos1Column" || e.Column.Name == "yPos2Column"
				|| e.Column.Name == "DeltaYPosColumn")
			{
				if (e.CellValue1 == (object)"")
				{
					if (e.CellValue2 == (object)"")
					{
						e.SortResult = 0;
					}
					else
					{
						e.SortResult = 1;
					}
				}
				else if (e.CellValue2 == (object)"")
				{
					e.SortResult = -1;
				}
				else
				{
					// double.TryParse without explicit styles uses the current culture, while the
					// Position cells are formatted with the regional culture.
					if (double.TryParse(e.CellValue1.ToString(), out var d1) && double.TryParse(e.CellValue2.ToString(), out var d2))
						e.SortResult = d1.CompareTo(d2);
					else
						e.SortResult = e.CellValue1.ToString().CompareTo(e.CellValue2.ToString());
					e.Handled = true;
				}
			}
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing
				&& components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelListView));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.dataGridView = new Lanrovel.Oscilloscope2.Implementations.View.Views.MyDataGridView();
			this.ColorColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.OriginColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ChannelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.VisibleColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsInvertedColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.ChannelSymbolColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.TaskContextColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.yPos1Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.yPos2Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DeltaYPosColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.UnitColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.AutoScaleColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.DivColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.OffsetColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.PositionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colorContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.selectChannelColorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.resetChannelColorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.resetAllChannelColorsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.signalSourceContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.selectSignalSourceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addMathChannelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeSignalSourceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
			this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.removeAllSignalSourcesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.scalingContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.editValueScalingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.channelContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.selectMergedChannelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeMergedChannelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.copyValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.removeAllMergedChannelsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mathChannelContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.configureMathChannelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeMathSignalSourceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.removeAllSignalSourcesMathMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.colorContextMenuStrip.SuspendLayout();
			this.signalSourceContextMenuStrip.SuspendLayout();
			this.scalingContextMenuStrip.SuspendLayout();
			this.channelContextMenuStrip.SuspendLayout();
			this.mathChannelContextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGridView
			// 
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToDeleteRows = false;
			this.dataGridView.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlLight;
			this.dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			this.dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColorColumn,
            this.OriginColumn,
            this.ChannelColumn,
            this.VisibleColumn,
            this.IsInvertedColumn,
            this.ChannelSymbolColumn,
            this.NameColumn,
            this.TaskContextColumn,
            this.yPos1Column,
            this.yPos2Column,
            this.DeltaYPosColumn,
            this.UnitColumn,
            this.AutoScaleColumn,
            this.DivColumn,
            this.OffsetColumn,
            this.PositionColumn});
			resources.ApplyResources(this.dataGridView, "dataGridView");
			this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridView.GridColor = System.Drawing.SystemColors.ControlLight;
			this.dataGridView.MultiSelect = false;
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.RowHeadersVisible = false;
			this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView.ShowCellErrors = false;
			this.dataGridView.ShowEditingIcon = false;
			this.dataGridView.ShowRowErrors = false;
			this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellDoubleClick);
			this.dataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellEndEdit);
			this.dataGridView.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellLeave);
			this.dataGridView.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_CellMouseClick);
			this.dataGridView.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_CellMouseUp);
			this.dataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridView_CellValidating);
			this.dataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellValueChanged);
			this.dataGridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridView_EditingControlShowing);
			this.dataGridView.SelectionChanged += new System.EventHandler(this.dataGridView_SelectionChanged);
			this.dataGridView.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.dataGridView_SortCompare);
			this.dataGridView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridView_KeyUp);
			this.dataGridView.Resize += new System.EventHandler(this.dataGridView_Resize);
			// 
			// ColorColumn
			// 
			this.ColorColumn.Frozen = true;
			resources.ApplyResources(this.ColorColumn, "ColorColumn");
			this.ColorColumn.Name = "ColorColumn";
			this.ColorColumn.ReadOnly = true;
			this.ColorColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// OriginColumn
			// 
			this.OriginColumn.Frozen = true;
			resources.ApplyResources(this.OriginColumn, "OriginColumn");
			this.OriginColumn.Name = "OriginColumn";
			this.OriginColumn.ReadOnly = true;
			// 
			// ChannelColumn
			// 
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.ChannelColumn.DefaultCellStyle = dataGridViewCellStyle2;
			this.ChannelColumn.Frozen = true;
			resources.ApplyResources(this.ChannelColumn, "ChannelColumn");
			this.ChannelColumn.Name = "ChannelColumn";
			this.ChannelColumn.ReadOnly = true;
			this.ChannelColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// VisibleColumn
			// 
			this.VisibleColumn.Frozen = true;
			resources.ApplyResources(this.VisibleColumn, "VisibleColumn");
			this.VisibleColumn.Name = "VisibleColumn";
			this.VisibleColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// IsInvertedColumn
			// 
			this.IsInvertedColumn.Frozen = true;
			resources.ApplyResources(this.IsInvertedColumn, "IsInvertedColumn");
			this.IsInvertedColumn.Name = "IsInvertedColumn";
			this.IsInvertedColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// ChannelSymbolColumn
			// 
			this.ChannelSymbolColumn.Frozen = true;
			resources.ApplyResources(this.ChannelSymbolColumn, "ChannelSymbolColumn");
			this.ChannelSymbolColumn.Name = "ChannelSymbolColumn";
			this.ChannelSymbolColumn.ReadOnly = true;
			this.ChannelSymbolColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// NameColumn
			// 
			resources.ApplyResources(this.NameColumn, "NameColumn");
			this.NameColumn.Name = "NameColumn";
			this.NameColumn.ReadOnly = true;
			// 
			// TaskContextColumn
			// 
			this.TaskContextColumn.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
			this.TaskContextColumn.DisplayStyleForCurrentCellOnly = true;
			resources.ApplyResources(this.TaskContextColumn, "TaskContextColumn");
			this.TaskContextColumn.Name = "TaskContextColumn";
			this.TaskContextColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// yPos1Column
			// 
			resources.ApplyResources(this.yPos1Column, "yPos1Column");
			this.yPos1Column.Name = "yPos1Column";
			this.yPos1Column.ReadOnly = true;
			// 
			// yPos2Column
			// 
			resources.ApplyResources(this.yPos2Column, "yPos2Column");
			this.yPos2Column.Name = "yPos2Column";
			this.yPos2Column.ReadOnly = true;
			// 
			// DeltaYPosColumn
			// 
			resources.ApplyResources(this.DeltaYPosColumn, "DeltaYPosColumn");
			this.DeltaYPosColumn.Name = "DeltaYPosColumn";
			this.DeltaYPosColumn.ReadOnly = true;
			// 
			// UnitColumn
			// 
			resources.ApplyResources(this.UnitColumn, "UnitColumn");
			this.UnitColumn.Name = "UnitColumn";
			this.UnitColumn.ReadOnly = true;
			// 
			// AutoScaleColumn
			// 
			resources.ApplyResources(this.AutoScaleColumn, "AutoScaleColumn");
			this.AutoScaleColumn.Name = "AutoScaleColumn";
			this.AutoScaleColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// DivColumn
			// 
			this.DivColumn.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
			this.DivColumn.DisplayStyleForCurrentCellOnly = true;
			resources.ApplyResources(this.DivColumn, "DivColumn");
			this.DivColumn.Name = "DivColumn";
			this.DivColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.DivColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// OffsetColumn
			// 
			resources.ApplyResources(this.OffsetColumn, "OffsetColumn");
			this.OffsetColumn.Name = "OffsetColumn";
			// 
			// PositionColumn
			// 
			resources.ApplyResources(this.PositionColumn, "PositionColumn");
			this.PositionColumn.Name = "PositionColumn";
			// 
			// colorContextMenuStrip
			// 
			this.colorContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectChannelColorMenuItem,
            this.resetChannelColorMenuItem,
            this.toolStripMenuItem1,
            this.resetAllChannelColorsMenuItem});
			this.colorContextMenuStrip.Name = "colorContextMenuStrip";
			resources.ApplyResources(this.colorContextMenuStrip, "colorContextMenuStrip");
			// 
			// selectChannelColorMenuItem
			// 
			this.selectChannelColorMenuItem.Name = "selectChannelColorMenuItem";
			resources.ApplyResources(this.selectChannelColorMenuItem, "selectChannelColorMenuItem");
			this.selectChannelColorMenuItem.Click += new System.EventHandler(this.selectChannelColorMenuItem_Click);
			// 
			// resetChannelColorMenuItem
			// 
			this.resetChannelColorMenuItem.Name = "resetChannelColorMenuItem";
			resources.ApplyResources(this.resetChannelColorMenuItem, "resetChannelColorMenuItem");
			this.resetChannelColorMenuItem.Click += new System.EventHandler(this.resetChannelColorMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			// 
			// resetAllChannelColorsMenuItem
			// 
			this.resetAllChannelColorsMenuItem.Name = "resetAllChannelColorsMenuItem";
			resources.ApplyResources(this.resetAllChannelColorsMenuItem, "resetAllChannelColorsMenuItem");
			this.resetAllChannelColorsMenuItem.Click += new System.EventHandler(this.resetAllChannelColorsMenuItem_Click);
			// 
			// signalSourceContextMenuStrip
			// 
			this.signalSourceContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectSignalSourceMenuItem,
            this.addMathChannelMenuItem,
            this.removeSignalSourceMenuItem,
            this.toolStripMenuItem5,
            this.copyToolStripMenuItem,
            this.toolStripSeparator1,
            this.removeAllSignalSourcesMenuItem});
			this.signalSourceContextMenuStrip.Name = "signalSourceContextMenuStrip";
			resources.ApplyResources(this.signalSourceContextMenuStrip, "signalSourceContextMenuStrip");
			// 
			// selectSignalSourceMenuItem
			// 
			this.selectSignalSourceMenuItem.Name = "selectSignalSourceMenuItem";
			resources.ApplyResources(this.selectSignalSourceMenuItem, "selectSignalSourceMenuItem");
			this.selectSignalSourceMenuItem.Click += new System.EventHandler(this.selectSignalSourceMenuItem_Click);
			// 
			// addMathChannelMenuItem
			// 
			this.addMathChannelMenuItem.Name = "addMathChannelMenuItem";
			resources.ApplyResources(this.addMathChannelMenuItem, "addMathChannelMenuItem");
			this.addMathChannelMenuItem.Click += new System.EventHandler(this.addMathChannelMenuItem_Click);
			// 
			// removeSignalSourceMenuItem
			// 
			this.removeSignalSourceMenuItem.Name = "removeSignalSourceMenuItem";
			resources.ApplyResources(this.removeSignalSourceMenuItem, "removeSignalSourceMenuItem");
			this.removeSignalSourceMenuItem.Click += new System.EventHandler(this.removeSignalSourceMenuItem_Click);
			// 
			// toolStripMenuItem5
			// 
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
			// 
			// copyToolStripMenuItem
			// 
			this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
			this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyValueToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// removeAllSignalSourcesMenuItem
			// 
			this.removeAllSignalSourcesMenuItem.Name = "removeAllSignalSourcesMenuItem";
			resources.ApplyResources(this.removeAllSignalSourcesMenuItem, "removeAllSignalSourcesMenuItem");
			this.removeAllSignalSourcesMenuItem.Click += new System.EventHandler(this.removeAllSignalSourcesMenuItem_Click);
			// 
			// scalingContextMenuStrip
			// 
			this.scalingContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editValueScalingMenuItem});
			this.scalingContextMenuStrip.Name = "scalingContextMenuStrip";
			resources.ApplyResources(this.scalingContextMenuStrip, "scalingContextMenuStrip");
			// 
			// editValueScalingMenuItem
			// 
			this.editValueScalingMenuItem.Name = "editValueScalingMenuItem";
			resources.ApplyResources(this.editValueScalingMenuItem, "editValueScalingMenuItem");
			this.editValueScalingMenuItem.Click += new System.EventHandler(this.editValueScalingMenuItem_Click);
			// 
			// channelContextMenuStrip
			// 
			this.channelContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectMergedChannelMenuItem,
            this.removeMergedChannelMenuItem,
            this.toolStripMenuItem2,
            this.copyValueToolStripMenuItem,
            this.toolStripMenuItem4,
            this.removeAllMergedChannelsMenuItem});
			this.channelContextMenuStrip.Name = "channelContextMenuStrip";
			resources.ApplyResources(this.channelContextMenuStrip, "channelContextMenuStrip");
			// 
			// selectMergedChannelMenuItem
			// 
			this.selectMergedChannelMenuItem.Name = "selectMergedChannelMenuItem";
			resources.ApplyResources(this.selectMergedChannelMenuItem, "selectMergedChannelMenuItem");
			this.selectMergedChannelMenuItem.Click += new System.EventHandler(this.selectMergedChannelMenuItem_Click);
			// 
			// removeMergedChannelMenuItem
			// 
			this.removeMergedChannelMenuItem.Name = "removeMergedChannelMenuItem";
			resources.ApplyResources(this.removeMergedChannelMenuItem, "removeMergedChannelMenuItem");
			this.removeMergedChannelMenuItem.Click += new System.EventHandler(this.removeMergedChannelMenuItem_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
			// 
			// copyValueToolStripMenuItem
			// 
			this.copyValueToolStripMenuItem.Name = "copyValueToolStripMenuItem";
			resources.ApplyResources(this.copyValueToolStripMenuItem, "copyValueToolStripMenuItem");
			this.copyValueToolStripMenuItem.Click += new System.EventHandler(this.copyValueToolStripMenuItem_Click);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
			// 
			// removeAllMergedChannelsMenuItem
			// 
			this.removeAllMergedChannelsMenuItem.Name = "removeAllMergedChannelsMenuItem";
			resources.ApplyResources(this.removeAllMergedChannelsMenuItem, "removeAllMergedChannelsMenuItem");
			this.removeAllMergedChannelsMenuItem.Click += new System.EventHandler(this.removeAllMergedChannelsMenuItem_Click);
			// 
			// mathChannelContextMenuStrip
			// 
			this.mathChannelContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configureMathChannelToolStripMenuItem,
            this.removeMathSignalSourceMenuItem,
            this.toolStripMenuItem3,
            this.removeAllSignalSourcesMathMenuItem});
			this.mathChannelContextMenuStrip.Name = "mathChannelContextMenuStrip";
			resources.ApplyResources(this.mathChannelContextMenuStrip, "mathChannelContextMenuStrip");
			// 
			// configureMathChannelToolStripMenuItem
			// 
			this.configureMathChannelToolStripMenuItem.Name = "configureMathChannelToolStripMenuItem";
			resources.ApplyResources(this.configureMathChannelToolStripMenuItem, "configureMathChannelToolStripMenuItem");
			this.configureMathChannelToolStripMenuItem.Click += new System.EventHandler(this.configureMathChannelToolStripMenuItem_Click);
			// 
			// removeMathSignalSourceMenuItem
			// 
			this.removeMathSignalSourceMenuItem.Name = "removeMathSignalSourceMenuItem";
			resources.ApplyResources(this.removeMathSignalSourceMenuItem, "removeMathSignalSourceMenuItem");
			this.removeMathSignalSourceMenuItem.Click += new System.EventHandler(this.removeMathChannelMenuItem_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
			// 
			// removeAllSignalSourcesMathMenuItem
			// 
			this.removeAllSignalSourcesMathMenuItem.Name = "removeAllSignalSourcesMathMenuItem";
			resources.ApplyResources(this.removeAllSignalSourcesMathMenuItem, "removeAllSignalSourcesMathMenuItem");
			this.removeAllSignalSourcesMathMenuItem.Click += new System.EventHandler(this.removeAllSignalSourcesMenuItem2_Click);
			// 
			// ChannelListView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.dataGridView);
			this.Name = "ChannelListView";
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.colorContextMenuStrip.ResumeLayout(false);
			this.signalSourceContextMenuStrip.ResumeLayout(false);
			this.scalingContextMenuStrip.ResumeLayout(false);
			this.channelContextMenuStrip.ResumeLayout(false);
			this.mathChannelContextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion Component Designer generated code

		#region Fields

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// A custom grid that raises the arrow-key, Ctrl+A and Delete events handled above, in
		/// addition to the standard grid events.
		/// </summary>
		private MyDataGridView dataGridView;
		/// <summary>
		/// True while Channel_PropertyChanged writes cells, so UpdateDataFromView does not write
		/// those cells back into the channel.
		/// </summary>
		private Boolean _updatingDataFromModel = false;
		/// <summary>
		/// True while Oscillogram_PropertyChanged writes cursor cells and reselects the cursor
		/// channel.
		/// </summary>
		private Boolean _updatingDataFromModel2 = false;
		/// <summary>
		/// True while the Oscillogram setter rebuilds the rows.
		/// </summary>
		private Boolean _updatingDataFromModel3 = false;
		private IOscillogram _oscillogram = null;
		/// <summary>
		/// Used only to create the zero given to a channel's missing Position or Offset.
		/// </summary>
		private readonly INumberSet _int32NumberSet;
		/// <summary>
		/// The cell under the last right click, used by the copy command. Both indices are -1 when
		/// no cell is recorded.
		/// </summary>
		private int _selectedRowIndex = -1;
		private int _selectedColumnIndex = -1;
		private ContextMenuStrip colorContextMenuStrip;
		/// <summary>
		/// The channel under the last right click. It is the target of every menu command that acts
		/// on a single channel.
		/// </summary>
		private IChannel _contextMenuChannel = null;
		/// <summary>
		/// Set by bulk removals so that RefreshView returns without rebuilding until they finish.
		/// </summary>
		private bool _isRefreshViewSuppressed = false;
		/// <summary>
		/// The state of the signal source selection dialog, saved after each committed selection
		/// and restored the next time it opens.
		/// </summary>
		private object _memento = null;
		private ToolStripMenuItem resetAllChannelColorsMenuItem;
		private ContextMenuStrip signalSourceContextMenuStrip;
		private ToolStripMenuItem selectSignalSourceMenuItem;
		private ToolStripMenuItem removeSignalSourceMenuItem;
		private ToolStripMenuItem selectChannelColorMenuItem;
		private ToolStripMenuItem resetChannelColorMenuItem;
		private ToolStripMenuItem removeAllSignalSourcesMenuItem;
		private ContextMenuStrip scalingContextMenuStrip;
		private ToolStripMenuItem editValueScalingMenuItem;
		private ContextMenuStrip channelContextMenuStrip;
		private ToolStripMenuItem selectMergedChannelMenuItem;
		private ToolStripMenuItem removeMergedChannelMenuItem;
		private ToolStripMenuItem removeAllMergedChannelsMenuItem;

		#endregion Fields

		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem addMathChannelMenuItem;
		private ContextMenuStrip mathChannelContextMenuStrip;
		private ToolStripMenuItem configureMathChannelToolStripMenuItem;
		private ToolStripMenuItem removeMathSignalSourceMenuItem;
		private ToolStripMenuItem removeAllSignalSourcesMathMenuItem;
		private ToolStripSeparator toolStripMenuItem1;
		private ToolStripSeparator toolStripMenuItem2;
		private ToolStripSeparator toolStripMenuItem3;
		private DataGridViewTextBoxColumn ColorColumn;
		private DataGridViewTextBoxColumn OriginColumn;
		private DataGridViewTextBoxColumn ChannelColumn;
		private DataGridViewCheckBoxColumn VisibleColumn;
		private DataGridViewCheckBoxColumn IsInvertedColumn;
		private DataGridViewImageColumn ChannelSymbolColumn;
		private DataGridViewTextBoxColumn NameColumn;

		private DataGridViewComboBoxColumn TaskContextColumn;
		private DataGridViewTextBoxColumn yPos1Column;
		private DataGridViewTextBoxColumn yPos2Column;
		private DataGridViewTextBoxColumn DeltaYPosColumn;
		private DataGridViewTextBoxColumn UnitColumn;
		private DataGridViewCheckBoxColumn AutoScaleColumn;
		private DataGridViewComboBoxColumn DivColumn;
		private DataGridViewTextBoxColumn OffsetColumn;
		private DataGridViewTextBoxColumn PositionColumn;
		private ToolStripMenuItem copyValueToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem4;
		/// <summary>
		/// Rebuilt by ConfirmAndRemoveChannel for each confirmation. It maps channel numbers to
		/// source names and is filled by recursiveFillChannelDict.
		/// </summary>
		private Dictionary<int, string> dependentChannelsDict;
		private ToolStripSeparator toolStripMenuItem5;
		private ToolStripMenuItem copyToolStripMenuItem;
		private ColorDialog colorDialog;

		/// <summary>
		/// The last Div text normalized by CellValidating. DataError writes it into any cell whose
		/// value fails.
		/// </summary>
		private string divValue = "";
		/// <summary>
		/// True only while the Oscillogram setter clears the rows, so CellValidating ignores the
		/// commits that clearing causes.
		/// </summary>
		private bool skipValidating = false;
		/// <summary>
		/// The text box editing a Position cell, or null whenever any other cell is being edited.
		/// </summary>
		private TextBox _positionEditControl = null;
		/// <summary>
		/// The state of the merged channel selection dialog. It is saved every time that dialog
		/// closes, whether committed or not.
		/// </summary>
		private Object _mergedChannelSelectionViewMemento = null;
	}
}
