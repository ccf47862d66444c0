namespace PELTELOR.ElreVia.VisualElem.Table.VisualEditActions
{
    /// <summary>
    /// Interface of an action that operates on a ColumnConfiguration.
    /// The inplementing classes encapsulate the actions performed
    /// when drawing actual objects on the visualization or when pasting
    /// them.
    /// </summary>
    interface IColumnAction
    {
        /// <summary>
        /// Executes this action, e.g. draws an element on the visualization or
        /// pastes an element into the column configuration.
        /// </summary>
        /// <param name="owner">Owner of the newly created GenericVisualElem.</param>
        /// <param name="columnConfiguration">Already existing ColumnConfiguration.</param>
        /// <param name="newSubelements">The new subelements.</param>
        ColumnConfiguration Execute(GenericVisualElem owner, 
            ColumnConfiguration columnConfiguration, System.Collections.Hashtable newSubelements);
    }
}
