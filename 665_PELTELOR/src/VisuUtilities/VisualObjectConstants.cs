/*
 * Two font count constants: ten fonts in total and four initial font rows.
 */
namespace VisuUtilities
{
    static class VisualObjectConstants
    {
        internal const int TOTAL_NUMBER_OF_FONTS = 10;
        internal const int INITIAL_NUMBER_OF_FONTROWS = 4;
    }
}
