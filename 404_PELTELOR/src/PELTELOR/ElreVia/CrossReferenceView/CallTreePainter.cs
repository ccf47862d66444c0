using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Printing;
using System.Diagnostics;


namespace PELTELOR.ElreVia.CrossReferenceView
{
   internal class CallTreePainter : IPrintPainter
   {
      /// <summary>
      /// Padding text added around each cell and after each header so columns do not touch.
      /// </summary>
      const string SPACING = "XXXXX";
      const int HEADER_TOP_SPACING = 5;
      const int HEADER_BOTTOM_SPACING = 15;

      private CallTreeModel _model;
      private Font _font;
      private Brush _brush;
      private Pen _pen;
      private bool _selectedOnly;
      private int[] _columnWidths = null;
      private LList<CallTreeNode> _nodes;
      private int _current;

      public CallTreePainter(CallTreeModel model, bool selectedOnly, Font font, Brush brush)
      {
         _font = font;
         _brush = brush;
         _pen = new Pen(_brush);
         _model = model;
         _selectedOnly = selectedOnly;
         // The nodes are captured once when the painter is created; later tree changes are not
         // printed.
         _nodes = _model.GetNodes(selectedOnly).ToLList();
      }

      /// <summary>
      /// Each column is as wide as its widest padded cell or header; if the sum exceeds the page,
      /// the widest column is trimmed one pixel at a time.
      /// </summary>
      private void ComputeColumnWidths(Graphics g, Rectangle pageRect)
      {
         int nCols = Common.CallTree_Columns.Count();
         _columnWidths = new int[nCols];

         // Compute the column width for the subnodes.
         foreach (CallTreeNode node in _nodes)
         {
            for (int i = 0; i < nCols; i++)
            {
               // The cast assumes every column value is a string.
               string subnodestring = SPACING + ((string)node.GetValue(i)) + SPACING;
               int subnodewidth = g.MeasureString(subnodestring, _font).ToSize().Width;
               _columnWidths[i] = Math.Max(_columnWidths[i], subnodewidth);
            }
         }

         // Compute the column width for the headers.
         int totalWidth = 0;
         for (int i = 0; i < nCols; i++)
         {
            string headerstring = _model.GetColumnName(i) + SPACING;
            int headerwidth = g.MeasureString(headerstring, _font).ToSize().Width;
            _columnWidths[i] = Math.Max(_columnWidths[i], headerwidth);
            totalWidth += _columnWidths[i];
         }

         // Shorten the columns if the tree is too wide for the page.
         for (int excess = totalWidth - pageRect.Width; excess > 0; excess--)
         {
            int maxIndex = 0;
            int maxWidth = 0;
            for (int col = 0; col < nCols; col++)
            {
               if (_columnWidths[col] > maxWidth)
               {
                  maxWidth = _columnWidths[col];
                  maxIndex = col;
               }
            }
            _columnWidths[maxIndex]--;
         }
      }

      /// <summary>
      /// Print one page.
      /// </summary>
      /// <param name="g"> The graphics object to print to. </param>
      /// <param name="pageRect"> The rectangle of the page. </param>
      /// <param name="nConsumedHeight"> The height consumed on the page by the header and the printed nodes. </param>
      /// <returns> true if there are more pages to print (i.e. the tree is longer than the page). </returns>
      public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
      {
         bool bMorePages = false;

         // Widths are computed once, on the first page, and reused for all later pages.
         if (_columnWidths == null)
         {
            ComputeColumnWidths(g, pageRect);
         }

         nConsumedHeight = 0;

         int y = pageRect.Top;

         nConsumedHeight += PrintHeader(g, pageRect);
         y += nConsumedHeight;

         int nFirstOnPage = _current;
         while (_current < _nodes.Count)
         {
            CallTreeNode node = _nodes[_current];

            // The clip rectangle covers only the part of the page still free below the header and
            // the nodes already printed.
            Rectangle clipRect = new Rectangle(pageRect.X, y, pageRect.Width, pageRect.Height - nConsumedHeight);
            int nNextPageHeight = node.Print(g, clipRect, _font, _brush, _pen, _columnWidths);
            // A negative result means the node does not fit on this page.
            if (nNextPageHeight < 0)
            {
               // If the first node on this page does not fit, no further page is requested, which prevents
               // an endless page loop.
               bMorePages = _current > nFirstOnPage;
               break;
            }

            _current++;
            nConsumedHeight += nNextPageHeight;
            y += nNextPageHeight;
         }

         return bMorePages;
      }

      private int PrintHeader(Graphics g, Rectangle pageRect)
      {
         // ComputeColumnWidths must run before the header is printed.
         Debug.Assert(_columnWidths != null);

         int maxHeight = 0;

         int x = pageRect.X;
         for (int i = 0; i < Common.CallTree_Columns.Count(); ++i)
         {
            int width = _columnWidths[i];
            string header = Common.CallTree_Columns[i];
            int height = g.MeasureString(header, _font, width).ToSize().Height;
            maxHeight = Math.Max(maxHeight, height);
            Rectangle clipRect = new Rectangle(x, pageRect.Y, width, pageRect.Height);
            g.DrawString(header, _font, _brush, clipRect);
            x += width;
         }

         // The rule is drawn 5 pixels below the tallest header, and the header block ends 15
         // pixels below that rule.
         maxHeight += HEADER_TOP_SPACING;
         g.DrawLine(_pen, pageRect.X, pageRect.Y + maxHeight, pageRect.X + pageRect.Width, pageRect.Y + maxHeight);
         maxHeight += HEADER_BOTTOM_SPACING;
         return maxHeight;
      }

      /// <summary>
      /// The finalizer disposes only the pen it created; the font and brush come from the caller.
      /// </summary>
      ~CallTreePainter()
      {
         if (_pen != null) _pen.Dispose();
         _font = null;
         _brush = null;
         _pen = null;
      }
   }
}
