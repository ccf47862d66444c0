/*
 * Holds a single trace editor built from the project handle, owning object guid and visual
 * element, and returns it for every request, so all edits share that editor's fields.
 */
using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
    sealed class TraceEditorFactory : IPropertyViewEditorFactory
    {
		#region Data

		private TraceTreeTableViewEditor _editor;
		#endregion


		#region Constructor

		public TraceEditorFactory(int nProjectHandle, Guid owningObjectGuid, GenericVisualElem genericVisualElem)

		{
			_editor = new TraceTreeTableViewEditor(nProjectHandle, owningObjectGuid, genericVisualElem);
		}

		#endregion


		#region Implementation of interface IPropertyViewEditorFactory

		/// <summary>
		/// The guid argument is ignored.
		/// </summary>
		public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
		{
			return _editor;
		}

		#endregion
    }
}
