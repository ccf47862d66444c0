/*
 * Exercises the grid tables that Factory.CreateInstance hands out, mostly on a shown WinForms
 * form. The segment table has two string columns, and its rows are created, filled, added, looked
 * up, selected and deleted by an integer identifier. The tappet table is filled from TappetInfo
 * records. Each table's Control is cast to DataGridView, so the tests can compare the table's API
 * with what the grid actually shows. CreateSegmentTable and AddSegment hold the setup that the
 * segment tests share.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Motion.Gui;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.TableControl.Contracts;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;
using Xunit;

namespace Motion.Tests
{
    public class MotionGuiTests
    {
        /// <summary>
        /// When a table is passed in, it is reused instead of taking a new one from the factory, so
        /// a cleared table can be initialized again on the same form.
        /// </summary>
        private static IDataTableControl CreateSegmentTable(Form host, IDataTableControl table = null)
        {
            // As the motion editor's table view does: the factory hands out the table manager,
            // whose grid the view shows.
            table = table ?? Factory.CreateInstance<IDataTableControl>();
            host.Controls.Add(table.Control);
            // Showing the form creates the grid's window handle before its columns and rows are
            // made.
            host.Show();
            var columns = new List<Column>
            {
                new Column("Name", 0, ColumnDataType.String),
                new Column("Law", 1, ColumnDataType.String),
            };
            // The columns are identified by name and position: cells are indexed by "Name" and
            // "Law" later on, and grid column 0 holds the name.
            table.Initialize(new ReadOnlyCollection<Column>(columns), null);
            return table;
        }

        private static Row AddSegment(IDataTableControl table, int id, string name, string law)
        {
            // CreateData makes the row for the identifier, and its cells are filled before AddData
            // puts it into the table.
            Row row = table.CreateData(id);
            row["Name"].Val = name;
            row["Law"].Val = law;
            table.AddData(row);
            return row;
        }

        [Fact]
        public void SegmentRowsAreAddedShownFoundAndDeletedByIdentifier()
        {
            using (var host = new Form())
            {
                IDataTableControl table = CreateSegmentTable(host);
                AddSegment(table, 7, "Rise", "Polynomial 5");
                AddSegment(table, 9, "Dwell", "Line");

                var grid = (DataGridView)table.Control;
                // Cell 0 of each grid row holds the Name column, listed in the order the rows were
                // added.
                var shown = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value).ToList();
                Assert.Equal(new object[] { "Rise", "Dwell" }, shown);
                Assert.Equal("Line", (string)table.GetData(9)["Law"].Val);

                // Deleting by identifier removes both the table's record, so GetData returns null,
                // and its grid row, which leaves only Dwell.
                table.DeleteData(7);
                Assert.Null(table.GetData(7));
                Assert.Single(grid.Rows.Cast<DataGridViewRow>());
            }
        }

        [Fact]
        public void ReadOnlyCellsRefuseEditingAndSelectionIsReadFromTheRows()
        {
            using (var host = new Form())
            {
                IDataTableControl table = CreateSegmentTable(host);
                Row rise = AddSegment(table, 7, "Rise", "Polynomial 5");
                AddSegment(table, 9, "Dwell", "Line");

                // ReadOnly on one cell turns off its IsEditable and greys its text in the grid.
                // The other cell of the same row stays editable and keeps its colour.
                rise["Law"].ReadOnly = true;
                Assert.False((bool)rise["Law"].IsEditable);
                Assert.True((bool)rise["Name"].IsEditable);
                var grid = (DataGridView)table.Control;
                Assert.Equal(System.Drawing.Color.Gray, grid.Rows[0].Cells["Law"].Style.ForeColor);
                Assert.NotEqual(System.Drawing.Color.Gray, grid.Rows[0].Cells["Name"].Style.ForeColor);

                // Selecting through the row model shows both in SelectedIdentifier, which holds
                // only identifier 7, and in the grid, where only row 0 is selected.
                rise.IsSelected = true;
                Assert.Equal(new object[] { 7 }, table.SelectedIdentifier.ToArray());
                Assert.True(grid.Rows[0].Selected);
                Assert.False(grid.Rows[1].Selected);
            }
        }

        [Fact]
        public void AClearedTableIsInitializedAgainAndAnUnknownRowDeletesNothing()
        {
            using (var host = new Form())
            {
                IDataTableControl table = CreateSegmentTable(host);
                AddSegment(table, 7, "Rise", "Polynomial 5");
                // Identifier 8 was never added, so DeleteData leaves row 7 in place.
                table.DeleteData(8);
                Assert.NotNull(table.GetData(7));

                var grid = (DataGridView)table.Control;
                int columnCount = grid.Columns.Count;
                // After Clear, the same table instance is initialized again. The grid ends up with
                // as many columns as before, and the new row shows Dwell and Line in column order.
                table.Clear();
                CreateSegmentTable(host, table);
                AddSegment(table, 9, "Dwell", "Line");
                Assert.Equal(columnCount, grid.Columns.Count);
                Assert.Equal(new object[] { "Dwell", "Line" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray());
            }
        }

        [Fact]
        public void ATappetTableWithoutSavedSortOrderTakesRows()
        {
            // This test runs without a form. The tappet table gets six columns, the first typed
            // TrackTappet and the second Image.
            var table = Factory.CreateInstance<ITappetTableControl>();
            table.Initialize(new ReadOnlyCollection<Column>(new List<Column>
            {
                new Column("Identifier", 0, ColumnDataType.TrackTappet),
                new Column("WorkingDirection", 1, ColumnDataType.Image),
                new Column("TrackNo", 2, ColumnDataType.String),
                new Column("Left", 3, ColumnDataType.String),
                new Column("Right", 4, ColumnDataType.String),
                new Column("Length", 5, ColumnDataType.String),
            }));
            // The first record has TappetId -1 and only a track name. It is followed by tappet 4
            // of the same track, whose positions are strings.
            table.AddRow(new TappetInfo { TrackId = 1, TappetId = -1, TrackName = "Track 1" });
            table.AddRow(new TappetInfo { TrackId = 1, TappetId = 4, TrackName = "Track 1", Left = "10", Right = "20", Length = "10" });

            var grid = (DataGridView)table.Control;
            Assert.Equal(2, grid.Rows.Count);
            // Both records become grid rows, but the first one, with TappetId -1, is hidden.
            Assert.False(grid.Rows[0].Visible);
        }

        [Fact]
        public void TheTappetTableComesFromTheFactoryAndAnUnknownTableKindDoesNot()
        {
            Assert.NotNull(Factory.CreateInstance<ITappetTableControl>());
            // For the base table interface, CreateInstance yields null rather than a table.
            Assert.Null(Factory.CreateInstance<ITableControlBase>());
        }
    }
}
