using System;
using System.Drawing;
using System.Collections;

namespace PELTELOR.ElreVia._PlotLib
{
    #region SubDivisionConfigClass
    /// <summary>
    /// Settings of one axis subdivision (ticks, labels, grid), saved to and restored from a flat
    /// key/value table.
    /// </summary>
    public class SubDivisionConfigClass
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SubDivisionConfigClass class.
        /// </summary>
        public SubDivisionConfigClass()
        {
            // By default the ticks point right in X and the other way in Y.
            pDirection.X = 1;
            pDirection.Y = -1;
            pPen = new Pen(Color.Black, 1);
            sfLabelFormat = new StringFormat();
            sfLabelFormat.Alignment = StringAlignment.Center;
            fLabelFont = new Font("Arial", 10);
            bLabelColor = new SolidBrush(Color.Black);
            nSize = 3;
            fDivision = 0;
            fDistance = 1;
            // Default label alignment and label type are stored as raw numbers and written to the
            // table as they are.
            nLabelAlignmentType = 6;
            nTypeOfLabel = 0;
            bGrid = true;
            pGridPen = new Pen(Color.Gray, 1);
            pGridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
        }
        #endregion

        #region Methods

        /// <summary>
        /// fills the hashtable.
        /// </summary>
        /// <param name="hash">the hashtable, which should be filled</param>
        /// <param name="nIDPlotLib">PlotLib-ID</param>
        /// <param name="nIDAxis">Axis-ID</param>
        /// <param name="nIDSubDivision">SubDivision-ID</param>
        /// <returns>true if all values are written into the hashtable, false if some value is missing</returns>
        public bool WriteToHashtable(Hashtable hash, int nIDPlotLib, int nIDAxis, int nIDSubDivision)
        {
            // Null members are skipped and reported by returning false, but the other keys are
            // still written.
            bool returnvalue = true;

            // Keys end with plot, axis and subdivision ids, e.g. "Axis SubDivision Size 1 0 2";
            // Hashtable.Add throws if the same ids are written twice into one table.
            hash.Add("Axis SubDivision Direction X " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), pDirection.X);
            hash.Add("Axis SubDivision Direction Y " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), pDirection.Y);
            if (pPen != null)
            {
                hash.Add("Axis SubDivision Pen Width " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), pPen.Width);
                hash.Add("Axis SubDivision Pen Color " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), pPen.Color.ToArgb());
                hash.Add("Axis SubDivision Pen DashStyle " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), (int)pPen.DashStyle);
            }
            else
            {
                returnvalue = false;
            }
            hash.Add("Axis SubDivision Size " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), nSize);
            hash.Add("Axis SubDivision NumberOfDivisions " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), fDivision);
            hash.Add("Axis SubDivision DistanceBetweenDivisions " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), fDistance);
            hash.Add("Axis SubDivision Label AlignmentType " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), nLabelAlignmentType);
            hash.Add("Axis SubDivision Label Type " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), nTypeOfLabel);
            if (fLabelFont != null)
            {
                hash.Add("Axis SubDivision Label Font Size " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), fLabelFont.Size);
                hash.Add("Axis SubDivision Label Font Name " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), fLabelFont.Name);
                hash.Add("Axis SubDivision Label Font Style " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), (int)fLabelFont.Style);
            }
            else
            {
                returnvalue = false;
            }
            if (bLabelColor != null)
            {
                hash.Add("Axis SubDivision Label Brush Color " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), bLabelColor.Color.ToArgb());
            }
            else
            {
                returnvalue = false;
            }
            if (sfLabelFormat != null)
            {
                hash.Add("Axis SubDivision Label Format Alignment " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), (int)sfLabelFormat.Alignment);
            }
            else
            {
                returnvalue = false;
            }

            // This key has no "SubDivision" in its name, unlike its neighbours; reading uses the
            // same text, so both sides must stay alike.
            hash.Add("Axis Grid Paint " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), bGrid);
            if (pGridPen != null)
            {
                hash.Add("Axis SubDivision Grid Pen Width " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), pGridPen.Width);
                hash.Add("Axis SubDivision Grid Pen Color " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), pGridPen.Color.ToArgb());
                hash.Add("Axis SubDivision Grid Pen DashStyle " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString(), (int)pGridPen.DashStyle);
            }
            else
            {
                returnvalue = false;
            }

            return returnvalue;
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the SubDivisionConfigClass class, and fills all values of the class from the Hashtable.
        /// </summary>
        /// <param name="hash">the Hashtable, with all needed values</param>
        /// <param name="nIDPlotLib">PlotLib-ID</param>
        /// <param name="nIDAxis">Axis-ID</param>
        /// <param name="nIDSubDivision">SubDivision-ID</param>
        public SubDivisionConfigClass(Hashtable hash, int nIDPlotLib, int nIDAxis, int nIDSubDivision)
        {
            // Only Direction X and Font Style may be missing on load; every other key must be
            // present with its exact boxed type or the unboxing cast throws.
            pDirection = new Point();
            if (hash.Contains("Axis SubDivision Direction X " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()))
            {
                pDirection.X = (int)hash["Axis SubDivision Direction X " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()];
            }
            else
            {
                // A missing X direction falls back to 1, the same as the default constructor.
                pDirection.X = 1;        //for backward compatibility
            }

            // A table written with a null pen, font, brush or format has no key here, so loading
            // it throws.
            pDirection.Y = (int)hash["Axis SubDivision Direction Y " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()];

            float SDPenWidth = (float)hash["Axis SubDivision Pen Width " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()];
            pPen = new Pen(Color.FromArgb((int)hash["Axis SubDivision Pen Color " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()]), SDPenWidth);
            pPen.DashStyle = (System.Drawing.Drawing2D.DashStyle)(int)hash["Axis SubDivision Pen DashStyle " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()];
            nSize = (int)hash["Axis SubDivision Size " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()];
            fDivision = (float)hash["Axis SubDivision NumberOfDivisions " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()];
            fDistance = (float)hash["Axis SubDivision DistanceBetweenDivisions " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()];
            nLabelAlignmentType = (int)hash["Axis SubDivision Label AlignmentType " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()];
            nTypeOfLabel = (int)hash["Axis SubDivision Label Type " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()];
            if (hash.Contains("Axis SubDivision Label Font Style " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()))
            {
                fLabelFont = new Font((string)hash["Axis SubDivision Label Font Name " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()], (float)hash["Axis SubDivision Label Font Size " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()], (FontStyle)(int)hash["Axis SubDivision Label Font Style " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()]);
            }
            else
            {
                // Without a stored style the font is created with the regular style.
                fLabelFont = new Font((string)hash["Axis SubDivision Label Font Name " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()], (float)hash["Axis SubDivision Label Font Size " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()]);
            }
            bLabelColor = new SolidBrush(Color.FromArgb((int)hash["Axis SubDivision Label Brush Color " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()]));
            sfLabelFormat = new StringFormat();
            sfLabelFormat.Alignment = (StringAlignment)(int)hash["Axis SubDivision Label Format Alignment " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()];
            bGrid = (bool)hash["Axis Grid Paint " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()];
            // The pen width variable is reused for the grid pen.
            SDPenWidth = (float)hash["Axis SubDivision Grid Pen Width " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()];
            pGridPen = new Pen(Color.FromArgb((int)hash["Axis SubDivision Grid Pen Color " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()]), SDPenWidth);
            pGridPen.DashStyle = (System.Drawing.Drawing2D.DashStyle)(int)hash["Axis SubDivision Grid Pen DashStyle " + nIDPlotLib.ToString() + " " + nIDAxis.ToString() + " " + nIDSubDivision.ToString()];
        }

        #region Properties

        /// <summary>
        /// Positiv X is showed right at the picture in PlotLib, else it is showed left. The same counts for Y.
        /// </summary>
        public Point pDirection;										//x=0 no marks, x=+-1 direction marks, x above +-2 nothing visible

        /// <summary>
        /// Pen, to display the lines of the Axis.
        /// </summary>
        public Pen pPen;                                                //Pen is giving us colour and width as properties.

        /// <summary>
        /// Distance of the subdivision line from the axis system.
        /// </summary>
        public int nSize;                                               //nSize + SizeOfNumbers defines how far the skale should be away from the axissystem

        /// <summary>
        /// Number of subdivision lines.
        /// </summary>
        public float fDivision;                                         //Number of divisions OR value of distance

        /// <summary>
        /// Distance of the subdivisiono lines to each other.
        /// </summary>
        public float fDistance;                                         //fDivision OR fDistance are in use, fDivision is used for not fixed numbers of axis-divisions; fDistance is used for a defined distance between the axis-divisions

        /// <summary>
        /// Defines the alignment of the description of the subdivision line.
        /// </summary>
        public int nLabelAlignmentType;                                 //Sets where the Text is or Measurment marks

        /// <summary>
        /// Configuration of the label: Are there shown any labels, or are there just line markers (see ConstDef.cs).
        /// </summary>
        public int nTypeOfLabel;

        /// <summary>
        /// Font of the label of the subdivision line.
        /// </summary>
        public Font fLabelFont;

        /// <summary>
        /// Solid brush, to paint the label.
        /// </summary>
        public SolidBrush bLabelColor;

        /// <summary>
        /// Fomat of the label.
        /// </summary>
        public StringFormat sfLabelFormat;                              //Defines the Posetion of the text by fixing the point it is floating.

        public bool bGrid;
        public Pen pGridPen;                                            //Pen is giving us colour and width as properties of the grid
        #endregion
    }
    #endregion
}
