/*
 * Adapts an array of element-level trace variables to the visualization trace iterator. It keeps
 * the init parameters, the element and the owning trace call so that each wrapped variable can be
 * built from them.
 */
using PELTELOR.ElreVia.Core.Components;
using VisualElem = PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace.Iterator
{
    internal sealed class VisualElemTraceMgrVariableIterator : ITraceMgrVariableIterator
    {
        #region Private Members

        private VisualElem.ITraceMgrVariable[] _tmvl;
        private IComplexElementCallInitializeParameters _initParams;
        private VisualElem.IVisualElem _visualElem;
        private TraceComplexElementCall2 _traceComplexElementCall2;

        #endregion

        #region Internal Methods

        internal VisualElemTraceMgrVariableIterator(VisualElem.ITraceMgrVariable[] tmvl, IComplexElementCallInitializeParameters initParams, VisualElem.IVisualElem visualElem, TraceComplexElementCall2 traceComplexElementCall2)
        {
            this._tmvl = tmvl;
            this._initParams = initParams;
            this._visualElem = visualElem;
            this._traceComplexElementCall2 = traceComplexElementCall2;
        }

        #endregion

        #region Implementation of ITraceMgrVariableIterator

        /// <summary>
        /// GetCount and GetVariable index the array without a null check, so callers need this to
        /// return true first.
        /// </summary>
        public bool HasVariables()
        {
            return null != this._tmvl;
        }

        public int GetCount()
        {
            return this._tmvl.Length;
        }

        public VisuInterfaceExtensions.Trace.ITraceMgrVariable GetVariable(int iIndex)
        {
            // Builds a new wrapper on every call, passing null as the second argument.
            return new VisuElementImplementationExtensions.Trace.TraceMgrVariable(this._tmvl[iIndex], null, this._initParams, this._visualElem, this._traceComplexElementCall2);
        }

        #endregion
    }
}
