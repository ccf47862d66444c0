namespace PELTELOR.ElreVia.VisualPaintCommands
{
	using System;
	using System.Drawing;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;	
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualEditor;

	[TypeGuid("{1D504091-9CDF-41CD-AB95-84AE8F924AB6}")]
	[StorageVersion("3.3.0.0")]
	public class ClipRectCommand : RectangleCommandBase
	{
		public ClipRectCommand()
		{
		}
		public ClipRectCommand(ReadHelper rh) 
		{
			short x1 = rh.ReadShort();
			int x2 = rh.ReadShort();
			int y1 = rh.ReadShort();
			int y2 = rh.ReadShort();
			// x1 is read as short and widened by the call; the rectangle is built from the corners
			// in x1, x2, y1, y2 order.
			Rectangle rect = GetRectangle(x1, x2, y1, y2);
			// ElreVia scales from x1 to x2, but Net starts at x1 and 
			// excludes x2 -- therefore one must add a pixel to the width
			// ElreVia scales from y1 to y2, but Net starts at y1 and 
			// excludes y2 -- therefore one must add a pixel to the height
			rect.Width++;
			rect.Height++;

			Rectangle = rect;
		}
		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			Rectangle rect = TransformedRectangle(rend);

			VisuStateData data = VisuStateData.AssureAvailable(rend);
			// The current clip is saved before intersecting, so a matching UnClipRectCommand can
			// restore it. Clips nest, and each clip must be paired with exactly one unclip.
			data.ClippingStack.Push(g.Clip);
			g.IntersectClip(rect);
		}

		public override string ToString()
		{
			return string.Format("ClipRectCommand:\n\t{0}", base.ToString()); 
		}
	}
	[TypeGuid("{B0224D71-1222-4DE7-BEBF-7F011D789CCB}")]
	[StorageVersion("3.3.0.0")]
	public class UnClipRectCommand : RectangleCommandBase
	{
		public UnClipRectCommand()
		{
		}
		/// <summary>
		/// The rectangle is read so the record layout matches ClipRectCommand; Execute ignores it.
		/// </summary>
		public UnClipRectCommand(ReadHelper rh) 
		{
			short x1 = rh.ReadShort();
			int x2 = rh.ReadShort();
			int y1 = rh.ReadShort();
			int y2 = rh.ReadShort();
			Rectangle rect = GetRectangle(x1, x2, y1, y2);
			// ElreVia scales from x1 to x2, but Net starts at x1 and 
			// excludes x2 -- therefore one must add a pixel to the width
			// ElreVia scales from y1 to y2, but Net starts at y1 and 
			// excludes y2 -- therefore one must add a pixel to the height
			rect.Width++;
			rect.Height++;
			Rectangle = rect;
		}
		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			VisuStateData data = VisuStateData.FromExisting(rend.Data);
			// This pops the clip saved by the latest ClipRectCommand; with no prior clip the stack
			// is empty and the pop fails.
			g.SetClip(data.ClippingStack.Pop(), System.Drawing.Drawing2D.CombineMode.Replace);
		}

		public override string ToString()
		{
			return string.Format("UnClipRectCommand:\n\t{0}", base.ToString());
		}
	}

}
