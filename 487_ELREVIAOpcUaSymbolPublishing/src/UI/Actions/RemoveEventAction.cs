/*
 * Records removing one published event as an undoable step: Redo passes the event to the
 * presenter's RemoveEvent and Undo passes it to AddEvent. The event also supplies the id that the
 * base class uses to find and focus the event's node, in column 1.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Domain;
using ELREVIA.OpcUaSymbolPublishing.Domain.Events;
using ELREVIA.OpcUaSymbolPublishing.UI.Model;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions
{
    /// <summary>
    /// This action removes an event from the published events.
    /// </summary>
    internal sealed class RemoveEventAction : AbstractTreeTableNodeAction, IUndoableAction
    {
        #region Fields

        /// <summary>
        /// The corresponding event.
        /// </summary>
        private readonly PublishedEvent _event;

        /// <summary>
        /// The presenter to modify.
        /// </summary>
        private readonly OpcUaSymbolPublishingPresenter _presenter;

        #endregion


        #region Construction

        internal RemoveEventAction(OpcUaSymbolPublishingPresenter presenter, EventsTreeTableModel model, PublishedEvent @event)
            : base(model, @event)
        {
            _presenter = presenter;
            _event = @event;
        }

        #endregion


        #region IUndoableAction

        public string Description
        {
            get
            {
                return string.Format(Strings.DeleteEventAction_Description, _event.EventId);
            }
        }

        public object Undo()
        {
            _presenter.AddEvent(_event);
            // Returns the action itself as the position, so its Select can focus the node of the
            // restored event.
            return this;
        }

        public object Redo()
        {
            _presenter.RemoveEvent(_event);
            return this;
        }

        protected override int AffectedColumn
        {
            // Column 1 is the column that Select scrolls into view and puts into edit mode for
            // this event's row.
            get { return 1; }
        }

        #endregion
    }
}
