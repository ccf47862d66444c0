/*
 * Shared base for table data providers: it holds the visualization context and variable name that
 * callers set before any query, and leaves table size, indices and column details to subclasses.
 * The context must be assigned through SetVisualizationContext before the protected
 * VisualizationContext property is read, or that read throws. Subclasses build column names from
 * the stored variable name and use IsBaseDataType to decide whether an element is shown directly.
 * IsArray and GetArrayBounds default to the non-array answer.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
    internal abstract class AbstractTableDataProvider : ITableDataProvider, ITableModel
    {
        #region fields
        /// <summary>
        /// Type classes treated as scalar cells. Membership decides whether ArrayTableDataProvider
        /// shows an element itself or descends into a structured, pointer or nested array type, so
        /// adding a class here changes that branching.
        /// </summary>
        private static readonly TypeClass[] BASE_DATA_TYPES = new TypeClass[] { 
            TypeClass.BOOL, TypeClass.BIT,
            TypeClass.BYTE, TypeClass.WORD, TypeClass.DWORD, TypeClass.LWORD,
            TypeClass.SINT, TypeClass.INT, TypeClass.DINT, TypeClass.LINT,
            TypeClass.USINT, TypeClass.UINT, TypeClass.UDINT, TypeClass.ULINT,
            TypeClass.REAL, TypeClass.LREAL,
            TypeClass.STRING, TypeClass.WSTRING,
            TypeClass.TIME, TypeClass.DATE, TypeClass.ENUM, TypeClass.LTIME, TypeClass.DT, TypeClass.TOD,
            TypeClass.LDATE, TypeClass.LDT, TypeClass.LTOD
            };

        /// <summary>
        /// Stays null until SetVisualizationContext runs and is read only through the guarded
        /// property below.
        /// </summary>
        private VisualizationContext _context = null;
        /// <summary>
        /// Not validated: it may stay null, and StringBuilder.Append(null) then adds nothing to the
        /// start of a column name.
        /// </summary>
        private string _variableName = null;
        #endregion

        #region ITableModel members
        /// <summary>
        /// Index of first row (e. g. 'ARRAYVAR[ROW_INDEX,COLUMN_INDEX]' -> ROW_INDEX
        /// NULL if not applicable
        /// </summary>
        public abstract IIntegerExpression FirstRowIndex { get; }
        /// <summary>
        /// Index of first column (e. g. 'ARRAYVAR[ROW_INDEX,COLUMN_INDEX]' -> COLUMN_INDEX
        /// NULL if not applicable
        /// </summary>
        public abstract IIntegerExpression FirstColumnIndex { get; }
        /// <summary>
        /// Total number of columns (e. g. 'ARRAYVAR[1..ROW_COUNT,1..COLUMN_COUNT] -> COLUMN_COUNT
        /// </summary>
        public abstract IIntegerExpression ColumnCount { get; }
        /// <summary>
        /// Total number of rows (e. g. 'ARRAYVAR[1..ROW_COUNT,1..COLUMN_COUNT] -> ROW_COUNT
        /// </summary>
        public abstract IIntegerExpression RowCount { get; }
        /// <summary>
        /// Subclasses keep the type given here and every other query reads it, so this must be
        /// called before them.
        /// </summary>
        public abstract void SetType(IType type);
        public abstract string GetColumnName(int iColumnIndex, bool bFullyQualified);
        public abstract TypeClass GetColumnType(int iColumnIndex);
        public abstract bool HasBaseType();

        #endregion

        #region implementation of ITableau
        /// <summary>
        /// Null is rejected, so once set the context can only be replaced by another non-null
        /// context.
        /// </summary>
        public void SetVisualizationContext(VisualizationContext context)
        {
            if (null == context)
            {
                throw new ArgumentNullException("context");
            }
            _context = context;
        }
        /// <summary>
        /// Throws InvalidOperationException when read before SetVisualizationContext instead of
        /// handing subclasses a null context.
        /// </summary>
        protected VisualizationContext VisualizationContext
        {
            get
            {
                if (null == _context)
                {
                    throw new InvalidOperationException("VisualizationContext not yet assigned");
                }
                return _context;
            }
        }
        /// <summary>
        /// Accepts null or empty; subclasses use this name as the prefix of column names and to
        /// find the signature that declares the variable.
        /// </summary>
        public void SetVariableName(string aName)
        {
            _variableName = aName;
        }
        protected string GetVariableName()
        {
            return _variableName;
        }

        /// <summary>
        /// Default for non-array providers: there are no bounds to report.
        /// </summary>
        public virtual ArrayBound[] GetArrayBounds()
        {
            return null;
        }
        /// <summary>
        /// Default answer for non-arrays: zero dimensions, no base type and false.
        /// </summary>
        public virtual bool IsArray(out int iCountDimensions, out IType baseType)
        {
            iCountDimensions = 0;
            baseType = null;

            return false;
        }
        #endregion

        #region helpers

        /// <summary>
        /// Linear search over BASE_DATA_TYPES that returns false for any class not listed.
        /// </summary>
        public static bool IsBaseDataType(TypeClass aType)
        {
            bool isBaseType = false;
            foreach (TypeClass cur in BASE_DATA_TYPES)
            {
                if (aType == cur)
                {
                    isBaseType = true;
                    break;
                }
            }
            return isBaseType;
        }
        #endregion

        #region Integer expr

        /// <summary>
        /// Immutable pair of an expression's text and its evaluated value, for example ("0", 0) or
        /// a range text such as "9 - 0 + INT#1" with 10.
        /// </summary>
        internal class IntegerExpression : IIntegerExpression
        {
            #region IIntegerExpression Members
            public IntegerExpression(string expression, int value)
            {
                this.Value = value;
                this.Expression = expression; 
            }
            public int Value { get; private set; }
            public string Expression { get; private set; }
            #endregion
        }

        #endregion

    }
}
