/*
 * Provides print helpers: a text description of a font, drawing text or an image into a cell
 * rectangle with alignment and rotation, picking a printable editor view factory for an object,
 * and a temporary EMF file name. DrawText builds its StringFormat through
 * CreateStringFormatForCell. For positive rotation, DrawText renders the text into a bitmap and
 * hands that bitmap to DrawImage. GetPrintableEditorViewFactory filters candidates through
 * IsPrintable, which probes each factory by creating a view and keeps the answer in a static cache
 * for later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.WorkspaceEditor;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;


namespace PELTELOR.ElreVia.PrintEngine
{
		internal static class Common
    {
      /// <summary>
      /// Produces text such as "Arial; 10pt; Bold; Italic". The size is rounded to whole points
      /// with Math.Round's default to-even rule, so 10.5 gives 10 and 11.5 gives 12.
      /// </summary>
      public static String GetFontString(Font font)
      {
        if (font == null)
        { throw new ArgumentNullException("font"); }

        LStringBuilder sb = new LStringBuilder();
        sb.AppendFormat("{0}; {1}pt", font.Name, Math.Round(font.SizeInPoints, 0));
        if (font.Style != FontStyle.Regular)
        { 
          // FontStyle.Regular is zero, so each test is a plain flag check. Flags are appended in
          // the fixed order Bold, Italic, Strikeout, Underline.
          if ((font.Style & FontStyle.Bold) != FontStyle.Regular) sb.Append("; Bold");
          if ((font.Style & FontStyle.Italic) != FontStyle.Regular) sb.Append("; Italic");
          if ((font.Style & FontStyle.Strikeout) != FontStyle.Regular) sb.Append("; Strikeout");
          if ((font.Style & FontStyle.Underline) != FontStyle.Regular) sb.Append("; Underline");
        }
        return sb.ToString();
      }

      public static void DrawText(
        Graphics g,
        StringAlignment horizontalAlignment,
        StringAlignment verticalAlignment,
        bool bWrapLines,
        bool bClipText,
        float fOrientation,
        Font font,
        Color foreColor,
        string stText,
        Rectangle bounds)
      {
        StringFormat sf = CreateStringFormatForCell(
          horizontalAlignment,
          verticalAlignment,
          bWrapLines,
          bClipText);

        Debug.Assert(sf != null);

        // The text area is inset by 10 units on every side. For example, bounds (0,0,100,50) give
        // rect (10,10,80,30).
        var rect = new Rectangle(bounds.X + 10, bounds.Y + 10, bounds.Width - 20, bounds.Height - 20);
       
        using (Brush brush = new SolidBrush(foreColor))
        {
          PointF pt = new PointF();

          // The anchor pt is the left edge, middle or right edge of rect, chosen by alignment.
          // With the rect above and Center/Center, pt is (50,25); the halves use integer division.
          // Rotation pivots around this point.
          switch (horizontalAlignment)
          {
            case StringAlignment.Near:
            pt.X = rect.X;
            break;

            case StringAlignment.Center:
            pt.X = rect.X + rect.Width / 2;
            break;

            case StringAlignment.Far:
            pt.X = rect.X + rect.Width;
            break;
          }

          switch (verticalAlignment)
          {
            case StringAlignment.Near:
            pt.Y = rect.Y;
            break;

            case StringAlignment.Center:
            pt.Y = rect.Y + rect.Height / 2;
            break;

            case StringAlignment.Far:
            pt.Y = rect.Y + rect.Height;
            break;
          }

          // The clone is rotated so that the original transform can be put back after drawing. A
          // negative angle turns counter-clockwise on a y-down page.
          Matrix matrix = g.Transform;
          Matrix clone = matrix.Clone();
          clone.RotateAt(-fOrientation, pt);

          // Only positive angles take the bitmap path. Zero and negative angles draw directly
          // through the rotated clone.
          if (fOrientation > 0)
          {
            // Math.Max keeps the bitmap at least 1x1 when the inset leaves rect with a width or
            // height of zero or less.
            using (Image img = new Bitmap(Math.Max(1, rect.Width), Math.Max(1, rect.Height)))
            {
              using (Graphics tmpg = Graphics.FromImage(img))
              {
                // The pivot keeps the anchor's horizontal offset within rect, plus 1, and sits at
                // the bitmap's vertical middle.
                Point tmpPoint = new Point((int)pt.X - rect.X + 1, img.Height / 2);
                Matrix tmpmat = new Matrix();
                tmpmat.RotateAt(-fOrientation, tmpPoint);
                tmpg.Transform = tmpmat;
                tmpg.DrawString(stText, font, brush, new PointF(tmpPoint.X, tmpPoint.Y), sf);
                // The rotated text is already in the bitmap, so it is drawn with orientation 0. It
                // is then scaled into the full, un-inset bounds.
                DrawImage(g, horizontalAlignment, verticalAlignment, 0, img, bounds);
              }
            }
          }
          else
          {

            g.Transform = clone;
            g.DrawString(stText, font, brush, rect, sf);
            // Restoring the saved transform keeps later drawing on g unrotated.
            g.Transform = matrix;
          }

        }
      }

      public static void DrawImage(
        Graphics g,
        StringAlignment horizontalAlignment,
        StringAlignment verticalAlignment,
        float fOrientation,
        Image image,
        Rectangle bounds)
      {
        // Sizes are converted to inches (pixels divided by DPI), and then one factor fits both
        // dimensions, which keeps the aspect ratio. For example, 200x100 pixels at 100 DPI is 2x1
        // inches; bounds of 300x300 give a factor of min(150,300)=150, so the image is drawn at
        // 300x150.
        var imageSize = new SizeF(image.Width / image.HorizontalResolution, image.Height / image.VerticalResolution);
        var factor = (float)Math.Min(bounds.Width / imageSize.Width, bounds.Height / imageSize.Height);
        imageSize.Width *= factor;
        imageSize.Height *= factor;

        PointF pt1 = new PointF();  // contains the point used for matrix.RotateAt()
        PointF pt2 = new PointF();

        switch (horizontalAlignment)
        {
          case StringAlignment.Near:
          pt1.X = pt2.X = bounds.X;
          break;

          case StringAlignment.Center:
          pt1.X = pt2.X = bounds.X + bounds.Width / 2;
          pt2.X = bounds.X + (bounds.Width - imageSize.Width) / 2;
          break;

          case StringAlignment.Far:
          pt1.X = pt2.X = bounds.X + bounds.Width;
          pt2.X = bounds.X + bounds.Width - imageSize.Width;
          break;
        }

        switch (verticalAlignment)
        {
          case StringAlignment.Near:
          pt1.Y = pt2.Y = bounds.Y;
          break;

          case StringAlignment.Center:
          pt1.Y = pt2.Y = bounds.Y + bounds.Height / 2;
          pt2.Y = bounds.Y + (bounds.Height - imageSize.Height) / 2;
          break;

          case StringAlignment.Far:
          pt1.Y = pt2.Y = bounds.Y + bounds.Height;
          pt2.Y = bounds.Y + bounds.Height - imageSize.Height;
          break;
        }

        // The rotation pivots on pt1, but the image's position comes from centring it in bounds at
        // the draw call. With the example above, the top-left corner is (0,75) relative to bounds.
        Matrix matrix = g.Transform;
        Matrix clone = matrix.Clone();
        clone.RotateAt(-fOrientation, pt1);

        g.Transform = clone;
        g.DrawImage(
          image,
          bounds.X + (bounds.Width - imageSize.Width) / 2,
          bounds.Y + (bounds.Height - imageSize.Height) / 2,
          imageSize.Width,
          imageSize.Height);
        g.Transform = matrix;
      }

      private static StringFormat CreateStringFormatForCell(
        StringAlignment horizontalAlignment,
        StringAlignment verticalAlignment,
        bool bWrapLines,
        bool bClipText)
      {
        StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
        sf.Alignment = horizontalAlignment;
        // GenericTypographic carries LineLimit and NoClip. Clearing them lets the arguments alone
        // decide clipping and lets a partly visible last line be drawn.
        sf.FormatFlags &= ~(StringFormatFlags.LineLimit | StringFormatFlags.NoClip);
        if (!bWrapLines)
        { sf.FormatFlags |= StringFormatFlags.NoWrap; }
        if (!bClipText)
        { sf.FormatFlags |= StringFormatFlags.NoClip; }
        // With no hotkey prefix, an ampersand prints literally instead of underlining the next
        // character.
        sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
        sf.LineAlignment = verticalAlignment;
        sf.Trimming = StringTrimming.Character;

        return sf;
      }

      /// <summary>
      /// Starts from the editor view factories for the object's type and embedded types and keeps
      /// only the printable ones. Each customizing selector may then edit the list. The default
      /// factory wins if it survives, otherwise the first entry does, and Guid.Empty means that no
      /// factory is printable.
      /// </summary>
      public static Guid GetPrintableEditorViewFactory(IMetaObjectStub mos)
      {
        List<Guid> printableFactories =
          ((IEngine)APEnvironment.Engine).Frame.ViewFactoryManager.GetEditorViewFactories(mos.ObjectType, mos.EmbeddedObjectTypes)
            .Where(g => IsPrintable(g)).ToList();

        foreach (var sel in APEnvironment.CustomizedEditorViewFactorySelectors)
        {
          sel.EditEditorViewFactoryList(printableFactories, mos.ObjectType, mos.EmbeddedObjectTypes);
        }

        // This second pass drops any non-printable Guid that a selector added.
        printableFactories.RemoveAll(g => !IsPrintable(g));

        Guid defaultEditorViewFactoryGuid = ((IEngine)APEnvironment.Engine).Frame.ViewFactoryManager.GetDefaultEditorViewFactory(mos.ObjectType, mos.EmbeddedObjectTypes);

        if (printableFactories.Contains(defaultEditorViewFactoryGuid))
        {
          return defaultEditorViewFactoryGuid;
        }
        else if (printableFactories.Count > 0)
        {
          return printableFactories[0];
        }

        return Guid.Empty;
      }

      /// <summary>
      /// Caches printability per factory Guid, including false results. No code here ever clears
      /// it.
      /// </summary>
      private static LDictionary<Guid, bool> s_isFactoryPrintable = new LDictionary<Guid, bool>();

      [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
      private static bool IsPrintable(Guid editorViewFactoryGuid)
      {
        if (s_isFactoryPrintable.ContainsKey(editorViewFactoryGuid))
        {
          return s_isFactoryPrintable[editorViewFactoryGuid];
        }

        IEditorViewFactory editorViewFactory = ((IEngine)APEnvironment.Engine).Frame.ViewFactoryManager.GetEditorViewFactory(editorViewFactoryGuid);

        bool result;

        if (editorViewFactory == null)
        { result = false; }

        else if (editorViewFactory is IModelessEditorViewFactory)
        {
          IModelessEditorViewFactory modelessEditorViewFactory = (IModelessEditorViewFactory)editorViewFactory;

          // Printability can only be learned by creating a view and testing its interfaces.
          IEditorView editorView = modelessEditorViewFactory.Create();

          result = editorView is IPrintable || editorView is IPrintableEx;

          // The probe view's control is disposed once the answer is known.
          if (editorView != null && editorView.Control != null)
            editorView.Control.Dispose();
        }

        else if (editorViewFactory is IModalEditorViewFactory)
        {
          IModalEditorViewFactory modalEditorViewFactory = (IModalEditorViewFactory)editorViewFactory;

          IModalEditorView editorView = modalEditorViewFactory.Create();

          result = editorView is IPrintable || editorView is IPrintableEx;
        }

        else
        {
          result = false;
        }

        s_isFactoryPrintable[editorViewFactoryGuid] = result;

        return result;
      }

      public static string GetTempEmfFileName()
      {
        // The file name comes from the engine's temporary file service, using the tag
        // "PrintEngine" and the extension "emf".
        return APEnvironment.Engine.TemporaryFileService.GetTempFile("PrintEngine", "emf");
      }
    }
}
