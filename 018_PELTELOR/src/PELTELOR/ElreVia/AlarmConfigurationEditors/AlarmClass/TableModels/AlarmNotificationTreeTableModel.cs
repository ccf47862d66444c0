namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.AlarmConfigurationObjects;
	using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
	using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
	using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Renderer;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.InputAssistant;

	/// <summary>
	/// Holds the notification actions of an alarm class object and their alarm state transitions.
	/// </summary>
	public sealed class AlarmNotificationTreeTableModel : AbstractTreeTableModel  {
		#region Static members

		#region MemberVariables

		/// <summary>
		/// Maps each notifiable interface to the icon file shown for it; a notifiable matching none
		/// of these keys gets no icon.
		/// </summary>
		private static Dictionary<System.Type, string> s_MapIAlarmNotifiableToIconName;
		#endregion
		static AlarmNotificationTreeTableModel() {
			s_MapIAlarmNotifiableToIconName = new Dictionary<System.Type, string>();
			s_MapIAlarmNotifiableToIconName.Add(typeof(IVariableNotifiable), "NotifiableVariableSmall.ico");
			s_MapIAlarmNotifiableToIconName.Add(typeof(IMessageNotifiable), "NotifiableMessageSmall.ico");
			s_MapIAlarmNotifiableToIconName.Add(typeof(IExecuteNotifiable), "NotifiableExecuteSmall.ico");
			s_MapIAlarmNotifiableToIconName.Add(typeof(ICallNotifiable), "NotifiableCallSmall.ico");
		} // static initializer
		#endregion

		#region Events
		/// <summary>
		/// Handlers receive the row node, its row and column index and the new cell value.
		/// </summary>
		internal delegate void AlarmNotificationEventHandler(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value);
		internal event AlarmNotificationEventHandler AlarmNotificationAdded;
		internal event AlarmNotificationEventHandler AlarmNotificationChanged;
		#endregion

		#region MemberVariables

		private int _iRowCount = 0;
		private AcknowledgeMethod _acknowledgeMethod;
		private AlarmStateTransition[] _transitions;
		private IAlarmClassObjectEditorModelListener _alarmClassObjectEditorModelListener;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="T:PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.AlarmNotificationTreeTableModel"/> class.
		/// </summary>
		/// <param name="alarmClassObjectEditorModelListener">The alarm class object editor model.</param>
		/// <param name="possibleNotifiables">The possible notifiables.</param>
		/// <param name="acknowledgeMethod">The acknowledge method.</param>
		/// <param name="bAckInsteadOfConfirm">if set to <c>true</c> [acknowledge instead of confirm].</param>
		/// <param name="notificationActions">The notification actions.</param>
		/// <param name="iProjectHandle">The project handle.</param>
		/// <param name="applObjectGuid">The applobject GUID.</param>
		/// <param name="inputAssistantCategoriesDeactivation">The deactivation input assistant categories.</param>
		/// <param name="intelliSenseCategoriesDeactivation">The deactivation intellisense categories.</param>
		/// <param name="inputAssistantCategoriesDetail">The detailed input assistant categories.</param>
		/// <param name="intelliSenseCategoriesDetail">The detailed intellisense categories.</param>
		/// <param name="inputAssistantCategoriesProvider">The input assistant categories provider.</param>
		internal AlarmNotificationTreeTableModel(
			IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener,
			IAlarmNotifiable[] possibleNotifiables,
			AcknowledgeMethod acknowledgeMethod,
			bool bAckInsteadOfConfirm,
			IAlarmNotificationAction[] notificationActions,
			int iProjectHandle, 
			Guid applObjectGuid,
			IInputAssistantCategory[] inputAssistantCategoriesDeactivation,
			IInputAssistantCategory[] intelliSenseCategoriesDeactivation,
			IInputAssistantCategory[] inputAssistantCategoriesDetail, 
			IInputAssistantCategory[] intelliSenseCategoriesDetail,
			IInputAssistantCategoriesProvider inputAssistantCategoriesProvider
			) {
			_alarmClassObjectEditorModelListener = alarmClassObjectEditorModelListener;

			// Kept so that merged actions are recreated for this model's acknowledge method.
			_acknowledgeMethod = acknowledgeMethod;

			// Create combo box items from possible notifiables
			List<IconComboBoxItem> comboBoxItems = new List<IconComboBoxItem>();
			// Each possible notifiable must also implement IConfigurable, since its name becomes
			// the combo box text.
			for ( int i = 0; i < possibleNotifiables.Length; ++i ) {
				comboBoxItems.Add(new IconComboBoxItem(((IConfigurable) possibleNotifiables[i]).Name,
					DetermineIcon(possibleNotifiables[i]), possibleNotifiables[i]));
			}
			// Create notification Action column
			UnderlyingModel.AddColumn(Strings.NotificationTableAction_Label, 
				HorizontalAlignment.Left, 
				new AlarmNotifiableTreeTableViewRenderer(120), 
				new AlarmNotifiableIconComboBoxTreeTableViewEditor(comboBoxItems), 
				true);
			// Used only as a set of transition column names already added; the values are always
			// null.
			Hashtable notificationTransitions = new Hashtable();
			// Create alarm state transitions - how notification actions are permitted in different states
			IAlarmStateGraph alarmStateGraph = APEnvironment.AlarmStateGraphFactory.CreateInstance(acknowledgeMethod);
			// The transition order here fixes the column order: transition i sits in column i + 1,
			// right after the action column.
			_transitions = alarmStateGraph.Transitions;
			for ( int i = 0; i < _transitions.Length; ++i ) {
				string stName = AlarmConfigurationEditors.Common.Utils.GetAlarmStateTransitionName(_transitions[i], bAckInsteadOfConfirm);

				// Note: ack and confirm may share same name!
				if (!notificationTransitions.ContainsKey(stName)) {
					UnderlyingModel.AddColumn(stName,
						HorizontalAlignment.Left, 
						CheckBoxTreeTableViewRenderer.CheckBox,
						CheckBoxTreeTableViewEditor.CheckBox, true);
					notificationTransitions.Add(stName, null);
				}
			}
			// Create detail column
			SingleLineIECTextEditorControlTreeTableViewEditor details = 
				new SingleLineIECTextEditorControlTreeTableViewEditor(
				iProjectHandle, 
				applObjectGuid, 
				inputAssistantCategoriesDetail, 
				intelliSenseCategoriesDetail, 
				180, 
				IsNotEmpty,
				inputAssistantCategoriesProvider,
				0, 
				alarmClassObjectEditorModelListener, 
				this);
			// Column order must stay action, transitions, details, deactivation, because nodes
			// derive the transition count as ColumnCount - 3.
			UnderlyingModel.AddColumn(Strings.NotificationTableDetails_Label, 
				HorizontalAlignment.Left, 
				new AlarmConfigurationEditors.Common.Renderer.DetailTreeTableViewRenderer(240, false, Strings.AddNewNotificationActionHint_Text), 
				details, true);
			// Create deactivation column
			SingleLineIECTextEditorControlTreeTableViewEditor deactivation = 
				new SingleLineIECTextEditorControlTreeTableViewEditor(
				iProjectHandle, 
				applObjectGuid, 
				inputAssistantCategoriesDeactivation, 
				intelliSenseCategoriesDeactivation, 
				175, 
				IsNotEmpty,
				alarmClassObjectEditorModelListener, 
				this);
			UnderlyingModel.AddColumn(Strings.NotificationTableDeactivate_Label, 
				HorizontalAlignment.Left, 
				deactivation, 
				deactivation, true);

			// Add notification rows to table model
			_iRowCount = 0;
			// A null or empty array leaves only the trailing empty row added below.
			if ( null != notificationActions && 0 != notificationActions.Length ) {
				for ( int i = 0; i < notificationActions.Length;  i++ ) {
					AlarmNotificationTreeTableNode node = new AlarmNotificationTreeTableNode(notificationActions[i], 
						this, _alarmClassObjectEditorModelListener);
					UnderlyingModel.AddRootNode(node);
					++_iRowCount;
				}
			} 
			// Nodes are built after all columns exist, because each node reads ColumnCount when it
			// is initialized.
			EnsureEmptyNode();
		}

		/// <summary>
		/// Determines the icon.
		/// </summary>
		/// <param name="alarmNotifiable">The alarm notifiable.</param>
		/// <returns>icon</returns>
		internal static System.Drawing.Icon DetermineIcon(IAlarmNotifiable alarmNotifiable) {
			System.Drawing.Icon icon = null;
			string iconName = null;

			// The first matching key wins, so a notifiable implementing several of these
			// interfaces gets whichever icon the dictionary enumerates first.
			foreach (System.Type oTarget in s_MapIAlarmNotifiableToIconName.Keys) {
				if ( null != oTarget && oTarget.IsAssignableFrom(alarmNotifiable.GetType() ) ) {
					iconName = s_MapIAlarmNotifiableToIconName[oTarget];
					break;
				}
			} // foreach
			
			// Returns null when no interface matches, for example for a notifiable type outside
			// the four mapped ones.
			if ( null != iconName ) {
				icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AlarmNotificationTreeTableModel),
					"PELTELOR.ElreVia.AlarmConfigurationEditors.Resources." + iconName);
			}

			return icon;
		}
		#endregion

		#region Properties

		internal AcknowledgeMethod AcknowledgeMethod { 
			get { return _acknowledgeMethod; }
		}

		internal AlarmStateTransition[] AlarmStateTransitions { 
			get { return _transitions; }
		}
		#endregion

		/// <summary>
		/// Makes sure that there is an empty line in the message table form where notification Actions can be added (QS-31565).
		/// </summary>
		internal void EnsureEmptyNode() {
			// The name is inverted: true here means a new empty row must be added, which is the
			// case when the table has no rows or its last row already holds an action.
			bool bEmptyNodeExists = true;

			ITreeTableNode root = this.Sentinel;
			int iNumberOfRows = root.ChildCount;
			if ( 0 < iNumberOfRows ) {
				// Only the last row is checked, so an empty row elsewhere does not count as the
				// trailing empty row.
				bEmptyNodeExists = !(root.GetChild(iNumberOfRows - 1) as AlarmNotificationTreeTableNode).IsEmpty;
			}
			if ( bEmptyNodeExists ) {
				// Add new empty node.
				AlarmNotificationTreeTableNode node = new AlarmNotificationTreeTableNode(this, 
					_alarmClassObjectEditorModelListener);
				UnderlyingModel.AddRootNode(node);
				++_iRowCount;
			}
		}
		/// <summary>
		/// Delete the node at the specified index.
		/// </summary>
		internal void DeleteRow(int iIndex) {
			this.UnderlyingModel.RemoveRootNode(iIndex);
			// The counter is not checked against the real child count; RowCount reads the tree
			// directly.
			--_iRowCount;
		}
		/// <summary>
		/// Inserts the row.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="iIndex">Index of the row.</param>
		internal void InsertRow(AlarmNotificationTreeTableNode node, int iIndex) {
			// An index inside the current rows inserts there, an index equal to the count appends,
			// and any other index is silently ignored.
			if ( 0 <= iIndex && iIndex < _iRowCount ) {
				this.UnderlyingModel.InsertRootNode(iIndex, node);
				++_iRowCount;
			} else if ( iIndex == _iRowCount ) {
				// auto sort didn't work
				UnderlyingModel.AddRootNode(node);
				++_iRowCount;
			}
		}

		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <value>The row count.</value>
		internal int RowCount {
			get { 
				return UnderlyingModel.Sentinel.ChildCount;
			} 
		}
		/// <summary>
		/// Merges the notification actions of another table model into this one.
		/// </summary>
		internal void Merge(AlarmNotificationTreeTableModel other) {
			// These are the other model's rows, including its trailing empty row, which is skipped
			// below because it has no action.
			AlarmNotificationTreeTableNode[] myNodes = other.Nodes;
			if ( null != myNodes ) {
				for ( int i = 0; i < myNodes.Length; ++i ) {
					if ( null != myNodes[i].AlarmNotificationAction ) {
						// Create a copy because otherwise an already existing node will be removed
						// from its current position in the other model (QS-30326).
						AlarmNotificationTreeTableNode newNode = new AlarmNotificationTreeTableNode(APEnvironment.AlarmNotificationActionFactory.
							CreateInstance(_acknowledgeMethod, myNodes[i].AlarmNotificationAction), 
							this, _alarmClassObjectEditorModelListener);
						// The source row index is reused as the target index, so rows shift when
						// this model already has rows; indexes past the count are dropped by
						// InsertRow.
						InsertRow(newNode, i);
					}
				}
			}
		}
		/// <summary>
		/// Gets the table model's nodes.
		/// </summary>
		/// <value>The nodes.</value>
		internal AlarmNotificationTreeTableNode[] Nodes {
			get { 
				int iNumberOfChildNodes = UnderlyingModel.Sentinel.ChildCount;
				// A fresh array on every call; changing it does not change the table.
				AlarmNotificationTreeTableNode[] nodes = new AlarmNotificationTreeTableNode[iNumberOfChildNodes];
				for ( int i = 0; i < iNumberOfChildNodes; ++i) {
					nodes[i] = (AlarmNotificationTreeTableNode) UnderlyingModel.Sentinel.GetChild(i);
				}
				return nodes;
			}
		}
		/// <summary>
		/// Raises the changed event.
		/// </summary>
		/// <param name="node">The node.</param>
		internal void RaiseChanged(AlarmNotificationTreeTableNode node) {
			this.RaiseChanged(new TreeTableModelEventArgs(
				Sentinel, Sentinel.GetIndex(node), node));
		}
		/// <summary>
		/// Raises the notification action added event.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="iRow">The i row.</param>
		/// <param name="iCol">The i col.</param>
		/// <param name="value">The value.</param>
		internal void RaiseNotificationActionAdded(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value) {
			// The added event goes out first, so the trailing empty row check sees the action the
			// handler has assigned.
			if ( null != AlarmNotificationAdded ) {
				AlarmNotificationAdded(node, iRow, iCol, value);
			}
			EnsureEmptyNode();
		}
		/// <summary>
		/// Raises the notification action changed event.
		/// </summary>
		internal void RaiseNotificationActionChanged(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value) {
			if (null != AlarmNotificationChanged) {
				AlarmNotificationChanged(node, iRow, iCol, value);
			}
		}

		#region private classes

		/// <summary>
		/// Treats a row as not empty when it has no cells yet, or when its first cell holds a
		/// notifiable.
		/// </summary>
		private bool IsNotEmpty(TreeTableViewNode node) {
			bool bNotEmpty = true;

			// For example a row whose first cell is the empty string returned for an empty node
			// counts as empty.
			if ( 0 < node.CellValues.Length ) {
				bNotEmpty = node.CellValues[0] is IAlarmNotifiable;
			}
			return bNotEmpty;
		}

		private class AlarmNotifiableIconComboBoxTreeTableViewEditor : IconComboBoxTreeTableViewEditor {
			private string[] _stComboItems;

			internal AlarmNotifiableIconComboBoxTreeTableViewEditor(List<IconComboBoxItem> comboBoxItems) 
				: base(comboBoxItems) {

				// save texts to be sure that all text properties are initialized for calculating
				// index (QS-67766)
				_stComboItems = new string[comboBoxItems.Count];
				// Texts are copied once here so that index lookup compares against fixed names.
				for ( int i = 0; i < comboBoxItems.Count; ++i ) { 
					_stComboItems[i] = comboBoxItems[i].Text;
				}
			}

			public override int GetIndexToSelect(object value)
			{
				// Note: Value is always an alarm notifiable object. Alarm notifiables are identified by
				// their types and their name. It is not possible to distinguish two alarm notifiables that
				// have different types and the same name. This is a design decision for the design that
				// uses fixed variable, message, method and call action templates. For the presentation
				// of the notification action column this works fine.
				int iIndex = -1;

				// Returns -1 for null, for non-notifiables, and for names not in the list.
				if ( null != value && value is IAlarmNotifiable ) {
					int i = 0;
					bool bHaveIndex = false;
					string stNotifiableName = ((IConfigurable)((IAlarmNotifiable)value)).Name;

					while ( i < _stComboItems.Length && !bHaveIndex ) {
						// Matching is by name only and case-sensitive; the first item with that
						// name is selected.
						if ( stNotifiableName.Equals(_stComboItems[i]) ) {
							bHaveIndex = true;
							iIndex = i;
						} else {
							i++;
						}
					}
				} // if
				return iIndex;
			} // GetIndexToSelect
		}

		#endregion
	}
}
