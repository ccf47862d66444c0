namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
 using Lanrovel.Motion.Contracts.Presenter.Presenters;

 /// <summary>
 /// A Presenter responsible for the Property View
 /// </summary>
 public class PropertyViewPresenter : PresenterBase, IPropertyViewPresenter
 {
 }
}
