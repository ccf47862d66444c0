using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
    // exemplary implementation which deals with base types
    internal sealed class BaseTableDataProvider : AbstractTableDataProvider
    {
    #region Member vars
        /// <summary>
        /// A single scalar shown as one cell at position 0,0. The column name is the variable name
        /// itself.
        /// </summary>
        private IType _type;
    #endregion

    #region ITable members
        /// <summary>
        /// Index of first row (e. g. 'ARRAYVAR[ROW_INDEX,COLUMN_INDEX]' -> ROW_INDEX
        /// NULL if not applicable
        /// </summary>
        public override IIntegerExpression FirstRowIndex
    {
        get
        {
            return new IntegerExpression("0", 0);
        }
    }
        /// <summary>
        /// Index of first column (e. g. 'ARRAYVAR[ROW_INDEX,COLUMN_INDEX]' -> COLUMN_INDEX
        /// NULL if not applicable
        /// </summary>
        public override IIntegerExpression FirstColumnIndex
        {
            get
            {
                return new IntegerExpression("0", 0);
            }
        }
        /// <summary>
        /// Total number of columns (e. g. 'ARRAYVAR[1..ROW_COUNT,1..COLUMN_COUNT] -> COLUMN_COUNT
        /// </summary>
        public override IIntegerExpression ColumnCount
        {
            get
            {
                return new IntegerExpression("1", 1);
            }
        }
        /// <summary>
        /// Total number of rows (e. g. 'ARRAYVAR[1..ROW_COUNT,1..COLUMN_COUNT] -> ROW_COUNT
        /// </summary>
        public override IIntegerExpression RowCount
        {
            get
            {
                return new IntegerExpression("1", 1);
            }
        }
    #endregion

    #region ITableModel members
        public override void SetType(IType type)
        {
            _type = type;
        }

        public override string GetColumnName(int iColumnIndex, bool bFullyQualified)
        {
            return GetVariableName();
        }
        public override TypeClass GetColumnType(int iColumnIndex)
        {
            return _type.Class;
        }
        public override bool HasBaseType()
        {
            return true;
        }
        /// <summary>
        /// Not an array, but the type is still returned so callers can learn the scalar type.
        /// </summary>
        public override bool IsArray(out int iCountDimensions, out IType baseType)
        {
            iCountDimensions = 0;
            baseType = _type;
            return false;
        }
    #endregion
    }
}
