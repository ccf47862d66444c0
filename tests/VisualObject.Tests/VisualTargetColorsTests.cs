using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The colours a device's target settings offer the visualization.</summary>
   public class VisualTargetColorsTests
   {
      private static ITargetSetting Setting(string stName, object defaultValue)
      {
         var setting = new Mock<ITargetSetting>();
         setting.SetupGet(s => s.Name).Returns(stName);
         setting.SetupGet(s => s.DefaultValue).Returns(defaultValue);
         return setting.Object;
      }

      /// <summary>Each setting of the target's colour section becomes an opaque colour of the palette, read as hex
      /// after "0x" or else as a decimal number; a value that does not parse stays transparent black.</summary>
      [Fact]
      public void TheTargetSectionsSettingsBecomeOpaqueColours()
      {
         var settings = new List<ITargetSetting> { Setting("Red", "0xFF0000"), Setting("Blue", "255"), Setting("Broken", "red") };
         var collection = new Mock<ITargetSettingCollection>();
         collection.Setup(c => c.GetEnumerator()).Returns(() => settings.GetEnumerator());
         var section = new Mock<ITargetSection>();
         section.SetupGet(s => s.Settings).Returns(collection.Object);

         var colors = new VisualTargetColors(section.Object);

         Assert.Equal(new[] { "Red", "Blue", "Broken" }, colors.TargetColors.Select(c => c.ColorName));
         Assert.Equal(new uint[] { 0xFFFF0000, 0xFF0000FF, 0 }, colors.TargetColors.Select(c => c.ColorValue));
         Assert.Equal(new[] { Color.FromArgb(0, 0, 0, 0).ToArgb(), Color.Blue.ToArgb(), Color.Red.ToArgb() }.OrderBy(x => x),
            colors.Colors.Select(c => c.ToArgb()).OrderBy(x => x));
      }

      /// <summary>A colour value not in RGB order is read as blue-green-red: its red and blue bytes are swapped.</summary>
      [Fact]
      public void AValueNotInRgbOrderSwapsRedAndBlue()
      {
         Assert.Equal(0xFF0000u, new VisualTargetColor("0x0000FF", false).ColorValue & 0xFFFFFF);
         Assert.Equal(0x0000FFu, new VisualTargetColor("0x0000FF", true).ColorValue & 0xFFFFFF);
      }
   }
}
