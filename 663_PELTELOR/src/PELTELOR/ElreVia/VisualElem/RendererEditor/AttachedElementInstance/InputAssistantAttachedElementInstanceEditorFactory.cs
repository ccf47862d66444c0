/*
 * Supplies the property view with one attached element instance editor, built once in the
 * constructor from the project handle, owning object guid and interface name, and returned for
 * every request.
 */
using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.AttachedElementInstance
{
    sealed class InputAssistantAttachedElementInstanceEditorFactory : IPropertyViewEditorFactory
    {
		#region Data

		private InputAssistantAttachedElementInstanceTreeTableViewEditor _editor;

		#endregion


		#region Constructor

		public InputAssistantAttachedElementInstanceEditorFactory(int nProjectHandle, Guid owningObjectGuid, string stInterfaceToImplement)
		{
			this._editor = new InputAssistantAttachedElementInstanceTreeTableViewEditor(nProjectHandle, owningObjectGuid, stInterfaceToImplement);
		}

		#endregion


		#region Implementation of interface IPropertyViewEditorFactory

		/// <summary>
		/// The guid argument is ignored, so every caller gets the same shared editor instance.
		/// </summary>
		public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
		{
			return this._editor;
		}

		#endregion
    }
}
