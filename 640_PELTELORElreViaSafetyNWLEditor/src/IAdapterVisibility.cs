/*
 * Declares whether an update is allowed given whether the view is opened, and a notification when
 * visibility changes.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	public interface IAdapterVisibility
	{
		Boolean AllowUpdate(Boolean bViewOpened);

		void VisibilityChanged(Boolean bVisible);
	}
}
