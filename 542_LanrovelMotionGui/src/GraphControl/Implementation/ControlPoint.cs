using Lanrovel.Motion.Gui.GraphControl.Contracts;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
	/// <summary>
	/// Represents a point on the shape that is called control point.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
	internal class ControlPoint:IControlPointLocation
	{
		#region Members
		/// <summary>
		/// Position of the point within the owning manager's list; SetControlPointVisibility resets
		/// it to match the list slot.
		/// </summary>
		private int index;
		/// <summary>
		/// Stored in the same graph coordinates that hit testing compares against the scale
		/// selection distances.
		/// </summary>
		private PointF location;
		private bool visible;
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the location of the control point.
		/// </summary>
		/// <value>The location.</value>
		public PointF Location
		{
			get { return location; }
			set { location = value; }
		}

		/// <summary>
		/// Gets or sets the index of the control point.
		/// </summary>
		/// <value>The index.</value>
		public int Index
		{
			get { return index; }
			set { index = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="ControlPoint"/> is visible.
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}
		#endregion
	}
}
