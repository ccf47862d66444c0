/*
 * Reads a text-drawing command from a stream and paints its string into a rectangle on each
 * Execute. Execute decodes the stored bytes and applies the optional transform. DoExecute then
 * uses one of two painting paths: TextRenderer when the visu state is IVisuState3 and flag 0x20,
 * 0x40 or 0x2000 is set, otherwise Graphics.DrawString. Both paths first call
 * CalculatePossibleReducedFontsize to shrink the font until the text fits. Flags 0x40 and 0x20
 * share a text position with other commands through IVisuState3.XPos/YPos: 0x40 places the text
 * there, and 0x20 advances it by the measured text width after painting.
 */
namespace PELTELOR.ElreVia.VisualPaintCommands
{
  #region Using directives
  using System;
  using System.Text;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Windows.Forms;
  using System.Drawing.Text;

  using PELTELOR.ElreVia;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.VisualEditor;

  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core;
	#endregion

  [TypeGuid("{EAB93E3C-CDC7-4334-B3E3-4CE9D50B02B1}")]
  [StorageVersion("3.3.0.0")]
  public class DrawTextCommand : RectangleCommandBase
  {
    /// <summary>
    /// Raw flag word from the stream; its bits select placement, painting path, trimming and font
    /// reduction in DoExecute.
    /// </summary>
    private uint m_dwTextFlags;
    private readonly RawStringHelper m_rawStText;
    private Matrix _optTransform;
    
    public DrawTextCommand()
    {
      m_rawStText = new RawStringHelper(new byte[0], true, false);
    }
    /// <summary>
    /// Binary layout, read in this order: a rectangle (four points, or two when b2PointRectangle),
    /// a flags dword, a length word, then the string bytes.
    /// </summary>
    public DrawTextCommand(ReadHelper rh, bool bWstring, bool b2PointRectangle)
		{
			Point[] pt = null;
			if (!b2PointRectangle)
			{
				pt = Read4PointRectangle(rh);
			}
			else
			{
				pt = Read2PointRectangle(rh);
			}
      
      m_dwTextFlags = rh.ReadDWord();

      // If the string shall be shown in the left -> right direction only, the MayFlipOnVerticalMirroring flag must be given.
      bool mayFlipOnVerticalMirroring = (m_dwTextFlags & 0x80) != 0;

      // Bit 0x80 set passes false as the second argument; _optTransform receives the transform
      // that Execute applies around painting.
      Rectangle = RectangleCommandBase.GetRotatableRectangleAndTransform(pt, !mayFlipOnVerticalMirroring, out _optTransform);

      ushort w = rh.ReadWord();
      // The length word counts characters, and wide strings take two bytes each, so 5 characters
      // read 10 bytes.
      if (bWstring)
        w *= 2;

      m_rawStText = rh.ReadRawString(w, bWstring);
    }


    public override void Execute(Graphics g, IVisualEditorRenderer rend)
    {
      // Decoding takes the renderer, so it happens here and not in the constructor; all later
      // reads of String see the decoded text.
      m_rawStText.convertByteToString(rend);   // bytestring to string in unicode or ascii
      // The object returned by Transform is disposed when DoExecute returns.
      using(Transform(g, _optTransform, rend))
      {
        DoExecute(g, rend);
      }
    }


