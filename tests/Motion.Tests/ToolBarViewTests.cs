/*
 * Tests ToolBarView against Moq mocks of its presenter, its graph adapter and its session. Host
 * builds the toolbar and hands out recording mock commands by name on demand. It maps each command
 * to the view that owns it, so that GetRelatedView can answer, and every executed command appends
 * "owner.name" to Runs. Tests then raise command and adapter events on the mocks and click or
 * check toolbar items, asserting which commands ran or which toolbar events fired. The last test
 * drives the debug window on its own and captures the parameters it passes to
 * ExecuteIndirectCommand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Implementations.Session.NumberSystem;
using Lanrovel.Motion.Implementations.View.Views;
using Moq;
using Xunit;

namespace Motion.Tests
{
    public class ToolBarViewTests
    {
        // The toolbar as the cam editor initializes it, over a double of the toolbar presenter
        // (546, not built): each command records its runs; the graph's active view is the table.
        private sealed class Host
        {
            public readonly ToolBarView ToolBar = new ToolBarView();
            /// <summary>
            /// With DefaultValue.Mock, any member a test does not set up returns a mock instead of
            /// null wherever Moq can mock its type.
            /// </summary>
            public readonly Mock<IToolBarPresenter> Presenter = new Mock<IToolBarPresenter> { DefaultValue = DefaultValue.Mock };
            public readonly Mock<IGraphAdapter> Graph = new Mock<IGraphAdapter> { DefaultValue = DefaultValue.Mock };
            public readonly List<string> Runs = new List<string>();
            /// <summary>
            /// GetRelatedView answers from this map, which Command fills.
            /// </summary>
            public readonly Dictionary<IPresenterCommand, IView> Owners = new Dictionary<IPresenterCommand, IView>();
            /// <summary>
            /// Holds the commands the toolbar requested for "ToolBarView", one mock per name, so a
            /// test can raise events on the very mock the toolbar subscribed to.
            /// </summary>
            public readonly Dictionary<string, Mock<IUndoableCommand>> Own = new Dictionary<string, Mock<IUndoableCommand>>();

            public Host()
            {
                this.Presenter.Setup(p => p.GetAdapter<IGraphAdapter>()).Returns(this.Graph.Object);
                // Only requests for the view name "ToolBarView" are set up. The first request for
                // a name creates a command owned by the toolbar itself, and later requests return
                // the same mock.
                this.Presenter.Setup(p => p.GetCommand(It.IsAny<string>(), "ToolBarView")).Returns((string name, string view) =>
                {
                    if (!this.Own.ContainsKey(name))
                    {
                        this.Own[name] = this.Command(name, this.ToolBar);
                    }

                    return this.Own[name].Object;
                });
                this.Presenter.Setup(p => p.GetRelatedView(It.IsAny<IPresenterCommand>())).Returns((IPresenterCommand c) => this.Owners[c]);
                // By default the table view is the active view of the graph.
                this.Graph.Setup(g => g.ActiveView).Returns(Mock.Of<IView>(v => v.ViewName == "TableView"));
                this.Graph.Setup(g => g.AllTrackAdapters).Returns(new ReadOnlyCollection<ITrackAdapter>(new List<ITrackAdapter>()));
                var session = new Mock<IViewSession> { DefaultValue = DefaultValue.Mock };
                // The permission is set up on the session's IPresenterSession side, added to the
                // mock through As, and it reports Modify.
                session.As<IPresenterSession>().Setup(s => s.UserPermission).Returns(Permission.Modify);
                session.Setup(s => s.NumberSet).Returns(new DoubleNumberSet());
                session.Setup(s => s.GetPresenter<IToolBarPresenter>()).Returns(this.Presenter.Object);
                // Initialize runs after every setup, so whatever the toolbar fetches while
                // initializing comes from fully configured mocks.
                this.ToolBar.Initialize(session.Object);
            }

            /// <summary>
            /// Makes a command that always reports CanExecute true. Its Execute records "owner view
            /// name.command name" in Runs and returns null, and its owner is registered for
            /// GetRelatedView.
            /// </summary>
            public Mock<IUndoableCommand> Command(string name, IView owner)
            {
                var command = new Mock<IUndoableCommand>();
                command.Setup(c => c.Name).Returns(name);
                command.Setup(c => c.CanExecute).Returns(true);
                command.Setup(c => c.Execute(It.IsAny<IView>(), It.IsAny<Dictionary<ParameterName, object>>(), It.IsAny<bool>()))
                    .Returns((IView v, Dictionary<ParameterName, object> p, bool r) => { this.Runs.Add(owner.ViewName + "." + name); return null; });
                this.Owners[command.Object] = owner;
                return command;
            }

            // A mouse click on an enabled item: its tool strip reports it (Mono's PerformClick raises
            // only the item's own Click).
            public static void Click(ToolStripItem item)
            {
                // A disabled item is not clicked at all.
                if (item.Enabled)
                {
                    // ToolStrip.OnItemClicked is not public, so it is invoked by reflection on the
                    // item's owning strip, which raises that strip's ItemClicked for the item.
                    typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(item.Owner, new object[] { new ToolStripItemClickedEventArgs(item) });
                }
            }

            public ToolStripItem Button(string name)
            {
                // Searches the items of each ToolStrip directly on the toolbar; Single throws
                // unless exactly one item has the name.
                return this.ToolBar.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripItem>()).Single(i => i.Name == name);
            }
        }

        // A toolbar button runs its command once the command reports that it can run: undo.
        [Fact]
        public void TheUndoButtonRunsTheUndoCommandOnceItCanRun()
        {
            using (var form = new Form())
            {
                var host = new Host();
                form.Controls.Add(host.ToolBar);
                form.Show();
                var undo = host.Button("tsBtnUndo");
                // The mock's CanExecute is already true, yet the button stays disabled until the
                // command raises CanExecuteChanged.
                Assert.False(undo.Enabled);

                // Own["Undo"] is present because the toolbar requested the Undo command while it
                // was being initialized.
                host.Own["Undo"].Raise(c => c.CanExecuteChanged += null, EventArgs.Empty);
                Assert.True(undo.Enabled);
                Host.Click(undo);

                // The undo command is owned by the toolbar, so its run is recorded under
                // ToolBarView.
                Assert.Equal(new[] { "ToolBarView.Undo" }, host.Runs);
            }
        }

        // The edit buttons run the edit command of the active view, not that of another view.
        [Fact]
        public void TheCutButtonRunsTheCutCommandOfTheActiveView()
        {
            using (var form = new Form())
            {
                var host = new Host();
                form.Controls.Add(host.ToolBar);
                form.Show();
                var table = Mock.Of<IView>(v => v.ViewName == "TableView");
                var graph = Mock.Of<IView>(v => v.ViewName == "ParentGraphView");
                // Two CutGraphicalObject commands are announced through CommandAdded, first one
                // owned by the graph view and then one owned by the table view, while the table
                // view is active.
                host.Graph.Setup(g => g.ActiveView).Returns(table);
                Mock<IUndoableCommand> cut = null;
                foreach (var owner in new[] { graph, table })
                {
                    cut = host.Command("CutGraphicalObject", owner);
                    cut.Setup(c => c.CommandType).Returns(CommandType.Generic);
                    host.Presenter.Raise(p => p.CommandAdded += null, new CommandCollectionChangedEventArgs { Command = cut.Object });
                }

                var button = host.Button("tsBtnCut");
                // The cut button stays disabled until the last announced command, the table
                // view's, raises CanExecuteChanged.
                Assert.False(button.Enabled);
                cut.Raise(c => c.CanExecuteChanged += null, EventArgs.Empty);
                Host.Click(button);

                // Only the table view's command ran; the graph view's command, added first, did
                // not.
                Assert.Equal(new[] { "TableView.CutGraphicalObject" }, host.Runs);
            }
        }

        // A hidden track that the presenter adds changes no check state; the user's next toggle of
        // a track is still reported as a toggle, not as a track added.
        [Fact]
        public void TrackToggledAfterAHiddenTrackWasAddedIsReportedAsAToggle()
        {
            var host = new Host();
            var track = Mock.Of<ITrackAdapter>(t => t.Id == 1 && t.Name == "T1" && t.IsVisible == false);
            host.Graph.Setup(g => g.AllTrackAdapters).Returns(new ReadOnlyCollection<ITrackAdapter>(new List<ITrackAdapter> { track }));
            host.Graph.Setup(g => g.GetTrackAdapter(1)).Returns(track);
            host.Graph.Setup(g => g.GetSelectedTappetAdapterByTrackId(1)).Returns(new ReadOnlyCollection<ITappetAdapter>(new List<ITappetAdapter>()));
            var reports = new List<string>();
            // Every view event of the toolbar is subscribed, but only TappetViewChanged and
            // TappetViewAddRemove are recorded.
            host.ToolBar.TableViewChanged += (s, e) => { };
            host.ToolBar.GraphViewChanged += (s, e) => { };
            host.ToolBar.ShowHidePropertyViewDataEvent += (s, e) => { };
            host.ToolBar.TappetViewIndividualTrackVisibility += (s, e) => { };
            host.ToolBar.TappetViewChanged += (s, e) => reports.Add("toggled");
            host.ToolBar.TappetViewAddRemove += (s, e) => reports.Add("added");
            // The adapter reports the hidden track as added, which gives the view-show drop-down a
            // menu item for it.
            host.Graph.Raise(g => g.TrackAdapterCollectionChanged += null, new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Add, track));

            // The track's item is found by its text, which ends in a space and the name T1.
            var item = ((ToolStripDropDownItem)host.Button("tsButtonViewShow")).DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text.EndsWith(" T1"));
            // Checking the item in code triggers the toolbar's reaction to a checked-state change.
            item.Checked = true;

            // Exactly one event fired: TappetViewChanged.
            Assert.Equal(new[] { "toggled" }, reports);
        }

        // The toolbar's debug window exports the chosen number of points of the chosen curves
        // through the export points command.
        [Fact]
        public void TheDebugWindowExportsTheChosenPointsThroughTheExportCommand()
        {
            // No ToolBarView is involved here: the debug window is initialized directly with the
            // presenter mock and the export command, and its two other arguments are null.
            var presenter = new Mock<IToolBarPresenter>();
            var export = Mock.Of<IUndoableCommand>();
            Dictionary<ParameterName, object> exported = null;
            // The setup matches only this export command with false as the last argument. The
            // callback keeps the parameter dictionary so it can be checked after the window is
            // disposed.
            presenter.Setup(p => p.ExecuteIndirectCommand(export, It.IsAny<Dictionary<ParameterName, object>>(), false))
                .Callback((IPresenterCommand c, Dictionary<ParameterName, object> p, bool s) => exported = p);
            using (var window = new Lanrovel.Motion.Implementations.View.DebugWindow())
            {
                window.InitializeDebugWindow(presenter.Object, null, null, export);
                window.Show();
                var control = window.Controls.OfType<Lanrovel.Motion.Gui.OtherControls.DebugControl>().Single();
                // Asks for 500 points and checks the Jerk box; the control's single button then
                // starts the export.
                control.NoOfPoints = 500;
                control.Controls.OfType<CheckBox>().Single(c => c.Text == "Jerk").Checked = true;
                control.Controls.OfType<Button>().Single().PerformClick();
            }

            Assert.Equal(500, exported[ParameterName.NoOfPoints]);
            // With only the Jerk box checked by the test, XValues and WValues are exported as true
            // and YValues as false.
            Assert.Equal(true, exported[ParameterName.XValues]);
            Assert.Equal(false, exported[ParameterName.YValues]);
            Assert.Equal(true, exported[ParameterName.WValues]);
        }
    }
}
