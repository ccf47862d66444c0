using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>Editor factory for variable list conversion property view</summary>
	/// <remarks>
	/// Reuses existing <see cref="ConversionForVariableEditorTreeTableViewEditor"/>
	/// </remarks>
	public class ConversionForVariableEditorFactory : IPropertyViewEditorFactory, IConversionForVariableEditorFactory
	{
        /// <summary>
        /// One editor is created per factory and handed out for every request, so all editors share
        /// its project handle and object identifier.
        /// </summary>
        private ConversionForVariableEditorTreeTableViewEditor _editor;
        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        /// <remarks></remarks>
        public ConversionForVariableEditorFactory(int nProjectHandle, Guid owningObjectGuid)
		{
            // The handle and owning object identifier are fixed here for the lifetime of the
            // factory.
            _editor = new ConversionForVariableEditorTreeTableViewEditor(nProjectHandle, owningObjectGuid);

		}
		/// <summary>
		/// Called by the property view to create new editors
		/// </summary>
		/// <param name="guid">Unique identifier of the editor to be created</param>
		/// <returns>The created editor</returns>
		/// <remarks></remarks>
		public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
		{
			// The requested identifier is ignored; every request gets the same shared editor
			// instance.
			return _editor;
		}
	} // end class ConversionForVariableEditorFactory
} // end namespace PELTELOR.ElreVia.VisualElem
