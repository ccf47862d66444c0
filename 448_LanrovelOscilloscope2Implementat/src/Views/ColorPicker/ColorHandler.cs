/*
 * Converts colours between RGB and an HSV form whose hue, saturation and value are each scaled to
 * 0–255, and into System.Drawing.Color. The int and Color overloads build an Hsv and funnel into
 * HsvToRgb(Hsv), which works sector by sector; RgbToHsv runs the inverse steps. Results are
 * truncated, not rounded, when scaled back to 0–255.
 */
using System;
using System.Drawing;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views.ColorPicker
{
    /// <summary>
    /// Holds one colour in both Rgb and Hsv form, set once in the constructor, so a handler can
    /// read whichever form it needs.
    /// </summary>
    internal class ColorChangedInternalEventArgs : EventArgs
    {
        private Rgb mRGB;

        private Hsv mHSV;

        public ColorChangedInternalEventArgs(Rgb RGB, Hsv HSV)
        {
            mRGB = RGB;
            mHSV = HSV;
        }

        public Rgb RGB
        {
            get { return mRGB; }
        }

        public Hsv HSV
        {
            get { return mHSV; }
        }
    }

    public static class ColorHandler
    {
        public static Rgb HsvToRgb(int hue, int saturation, int value)
        {
            return HsvToRgb(new Hsv(hue, saturation, value));
        }

        public static Color HsvToColor(Hsv hsv)
        {
            Rgb rgb = HsvToRgb(hsv);
            return Color.FromArgb(rgb.Red, rgb.Green, rgb.Blue);
        }

        public static Color HsvToColor(int hue, int saturation, int value)
        {
            return HsvToColor(new Hsv(hue, saturation, value));
        }

        /// <summary>
        /// Example: Hsv(0, 255, 255) gives hue 0, saturation 1, value 1, sector 0 and fraction 0,
        /// so t = 0 and p = 0 and the result is Rgb(255, 0, 0).
        /// </summary>
        public static Rgb HsvToRgb(Hsv hsv)
        {
            //http://www.vbforums.com/showthread.php?t=495651

            double red = 0,
            green = 0,
            blue = 0;

            // Hue is stored as 0–255 and stretched to degrees; the modulo folds 255, which maps to
            // 360, back to 0 so the sector is never 6.
            double hue = ((double)hsv.Hue / 255) * 360 % 360;
            double saturation = (double)hsv.Saturation / 255;
            double value = (double)hsv.Value / 255;

            // Zero saturation is grey: all channels equal value and the hue is ignored.
            if ((saturation == 0))
            {
                red = value;
                green = value;
                blue = value;
            }
            else
            {
                double p, q, t;
                double fractionalSector;
                int sectorNumber;
                double sectorPos;

                // The color wheel consists of 6 sectors.
                // Figure out which sector you're in.
                sectorPos = hue / 60;
                // Because hue stays below 360, sectorNumber stays in 0–5, so one switch case
                // always applies.
                sectorNumber = (int)(System.Math.Floor(sectorPos));

                // get the fractional part of the sector 
                fractionalSector = sectorPos - sectorNumber;

                // calculate values for the three axes 
                // of the color.
                p = value * (1 - saturation);
                q = value * (1 - (saturation * fractionalSector));
                t = value * (1 - (saturation * (1 - fractionalSector)));

                // assign the fractional colors to r, g, and b 
                // based on the sector the angle is in.
                switch (sectorNumber)
                {
                    case 0:
                        red = value;
                        green = t;
                        blue = p;
                        break;
                    case 1:
                        red = q;
                        green = value;
                        blue = p;
                        break;
                    case 2:
                        red = p;
                        green = value;
                        blue = t;
                        break;
                    case 3:
                        red = p;
                        green = q;
                        blue = value;
                        break;
                    case 4:
                        red = t;
                        green = p;
                        blue = value;
                        break;
                    case 5:
                        red = value;
                        green = p;
                        blue = q;
                        break;
                }
            }

            // Casting truncates, so 0.999 of 255 becomes 254, not 255.
            return new Rgb((int)(red * 255), (int)(green * 255), (int)(blue * 255));
        }

        //Reference: http://www.vbforums.com/showthread.php?t=495651
        public static Hsv RgbToHsv(Rgb rgb)
        {
            //convert RGB from 0 to 255 to values between 0 and 1
            double r = (double)rgb.Red / 255;
            double g = (double)rgb.Green / 255;
            double b = (double)rgb.Blue / 255;

            //get min and maximum values
            double min = System.Math.Min(System.Math.Min(r, g), b);

            double max = System.Math.Max(System.Math.Max(r, g), b);

            double value = max;
            double delta = max - min;

            double saturation;
            double hue;

            // Black (max 0) and greys (delta 0) have no defined hue, so both come out with hue and
            // saturation 0.
            if (((max == 0)) || (delta == 0))
            {
                saturation = 0;
                hue = 0;
            }
            else
            {
                saturation = delta / max;

                // When two channels tie for max, the earlier test wins, red before green.
                if ((r == max))
                {
                    hue = (g - b) / delta;
                }
                else if ((g == max))
                {
                    hue = 2 + (b - r) / delta;
                }
                else
                {
                    hue = 4 + (r - g) / delta;
                }
            }

            hue = hue * 60;

            // A red-max colour with more blue than green gives a negative angle; for example,
            // Rgb(255, 0, 128) gives about -30 degrees, which wraps to about 330.
            if (hue < 0)
            {
                hue = hue + 360;
            }

            // Degrees are scaled back to the 0–255 hue range with truncation, so Rgb(255, 0, 0)
            // gives Hsv(0, 255, 255).
            return new Hsv((int)((hue / 360) * 255), (int)(saturation * 255), (int)(value * 255));
        }
    }   
}
