/*
 * Records adding a batch of existing mapped symbols as one undoable step. Redo passes each symbol
 * to the presenter's AddSymbol and Undo passes each to RemoveSymbol, in list order both times. The
 * first symbol of the batch supplies the id that the base class uses to find and focus the tree
 * node, in column 0.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Domain;
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;
using ELREVIA.OpcUaSymbolPublishing.UI.Model;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions
{
    /// <summary>
    /// This action adds existing symbols to the published symbols.
    /// </summary>
    internal sealed class AddExistingSymbolsAction : AbstractTreeTableNodeAction, IUndoableAction
    {
        #region Fields

        /// <summary>
        /// The corresponding symbols.
        /// </summary>
        private readonly List<SymbolMappedToExisting> _symbols;

        /// <summary>
        /// The presenter to modify.
        /// </summary>
        private readonly OpcUaSymbolPublishingPresenter _presenter;

        #endregion


        #region Construction

        /// <summary>
        /// The symbols are copied into a private list, so later changes to the caller's sequence do
        /// not change what Undo and Redo replay. An empty sequence makes FirstOrDefault yield null,
        /// which gives the base an id of -1 for node lookup.
        /// </summary>
        internal AddExistingSymbolsAction(OpcUaSymbolPublishingPresenter presenter, SymbolsTreeTableModel model, IEnumerable<SymbolMappedToExisting> symbols)
            : base(model, (null != symbols) ? symbols.FirstOrDefault() : null)
        {
            _presenter = presenter;
            _symbols = new List<SymbolMappedToExisting>();
            _symbols.AddRange(symbols);
        }

        #endregion


        #region IUndoableAction

        public string Description
        {
            get
            {
                return Strings.AddExistingSymbolsAction_Description;
            }
        }

        public object Undo()
        {
            foreach (var symbol in _symbols)
            {
                _presenter.RemoveSymbol(symbol);
            }

            // Returns the action itself as its tree/table position description, so its Select can
            // focus the first symbol's node.
            return this;
        }

        public object Redo()
        {
            foreach (var symbol in _symbols)
            {
                _presenter.AddSymbol(symbol);
            }

            return this;
        }

        protected override int AffectedColumn
        {
            get { return 0; }
        }

        #endregion
    }
}
