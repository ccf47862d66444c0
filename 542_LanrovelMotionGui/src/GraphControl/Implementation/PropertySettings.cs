/*
 * Supplies the maximum text length for edit text boxes: 20 plus 2, which gives 22.
 */
namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    public static class PropertySettings
    {
        private const int MaximumTextInTextboxEditControls = 20;

        public static int TextBoxMaxLength
        {
            get { return MaximumTextInTextboxEditControls + 2; }
        }
    }
}
