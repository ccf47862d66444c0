using Lanrovel.Motion.Implementations.Presenter.Presenters.Bases;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.EditorFacade;

#pragma warning disable CS8600,CS8601

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    public partial class ToolBarPresenter : PresenterBase, IToolBarPresenter, IPresenter
    {
    }
}
