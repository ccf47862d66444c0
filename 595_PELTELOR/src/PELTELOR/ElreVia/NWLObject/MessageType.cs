namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// This enumeration holds all possible message types that may occur in 
    /// compilers.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Ordered by increasing severity, ending with Assertion.
        /// </summary>
        Information, 
        Warning, 
        Error, 
        CriticalError, 
        Assertion
    };
}
