/*
 * Raised when overlay is not available in online mode. Both constructors use the same localized
 * message, and one also records the causing exception as InnerException.
 */
using System;


namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Exception class for Overlay during online mode.
    /// </summary>
    [Serializable]
    public class OverlayOnlineModeNotSupportedException : ApplicationException
    {
        public OverlayOnlineModeNotSupportedException(System.Exception innerEx)
            : base(Strings.Overlay_Onlinemode_NotAvailable, innerEx)
        {
        }


        public OverlayOnlineModeNotSupportedException()
            : base(Strings.Overlay_Onlinemode_NotAvailable)
        {
        }
    }
}
