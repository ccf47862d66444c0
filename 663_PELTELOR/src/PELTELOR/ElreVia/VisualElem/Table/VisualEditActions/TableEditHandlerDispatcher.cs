using PELTELOR.ElreVia.VisualElem.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.VisualEditActions
{
    /// <summary>
    /// This class is a dispatcher that chooses for the table visual element
    /// and a given mouse position or a given user action a specialized
    /// edit action handler.
    /// </summary>
    internal sealed class TableEditHandlerDispatcher : VisualElemEditHandlerDispatcher
    {
        /// <summary>
        /// The owner of all the visual element object.
        /// </summary>
        private GenericVisualElem _owner;
        /// <summary>
        /// The visual element that belongs to to the visual of the table.
        /// This object is responsible for showing the content of the table
        /// element in the visualization.
        /// </summary>
        private GenericVisualElem.VisualTableElem _visualTableElem;


        /// <summary>
        /// Trivial ctor.
        /// </summary>
        /// <param name="owner">We need the owner to get
        /// the model to access the visual element graph.</param>
        /// <param name="visualTableElem">We need the visual element to get
        /// access to the visualizations.</param>
        internal TableEditHandlerDispatcher(
            GenericVisualElem owner,
            GenericVisualElem.VisualTableElem visualTableElem)
        {
            _owner = owner;
            _visualTableElem = visualTableElem;
        }


        /// <summary>
        /// Gets an array with all known edit handler for the table visual element.
        /// </summary>
        /// <returns>An array with all available edit handlers.</returns>
        protected override IVisualElemEditHandler[] GetVisualElemEditHandler()
        {
            // A new set of handlers is created on every call, each one bound to the same owner and
            // table visual. The order of this array is the order the base dispatcher sees them in.
            return new IVisualElemEditHandler[]
                {
                    new TableColumnResizeHandler(_owner, _visualTableElem),
                    new TableColumnDeleteHandler(_owner, _visualTableElem),
                    new TableColumnCopyHandler(_owner, _visualTableElem),
                    new TableColumnMoveHandler(_owner, _visualTableElem),
                };
        }
    }
}
