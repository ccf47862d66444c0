/*
 * Adds a visibility query that returns a ViewVisibility, an OpenView overload with an
 * expandTemporarily flag, flashing a view, the perspective manager and a WindowLayoutResetting
 * event.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame9 : IFrame8
	{
		ViewVisibility GetVisibility (IView viewOrEditorView);
		IView OpenView (Guid factoryGuid, string stInstanceData, bool expandTemporarily);
		void FlashView (IView view);
		IPerspectiveManager PerspectiveMgr { get; }
		event EventHandler WindowLayoutResetting;
	}
}
