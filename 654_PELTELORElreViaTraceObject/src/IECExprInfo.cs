/*
 * Wraps a language model expression info object in this package's interface, and each property
 * read is forwarded to the wrapped instance.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TraceObject
{
    class IECExprInfo : IIECExprInfo
    {
        internal IECExprInfo(LanguageModelUtilities.IIECExprInfo iecExprInfo)
        {
            _iecExprInfo = iecExprInfo;
        }
        #region IIECExprInfo Members

        public IType Type
        {
            get { return _iecExprInfo.Type; }
        }

        public IVariable Var
        {
            get { return _iecExprInfo.Var; }
        }

        public bool IsBitAccess
        {
            get { return _iecExprInfo.IsBitAccess; }
        }

        public bool IsProperty
        {
            get { return _iecExprInfo.IsProperty; }
        }

        public string PropertyMonitor
        {
            get { return _iecExprInfo.PropertyMonitor; }
        }
        #endregion

        /// <summary>
        /// Set once in the constructor without a null check, so a null argument shows up only at
        /// the first property read.
        /// </summary>
        private readonly LanguageModelUtilities.IIECExprInfo _iecExprInfo;
    }
}
