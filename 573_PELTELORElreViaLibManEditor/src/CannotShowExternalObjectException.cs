using System;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Exception class unmodal dialog can not be opened
    /// </summary>
    public sealed class CannotShowExternalObjectException : Exception
    {
        /// <summary> Constructor </summary>
        public CannotShowExternalObjectException()
            : base(Strings.CannotOpenEditor_ExternalObject)
        {
        }
    }
}
