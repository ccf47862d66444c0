namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View
{
    /// <summary>
    /// The number of a logbook layer preset in <see cref="FilterSettings"/>; 0 presets none. It stands
    /// for its number wherever the layer filter compares it with the layers of the entries.
    /// </summary>
    public struct Layer
    {
        private readonly int value;

        public Layer(int value)
        {
            this.value = value;
        }

        public static implicit operator int(Layer layer) => layer.value;

        public static implicit operator Layer(int value) => new Layer(value);
    }
}
