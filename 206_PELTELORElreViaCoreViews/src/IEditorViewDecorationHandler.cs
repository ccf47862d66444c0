/*
 * Manages info panels on editor views, keyed by a tag object: AddInfoPanel takes text, a Severity
 * and a click handler, and RemoveInfoPanel and ExistsInfoPanel find a panel again by the same
 * editor view and tag. IFrame13 exposes it.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IEditorViewDecorationHandler
	{
		void AddInfoPanel (IEditorView editorView, string text, Severity severity, EventHandler clickEventHandler, object tag);
		void RemoveInfoPanel (IEditorView editorView, object tag);
		bool ExistsInfoPanel (IEditorView editorView, object tag);
	}
}
