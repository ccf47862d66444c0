using System;
using System.Drawing;
using System.Collections;

namespace PELTELOR.ElreVia._PlotLib
{
    #region GraphTypeConfigClass
    /// <summary>
    /// Line style and warning limits of one graph, saved to and restored from a flat key/value
    /// table.
    /// </summary>
    public class GraphTypeConfigClass
    {

        #region Constructor

        public GraphTypeConfigClass()
        {
            nType = GCGT_LINES;
            stTypeName = "LineType";

            pPen = new Pen(Color.Red, 1);                                   //This Pen defines the style and color of the graph.
            // Both warning pens share the same Pen instance as pPen, so changing that object
            // changes all three.
            pMaximumWarningPen = pPen;                                      //This Pen defines the style and color, if the warning of exceeding the maximum value of the graph is activated. Default: pPen
            pMinimumWarningPen = pPen;                                      //This Pen defines the style and color, if the warning of exceeding the minimum value of the graph is activated. Default: pPen
            nLabeled = 0;                                                   //0 = not labeled, 1=labeled with triangle marker, 2=labeled with square markers
            bActivateMinWarning = false;                                    //true means, that the minimum warning valuse are in use, it also means that the MinWarningPen is in use => false refers the pPen using
            bActivateMaxWarning = false;                                    //true means, that the maximum warning valuse are in use, it also means that the MaxWarningPen is in use => false refers the pPen using
            oMaximumWarning = 0.0f;                                         //The warning will be shown, if the value of this graph is equal or higher this value. Type: float or ulong
            oMinimumWarning = 0.0f;                                         //The warning will be shown, if the value of this graph is equal or lower this value. Type: float or ulong
        }

        #endregion

        #region Methods
        /// <summary>
        /// Keys end with the plot and graph ids, e.g. "Graph Type 2 5". Hashtable.Add throws if a
        /// key already exists, so one table can take each id pair only once.
        /// </summary>
        public bool WriteToHashtable(Hashtable hash, int nIDPlotLib, int nIDGraph)
        {
            hash.Add("Graph Type " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), nType);
            hash.Add("Graph Type Name " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), stTypeName);

