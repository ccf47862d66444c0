/*
 * Shows stored messages in a docked view, one category at a time, chosen from a toolbar combo box,
 * with toolbar buttons that filter by severity and clear messages. MessageView keeps its category
 * controls in _msgCatControls, and their Added and Removed events keep the combo box items and
 * child controls in step. Picking a combo item brings the matching control to the front as
 * _currentMsgCategory, and navigation, copy and help calls go to that control. A 500 ms timer
 * processes the message queues, refreshes the filter buttons and asks the frame to redraw the
 * caption, which counts messages across all stored categories. OptionsHelper reads and writes
 * column settings under a per-user option subkey.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using System.ComponentModel;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Controls.Common;
using System.Linq;

namespace PELTELOR.ElreVia.MessageView
{
	#region class MessageView

	/// <summary>
	/// Docked message view. Until a category is added, every delegating member works on the empty
	/// placeholder control.
	/// </summary>
	public class MessageView : UserControl, IView2, IHasAssociatedOnlineHelpTopic2
	{
		#region constructor(s)

		public MessageView()
		{
			InitializeComponent();
			// This must follow InitializeComponent, because _emptyMsgCategory is only created
			// there.
			_currentMsgCategory = _emptyMsgCategory;
			_toolStrip.Renderer = new ProfessionalToolStripRenderer();
			_categoryComboBox.SelectedIndexChanged += OnCategoryComboBoxSelectedIndexChanged;
			_msgCatControls.MaySwitchCategory += OnMaySwitchCategory;
			_msgCatControls.Initialize(_emptyMsgCategory);
			_msgCatControls.Added += OnCategoryAdded;
			_msgCatControls.Removed += OnCategoryRemoved;
		}

		#endregion

		#region methods

		/// <summary>
		/// Every MessageView equals every other one, and the hash comes from the type to stay
		/// consistent, so hashed collections treat all instances as one view.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is MessageView;
		}

		public override int GetHashCode()
		{
			return GetType().GetHashCode();
		}

		public void GotoSourcePosition()
		{
			_currentMsgCategory.GotoSourcePosition();
		}

		public bool CanGotoSourcePosition()
		{
			return _currentMsgCategory.CanGotoSourcePosition();
		}

		public void NextMessage()
		{
			_currentMsgCategory.NextMessage();
		}

		public bool CanNextMessage()
		{
			return _currentMsgCategory.CanNextMessage();
		}

		public void PrevMessage()
		{
			_currentMsgCategory.PrevMessage();
		}

		public bool CanPrevMessage()
		{
			return _currentMsgCategory.CanPrevMessage();
		}

		#endregion

		#region overrides

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// CB_SETMINVISIBLE sets the minimum number of visible drop-down items, here 1.
			User32.SendMessage(_categoryComboBox.ComboBox.Handle, 0x155/* CB_SETMINVISIBLE  */, 1, 0);
			// UpdateColumns skips the call when no handle exists, so this initial call comes after
			// base.OnLoad.
			UpdateColumns(true);
		}

		private void OnCategoryRemoved(object sender, MessageCategoryControlEventArgs e)
		{
			// Iterating from the end keeps the indices still to visit valid after a RemoveAt.
			// Every item whose category equals the removed control's category is dropped,
			// duplicates included.
			int index = _categoryComboBox.Items.Count;
			while(index-- > 0)
			{
				if((_categoryComboBox.Items[index] as MessageCategoryItem) is MessageCategoryItem messageCategory)
				{
					if(messageCategory.MessageCategory.Equals(e.Control.Category))
					{
						int itemIndex = _categoryComboBox.Items.IndexOf(messageCategory);
						_categoryComboBox.Items.RemoveAt(itemIndex);
					}
				}
			}
			SuspendLayout();
			Controls.Remove(e.Control);
			ResumeLayout();
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			// The handlers are detached whenever the handle is destroyed, and OnHandleCreated
			// attaches them again if the handle is recreated.
			_categoryComboBox.SelectedIndexChanged -= OnCategoryComboBoxSelectedIndexChanged;
			_msgCatControls.MaySwitchCategory -= OnMaySwitchCategory;
			_msgCatControls.Added -= OnCategoryAdded;
			_msgCatControls.Removed -= OnCategoryRemoved;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Attaches the handlers again when the handle is recreated; removing first avoids duplicates.
			_categoryComboBox.SelectedIndexChanged -= OnCategoryComboBoxSelectedIndexChanged;
			_categoryComboBox.SelectedIndexChanged += OnCategoryComboBoxSelectedIndexChanged;
			_msgCatControls.MaySwitchCategory -= OnMaySwitchCategory;
			_msgCatControls.MaySwitchCategory += OnMaySwitchCategory;
			_msgCatControls.Added -= OnCategoryAdded;
			_msgCatControls.Added += OnCategoryAdded;
			_msgCatControls.Removed -= OnCategoryRemoved;
			_msgCatControls.Removed += OnCategoryRemoved;
		}

		#endregion

		#region private methods

		/// <summary>
		/// Column updates are skipped until the control has a handle.
		/// </summary>
		private void UpdateColumns(bool bInitial)
		{
			if (IsHandleCreated)
			{
				_msgCatControls.UpdateColumns(bInitial);
			}
		}
        #endregion
        #region MessageView_Control

        private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MessageView));
			_timer = new Timer(components);
			_toolStrip = new ToolStrip();
			_categoryComboBox = new ToolStripComboBox();
			toolStripSeparator1 = new ToolStripSeparator();
			_showErrorsButton = new ToolStripButton();
			_showWarningsButton = new ToolStripButton();
			_showMessagesButton = new ToolStripButton();
			toolStripSeparator2 = new ToolStripSeparator();
			_deleteButton = new ToolStripButton();
			_deleteAllButton = new ToolStripButton();
			_emptyMsgCategory = new MessageCategoryControl();
			_toolStrip.SuspendLayout();
			SuspendLayout();
			// 
			// _timer
			// 
			_timer.Enabled = true;
			_timer.Interval = 500;
			_timer.Tick += OnTimerTick;
			// 
			// _toolStrip
			// 
			_toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			_toolStrip.Items.AddRange(new ToolStripItem[] {
            _categoryComboBox,
            toolStripSeparator1,
            _showErrorsButton,
            _showWarningsButton,
            _showMessagesButton,
            toolStripSeparator2,
            _deleteButton,
            _deleteAllButton});
			resources.ApplyResources(_toolStrip, "_toolStrip");
			_toolStrip.Name = "_toolStrip";
			// 
			// _categoryComboBox
			// 
			_categoryComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_categoryComboBox.Name = "_categoryComboBox";
			resources.ApplyResources(_categoryComboBox, "_categoryComboBox");
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
			// 
			// _showErrorsButton
			// 
			resources.ApplyResources(_showErrorsButton, "_showErrorsButton");
			_showErrorsButton.Name = "_showErrorsButton";
			_showErrorsButton.Click += OnShowErrorsButtonClick;
			// 
			// _showWarningsButton
			// 
			resources.ApplyResources(_showWarningsButton, "_showWarningsButton");
			_showWarningsButton.Name = "_showWarningsButton";
			_showWarningsButton.Click += OnShowWarningsButtonClick;
			// 
			// _showMessagesButton
			// 
			resources.ApplyResources(_showMessagesButton, "_showMessagesButton");
			_showMessagesButton.Name = "_showMessagesButton";
			_showMessagesButton.Click += OnShowMessagesButtonItemClick;
			// 
			// toolStripSeparator2
			// 
			toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
			// 
			// _deleteButton
			// 
			_deleteButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_deleteButton, "_deleteButton");
			_deleteButton.Name = "_deleteButton";
			_deleteButton.Click += OnDeleteButtonClick;
			// 
			// _deleteAllButton
			// 
			_deleteAllButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(_deleteAllButton, "_deleteAllButton");
			_deleteAllButton.Name = "_deleteAllButton";
			_deleteAllButton.Click += OnDeleteAllButtonClick;
			// 
			// _emptyMsgCategory
			// 
			resources.ApplyResources(_emptyMsgCategory, "_emptyMsgCategory");
			_emptyMsgCategory.Name = "_emptyMsgCategory";
			// 
			// MessageView
			// 
			Controls.Add(_emptyMsgCategory);
			Controls.Add(_toolStrip);
			resources.ApplyResources(this, "$this");
			Name = "MessageView";
			_toolStrip.ResumeLayout(false);
			_toolStrip.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		#region IView Members

		/// <summary>
		/// The only standard command this view accepts. ExecuteStandardCommand copies the current
		/// model's text for it.
		/// </summary>
		private static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return commandGuid == GUID_EDITCOPY;
		}

		public Control Control => this;

        /// <summary>
        /// The current category's view and the combo box are exposed as panes, so the panes change
        /// when the category changes.
        /// </summary>
        public Control[] Panes => new Control[] { _currentMsgCategory.View, _categoryComboBox.ComboBox };

        public Icon LargeIcon => SmallIcon;

        /// <summary>
        /// The caption is recomputed from message storage on every read. Each tick of the timer
        /// asks the frame to refresh it.
        /// </summary>
        public string Caption
		{
			get
			{
				// Error and FatalError both count as errors, and other severities are not counted.
				// For example, 2 Error, 1 FatalError and 3 Warning give 3 errors and 3 warnings.
				// Null category or message arrays count as zero.
				int errors = 0;
				int warnings = 0;
				int messages = 0;
				IMessageCategory[] categories = APEnvironment.MessageStorage.Categories;
				if (categories != null)
				{
					foreach (IMessageCategory category in categories)
					{
						IMessage[] messageArray = APEnvironment.MessageStorage.GetMessages(category);
						if (messageArray != null)
						{
							foreach (IMessage message in messageArray)
							{
								switch (message.Severity)
								{
									case Severity.Error:
									case Severity.FatalError:
										++errors;
										break;
									case Severity.Warning:
										++warnings;
										break;
									// Information is counted as messages. Any other severity is
									// ignored.
									case Severity.Information:
										++messages;
										break;
								}
							}
						}
					}
				}

                // The counts fill the resource format string in the order errors, warnings,
                // messages.
                return string.Format(Strings.MessageView_Caption2, errors, warnings, messages);
			}
		}

		public string Description => Caption;

        public DockingPosition DefaultDockingPosition => DockingPosition.Bottom;

        public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == GUID_EDITCOPY)
			{
				// The second argument keeps the text on the clipboard after the application exits.
				Clipboard.SetDataObject(_currentMsgCategory.Model.ToString(), true);
			}
		}

        public Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.MessageView.Resources.MessageViewSmall.ico");

        public DockingPosition PossibleDockingPositions => DockingPosition.Left | DockingPosition.Bottom | DockingPosition.Right;

        /// <summary>
        /// A null category clears the selection with index -1. The change handler then selects the
        /// control for a null category.
        /// </summary>
        internal void SelectCategory(IMessageCategory category)
		{
			if (category != null)
			{
				_selectedCategory = new MessageCategoryItem(category);
				_categoryComboBox.SelectedItem = _selectedCategory;
			}
			else
			{
				_selectedCategory = null;
				_categoryComboBox.SelectedIndex = -1;
			}
		}

		private void OnCategoryAdded(object sender, MessageCategoryControlEventArgs e)
		{
			AddMessageCategoryControl(e.Control);
		}

		private void OnCategoryComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			if (_selectedCategory != null)
			{
				// Save the current selection before switching.
				_selectedCategory.SelectedRow = _currentMsgCategory.GetCurrentFocusedRow();
			}
			_selectedCategory = _categoryComboBox.SelectedItem as MessageCategoryItem;
			if (_selectedCategory != null)
			{
				// The control comes to the front first, and then the row saved on this item when
				// it was last left is restored.
				SelectMessageCategoryControl(_selectedCategory.MessageCategory);
				_currentMsgCategory.RestoreSelection(_selectedCategory.SelectedRow);
			}
			else
			{
				SelectMessageCategoryControl(null);
			}
		}

		private void SelectMessageCategoryControl(IMessageCategory category)
		{
			MessageCategoryControl control = _msgCatControls.GetOrAdd(category);
			_currentMsgCategory = control;
			_currentMsgCategory.BringToFront();
		}

		/// <summary>
		/// The new control fills the view but is sent to the back, so the control currently shown
		/// stays in front until the selection changes.
		/// </summary>
		private void AddMessageCategoryControl(MessageCategoryControl control)
		{
			SuspendLayout();
			Controls.Add(control);
			control.Dock = DockStyle.Fill;
			control.SendToBack();
			ResumeLayout();
			IMessageCategory category = control.Category;
			MessageCategoryItem item = new MessageCategoryItem(category);
			_categoryComboBox.Items.Add(item);
			// The new item is selected unless it is a precompile category while a compiler
			// category is already selected. For example, a compiler category is showing and a
			// precompile category arrives: the item is added but the selection stays.
			if (!Common.IsPrecompileMessageCategory(category) ||
				!(_categoryComboBox.SelectedItem is MessageCategoryItem) ||
				!Common.IsCompilerMessageCategory((_categoryComboBox.SelectedItem as MessageCategoryItem).MessageCategory))
			{
				_categoryComboBox.SelectedItem = item;
			}
		}

		private void OnMaySwitchCategory(object sender, MessageCategoryEventArgs e)
		{
			IMessageCategory category = e.Category;
			// A request is ignored when it names the category already shown, or when it names a
			// precompile category.
			if (!MessageCategoryEquality.AreEqual(_currentMsgCategory.Category, category) && !Common.IsPrecompileMessageCategory(category))
			{
				SelectCategory(category);
			}
		}

		private void UpdateShowButtons()
		{
			// The button texts and checked states come from the current category's model only, not
			// from all categories.
			MessageListModel model = _currentMsgCategory.Model;
			SetButtonState(_showErrorsButton, string.Format(ERROR_COUNT_PATTERN, model.ErrorCount), model.ErrorsVisible);
			SetButtonState(_showWarningsButton, string.Format(WARNING_COUNT_PATTERN, model.WarningCount), model.WarningsVisible);
			SetButtonState(_showMessagesButton, string.Format(MESSAGE_COUNT_PATTERN, model.MessageCount), model.MessagesVisible);
		}

		private static void SetButtonState(ToolStripButton button, string stText, bool bChecked)
		{
			// Values are only assigned when they differ, so an unchanged state sets no properties
			// on each 500 ms tick.
			if (button.Text != stText)
				button.Text = stText;
			if (button.Checked != bChecked)
				button.Checked = bChecked;
		}

		/// <summary>
		/// The patterns are loaded once, when the type is initialized, and each takes a count as
		/// its only argument.
		/// </summary>
		private static readonly string ERROR_COUNT_PATTERN = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrorCount");
		private static readonly string WARNING_COUNT_PATTERN = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WarningCount");
		private static readonly string MESSAGE_COUNT_PATTERN = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MessageCount");

		private void OnShowErrorsButtonClick(object sender, EventArgs e)
		{
			_msgCatControls.OnShowErrorsButtonClick();
		}

		private void OnShowWarningsButtonClick(object sender, EventArgs e)
		{
			_msgCatControls.OnShowWarningsButtonClick();
		}

		private void OnShowMessagesButtonItemClick(object sender, EventArgs e)
		{
			_msgCatControls.OnShowMessagesButtonItemClick();
		}

		/// <summary>
		/// The queues are processed first, so the button counts and the caption already include
		/// messages that arrived since the last tick.
		/// </summary>
		private void OnTimerTick(object sender, EventArgs e)
		{
			_msgCatControls.ProcessMessageQueues();
			UpdateShowButtons();
			APEnvironment.Engine.Frame.UpdateCaption(this);
		}

		private void OnDeleteButtonClick(object sender, EventArgs e)
		{
			// Nothing is cleared when the current control has no category.
			if (_currentMsgCategory.Category != null)
				APEnvironment.MessageStorage.ClearMessages(_currentMsgCategory.Category);
		}

		private void OnDeleteAllButtonClick(object sender, EventArgs e)
		{
			// This clears every stored category, not only the one shown.
			IMessageCategory[] categories = APEnvironment.MessageStorage.Categories;
			foreach (IMessageCategory category in categories)
				APEnvironment.MessageStorage.ClearMessages(category);
		}

		#endregion

		#region private fields

		/// <summary>
		/// Holds the per-category controls. It raises Added, Removed and MaySwitchCategory and
		/// carries out the filter and column actions.
		/// </summary>
		private readonly MessageCategoryControlCollection _msgCatControls = new MessageCategoryControlCollection();
		/// <summary>
		/// The control in front, which all delegating members use. It starts as the empty
		/// placeholder.
		/// </summary>
		private MessageCategoryControl _currentMsgCategory;
		/// <summary>
		/// The combo item that was last selected. When the selection changes, the focused row is
		/// saved on it.
		/// </summary>
		private MessageCategoryItem _selectedCategory = null;
		private Timer _timer;
		private ToolStrip _toolStrip;
		private ToolStripComboBox _categoryComboBox;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton _showErrorsButton;
		private ToolStripButton _showWarningsButton;
		private ToolStripButton _showMessagesButton;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripButton _deleteButton;
		private ToolStripButton _deleteAllButton;
        private MessageCategoryControl _emptyMsgCategory;
		private IContainer components;

        #endregion
        #region OnlineHelp

        public string GetOnlineHelpKeyword() => null;

        /// <summary>
        /// Returns the first URL from the current category, or null when there is none.
        /// </summary>
        public string GetOnlineHelpUrl() => GetOnlineHelpUrls().FirstOrDefault();

        public IEnumerable<string> GetOnlineHelpUrls() => _currentMsgCategory.GetOnlineHelpUrls();

        #endregion
        #region ICollapseByDefault

        public bool CollapseByDefault => true;
        #endregion
    }

    #endregion
    #region MessageViewFactory

    [TypeGuid("{0EABD42C-7E07-400b-A13F-644ED86551BC}")]
    public class MessageViewFactory : IViewFactory
    {
        public Icon LargeIcon => SmallIcon;

        public string Description => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MessageView_Description");

        public IView Create() => new MessageView();

        public string Name => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MessageView_Caption");

        public Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.MessageView.Resources.MessageViewSmall.ico");

        /// <summary>
        /// Reads the Guid from this class's own TypeGuid attribute. The attribute is always present
        /// here, so index 0 exists.
        /// </summary>
        public static Guid TypeGuid => ((TypeGuidAttribute)typeof(MessageViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
    }

    #endregion
    #region class MessageViewPerspectiveInitializer

    [TypeGuid("{BF56B8CC-6394-4C4A-840F-83D8FC9011F1}")]
    public class MessageViewPerspectiveInitializer : IPerspectiveInitializer
    {
        /// <summary>
        /// Yields nothing, so no view is opened by default.
        /// </summary>
        public IEnumerable<IView> OpenViews(IPerspective perspective) { yield break; } // no default open window

        /// <summary>
        /// Message views stay open when the perspective changes, and other views are left to other
        /// rules.
        /// </summary>
        public bool ShouldRemainOpen(IPerspective perspective, IView view) => view is MessageView;
    }

    #endregion
    /// <summary>
    /// Stores column widths and column order as user options under a fixed subkey. A getter returns
    /// 0, or null for the indices, when the value is missing or of another type.
    /// </summary>
    static class OptionsHelper
	{
		const string SUB_KEY = "{C34498B3-5AE4-418B-B625-1C998D487302}";

		const string PROJECT_COLUMN_WIDTH = "ProjectColumnWidth";
		const string ACTION_COLUMN_WIDTH = "ActionColumnWidth";
		const string OBJECT_COLUMN_WIDTH = "ObjectColumnWidth";
		const string POSITION_COLUMN_WIDTH = "PositionColumnWidth";
		const string VIEW_COLUMN_INDICES = "ViewColumnIndices";

		internal static int ProjectColumnWidth
		{
			get
			{
				return OptionKey.HasValue(PROJECT_COLUMN_WIDTH, typeof(int)) ? (int)OptionKey[PROJECT_COLUMN_WIDTH] : 0;
			}
			set
			{
				OptionKey[PROJECT_COLUMN_WIDTH] = value;
			}
		}

		internal static int ActionColumnWidth
		{
			get
			{
				return OptionKey.HasValue(ACTION_COLUMN_WIDTH, typeof(int)) ? (int)OptionKey[ACTION_COLUMN_WIDTH] : 0;
			}
			set
			{
				OptionKey[ACTION_COLUMN_WIDTH] = value;
			}
		}

		internal static int ObjectColumnWidth
		{
			get
			{
				return OptionKey.HasValue(OBJECT_COLUMN_WIDTH, typeof(int)) ? (int)OptionKey[OBJECT_COLUMN_WIDTH] : 0;
			}
			set
			{
				OptionKey[OBJECT_COLUMN_WIDTH] = value;
			}
		}

		internal static int PositionColumnWidth
		{
			get
			{
				return OptionKey.HasValue(POSITION_COLUMN_WIDTH, typeof(int)) ? (int)OptionKey[POSITION_COLUMN_WIDTH] : 0;
			}
			set
			{
				OptionKey[POSITION_COLUMN_WIDTH] = value;
			}
		}

		internal static int[] ViewColumnIndices
		{
			get
			{
				return OptionKey.HasValue(VIEW_COLUMN_INDICES, typeof(int[])) ? (int[])OptionKey[VIEW_COLUMN_INDICES] : null;
			}
			set
			{
				OptionKey[VIEW_COLUMN_INDICES] = value;
			}
		}

		private static IOptionKey OptionKey
		{
			get 
			{
				// The subkey is looked up again on every property access, not cached.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
			}
		}
	}
}
