using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
    /// <summary>
    /// Creates the table data provider of a type (the table element's data array, its elements and the types they
    /// point to): an array's, a pointer's, a structure's or enumeration's, or a base type's, each set to the type,
    /// the visualization and the variable it shows. Written from its callers (the providers and the data variable
    /// evaluator).
    /// </summary>
    internal sealed class TableDataProviderFactory
    {
        internal static readonly TableDataProviderFactory Instance = new TableDataProviderFactory();

        private TableDataProviderFactory()
        {
        }

        internal ITableDataProvider getTableDataProvider(IType type, VisualizationContext context, string stVariableName)
        {
            ITableDataProvider provider;
            if (type is IArrayType)
            {
                provider = new ArrayTableDataProvider();
            }
            else if (type is IPointerType)
            {
                provider = new PointerTableDataProvider();
            }
            else if (type is IUserdefType)
            {
                provider = new UserDefTableDataProvider();
            }
            else
            {
                provider = new BaseTableDataProvider();
            }
            provider.SetVisualizationContext(context);
            provider.SetVariableName(stVariableName);
            provider.SetType(type);
            return provider;
        }
    }

    /// <summary>
    /// The table data of a structure (one row, a column per member, named ".member") or of an enumeration (one
    /// column, the variable itself, whose values are the enumeration's).
    /// </summary>
    internal sealed class UserDefTableDataProvider : AbstractTableDataProvider
    {
        private IUserdefType _type;
        private ISignature _signature;
        private readonly List<IVariable> _members = new List<IVariable>();

        public override void SetType(IType type)
        {
            _type = (IUserdefType)type;
            _members.Clear();
            _signature = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(_type.SignatureId);
            if (_signature != null && !IsEnum())
            {
                _members.AddRange(_signature.All);
            }
        }

        /// <summary>Whether the type is an enumeration: its values are no members, so no column name is prefixed with a dot.</summary>
        internal bool IsEnum()
        {
            return _signature != null && _signature.GetFlag(SignatureFlag.VotedEnum);
        }

        public override IIntegerExpression FirstRowIndex
        {
            get { return new IntegerExpression("0", 0); }
        }

        public override IIntegerExpression FirstColumnIndex
        {
            get { return new IntegerExpression("0", 0); }
        }

        public override IIntegerExpression ColumnCount
        {
            get
            {
                int nCount = IsEnum() ? 1 : _members.Count;
                return new IntegerExpression(nCount.ToString(), nCount);
            }
        }

        public override IIntegerExpression RowCount
        {
            get { return new IntegerExpression("1", 1); }
        }

        public override string GetColumnName(int iColumnIndex, bool bFullyQualified)
        {
            if (IsEnum())
            {
                return bFullyQualified ? GetVariableName() : String.Empty;
            }
            string stMember = "." + _members[iColumnIndex].OrgName;
            return bFullyQualified ? GetVariableName() + stMember : stMember;
        }

        public override TypeClass GetColumnType(int iColumnIndex)
        {
            return IsEnum() ? _type.Class : _members[iColumnIndex].Type.Class;
        }

        public override bool HasBaseType()
        {
            return IsEnum();
        }
    }
}
