/*
 * Tests ViewService.ValidatePLCData against mocked container and toolbar presenters. Session
 * builds the mocks: each named command records its name and a copy of its parameters in a shared
 * list, and it reports Failed only when its name equals the one passed in. Check calls the
 * validation for a curve track with fixed arguments, so the tests can read which commands ran, in
 * what order and with which parameters.
 */
using System.Collections.Generic;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Implementations.View;
using Moq;
using Xunit;
using ViewTrackType = Lanrovel.Motion.Contracts.View.TrackType;
using ViewDataModel = Lanrovel.Motion.Contracts.View.DataModel;
using ViewPointDistribution = Lanrovel.Motion.Contracts.View.PointDistribution;

namespace Motion.Tests
{
    public class ViewServiceTests
    {
        // Doubles of the editor's presenters (546, not built): each command records what it is given
        // and completes unless it is the one named to fail.
        private static (IViewSession session, List<(string name, Dictionary<ParameterName, object> parameters)> runs) Session(string failing)
        {
            var runs = new List<(string, Dictionary<ParameterName, object>)>();
            var numbers = new Mock<INumberSet>();
            numbers.Setup(n => n.CreateNumber(It.IsAny<double>())).Returns((double d) => Mock.Of<INumber>(x => x.ToDouble() == d));
            IUndoableCommand Command(string name)
            {
                var command = new Mock<IUndoableCommand>();
                // Execute is matched only with false as its last argument; any other call gets the
                // loose mock's default, null.
                command.Setup(c => c.Execute(It.IsAny<IView>(), It.IsAny<Dictionary<ParameterName, object>>(), false))
                    .Returns((IView v, Dictionary<ParameterName, object> p, bool r) =>
                    {
                        // The parameters are copied, so later changes to the caller's dictionary
                        // cannot alter what was recorded.
                        runs.Add((name, new Dictionary<ParameterName, object>(p)));
                        return Mock.Of<ICommandResult>(x => x.ExecutionState == (name == failing ? ExecutionStatus.Failed : ExecutionStatus.Succeeded));
                    });
                return command.Object;
            }
            var container = new Mock<IContainerPresenter>();
            var toolBar = new Mock<IToolBarPresenter>();
            foreach (var name in new[] { "CreateMeasureSystem", "SetMaxAllowedSegments", "UpdateMaxTappetLimit", "SetNoOfTracksAndTappets" })
            {
                // Commands exist only for the view name "Dummy": the container holds the axis and
                // limit commands, and the toolbar holds the load and settings commands.
                container.Setup(p => p.GetCommand(name, "Dummy")).Returns(Command(name));
            }
            foreach (var name in new[] { "LoadPLCData", "ModifySettings" })
            {
                toolBar.Setup(p => p.GetCommand(name, "Dummy")).Returns(Command(name));
            }
            var session = Mock.Of<IViewSession>(s => s.NumberSet == numbers.Object
                && s.GetPresenter<IContainerPresenter>() == container.Object
                && s.GetPresenter<IToolBarPresenter>() == toolBar.Object);
            return (session, runs);
        }

        private static bool Check(IViewSession session, IDataStorageHandler storage)
        {
            // Every argument except the session and the storage handler is fixed, so both tests
            // validate the same curve track.
            return new ViewService().ValidatePLCData(session, ViewTrackType.CurveTrack, new[] { storage }, true, 2.0, 0, 100, "mm", 0, 0, "",
                ViewDataModel.Segments, ViewPointDistribution.Equidistant, 50, 20, 1, new List<string> { "Lift" }, new List<int>());
        }

        // A cam track's PLC data is checked by creating the master (linear) and the slave (circular)
        // axis, loading the track from its storage, limiting its segments and applying the settings;
        // a slave axis without unit or range becomes degrees over 0..360.
        [Fact]
        public void ThePlcDataCheckBuildsBothAxesLoadsTheTrackAndAppliesItsSettings()
        {
            var (session, runs) = Session(failing: null);
            var storage = Mock.Of<IDataStorageHandler>();

            Assert.True(Check(session, storage));

            // Five commands ran in this order. UpdateMaxTappetLimit and SetNoOfTracksAndTappets
            // are set up but did not run.
            Assert.Equal(new[] { "CreateMeasureSystem", "CreateMeasureSystem", "LoadPLCData", "SetMaxAllowedSegments", "ModifySettings" }, runs.ConvertAll(r => r.name));
            Assert.Equal("Master", runs[0].parameters[ParameterName.MeasureSystemType]);
            // runs[1] is the slave axis, whose defaults show here as the unit "°" and a RangeMax
            // of 360.
            Assert.Equal("°", runs[1].parameters[ParameterName.ScaleUnit]);
            Assert.Equal(360.0, ((INumber)runs[1].parameters[ParameterName.RangeMax]).ToDouble());
            // The storage handler is passed on as the same instance, not a copy.
            Assert.Same(storage, runs[2].parameters[ParameterName.CurveTrackDataStorageHandler]);
            Assert.Equal(true, runs[3].parameters[ParameterName.SegmentBased]);
            var settings = (Dictionary<SettingsIdentifier, object>)runs[4].parameters[ParameterName.Settings];
            // The settings carry the slave's range maximum 360 under YRageMax as a plain double.
            Assert.Equal(360.0, settings[SettingsIdentifier.YRageMax]);
        }

        // The first command that does not complete ends the check: nothing after it runs.
        [Fact]
        public void ThePlcDataCheckStopsAtTheFirstCommandThatFails()
        {
            // Only LoadPLCData fails; both CreateMeasureSystem runs come before it.
            var (session, runs) = Session(failing: "LoadPLCData");

            Assert.False(Check(session, Mock.Of<IDataStorageHandler>()));

            // The failing LoadPLCData is still recorded, as the last run.
            Assert.Equal("LoadPLCData", runs[runs.Count - 1].name);
        }
    }
}
