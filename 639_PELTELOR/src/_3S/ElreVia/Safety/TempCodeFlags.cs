namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Temporary code flags (used by Xview code generation)
    /// </summary>
    public enum TempCodeFlags
    {
        /// <summary>
        /// Code is generated for remote safe device
        /// </summary>
        XViewOnly = unchecked((int)0xC0000000)
    }
}
