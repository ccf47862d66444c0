/*
 * Adds setting and resetting an OpenViewReason, the kind of value OpenViewEventArgs carries with a
 * view.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame6 : IFrame5
	{
		void SetOpenViewReason (OpenViewReason reason);
		void ResetOpenViewReason ();
	}
}
