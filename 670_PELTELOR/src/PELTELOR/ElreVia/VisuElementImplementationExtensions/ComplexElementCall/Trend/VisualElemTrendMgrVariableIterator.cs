/*
 * Exposes a fixed array of trace-manager variables through the index-based iterator interface that
 * trend drawing code reads. The array is handed in once at construction and never copied or
 * changed here. Callers are expected to ask HasVariables first, then GetCount, then fetch entries
 * by index with GetVariable. Each fetched entry is wrapped in a new TraceMgrVariable adapter,
 * which converts the stored type to the interface type the iterator returns.
 */
namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.ComplexElementCall.Trend
{
    using PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace.Iterator;
    using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;

    //------------------------------------------------------------------------------
    /// <summary>
    /// Iterator für die VisuTraceMgr_VariablTrend.
    /// Der Iterator liefert VisuTrendMgr_Variable.
    /// </summary> 
    //------------------------------------------------------------------------------
    class VisualElemTrendMgrVariableIterator : ITraceMgrVariableIterator
    {
        #region Members

        /// <summary>
        /// May be null when there is nothing to iterate; HasVariables reports exactly this case.
        /// </summary>
        private PELTELOR.ElreVia.VisualElem.ITraceMgrVariable[] _variables;

        #endregion

        #region Constructors

        //------------------------------------------------------------------------------
        /// <summary>
        /// Konstruktor
        /// <param name="variables">Die zu iterierenden Variablen</param> 
        /// </summary> 
        //------------------------------------------------------------------------------
        internal VisualElemTrendMgrVariableIterator(PELTELOR.ElreVia.VisualElem.ITraceMgrVariable[] variables)
        {
            // Keeps the caller's array reference, so later changes to that array show through the
            // iterator.
            _variables = variables;
        }
        #endregion

        #region ITraceMgrVariableIterator Members

        //------------------------------------------------------------------------------
        /// <summary>
        /// Liefert das Flag, ob überhaupt Variablen zum Iterieren da sind.
        /// </summary> 
        //------------------------------------------------------------------------------
        public bool HasVariables()
        {
            // Only null counts as "no variables"; an empty array still returns true, with GetCount
            // then giving 0.
            return _variables != null;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Liefert die Anzahl der Variablen.
        /// </summary> 
        //------------------------------------------------------------------------------
        public int GetCount()
        {
            // Precondition: HasVariables is true, because a null array makes this access throw
            // NullReferenceException.
            return _variables.Length;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Liefert die Variable an der Position iIndex
        /// </summary> 
        //------------------------------------------------------------------------------
        public ITraceMgrVariable GetVariable(int iIndex)
        {
            // Index must lie in 0..GetCount()-1, or the array access throws; each call builds a
            // new wrapper, so two calls with the same index return different objects.
            return new PELTELOR.ElreVia.VisuElementImplementationExtensions.Trend.TraceMgrVariable(_variables[iIndex]);
        }
        #endregion
    }
}
