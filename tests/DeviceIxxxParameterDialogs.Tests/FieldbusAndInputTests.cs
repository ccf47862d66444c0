/*
 * Tests two readers of device parameters against mocks. The first is the fieldbus mapping table,
 * which turns a PDO's mapping entries into parameters and grid rows. The second is
 * ConnectionHelper, which lists the 0x2631 subindexes that point at a given source. The
 * constructor registers one parameter manager mock and one formatter mock in SystemManager, and
 * xUnit builds a new instance for each test, so each test starts from fresh registrations.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.CommonDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace DeviceIxxxParameterDialogs.Tests
{
    /// <summary>
    /// The fieldbus pages' mapping table and the digital input page's connection list, each read
    /// from the parameters of a device made for the test.
    /// </summary>
    public class FieldbusAndInputTests
    {
        /// <summary>
        /// A bare mock with no setups; it only serves as the device key that the parameter manager
        /// and formatter setups match against.
        /// </summary>
        private readonly IDevice device = new Mock<IDevice>().Object;
        private readonly Mock<IParameterManager> parameterManager = new Mock<IParameterManager>();
        private readonly Mock<IParameterFormater> formatter = new Mock<IParameterFormater>();

        public FieldbusAndInputTests()
        {
            SystemManager.Initialize();
            SystemManager.RegisterInstance(this.parameterManager.Object);
            SystemManager.RegisterInstance(this.formatter.Object);
        }

        [Fact]
        public void MappingTableDecodesTheMappedObjectsOfItsPdo()
        {
            // Receive PDO 0x24E0: two entries, the control word (16 bits) and a 32-bit set value.
            this.Value(0x24E0, 0, 2);
            // Each entry packs index, subindex and bit length: 0x60400010 splits into index
            // 0x6040, subindex 0x00 and length 0x10 = 16, which is why the first row shows 16 and
            // its name comes from Named(0x6040, 0).
            this.Value(0x24E0, 1, 0x60400010);
            this.Value(0x24E0, 2, 0x60FF0020);
            // Subindex 3 holds 0, an unused slot beyond the count of 2 set in subindex 0.
            this.Value(0x24E0, 3, 0);
            this.Named(0x6040, 0, "Control word");
            this.Named(0x60FF, 0, "Target velocity");

            using (var table = new FieldbusMappingTableControl())
            {
                int reloads = 0;
                // Counts reload notifications; exactly one is expected after Initialize and
                // RefreshData.
                table.ReloadDataFinished += (s, e) => reloads++;
                table.ShowOnlyMappedParameter = true;
                table.Initialize(this.device, new IndexId(0x24E0, 0), 16, 0x100, true, string.Empty, PdoType.Rpdo);
                table.RefreshData();

                Assert.Equal(new[] { "Control word", "Target velocity" }, table.MappedParameters.Values.Select(p => p.DisplayName));
                Assert.Equal(new[] { "16", "32" }, Rows(table).Select(r => (string)r.Cells["BitLength"].Value));
                Assert.Equal(1, reloads);

                // Only 40 bits fit: the second entry is cut off; without the filter the empty third slot is listed.
                table.ShowOnlyMappedParameter = false;
                // 16 + 32 = 48 bits exceed the limit of 40, so only the control word stays mapped.
                table.Initialize(this.device, new IndexId(0x24E0, 0), 3, 40, PdoType.RxPdo);
                table.RefreshData();
                Assert.Equal(new[] { "Control word" }, table.MappedParameters.Values.Select(p => p.DisplayName));
                Assert.Equal(PdoType.RPdo, table.AppliedPdoType);
            }
        }

        [Fact]
        public void DigitalInputListsTheFunctionsItDrives()
        {
            // 0x2631/1..55 name each function's source; DI1 is source 11.
            for (int sub = 1; sub <= 55; sub++)
            {
                // Only subindexes 6 and 9 name source 11, so GetConnectionsI2631(11) should return
                // just those two and GetConnectionsI2631(12) nothing.
                this.Value(0x2631, sub, sub == 6 || sub == 9 ? 11 : 0);
            }

            this.formatter.Setup(f => f.GetParameterFullName(this.device, new IndexId(0x2631, 6))).Returns("2631/6: Start forward");
            this.formatter.Setup(f => f.GetParameterFullName(this.device, new IndexId(0x2631, 9))).Returns("2631/9: Run reverse");

            var connections = new ConnectionHelper(this.device).GetConnectionsI2631(11);

            Assert.Equal(new[] { "2631/6: Start forward", "2631/9: Run reverse" }, connections);
            // The sort text drops the leading "2631/6: " from the full name.
            Assert.Equal("Start forward", ConnectionHelper.GetSortText(connections[0]));
            Assert.Empty(new ConnectionHelper(this.device).GetConnectionsI2631(12));
        }

        private static IEnumerable<DataGridViewRow> Rows(Control table)
        {
            // Single throws unless the table holds exactly one DataGridView as a direct child.
            return table.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>();
        }

        /// <summary>
        /// Makes GetParameter return a mock with this id and name; a later call for the same index
        /// and subindex replaces the earlier setup, because Moq uses the most recent matching one.
        /// </summary>
        private IParameter Named(int index, int subIndex, string name)
        {
            var parameter = new Mock<IParameter>();
            parameter.Setup(p => p.Id).Returns(new IndexId(index, subIndex));
            parameter.Setup(p => p.DisplayName).Returns(name);
            this.parameterManager.Setup(m => m.GetParameter(this.device, new IndexId(index, subIndex))).Returns(parameter.Object);
            return parameter.Object;
        }

        private void Value(int index, int subIndex, long value)
        {
            // The read parameter gets no display name, so the names the table shows come only from
            // the separate Named calls for the mapped objects.
            IParameter parameter = this.Named(index, subIndex, null);
            var parameterValue = new Mock<IParameterValue>();
            parameterValue.Setup(v => v.Value).Returns(value);
            var result = new Mock<IParameterResult>();
            result.Setup(r => r.ParameterValue).Returns(parameterValue.Object);
            this.parameterManager.Setup(m => m.Read(parameter)).Returns(result.Object);
        }
    }
}
