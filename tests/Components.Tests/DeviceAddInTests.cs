/*
 * Tests two pieces of the device add-ins. The first is a warning control that fills its label and
 * rich text from a Section's formatted header and message. The second is an RFID reader that has
 * never connected: it must report failure through return values and error codes and dispose
 * without throwing.
 */
using System.Linq;
using System.Windows.Forms;
using Lanrovel.AddIn.EASYStarter.Devicec500.FunctionExtensions;
using Lanrovel.Adapters.Communication.Rfid.Elatec;
using Lanrovel.Gui.Information;
using Xunit;

public class DeviceAddInTests
{
    [Fact]
    public void WarningControlShowsTheSectionHeaderAndMessage()
    {
        var section = new Section();
        section.SetHeader("Old description {0}", "2.1");
        // This uses composite formatting: {{new}} must come out as the literal {new}, while the
        // backslash is kept as it stands.
        section.AddWarningMessage("Use {0} {{new}} \\ for {1}.", "Package Manager", "c500");

        using (var control = new DeviceDescriptionWarningControl(section))
        {
            // Controls are gathered two levels deep, the control's children and their children, so
            // the label and rich text box are found even inside a container.
            var all = control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>())).ToList();
            Assert.Equal("Old description 2.1", all.OfType<Label>().Single().Text);
            Assert.Equal("Use Package Manager {new} \\ for c500.", all.OfType<RichTextBox>().Single().Text.Trim());
        }
    }

    [Fact]
    public void RfidReaderWithoutConnectionRefusesAndReportsTheGenericError()
    {
        var reader = new RfidCommunication();
        // With no connection, a read returns null and records the generic code 63 in LastError. A
        // write returns that same code directly.
        Assert.Null(reader.ReadMultipleBlocks(0, 20));
        Assert.Equal(63, reader.LastError);
        Assert.Equal(63, reader.WriteMultipleBlocks(0, new byte[6]));
        Assert.False(reader.SetPassword(1, 0x12345678));
    }

    [Fact]
    public void RfidReaderThatNeverConnectedIsDisposedQuietly()
    {
        Assert.Null(Record.Exception(() => new RfidCommunication().Dispose()));
    }
}
