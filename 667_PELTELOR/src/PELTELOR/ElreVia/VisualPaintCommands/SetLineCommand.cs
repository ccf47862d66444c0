/*
 * Builds a GDI+ Pen from a line-style record and, on Execute, installs it as the renderer's
 * current line state. The constructor decodes style, color, width and, when the record is long
 * enough, cap, join and miter fields. What those fields mean depends on
 * VisualizationProfileVersions.GE_V35_11. Execute adjusts smoothing and opacity on the Graphics
 * and the pen before publishing the same Pen instance.
 */
namespace PELTELOR.ElreVia.VisualPaintCommands
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;	
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualEditor;

	[TypeGuid("{FA87E8E8-262E-4182-B456-3AC2142BDE7B}")]
	[StorageVersion("3.3.0.0")]
	public class SetLineCommand : CommandBase
	{
		#region Properties & Flags

		public enum LineJoinFlags : ushort
		{
			Miter = 0,
			Bevel = 1,
			Round = 2
		}

		public enum LineCapFlags : ushort
		{
			Cap_Flat = 0,
			Cap_Square = 1,
			Cap_Round = 2
		}

		public enum LineFlags : ushort
		{
			Solid      = 0,
			Dash	   = 1,
			Dot        = 2,
			DashDot    = 3,
			DashDotDot = 4,
			Null	   = 5
		}
		#endregion

		#region Member Variables
		[DefaultDuplication(DuplicationMethod.Default)]
		private Pen m_Pen = null;

        private UInt32 _dwFlags = 0;
		#endregion
		public SetLineCommand()
		{
		}
		/// <summary>
		/// The fixed part is a style word, a color word and a width word. Without the optional part
		/// the pen gets no cap change, a miter join and a miter value of 1, or 3 under GE_V35_11.
		/// </summary>
		public SetLineCommand(ReadHelper rh)
		{
			int iStart = rh.ReadIndex;
			UInt32 dwFlags = rh.ReadDWord();
			_dwFlags = dwFlags;
			UInt32 dwColor = rh.ReadDWord();
			UInt16 wWidth = rh.ReadWord();

            UInt16 wBeginEndFlag = 0; 
  			LineJoinFlags wBeginIntersectFlag = (LineJoinFlags) LineCapFlags.Cap_Flat;
            UInt16 wMaxMiter = 1;
            if (VisualizationProfileVersions.GE_V35_11)
            {
                wMaxMiter = 3;
            }
            // The cap, join and miter fields are read only when CommandLen is more than 11 beyond
            // what has been consumed since iStart. The miter field is a word under GE_V35_11 and a
            // byte otherwise.
            if (rh.CommandLen > (rh.ReadIndex - iStart) + 11)
            {
                wBeginEndFlag = rh.ReadWord();
                wBeginIntersectFlag = (LineJoinFlags)rh.ReadWord();
                if (VisualizationProfileVersions.GE_V35_11)
                {
                    wMaxMiter = rh.ReadWord();
                }
                else
                {
                    wMaxMiter = rh.ReadByte();
                }
            }	
			

			// The Null style (5) clears the color's top byte; other styles set it when
			// CompilerVersions.GE_V35_6 is false.
			if (dwFlags == (int) LineFlags.Null)
			{
				dwColor &= 0x00ffffff;
			}
			else if (!CompilerVersions.GE_V35_6)
			{
				dwColor |= UInt32.MaxValue << 24;
			}

			Color col = ReadHelper.FromDWord(dwColor);
			m_Pen = new Pen(col, wWidth);

            // Under GE_V35_11 the stored value is halved (3 gives 1.5); otherwise it is multiplied
            // by the width (1 with width 4 gives 4).
            if (VisualizationProfileVersions.GE_V35_11)
            {
                m_Pen.MiterLimit = (float)wMaxMiter / (float)2;
            }
            else
            {
                m_Pen.MiterLimit = (float)(wMaxMiter * wWidth);
            }

			// Only styles 1 to 4 change the dash style; 0, Null and unknown values keep the pen's
			// default.
			if (dwFlags != 0)
			{				
				switch (dwFlags)
				{
					case (int)LineFlags.Dash : m_Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
						break;
					case (int)LineFlags.Dot : m_Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
						break;
					case (int)LineFlags.DashDot : m_Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
						break;
					case (int)LineFlags.DashDotDot : m_Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
						break;
				}
			}
			// The cap word is a bitmask. Bit 2 gives round caps and bit 1 square caps. When both
			// are set (3), the square check runs second and wins.
			if (wBeginEndFlag != 0)
			{
				if ((wBeginEndFlag & (ushort)LineCapFlags.Cap_Round) != 0)
				{
					m_Pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
					m_Pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
				}

				if ((wBeginEndFlag & (ushort)LineCapFlags.Cap_Square) != 0)
				{
					m_Pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
					m_Pen.StartCap = System.Drawing.Drawing2D.LineCap.Square;
				}
			}
			// An unknown join value only asserts in debug builds and leaves the pen's default
			// join.
			switch (wBeginIntersectFlag)
			{
				case LineJoinFlags.Miter : 
					if (VisualizationProfileVersions.GE_V35_11)
					{
						m_Pen.LineJoin = System.Drawing.Drawing2D.LineJoin.MiterClipped;
					}
					else
					{
						m_Pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
					}
					break;
				case LineJoinFlags.Bevel : 
					m_Pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
					break;
				case LineJoinFlags.Round : 
					m_Pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
					break;
                default:
					Debug.Assert(false, "Invalid LineJoinFlag!");
                    break;
			}
		}
		
	

		/// <summary>
		/// Smoothing is set only for renderers implementing IRendererExtension. HighQuality is
		/// chosen for solid pens when antialiasing is on and not suspended through
		/// IRendererExtension4; otherwise it is None.
		/// </summary>
		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			bool antialiasingInactive = false;
			if (rend is IRendererExtension4 ext)
			{
				antialiasingInactive = ext.AntialiasingInactive;
			}
			if (rend is IRendererExtension ex)
			{
				if ((m_Pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Solid) && ex.AntialiasedDrawing && !antialiasingInactive)
				{
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
				}
				else
				{
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				}
			}
			// Makes the pen opaque for renderers without semitransparent drawing, except for the
			// Null style, which must stay invisible. The change is made on the stored pen, so it
			// persists.
			if (rend is IRendererExtension && rend is IRendererExtension2 rendEx2 && !rendEx2.SemiTransparentDrawing && _dwFlags != (int)LineFlags.Null)
			{
				Color col = Color.FromArgb(0xFF, m_Pen.Color);
				m_Pen.Color = col;
			}			 

			rend.VisuState.LineState = m_Pen;
		}

		[DefaultSerialization("SetLineCommandPen")]
		[StorageVersion("3.3.0.0")]
		protected SerializablePen SafeablePen
		{
			get
			{
				return new SerializablePen(m_Pen);
			}
			set
			{
				m_Pen = value.LoadedPen;
			}
		}
		public override string ToString()
		{
			return string.Format("SetLineCommand:\n\tColor: {0}, Width: {1}", m_Pen.Color, m_Pen.Width);
		}
		/// <summary>
		/// The new pen is built from the brush and a transformed width only.
		/// </summary>
		private Pen TransformedPen(IVisualEditorRenderer renderer)
		{
			if (renderer is ITransformingRenderer)
			{
				return new Pen(m_Pen.Brush, (float)((ITransformingRenderer)renderer).TransformDouble(m_Pen.Width));
			}
			else
				return m_Pen;
		}
	}
}
