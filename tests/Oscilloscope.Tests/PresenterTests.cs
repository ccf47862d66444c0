/*
 * Drives the tool bar presenter made by the presenter factory against Moq views whose unset
 * members return further mocks, so each test sets up only the dialogs and views that its command
 * opens. The first test runs the tool settings command and checks that the committed summarization
 * choice ends up in the global tool settings. The second runs the safety test verdict and checks
 * that no new safety parameter storage is created when the device folder is unchanged.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Common;
using Lanrovel.Oscilloscope2.Implementations.Presenter;
using Moq;
using Xunit;

namespace Oscilloscope.Tests
{
    public class PresenterTests
    {
        [Fact]
        public void ToolSettingsCommandStoresTheChosenSummarizationWhenCommitted()
        {
            var oscilloscopeView = new Mock<IOscilloscopeView> { DefaultValue = DefaultValue.Mock };
            var dialog = new Mock<IViewContainerPopupDialog>();
            var settingsView = new Mock<IToolSettingsView>();
            // The view factory is an automatic mock reached through the view's tool base; Mock.Get
            // returns it so that the dialog and view can be set up on it.
            var viewFactory = Mock.Get(oscilloscopeView.Object.ToolBase.ViewFactory);
            viewFactory.Setup(f => f.CreatePopupDialog<IViewContainerPopupDialog>(It.IsAny<IToolBase>())).Returns(dialog.Object);
            viewFactory.Setup(f => f.CreateView<IToolSettingsView>(It.IsAny<IToolBase>())).Returns(settingsView.Object);
            dialog.SetupGet(d => d.IsCommitted).Returns(true);
            settingsView.SetupGet(v => v.SummarizationMethod).Returns(1);
            // GlobalToolSettings.Instance is shared state, so the starting choice is set
            // explicitly before the command runs.
            GlobalToolSettings.Instance.CursorValuesSummarizationSelection = SummarizationMethod.DeltaY;

            var presenter = new PresenterFactory().CreatePresenter<IToolBarPresenter>();
            presenter.OscilloscopeView = oscilloscopeView.Object;

            Assert.True(presenter.CommandClicked(CommandNames.ToolSettings));
            // The settings view reports 1, and the presenter stores RootMeanSquare for it.
            Assert.Equal(SummarizationMethod.RootMeanSquare, GlobalToolSettings.Instance.CursorValuesSummarizationSelection);
            // When the view is opened it is given 2, which is the value expected for the DeltaY
            // selection set before the command.
            settingsView.VerifySet(v => v.SummarizationMethod = 2);
        }

        [Fact]
        public void SafetyTestVerdictKeepsTheTestListWhenTheDeviceFolderIsUnchanged()
        {
            var oscilloscopeView = new Mock<IOscilloscopeView> { DefaultValue = DefaultValue.Mock };
            var toolBarView = new Mock<IToolBarView> { DefaultValue = DefaultValue.Mock };
            // This tool base comes from the tool bar view; the oscilloscope view below has a
            // separate automatic tool base, whose view factory serves the dialogs.
            var toolBase = Mock.Get(toolBarView.Object.ToolBase);
            var modelFactory = Mock.Get(toolBase.Object.ModelFactory);
            var dialog = new Mock<IViewContainerPopupDialogExtended>();
            var uploadView = new Mock<IParameterUploadView>();
            var viewFactory = Mock.Get(oscilloscopeView.Object.ToolBase.ViewFactory);
            viewFactory.Setup(f => f.CreatePopupDialogExtended<IViewContainerPopupDialogExtended>(It.IsAny<IToolBase>())).Returns(dialog.Object);
            viewFactory.Setup(f => f.CreateView<IParameterUploadView>(It.IsAny<IToolBase>())).Returns(uploadView.Object);
            // The upload dialog is committed with the same device folder; the test selection is then cancelled.
            dialog.SetupSequence(d => d.IsCommitted).Returns(true).Returns(false);
            uploadView.SetupGet(v => v.IsDeviceFolderNameChanged).Returns(false);
            // Safety validation is switched on for the tool base that the presenter receives
            // through the tool bar view.
            toolBase.SetupGet(t => t.IsSafetyValidationActive).Returns(true);
            toolBase.SetupGet(t => t.OscilloscopeControl.Presenter).Returns(Mock.Of<IOscilloscopePresenter>());

            var presenter = new PresenterFactory().CreatePresenter<IToolBarPresenter>();
            presenter.Initialize(toolBarView.Object);
            presenter.OscilloscopeView = oscilloscopeView.Object;
            // Initialize made the empty starting storage.
            modelFactory.Invocations.Clear();

            // The command reports itself as handled even though the test selection is cancelled.
            Assert.True(presenter.CommandClicked(CommandNames.SafetyTestPassed));
            modelFactory.Verify(f => f.CreateSafetyParameterValueStorage(It.IsAny<IToolBase>(), It.IsAny<System.Collections.Hashtable>()), Times.Never());
        }
    }
}
