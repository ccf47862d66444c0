namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
 using Microsoft.Practices.Unity;
 using Lanrovel.Motion.Contracts.Presenter.Presenters;

 /// <summary>
 /// A presenter class for the list view
 /// </summary>
 public class TableViewPresenter : PresenterBase, ITableViewPresenter
 {
 }
}
