/*
 * Drives the parameter list controllers the way the list control does and checks what they put
 * into a DataGridView: cell texts and colors, read-only state, edit permission, sorting, search
 * texts, and how read, write and error results update a row. Parameters, results and the parameter
 * manager are Moq objects; the manager answers reads only for the data source a test expects, with
 * ten times the parameter's index. Fill creates the columns, adds one row per parameter with the
 * parameter in its Tag, initializes each row, then lets the controller finish the grid. The tests
 * then assert on that grid or call the controller's notification methods on its rows.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ParameterList;
using Moq;
using Xunit;

namespace ParameterList.Tests
{
    /// <summary>
    /// The parameter list's controllers as the list control drives them: columns, one row per
    /// device parameter filled from the parameter manager, sorting, search, results and write
    /// protection.
    /// </summary>
    public class ParameterListControllerTests
    {
        /// <summary>
        /// Id, Index and SubIndex are set up to agree, FullName equals DisplayName, and the unit is
        /// always "rpm". displayCode stays null unless a keypad test passes one.
        /// </summary>
        private static IIndexParameter IndexParameter(int index, int subIndex, string name, ParameterAttributes attributes, string displayCode = null)
        {
            var parameter = new Mock<IIndexParameter>();
            parameter.SetupGet(p => p.Id).Returns(new IndexId(index, subIndex));
            parameter.SetupGet(p => p.Index).Returns(index);
            parameter.SetupGet(p => p.SubIndex).Returns(subIndex);
            parameter.SetupGet(p => p.DisplayName).Returns(name);
            parameter.SetupGet(p => p.FullName).Returns(name);
            parameter.SetupGet(p => p.DisplayCode).Returns(displayCode);
            parameter.SetupGet(p => p.Unit).Returns("rpm");
            parameter.SetupGet(p => p.Attributes).Returns(attributes);
            return parameter.Object;
        }

        /// <summary>
        /// With an error, ParameterValue is null and HasError is true. Without one, the value
        /// object carries the parameter, the value, and ValueText from ToString, so 7 gives "7" and
        /// null gives null.
        /// </summary>
        private static IParameterResult Result(IParameter parameter, object value, ParameterValueDataSource source, object error = null)
        {
            var parameterValue = new Mock<IParameterValue>();
            parameterValue.SetupGet(v => v.Parameter).Returns(parameter);
            parameterValue.SetupGet(v => v.Value).Returns(value);
            parameterValue.SetupGet(v => v.ValueText).Returns(value == null ? null : value.ToString());
            var result = new Mock<IParameterResult>();
            result.SetupGet(r => r.Parameter).Returns(parameter);
            result.SetupGet(r => r.ParameterValue).Returns(error == null ? parameterValue.Object : null);
            result.SetupGet(r => r.DataSource).Returns(source);
            result.SetupGet(r => r.HasError).Returns(error != null);
            result.SetupGet(r => r.Error).Returns(error);
            return result.Object;
        }

        /// <summary>Builds the grid the way ParameterListControl.Initialize and FillList do.</summary>
        private static DataGridView Fill(IParameterListController controller, params IParameter[] parameters)
        {
            // Without AllowUserToAddRows set to false, the grid would hold an extra new-row entry
            // whose Tag is null, and the loop below would pass that null to InitializeRow.
            var grid = new DataGridView { AllowUserToAddRows = false };
            // Columns must exist first, because DataGridView refuses to add rows to a grid with no
            // columns.
            controller.CreateColumns(grid);
            grid.Rows.AddRange(parameters.Select(p => new DataGridViewRow { Tag = p }).ToArray());
            foreach (DataGridViewRow row in grid.Rows)
            {
                controller.InitializeRow(row, (IParameter)row.Tag);
            }

            // Runs once every row is initialized; after Fill returns, the keypad test already
            // finds its rows in display-code order.
            controller.AfterRowsCreated(grid);
            return grid;
        }

        private static Mock<IIndexParameterManager> Manager(ParameterValueDataSource expectedSource)
        {
            var manager = new Mock<IIndexParameterManager>();
            // Only reads with the expected source match this setup; a read with any other source
            // gets no configured result.
            manager.Setup(m => m.Read(It.IsAny<IParameter>(), expectedSource))
                .Returns((IParameter p, ParameterValueDataSource? s) => Result(p, ((IIndexParameter)p).Index * 10, ParameterValueDataSource.Offline));
            return manager;
        }

        [Fact]
        public void IndexList_FilledFromDeviceParameters_ShowsProjectValuesAndSortsIndexWithSubIndex()
        {
            var manager = Manager(ParameterValueDataSource.Project);
            var controller = new IndexListController { ParameterManager = manager.Object };
            var writable = IndexParameter(0x1000, 2, "Speed", ParameterAttributes.AccessRead | ParameterAttributes.AccessWrite);
            var grid = Fill(controller,
                writable,
                IndexParameter(0x100, 0, "Mode", ParameterAttributes.AccessRead),
                IndexParameter(0x1000, 1, "Torque", ParameterAttributes.AccessRead | ParameterAttributes.AccessWrite));

            // No sort has run on the index list, so row 0 is still Speed, the first parameter
            // passed; cells 1, 2 and 3 hold the hex index, the subindex and the name.
            DataGridViewRow speedRow = grid.Rows[0];
            Assert.Equal("0x1000", speedRow.Cells[1].Value);
            Assert.Equal(2, speedRow.Cells[2].Value);
            Assert.Equal("Speed", speedRow.Cells[3].Value);
            Assert.Same(writable, controller.GetParameterValue(speedRow).Parameter);
            Assert.Equal(0x1000 * 10, controller.GetParameterValue(speedRow).Value);
            // Speed has AccessWrite, so its value cell is editable and colored OfflineValue. Mode
            // has only AccessRead, so its cell is read-only with OfflineReadOnlyValue.
            Assert.False(speedRow.Cells[controller.EditColumnIndex].ReadOnly);
            Assert.Equal(Colors.OfflineValue, speedRow.Cells[controller.EditColumnIndex].Style.BackColor);
            Assert.True(grid.Rows[1].Cells[controller.EditColumnIndex].ReadOnly);
            Assert.Equal(Colors.OfflineReadOnlyValue, grid.Rows[1].Cells[controller.EditColumnIndex].Style.BackColor);
            Assert.True(controller.IsEditAllowed(speedRow.Cells[controller.EditColumnIndex]));
            Assert.False(controller.IsEditAllowed(grid.Rows[1].Cells[controller.EditColumnIndex]));
            // Edit permission holds only for the edit column: the name cell of a writable row is
            // refused.
            Assert.False(controller.IsEditAllowed(speedRow.Cells[3]));

            // The index is shown as four hex digits, so the text order is the numeric order:
            // 0x0100, 0x0FFF, 0x1000.
            var lowIndex = IndexParameter(0xFFF, 0, "Low", ParameterAttributes.AccessRead);
            // A row added after Fill is initialized by hand; AfterRowsCreated does not run again
            // for it.
            grid.Rows.Add(new DataGridViewRow { Tag = lowIndex });
            controller.InitializeRow(grid.Rows[3], lowIndex);
            // The two 0x1000 rows (subindex 2 and 1) tie on this column, so the assertion checks
            // only the index text and not their relative order.
            grid.Sort(grid.Columns[1], ListSortDirection.Ascending);
            Assert.Equal(new[] { "0x0100", "0x0FFF", "0x1000", "0x1000" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value));

            // The search text joins index and subindex as "0x1000:2"; the display name is
            // searchable as well.
            Assert.Contains("0x1000:2", controller.GetSearchTexts(writable));
            Assert.Contains("Speed", controller.GetSearchTexts(writable));
        }

        [Fact]
        public void KeypadList_ReadsViewValues_SortsByDisplayCodeAndFindsAddress()
        {
            var manager = Manager(ParameterValueDataSource.View);
            // This manager answers only View reads, so the keypad controller must read with View;
            // the Verify at the end checks exactly one such read for the parameter.
            var controller = new ParListController(true) { ParameterManager = manager.Object };
            var second = IndexParameter(0x2000, 0, "Ramp", ParameterAttributes.AccessRead, "P200");
            var grid = Fill(controller, second, IndexParameter(0x1A00, 2, "Limit", ParameterAttributes.AccessRead, "P100"));

            // Column 2 holds the display code. P100 comes first although Ramp (P200) was passed
            // first.
            Assert.Equal(new[] { "P100", "P200" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[2].Value));
            // The index column is hidden but still holds the address as IndexId.IdString, which is
            // why the address remains searchable.
            Assert.False(grid.Columns[1].Visible);
            Assert.Equal(new IndexId(0x2000, 0).IdString, grid.Rows[1].Cells[1].Value);
            Assert.Contains("P200", controller.GetSearchTexts(second));
            Assert.Contains("0x2000:0", controller.GetSearchTexts(second));
            manager.Verify(m => m.Read(second, ParameterValueDataSource.View), Times.Once);
        }

        [Fact]
        public void Results_ReadErrorKeepsValue_DeviceValueAndWriteErrorAreMarked()
        {
            var manager = Manager(ParameterValueDataSource.Project);
            var controller = new IndexListController { ParameterManager = manager.Object };
            var parameter = IndexParameter(0x3000, 0, "Voltage", ParameterAttributes.AccessRead | ParameterAttributes.AccessWrite);
            var grid = Fill(controller, parameter);
            DataGridViewRow row = grid.Rows[0];
            DataGridViewCell valueCell = row.Cells[controller.EditColumnIndex];

            // A failed read keeps the earlier project value (0x3000 * 10 = 122880), colors the
            // cell ReadError, and exposes the error through GetParameterResult.
            controller.NotifyParameterResult(row, Result(parameter, null, ParameterValueDataSource.Device, "timeout"));
            Assert.Equal(0x3000 * 10, controller.GetParameterValue(row).Value);
            Assert.Equal(Colors.ReadError, valueCell.Style.BackColor);
            Assert.Equal("timeout", controller.GetParameterResult(row).Error);

            // A successful device read replaces the value with 7, colors the cell DeviceValue, and
            // clears the stored result, so GetParameterResult is null again.
            controller.NotifyParameterResult(row, Result(parameter, 7, ParameterValueDataSource.Device));
            Assert.Equal(7, controller.GetParameterValue(row).Value);
            Assert.Equal(Colors.DeviceValue, valueCell.Style.BackColor);
            Assert.Null(controller.GetParameterResult(row));

            // No error is passed, so ParameterValue is set and can serve as the value being
            // written.
            IParameterValue written = Result(parameter, 9, ParameterValueDataSource.Device).ParameterValue;
            // The pending value is visible through the cell as soon as the write starts, before
            // any write result arrives.
            controller.NotifyStartWrite(valueCell, written);
            Assert.Same(written, controller.GetParameterValue(valueCell));
            // A failed write colors the cell WriteError and stores the error on the row, just as a
            // read error is stored.
            controller.NotifyWriteResult(valueCell, Result(parameter, null, ParameterValueDataSource.Device, "denied"));
            Assert.Equal(Colors.WriteError, valueCell.Style.BackColor);
            Assert.Equal("denied", controller.GetParameterResult(row).Error);
        }

        [Fact]
        public void Favorites_WriteProtection_MakesValuesReadOnlyAndRestoresWriteRights()
        {
            var manager = Manager(ParameterValueDataSource.Project);
            var controller = new FavoritesIndexListController { ParameterManager = manager.Object };
            var grid = Fill(controller,
                IndexParameter(0x4000, 0, "Writable", ParameterAttributes.AccessRead | ParameterAttributes.AccessWrite),
                IndexParameter(0x4001, 0, "ReadOnly", ParameterAttributes.AccessRead));

            // With protection on, even the writable row becomes read-only and takes the read-only
            // color.
            controller.RefreshGrid(grid, true);
            Assert.True(grid.Rows[0].Cells[controller.EditColumnIndex].ReadOnly);
            Assert.Equal(Colors.OfflineReadOnlyValue, grid.Rows[0].Cells[controller.EditColumnIndex].Style.BackColor);

            // Turning protection off restores editing only where the parameter has AccessWrite;
            // the read-only parameter in row 1 stays locked.
            controller.RefreshGrid(grid, false);
            Assert.False(grid.Rows[0].Cells[controller.EditColumnIndex].ReadOnly);
            Assert.True(grid.Rows[1].Cells[controller.EditColumnIndex].ReadOnly);
            Assert.Equal(Colors.OfflineValue, grid.Rows[0].Cells[controller.EditColumnIndex].Style.BackColor);
        }
    }
}