		private void DoExecute(Graphics g, IVisualEditorRenderer rend)
		{
			IVisuState3 visuState3 = rend.VisuState as IVisuState3;
      IVisuState4 visuState4 = rend.VisuState as IVisuState4;
			Rectangle rect;
			TextFormatFlags flags;

      if (visuState3 != null)
      {
        // Bit 0x40 moves the text to the shared position and keeps the stored width and height.
        // With bit 0x0800 and an IVisuState4, it uses the position saved through bit 0x400 by an
        // earlier command instead.
        if ((m_dwTextFlags & 0x40) != 0)
        {
          Rectangle r = Rectangle;          
          ushort x = 0;
          ushort y = 0;
          if (visuState4 != null && (m_dwTextFlags & 0x0800) != 0) //TextOutFlags.UsePreviousPosition
          {
            x = visuState4.XPosPrev;
            y = visuState4.YPosPrev;
          }
          else
          {
            x = visuState3.XPos;
            y = visuState3.YPos;
          }
          Rectangle rNew = new Rectangle(x, y, r.Width, r.Height);

          Rectangle = rNew;
        }
      }

			// Computed after the possible move, so both painting and measuring use the moved
			// rectangle.
			rect = TransformedRectangle(rend);

			flags = TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
      // The 0x20 measurement at the end also uses TextRenderer with these same flags.
      if (visuState3 != null
        && ((m_dwTextFlags & 0x0040) != 0 || (m_dwTextFlags & 0x0020) != 0 || (m_dwTextFlags & 0x2000) != 0))
      {
        //use TextRenderer for painting

        flags |= Utilities.MapDrawTextFlagsToTextFormatFlags(rend, (DrawTextFlags)m_dwTextFlags);					

				// The caller's hint is saved and restored after DrawText, so only this call
				// renders antialiased.
				TextRenderingHint trh = g.TextRenderingHint;
				g.TextRenderingHint = TextRenderingHint.AntiAlias;

				// TextRenderer takes a colour, not a brush, so black is used when the font brush
				// is not a SolidBrush.
				Color color = Color.Black;
				if (rend.VisuState.FontBrush is SolidBrush)
					color = ((SolidBrush)rend.VisuState.FontBrush).Color;

				Font font = rend.VisuState.FontState;
        font = CalculatePossibleReducedFontsize(rend, font, rect, g, flags, false);
        
				//scale Font and Rect, because texts should be really transformed and scaled with Scalable fonts, too
				font = ScaleFont(font, g.Transform.Elements[0]); 
        // Elements[0] is the horizontal scale of g.Transform, and TextRenderer only honours its
        // translation (PreserveGraphicsTranslateTransform). For this reason the font and rectangle
        // are scaled by hand: at scale 1.5 the rectangle (10,5,100,20) becomes (15,8,150,30) and a
        // 10 pt font becomes 15 pt.
        Rectangle scaledRect = ScaleRectangle(rect, g.Transform.Elements[0]);


        TextRenderer.DrawText(g, LinebreakProcessor.Instance.ProcessLinebreaks(m_rawStText.String, false), font, scaledRect, color, flags);
				
				g.TextRenderingHint = trh;
			}
			else
			{
        //use Graphics for painting (also if font is rotated)

        // there are problems with dimmed displayed texts -> antialiasing must be deactivated
        IRendererExtension4 obj = rend as IRendererExtension4;
        bool bAntialiasingInactive = false;
				TextRenderingHint preAntiAliasingMode = TextRenderingHint.SystemDefault;
        if (obj != null)
        {
          // This value is set by SetAntialiasingCommand.
          bAntialiasingInactive = obj.AntialiasingInactive;
        }
				if (bAntialiasingInactive)
				{
					preAntiAliasingMode = g.TextRenderingHint;
					g.TextRenderingHint = TextRenderingHint.SingleBitPerPixel;
				}

				Font font = rend.VisuState.FontState;
        font = CalculatePossibleReducedFontsize(rend, font, rect, g, flags, true);

        StringFormat sf = TextPropertiesService.DetermineStringFormatStatic(m_dwTextFlags);

        // auto font size reduction
        var data2 = rend.Data as IVisuStateData2;
        // This is the same no-trimming format CalculatePossibleReducedFontsize measured with, so a
        // reduced font that fits gets no ellipsis.
        if (data2 != null 
					&& data2.AutoFontSizeReduction
          && (m_dwTextFlags & 0x100) != 0)    // Wordwrap=true
        {
          sf.Trimming = StringTrimming.None;     // Don't appends "..."
        }
        
        g.DrawString(LinebreakProcessor.Instance.ProcessLinebreaks(m_rawStText.String, false), font, rend.VisuState.FontBrush, rect, sf);

        if (bAntialiasingInactive)
				{
					g.TextRenderingHint = preAntiAliasingMode;
				}
			}
      
      // Bit 0x20 advances the shared position so the next 0x40 text starts where this one ended.
      // For example, rect.Left 10 and a measured width of 40 leave XPos at 50.
      if (visuState3 != null)
      {
        if ((m_dwTextFlags & 0x20) != 0)
        {
          // Measures with the state font, not the reduced or scaled font used for painting.
          Size size = TextRenderer.MeasureText(g, m_rawStText.String, rend.VisuState.FontState, rect.Size, flags);


          visuState3.XPos = (ushort)rect.Left;
          visuState3.YPos = (ushort)rect.Top;

          IVisuState4 visuState4b = rend.VisuState as IVisuState4;
          // Bit 0x400 saves this text's start plus one pixel, which a later command reads through
          // bit 0x0800.
          if (visuState4b != null && (m_dwTextFlags & 0x400) != 0)
          {
            visuState4b.XPosPrev = (ushort)(visuState3.XPos + 1);
            visuState4b.YPosPrev = visuState3.YPos;
          }

          visuState3.XPos += (ushort)size.Width;
        }
      }
		}

