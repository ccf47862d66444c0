/*
 * Variant of DrawButtonOnClientCommand that offline layout code can move and resize. It reads the
 * same stream data as its base and works on the base class's Rectangle for its bounds, scaling and
 * offset.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{DB669EDA-8E63-431a-B7EE-6E1B419166A1}")]
	[StorageVersion("3.3.0.0")]
	public class OfflineDrawButtonOnClientCommand : DrawButtonOnClientCommand, IOfflinePositionablePaintCommand
	{
		public OfflineDrawButtonOnClientCommand() : base()
		{
		}
		
		public OfflineDrawButtonOnClientCommand(ReadHelper rh) : base(rh)
		{
		}
		
		#region IOfflinePositionablePaintCommand
		
		public Rectangle SurroundingRectangle {
			get { return Rectangle; }
		}
		
		public void Scale(Point ptRef, double x, double y)
		{
			// OfflineRectCommandHelper computes the scale around ptRef, and the result replaces
			// the stored rectangle.
			Rectangle = OfflineRectCommandHelper.Scale(Rectangle, ptRef, x, y);
		}
		
		public void Offset(int x, int y)
		{
			// Rectangle is a struct, so the property hands back a copy. The copy is shifted and
			// then written back, because calling Offset on the property alone would change
			// nothing.
			Rectangle r = Rectangle;
			r.Offset(x, y);
			Rectangle = r;
		}
		
		#endregion
		
		public override string ToString()
		{
			return String.Format("OfflineDrawButtonOnClientCommand:\n\t{0}", base.ToString());
		}
	}
}
