/*
 * Immutable label and value pair, both set once in the constructor and read-only afterwards.
 */
namespace Lanrovel.Gui.DeviceToolbox.DeviceDetails
{
    public class DetailsItem
    {
        public DetailsItem(string label, string value)
        {
            this.Label = label;
            this.Value = value;
        }

        public string Label { get; }

        public string Value { get; }
    }
}
