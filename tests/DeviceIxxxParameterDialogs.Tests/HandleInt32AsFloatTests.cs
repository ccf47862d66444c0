/*
 * Checks both conversions for an integer parameter that holds a float: text is parsed into a value
 * carrying the float's raw bits, and stored bits are turned back into float text.
 */
using System.Globalization;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.HandleInt32AsFloat;
using Moq;
using Xunit;

namespace DeviceIxxxParameterDialogs.Tests
{
    public class HandleInt32AsFloatTests
    {
        [Fact]
        public void FloatTypedIntoAnIntParameterIsWrittenAsItsBitsAndShownBack()
        {
            var parameter = new Mock<IParameter>().Object;
            var written = new Mock<IParameterValue>().Object;
            var parameterManager = new Mock<IParameterManager>();
            // 0x3FC00000 is the IEEE 754 single-precision pattern of 1.5: sign 0, exponent 127,
            // fraction one half.
            parameterManager.Setup(m => m.CreateParameterValue(parameter, 0x3FC00000, null)).Returns(written);

            var result = ParseFunctions.ParseFloatToInt(parameterManager.Object, parameter, "1.5", CultureInfo.InvariantCulture);
            Assert.True(result.Successful);
            Assert.Same(written, result.Value);

            var rejected = ParseFunctions.ParseFloatToInt(parameterManager.Object, parameter, "fast", CultureInfo.InvariantCulture);
            Assert.False(rejected.Successful);
            Assert.Equal("Invalid input", rejected.Message);

            var shown = new Mock<IParameterValue>();
            shown.Setup(v => v.DeviceValue).Returns(0x3FC00000);
            // The expected text is 1.5f formatted with the same regional settings, not a fixed
            // string.
            Assert.Equal(1.5f.ToString("G", Lanrovel.Engineering.CultureSettings.RegionalSettings), GetValueTextFunctions.GetFloatValueTextOfInt(shown.Object));
        }
    }
}
