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
            var viewFactory = Mock.Get(oscilloscopeView.Object.ToolBase.ViewFactory);
            viewFactory.Setup(f => f.CreatePopupDialog<IViewContainerPopupDialog>(It.IsAny<IToolBase>())).Returns(dialog.Object);
            viewFactory.Setup(f => f.CreateView<IToolSettingsView>(It.IsAny<IToolBase>())).Returns(settingsView.Object);
            dialog.SetupGet(d => d.IsCommitted).Returns(true);
            settingsView.SetupGet(v => v.SummarizationMethod).Returns(1);
            GlobalToolSettings.Instance.CursorValuesSummarizationSelection = SummarizationMethod.DeltaY;

            var presenter = new PresenterFactory().CreatePresenter<IToolBarPresenter>();
            presenter.OscilloscopeView = oscilloscopeView.Object;

            Assert.True(presenter.CommandClicked(CommandNames.ToolSettings));
            Assert.Equal(SummarizationMethod.RootMeanSquare, GlobalToolSettings.Instance.CursorValuesSummarizationSelection);
            settingsView.VerifySet(v => v.SummarizationMethod = 2);
        }
    }
}
