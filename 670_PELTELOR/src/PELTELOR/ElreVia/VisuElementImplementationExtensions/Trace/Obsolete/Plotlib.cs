/*
 * Exposes a plot library configuration through the Trace IPlotLib interface by wrapping a PlotLib
 * built from a Hashtable. Initialize must run before any getter, because every other member reads
 * through the wrapped instance. GetAxis and GetGraph walk the arrays the wrapped object returns
 * and put each element into a small private adapter. Those adapters hand out further adapters for
 * nested config objects, so callers only ever see the Trace interfaces. The adapters keep
 * references to the wrapped objects, so each getter reads the current field value at the time of
 * the call.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia._PlotLib;
using _3S.ElreVia._PlotLib;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace.Obsolete
{
    /// <summary>
    /// The TypeGuid attribute gives this implementation a fixed identifier; the class itself only
    /// forwards calls to the PlotLib held in _plPlotLib.
    /// </summary>
    [TypeGuid("{E18B8A7C-A226-4818-8776-C974A197E1D0}")]
    class Plotlib : PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IPlotLib
    {
        /// <summary>
        /// Stays null until Initialize runs; calling any getter before that throws
        /// NullReferenceException.
        /// </summary>
        PlotLib _plPlotLib;

        /// <summary>
        /// Builds a new PlotLib on each call, so calling it again replaces the earlier instance and
        /// the settings from the old table are no longer read. The second constructor argument is
        /// passed as 0 unchanged.
        /// </summary>
        public void Initialize(Hashtable htPlotLib)
        {
            _plPlotLib = new PlotLib(htPlotLib, 0);
        }

        public bool GetBindAllXAxis()
        {
            return _plPlotLib.BindAllXAxis;
        }

        public System.Drawing.Color GetBackColor()
        {
            // BackColor is read through the System.Windows.Forms.Control view of the PlotLib, not
            // through a property declared on PlotLib itself.
            return ((System.Windows.Forms.Control)_plPlotLib).BackColor;
        }

        public System.Drawing.Color GetBackColorOnSelection()
        {
            return _plPlotLib.BackColorOnSelection;
        }

        public bool GetVisibleEx()
        {
            return _plPlotLib.VisibleEx;
        }

        public string GetAppearanceName()
        {
            return _plPlotLib.AppearanceName;
        }

        #region GetAxis

        /// <summary>
        /// Returns a new array on each call with one wrapper per axis system, in the same order and
        /// with the same length. An empty source gives an empty array. Wrappers are not reused, so
        /// two calls return different wrapper objects around the same underlying axes.
        /// </summary>
        public PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IAxisSystemInterface[] GetAxis()
        {
            AxisSystemInterface[] PlotLibAxis = _plPlotLib.GetAxis();
            AxisSystemInterfaceImpl[] axis = new AxisSystemInterfaceImpl[PlotLibAxis.Length];

            for (int i = 0; i < PlotLibAxis.Length; i++)
                axis[i] = new AxisSystemInterfaceImpl(PlotLibAxis[i]);
            return axis;
        }

        /// <summary>
        /// Adapts a single AxisSystemInterface to the Trace interface; it only stores the reference
        /// it is given.
        /// </summary>
        private class AxisSystemInterfaceImpl : VisuInterfaceExtensions.Trace.IAxisSystemInterface
        {
            AxisSystemInterface _axis;

            internal AxisSystemInterfaceImpl(AxisSystemInterface axis)
            {
                _axis = axis;
            }

            /// <summary>
            /// Fetches the config from the wrapped axis on every call and wraps it again, so it
            /// reflects the axis's current properties.
            /// </summary>
            public VisuInterfaceExtensions.Trace.IAxisSystemConfigClass GetProperties()
            {
                AxisSystemConfigClass ascc = _axis.GetProperties();
                return new AxisSystemConfigClassImpl(ascc);
            }
        }

        /// <summary>
        /// Forwards each getter to a field of the wrapped AxisSystemConfigClass. The Pen, Point and
        /// frontier arrays come straight from those fields.
        /// </summary>
        private class AxisSystemConfigClassImpl : PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IAxisSystemConfigClass
        {
            AxisSystemConfigClass _ascc;

            internal AxisSystemConfigClassImpl(AxisSystemConfigClass ascc)
            {
                _ascc = ascc;
            }

            /// <summary>
            /// Wraps each SubDivisionConfigClass in order, so a source of length 3 yields a
            /// 3-element result. The array is created with the concrete wrapper type and returned
            /// as the interface array type.
            /// </summary>
            VisuInterfaceExtensions.Trace.ISubDivisionConfigClass[] CreateWrapperArray(SubDivisionConfigClass[] sdcc)
            {
                VisuInterfaceExtensions.Trace.ISubDivisionConfigClass[] ret = new SubDivisionConfigClassImpl[sdcc.Length];
                for (int i = 0; i < sdcc.Length; i++)
                    ret[i] = new SubDivisionConfigClassImpl(sdcc[i]);
                return ret;
            }

            /// <summary>
            /// Builds a fresh wrapper array from psubX on each call; psubY is handled the same way
            /// in GetPsubY.
            /// </summary>
            public VisuInterfaceExtensions.Trace.ISubDivisionConfigClass[] GetPsubX()
            {
                VisuInterfaceExtensions.Trace.ISubDivisionConfigClass[] ret = CreateWrapperArray(_ascc.psubX);
                return ret;
            }

            public VisuInterfaceExtensions.Trace.ISubDivisionConfigClass[] GetPsubY()
            {
                VisuInterfaceExtensions.Trace.ISubDivisionConfigClass[] ret = CreateWrapperArray(_ascc.psubY);
                return ret;
            }

            public string GetDescriptionXText()
            {
                return _ascc.stDescriptionXText;
            }

            public System.Drawing.Pen GetPen()
            {
                return _ascc.pPen;
            }

            public System.Drawing.Point GetDirection()
            {
                return _ascc.pDirection;
            }

            public System.Drawing.Point GetPosition()
            {
                return _ascc.pPosition;
            }

            /// <summary>
            /// Returns the stored object array itself, so changes the caller makes to its elements
            /// also appear in the wrapped config.
            /// </summary>
            public object[] GetXFrontiers()
            {
                return _ascc.XFrontiers;
            }

            public object[] GetYFrontiers()
            {
                return _ascc.YFrontiers;
            }

            public int GetPaintArrow()
            {
                return _ascc.nPaintArrow;
            }

            public int GetArrowSize()
            {
                return _ascc.nArrowSize;
            }

            public int GetDescriptionXStyle()
            {
                return _ascc.nDescriptionXStyle;
            }

            public int GetDescriptionYStyle()
            {
                return _ascc.nDescriptionYStyle;
            }

            public int GetForceFrontiers()
            {
                return _ascc.nForceFrontiers;
            }
        }

        #endregion

        #region GetGraph

        /// <summary>
        /// Works the same way as GetAxis: each GraphInterface from the PlotLib gets its own new
        /// wrapper, in the original order.
        /// </summary>
        public PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IGraphInterface[] GetGraph()
        {
            GraphInterface[] PlotLibGraph = _plPlotLib.GetGraph();
            GraphInterfaceImpl[] graph = new GraphInterfaceImpl[PlotLibGraph.Length];

            for (int i = 0; i < PlotLibGraph.Length; i++)
                graph[i] = new GraphInterfaceImpl(PlotLibGraph[i]);
            return graph;
        }

        /// <summary>
        /// Adapts one GraphInterface; GetProperties wraps the config that the graph returns at the
        /// time of the call.
        /// </summary>
        private class GraphInterfaceImpl : PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IGraphInterface
        {
            GraphInterface _gi;

            internal GraphInterfaceImpl(GraphInterface gi)
            {
                _gi = gi;
            }

            public VisuInterfaceExtensions.Trace.IGraphTypeConfigClass GetProperties()
            {
                GraphTypeConfigClass gtcc = _gi.GetProperties();
                return new GraphTypeConfigClassImpl(gtcc);
            }
        }

        /// <summary>
        /// Passes the graph's pens, warning limits, type name and integer flags through unchanged
        /// from the wrapped GraphTypeConfigClass.
        /// </summary>
        private class GraphTypeConfigClassImpl : PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IGraphTypeConfigClass
        {
            GraphTypeConfigClass _gtcc;

            internal GraphTypeConfigClassImpl(GraphTypeConfigClass gtcc)
            {
                _gtcc = gtcc;
            }

            public System.Drawing.Pen GetPen()
            {
                return _gtcc.pPen;
            }

            public System.Drawing.Pen GetMaximumWarningPen()
            {
                return _gtcc.pMaximumWarningPen;
            }

            /// <summary>
            /// The warning limits are typed object, so callers have to handle whatever value type
            /// the config stores, including null.
            /// </summary>
            public object GetMaximumWarning()
            {
                return _gtcc.oMaximumWarning;
            }

            public object GetMinimumWarning()
            {
                return _gtcc.oMinimumWarning;
            }

            public string GetTypeName()
            {
                return _gtcc.stTypeName;
            }

            public int GetLabeled()
            {
                return _gtcc.nLabeled;
            }

            public int GetNType()
            {
                return _gtcc.nType;
            }
        }

        #endregion

        /// <summary>
        /// Used only by CreateWrapperArray for both the X and Y subdivisions. Each getter returns
        /// one field of the wrapped SubDivisionConfigClass.
        /// </summary>
        private class SubDivisionConfigClassImpl : VisuInterfaceExtensions.Trace.ISubDivisionConfigClass
        {
            SubDivisionConfigClass _sdcc;

            internal SubDivisionConfigClassImpl(SubDivisionConfigClass sdcc)
            {
                _sdcc = sdcc;
            }

            public float GetDistance()
            {
                return _sdcc.fDistance;
            }

            public float GetDivision()
            {
                return _sdcc.fDivision;
            }

            public int GetSize()
            {
                return _sdcc.nSize;
            }

            public int GetLabelAlignmentType()
            {
                return _sdcc.nLabelAlignmentType;
            }

            public int GetTypeOfLabel()
            {
                return _sdcc.nTypeOfLabel;
            }

            public bool GetGrid()
            {
                return _sdcc.bGrid;
            }

            public System.Drawing.Point GetDirection()
            {
                return _sdcc.pDirection;
            }

            public System.Drawing.Pen GetGridPen()
            {
                return _sdcc.pGridPen;
            }

            public System.Drawing.Pen GetPen()
            {
                return _sdcc.pPen;
            }

            /// <summary>
            /// Returns the Font held by the wrapped subdivision rather than a new Font.
            /// </summary>
            public System.Drawing.Font GetLabelFont()
            {
                return _sdcc.fLabelFont;
            }

            /// <summary>
            /// The label color is returned as the stored SolidBrush, not as a Color value.
            /// </summary>
            public System.Drawing.SolidBrush GetLabelColor()
            {
                return _sdcc.bLabelColor;
            }
        }
    }
}
