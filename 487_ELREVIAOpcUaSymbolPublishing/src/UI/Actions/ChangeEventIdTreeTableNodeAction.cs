/*
 * Undoable change of a published event's EventId. The action keeps the event's numeric Id rather
 * than the node. Undo and Redo therefore look the row up again in the model and let the presenter
 * set the old or new id.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Resources;
using ELREVIA.OpcUaSymbolPublishing.UI.Model;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions
{
	sealed internal class ChangeEventIdTreeTableNodeAction : AbstractTreeTableNodeAction, IUndoableAction
	{
		private readonly string _stOldEventId;
		private readonly string _stNewEventId;
		private readonly OpcUaSymbolPublishingPresenter _presenter;

		/// <summary>
		/// Returns null when the ids are equal or both are null or empty. For example, "A" to "A"
		/// or "" to null gives no action, while "A" to "" does.
		/// </summary>
		internal static IUndoableAction CreateAction( EventsTreeTableNode node, string value, ITreeTableModel model, OpcUaSymbolPublishingPresenter presenter )
		{
			IUndoableAction action = null;

			var newName = value;
			var oldName = node.Event.EventId;
			if( ( !string.IsNullOrEmpty( oldName ) && string.IsNullOrEmpty( newName ) ) //defined --> undefined
				|| ( string.IsNullOrEmpty( oldName ) && !string.IsNullOrEmpty( newName ) ) //undefined --> defined
				|| ( !string.IsNullOrEmpty( oldName ) && !string.IsNullOrEmpty( newName ) && !newName.Equals( oldName ) ) ) //defined --> defined
			{
				action = new ChangeEventIdTreeTableNodeAction( model as EventsTreeTableModel, node.Event.Id, oldName, newName, presenter );
			}

			return action;
		}

		private ChangeEventIdTreeTableNodeAction( EventsTreeTableModel model, int iEventId, string stOldEventId, string stNewEventId, OpcUaSymbolPublishingPresenter presenter )
			:base( model, iEventId )
		{
			this._stOldEventId = stOldEventId;
			this._stNewEventId = stNewEventId;
			this._presenter = presenter;
		}

		public string Description
		{
			get { return string.Format( Strings.ChangeEventIdTreeTableNodeAction_Description, _stOldEventId, _stNewEventId ); }
		}


		public object Undo()
		{
			return SetEventId( _stOldEventId );
		}

		public object Redo()
		{
			return SetEventId( _stNewEventId );
		}

		/// <summary>
		/// If the row can no longer be found, nothing changes, but the action is still returned as
		/// the view position.
		/// </summary>
		private ITreeTableViewPositionDescription SetEventId( string stEventId )
		{
			var node = FindAffectedNode() as EventsTreeTableNode;
			if( node != null )
			{
				_presenter.ChangeEventId( node, (EventsTreeTableModel)_model, stEventId );
			}

			return this;
		}

		protected override int AffectedColumn { get { return EventsTreeTableModel.COLUMNIDX_ID; } }
	}
}
