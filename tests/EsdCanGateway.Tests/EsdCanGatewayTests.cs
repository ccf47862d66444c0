using System;
using System.Linq;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace EsdCanGateway.Tests
{
    public class EsdCanGatewayTests
    {
        private static Mock<IParameter> Parameter(Mock<IParameterSet> set, long id, string value)
        {
            var parameter = new Mock<IParameter>();
            parameter.SetupProperty(p => p.Value, value);
            set.Setup(s => s.GetParameter(id)).Returns(parameter.Object);
            return parameter;
        }

        // The host creates the gateway's CAN connector editor factory by its type guid; its editor's one page, the
        // CAN bus configurator, shows the connector's baud rate among the supported ones, its buffer count and cycle
        // time, and on Save writes what the user chose into the connector to modify.
        [Fact]
        public void TheConfiguratorPageShowsAndSavesTheCanSettingsOfTheConnector()
        {
            System.Reflection.Assembly.Load("IxteVo");
            var factory = (IConnectorEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{F91B2C0E-F7A9-4D10-9132-6339BCFA6004}"));
            var parameters = new Mock<IParameterSet>();
            var baudrate = Parameter(parameters, 0, "250");
            Parameter(parameters, 3, "[125, 250, 500]");
            Parameter(parameters, 4, "1,2,4");
            var buffers = Parameter(parameters, 5, "2");
            var cycleTime = Parameter(parameters, 6, "1000");
            var connector = Mock.Of<IConnector>(c => c.HostParameterSet == parameters.Object);
            var frame = Mock.Of<IConnectorEditorFrame>(f => f.GetConnector(7, It.IsAny<bool>()) == connector);

            IConnectorEditor editor = factory.Create(null, null, null);
            editor.ConnectorId = 7;
            editor.ConnectorEditorFrame = frame;
            Assert.Empty(editor.Pages);
            editor.Reload();

            IEditorPage page = Assert.Single(editor.Pages);
            Assert.Equal("CANbus", page.PageName);
            var baudrates = (ComboBox)page.Control.Controls.Find("_cbBaudrate", true).Single();
            Assert.Equal(new[] { "125", "250", "500" }, baudrates.Items.Cast<string>());
            Assert.Equal("250", baudrates.SelectedItem);
            Assert.Equal("2", ((ComboBox)page.Control.Controls.Find("_cbCountOfBuffer", true).Single()).SelectedItem);
            var cycle = (NumericUpDown)page.Control.Controls.Find("_numCycleTime", true).Single();
            Assert.Equal(1000, cycle.Value);

            baudrates.SelectedItem = "500";
            cycle.Value = 2000;
            editor.Save(true);

            Assert.Equal("500", baudrate.Object.Value);
            Assert.Equal("2", buffers.Object.Value);
            Assert.Equal("2000", cycleTime.Object.Value);
            Mock.Get(frame).Verify(f => f.GetConnector(7, true));
        }

        // A connector that names no supported rates is offered the nine rates the converter knows; a stored rate it
        // does not know is shown, and saved, as 500 kbit/s.
        [Fact]
        public void WithoutSupportedRatesAllKnownRatesAreOfferedAndAnUnknownRateIs500()
        {
            var parameters = new Mock<IParameterSet>();
            var baudrate = Parameter(parameters, 0, "33");
            var connector = Mock.Of<IConnector>(c => c.HostParameterSet == parameters.Object);
            var editor = new IxteVo.Factory().Create(null, null, null);
            editor.ConnectorEditorFrame = Mock.Of<IConnectorEditorFrame>(f => f.GetConnector(0, It.IsAny<bool>()) == connector);

            editor.Reload();
            var baudrates = (ComboBox)editor.Pages.Single().Control.Controls.Find("_cbBaudrate", true).Single();
            Assert.Equal(new[] { "10", "20", "50", "100", "125", "250", "500", "800", "1000" }, baudrates.Items.Cast<string>());
            Assert.Equal("500", baudrates.SelectedItem);
            editor.Save(true);
            Assert.Equal("500", baudrate.Object.Value);
        }
    }
}
