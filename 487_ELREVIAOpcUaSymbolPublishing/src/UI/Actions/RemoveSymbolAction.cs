/*
 * Records removing one published symbol as an undoable step: Redo passes the symbol to the
 * presenter's RemoveSymbol and Undo passes it to AddSymbol. The symbol also supplies the id that
 * the base class uses to find and focus the symbol's node, in column 0.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;
using ELREVIA.OpcUaSymbolPublishing.UI.Model;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions
{
    /// <summary>
    /// This action removes a symbol from the published symbols.
    /// </summary>
    internal sealed class RemoveSymbolAction : AbstractTreeTableNodeAction, IUndoableAction
    {
        #region Fields

        /// <summary>
        /// The corresponding symbol.
        /// </summary>
        private readonly PublishedSymbol _symbol;

        /// <summary>
        /// The presenter to modify.
        /// </summary>
        private readonly OpcUaSymbolPublishingPresenter _presenter;

        #endregion


        #region Construction

        internal RemoveSymbolAction(OpcUaSymbolPublishingPresenter presenter, SymbolsTreeTableModel model, PublishedSymbol symbol)
            : base(model, symbol)
        {
            _presenter = presenter;
            _symbol = symbol;
        }

        #endregion


        #region IUndoableAction

        public string Description
        {
            get
            {
                return string.Format(Strings.DeleteSymbolAction_Description, _symbol.Name);
            }
        }

        public object Undo()
        {
            _presenter.AddSymbol(_symbol);
            // Returns the action itself as the position, so its Select can focus the node of the
            // restored symbol.
            return this;
        }

        public object Redo()
        {
            _presenter.RemoveSymbol(_symbol);
            return this;
        }

        protected override int AffectedColumn
        {
            // Column 0 is the column that Select scrolls into view and puts into edit mode for
            // this symbol's row.
            get { return 0; }
        }

        #endregion
    }
}
