/*
 * Converts trace appearance settings between the typed settings objects and the flat Hashtable
 * layout used by legacy diagrams, in both directions. Reading builds settings for the time axis,
 * the Y axis and the diagram from keys chosen by axis kind; writing fills a new table with both
 * axes, the drawing space and the visible variables. Many values written, such as the two
 * subdivisions and the legend styles, are the ones the reader later tests, so the two directions
 * must be changed together.
 */
using System;
using System.Collections;
using System.Drawing;

using PELTELOR.ElreVia.TraceConfigInterface;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// This class collects all type conversions and functionalities that are concerned with the conversion of 
    /// legacy trace diagrams.
    /// </summary>
    /// <remarks>
    /// E.g. with the old trace versions, appearance settings were not saved as such in a hash table (htPlotLib 
    /// structure), but were saved directly in the collection of diagrams.
    /// </remarks>
    internal static class Legacy
    {
        #region Appearance settings

        /// <summary>
        /// The time axis is read with true and the common Y axis with false; both come from the
        /// same table, distinguished only by the key set each selects.
        /// </summary>
        public static IAppearanceSettings htPlotLib2AppearanceSettings(Hashtable ht)
        {
            var apearanceSettings = new AppearanceSettings(htPLotLib2AxisSettings(ht, true), htPLotLib2AxisSettings(ht, false), htPlotLib2DiagSettings(ht));
            return apearanceSettings;
        }

        private static IDiagramSettings htPlotLib2DiagSettings(Hashtable ht)
        {
            var diagramSettings = new DiagramSettings(
                HH.GetColOpt(ht, "DrawingSpace BackColor 0", Color.White),
                HH.GetColOpt(ht, "DrawingSpace BackColorOnSelection 0", Color.Beige));
            return diagramSettings;
        }

        public static IAxisSettings htPLotLib2AxisSettings(Hashtable ht, bool bIsTimeAxis)
        {
            var axisSettings = new AxisSettings();
            AxisHashKeys keys = HH.GetAxisHashKeys(bIsTimeAxis);
            // The unboxing cast requires the key to be present and hold a boxed int; a missing key
            // or another type throws. One value encodes the frontier mode of both axes and is
            // decoded per axis below.
            int nBothAxis = (int) ht[keys.ForceFrontiers];
            axisSettings.Mode = bIsTimeAxis ? HH.GetFronierModeX(nBothAxis) : HH.GetFronierModeY(nBothAxis);
            axisSettings.MinVal = Convert.ToDouble(ht[keys.VirtualFrontierMin]);
            axisSettings.MaxVal = Convert.ToDouble(ht[keys.VirtualFrontierMax]);
            // Derived rather than stored; for example MinVal 0 and MaxVal 10000 give a Range of
            // 10000.
            axisSettings.Range = axisSettings.MaxVal - axisSettings.MinVal;
            // Without this key Description keeps the value AxisSettings starts with.
            if (ht.Contains(keys.LegendText))
            {
                axisSettings.Description = (string) ht[keys.LegendText];
            }
            // Any nonzero legend style turns the description on; since the writer stores 0 for the
            // time axis and 8 for the Y axis, a round trip yields false and true respectively.
            axisSettings.DrawDescription = HH.GetOpt(ht, keys.LegendStyle, 0) != 0;
            axisSettings.Color = HH.GetCol(ht, keys.PenColor);
            int nSubDivs = HH.GetOpt(ht, keys.NumSubDivisions, 0);
            int nMainScale = HH.GetMajorScaleIndex(bIsTimeAxis);
            // Font and grid are read from the major scale only when more than one subdivision was
            // recorded; the writer always records 2, so tables it produces take this branch.
            if (nSubDivs > 1)
            {
                // The casts require the font name key to hold a string, the size key a boxed float
                // and the grid key a boxed bool; otherwise they throw.
                axisSettings.Font = new FontDesc((string) ht[keys.SubDivisionFontName + nMainScale.ToString()], (float) ht[keys.SubDivisionFontSize + nMainScale.ToString()]);
                axisSettings.DrawGrid = (bool)ht[keys.SubDivisionGridPaint + nMainScale.ToString()];
                axisSettings.GridColor = HH.GetCol(ht, keys.SubDivisionGridColor + nMainScale.ToString());
            }
            else
            {
                // Fallback appearance for tables with one or no subdivisions: Arial 8, grid drawn,
                // gray grid.
                axisSettings.Font = new FontDesc("Arial", 8.0f);
                axisSettings.DrawGrid = true;
                axisSettings.GridColor = Color.Gray;
            }
            return axisSettings;
        }
        
        /// <summary>
        /// Writes the time axis, then the Y axis, then the drawing space, then the variables. Each
        /// axis call gets the other axis's mode because the frontier flag combines both; keys
        /// written with Add must not collide between these calls, as Hashtable.Add throws on a
        /// duplicate key, while keys set through the indexer are overwritten.
        /// </summary>
        public static Hashtable AppearanceSettings2htPlotLib(IAppearanceSettings aps, ITraceVariableList vars)
        {
            var hashtable = new Hashtable();
            WriteAxisSettings(aps.TimeAxis, true, aps.YAxisCommon.Mode, hashtable);
            WriteAxisSettings(aps.YAxisCommon, false, aps.TimeAxis.Mode, hashtable);
            WriteDiagSettings(aps.Diagram, hashtable);
            WriteVariables(vars, hashtable);
            return hashtable;
        }

        private static void WriteAxisSettings(IAxisSettings axs, bool bIsTimeAxis, EAxisScaleMode modeOtherAxis, Hashtable ht)
        {
            AxisHashKeys keys = HH.GetAxisHashKeys(bIsTimeAxis);
            ht.Add(keys.VirtualFrontierMin, (float) axs.MinVal);
            ht.Add(keys.VirtualFrontierMax, (float) axs.MaxVal);
            ht.Add(keys.AxisPosition, bIsTimeAxis ? -1 : 1); /* vor/hinter dem Graph */
            int nAxisDirection = bIsTimeAxis ? 1 : -1;/* y-Achse rechts/links vom Graph 1 */
            ht.Add(keys.AxisDirection, nAxisDirection);
            // The time-axis mode is always passed first and the Y mode second, so both axis calls
            // compute the same flag, matching the reader's X decoding for the time axis and Y
            // decoding otherwise.
            int nBothAxis = bIsTimeAxis ? HH.MakeFrontierModeFlag(axs.Mode, modeOtherAxis) : HH.MakeFrontierModeFlag(modeOtherAxis, axs.Mode);
            ht[keys.ForceFrontiers] = nBothAxis;
            // These literal keys carry no axis-specific part, so the second axis call overwrites
            // them with the same values.
            ht["Axis Pen Width 0 0"] = 1.0f; /* Achsenstrichdicke */
            ht[keys.PenColor] = axs.Color.ToArgb(); /* Achsenstrichfarbe */
            ht["Axis Pen Dashstyle 0 0"] = 0;/* gepunktet oder nicht Achsenstrich */
            ht["Axis Arrow Style 0 0"] = 3; /* zeichne Pfeil */
            ht["Axis Arrow Size 0 0"] = 3; /* Pfeilgoesse */
            ht.Add(keys.LegendText, axs.Description); /* Achsenbeschriftung */
            int nDrawLegend = bIsTimeAxis ? 0 : 8;
            ht.Add(keys.LegendStyle, nDrawLegend); /* Legende zeichnen mit Pfeil nach oben */
            // Two scales follow: the minor one with tick size 2, spacing 5000 on the time axis or
            // 1 on the Y axis, without labels or grid; the major one with tick size 5, spacing
            // 10000 or 2, with labels and grid. The reader takes font and grid from the major
            // index.
            ht.Add(keys.NumSubDivisions, 2); /* anzahl anzuzeichnender Skalen */
            /* Subdivision 1 */
            WriteAxisScaleConfig(ht, keys, 2, bIsTimeAxis ? 5000f : 1f, axs.Color, axs.GridColor, axs.Font, false, false, HH.GetMinorScaleIndex(bIsTimeAxis));
            /* Subdivision 2 */
            WriteAxisScaleConfig(ht, keys, 5, bIsTimeAxis ? 10000f : 2f, axs.Color, axs.GridColor, axs.Font, true, true, HH.GetMajorScaleIndex(bIsTimeAxis));

            // Only the Y axis records a legend font.
            if (!bIsTimeAxis)
            {
                ht.Add(keys.LegendFontSize, axs.Font.Size);
                ht.Add(keys.LegendFontName, axs.Font.Name);
            }
        }

        /// <summary>
        /// Every key is suffixed with idx and added with Add, so writing the same scale index twice
        /// into one table throws.
        /// </summary>
        private static void WriteAxisScaleConfig(Hashtable ht, AxisHashKeys keys, int nTickSize, float fDist, Color col, Color colGrid, IFontDesc fnt, bool bLabel, bool bGrid, int idx)
        {
            ht.Add("Axis SubDivision Direction X 0 0 " + idx.ToString(), 1);
            ht.Add("Axis SubDivision Direction Y 0 0 " + idx.ToString(), -1);
            ht.Add("Axis SubDivision Pen Width 0 0 " + idx.ToString(), 1.0f);
            ht.Add(keys.SubDivisionColor + idx.ToString(), col.ToArgb());
            ht.Add("Axis SubDivision Pen DashStyle 0 0 " + idx.ToString(), 0);
            ht.Add(keys.SubDivisionSize + idx.ToString(), nTickSize);
            ht.Add("Axis SubDivision NumberOfDivisions 0 0 " + idx.ToString(), 0.0f);
            ht.Add("Axis SubDivision DistanceBetweenDivisions 0 0 " + idx.ToString(), fDist);
            int nIncluded = 6;
            ht.Add("Axis SubDivision Label AlignmentType 0 0 " + idx.ToString(), nIncluded);
            int nLabelType = bLabel ? 1 : 0;
            ht.Add("Axis SubDivision Label Type 0 0 " + idx.ToString(), nLabelType);
            ht.Add("Axis SubDivision Label Font Size 0 0 " + idx.ToString(), fnt.Size);
            ht.Add("Axis SubDivision Label Font Name 0 0 " + idx.ToString(), fnt.Name);
            ht.Add("Axis SubDivision Label Font Style 0 0 " + idx.ToString(), 0);
            ht.Add("Axis SubDivision Label Brush Color 0 0 " + idx.ToString(), col.ToArgb());
            // Stores the default alignment of a freshly created StringFormat as an int.
            var sf = new StringFormat();
            ht.Add("Axis SubDivision Label Format Alignment 0 0 " + idx.ToString(), (int)(sf.Alignment));
            ht.Add(keys.SubDivisionGridPaint + idx.ToString(), bGrid);
            ht.Add("Axis SubDivision Grid Pen Width 0 0 " + idx.ToString(), 1.0f);
            ht.Add(keys.SubDivisionGridColor + idx.ToString(), colGrid.ToArgb());
            ht.Add("Axis SubDivision Grid Pen DashStyle 0 0 " + idx.ToString(), 1);
        }
        
        /// <summary>
        /// Fixes one axis and a 320 by 240 drawing space at the origin; the background colours go
        /// under the same keys htPlotLib2DiagSettings reads back, stored as ARGB ints.
        /// </summary>
        private static void WriteDiagSettings(IDiagramSettings ds, Hashtable ht)
        {
            ht.Add("Axis SubDivision Direction X 0 0", 1);
            ht["DrawingSpace NumberOfAxis 0"] = 1;
            ht["DrawingSpace BackColor 0"] = ds.BgColor.ToArgb();
            ht["DrawingSpace BackColorOnSelection 0"] = ds.BgColorSel.ToArgb();
            ht["DrawingSpace Corner Left 0"] = 0;
            ht["DrawingSpace Corner Top 0"] = 0;
            ht["DrawingSpace Size Width 0"] = 320;
            ht["DrawingSpace Size Height 0"] = 240;
        }

        private static void WriteVariables(ITraceVariableList vars, Hashtable ht)
        {
            // Provisional value, replaced below by the number of visible variables actually
            // written.
            ht["DrawingSpace NumberOfGraph 0"] = vars.Count;
            int nVarCount = 0;
            foreach (ITraceVariable tv in vars)
            {
                // Hidden variables are skipped without using an index, so graph indices stay
                // contiguous: with three variables and the second hidden, graphs 0 and 1 are
                // written and the count becomes 2.
                if (tv.bVisible)
                {
                    ht.Add("DrawingSpace Graph AxisID 0 " + nVarCount.ToString(), 0);
                    WriteVar(tv, nVarCount, ht);
                    nVarCount++;
                }
            }
            ht["DrawingSpace NumberOfGraph 0"] = nVarCount;
        }

        /// <summary>
        /// All keys for one graph share the suffix idx and are added with Add, so each index may be
        /// written only once per table.
        /// </summary>
        private static void WriteVar(ITraceVariable tv, int idx, Hashtable ht)
        {
            ht.Add("Graph Type 0 " + idx.ToString(), tv.nGraphType);
            ht.Add("Graph Type Name 0 " + idx.ToString(), tv.stGraphName);
            ht.Add("Graph Pen Width 0 " + idx.ToString(), 1.0f);
            ht.Add("Graph Pen Color 0 " + idx.ToString(), tv.nGraphColor);
            ht.Add("Graph Pen DashStyle 0 " + idx.ToString(), 0);
            ht.Add("Graph Labeled 0 " + idx.ToString(), 0);
            ht.Add("Graph ActivateMaxWarning 0 " + idx.ToString(), tv.bActivateMaxWarning);
            ht.Add("Graph ActivateMinWarning 0 " + idx.ToString(), tv.bActivateMinWarning);
            ht.Add("Graph MaxWarningValue 0 " + idx.ToString(), tv.fMaxWarningArea);
            ht.Add("Graph MinWarningValue 0 " + idx.ToString(), tv.fMinWarningArea);
            ht.Add("Graph MaxWarningPen Width 0 " + idx.ToString(), 1.0f);
            ht.Add("Graph MaxWarningPen Color 0 " + idx.ToString(), tv.nMaxColor);
            ht.Add("Graph MaxWarningPen DashStyle 0 " + idx.ToString(), 0);
            ht.Add("Graph MinWarningPen Width 0 " + idx.ToString(), 1.0f);
            ht.Add("Graph MinWarningPen Color 0 " + idx.ToString(), tv.nMinColor);
            ht.Add("Graph MinWarningPen DashStyle 0 " + idx.ToString(), 0);
        }

        #endregion
    }
}
