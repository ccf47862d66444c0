namespace _3S.ELREVIA.LadderEditor.Controls
{
    /// <summary>
    /// Zoomrichtung innerhalb des LDEditors
    /// </summary>
    public enum ZoomDirection
    {
        /// <summary>
        /// Näher ran (größer)
        /// </summary>
        Down,
        /// <summary>
        /// Weiter weg (kleiner)
        /// </summary>
        Up,
        /// <summary>
        /// Damit wird zur standardzoomstufe zurückgekehrt.
        /// </summary>
        None
    }
}