            hash.Add("Graph Pen Width " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), pPen.Width);
            hash.Add("Graph Pen Color " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), pPen.Color.ToArgb());
            hash.Add("Graph Pen DashStyle " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), (int)pPen.DashStyle);

            hash.Add("Graph Labeled " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), nLabeled);

            hash.Add("Graph ActivateMaxWarning " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), bActivateMaxWarning);
            hash.Add("Graph ActivateMinWarning " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), bActivateMinWarning);

            hash.Add("Graph MaxWarningValue " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), oMaximumWarning);
            hash.Add("Graph MinWarningValue " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), oMinimumWarning);

            hash.Add("Graph MaxWarningPen Width " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), pMaximumWarningPen.Width);
            hash.Add("Graph MinWarningPen Width " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), pMinimumWarningPen.Width);
            hash.Add("Graph MaxWarningPen Color " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), pMaximumWarningPen.Color.ToArgb());
            hash.Add("Graph MinWarningPen Color " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), pMinimumWarningPen.Color.ToArgb());
            hash.Add("Graph MaxWarningPen DashStyle " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), (int)pMaximumWarningPen.DashStyle);
            hash.Add("Graph MinWarningPen DashStyle " + nIDPlotLib.ToString() + " " + nIDGraph.ToString(), (int)pMinimumWarningPen.DashStyle);

            return true;
        }
        #endregion

        /// <summary>
        /// The keys up to "Graph Labeled" must be present with their exact boxed types (int,
        /// string, float); a missing key gives null and the cast throws.
        /// </summary>
        public GraphTypeConfigClass(Hashtable hash, int nIDPlotLib, int nIDGraph)
        {
            nType = (int)hash["Graph Type " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()];
            stTypeName = (string)hash["Graph Type Name " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()];

            float pw = (float)hash["Graph Pen Width " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()];
            pPen = new Pen(Color.FromArgb((int)hash["Graph Pen Color " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()]), pw);
            pPen.DashStyle = (System.Drawing.Drawing2D.DashStyle)(int)hash["Graph Pen DashStyle " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()];

            nLabeled = (int)hash["Graph Labeled " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()];

            if (hash.Contains("Graph ActivateMaxWarning " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()))
            {
                bActivateMaxWarning = (bool)hash["Graph ActivateMaxWarning " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()];
            }
            else
            {
                bActivateMaxWarning = false;                    //false refers the pPen using, for backward compatibility
            }

            if (hash.Contains("Graph ActivateMinWarning " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()))
            {
                bActivateMinWarning = (bool)hash["Graph ActivateMinWarning " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()];
            }
            else
            {
                bActivateMinWarning = false;                    //false refers the pPen using, for backward compatibility
            }

            if (hash.Contains("Graph MaxWarningValue " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()))
            {
                // The saved object is used as it stands, so it keeps whatever type it was saved
                // with.
                oMaximumWarning = (System.Object)(hash["Graph MaxWarningValue " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()]);
            }
            else
            {
                oMaximumWarning = 0.0f;                         //for backward compatibility
            }

            if (hash.Contains("Graph MinWarningValue " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()))
            {
                oMinimumWarning = (System.Object)(hash["Graph MinWarningValue " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()]);
            }
            else
            {
                oMinimumWarning = 0.0f;                         //for backward compatibility
            }

            // A warning pen is rebuilt only if all three of its keys exist; otherwise it is shared
            // with pPen, as in the default constructor.
            if (hash.Contains("Graph MaxWarningPen Width " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()) && hash.Contains("Graph MaxWarningPen Color " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()) && hash.Contains("Graph MaxWarningPen DashStyle " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()))
            {
                float MaxWPenWidth = (float)hash["Graph MaxWarningPen Width " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()];
                pMaximumWarningPen = new Pen(Color.FromArgb((int)hash["Graph MaxWarningPen Color " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()]), MaxWPenWidth);
                pMaximumWarningPen.DashStyle = (System.Drawing.Drawing2D.DashStyle)(int)hash["Graph MaxWarningPen DashStyle " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()];
            }
            else
            {
                pMaximumWarningPen = pPen;                              //for backward compatibility
            }
            if (hash.Contains("Graph MinWarningPen Width " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()) && hash.Contains("Graph MinWarningPen Color " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()) && hash.Contains("Graph MinWarningPen DashStyle " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()))
            {
                float MinWPenWidth = (float)hash["Graph MinWarningPen Width " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()];
                pMinimumWarningPen = new Pen(Color.FromArgb((int)hash["Graph MinWarningPen Color " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()]), MinWPenWidth);
                pMinimumWarningPen.DashStyle = (System.Drawing.Drawing2D.DashStyle)(int)hash["Graph MinWarningPen DashStyle " + nIDPlotLib.ToString() + " " + nIDGraph.ToString()];
            }
            else
            {
                pMinimumWarningPen = pPen;                              //for backward compatibility
            }

        }

        #region Fields

        /// <summary>
        /// Values stored in nType and written under the "Graph Type" key, so saved tables depend on
        /// these numbers staying the same.
        /// </summary>
        public const int GCGT_NOTYPE = 0;
        public const int GCGT_LINES = 1;
        public const int GCGT_POINTS = 2;
        public const int GCGT_CURVES = 3;
        public const int GCGT_STEPS = 4;
        public const int GCGT_DOTS = 5;
        public const int GCGT_CIRCLEPOINTS = 6;
        public const int GCGT_BOXPOINTS = 7;
        #endregion
        #region Properties

        public int nType;
        public string stTypeName;
        public Pen pPen;                                        //This Pen defines the style and color of the graph.
        public int nLabeled;                                    //0 = not labeled, 1=labeled with triangle marker, 2=labeled with square markers
        public bool bActivateMaxWarning;                        //true means, that the maximum warning valuse are in use, it also means that the MaxWarningPen is in use => false refers the pPen using
        public bool bActivateMinWarning;                        //true means, that the minimum warning valuse are in use, it also means that the MinWarningPen is in use => false refers the pPen using
        public System.Object oMaximumWarning;                   //The warning will be shown, if the value of this graph is equal or higher this value. Type: float or ulong
        public System.Object oMinimumWarning;                   //The warning will be shown, if the value of this graph is equal or lower this value. Type: float or ulong
        public Pen pMaximumWarningPen;						    //This Pen defines the style and color, if the warning of exceeding the maximum value of the graph is activated. Default: pPen
        public Pen pMinimumWarningPen;						    //This Pen defines the style and color, if the warning of exceeding the minimum value of the graph is activated. Default: pPen
        #endregion
    }
    #endregion
}
