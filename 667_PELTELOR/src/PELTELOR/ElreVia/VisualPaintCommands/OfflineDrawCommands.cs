using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Positionable version of DrawRect
	/// </summary>
	[TypeGuid("{B46E2DFA-A2E8-4925-A396-78519D9E3439}")]
	[StorageVersion("3.3.0.0")] // version of file storage subsystem where this command was introduced
	public class OfflineDrawRectCommand : DrawRectCommand, IOfflinePositionablePaintCommand
	{
		/// <summary>
		/// Default constructor fo streaming support
		/// </summary>
		public OfflineDrawRectCommand()
		{
		}

		/// <summary>
		/// Constructor 
		/// </summary>
		/// <param name="rh">Reader</param>
		/// <param name="b2PointRectangle">Local indicator because we use this one twice for 
		/// "normal" DrawRect and the 2Point version</param>
		public OfflineDrawRectCommand(ReadHelper rh, bool b2PointRectangle)
			: base(rh, b2PointRectangle)
		{
		}

		#region IOfflinePositionablePaintCommand Members

		/// <summary>
		/// Gets the smallest possible rectangle for this command.
		/// </summary>
		public Rectangle SurroundingRectangle
		{
			// For a rectangle, the stored rectangle is already the smallest box that encloses it.
			get { return Rectangle; }
		}

		/// <summary>
		/// Scales the rectangle relative to a reference point.
		/// </summary>
		/// <param name="ptRef">Scaling reference point.</param>
		/// <param name="x">X scaling value.</param>
		/// <param name="y">Y scaling value.</param>
		public void Scale(Point ptRef, double x, double y)
		{			
			// The helper returns a new rectangle, which must be assigned back because Rectangle is
			// a value type.
			Rectangle = OfflineRectCommandHelper.Scale(Rectangle, ptRef, x, y);
		}

		/// <summary>
		/// Offsets the point coordinate to a new position by parameters x and y.
		/// </summary>
		/// <param name="x">X value of point offset.</param>
		/// <param name="y">Y value of point offset.</param>
		public void Offset(int x, int y)
		{
			// Rectangle is a struct, so the offset is applied to a local copy and then written
			// back. Calling Offset directly on the property result would change only a temporary
			// copy.
			Rectangle r = Rectangle;
			r.Offset(x, y);
			Rectangle = r;
		}

		#endregion

		/// <summary>
		/// Overridden from ToString: Helper method for debugging
		/// </summary>
		public override string ToString()
		{
			return String.Format("OfflineDrawRectCommand:\n\t{0}", base.ToString());
		}
	}

	/// <summary>
	/// Positionable Version of DrawPolygon
	/// </summary>
	[TypeGuid("{977D8A95-8F35-4583-B449-10365577E473}")]
	[StorageVersion("3.3.0.0")] // version of file storage subsystem where this command was introduced
	public class OfflineDrawPolygonCommand : DrawPolygonCommand, IOfflinePositionablePaintCommand
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public OfflineDrawPolygonCommand()
		{
		}

		/// <summary>
		/// Constructor for offline position calculation
		/// </summary>
		/// <param name="rh">Reader</param>
		public OfflineDrawPolygonCommand(ReadHelper rh)
			:base(rh)
		{
		}

		#region IOfflinePositionablePaintCommand Members

		/// <summary>
		/// Gets the surrounding rectangle.
		/// </summary>
		public Rectangle SurroundingRectangle
		{
			// The enclosing box is computed from the current points on every call, so it reflects
			// any scaling or moving done earlier.
			get { return PolygonCommandUtils.SurroundingRect(Points); }
		}

		/// <summary>
		/// Scales the polygon points relative to a reference point.
		/// </summary>
		/// <param name="ptRef">Scaling reference point.</param>
		/// <param name="x">X scaling value.</param>
		/// <param name="y">Y scaling value.</param>
		public void Scale(Point ptRef, double x, double y)
		{
			// The polygon's point collection is modified in place by the helper.
			PolygonCommandUtils.Scale(ptRef, x, y, Points);
		}

		/// <summary>
		/// Offsets the point coordinate to a new position by parameters x and y.
		/// </summary>
		/// <param name="x">X value of point offset.</param>
		/// <param name="y">Y value of point offset.</param>
		public void Offset(int x, int y)
		{
			PolygonCommandUtils.Offset(x, y, Points);
		}

		#endregion

		/// <summary>
		/// Overridden from ToString: Helper method for debugging.
		/// </summary>
		/// <returns>String representation for debugging purpose.</returns>
		public override string ToString()
		{
			return String.Format("OfflineDrawPolygonCommand:\n\t{0}", base.ToString());
		}
	}
}
