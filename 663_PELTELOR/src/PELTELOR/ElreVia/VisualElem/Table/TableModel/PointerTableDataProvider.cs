/*
 * Presents a pointer as a table by passing the table size, index and column queries to a provider
 * for the pointed-to type. The variable name is passed on with ^ appended, so that provider builds
 * dereferenced column names. SetType stores only the base type. The inner provider is created on
 * first query from the name and context set at that moment, then cached, so names or contexts set
 * later do not reach it.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
    internal sealed class PointerTableDataProvider : AbstractTableDataProvider
    {

    #region Member vars
        private IType _baseType;
        private ITableDataProvider _baseTypeTableDataProvider;
    #endregion

    #region ITableModel members
        public override void SetType(IType type)
        {
            Debug.Assert(type is IPointerType, "No IArrayType passed");
            IPointerType ptrType = (IPointerType)type;
            _baseType = ptrType.Base;
        }
        /// <summary>
        /// Created on first use, e.g. variable pData gives a provider for pData^; SetType does not
        /// reset it, so a later type change keeps the earlier provider.
        /// </summary>
        private ITableDataProvider BaseTypeTableDataProvider
        {
            get
            {
                if (null == _baseTypeTableDataProvider)
                {
                    string variableName = string.Format("{0}^", GetVariableName());
                    _baseTypeTableDataProvider = TableDataProviderFactory.Instance.getTableDataProvider(_baseType, VisualizationContext, variableName);
                }
                return _baseTypeTableDataProvider;
            }
        }
        public override IIntegerExpression FirstRowIndex
        {
            get
            {
                return BaseTypeTableDataProvider.FirstRowIndex;
            }
        }
        public override IIntegerExpression FirstColumnIndex
        {
            get
            {
                return BaseTypeTableDataProvider.FirstColumnIndex;
            }
        }
        public override IIntegerExpression ColumnCount
        {
            get
            {
                return BaseTypeTableDataProvider.ColumnCount;
            }
        }
        public override IIntegerExpression RowCount
        {
            get
            {
                return BaseTypeTableDataProvider.RowCount;
            }
        }
        public override string GetColumnName(int iColumnIndex, bool bFullyQualified)
        {
            return BaseTypeTableDataProvider.GetColumnName(iColumnIndex, bFullyQualified);
        }
        public override TypeClass GetColumnType(int iColumnIndex)
        {
            return BaseTypeTableDataProvider.GetColumnType(iColumnIndex);
        }
        public override bool HasBaseType()
        {
            return BaseTypeTableDataProvider.HasBaseType();
        }
    #endregion
    }
}
