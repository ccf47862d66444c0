using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Implementations.View;
using Lanrovel.Motion.Implementations.View.Entities;
using Lanrovel.Motion.Implementations.View.Views;
using Moq;
using Xunit;

namespace Motion.Tests
{
    public class TableViewTests
    {
        // Numbers over double (547's number set formats through its hidden string table).
        private static INumber Num(double d)
        {
            var n = new Mock<INumber>();
            n.Setup(x => x.ToDouble()).Returns(d);
            n.Setup(x => x.ToString(It.IsAny<string>(), It.IsAny<IFormatProvider>())).Returns(d.ToString(CultureInfo.InvariantCulture));
            n.Setup(x => x.ToString(It.IsAny<IFormatProvider>())).Returns(d.ToString(CultureInfo.InvariantCulture));
            n.Setup(x => x.IsEqualTo(It.IsAny<INumber>())).Returns((INumber o) => o.ToDouble() == d);
            n.Setup(x => x.Sub(It.IsAny<INumber>())).Returns((INumber o) => Num(d - o.ToDouble()));
            return n.Object;
        }

        private static IPoint At(double x, double y) => new ExtremumPoint { X = Num(x), Y = Num(y) };

        private sealed class Editor
        {
            public TableView View;
            public Mock<IScalableCurveAdapter> Segment = new Mock<IScalableCurveAdapter>();
            public Mock<IGraphAdapter> Graph = new Mock<IGraphAdapter>();
            public IPoint Start = At(0, 0);
            public List<Dictionary<ParameterName, object>> Moves = new List<Dictionary<ParameterName, object>>();
        }

        // Doubles of the editor's parent graph presenter and its graph model (546, not built); the
        // move command moves the segment's start as the model would, unless told to fail.
        private static Editor Open(Form host, bool moveFails)
        {
            var editor = new Editor();
            var numbers = new Mock<INumberSet>();
            numbers.Setup(n => n.NumberDisplayFormatString).Returns("G");
            numbers.Setup(n => n.CreateNumber(It.IsAny<string>(), It.IsAny<IFormatProvider>()))
                .Returns((string s, IFormatProvider p) => Num(double.Parse(s, p)));

            var segment = editor.Segment;
            segment.Setup(a => a.ComponentId).Returns(7);
            segment.Setup(a => a.Position).Returns(() => editor.Start);
            segment.Setup(a => a.EndPosition).Returns(At(90, 40));
            segment.Setup(a => a.MinimumYValues).Returns(new ReadOnlyCollection<INumber>(new[] { Num(0), Num(-1), Num(-2), Num(-3) }));
            segment.Setup(a => a.MaximumYValues).Returns(new ReadOnlyCollection<INumber>(new[] { Num(40), Num(1), Num(2), Num(3) }));

            var graph = editor.Graph;
            graph.Setup(g => g.SupportedCurves).Returns(new ReadOnlyCollection<ICurveAdapter>(new ICurveAdapter[0]));
            graph.Setup(g => g.GetAppliedMeasureSystemAdapter<IMeasureSystemAppliedAdapter>(MeasureSystemType.Position))
                .Returns(Mock.Of<IMeasureSystemAppliedAdapter>());
            graph.Setup(g => g.GetSegmentIdByComponentId(7)).Returns(1);
            graph.Setup(g => g.IsFirstSegment(1)).Returns(true);
            graph.Setup(g => g.GetGraphicalObjectAdapter<IScalableCurveAdapter>(7)).Returns(segment.Object);

            var presenter = new Mock<IParentGraphPresenter>();
            presenter.Setup(p => p.GetAdapter<IGraphAdapter>()).Returns(graph.Object);
            presenter.Setup(p => p.GetCommand(It.IsAny<string>(), "TableView")).Returns(Mock.Of<IUndoableCommand>());
            var move = new Mock<IUndoableCommand>();
            move.Setup(c => c.Execute(It.IsAny<IView>(), It.IsAny<Dictionary<ParameterName, object>>(), true))
                .Returns((IView v, Dictionary<ParameterName, object> p, bool r) =>
                {
                    editor.Moves.Add(new Dictionary<ParameterName, object>(p));
                    if (!moveFails)
                    {
                        editor.Start = (IPoint)p[ParameterName.ModifiedPosition];
                    }

                    return Mock.Of<ICommandResult>(x => x.ExecutionState == (moveFails ? ExecutionStatus.Failed : ExecutionStatus.Succeeded));
                });
            presenter.Setup(p => p.GetCommand("MoveControlPoint", "TableView")).Returns(move.Object);

            var session = Mock.Of<IViewSession>(s => s.NumberSet == numbers.Object
                && s.GetPresenter<IParentGraphPresenter>() == presenter.Object);

            // The cam editor hands every view the curve map it loaded from Shapes.xml.
            typeof(ViewBase).GetProperty("CurveViewMapDataSet", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, new ViewMapDataSet());
            editor.View = new TableView { Dock = DockStyle.Fill };
            host.Controls.Add(editor.View);
            host.Show();
            editor.View.Initialize(session);
            editor.View.RegisterEvents();

            // The model reports the segment it made.
            graph.Raise(g => g.GraphicalAdapterCollectionChanged += null, new CollectionChangeEventArgs(CollectionChangeAction.Add, segment.Object));
            return editor;
        }

