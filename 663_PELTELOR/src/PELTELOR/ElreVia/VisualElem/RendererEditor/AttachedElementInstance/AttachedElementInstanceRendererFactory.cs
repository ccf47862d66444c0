using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.AttachedElementInstance
{
    /// <summary>
    /// Builds one renderer bound to a project, an owner and an interface name, and returns it for
    /// every guid.
    /// </summary>
    sealed class AttachedElementInstanceRendererFactory : IPropertyViewRendererFactory
    {
		#region Data

		/// <summary>
		/// The AttachedElementInstanceRenderer
		/// </summary>
		private AttachedElementInstanceRenderer _renderer;

		#endregion


		#region Constructor

		internal AttachedElementInstanceRendererFactory(int nProjectHandle, Guid owningObjectGuid, string stInterfaceToImplement)
		{
			_renderer = new AttachedElementInstanceRenderer(nProjectHandle, owningObjectGuid, stInterfaceToImplement);
		}

		#endregion


		#region Implementation of interface IPropertyViewRendererFactory

		/// <summary>
		/// Creates an IPropertyViewRenderer instance for the specified Guid.
		/// </summary>
		/// <param name="guid">The Guid which identifies an IPropertyViewRenderer instance.</param>
		/// <returns>An IPropertyViewRenderer instance.</returns>
		public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
		{
			return _renderer;
		}

		#endregion
    }
}
