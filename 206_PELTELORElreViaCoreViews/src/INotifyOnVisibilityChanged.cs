/*
 * Lets an implementer be told of visibility changes through a bool callback, with a separate
 * method for enabling those notifications.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface INotifyOnVisibilityChanged
	{
		void OnVisibilityChanged (bool bVisible);
		void EnableVisibilityChangeNotification ();
	}
}