    private Font ScaleFont(Font f, float scale)
    {      
      return new Font(f.FontFamily, f.SizeInPoints * scale, f.Style, GraphicsUnit.Point, f.GdiCharSet, f.GdiVerticalFont);
    }

    private Rectangle ScaleRectangle(Rectangle r, float scale)
    {     
      // Each value is rounded up on its own, so no result is below its exact product.
      int left = (int) Math.Ceiling( (double)(r.X * scale)) ;
      int top = (int) Math.Ceiling( (double)(r.Y * scale));
      int width = (int) Math.Ceiling( (double) (r.Width * scale));
      int height = (int) Math.Ceiling( (double) (r.Height * scale));
      return new Rectangle(left, top, width, height);
    }

    [DefaultSerialization("DrawTextCommandFlags")]
    [StorageVersion("3.3.0.0")]//2.9.1
    [DefaultDuplication(DuplicationMethod.Copy)]
    protected uint Flags
    {
      get
      {
        return m_dwTextFlags;
      }
      set
      {
        m_dwTextFlags = value;
      }
    }

    [DefaultSerialization("DrawTextCommandText")]
    [StorageVersion("3.3.0.0")]//2.9.1
    [DefaultDuplication(DuplicationMethod.Copy)]
    protected string Text
    {
      get
      {
        return m_rawStText.String;
      }
      set
      {
        m_rawStText.String = value;
      }
    }

    public override string ToString()
    {
      StringBuilder s = new StringBuilder();
      s.AppendFormat(
        "DrawTextCommand:\r\n\tText: {0}, Flags: {1}\r\n\t{2}",
        m_rawStText.String, m_dwTextFlags, base.ToString()
      );
      return s.ToString();
    }


    /// <summary>
    /// Method which reduces the font size if a autofontsizereduction is wished and if the rectangle is too small
    /// </summary>
    /// <param name="bUseGraphics">true for painting with graphics otherwise with textrender</param>
    private Font CalculatePossibleReducedFontsize(IVisualEditorRenderer rend, 
                                                  Font currentFont,
                                                  Rectangle r,
                                                  Graphics g,
                                                  TextFormatFlags flags,
                                                  bool bUseGraphics)
    {      
      // auto font size reduction
      var data2 = rend.Data as IVisuStateData2;
      // Reduction runs only when the renderer data enables it and bit 0x200 is clear. Both sizes
      // start one pixel larger than the rectangle, so the loop measures at least once.
      if (data2 != null && data2.AutoFontSizeReduction
        && (m_dwTextFlags & 0x200) == 0)
      {
        SizeF sizeF = new SizeF(r.Width + 1, r.Height + 1);
        Size size = new Size(r.Width + 1, r.Height + 1);
        Size wrapingSize = new Size(r.Width + 1, r.Height);
        bool bFirstRun = true;

        // Only the size for the chosen path is updated; the other keeps its oversize start value
        // but is masked by the bUseGraphics test.
        while (
          (bUseGraphics && (sizeF.Width >= 1 + r.Width || sizeF.Height >= 1 + r.Height))
          || (!bUseGraphics && (size.Width >= 1 + r.Width || size.Height >= 1 + r.Height))
          )
        {
          // The first pass measures the unchanged font, and each later pass lowers it by one. For
          // example, text that fits only at 9 is measured at 12, 11, 10 and 9.
          if (!bFirstRun)
          {
            float fNewSize = currentFont.Size - 1.0f;

            // When one more step would reach zero, the last font tried is returned even if it
            // still overflows.
            if (fNewSize <= 0.0f)
            {
              // If the font reaches its minimum size, the text wont't be autoresized
              return currentFont;
            }
            currentFont = new Font(currentFont.FontFamily, fNewSize);
          }

          if (bUseGraphics)
          {
            // Calculate the actual size of the text
            StringFormat sf = TextPropertiesService.DetermineStringFormatStatic(m_dwTextFlags);
            sf.Trimming = StringTrimming.None;   // Don't appends "..."
            // The width limit of r.Width + 1 makes the text wrap at the rectangle width, so
            // overflow mostly shows as height.
            sizeF = g.MeasureString(m_rawStText.String, currentFont, r.Width + 1, sf);
          }
          else
          {
            size = TextRenderer.MeasureText(m_rawStText.String, currentFont, wrapingSize, flags);
          }

          bFirstRun = false;
        }
      }
      return currentFont;    
    }    
  }
}
