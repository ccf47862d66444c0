/*
 * Checks a value text box in the long hex style. It shows the hex text that the initial value
 * formats, parses typed text without a prefix as 0x plus that text, reports the parsed value as
 * changed and valid, and becomes read-only once the edit mode is ReadOnlyFromAll.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.EditControls;
using Moq;
using Xunit;

namespace GuiCommon.Tests
{
    /// <summary>
    /// Shares the SystemManager collection, so it never runs alongside the other tests that replace
    /// SystemManager services.
    /// </summary>
    [Collection("SystemManager")]
    public class ValueTextBoxControlTests
    {
        [Fact]
        public void HexStyleShowsHexTextAndParsesTypedTextWithPrefix()
        {
            var parameter = new Mock<IParameter>();
            // With read and write access, the control starts editable.
            parameter.Setup(p => p.Attributes).Returns(ParameterAttributes.AccessRead | ParameterAttributes.AccessWrite);
            var initialValue = new Mock<IParameterValue>();
            initialValue.Setup(v => v.Parameter).Returns(parameter.Object);
            initialValue.Setup(v => v.GetFormattedValueText(NumberFormat.Hex)).Returns("0x1E");
            var typedValue = new Mock<IParameterValue>();
            typedValue.Setup(v => v.IsValid).Returns(true);
            var parseResult = new Mock<IParseResult>();
            parseResult.Setup(r => r.Successful).Returns(true);
            parseResult.Setup(r => r.Value).Returns(typedValue.Object);
            var parameterManager = new Mock<IParameterManager>();
            // Parse answers only for 0x1F; a loose mock returns null for any other text, so the
            // Same assertion holds only if the control adds the prefix before parsing.
            parameterManager.Setup(m => m.Parse(parameter.Object, "0x1F", It.IsAny<IFormatProvider>())).Returns(parseResult.Object);
            SystemManager.Initialize();
            SystemManager.RegisterInstance(parameterManager.Object);

            // The using block disposes the control at the end of the test.
            using (var control = new ValueTextBoxControl { ValueStyle = ValueStyle.LongHexText })
            {
                control.Initialize(parameter.Object, initialValue.Object);
                Assert.Equal("0x1E", control.Text);
                Assert.False(control.ReadOnly);

                control.Text = "1F";

                Assert.True(control.IsValueChanged);
                Assert.True(control.IsValueValid);
                Assert.Same(typedValue.Object, control.ParameterValue);

                control.EditMode = EditMode.ReadOnlyFromAll;
                Assert.True(control.ReadOnly);
            }
        }
    }
}
