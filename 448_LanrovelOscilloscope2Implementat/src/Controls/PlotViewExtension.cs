using System.Runtime.CompilerServices;
using System.Windows.Forms;
using OxyPlot.WindowsForms;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    /// <summary>
    /// The graph's mouse cursors: plain arrow, hand over a ruler, hand moving left/right, hand with cross over the
    /// plot, hand that returns the zoom to its origin.
    /// </summary>
    public enum CursorType
    {
        Arrow,
        Hand,
        HandLeftRight,
        HandWithCross,
        HandReturnOrigin
    }

    /// <summary>
    /// Sets the graph's cursor by its type and remembers the type last set on each plot view.
    /// </summary>
    internal static class PlotViewExtension
    {
        private static readonly ConditionalWeakTable<PlotView, object> LastCursors = new ConditionalWeakTable<PlotView, object>();

        public static void SetCursorTypeEx(this PlotView plotView, CursorType type)
        {
            switch (type)
            {
                case CursorType.Hand:
                    plotView.Cursor = Cursors.Hand;
                    break;
                case CursorType.HandLeftRight:
                    plotView.Cursor = Cursors.SizeWE;
                    break;
                case CursorType.HandWithCross:
                    plotView.Cursor = Cursors.Cross;
                    break;
                case CursorType.HandReturnOrigin:
                    plotView.Cursor = Cursors.PanWest;
                    break;
                default:
                    plotView.Cursor = Cursors.Arrow;
                    break;
            }

            LastCursors.Remove(plotView);
            LastCursors.Add(plotView, type);
        }

        public static CursorType GetLastUsedCursor(this PlotView plotView)
        {
            return LastCursors.TryGetValue(plotView, out object type) ? (CursorType)type : CursorType.Arrow;
        }
    }
}
