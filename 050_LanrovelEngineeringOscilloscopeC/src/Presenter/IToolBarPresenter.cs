/*
 * The presenter for the tool bar. CommandClicked takes a command name as a string, such as those
 * in CommandNames, and returns a bool.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Presenter
{
    public interface IToolBarPresenter : IPresenter
    {
        IToolBarView ToolBarView { get; }
        IOscilloscopeView OscilloscopeView { get; set; }
        bool CommandClicked(string name);
    }
}
