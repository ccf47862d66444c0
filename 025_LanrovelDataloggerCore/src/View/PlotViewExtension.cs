/*
 * Sets custom cursors on a WPF OxyPlot PlotView. The static constructor builds three cursors from
 * resource byte arrays once, before the first use of the class. SetCursorTypeEx then picks one of
 * them, or the system arrow, for the requested CursorType.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Lanrovel.Datalogger.Core.Properties;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Wpf;
using Color = System.Windows.Media.Color;
using PlotView = OxyPlot.Wpf.PlotView;

namespace Lanrovel.Datalogger.Core.View
{
    internal static class PlotViewExtension
    {
        static PlotViewExtension()
        {
            using (var streamHand = new MemoryStream(Resources.Trend_cursor_hand))
            {
                Hand = new Cursor(streamHand);
            }

            using (var streamHandLR = new MemoryStream(Resources.Trend_cursor_hand_left_right))
            {
                HandLeftRight = new Cursor(streamHandLR);
            }

            using (var streamHandTB = new MemoryStream(Resources.Trend_cursor_hand_up_down))
            {
                HandUpDown = new Cursor(streamHandTB);
            }
        }

        private static Cursor Hand { get; set; }
        private static Cursor HandLeftRight { get; set; }
        private static Cursor HandUpDown { get; set; }

        /// <summary>
        /// Only a WPF PlotView is changed; any other IPlotView returns silently. CursorType values
        /// other than the four handled leave the current cursor in place.
        /// </summary>
        public static void SetCursorTypeEx(this IPlotView iPlotView, CursorType type)
        {
            var viewEx = iPlotView as PlotView;
            if (viewEx == null) return;

            switch (type)
            {
                case CursorType.Hand:
                    viewEx.Cursor = Hand;
                    break;
                case CursorType.HandLeftRight:
                    viewEx.Cursor = HandLeftRight;
                    break;
                case CursorType.HandUpDown:
                    viewEx.Cursor = HandUpDown;
                    break;
                case CursorType.Arrow:
                    viewEx.Cursor = Cursors.Arrow;
                    break;
            }
        }
    }
}
