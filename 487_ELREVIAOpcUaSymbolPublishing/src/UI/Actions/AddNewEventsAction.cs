/*
 * Undoable action that adds a batch of published events. Undo removes the whole batch through the
 * presenter, and Redo adds it again. Both return the action itself. The base gets the first event,
 * or null for an empty batch, and the name column is the affected position.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Domain.Events;
using ELREVIA.OpcUaSymbolPublishing.Resources;
using ELREVIA.OpcUaSymbolPublishing.UI.Model;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions
{
	sealed internal class AddNewEventsAction : AbstractTreeTableNodeAction, IUndoableAction
	{
		private readonly IEnumerable<PublishedEvent> _events;
		private readonly OpcUaSymbolPublishingPresenter _presenter;

		internal AddNewEventsAction( OpcUaSymbolPublishingPresenter presenter, EventsTreeTableModel model, IEnumerable<PublishedEvent> events )
			: base( model, events.FirstOrDefault() )
		{
			this._presenter = presenter;
			this._events = events;
		}

		public string Description { get { return Strings.AddNewEventsAction_Description; } }

		public object Undo()
		{
			_presenter.RemoveEvents( _events );
			return this;
		}

		public object Redo()
		{
			_presenter.AddEvents( _events );
			return this;
		}

		protected override int AffectedColumn { get { return EventsTreeTableModel.COLUMNIDX_NAME; } }
	}
}
