/*
 * Extends ViewEventArgs with the OpenViewReason given at construction, the kind of value
 * IFrame6.SetOpenViewReason sets; both the view and the reason are read-only afterwards, and
 * unlike ViewCancelEventArgs this carries no Cancel flag.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedClass]
	public class OpenViewEventArgs : ViewEventArgs
	{
		#region Construction

		public OpenViewEventArgs (IView view, OpenViewReason reason) : base (view)
		{
			_reason = reason;
		}
		
		#endregion
		#region State
		
		private OpenViewReason _reason;
		#endregion
		
		#region Properties
		public OpenViewReason Reason
		{
			get
			{
				return _reason;
			}
		}
		#endregion
	}
}
