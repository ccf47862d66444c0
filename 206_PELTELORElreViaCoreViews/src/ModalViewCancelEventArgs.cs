/*
 * Cancelable event data that carries a modal editor view; handlers set the inherited Cancel flag,
 * and the view comes only from the constructor.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedClass]
	public class ModalViewCancelEventArgs : CancelEventArgs
	{
		#region Construction

		public ModalViewCancelEventArgs (IModalEditorView view)
		{
			_view = view;
		}

		#endregion
		#region State
		
		/// <summary>
		/// Assigned only in the constructor, so View stays fixed for the life of the event.
		/// </summary>
		private IModalEditorView _view;
		
		#endregion
		#region Properties

		public IModalEditorView View
		{
			get
			{
				return _view;
			}
		}
		
		#endregion
	}
}
