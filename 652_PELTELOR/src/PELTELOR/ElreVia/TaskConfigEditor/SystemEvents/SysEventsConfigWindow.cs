/*
 * Builds the system events page as a table with a button bar above it and pairs it with a
 * SysEventsConfigController that it creates with itself as the model listener. Button clicks,
 * column clicks, selection changes, handle creation and destruction, and editor commands are
 * passed to that controller. The controller answers through the ISysEventsConfigModelListener
 * members, which install the table model, enable or hide buttons by EEditorPosition, select and
 * focus nodes, and show dialogs owned by this window.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TaskConfigEditor.Common;

namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents
{
	/// <summary>
	/// The system events page of the task configuration editor: the table of the configured events
	/// with their functions, and the buttons that add, remove, open, describe and reset them. The
	/// page hands every user action to its controller and shows what the controller sets.
	/// </summary>
	public class SysEventsConfigWindow : UserControl, ISysEventsConfigModelListener
	{
		private readonly ISysEventsConfigViewListener _sysEventsConfigViewListener;
		private readonly TreeTableView _ttv = new TreeTableView();
		private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel();
		private readonly Button _btAdd = new Button();
		private readonly Button _btRemove = new Button();
		private readonly Button _btOpenFunction = new Button();
		private readonly Button _btInfo = new Button();
		private readonly Button _btOnlineReset = new Button();
		private TabControl _owningTabControl;
		private TabPage _owningTabPage;

		public SysEventsConfigWindow()
		{
			// The click handlers read the listener field when they run, not when they are added,
			// so they can be wired before the controller is created below.
			AddButton(_btAdd, "MenuItemAddEventHandler", (s, e) => _sysEventsConfigViewListener.AddEvent());
			AddButton(_btRemove, "MenuItemRemoveEventHandler", (s, e) => _sysEventsConfigViewListener.RemoveEvent());
			AddButton(_btOpenFunction, "MenuItemOpenEventFunction", (s, e) => _sysEventsConfigViewListener.OpenEventFunction());
			AddButton(_btInfo, "MenuItemInfo", (s, e) => _sysEventsConfigViewListener.ShowEventInformation());
			AddButton(_btOnlineReset, "MenuItemOnlineReset", (s, e) => _sysEventsConfigViewListener.OnlineReset());
			_buttons.Dock = DockStyle.Top;
			_buttons.AutoSize = true;
			_ttv.Dock = DockStyle.Fill;
			_ttv.HeaderStyle = ColumnHeaderStyle.Clickable;
			_ttv.SelectionChanged += OnSelectionChanged;
			_ttv.ColumnClick += (s, e) => _sysEventsConfigViewListener.Sort(e.Column);
			// The Fill table is added before the Top button bar; docking places the later-added
			// bar first, and the table then fills the space left.
			Controls.Add(_ttv);
			Controls.Add(_buttons);

			// The controller is created last, once the table and every button exist, because it
			// receives this window as its listener.
			_sysEventsConfigViewListener = new SysEventsConfigController(this);
			_sysEventsConfigViewListener.Initialize();
		}

		private void AddButton(Button button, string stText, EventHandler onClick)
		{
			button.Text = Helper.I18N(stText);
			button.AutoSize = true;
			button.Click += onClick;
			_buttons.Controls.Add(button);
		}

		/// <summary>The tab control and page the window sits on.</summary>
		internal void SetOwningTabControlAndTagePage(TabControl owningTabControl, TabPage owningTabPage)
		{
			_owningTabControl = owningTabControl;
			_owningTabPage = owningTabPage;
		}

		internal void SetEditor(TaskConfigEditor editor)
		{
			_sysEventsConfigViewListener.SetOwningEditor(editor);
		}

		internal bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return _sysEventsConfigViewListener.CanExecuteStandardCommand(commandGuid);
		}

		internal void ExecuteStandardCommand(Guid commandGuid)
		{
			_sysEventsConfigViewListener.ExecuteStandardCommand(commandGuid);
		}

		internal void SelectEvent(short sWhichEvent)
		{
			_sysEventsConfigViewListener.SelectEvent(sWhichEvent);
		}

		internal void StartMonitoring(Guid guidApplication)
		{
			_sysEventsConfigViewListener.StartMonitoring(guidApplication);
		}

		internal void StopMonitoring()
		{
			_sysEventsConfigViewListener.StopMonitoring();
		}

		internal void MonitoringStopped()
		{
			_sysEventsConfigViewListener.MonitoringStopped();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// The controller is told only after the base class has created the handle, and it is
			// told of destruction before the base class destroys the handle.
			_sysEventsConfigViewListener.PresentationLayerCreated();
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			_sysEventsConfigViewListener.PresentationLayerDestroyed();
			base.OnHandleDestroyed(e);
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			// Only the first selected row counts; with nothing selected, or a row that is not an
			// EventNode, the controller gets null.
			EventNode node = 0 < _ttv.SelectedNodes.Count ? _ttv.GetModelNode(_ttv.SelectedNodes[0]) as EventNode : null;
			_sysEventsConfigViewListener.EventNodeSelected(node);
		}

		private Button GetButton(EEditorPosition eEditorPosition)
		{
			// The mask drops any bits beyond the position, and an unknown position yields null,
			// which SetEnabled and SetVisible then ignore.
			switch (eEditorPosition & EEditorPosition.PositionMask)
			{
				case EEditorPosition.AddEvent: return _btAdd;
				case EEditorPosition.RemoveEvent: return _btRemove;
				case EEditorPosition.OpenEventFunction: return _btOpenFunction;
				case EEditorPosition.ShowEventInfo: return _btInfo;
				case EEditorPosition.OnlineReset: return _btOnlineReset;
				default: return null;
			}
		}

		#region ISysEventsConfigModelListener

		public void SetTableModel(EventModel tableModel)
		{
			tableModel.SetTreeTableView(_ttv);
			_ttv.Model = tableModel;
		}

		public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
		{
			Button button = GetButton(eEditorPosition);
			if (button != null)
				button.Enabled = bEnable;
		}

		public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
		{
			Button button = GetButton(eEditorPosition);
			if (button != null)
				button.Visible = bVisible;
		}

		public void SelectNode(EventNode eventNode)
		{
			TreeTableViewNode viewNode = _ttv.GetViewNode(eventNode);
			if (viewNode != null)
			{
				// Clearing the selection first leaves exactly one row selected; an event with no
				// view node leaves the selection unchanged.
				_ttv.DeselectAll();
				viewNode.Selected = true;
			}
		}

		public DialogResult ShowDialog(Form dialog)
		{
			return dialog.ShowDialog(this);
		}

		public void FocusCell(int iRow, int iCol)
		{
			// Rows are looked up through the controller's event model; if no view node is found
			// for the row, nothing is focused.
			EventNode node = _sysEventsConfigViewListener is SysEventsConfigController controller ? controller.EventModel.GetNode(iRow) : null;
			_ttv.GetViewNode(node)?.Focus(iCol);
		}

		#endregion
	}
}
