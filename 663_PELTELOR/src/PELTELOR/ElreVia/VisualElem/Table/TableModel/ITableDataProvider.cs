using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
    /// <summary>
    /// Interface for models which can extract their data from a type and initialize themselves accordingly.
    /// </summary>
    interface ITableDataProvider : ITableModel
    {
        /// <summary>
        /// Sets the type represented by this model.
        /// </summary>
        /// <param name="type">The type.</param>
        void SetType(IType type);

        /// <summary>
        /// Sets the needed variable context, which is needed to resolve expressions.
        /// </summary>
        /// <remarks>
        /// Is called after <see cref="SetType"/> has already been called.
        /// </remarks>
        /// <param name="context">The context.</param>
        void SetVisualizationContext(VisualizationContext context);

        /// <summary>
        /// Sets the name of the variable that refers to this model. The model might use the
        /// variable name to refer to a table module in which the variable is declared.
        /// </summary>
        /// <param name="aName">The fully qualified name of the variable.</param>
        void SetVariableName(String aName);
    }
}
