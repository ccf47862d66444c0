/*
 * Sets up a mock bit field of four bits that turns a value into a BitArray through a single byte
 * and back, then asks the parameter GUI manager for an editor. For a bit field the editor is a
 * BitListForm that lists one entry per bit and checks the bits set in the value. On OK it builds a
 * new value through the parameter manager and starts the write with the notification set on the
 * editor. Other options, or none, get no editor, and each call builds a new one.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Services;
using Lanrovel.Gui.EditControls;
using Moq;
using Xunit;

namespace ErrorHintsParameterGuiAndPassword.Tests
{
    /// <summary>
    /// The parameter GUI manager as the parameter list uses it: an editor for a bit-field parameter,
    /// initialized with the value, whose OK writes the checked bits with the list's notification.
    /// </summary>
    public class ParameterGuiManagerTests
    {
        private static IParameter Parameter(IParameterOption option)
        {
            var parameter = new Mock<IParameter>();
            parameter.Setup(p => p.DisplayName).Returns("Control word");
            parameter.Setup(p => p.Option).Returns(option);
            return parameter.Object;
        }

        [Fact]
        public void BitFieldEditor_WritesTheCheckedBitsWithTheCallersNotification()
        {
            var bitField = new Mock<IBitField>();
            bitField.Setup(b => b.BitCount).Returns(4);
            bitField.Setup(b => b.GetBitText(It.IsAny<int>())).Returns((int bit) => "Bit " + bit);
            // The value must be an int from 0 to 255; bit 0 of the array is the lowest bit of the
            // byte.
            bitField.Setup(b => b.GetBitArray(It.IsAny<object>())).Returns((object value) => new BitArray(new[] { (byte)(int)value }));
            bitField.Setup(b => b.GetValue(It.IsAny<BitArray>())).Returns((BitArray bits) =>
            {
                var bytes = new byte[1];
                bits.CopyTo(bytes, 0);
                return (int)bytes[0];
            });
            var parameter = Parameter(bitField.Object);
            var value = new Mock<IParameterValue>();
            // 0x85 is binary 1000 0101: bits 0, 2 and 7 are set, so entries 0 and 2 are checked.
            value.Setup(v => v.Value).Returns(0x85);
            var written = new Mock<IParameterValue>().Object;
            // Checking entry 1 adds 0x02, giving 0x87 with bit 7 kept. The mock returns the
            // written value only for these arguments, so the verify below also checks the bits.
            ModulesSystem.ParameterManager.Setup(m => m.CreateParameterValue(parameter, 0x87, 0x87)).Returns(written);
            var notification = new Mock<IParameterResultNotification>().Object;

            var editor = ModulesSystem.Get<IParameterGuiManager>().GetParameterEditor(parameter);

            var form = Assert.IsType<BitListForm>(editor);
            editor.Initialize(parameter, value.Object);
            editor.ParameterResultNotification = notification;
            var list = form.Controls.OfType<CheckedListBox>().Single();
            // Bits 0 to 3 are listed; bit 7 is set in the value but has no entry and is kept.
            Assert.Equal(new[] { "0: Bit 0", "1: Bit 1", "2: Bit 2", "3: Bit 3" }, list.Items.Cast<string>());
            Assert.Equal(new[] { 0, 2 }, list.CheckedIndices.Cast<int>());
            list.SetItemChecked(1, true);
            // PerformClick has no effect on a button that cannot be selected, and a button on a
            // hidden form cannot, so the form is shown first.
            form.Show();
            try
            {
                form.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            }
            finally
            {
                form.Close();
            }

            ModulesSystem.ParameterManager.Verify(m => m.StartWrite(notification, written), Times.Once);
        }

        [Fact]
        public void GetParameterEditor_OnlyBitFieldsGetAnEditor()
        {
            var guiManager = ModulesSystem.Get<IParameterGuiManager>();

            Assert.Null(guiManager.GetParameterEditor(Parameter(new Mock<IStringOption>().Object)));
            Assert.Null(guiManager.GetParameterEditor(Parameter(null)));
            Assert.NotSame(guiManager.GetParameterEditor(Parameter(new Mock<IBitField>().Object)), guiManager.GetParameterEditor(Parameter(new Mock<IBitField>().Object)));
            Assert.Throws<ArgumentNullException>(() => guiManager.GetParameterEditor(null));
        }
    }
}
