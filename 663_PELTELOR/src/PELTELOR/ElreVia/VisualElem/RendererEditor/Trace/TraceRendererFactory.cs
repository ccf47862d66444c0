using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
	/// <summary>
	/// Builds one renderer up front, which loads the icon once, and returns it for every guid.
	/// </summary>
	sealed class TraceRendererFactory : IPropertyViewRendererFactory
	{
		#region Data

		private TraceRenderer _renderer;

		#endregion


		#region Constructor

		internal TraceRendererFactory()
		{
			_renderer = new TraceRenderer();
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
