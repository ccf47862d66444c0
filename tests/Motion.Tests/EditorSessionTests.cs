/*
 * Drives a real editor session with only the view mocked. It initializes the Presenter, fetches
 * the container and toolbar presenters through the session's IViewSession interface, and binds
 * their commands to the view named "Editor". It then creates the master axis through the container
 * and edits its settings through the toolbar, checking the result on the session's Model. A last
 * command without parameters shows that a failed edit leaves the model unchanged.
 */
using System.Collections.Generic;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Implementations.EditorFacade.View;
using Moq;
using Xunit;

namespace Motion.Tests
{
    public class EditorSessionTests
    {
        // The editor session (544's Presenter) hands the view its container and toolbar presenters;
        // the master's axis created through the container and a settings edit through the toolbar
        // reach the session's model, and an edit without its settings fails and changes nothing.
        [Fact]
        public void AnEditThroughTheSessionsPresentersReachesItsModel()
        {
            var session = new Presenter();
            // The session is initialized before any of its presenters are fetched or their
            // commands used.
            session.Initialize(typeof(Presenter).FullName, "EN-US", "dummy", null);
            var view = Mock.Of<IView>(v => v.ViewName == "Editor");
            var container = ((IViewSession)session).GetPresenter<IContainerPresenter>();
            var toolBar = ((IViewSession)session).GetPresenter<IToolBarPresenter>();
            // InitializeCommands binds each presenter's commands to this view, and GetCommand
            // below finds them by command name and the view's ViewName.
            container.InitializeCommands(view);
            toolBar.InitializeCommands(view);
            // Range and velocity are passed as INumber values made by the session's own number
            // set, which is reached through the math contract's INumberSet.
            var numbers = (Lanrovel.Motion.Contracts.Math.INumberSet)session.NumberSet;

            var created = container.GetCommand("CreateMeasureSystem", "Editor").Execute(view, new Dictionary<ParameterName, object>
            {
                [ParameterName.XMeasurementType] = "Master",
                [ParameterName.XTraverseType] = TraverseMode.Cyclic,
                [ParameterName.XUnit] = "deg",
                [ParameterName.XRangeMin] = numbers.CreateNumber(0.0),
                [ParameterName.XRangeMax] = numbers.CreateNumber(360.0),
                [ParameterName.XReferenceVelocity] = numbers.CreateNumber(1.0),
            }, false);
            // The settings travel as one nested dictionary keyed by SettingsIdentifier under
            // SettingsParameter, holding plain doubles and strings rather than INumber values.
            var edited = toolBar.GetCommand("ModifySettings", "Editor").Execute(view, new Dictionary<ParameterName, object>
            {
                [ParameterName.SettingsParameter] = new Dictionary<SettingsIdentifier, object>
                {
                    [SettingsIdentifier.XRangeMax] = 720.0,
                    [SettingsIdentifier.XUnit] = "mm",
                    [SettingsIdentifier.DefaultVelocity] = 2.5,
                },
            }, false);

            Assert.Equal(ExecutionStatus.Succeeded, created.ExecutionState);
            Assert.Equal(ExecutionStatus.Succeeded, edited.ExecutionState);
            // The axis created as "Master" is read back as the Primary applied measure system. Its
            // RangeMax is now 720 instead of the 360 it was created with, and its unit has changed
            // from deg to mm.
            IMeasureSystem master = session.Model.GetAppliedMeasureSystem(MeasureSystemKind.Primary);
            Assert.Equal(720.0, master.RangeMax.ToDouble());
            Assert.Equal("mm", master.Unit);
            Assert.Equal(2.5, session.Model.ReferenceVelocity);
            // Only one axis was created, so there is no Secondary system.
            Assert.Null(session.Model.GetAppliedMeasureSystem(MeasureSystemKind.Secondary));

            // The empty dictionary has no SettingsParameter entry, so the command reports Failed
            // and the master's range stays at 720.
            var refused = toolBar.GetCommand("ModifySettings", "Editor").Execute(view, new Dictionary<ParameterName, object>(), false);
            Assert.Equal(ExecutionStatus.Failed, refused.ExecutionState);
            Assert.Equal(720.0, master.RangeMax.ToDouble());
            // Commands are looked up per view name, so asking for view "Other" yields null.
            Assert.Null(toolBar.GetCommand("ModifySettings", "Other"));
        }
    }
}
