/*
 * Checks the display text of GradientView. With useTwoColors 0 and both colors named, the text is
 * the look type followed by both color names. With useTwoColors 1, with a color that has no name
 * such as an ARGB value, or with a color built from an object array, only the look type is shown.
 */
using System.Drawing;
using PELTELOR.ElreVia.PropertyView;
using Xunit;

namespace PropertyView.Tests
{
    /// <summary>The property view shows a gradient value by the text GradientView gives it.</summary>
    public class GradientViewTests
    {
        private static GradientView Gradient(Color c1, Color c2, int useTwoColors)
        {
            return new GradientView(new ColorOrNamedColor(c1), new ColorOrNamedColor(c2), 45, new Point(1, 2),
                GradientLookType.radial, useTwoColors, 0, null, null);
        }

        [Fact]
        public void DisplayTextNamesBothNamedColorsElseOnlyTheType()
        {
            Assert.Equal("radial, Red, Blue", Gradient(Color.Red, Color.Blue, 0).ToString());
            Assert.Equal("radial", Gradient(Color.Red, Color.Blue, 1).ToString());
            Assert.Equal("radial", Gradient(Color.FromArgb(1, 2, 3), Color.Blue, 0).ToString());
            Assert.Equal("axial", new GradientView(new ColorOrNamedColor(new object[] { "Named" }), new ColorOrNamedColor(Color.Blue),
                0, Point.Empty, GradientLookType.axial, 0, 0, null, null).ToString());
        }
    }
}
