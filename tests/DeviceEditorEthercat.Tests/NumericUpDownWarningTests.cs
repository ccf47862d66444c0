/*
 * Types values into the inner text box of a NumericUpDownWarning and checks through its private
 * ErrorProvider that input outside Minimum and Maximum shows the limits warning, while Value is
 * held at the nearest limit.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.Ethercat.Controls;
using Xunit;

namespace DeviceEditorEthercat.Tests
{
   public class NumericUpDownWarningTests
   {
      [Fact]
      public void TypingANumberOutsideTheLimitsShowsTheWarning()
      {
         // The using block disposes the control, together with its error provider.
         using (var num = new NumericUpDownWarning { Minimum = 1, Maximum = 65535 })
         {
            // The provider is a private field read by reflection, so renaming the field breaks
            // this line at run time.
            var provider = (ErrorProvider)typeof(NumericUpDownWarning).GetField("provider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(num);
            // The up-down's edit box is its only TextBox child, and setting its Text is treated as
            // typed input.
            TextBox box = num.Controls.OfType<TextBox>().Single();

            box.Text = "70000";
            Assert.Equal(Strings.ValueOutsideLimits, provider.GetError(num));
            Assert.Equal(65535, num.Value);

            box.Text = "100";
            // Back in range, the error text is the empty string, which is what GetError returns
            // when no error is set.
            Assert.Equal("", provider.GetError(num));

            box.Text = "0";
            Assert.Equal(Strings.ValueOutsideLimits, provider.GetError(num));
            Assert.Equal(1, num.Value);
         }
      }
   }
}
