/*
 * Non-cancelable event data for PerspectiveActivated that carries the perspective given to the
 * constructor; unlike PerspectiveActivatingEventArgs it has no initializer list and no Cancel
 * flag.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedClass]
	public class PerspectiveActivatedEventArgs : EventArgs
	{
		#region Construction
		
		public PerspectiveActivatedEventArgs (IPerspective perspective)
		{
			_perspective = perspective;
		}
		
		#endregion
		#region State

		private IPerspective _perspective;
		
		#endregion
		#region Properties

		public IPerspective Perspective
		{
			get
			{
				return _perspective;
			}
		}
		
		#endregion
	}
}
