namespace VisuUtilities
{
    /// <summary>
    /// Constants for initialisation of visualisation objects.
    /// </summary>
    internal static class VisualObjectConstants
    {
        /// <summary>Number of fonts that can be used in a visualisation object, e.g. by overwriting a member of the format VisuStructFont</summary>
        internal const int TOTAL_NUMBER_OF_FONTS = 10;

        /// <summary>Initial number of rows in the array that stores fonts.</summary>
        internal const int INITIAL_NUMBER_OF_FONTROWS = 4;
    }
}
