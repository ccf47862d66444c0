using System;
using System.Drawing;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Event args for mouse clicks on a property view cell.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedClass()]
	public class PropertyViewMouseEventArgs : EventArgs
	{
		/// <summary>
		/// Both fields are readonly, so the arguments cannot change after the event is raised.
		/// </summary>
		private readonly IPropertyViewNode _clickedNode;
		private readonly Point _position;

		/// <summary>
		/// Constructor of PropertyViewMouseEventArgs.
		/// </summary>
		/// <param name="clickedNode">Clicked node.</param>
		/// <param name="position">Mouse position.</param>
		public PropertyViewMouseEventArgs(IPropertyViewNode clickedNode, Point position)
		{
			// Null is not checked here, so handlers cannot assume a node was hit.
			_clickedNode = clickedNode;
			_position = position;
		}

		/// <summary>
		/// Clicked node.
		/// </summary>
		public IPropertyViewNode ClickedNode
		{
			get
			{
				return _clickedNode;
			}
		}

		/// <summary>
		/// Mouse position.
		/// </summary>
		public Point Position
		{
			get
			{
				return _position;
			}
		}
	}
}