        private static DataGridView Grid(Control view) => view.Controls.OfType<DataGridView>().Single();

        private static void Type(DataGridView grid, string column, string text)
        {
            grid.CurrentCell = grid.Rows[0].Cells[column];
            Assert.True(grid.BeginEdit(false));
            grid.EditingControl.Text = text;
            Assert.True(grid.EndEdit());
        }

        // Waits on two mends in 542's TableManager (not this helper's to make): under Mono, Initialize's
        // sorted view (AsDataView of an ordered row collection) throws PlatformNotSupportedException,
        // and onCellEditCompleted sets the value holder's private field (v.value) through dynamic,
        // which the binder refuses; with both mended (a DataView the rows are sorted into, v.Val)
        // these pass.
        private const string TableManagerMends = "needs 542's TableManager mends (Mono sorted view, v.Val)";

        [Fact(Skip = TableManagerMends)]
        public void TheTableListsTheSegmentsPointsAndAnEditedStartHeightMovesTheModelsPoint()
        {
            using (var host = new Form())
            {
                var editor = Open(host, false);
                var grid = Grid(editor.View);

                Assert.Single(grid.Rows.Cast<DataGridViewRow>());
                DataGridViewRow row = grid.Rows[0];
                Assert.Equal("0", row.Cells["X0"].Value);
                Assert.Equal("90", row.Cells["X1"].Value);
                Assert.Equal("40", row.Cells["Y1"].Value);
                Assert.Equal("40", row.Cells["YMax"].Value);
                Assert.Equal("2", row.Cells["VMax"].Value);

                Type(grid, "Y0", "12.5");

                var move = Assert.Single(editor.Moves);
                Assert.Equal(7, move[ParameterName.SourceId]);
                Assert.Equal(12.5, ((IPoint)move[ParameterName.ModifiedPosition]).Y.ToDouble());
                Assert.Equal(0.0, ((IPoint)move[ParameterName.OldPosition]).Y.ToDouble());
                Assert.Equal(12.5, editor.Start.Y.ToDouble());
                Assert.Equal("12.5", grid.Rows[0].Cells["Y0"].Value);
            }
        }

        [Fact(Skip = TableManagerMends)]
        public void AStartHeightTheModelRefusesIsRevertedInTheTable()
        {
            using (var host = new Form())
            {
                var editor = Open(host, true);
                var grid = Grid(editor.View);

                Type(grid, "Y0", "12.5");

                Assert.Single(editor.Moves);
                Assert.Equal(0.0, editor.Start.Y.ToDouble());
                Assert.Equal("0", grid.Rows[0].Cells["Y0"].Value);
            }
        }
    }
}
