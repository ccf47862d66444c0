namespace VisuUtilities
{
    using PELTELOR.ElreVia.Core.Objects;

    internal static class VisualObjectConstants
    {
        /// <summary>
        /// The total number of fonts possible for a Visualization.
        /// </summary>
        internal const int TOTAL_NUMBER_OF_FONTS = 10;

        /// <summary>
        /// The initial size of array of fontrows (FOR LOOP) to be generated
        /// </summary>
        internal const int INITIAL_NUMBER_OF_FONTROWS = 4;
    }
}
