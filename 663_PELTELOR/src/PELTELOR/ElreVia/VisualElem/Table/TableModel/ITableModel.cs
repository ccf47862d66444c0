using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
    /// <summary>
    /// Interface which must be provided by any table model.
    /// </summary>
    interface ITableModel
    {
        /// <summary>
        /// Gets the name of the column.
        /// </summary>
        /// <param name="iColumnIndex">The column index.</param>
        /// <param name="bFullyQualified">if set to <c>true</c>, column is fully qualified.</param>
        String GetColumnName(int iColumnIndex, bool bFullyQualified);

        /// <summary>
        /// Gets the type class of the column with the given column index.
        /// </summary>
        /// <param name="iColumnIndex">Column index.</param>
        TypeClass GetColumnType(int iColumnIndex);

        /// <summary>
        /// Asks whether the type has a base type.
        /// </summary>
        bool HasBaseType();

        /// <summary>
        /// Gets the array bounds.
        /// </summary>
        ArrayBound[] GetArrayBounds();

        /// <summary>
        /// Determines whether the container is an array and, if it is, 
        /// returns the dimension, the element type.
        /// </summary>
        /// <param name="iCountDimensions">The dimension</param>
        /// <param name="baseType">Type of the element.</param>
        /// <returns>
        ///   <c>true</c> if the container described by this instance is an array
        ///  otherwise, <c>false</c>.
        /// </returns>
        bool IsArray(out int iCountDimensions, out IType baseType);

        /// <summary>
        /// Gets the first row index.
        /// </summary>
        /// <value>The first row index.</value>
        IIntegerExpression FirstRowIndex { get; }

        /// <summary>
        /// Gets the first column index.
        /// </summary>
        /// <value>The first column index.</value>
        IIntegerExpression FirstColumnIndex { get; }

        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        /// <value>The number of columns.</value>
        IIntegerExpression ColumnCount { get; }

        /// <summary>
        /// Gets the number of rows.
        /// </summary>
        /// <value>The number of rows.</value>
        IIntegerExpression RowCount { get; }
    }
}
