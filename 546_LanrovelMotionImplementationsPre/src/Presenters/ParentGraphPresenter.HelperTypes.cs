/*
 * Holds three small nested helper types for ParentGraphPresenter that share no state. Each one
 * uses public fields that the caller must fill in before calling its methods. CoordinateWriter
 * formats point coordinates into lines on an export writer. The other two types look up segment
 * data and test id membership.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Implementations.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    /// <summary>
    /// The ParentGraphPresenter class extends the functionality of the CorePresenter class.
    /// This class can be instantiated and has features coming from the base class.
    /// </summary>
    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter, Lanrovel.Motion.Contracts.EditorFacade.IPresenter
    {
        /// <summary>
        /// Label and Context must be set before use. A null Context makes both methods throw
        /// NullReferenceException.
        /// </summary>
        private sealed class CoordinateWriter
        {
            public string Label;
            public ExportContext Context;

            /// <summary>
            /// Builds an argument array sized from a lookup and fills only some of its slots: X,
            /// Label twice, Y, and A. String.Format shows unfilled null slots as empty text. The
            /// point must be an ExtendedPoint, because otherwise the as cast yields null and
            /// reading A throws.
            /// </summary>
            internal void WriteCoordinatesWithLabel(IPoint point)
            {
                StreamWriter writer = Context.Writer;
                string format = ResourceStringLoader.GetString(9877);
                object[] values = new object[ConstantLookup.Get2(23)];
                values[ConstantLookup.Get2(0)] = point.X.ToString(CultureInfo.CurrentCulture);
                values[ConstantLookup.Get2(1)] = Label;
                values[ConstantLookup.Get2(4)] = point.Y.ToString(CultureInfo.CurrentCulture);
                values[ConstantLookup.Get2(5)] = Label;
                values[ConstantLookup.Get2(7)] = (point as ExtendedPoint).A.ToString(CultureInfo.CurrentCulture);
                writer.WriteLine(format, values);
            }

            /// <summary>
            /// Passes only X, Label and Y, so any IPoint works here. The numbers use the current
            /// culture.
            /// </summary>
            internal void WriteCoordinates(IPoint point)
            {
                Context.Writer.WriteLine(ResourceStringLoader.GetString(9912), point.X.ToString(CultureInfo.CurrentCulture), Label, point.Y.ToString(CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Adapter must be set before any call.
        /// </summary>
        private sealed class PointSelectionContext
        {
            public GraphAdapter Adapter;

            internal int GetSegmentIdForComponent(int componentId)
            {
                return Adapter.GetSegmentIdByComponentId(componentId);
            }

            internal int GetSegmentIndex(int segmentId)
            {
                return Adapter.GetSegmentAdapter(segmentId).Index;
            }

            internal int GetSegmentIdForComponentId(int componentId)
            {
                return Adapter.GetSegmentIdByComponentId(componentId);
            }

            /// <summary>
            /// Despite its name, this method takes a segment id, just as GetSegmentIndex does.
            /// </summary>
            internal int GetSegmentIndexForComponent(int segmentId)
            {
                return Adapter.GetSegmentAdapter(segmentId).Index;
            }
        }

        private sealed class ComponentFilter
        {
            /// <summary>
            /// ComponentIds must be non-null. Contains scans the array one element at a time.
            /// </summary>
            public int[] ComponentIds;
            public Func<int, bool> Predicate;

            internal bool ContainsComponentId(int componentId)
            {
                // Turns membership into 1 or 0 and compares that with a lookup value. The method
                // returns true only when the two are equal.
                return (ComponentIds.Contains(componentId) ? 1 : 0) == ConstantLookup.Get2(0);
            }
        }
    }
}
