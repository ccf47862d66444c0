/*
 * Event data that carries one view, set by the constructor and read-only afterwards;
 * OpenViewEventArgs extends it with a reason.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedClass]
	public class ViewEventArgs : EventArgs
	{
		#region Construction

		public ViewEventArgs (IView view)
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
