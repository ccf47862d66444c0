/*
 * Holds the settings for one plot axis system and saves them to, or restores them from, a
 * Hashtable under string keys. Those settings are the X and Y frontier values, position,
 * direction, subdivisions, pen, arrow and the legend text, style and font. Every key is a fixed
 * label followed by the plot ID and the axis ID, separated by spaces. WriteToHashtable produces
 * the entries that the Hashtable constructor reads back, and each SubDivisionConfigClass writes
 * and reads its own entries under the same two IDs plus an index. The two parameterless-style
 * constructors only fill in defaults, so frontiers, converters and subdivisions must be set before
 * writing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;


using PELTELOR.ElreVia._PlotLib;
namespace _3S.ElreVia._PlotLib
{
	/// <summary>
	/// Summary description for AxisSystemConfigClass.
	/// </summary>
	public class AxisSystemConfigClass
	{
		/// <summary>
		/// Only elements 0 and 1 are used: for X they are written as the left and right frontier,
		/// for Y as the top and bottom frontier.
		/// </summary>
		private Object[] oFrontiersX;
		private Object[] oFrontiersY;

		public object[] XFrontiers
		{
			get
			{
				return oFrontiersX;
			}
			set
			{
				oFrontiersX=value;
			}
		}
		public object[] YFrontiers
		{
			get
			{
				return oFrontiersY;
			}
			set
			{
				oFrontiersY=value;
			}
		}
		/// <summary>
		/// These converters are used only when writing, to turn the frontier objects into numbers.
		/// The Hashtable constructor creates fresh default converters.
		/// </summary>
		public PlotLibTypeConverter tcConverterX;
		public PlotLibTypeConverter tcConverterY;
		public Point pPosition;
		public Point pDirection;
		/// <summary>
		/// Either array may stay null. Then no subdivision count key is written for that axis, and
		/// on loading the array stays null.
		/// </summary>
		public SubDivisionConfigClass[] psubX;
		public SubDivisionConfigClass[] psubY;
		
		public int nForceFrontiers;
		public Pen pPen;

		public int nPaintArrow;
		public int nArrowSize;

		public string stDescriptionXText;
		public int nDescriptionXStyle;

		public string stDescriptionYText;
		public Font fDescriptionXFont;
		public Font fDescriptionYFont;
		public int nDescriptionYStyle;

		/// <summary>
		/// The frontier arrays, converters and subdivision arrays are left null here, so they must
		/// be assigned before WriteToHashtable is called.
		/// </summary>
		public AxisSystemConfigClass()
		{
			nPaintArrow = 1;
			nArrowSize = 3;
			stDescriptionXText = "";
			nDescriptionXStyle = 0;

			stDescriptionYText = "";
			nDescriptionYStyle = 0;
			pPen = new Pen(Color.Black,1.0F);
			
			nForceFrontiers = 8;
			pDirection = new Point(1,-1);
			pPosition = new Point(-1,1);
			fDescriptionYFont=null;
			fDescriptionXFont=null;
		}

		/// <summary>
		/// Stores the given array references as they are and applies the same defaults as the
		/// parameterless constructor. The converters are still null.
		/// </summary>
		public AxisSystemConfigClass(Object[] pX, Object[] pY)
		{
			oFrontiersX = pX;
			oFrontiersY = pY;
		
			nPaintArrow = 1;
			nArrowSize = 3;
			stDescriptionXText = "";
			nDescriptionXStyle = 0;

			stDescriptionYText = "";
			nDescriptionYStyle = 0;
			pPen = new Pen(Color.Black,1.0F);
			
			nForceFrontiers = 8;
			pDirection = new Point(1,-1);
			pPosition = new Point(-1,1);
			fDescriptionYFont=null;
			fDescriptionXFont=null;
		}
		/// <summary>
		/// Each key ends in " &lt;nIDPlotLib&gt; &lt;nIDAxis&gt;". For example, the arrow size of
		/// plot 2, axis 0 is stored under "Axis Arrow Size 2 0". Hashtable.Add throws on a key that
		/// already exists, so each ID pair can be written into one table only once.
		/// </summary>
		public bool WriteToHashtable(Hashtable hash, int nIDPlotLib, int nIDAxis)
		{
			bool retOK = true;
			StringConverter conv = new StringConverter();

			hash.Add ("Axis SubDivision Direction X " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				pDirection.X);

			// Needs tcConverterX, tcConverterY and both frontier arrays with at least two elements
			// each, or this line throws.
			hash.Add ("Axis VirutalFrontier Left " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				tcConverterX.ConvertToNumber(oFrontiersX[0]));
			hash.Add ("Axis VirutalFrontier Right " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				tcConverterX.ConvertToNumber(oFrontiersX[1]));
			hash.Add ("Axis VirutalFrontier Top " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				tcConverterY.ConvertToNumber(oFrontiersY[0]));
			hash.Add ("Axis VirutalFrontier Bottom " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				tcConverterY.ConvertToNumber(oFrontiersY[1]));

			hash.Add ("Axis AxisPosition X " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				pPosition.X);
			hash.Add ("Axis AxisPosition Y " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				pPosition.Y);
			hash.Add ("Axis AxisDirection X " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				pDirection.X);
			hash.Add ("Axis AxisDirection Y " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				pDirection.Y);

			// nForceFrontiers is saved under the AutoScale label and read back from the same key.
			hash.Add ("Axis AutoScale " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				nForceFrontiers);

			hash.Add ("Axis Pen Width " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				pPen.Width);
			// The colour is kept as its ARGB integer, so Color.FromArgb in the loading constructor
			// can rebuild the same colour.
			hash.Add ("Axis Pen Color " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				pPen.Color.ToArgb());
			hash.Add ("Axis Pen Dashstyle " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				(int)pPen.DashStyle);

			hash.Add ("Axis Arrow Style " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				nPaintArrow);
			hash.Add ("Axis Arrow Size " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				nArrowSize);

			hash.Add ("Axis LegendX Text " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				stDescriptionXText);
			hash.Add ("Axis LegendX Style " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				nDescriptionXStyle);

			hash.Add ("Axis LegendY Text " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				stDescriptionYText);
			hash.Add ("Axis LegendY Style " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),
				nDescriptionYStyle);
			
			// X subdivisions get the odd indices 2i+1 and Y subdivisions the even indices 2i, so
			// both axes can share one ID pair without key clashes. Two of each give 1, 3 for X and
			// 0, 2 for Y. Because of the && short-circuit, once one subdivision returns false, the
			// later ones are not written.
			if (psubX != null)
			{
				hash.Add("Axis X SubDivision Number " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(), psubX.Length);
				for (int i = 0; i < psubX.Length; i++)
				{
					retOK = retOK && psubX[i].WriteToHashtable(hash, nIDPlotLib, nIDAxis, (i*2) + 1);
				}
			}
			if (psubY != null)
			{
				hash.Add("Axis Y SubDivision Number " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(), psubY.Length);
				for (int i = 0; i < psubY.Length; i++)
				{
					retOK = retOK && psubY[i].WriteToHashtable(hash, nIDPlotLib, nIDAxis, (i*2));
				}
			}

			// Only size and name are stored, so the font's style is not saved.
			if (fDescriptionXFont != null)
			{
				hash.Add ("Axis LegendX Font Size " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),	
					fDescriptionXFont.Size);
				hash.Add ("Axis LegendX Font Name " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),	
					fDescriptionXFont.Name);
			}
			
			if (fDescriptionYFont != null)
			{
				hash.Add ("Axis LegendY Font Size " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),	
					fDescriptionYFont.Size);
				hash.Add ("Axis LegendY Font Name " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString(),	
					fDescriptionYFont.Name);
			}

			return retOK;
		}

		/// <summary>
		/// Reads values by unboxing, so every value must have the exact type the writer stored:
		/// int, float for pen width and font sizes, string for text. A missing required key returns
		/// null, and unboxing null throws. Position, direction, AutoScale, pen and arrow keys are
		/// required, and the rest are optional.
		/// </summary>
		public AxisSystemConfigClass(Hashtable hash, int nIDPlotLib, int nIDAxis)
		{
			pDirection.X = (int)hash["Axis SubDivision Direction X " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];

			// The table holds the numbers produced by the converters, so after loading these
			// arrays contain those numbers, not the original frontier objects.
			oFrontiersX = new Object[2];
			oFrontiersY = new Object[2];
			oFrontiersX[0] = (Object)hash["Axis VirutalFrontier Left " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			oFrontiersX[1] = (Object)hash["Axis VirutalFrontier Right " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			oFrontiersY[0] = (Object)hash["Axis VirutalFrontier Top " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			oFrontiersY[1] = (Object)hash["Axis VirutalFrontier Bottom " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
	
			tcConverterX = new PlotLibTypeConverter();
			tcConverterY = new PlotLibTypeConverter();

			pPosition = new Point();
			pPosition.X = (int)hash["Axis AxisPosition X " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			pPosition.Y = (int)hash["Axis AxisPosition Y " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			
			// pDirection is replaced here with a new Point and then filled from the AxisDirection
			// keys.
			pDirection = new Point();
			pDirection.X = (int)hash["Axis AxisDirection X " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			pDirection.Y = (int)hash["Axis AxisDirection Y " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			
			nForceFrontiers = (int)hash["Axis AutoScale " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			
			// The width must be unboxed as float, because WriteToHashtable stores Pen.Width, which
			// is a float.
			float nPenWidth = (float)hash["Axis Pen Width " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			pPen = new Pen(Color.FromArgb((int)hash["Axis Pen Color " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()]),nPenWidth);
			// The dash style was stored as its integer value and is cast back to the DashStyle
			// enum.
			pPen.DashStyle = (DashStyle)(int)hash["Axis Pen Dashstyle " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];

			nPaintArrow = (int)hash["Axis Arrow Style " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			nArrowSize = (int)hash["Axis Arrow Size " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];

			// Legend text and style keys are optional. A missing text becomes "" and a missing
			// style becomes 0, the same as the constructor defaults.
			if (hash.Contains("Axis LegendX Text " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()))
				stDescriptionXText = (string)hash["Axis LegendX Text " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			else
				stDescriptionXText = "";

			if (hash.Contains("Axis LegendX Style " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()))
				nDescriptionXStyle = (int)hash["Axis LegendX Style " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			else
				nDescriptionXStyle = 0;

			if (hash.Contains("Axis LegendY Text " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()))
				stDescriptionYText = (string)hash["Axis LegendY Text " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			else
				stDescriptionYText = "";
			if (hash.Contains("Axis LegendY Style " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()))
				nDescriptionYStyle = (int)hash["Axis LegendY Style " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()];
			else
				nDescriptionYStyle = 0;

			// The stored count sets the array length, and the same odd index scheme as the writer
			// finds each subdivision's entries.
			if (hash.Contains("Axis X SubDivision Number " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()))
			{
				psubX = new SubDivisionConfigClass[(int)hash["Axis X SubDivision Number " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()]];
				for (int i = 0; i < psubX.Length; i++)
				{
					psubX[i] = new SubDivisionConfigClass(hash, nIDPlotLib, nIDAxis, (i*2) + 1);
				}
			}
            
			// Even indices 2i, matching the Y subdivisions written by WriteToHashtable.
			if (hash.Contains("Axis Y SubDivision Number " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()))
			{
				psubY = new SubDivisionConfigClass[(int)hash["Axis Y SubDivision Number " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()]];
				for (int i = 0; i < psubY.Length; i++)
				{
					psubY[i] = new SubDivisionConfigClass(hash, nIDPlotLib, nIDAxis, (i*2));
				}
			}

			// A font is built only when both name and size are present. Otherwise the field keeps
			// its default null.
			if (hash.Contains("Axis LegendX Font Size " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()) &&
				hash.Contains("Axis LegendX Font Name " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()))
			{
				fDescriptionXFont = new Font((string)hash["Axis LegendX Font Name " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()],
					(float)hash["Axis LegendX Font Size " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()]
					);
			}
			
			if (hash.Contains("Axis LegendY Font Size " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()) &&
				hash.Contains("Axis LegendY Font Name " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()))
			{
				fDescriptionYFont = new Font((string)hash["Axis LegendY Font Name " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()],
					(float)hash["Axis LegendY Font Size " + nIDPlotLib.ToString() +" "+ nIDAxis.ToString()]
					);
			}
		}
	}
}
