namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    /// <summary>
    /// Indicator if a PLC-Variable or a PLC-Parameter is selected.
    /// </summary>
    public enum ESignal
        : byte
    {
        /// <summary>
        /// The default, zero value selects a PLC variable.
        /// </summary>
        Variable,
        Parameter
    }
}
