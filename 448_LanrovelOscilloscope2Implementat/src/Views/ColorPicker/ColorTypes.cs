namespace Lanrovel.Oscilloscope2.Implementations.View.Views.ColorPicker
{
    /// <summary>
    /// A colour as red, green and blue, each 0 to 255.
    /// </summary>
    public struct Rgb
    {
        public int Red;

        public int Green;

        public int Blue;

        public Rgb(int red, int green, int blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }
    }

    /// <summary>
    /// A colour as hue, saturation and value, each 0 to 255.
    /// </summary>
    public struct Hsv
    {
        public int Hue;

        public int Saturation;

        public int Value;

        public Hsv(int hue, int saturation, int value)
        {
            Hue = hue;
            Saturation = saturation;
            Value = value;
        }
    }
}
