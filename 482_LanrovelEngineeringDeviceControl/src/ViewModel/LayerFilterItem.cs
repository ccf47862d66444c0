/*
 * Pairs an integer layer value with display text; ToString returns the text, so a list control
 * bound to these items shows the label.
 */
namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel
{
    public class LayerFilterItem
    {
        public LayerFilterItem(int value, string text)
        {
            this.Value = value;
            this.Text = text;
        }

        public int Value { get; }

        public string Text { get; }

        public override string ToString()
        {
            return this.Text;
        }
    }
}
