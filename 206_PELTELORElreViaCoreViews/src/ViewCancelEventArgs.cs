/*
 * Carries the view set by the constructor and inherits a Cancel flag from CancelEventArgs; it does
 * not derive from ViewEventArgs but keeps its own copy of the view.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedClass]
	public class ViewCancelEventArgs : CancelEventArgs
	{
		#region Construction

		public ViewCancelEventArgs (IView view)
		{
			_view = view;
		}

		#endregion
		#region State
		
		private IView _view;
		
		#endregion
		#region Properties

		public IView View
		{
			get
			{
				return _view;
			}
		}
		
		#endregion
	}
}
