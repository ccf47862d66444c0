/*
 * Declares an empty presenter that derives from PresenterBase and implements
 * IMeasureSystemsPresenter and IPresenter. It adds no members, so all of its behaviour comes from
 * the base class.
 */
#region Using Directives

using Lanrovel.Motion.Implementations.Presenter.Helpers;
using Microsoft.Practices.Unity;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
#endregion

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    public class MeasureSystemsPresenter : PresenterBase, IMeasureSystemsPresenter, IPresenter
    {

    }
}
