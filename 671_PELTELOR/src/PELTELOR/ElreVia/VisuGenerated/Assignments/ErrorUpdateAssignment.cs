/*
 * Stores a numeric error code on an update assignment that otherwise carries no value, path or
 * identifiers, so a later reader of ErrorCode can tell which failure produced it.
 */
using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    [TypeGuid("{B7F29C4F-D383-4202-A8F4-FC8DED75FC9A}")]
    internal sealed class ErrorUpdateAssignment : UpdateAssignment, IErrorUpdateAssignment
    {
        private UInt32 _uiErrorCode = 0;

        internal UInt32 ErrorCode 
        { 
            get { return _uiErrorCode; } 
        }

        #region IErrorUpdateAssignment Members

        public void Initialize(UInt32 uiErrorCode, long lSourcePosition, IVisualizationData visualizationData)
        {
            // Only the visualization data and source position reach the base; the error code is
            // stored after base initialization.
            Initialize(0, 0, null, visualizationData, false, lSourcePosition, string.Empty);
            _uiErrorCode = uiErrorCode;
        }

        #endregion
    }
}
