namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
 using Lanrovel.Motion.Contracts.Presenter.Presenters;

 /// <summary>
 /// A presenter class for the Shapes view
 /// </summary>
 public class ShapesViewPresenter : PresenterBase, IShapesViewPresenter
 {
 }
}
