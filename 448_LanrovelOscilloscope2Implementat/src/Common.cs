/*
 * Builds images for oscilloscope graph views. GetChannelSymbolImage picks an icon by the kind of
 * signal source behind a channel, following merged channels to the channel they reference.
 * GetAsBitmap renders a graph view into a 1024-pixel-wide bitmap. It prints the graph through a
 * GDI device context, then draws record setup, trigger setup, an optional cursor block and a
 * per-channel table below it as GDI+ text. Each block moves a running vertical position down by
 * its measured height. On success the caller owns the returned bitmap.
 */
using System;
using System.Drawing;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Common;
using System.Drawing.Imaging;
using System.Text;
using System.Globalization;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
  internal static class Common
  {
    /// <summary>
    /// A null channel, or one without a signal source, gets the blank shared bitmap. Math sources
    /// get the function icon, variable addresses get the variable icon, and every other source gets
    /// the parameter icon.
    /// </summary>
    internal static Image GetChannelSymbolImage(IChannel channel)
    {
      if (channel == null)
      {
        return EmptyBitmap;
      }

      IMergedChannel mchannel = channel as IMergedChannel;
      // A merged channel has no icon of its own, so the call recurses into the referenced channel;
      // a null reference ends there with the blank bitmap.
      if (mchannel != null)
      {
        return GetChannelSymbolImage(mchannel.ReferencedChannel);
      }

      if (channel.SignalSource == null)
      {
        return EmptyBitmap;
      }

      if (channel.SignalSource is IMathSignalSource)
      {
        return ViewResources.functionSymbolImage;
      }
      else if (channel.SignalSource.Address is IVariableAddress)
      {
        return ViewResources.variableSymbolImage;
      }

      return ViewResources.parameterSymbolImage;
    }

    /// <summary>
    /// One blank 16x16 image is shared by every caller, so callers must not dispose or draw on it.
    /// </summary>
    private static readonly Image EmptyBitmap = new Bitmap(16, 16);

    /// <summary>
    /// A null view or a view without an oscillogram yields a blank 10x10 bitmap and not an
    /// exception.
    /// </summary>
    internal static Bitmap GetAsBitmap(IGraphView graphView)
    {
      if (graphView == null)
      {
        return new Bitmap(10, 10);
      }

      if (graphView.Oscillogram == null)
      {
        return new Bitmap(10, 10);
      }

      // Settings come from the oscillogram itself, but an online oscillogram reports time base,
      // sample rate and trigger from its record setup instead.
      var rs = (IOscillogramSettings)graphView.Oscillogram;
      var onlineOscillogram = graphView.Oscillogram as IOnlineOscillogram;
      if (onlineOscillogram != null)
      {
        rs = onlineOscillogram.RecordSetup;
      }

      bool show_cursor = graphView.Oscillogram.IsCursorVisible;
      // Reserves 32 pixels for the cursor value row only when cursors are shown.
      int row_heigth = show_cursor ? 32 : 0;
      int channels_cnt = graphView.Oscillogram.Channels.SignalSourcesCount;
      // Scales the graph height to a 1000-pixel print width while keeping the aspect ratio. For
      // example, a 600x300 view gives 300*1000/600 = 500. The next line leaves that value
      // unchanged, and a zero GraphWidth throws DivideByZeroException before any bitmap exists.
      int height1 = (graphView.GraphHeight * 1000) / graphView.GraphWidth;
      int height = (1000 * height1) / 1000;
      // Height is the graph, plus 142 pixels for margins and setup text, plus 13 pixels per signal
      // source, plus the cursor row. With 4 sources, cursors shown and a 500-pixel graph, that is
      // 500+142+52+32 = 726.
      Bitmap bitmap = new Bitmap(1024, height + 142 + (channels_cnt * 13) + row_heigth);
      try
      {
        Graphics g = Graphics.FromImage(bitmap);
        using (SolidBrush whiteBrush = new SolidBrush(Color.White))
        {
          g.FillRectangle(whiteBrush, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
        }

        // GDI+ drawing on g is not allowed while the HDC is held, so the handle is released in
        // finally before any text is drawn.
        IntPtr graphicsDescription = g.GetHdc();
        try
        {
          // drawing information in graph into bitmap
          graphView.PrintGraph(graphicsDescription, 12, 12, 1000, height);
        }
        finally
        {
          g.ReleaseHdc(graphicsDescription);
        }

        using (Font font = new Font("Courier New", 8))
        {
          StringBuilder sb = new StringBuilder();
          // The regional culture formats the time base, the cursor text and the channel positions.
          var culture = graphView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;

          // record setup
          sb.AppendLine(ViewResources.TimeBase.FormatLine(20) + Converter.ToString(culture, rs.TimeBase, 3));
          sb.Append(ViewResources.SampleRate.FormatLine(20) + Converter.ToString(culture, rs.SampleRate));

          using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
          {
            g.DrawString(sb.ToString(), font, Brushes.Black, 48, height + 20, format);
          }
          // The measured height of the record setup block is kept so the next section can start
          // below the taller of the two side-by-side blocks.
          long rs_height = (long)g.MeasureString(sb.ToString(), font).Height;

          sb.Clear();
          long tg_height = 0;
          // trigger setup
          if (graphView.Oscillogram.Trigger != null)
          {
            sb.AppendLine(ViewResources.TriggerDelay.FormatLine(26) + rs.Trigger.Delay + " %");
            sb.AppendLine(ViewResources.TriggerSource.FormatLine(26) + rs.Trigger.DisplayText);

            ITriggerWithValue t = rs.Trigger as ITriggerWithValue;
            if (t != null)
            {
              sb.Append(ViewResources.TriggerEdge.FormatLine(26));
              sb.AppendLine(Converter.ToString(t.TriggerEdge));

              IChannelTrigger ct = t as IChannelTrigger;

              INumber value = t.TriggerValue;

              string unit = string.Empty;
              // When the trigger is tied to a channel with a scalable source, the raw trigger
              // value is converted to that source's scale and unit; otherwise it is printed raw
              // with no unit.
              IScalableSignalSource scaledSignal = ct?.TriggerChannel.SignalSource as IScalableSignalSource;
              if (scaledSignal != null)
              {
                value = scaledSignal.Scale(value);
                unit = scaledSignal.Unit;
              }

              sb.Append(ViewResources.TriggerValue.FormatLine(26));
              sb.Append(Converter.ToString(value));
              sb.AppendLine(unit);
            }

            using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
            {
              // The trigger block is drawn at x=360, beside the record setup block that starts at
              // x=48.
              g.DrawString(sb.ToString(), font, Brushes.Black, 360, height + 20, format);
            }
            tg_height = (long)g.MeasureString(sb.ToString(), font).Height;
          }

          // Leaves a 20-pixel gap after whichever setup block is taller; with no trigger,
          // tg_height stays 0.
          long position = height + 20 + System.Math.Max(rs_height, tg_height) + 20;
          // Any exception in the cursor block is swallowed, so the channel table is still drawn,
          // starting from wherever position had reached.
          try
          {
            if (show_cursor)
            {
              string label = ViewResources.Cursor;
              using (SolidBrush brush = new SolidBrush(Color.Black))
              {
                using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
                {
                  g.DrawString(label, font, brush, 58, position, format);
                }
              }

              position += (long)g.MeasureString(label, font).Height;

              using (Pen pen = new Pen(Color.Black))
              {
                g.DrawLine(pen, 48, position, 1000, position);
              }

              var xunit = graphView.Oscillogram.GetCursorXUnit();
              var sCursor1 = Converter.ToString(graphView.Oscillogram.GetCursor1X()) + xunit;
              var sCursor2 = Converter.ToString(graphView.Oscillogram.GetCursor2X()) + xunit;
              // The difference is cursor 2 minus cursor 1, so it is negative when cursor 2 lies
              // left of cursor 1.
              var sCursorDiff = Converter.ToString(graphView.Oscillogram.GetCursor2X().Sub(graphView.Oscillogram.GetCursor1X())) + xunit;
              string cursorValues = string.Format(culture, ViewResources.CursorXPosition, sCursor1 ,sCursor2, sCursorDiff);

              using (SolidBrush brush = new SolidBrush(Color.Black))
              {
                using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
                {
                  g.DrawString(cursorValues, font, brush, 58, position, format);
                }
              }

              position += row_heigth;
            }
          }
          catch (Exception)
          {
          }
          // Builds the column header with fixed widths that match the per-row padding below, which
          // keeps the monospaced Courier New columns aligned.
          sb.Clear();
          sb.Append(ViewResources.Channel.SizeToFit(68));
          sb.Append(" ");
          sb.Append(ViewResources.InvColumn.SizeToFit(3));
          sb.Append(" ");
          sb.Append(ViewResources.DivColumn.SizeToFit(24));
          sb.Append(" ");
          sb.Append(ViewResources.OffsetColumn.SizeToFit(24));
          sb.Append(" ");
          sb.Append(ViewResources.PositionColumn);
          if (show_cursor)
          {
            sb.Clear();
            sb.Append(ViewResources.Channel.SizeToFit(63));
            sb.Append(" ");
            sb.Append(ViewResources.InvColumn.SizeToFit(3));
            sb.Append(" ");
            sb.Append(ViewResources.C1.SizeToFit(12));
            sb.Append(" ");
            sb.Append(ViewResources.C2.SizeToFit(12));
            sb.Append(" ");
            // The third value column's title follows the global summarization setting: delta Y or
            // root mean square.
            sb.Append((GlobalToolSettings.Instance.CursorValuesSummarizationSelection == SummarizationMethod.DeltaY ? ViewResources.CursorDiff  : ViewResources.RootMeanSquare).SizeToFit(12));
            sb.Append(" ");
            sb.Append(ViewResources.DivColumn.SizeToFit(12));
            sb.Append(" ");
            sb.Append(ViewResources.OffsetColumn.SizeToFit(12));
            sb.Append(" ");
            sb.Append(ViewResources.PositionColumn);
          }

          using (SolidBrush brush = new SolidBrush(Color.Black))
          {
            using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
            {
              g.DrawString(sb.ToString(), font, brush, 58, position, format);
            }
          }

          position += (long)g.MeasureString(sb.ToString(), font).Height;

          using (Pen pen = new Pen(Color.Black))
          {
            g.DrawLine(pen, 48, position, 1000, position);
          }

          // Only visible channels with a signal source get a row, and rows follow the collection's
          // order.
          foreach (var ch in graphView.Oscillogram.Channels)
          {
            if (ch.IsVisible && ch.SignalSource != null)
            {
              string text;
              if (show_cursor)
              {
                // Missing cursor values print as "-" and are not followed by a unit.
                text = ch.Number + ". " + ch.SignalSource.Name.SizeToFit(60) + " " + (ch.IsInverted ? " X " : "   ") + " ";
                var c1y = graphView.Oscillogram.GetCursor1Y(ch.Number);
                string value = Converter.ToString(c1y);
                if (String.IsNullOrWhiteSpace(value))
                {
                  value = "-";
                }
                else
                {
                  value += ch.Unit;
                }
                text += value.SizeToFit(12) + " ";
                var c2y = graphView.Oscillogram.GetCursor2Y(ch.Number);
                value = Converter.ToString(c2y);
                if (String.IsNullOrWhiteSpace(value))
                {
                  value = "-";
                }
                else
                {
                  value += ch.Unit;
                }
                text += value.SizeToFit(12) + " ";
                // A summary is computed only when both cursor Y values exist; otherwise the column
                // shows "-".
                if (c1y != null && c2y != null)
                {
                  value = graphView.Oscillogram.SummarizeChannel(graphView.ToolBase, ch)?.ToString(CultureInfo.CurrentCulture) ?? string.Empty; 
                }
                else
                {
                  value = string.Empty;
                }
                if (String.IsNullOrWhiteSpace(value))
                {
                  value = "-";
                }
                else
                {
                  value = value + " " + ch.Unit;
                }
                text += value.SizeToFit(12) + " ";
                text += (Converter.ToStringExt(ch.Div) + ch.Unit).SizeToFit(12) + " ";
                text += (Converter.ToString(ch.Offset) + ch.Unit).SizeToFit(12) + " ";
                text += ch.Position.ToString("0.###", culture).SizeToFit(10);
              }
              else
              {
                text = ch.Number + ". " + ch.SignalSource.Name.SizeToFit(65) + (ch.IsInverted ? "  X  " : "     ") + (Converter.ToStringExt(ch.Div) + ch.Unit).SizeToFit(24) + " ";
                text += (Converter.ToString(ch.Offset) + ch.Unit).SizeToFit(24) + " ";
                text += ch.Position.ToString("0.###", culture).SizeToFit(10);
              }

              using (SolidBrush brush = new SolidBrush(Color.Black))
              {
                using (Brush colorBrush = new SolidBrush(Color.FromArgb(ch.Color)))
                {
                  using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
                  {
                    g.DrawString(text, font, brush, 58, position, format);
                  }

                  // A 5x5 square in the channel's ARGB color sits just left of the row text and
                  // serves as its legend mark.
                  g.FillRectangle(colorBrush, 48, (float)(position + 5), 5, 5);
                }
              }

              position += (long)g.MeasureString(text, font).Height;
            }
          }
        }
      }
      catch (Exception)
      {
        // On failure the partly drawn bitmap is disposed before rethrowing, so the caller never
        // receives it.
        bitmap.Dispose();
        throw;
      }
      return bitmap;
    }
  }
}
