/*
 * Cancelable event data for PerspectiveActivating that carries the perspective and its list of
 * initializers; handlers can set the inherited Cancel flag, and both references are fixed by the
 * constructor.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedClass]
	public class PerspectiveActivatingEventArgs : CancelEventArgs
	{
		#region Construction

		public PerspectiveActivatingEventArgs (IPerspective perspective, IList<IPerspectiveInitializer> initializers)
		{
			_perspective = perspective;
			_initializers = initializers;
		}
		#endregion
		#region State

		private IPerspective _perspective;
		/// <summary>
		/// The list is stored by reference and not copied, so any change made through Initializers
		/// is made to the caller's own list object.
		/// </summary>
		private IList<IPerspectiveInitializer> _initializers;
		
		#endregion
		#region Properties

		public IPerspective Perspective
		{
			get
			{
				return _perspective;
			}
		}
		
		public IList<IPerspectiveInitializer> Initializers
		{
			get
			{
				return _initializers;
			}
		}
		
		#endregion
	}
}
