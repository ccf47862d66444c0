/*
 * Creates one trace appearance editor for the given project handle and owning object guid, and
 * returns that same editor on each request.
 */
using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
    sealed class TraceAppearanceEditorFactory : IPropertyViewEditorFactory
    {
		#region Data

		private TraceAppearanceTreeTableViewEditor _editor;

		#endregion


		#region Constructor

		public TraceAppearanceEditorFactory(int nProjectHandle, Guid owningObjectGuid)
		{
			_editor = new TraceAppearanceTreeTableViewEditor(nProjectHandle, owningObjectGuid);
		}

		#endregion


		#region Implementation of interface IPropertyViewEditorFactory

		/// <summary>
		/// The guid is not used to choose among editors.
		/// </summary>
		public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
		{
			return _editor;
		}

		#endregion
    }
}
