/*
 * Draws one or more axis systems and their data series inside a rectangular painting area of a
 * WinForms control, and saves or restores the whole setup through a Hashtable. Each Graph is bound
 * to an AxisSystem. FillData turns the raw data into numbers with that axis's type converters and
 * reports the series minimum and maximum to the axis. The axis takes those reports on its next
 * Paint to auto-scale its frontiers (the visible data range) and raises ViewPortChanged, which
 * makes each LineGraph recompute its pixel points and warning-band ranges. OnPaint fills the
 * background, paints axis 0 first, can copy axis 0's x range onto every other axis, then paints
 * the remaining axes, the graphs and the cursors in that order. WriteToHashtable and the Hashtable
 * constructor use the same "DrawingSpace ..." key scheme, suffixed with the plot id and, for
 * per-item entries, the item index, and must be kept in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia._PlotLib;
namespace PELTELOR.ElreVia._PlotLib
{
	public class PlotLib : UserControl
	{
		#region constants
		/// <summary>
		/// Bit flags combined in AxisSystem.ForceFrontiers. CLOSE (0) keeps the configured range.
		/// OPEN lets the data set both ranges and makes SetViewPort refuse changes. XAUTO and YAUTO
		/// fit one direction to the data. XOFFSET and YOFFSET keep the current span length and
		/// slide it to follow the data.
		/// </summary>
		public const int PLFF_CLOSE = 0;
		public const int PLFF_OPEN = 1;
		public const int PLFF_XAUTO = 2;
		public const int PLFF_YAUTO = 4;
		public const int PLFF_XOFFSET = 8;
		public const int PLFF_YOFFSET = 16;
		/// <summary>
		/// Flags for the nPaintArrow field of the axis config. NORMAL draws an open two-stroke
		/// arrow head and FILL a filled triangle; FILL wins if both are set. HIDEX and HIDEY
		/// suppress the arrow on that axis.
		/// </summary>
		public const int PLPA_DONTPAINT = 0;
		public const int PLPA_PAINTNORMAL = 1;
		public const int PLPA_PAINTFILL = 2;
		public const int PLPA_HIDEX = 4;
		public const int PLPA_HIDEY = 8;
		public const int DSXA_BOTTOM = 0;
		public const int DSXA_ZERO = 1;
		/// <summary>
		/// Flags for a subdivision's nLabelAlignmentType. MINIMUM (0) starts distance-based ticks
		/// at the low end of the range, MAXIMUM at the other end, and ZERO anchors them on the data
		/// value 0. ROUNDED rounds label values to the tick step. The ALWAYS flags force the side
		/// on which labels are placed.
		/// </summary>
		public const int PLLA_MINIMUM = 0;
		public const int PLLA_MAXIMUM = 1;
		public const int PLLA_ZERO = 2;
		public const int PLLA_ROUNDED = 4;
		public const int PLLA_ALWAYSOVER = 8;
		public const int PLLA_ALWAYSLEFT = 16;
		public const int PLLA_ALWAYSUNDER = 32;
		public const int PLLA_ALWAYSRIGHT = 64;
		/// <summary>
		/// Values for nDescriptionXStyle and nDescriptionYStyle in the axis config. They choose on
		/// which side of the axis line its description text is written; DONTWRITE (0) hides it.
		/// </summary>
		public const int PLLS_DONTWRITE = 0;
		public const int PLLS_WRITEOVER = 1;
		public const int PLLS_WRITEUNDER = 2;
		public const int PLLS_WRITELEFT = 4;
		public const int PLLS_WRITERIGHT = 8;
		public const int PLLS_AXISALIGNED = 16;
		#endregion

		#region private properties
		/// <summary>
		/// Drawn with the dotted m_pSelectionPen on every paint, even when it is empty. It is only
		/// set through the write-only SelectionRect property.
		/// </summary>
		private Rectangle m_rSelection;
		private Pen m_pSelectionPen = new Pen(Color.Black, 1);
		/// <summary>
		/// Set by BeginUpdate and cleared by EndUpdate. While true, OnPaint returns right after
		/// ResumeLayout and draws nothing.
		/// </summary>
		private bool m_bDontPaint = false;
		
		//virtual axis
		protected ArrayList m_aAxisSystem;
		//data series
		protected ArrayList m_gGraph;
		//area in the viewport
		private Point m_pOrigin;
		/// <summary>
		/// Width and height of the painting area, stored as a Point (X = width, Y = height).
		/// Together with m_pOrigin it defines the pixel box that every data-to-pixel mapping uses.
		/// </summary>
		private Point m_pSize;
		private Color m_cBackColorOnSelection;
		/// <summary>
		/// The brushes are cached so painting does not allocate. They are rebuilt only in the
		/// BackColor and BackColorOnSelection setters.
		/// </summary>
		private Brush m_brushOnSelection;
		private Brush m_brushBack;
		private bool m_bSelected = false;
		private bool m_bVisibleEx = true;
		private bool m_bBindAllXAxis = true;
		string stAppearanceName = "Standard";
		/// <summary>
		/// Reused by the PaintingArea getter, which overwrites it from m_pOrigin and m_pSize on
		/// each read.
		/// </summary>
		private Rectangle m_rectPaintingArea;
		private bool m_bShowXAxis = true;

		/// <summary>
		/// Holds PlotLibLine objects. LineGraph.Paint casts each element to PlotLibLine, so no
		/// other type may be stored here.
		/// </summary>
		private ArrayList _additionalLines = null;

		#endregion

		#region public properties
		/// <summary>
		/// The setter rebuilds m_brushOnSelection only when the colour really changes. Init sets
		/// Beige, so the brush exists after any constructor has run.
		/// </summary>
		public Color BackColorOnSelection
		{
			get
			{
				return m_cBackColorOnSelection;
			}
			set
			{
				if (m_cBackColorOnSelection != value)
				{
					m_cBackColorOnSelection = value;
					m_brushOnSelection = new SolidBrush(m_cBackColorOnSelection);
				}
			}
		}
		/// <summary>
		/// Overridden so the cached background brush always matches the colour that OnPaint fills
		/// with.
		/// </summary>
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
				m_brushBack = new SolidBrush(BackColor);
			}
		}
		public bool BindAllXAxis
		{
			get
			{
				return m_bBindAllXAxis;
			}
			set
			{
				m_bBindAllXAxis = value;
			}
		}
		public bool ShowXAxis
		{
			get
			{
				return m_bShowXAxis;
			}
			set
			{
				m_bShowXAxis = value;
			}
		}
		/// <summary>
		/// Maps a pair of data values to pixel coordinates using only the first axis system. If no
		/// axis has been added, the ArrayList indexer throws ArgumentOutOfRangeException.
		/// </summary>
		public PointF VirtualToReal(object oX, object oY)
		{
			AxisSystem myAxis = m_aAxisSystem[0] as AxisSystem;
			float fX = myAxis.m_tcXXConverter.ConvertToNumber(oX);
			float fY = myAxis.m_tcYYConverter.ConvertToNumber(oY);
			PointF pf = new PointF(fX, fY);
			return myAxis.VirtualToReal(pf, this);
		}
		public string AppearanceName
		{
			get
			{
				return stAppearanceName;
			}
			set
			{
				stAppearanceName = value;
			}
		}

		/// <summary>
		/// Write-only. The new rectangle shows up only on the next paint, because this setter does
		/// not call Invalidate.
		/// </summary>
		public Rectangle SelectionRect
		{
			set { m_rSelection = value; }
		}

		/// <summary>
		/// Visibility flag that does not depend on the control's handle being created,
		/// unlike Control.Visible.
		/// </summary>
		public bool VisibleEx
		{
			get
			{
				return m_bVisibleEx;
			}
			set
			{
				m_bVisibleEx = value;
			}
		}

		/// <summary>
		/// Top-left corner of the painting area inside the control. Axis lines, ticks, clipping and
		/// every coordinate conversion are measured from it.
		/// </summary>
		public Point PaintingAreaOrigin
		{
			get { return m_pOrigin; }
			set
			{
				m_pOrigin.X = value.X;
				m_pOrigin.Y = value.Y;
			}
		}

		public Point PaintingAreaSize
		{
			get
			{
				return m_pSize;
			}
			set
			{
				m_pSize.X = value.X;
				m_pSize.Y = value.Y;
			}
		}

		/// <summary>
		/// Builds the rectangle from the current origin and size, so it is never stale. It returns
		/// a copy of the reused field.
		/// </summary>
		public Rectangle PaintingArea
		{
			get
			{
				m_rectPaintingArea.X = m_pOrigin.X;
				m_rectPaintingArea.Y = m_pOrigin.Y;
				m_rectPaintingArea.Width = m_pSize.X;
				m_rectPaintingArea.Height = m_pSize.Y;
				return m_rectPaintingArea;
			}
		}

		/// <summary>
		/// Calls Invalidate so that the background switches between the normal and the selection
		/// brush.
		/// </summary>
		public bool Selected
		{
			get
			{
				return m_bSelected;
			}
			set
			{
				m_bSelected = value;
				Invalidate();
			}
		}
		#endregion

		#region $constructors
		/// <summary>
		/// Unlike the other constructors this one does not assign BackColor, so the BackColor
		/// setter never runs. The background brush is therefore built here from the inherited
		/// colour.
		/// </summary>
		public PlotLib()
		{
			Init();
			m_brushBack = new SolidBrush(BackColor);
			m_pOrigin = new Point(0, 0);
			m_pSize = new Point(0, 0);
			Height = 0;
			Width = 0;
			Left = 0;
			Top = 0;
		}

		/// <summary>
		/// Setting BackColor through the property also creates m_brushBack. The painting area takes
		/// the same origin and size as the control.
		/// </summary>
		public PlotLib(Point pOrigin, Point pSize)
		{
			Init();
			m_pOrigin = pOrigin;
			m_pSize = pSize;
			Height = pSize.Y;
			Width = pSize.X;
			Left = pOrigin.X;
			Top = pOrigin.Y;
			BackColor = Color.White;
		}

		/// <summary>
		/// Creates the drawing space from the settings stored in the hashtable
		/// </summary>
		/// <param name="hash"></param>
		/// <param name="nIDPlotLib"></param>
		public PlotLib(Hashtable hash, int nIDPlotLib)
		{
			// Keys that are optional fall back to defaults: White colours, visible, and the
			// existing name and flags. The corner, size and both count keys are required. If one
			// is missing, the Hashtable returns null and unboxing it to int throws.
			Init();
			if (hash.Contains("DrawingSpace BackColor " + nIDPlotLib.ToString()))
				BackColor = Color.FromArgb((int)hash["DrawingSpace BackColor " + nIDPlotLib.ToString()]);
			else
				BackColor = Color.White;
			if (hash.Contains("DrawingSpace BackColorOnSelection " + nIDPlotLib.ToString()))
				BackColorOnSelection = Color.FromArgb((int)hash["DrawingSpace BackColorOnSelection " + nIDPlotLib.ToString()]);
			else
				BackColorOnSelection = Color.White;
			if (hash.Contains("DrawingSpace Visibility " + nIDPlotLib.ToString()))
				VisibleEx = (bool)hash["DrawingSpace Visibility " + nIDPlotLib.ToString()];
			else
				VisibleEx = true;
			// The painting area and the control bounds are both set from the stored corner and
			// size, so the painting area starts out filling the whole control.
			m_pOrigin.X = (int)hash["DrawingSpace Corner Left " + nIDPlotLib.ToString()];
			m_pOrigin.Y = (int)hash["DrawingSpace Corner Top " + nIDPlotLib.ToString()];
			m_pSize.X = (int)hash["DrawingSpace Size Width " + nIDPlotLib.ToString()];
			m_pSize.Y = (int)hash["DrawingSpace Size Height " + nIDPlotLib.ToString()];
			Height = m_pSize.Y;
			Width = m_pSize.X;
			Left = m_pOrigin.X;
			Top = m_pOrigin.Y;
			if (hash.Contains("DrawingSpace Name " + nIDPlotLib.ToString()))
				AppearanceName = (string)hash["DrawingSpace Name " + nIDPlotLib.ToString()];
			if (hash.Contains("DrawingSpace ShowXAxis " + nIDPlotLib.ToString()))
				m_bShowXAxis = (bool)hash["DrawingSpace ShowXAxis " + nIDPlotLib.ToString()];
			if (hash.Contains("DrawingSpace BindAllXAxis " + nIDPlotLib.ToString()))
				BindAllXAxis = (bool)hash["DrawingSpace BindAllXAxis " + nIDPlotLib.ToString()];
			// Axes are rebuilt in their stored order. The graph loop below refers to them by
			// index, so this loop must run first.
			int nNoOA = (int)hash["DrawingSpace NumberOfAxis " + nIDPlotLib.ToString()];
			for (int i = 0; i < nNoOA; i++)
				AddAxis().EditProperties(new AxisSystemConfigClass(hash, nIDPlotLib, i));
			int nNoOG = (int)hash["DrawingSpace NumberOfGraph " + nIDPlotLib.ToString()];
			for (int i = 0; i < nNoOG; i++)
			{
				// The stored axis index picks which rebuilt axis the graph attaches to. A negative
				// value is treated as axis 0, and an index at or beyond the axis count throws.
				int nTmp = (int)hash["DrawingSpace Graph AxisID " + nIDPlotLib.ToString() + " " + i.ToString()];
				if (nTmp < 0)
					nTmp = 0;
				AddGraph((AxisSystemInterface)m_aAxisSystem[nTmp], new GraphTypeConfigClass(hash, nIDPlotLib, i));
			}
		}
		/// <summary>
		/// Every constructor calls this first. Double buffering avoids flicker when the control
		/// repaints, and the two lists are created here so that the axis and graph methods can run.
		/// </summary>
		public void Init()
		{
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			BackColorOnSelection = Color.Beige;
			m_pSelectionPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			m_aAxisSystem = new ArrayList();
			m_gGraph = new ArrayList();
		}
		/// <summary>
		/// Only empties the lists. Unlike ClearGraphList it does not call Graph.Dispose, so
		/// LineGraph event subscriptions are not removed here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_aAxisSystem.Clear();
				m_gGraph.Clear();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region $methods

		/// <summary>
		/// Writes the settings under the keys the Hashtable constructor reads. Hashtable.Add throws
		/// on a duplicate key, so the table must not already hold entries for this id. After a
		/// config write returns false, the &amp;&amp; skips the config writes that follow, but the
		/// count and AxisID keys are still added.
		/// </summary>
		public bool WriteToHashtable(Hashtable hash, int nIDPlotLib)
		{
			bool rC = true;
			hash.Add("DrawingSpace BackColor " + nIDPlotLib, BackColor.ToArgb());
			hash.Add("DrawingSpace BackColorOnSelection " + nIDPlotLib, m_cBackColorOnSelection.ToArgb());
			hash.Add("DrawingSpace Visibility " + nIDPlotLib, VisibleEx);
			hash.Add("DrawingSpace Corner Left " + nIDPlotLib, m_pOrigin.X);
			hash.Add("DrawingSpace Corner Top " + nIDPlotLib, m_pOrigin.Y);
			hash.Add("DrawingSpace Size Width " + nIDPlotLib, m_pSize.X);
			hash.Add("DrawingSpace Size Height " + nIDPlotLib, m_pSize.Y);
			hash.Add("DrawingSpace BindAllXAxis " + nIDPlotLib, BindAllXAxis);
			hash.Add("DrawingSpace Name " + nIDPlotLib, AppearanceName);
			hash.Add("DrawingSpace ShowXAxis " + nIDPlotLib.ToString(), m_bShowXAxis);
			hash.Add("DrawingSpace NumberOfAxis " + nIDPlotLib, m_aAxisSystem.Count);
			for (int i = 0; i < m_aAxisSystem.Count; i++)
				rC = rC && (m_aAxisSystem[i] as AxisSystem).m_pAxisConfig.WriteToHashtable(hash, nIDPlotLib, i);
			hash.Add("DrawingSpace NumberOfGraph " + nIDPlotLib, m_gGraph.Count);
			for (int i = 0; i < m_gGraph.Count; i++)
			{
				// The axis is stored as its index in m_aAxisSystem. An axis that is no longer in
				// the list gives -1 from IndexOf and is saved as 0.
				int nTmp = m_aAxisSystem.IndexOf((m_gGraph[i] as Graph).GetAxis());
				hash.Add("DrawingSpace Graph AxisID " + nIDPlotLib + " " + i, nTmp < 0 ? 0 : (int)nTmp);
				rC = rC && (m_gGraph[i] as Graph).GetConfig().WriteToHashtable(hash, nIDPlotLib, i);
			}
			return rC;
		}
		/// <summary>
		/// Adds a new graph to the graph collection
		/// </summary>
		/// <param name="pAxis">Axis system used by the graph</param>
		/// <param name="pConfig">Configuration of the graph</param>
		public GraphInterface AddGraph(AxisSystemInterface pAxis, GraphTypeConfigClass pConfig)
		{
			Graph newGraph;
			if (pConfig.nType >= 1 && pConfig.nType <= 6)
				newGraph = new LineGraph((AxisSystem)pAxis, pConfig);
			else
				newGraph = new Graph((AxisSystem)pAxis, pConfig);
			if (newGraph != null)
				m_gGraph.Add(newGraph);
			return newGraph;
		}
		/// <summary>
		/// removes the graph with the specified index
		/// </summary>
		/// <param name="n"></param>
		/// <returns></returns>
		public bool RemoveGraph(int n)
		{
			try
			{
				m_gGraph.RemoveAt(n);
			}
			catch
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Removes the first graph whose config stTypeName equals stName. It returns right after
		/// Remove, so the foreach never continues over the changed list.
		/// </summary>
		public bool RemoveGraph(string stName)
		{
			try
			{
				foreach (Graph g in m_gGraph)
					if (g.GetProperties().stTypeName == stName)
					{
						m_gGraph.Remove(g);
						return true;
					}
				return false;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Remove an axis and edit the arraylist
		/// </summary>
		/// <param name="nIndex"></param>
		public bool RemoveAxis(int nIndex)
		{
			bool rc = false;
			if (nIndex < m_aAxisSystem.Count)
			{
				m_aAxisSystem.RemoveAt(nIndex);
				rc = true;
			}
			return rc;
		}
		/// <summary>
		/// Each graph is disposed before the list is cleared, so every LineGraph unsubscribes from
		/// its axis's ViewPortChanged event.
		/// </summary>
		public void ClearGraphList()
		{
			foreach (object g in m_gGraph)
				((Graph)g).Dispose();
			m_gGraph.Clear();
		}
		/// <summary>
		/// Adds an axis system with default values
		/// </summary>
		/// <returns></returns>
		public AxisSystemInterface AddAxis()
		{
			AxisSystem temp;
			temp = new AxisSystem();
			m_aAxisSystem.Add(temp);
			return temp;
		}
		/// <summary>
		/// Adds an axissystem with the values given from the new AxisSystemConfigClass
		/// </summary>
		/// <param name="pConfig"></param>
		/// <returns></returns>
		public AxisSystemInterface AddAxis(AxisSystemConfigClass pConfig)
		{
			AxisSystem temp;
			{
				temp = new AxisSystem(pConfig);
				m_aAxisSystem.Add(temp);
			}
			return temp;
		}
		/// <summary>
		/// Moves the control itself (Left, Top) and the painting area origin separately, then
		/// repaints.
		/// </summary>
		public void MoveView(Point pOrigin, int nTotalLeft, int nTotalTop)
		{
			Left = nTotalLeft;
			Top = nTotalTop;
			m_pOrigin = pOrigin;
			Invalidate();
		}
		/// <summary>
		/// The scale factor is the new size divided by the old one. For example, going from 200x100
		/// to 400x100 gives (2, 1), and x label fonts grow by sqrt(2), about 1.41. An old size of 0
		/// makes the factor infinite. bInitial skips all font scaling. ViewPortChanged is raised in
		/// every case, so LineGraphs re-map their points to the new area.
		/// </summary>
		public void ResizeView(Point pViewSize, int nTotalWidth, int nTotalHeight, bool bInitial)
		{
			Width = nTotalWidth;
			Height = nTotalHeight;
			PointF factor = new PointF((float)pViewSize.X / m_pSize.X, (float)pViewSize.Y / m_pSize.Y);
			m_pSize = pViewSize;
			if (!bInitial)
			{
				for (int i = 0; m_aAxisSystem != null && i < m_aAxisSystem.Count; i++)
					((AxisSystem)m_aAxisSystem.ToArray()[i]).Resize(factor);
				for (int i = 0; m_gGraph != null && i < m_gGraph.Count; i++)
					((Graph)m_gGraph[i]).Resize(factor);
			}
			foreach (AxisSystem asTemp in m_aAxisSystem)
				asTemp.OnViewPortChanged(this);
			Invalidate();
		}
		/// <summary>
		/// Fills the data into the graph.
		/// </summary>
		public bool FillData(int nGraph, object[][] pX, object[][] pY)
		{
			if (nGraph >= m_gGraph.Count)
				return false;
			if (pX.Length == 1 && m_gGraph[nGraph] is LineGraph)
				((LineGraph)m_gGraph[nGraph]).FillData(pX[0], pY, this);
			else
				((Graph)m_gGraph[nGraph]).FillData(pX, pY);
			return true;
		}
		/// <summary>
		/// Reapplies each axis's stored config and marks every graph for repaint. This throws away
		/// any auto-scaled frontiers.
		/// </summary>
		public void RestoreConfig()
		{
			for (int i = 0; m_aAxisSystem != null && i < m_aAxisSystem.Count; i++)
				((AxisSystem)(m_aAxisSystem[i])).RestoreConfig();
			for (int i = 0; m_gGraph != null && i < m_gGraph.Count; i++)
				((Graph)(m_gGraph[i])).RestoreConfig();
		}
		public ArrayList AdditionalLines
		{
			get
			{
				return _additionalLines;
			}
			set
			{
				_additionalLines = value;
			}
		}

		/// <summary>
		/// Cursors are painted last in OnPaint, on top of the graphs.
		/// </summary>
		private List<PlotLibCursor> m_plclCurserList = new List<PlotLibCursor>();
		public List<PlotLibCursor> CursorList
		{
			get
			{
				return m_plclCurserList;
			}
			set
			{
				m_plclCurserList = value;
			}
		}

		/// <summary>
		/// Selects every entry equal to plcParam and clears all the others. A null argument, or one
		/// not in the list, leaves every cursor unselected.
		/// </summary>
		public void SelectCursor(PlotLibCursor plcParam)
		{
			foreach (PlotLibCursor p in m_plclCurserList)
				if (p == plcParam)
					p.Selected = true;
				else
					p.Selected = false;
		}
		/// <summary>
		/// Returns the first cursor whose Selected is true, or null if none is.
		/// </summary>
		public PlotLibCursor SelectedCursor
		{
			get
			{
				foreach (PlotLibCursor p in m_plclCurserList)
					if (p.Selected)
						return p;
				return null;
			}
		}
		/// <summary>
		/// Returning true for every character and key makes WinForms deliver arrows, Tab and
		/// similar keys to this control's key handlers instead of using them for focus navigation.
		/// </summary>
		protected override bool IsInputChar(char c)
		{
			return true;
		}
		protected override bool IsInputKey(Keys key)
		{
			return true;
		}
		#endregion

		#region handler

		/// <summary>
		/// Runs the normal paint path against the caller's Graphics, so the plot can be drawn onto
		/// another surface such as a print page.
		/// </summary>
		public void Print(PaintEventArgs e)
		{
			OnPaint(e);
		}
		/// <summary>
		/// The order matters. Axis 0 paints and auto-scales first, other axes may then copy its x
		/// range, and graphs are drawn after all axes so they lie over grids and ticks.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				ResumeLayout(false);
				if (m_bDontPaint)
				{
					return;
				}
				// The selection state decides which cached brush fills the whole client area.
				if (Selected)
					e.Graphics.FillRectangle(m_brushOnSelection, this.ClientRectangle);
				else
					e.Graphics.FillRectangle(m_brushBack, this.ClientRectangle);
				e.Graphics.DrawRectangle(m_pSelectionPen, m_rSelection);
				// Make sure that the x intervals are the same for all y axes
				if (m_aAxisSystem != null && 0 < m_aAxisSystem.Count)
					((AxisSystem)m_aAxisSystem[0]).Paint(e, this);
				// Axis 0 has just painted, so its x frontiers already reflect any auto-scaling of
				// this pass before they are copied to the other axes.
				if (m_aAxisSystem.Count > 1 && BindAllXAxis)
				{
					AxisSystem asBase = (AxisSystem)m_aAxisSystem[0];
					object[] xExtr = asBase.GetViewPort(true);
					for (int i = 1; i < m_aAxisSystem.Count; i++)
					{
						AxisSystem asDesc = (AxisSystem)m_aAxisSystem[i];
						object[] tmpXExtr = asDesc.GetViewPort(true);
						if (asDesc.m_tcXXConverter.ConvertToNumber(tmpXExtr[0]) != asBase.m_tcXXConverter.ConvertToNumber(xExtr[0]) ||
							asDesc.m_tcXXConverter.ConvertToNumber(tmpXExtr[1]) != asBase.m_tcXXConverter.ConvertToNumber(xExtr[1]))
						{
							// SetViewPort refuses changes while OPEN is set. So OPEN is replaced
							// for good by YAUTO, which keeps the y range following the data while
							// x stays bound to axis 0. For example, ForceFrontiers 1 becomes 4.
							if ((asDesc.ForceFrontiers & PLFF_OPEN) == PLFF_OPEN)
							{
								asDesc.ForceFrontiers &= (~PLFF_OPEN);
								asDesc.ForceFrontiers |= PLFF_YAUTO;
							}
							// Passing null for y copies only the x frontiers. Both old-value
							// outputs go into tmpXExtr and are discarded. ViewPortChanged is then
							// raised by hand, because SetViewPort returns false when y is null.
							asDesc.SetViewPort(xExtr, null, out tmpXExtr, out tmpXExtr);
							asDesc.OnViewPortChanged(this);
						}				
					}
				}
				// The other axes are painted only now, after their x range has been bound.
				for (int i = 1; m_aAxisSystem != null && i < m_aAxisSystem.Count; i++)
					((AxisSystem)m_aAxisSystem[i]).Paint(e, this);
				for (int i = 0; m_gGraph != null && i < m_gGraph.Count; i++)
					((Graph)m_gGraph[i]).Paint(e, this);

				foreach (PlotLibCursor plc in m_plclCurserList)
                {
                    plc.Paint(e);
                }
			}
			catch (Exception ex)
			{
				String m = ex.Message;
				return;
			}
			base.OnPaint(e);
		}
		#endregion
		#region getter
		public int GetGraphCount()
		{
			return m_gGraph.Count;
		}
		/// <summary>
		/// ToArray(typeof(Graph)) makes a Graph[], and array covariance lets it be returned as
		/// GraphInterface[].
		/// </summary>
		public GraphInterface[] GetGraph()
		{
			if (m_gGraph != null)
				return (GraphInterface[])m_gGraph.ToArray(typeof(Graph));
			else
				return null;
		}
		public GraphInterface GetGraph(string stName)
		{
			foreach (Graph g in m_gGraph)
				if (g.GetProperties().stTypeName == stName)
					return g;
			return null;
		}
		public GraphInterface GetGraph(int nIndex)
		{
			if (nIndex < m_gGraph.Count)
				return (GraphInterface)m_gGraph[nIndex];
			else
				return null;
		}

		/// <summary>
		/// Returns null, not an empty array, when no axis exists, so callers must check for null.
		/// </summary>
		public AxisSystemInterface[] GetAxis()
		{
			if (m_aAxisSystem.Count > 0)
				return (AxisSystemInterface[])m_aAxisSystem.ToArray(typeof(AxisSystem));
			else
				return null;
		}

		/// <summary>
		/// Both ends of the index are checked here, unlike GetGraph(int), which accepts negative
		/// values.
		/// </summary>
		public AxisSystemInterface GetAxis(int nIndex)
		{
			if (nIndex >= 0 && m_aAxisSystem.Count > nIndex)
				return (AxisSystemInterface)m_aAxisSystem[nIndex];
			else
				return null;
		}
		#endregion

		/// <summary>
		/// Only blocks painting. Neither this nor EndUpdate invalidates, so the caller must call
		/// Invalidate after EndUpdate to see the changes.
		/// </summary>
		public void BeginUpdate()
		{
			m_bDontPaint = true;
		}

		public void EndUpdate()
		{
			m_bDontPaint = false;
		}

		#region AxisSystem
		/// <summary>
		/// Holds the visible data range of one coordinate system as x and y frontier pairs (index 0
		/// lower, 1 upper). It converts between data and pixel coordinates, gathers min/max reports
		/// from graphs, and paints axis lines, ticks, grid and labels.
		/// </summary>
		public class AxisSystem : AxisSystemInterface, AxisSystemInterface2
		{
			public AxisSystem()
			{ }

			public AxisSystem(AxisSystemConfigClass config)
			{
				EditProperties(config);
			}

			/// <summary>
			/// Every comparison and coordinate calculation on data objects goes through these
			/// converters, which turn values into floats and back.
			/// </summary>
			public PlotLibTypeConverter m_tcXXConverter;
			public PlotLibTypeConverter m_tcYYConverter;

			public event ViewPortChangedEventHandler ViewPortChanged;
			/// <summary>
			/// Raised when Paint changes the frontiers, from PlotLib after x binding, and from
			/// ResizeView. Each LineGraph subscribes so its pixel points follow the new range.
			/// </summary>
			public delegate void ViewPortChangedEventHandler(PlotLib pl);
			public void OnViewPortChanged(PlotLib pl)
			{
				if (ViewPortChanged != null)
					ViewPortChanged(pl);
			}

			/// <summary>
			/// The config that was last applied. RestoreConfig reapplies it, and Paint reads fonts,
			/// descriptions and arrow flags from it.
			/// </summary>
			public AxisSystemConfigClass m_pAxisConfig = null;

			/// <summary>
			/// Details for autoscaling
			/// </summary>
			public int ForceFrontiers
			{
				get { return m_nForceFrontiers; }
				set { m_nForceFrontiers = value; }
			}
			/// <summary>
			/// Reports waiting to be handled, each a two-element array (x, y). EvaluateMax and
			/// EvaluateMin combine and clear them during Paint, so each report affects only one
			/// paint.
			/// </summary>
			private ArrayList m_arylstMax = new ArrayList(), m_arylstMin = new ArrayList();
			private object[] m_oFrontiersX = null;
			private object[] m_oFrontiersY = null;
			private int m_nForceFrontiers = PLFF_CLOSE;
			/// <summary>
			/// X picks the vertical position of the x axis line and Y the horizontal position of
			/// the y axis line. The values are -1, 1, -2, 2 and anything else (middle), as read in
			/// Paint.
			/// </summary>
			private Point m_pPosition;
			/// <summary>
			/// Each component is reduced to -1, 0 or 1 by EditProperties. 1 puts the lower frontier
			/// at the painting area's origin side. For y this means small values at the top, so -1
			/// gives the usual upward y axis.
			/// </summary>
			private Point m_pDirection;
			private SubDivisionConfigClass[] m_pSubDivisionsX = null;
			private SubDivisionConfigClass[] m_pSubDivisionsY = null;
			private Pen m_pPen = null;

			/// <summary>
			/// A report is kept only if it has at least two non-null entries. Min and max are
			/// checked separately, so one can be stored while the other is rejected, and the result
			/// is false if either was rejected. The array references are stored, not copies.
			/// </summary>
			public bool ReportNewMaxMin(object[] pMin, object[] pMax)
			{
				bool b = true;
				if (pMax != null && pMax.Length > 1 && pMax[0] != null && pMax[1] != null)
					m_arylstMax.Add(pMax);
				else
					b = false;
				if (pMin != null && pMin.Length > 1 && pMin[0] != null && pMin[1] != null)
					m_arylstMin.Add(pMin);
				else
					b = false;
				return b;
			}

			/// <summary>
			/// Combines all pending maxima component by component, for example reports (1, 5) and
			/// (3, 2) give (3, 5), and then clears the list. The result is the first reported array
			/// itself, so its elements are overwritten in place. Returns null when nothing was
			/// reported.
			/// </summary>
			public object[] EvaluateMax()
			{
				object[] result;
				if (m_arylstMax.Count > 0)
				{
					result = (object[])m_arylstMax[0];
					foreach (object[] obj2 in m_arylstMax)
					{
						if (obj2[0] != null && obj2[1] != null)
						{
							result[0] = m_tcXXConverter.ConvertToNumber(obj2[0]) > m_tcXXConverter.ConvertToNumber(result[0]) ? obj2[0] : result[0];
							result[1] = m_tcYYConverter.ConvertToNumber(obj2[1]) > m_tcYYConverter.ConvertToNumber(result[1]) ? obj2[1] : result[1];
						}
					}
				}
				else
					result = null;
				m_arylstMax.Clear();
				return result;
			}
			/// <summary>
			/// Same as EvaluateMax but keeps the smaller values. It does not test for null entries,
			/// because ReportNewMaxMin only stores arrays whose first two entries are non-null.
			/// </summary>
			public object[] EvaluateMin()
			{
				object[] result;
				if (m_arylstMin.Count > 0)
				{
					result = (object[])m_arylstMin[0];
					foreach (object[] obj2 in m_arylstMin)
					{
						result[0] = m_tcXXConverter.ConvertToNumber(obj2[0]) < m_tcXXConverter.ConvertToNumber(result[0]) ? obj2[0] : result[0];
						result[1] = m_tcYYConverter.ConvertToNumber(obj2[1]) < m_tcYYConverter.ConvertToNumber(result[1]) ? obj2[1] : result[1];
					}
				}
				else
					result = null;
				m_arylstMin.Clear();
				return result;
			}

			/// <summary>
			/// Converts the config's float frontiers back into data objects using the new
			/// converters, in fresh two-element arrays. Direction is reduced to signs, so (5, -3)
			/// becomes (1, -1). A null pen in the config keeps the pen already in use. The
			/// subdivision arrays are shared with the config, not copied.
			/// </summary>
			public bool EditProperties(AxisSystemConfigClass pAxisConfig)
			{
				bool rC = true;
				m_tcXXConverter = pAxisConfig.tcConverterX;
				m_tcYYConverter = pAxisConfig.tcConverterY;
				m_oFrontiersX = new object[2];
				m_oFrontiersX[0] = m_tcXXConverter.ConvertBackToObject(pAxisConfig.XFrontiers[0]);
				m_oFrontiersX[1] = m_tcXXConverter.ConvertBackToObject(pAxisConfig.XFrontiers[1]);
				m_oFrontiersY = new object[2];
				m_oFrontiersY[0] = m_tcYYConverter.ConvertBackToObject(pAxisConfig.YFrontiers[0]);
				m_oFrontiersY[1] = m_tcYYConverter.ConvertBackToObject(pAxisConfig.YFrontiers[1]);
				m_pPosition = pAxisConfig.pPosition;
				m_pDirection = pAxisConfig.pDirection;
				m_pDirection.X = Math.Sign(m_pDirection.X);
				m_pDirection.Y = Math.Sign(m_pDirection.Y);
				m_pSubDivisionsX = pAxisConfig.psubX;
				m_pSubDivisionsY = pAxisConfig.psubY;
				m_nForceFrontiers = pAxisConfig.nForceFrontiers;
				if (pAxisConfig.pPen != null)
					m_pPen = pAxisConfig.pPen;
				if (m_oFrontiersX.GetLength(0) < 2)
					rC = false;
				if (m_oFrontiersY.GetLength(0) < 2)
					rC = false;
				m_pAxisConfig = pAxisConfig;
				return rC;
			}

			public AxisSystemConfigClass GetProperties()
			{
				return m_pAxisConfig;
			}

			/// <summary>
			/// Returns copies of the old frontiers. It refuses, and returns false, when OPEN is set
			/// or x is null. Values are copied element by element into the existing arrays, and
			/// changes are detected with object reference inequality. The result is false whenever
			/// y is null, even if x changed.
			/// </summary>
			public bool SetViewPort(object[] oFrontiersX, object[] oFrontiersY, out object[] oldX, out object[] oldY)
			{
				bool result = false;
				oldX = (object[])m_oFrontiersX.Clone();
				oldY = (object[])m_oFrontiersY.Clone();
				if ((m_nForceFrontiers & PLFF_OPEN) == PLFF_OPEN || oFrontiersX == null)
					result = false;
				else
				{
					if (m_oFrontiersX == null)
					{
						m_oFrontiersX = oFrontiersX;
						result = true;
					}
					else
					{
						for (int n = 0; n < m_oFrontiersX.GetLength(0) && n < oFrontiersX.GetLength(0); n++)
						{
							if (m_oFrontiersX[n] != oFrontiersX[n])
							{
								m_oFrontiersX[n] = oFrontiersX[n];
								result = true;
							}
						}
					}
					if (oFrontiersY != null)
					{
						if (m_oFrontiersY == null)
						{
							m_oFrontiersY = oFrontiersY;
							result = true;
						}
						else
						{
							for (int n = 0; n < m_oFrontiersY.GetLength(0) && n < oFrontiersY.GetLength(0); n++)
							{
								if (m_oFrontiersY[n] != oFrontiersY[n])
								{
									m_oFrontiersY[n] = oFrontiersY[n];
									result = true;
								}
							}
						}
					}
					else
						result = false;
				}
				return result;
			}

			/// <summary>
			/// Returns the live frontier array, not a copy. Changing its elements changes this
			/// axis's range directly.
			/// </summary>
			public object[] GetViewPort(bool bReturnX)
			{
				if (bReturnX)
					return m_oFrontiersX;
				else
					return m_oFrontiersY;
			}

			/// <summary>
			/// Label fonts grow with the square root of the scale factor, so a factor of 4 turns a
			/// 10 pt font into 20 pt. The font objects are shared with the stored config, so
			/// RestoreConfig does not undo this.
			/// </summary>
			public void Resize(PointF factor)
			{
				for (int i = 0; i < m_pSubDivisionsX.Length; i++)
					m_pSubDivisionsX[i].fLabelFont = new Font(m_pSubDivisionsX[i].fLabelFont.Name, m_pSubDivisionsX[i].fLabelFont.Size * (float)Math.Sqrt(factor.X));
				for (int i = 0; i < m_pSubDivisionsY.Length; i++)
					m_pSubDivisionsY[i].fLabelFont = new Font(m_pSubDivisionsY[i].fLabelFont.Name, m_pSubDivisionsY[i].fLabelFont.Size * (float)Math.Sqrt(factor.Y));
			}

			/// <summary>
			/// Linear map from data to pixels across the painting area, whose last pixel is origin
			/// + size - 1. For example, x frontiers 0..100, origin 10 and width 201 give factor 2.
			/// Value 25 maps to 60 with direction 1, and to 10 - 2*(25 - 100) = 160 with direction
			/// -1. Missing frontiers or a zero span give (0, 0).
			/// </summary>
			public PointF VirtualToReal(PointF p, PlotLib pb)
			{
				if (m_oFrontiersX == null || m_oFrontiersX.GetLength(0) < 2 || m_oFrontiersX[0] == null || m_oFrontiersX[1] == null ||
					m_oFrontiersY == null || m_oFrontiersY.GetLength(0) < 2 || m_oFrontiersY[0] == null || m_oFrontiersY[1] == null)
					return new PointF(0, 0);
				float fFX2 = m_tcXXConverter.ConvertToNumber(m_oFrontiersX[1]);
				float fFX1 = m_tcXXConverter.ConvertToNumber(m_oFrontiersX[0]);
				float fFY2 = m_tcYYConverter.ConvertToNumber(m_oFrontiersY[1]);
				float fFY1 = m_tcYYConverter.ConvertToNumber(m_oFrontiersY[0]);
				if (fFX2 - fFX1 == 0 || fFY2 - fFY1 == 0)
					return new PointF(0, 0);
				float px1 = pb.PaintingAreaOrigin.X;
				float px2 = pb.PaintingAreaSize.X + px1 - 1;
				float py1 = pb.PaintingAreaOrigin.Y;
				float py2 = pb.PaintingAreaSize.Y + py1 - 1;
				float factorx = (px2 - px1) / (fFX2 - fFX1);
				float factory = (py2 - py1) / (fFY2 - fFY1);
				if (m_pDirection.X == 1)
					p.X = px1 + factorx * (p.X - fFX1);
				else
					p.X = (px1 + (-1 * factorx) * (p.X - fFX2));
				if (m_pDirection.Y == 1)
					p.Y = py1 + factory * (p.Y - fFY1);
				else
					p.Y = (py1 + (-1 * factory) * (p.Y - fFY2));
				return p;
			}
			/// <summary>
			/// The inverse of VirtualToReal. With the example above, pixel 60 gives (60 - 10) * 0.5
			/// + 0 = 25 for direction 1, and 100 - 25 = 75 for direction -1. The point is returned
			/// unchanged when frontiers are missing or the last pixel index is 0.
			/// </summary>
			public PointF RealToVirtual(PointF p, PlotLib pb)
			{
				if (m_oFrontiersX == null || m_oFrontiersX.Length < 2 || m_oFrontiersX[0] == null || m_oFrontiersX[1] == null ||
					m_oFrontiersY == null || m_oFrontiersY.Length < 2 || m_oFrontiersY[0] == null || m_oFrontiersY[1] == null)
					return p;
				float fFX2 = m_tcXXConverter.ConvertToNumber(m_oFrontiersX[1]);
				float fFX1 = m_tcXXConverter.ConvertToNumber(m_oFrontiersX[0]);
				float fFY2 = m_tcYYConverter.ConvertToNumber(m_oFrontiersY[1]);
				float fFY1 = m_tcYYConverter.ConvertToNumber(m_oFrontiersY[0]);
				float px1 = pb.PaintingAreaOrigin.X;
				float px2 = pb.PaintingAreaSize.X + px1 - 1;
				float py1 = pb.PaintingAreaOrigin.Y;
				float py2 = pb.PaintingAreaSize.Y + py1 - 1;
				if (px2 == 0 || py2 == 0) return p;
				float factorx = (fFX2 - fFX1) / (px2 - px1);
				float factory = (fFY2 - fFY1) / (py2 - py1);
				p.X = (p.X - px1) * factorx;
				p.Y = (p.Y - py1) * factory;
				p.X = m_pDirection.X * p.X + (m_pDirection.X == 1 ? fFX1 : fFX2);
				p.Y = m_pDirection.Y * p.Y + (m_pDirection.Y == 1 ? fFY1 : fFY2);
				return p;
			}

			/// <summary>
			/// Handles the pending reports to auto-scale the frontiers, raises ViewPortChanged if
			/// they moved, finds where the two axis lines cross, then draws ticks and grid, labels,
			/// axis lines, arrow heads and description texts in that order. Returns false without
			/// drawing the axes when the frontiers are incomplete.
			/// </summary>
			public bool Paint(PaintEventArgs e, PlotLib pl)
			{
				Graphics g = e.Graphics;
				Pen p = Pens.Black;
				// The painting area frame always uses a black pen, whatever the axis pen is.
				g.DrawRectangle(p, (int)pl.PaintingAreaOrigin.X, (int)pl.PaintingAreaOrigin.Y, (int)pl.PaintingAreaSize.X, (int)pl.PaintingAreaSize.Y);
				object[] pMin, pMax;
				pMax = EvaluateMax();
				pMin = EvaluateMin();
				bool bViewPortChanged = false;
				// Let the X and Y axes follow the plot range
				if (pMax != null && pMin != null)
				{
					// XOFFSET keeps the current span length. With span 100 and data 250..300
					// (narrower), the range becomes 250..350. With data 0..500 (wider), it becomes
					// 400..500, showing the newest end.
					if ((m_nForceFrontiers & PLFF_XOFFSET) != 0)
					{
						float Length = m_tcXXConverter.ConvertToNumber(m_oFrontiersX[1]) - m_tcXXConverter.ConvertToNumber(m_oFrontiersX[0]);
						float fMaxX = m_tcXXConverter.ConvertToNumber(pMax[0]);
						float fMinX = m_tcXXConverter.ConvertToNumber(pMin[0]);
						if (fMaxX - fMinX < Length)
						{
							m_oFrontiersX[1] = m_tcXXConverter.ConvertBackToObject(fMinX + Length);
							m_oFrontiersX[0] = pMin[0];
							bViewPortChanged = true;
						}
						else
						{
							// The test compares object references. A value rebuilt by
							// ConvertBackToObject and held in a different object counts as
							// changed.
							if (m_oFrontiersX[1] != pMax[0] || m_oFrontiersX[0] != m_tcXXConverter.ConvertBackToObject(fMaxX - Length))
							{
								m_oFrontiersX[1] = pMax[0];
								m_oFrontiersX[0] = m_tcXXConverter.ConvertBackToObject(fMaxX - Length);
								bViewPortChanged = true;
							}
						}
					}
					else if ((m_nForceFrontiers & (PLFF_OPEN | PLFF_XAUTO)) != 0)
					{
						if (m_oFrontiersX[1] != pMax[0] || m_oFrontiersX[0] != pMin[0])
							if (pMax[0] != pMin[0])
							{
								m_oFrontiersX[1] = pMax[0];
								m_oFrontiersX[0] = pMin[0];
								bViewPortChanged = true;
							}
					}
				}
				if (pMin != null && pMax != null)
				{
					// YOFFSET keeps the current span and lets the top follow the data maximum.
					// With span 100 and max 40, the range becomes -60..40, or 0..100 if the
					// converter is unsigned, so the range never drops below zero.
					if ((m_nForceFrontiers & PLFF_YOFFSET) != 0)
					{
						float Range = m_tcYYConverter.ConvertToNumber(m_oFrontiersY[1]) - m_tcYYConverter.ConvertToNumber(m_oFrontiersY[0]);
						float fMax = m_tcYYConverter.ConvertToNumber(pMax[1]);
						if (m_oFrontiersY[1] != pMax[1])
						{
							if (m_tcYYConverter.Unsigned && fMax - Range < 0)
							{
								m_oFrontiersY[1] = m_tcYYConverter.ConvertBackToObject(Range);
								m_oFrontiersY[0] = m_tcYYConverter.ConvertBackToObject((int)0);
								bViewPortChanged = true;
							}
							else
							{
								m_oFrontiersY[1] = pMax[1];
								m_oFrontiersY[0] = m_tcYYConverter.ConvertBackToObject(fMax - Range);
								bViewPortChanged = true;
							}
						}
					}
					else if ((m_nForceFrontiers & (PLFF_OPEN | PLFF_YAUTO)) != 0)
					{
						if (m_oFrontiersY[1] != pMax[1] || m_oFrontiersY[0] != pMin[1])
							if (pMax[1] != pMin[1])
							{
								m_oFrontiersY[1] = pMax[1];
								m_oFrontiersY[0] = pMin[1];
								bViewPortChanged = true;
							}
							else
							{
								float tmpMax = m_tcYYConverter.ConvertToNumber(pMax[1]);
								float tmpCur = m_tcYYConverter.ConvertToNumber(m_oFrontiersY[1]);
								float tmpMin = m_tcYYConverter.ConvertToNumber(m_oFrontiersY[0]);
								if (tmpMax > tmpCur)
									m_oFrontiersY[1] = pMax[1];
								else if (tmpMax < tmpMin)
									m_oFrontiersY[0] = pMin[1];
								bViewPortChanged = true;
							}
					}
				}
				// Raised before anything is drawn, so LineGraphs rebuild their pixel points for
				// the new range before they paint later in this pass.
				if (bViewPortChanged)
					OnViewPortChanged(pl);
				if (m_oFrontiersX == null || m_oFrontiersX.GetLength(0) < 2 || m_oFrontiersX[0] == null || m_oFrontiersX[1] == null ||
					m_oFrontiersY == null || m_oFrontiersY.GetLength(0) < 2 || m_oFrontiersY[0] == null || m_oFrontiersY[1] == null ||
					pl == null)
				{
					return false;
				}
				// The 1-suffixed values are the upper frontiers and the 0-suffixed ones the lower.
				// The pixel bounds run from origin to origin + size - 1.
				float fFX1 = m_tcXXConverter.ConvertToNumber(m_oFrontiersX[1]);
				float fFX0 = m_tcXXConverter.ConvertToNumber(m_oFrontiersX[0]);
				float fFY1 = m_tcYYConverter.ConvertToNumber(m_oFrontiersY[1]);
				float fFY0 = m_tcYYConverter.ConvertToNumber(m_oFrontiersY[0]);
				float nPX0 = pl.PaintingAreaOrigin.X;
				float nPX1 = pl.PaintingAreaSize.X + nPX0 - 1;
				float nPY0 = pl.PaintingAreaOrigin.Y;
				float nPY1 = pl.PaintingAreaSize.Y + nPY0 - 1;
				Font xfont = GetProperties().fDescriptionXFont, yfont = GetProperties().fDescriptionYFont;
				// cy: vertical position of the x axis, cx: horizontal position of the y axis
				float cx, cy;
				// cy is the vertical pixel of the x axis line. -1 puts it at the bottom and 1 at
				// the top. Otherwise, if the y range crosses zero, it goes at the zero value's
				// pixel, for example range -50..50 with pixels 10..209 gives 10 + 199*50/100 =
				// 109.5. Otherwise -2 gives the bottom, 2 the top, and anything else the middle.
				// The zero test is product < 1, so a range like 0.5..1.5 also takes the zero
				// branch.
				if (m_pPosition.X == -1)
					cy = nPY1;
				else if (m_pPosition.X == 1)
					cy = nPY0;
				else if (m_tcYYConverter.ConvertToNumber(m_oFrontiersY[1]) * (m_tcYYConverter.ConvertToNumber(m_oFrontiersY[0])) < 1)
				{
					cy = nPY0 + Math.Abs((nPY1 - nPY0) * m_tcYYConverter.ConvertToNumber(m_oFrontiersY[0]) / (m_tcYYConverter.ConvertToNumber(m_oFrontiersY[1]) - m_tcYYConverter.ConvertToNumber(m_oFrontiersY[0])));
					if (m_pDirection.Y == -1)
						cy = (nPY1 + nPY0) - cy;
				}
				else if (m_pPosition.X == -2)
					cy = nPY1;
				else if (m_pPosition.X == 2)
					cy = nPY0;
				else
					cy = nPY0 + (nPY1 - nPY0) / 2;
				// Makes room for the x description. The fallback font is the label font of the
				// last x subdivision.
				if (GetProperties().nDescriptionXStyle != PLLS_DONTWRITE &&
					GetProperties().stDescriptionXText != null && GetProperties().stDescriptionXText.Length > 0)
				{
					if (xfont == null && GetProperties().psubX != null && GetProperties().psubX.Length > 0)
						xfont = GetProperties().psubX[GetProperties().psubX.Length - 1].fLabelFont;
					SizeF lbSize = e.Graphics.MeasureString(GetProperties().stDescriptionXText, xfont);
					switch (GetProperties().nDescriptionXStyle)
					{
						case PLLS_WRITEOVER:
							// WRITEOVER pushes the axis down so the text fits above it: with label
							// height 14 and cy 10, cy becomes 14.
							if (cy <= lbSize.Height)
							{
								cy = lbSize.Height;
							}
							break;
						case PLLS_WRITEUNDER:
							// WRITEUNDER compares with pl.Bottom, the control's bottom edge in its
							// parent's coordinates.
							if (cy >= pl.Bottom - lbSize.Height)
							{
								cy = pl.Bottom - lbSize.Height;
							}
							break;
					}
				}
				// cx is the horizontal pixel of the y axis line, picked from m_pPosition.Y with -1
				// meaning right, 1 left, and the same zero-crossing test on the x range. The zero
				// branch gives an offset without adding nPX0, and the -2/2 fallbacks read
				// m_pPosition.X.
				if (m_pPosition.Y == -1)
					cx = nPX1;
				else if (m_pPosition.Y == 1)
					cx = nPX0;
				else if (m_tcXXConverter.ConvertToNumber(m_oFrontiersX[1]) * (m_tcXXConverter.ConvertToNumber(m_oFrontiersX[0])) < 1)
				{
					cx = Math.Abs((nPX1 - nPX0) * m_tcXXConverter.ConvertToNumber(m_oFrontiersX[0]) / (m_tcXXConverter.ConvertToNumber(m_oFrontiersX[1]) - m_tcXXConverter.ConvertToNumber(m_oFrontiersX[0])));
					if (m_pDirection.X == -1)
						cx = nPX1 - nPX0 - cx;
				}
				else if (m_pPosition.X == 2)
					cx = nPX0;
				else if (m_pPosition.X == -2)
					cx = nPX1;
				else
					cx = nPX0 + (nPX1 - nPX0) / 2;
				// Moves the y axis inward so its description fits. The fallback font is the label
				// font of the last y subdivision.
				if (GetProperties().nDescriptionYStyle != PLLS_DONTWRITE &&
					GetProperties().stDescriptionYText != null && GetProperties().stDescriptionYText.Length > 0)
				{
					if (yfont == null && GetProperties().psubY != null && GetProperties().psubY.Length > 0)
						yfont = GetProperties().psubY[GetProperties().psubY.Length - 1].fLabelFont;
					SizeF lbSize = e.Graphics.MeasureString(GetProperties().stDescriptionYText, yfont);
					switch (GetProperties().nDescriptionYStyle)
					{
						case PLLS_WRITELEFT:
							// If cx is within the label's measured height of the left edge, cx is
							// moved to the label's measured width.
							if (cx <= lbSize.Height)
							{
								cx = lbSize.Width;
							}
							break;
						case PLLS_WRITERIGHT:
							if (cx >= pl.Width - lbSize.Height)
							{
								cx = pl.Width - lbSize.Width;
							}
							break;
					}
				}
				// Ticks are drawn first, and the tick rectangles they return, one list per
				// subdivision level, are what PaintLabels uses to place and compute the label
				// text. The x axis runs horizontally at cy and the y axis vertically at cx.
				List<RectangleF>[] xaxis = PaintSubDivisions(e, pl, m_pSubDivisionsX, nPX0, cy, nPX1, cy);
				List<RectangleF>[] yaxis = PaintSubDivisions(e, pl, m_pSubDivisionsY, cx, nPY0, cx, nPY1);
				// ShowXAxis false hides the x labels and the x line, but x ticks and grid lines
				// are still drawn.
				if (pl.ShowXAxis)
					PaintLabels(xaxis, e, pl, m_pSubDivisionsX, nPX0, cy, nPX1, cy, true);
				PaintLabels(yaxis, e, pl, m_pSubDivisionsY, cx, nPY0, cx, nPY1, false);
				if (pl.ShowXAxis)
					g.DrawLine(m_pPen, nPX0, cy, nPX1, cy);
				// The y axis line is always drawn, unlike the x axis line.
				g.DrawLine(m_pPen, cx, nPY0, cx, nPY1);
				//Paint an arrow at the end of the x axis
				if ((m_pAxisConfig.nPaintArrow & PLPA_PAINTFILL) != 0 || (m_pAxisConfig.nPaintArrow & PLPA_PAINTNORMAL) != 0)
				{
					// The arrow head sits at the end the data increases towards: the right end for
					// direction 1, the left end for -1. The head is 3 pixels long and 3 pixels to
					// each side of the line.
					if ((m_pAxisConfig.nPaintArrow & PLPA_HIDEX) == 0)
					{
						if ((m_pAxisConfig.nPaintArrow & PLPA_PAINTFILL) != 0)
						{
							PointF[] points = new PointF[3]{
								new PointF(m_pDirection.X == -1 ? nPX0 + 3 : nPX1 - 3, cy - 3),
								new PointF(m_pDirection.X == -1 ? nPX0 : nPX1, cy),
								new PointF(m_pDirection.X == -1 ? nPX0 + 3 : nPX1 - 3, cy + 3)
							};
							g.DrawPolygon(m_pPen, points);
							g.FillPolygon(new SolidBrush(m_pPen.Color), points);
						}
						else
						{
							if (m_pDirection.X == -1)
							{
								g.DrawLine(m_pPen, nPX0 + 3, cy - 3, nPX0, cy);
								g.DrawLine(m_pPen, nPX0 + 3, cy + 3, nPX0, cy);
							}
							else
							{
								g.DrawLine(m_pPen, nPX1 - 3, cy - 3, nPX1, cy);
								g.DrawLine(m_pPen, nPX1 - 3, cy + 3, nPX1, cy);
							}
						}
					}
				}
				//Paint an arrow at the end of the y axis
				if ((m_pAxisConfig.nPaintArrow & PLPA_PAINTFILL) != 0 || (m_pAxisConfig.nPaintArrow & PLPA_PAINTNORMAL) != 0)
				{
					// Same for the y axis: the tip is at nPY1 for direction 1 and at nPY0 for -1.
					if ((m_pAxisConfig.nPaintArrow & PLPA_HIDEY) == 0)
					{
						if ((m_pAxisConfig.nPaintArrow & PLPA_PAINTFILL) != 0)
						{
							PointF[] points = new PointF[3]{
								new PointF(cx - 3, m_pDirection.Y == -1 ? nPY0 + 3 : nPY1 - 3),
								new PointF(cx, m_pDirection.Y == -1 ? nPY0 : nPY1),
								new PointF(cx + 3, m_pDirection.Y == -1 ? nPY0 + 3 : nPY1 - 3)
							};
							g.DrawPolygon(m_pPen, points);
							g.FillPolygon(new SolidBrush(m_pPen.Color), points);
						}
						else
						{
							if (m_pDirection.Y == -1)
							{
								g.DrawLine(m_pPen, cx - 3, nPY0 + 3, cx, nPY0);
								g.DrawLine(m_pPen, cx + 3, nPY0 + 3, cx, nPY0);
							}
							else
							{
								g.DrawLine(m_pPen, cx - 3, nPY1 - 3, cx, nPY1);
								g.DrawLine(m_pPen, cx + 3, nPY1 - 3, cx, nPY1);
							}
						}
					}
				}
				//Display the description of the x and y axis
				if (GetProperties().nDescriptionXStyle != PLLS_DONTWRITE &&
					GetProperties().stDescriptionXText != null && xfont != null)
				{
					// The x description is right-aligned at the painting area's right edge, just
					// above the axis line for WRITEOVER and otherwise one pixel below it. It is
					// drawn only when a font was found.
					SizeF size = e.Graphics.MeasureString(GetProperties().stDescriptionXText, xfont);
					if (GetProperties().nDescriptionXStyle == PLLS_WRITEOVER)
						e.Graphics.DrawString(GetProperties().stDescriptionXText, xfont, new SolidBrush(m_pPen.Color), nPX1 - size.Width, cy - size.Height, StringFormat.GenericDefault);
					else
						e.Graphics.DrawString(GetProperties().stDescriptionXText, xfont, new SolidBrush(m_pPen.Color), nPX1 - size.Width, cy + 1, StringFormat.GenericDefault);
				}
				// The y description is drawn vertically from the top of the painting area, right
				// of the line for WRITERIGHT and otherwise left of it. It needs more than one y
				// subdivision level.
				if (GetProperties().nDescriptionYStyle != PLLS_DONTWRITE &&
					GetProperties().stDescriptionYText != null && GetProperties().psubY.Length > 1)
				{
					StringFormat sf = new StringFormat(StringFormatFlags.DirectionVertical);
					SizeF size = e.Graphics.MeasureString(GetProperties().stDescriptionYText, yfont);
					if (GetProperties().nDescriptionYStyle == PLLS_WRITERIGHT)
						e.Graphics.DrawString(GetProperties().stDescriptionYText, yfont, new SolidBrush(m_pPen.Color), cx + 1, nPY0 + 1, sf);
					else
						e.Graphics.DrawString(GetProperties().stDescriptionYText, yfont, new SolidBrush(m_pPen.Color), cx - size.Height, nPY0 + 1, sf);
				}
				return true;
			}

			/// <summary>
			/// Draws grid and ticks along the segment (x1,y1)-(x2,y2). signx is 0 for a horizontal
			/// segment (the x axis) and signy is 0 for a vertical one. Each subdivision level uses
			/// either a fixed count (fDivision) or a step in data units (fDistance). Returns one
			/// rectangle list per level, with each tick stored as the rectangle's diagonal, or null
			/// when there are no levels.
			/// </summary>
			private List<RectangleF>[] PaintSubDivisions(PaintEventArgs e, PlotLib pb, SubDivisionConfigClass[] psub, float x1, float y1, float x2, float y2)
			{
				if (psub == null || psub.Length == 0)
					return null;
				List<RectangleF>[] coordinatesList = new List<RectangleF>[psub.Length];
				float px1 = pb.PaintingAreaOrigin.X;
				float px2 = pb.PaintingAreaSize.X + px1 - 1;
				float py1 = pb.PaintingAreaOrigin.Y;
				float py2 = pb.PaintingAreaSize.Y + py1 - 1;
				float viewWidth = pb.Width - 1;
				float viewHeight = pb.Height - 1;
				float fx1 = m_tcXXConverter.ConvertToNumber(m_oFrontiersX[1]);
				float fx0 = m_tcXXConverter.ConvertToNumber(m_oFrontiersX[0]);
				float fy1 = m_tcYYConverter.ConvertToNumber(m_oFrontiersY[1]);
				float fy0 = m_tcYYConverter.ConvertToNumber(m_oFrontiersY[0]);
				float signx = Math.Sign(y1 - (float)y2);
				float signy = Math.Sign(x1 - (float)x2);
				//the length of the two different subdivisions
				float xlength, ylength;
				//draw the single subdivisions
				for (int i = 0; i < psub.Length; i++)
				{
					// A list is created for every level, even one that draws nothing, so
					// PaintLabels can index by level.
					coordinatesList[i] = new List<RectangleF>();
					//fixed number of subdivisions
					if (psub[i].fDivision != 0)
					{
						// Fixed mode splits the segment evenly. From 10 to 210 with fDivision 4,
						// ticks go at 10, 60, 110 and 160, and the closing tick below adds 210.
						xlength = (x2 - x1) / psub[i].fDivision;
						ylength = (y2 - y1) / psub[i].fDivision;
						float xt, yt;
						for (int j = 0; j < psub[i].fDivision; j++)
						{
							// A grid line always spans the whole painting area at right angles to
							// the axis. On the x axis it runs vertically at xt from py1 to py2.
							xt = x1 + j * xlength;
							yt = y1 + j * ylength;
							//draw the background-grid
							if (psub[i].bGrid)
								//the background grid always reaches the border of the painting area
								e.Graphics.DrawLine(psub[i].pGridPen, signx == 0 ? xt : px1, signy == 0 ? yt : py1, signx == 0 ? xt : px2, signy == 0 ? yt : py2);

							// Alignment picks which side of the axis the tick extends to (-1, 1)
							// or centres it (0). A tick exactly at control x 0 is forced to point
							// right, and one at the last pixel column to point left, so it stays
							// visible. These apply to the y axis, since signx is 0 on the x axis.
							int xAlignment = xt == 0 && signx != 0 ? 1 : (int)(Math.Sign(psub[i].pDirection.X) * signx);
							xAlignment = (xt == viewWidth) && signx != 0 ? -1 : xAlignment;
							int yAlignment = (yt == 0 && signy != 0 ? 1 : (int)(Math.Sign(psub[i].pDirection.Y) * signy));
							yAlignment = (yt == viewHeight && signy != 0 ? -1 : yAlignment);
							RectangleF current = new RectangleF(
								xt - (xAlignment == 0 ? psub[i].nSize / 2 * signx : 0), yt - (yAlignment == 0 ? psub[i].nSize / 2 * signy : 0),
								(xAlignment == 0 ? psub[i].nSize / 2 * signx : 0) + (xAlignment == 0 ? psub[i].nSize / 2 * signx : psub[i].nSize * xAlignment),
								(yAlignment == 0 ? psub[i].nSize / 2 * signy : 0) + (yAlignment == 0 ? psub[i].nSize / 2 * signy : psub[i].nSize * yAlignment));
							coordinatesList[i].Add(current);
							//paint the tick mark
							e.Graphics.DrawLine(psub[i].pPen, current.Left, current.Top, current.Right, current.Bottom);
						}
						//draw the last subdivision	
						xt = (float)x2;
						yt = (float)y2;
						float leftX, leftY;
						leftX = psub[i].nSize * signx * Math.Sign(psub[i].pDirection.X);
						leftY = psub[i].nSize * signy * Math.Sign(psub[i].pDirection.Y);
						if ((xt + leftX > px2) || (xt + leftX < px1))
							leftX = xt - leftX;
						else
							leftX = xt + leftX;

						if ((yt + leftY > py2) || (yt + leftY < py1))
							leftY = yt - leftY;
						else
							leftY = yt + leftY;

						e.Graphics.DrawLine(psub[i].pPen, xt, yt, leftX, leftY);
						coordinatesList[i].Add(new RectangleF(xt, yt, leftX, leftY));
					}
					else
					//distance between lines
					{
						// Distance mode with a zero step draws nothing for this level.
						if (psub[i].fDistance == 0)
							continue;// draw no subdivision
						// The step is adapted: doubled until ticks are at least 10 pixels apart
						// and at most 50, then halved while there are fewer than 2. For example,
						// range 0..1000 on 200 pixels with step 1 starts at 0.2 pixels and doubles
						// to 64, which gives 12.8 pixels and about 15.6 ticks.
						float nDistance = psub[i].fDistance;
						float lengthx = fx1 - fx0;
						float lengthy = fy1 - fy0;
						// A zero span in either direction skips the level, which avoids dividing
						// by zero below.
						if (lengthx == 0 || lengthy == 0) continue;
						float signfactorx = 0.5f;
						float signfactory = 0.5f;
						float xsignedoffset = 0;
						float ysignedoffset = 0;
						float xxlength = lengthx == 0 ? 0 : (x2 - x1) * (nDistance / lengthx);
						float yylength = lengthy == 0 ? 0 : (y2 - y1) * (nDistance / lengthy);
						float nTime = (xxlength == 0 ? lengthy : lengthx) / nDistance;
						while ((xxlength < 10 && yylength < 10) || nTime > 50)
						{
							nDistance *= 2;
							xxlength = lengthx == 0 ? 0 : (x2 - x1) * (nDistance / lengthx);
							yylength = lengthy == 0 ? 0 : (y2 - y1) * (nDistance / lengthy);
							nTime = (xxlength == 0 ? lengthy : lengthx) / nDistance;
						}
						// Halving stops if the step reaches infinity, which marks the level as not
						// drawable (nDistance 0).
						while (nTime < 2 && nDistance != 0)
						{
							nDistance /= 2;
							xxlength = (x2 - x1) * (nDistance / lengthx);
							yylength = (y2 - y1) * (nDistance / lengthy);
							if (xxlength == 0)
								nTime = lengthy / nDistance;
							else
								nTime = lengthx / nDistance;
							if (nDistance.Equals(float.PositiveInfinity))
							{
								nDistance = 0;
								break;
							}
						}
						// These nested checks repeat the loop exit conditions, so ticks are drawn
						// only when the adapted step meets all of them.
						if (nDistance != 0)
						{
							if (!(xxlength < 10 && yylength < 10))
							{
								if (!(nTime > 50))
								{
									if (!(nTime < 2 && nDistance != 0))
									{
										// Multiplying by direction makes ticks step backward from
										// the high-pixel end when the axis is reversed.
										xxlength *= m_pDirection.X;
										yylength *= m_pDirection.Y;
										if (xxlength != 0 || yylength != 0)
										{
											//work out the signed offset
											if ((psub[i].nLabelAlignmentType & PLLA_ZERO) != 0)
											{
												// ZERO anchoring: signfactor is the share of the
												// range below zero, for example 0.2 for -20..80. The
												// offset becomes the pixel of value 0 when the axis
												// is centred (position 0). Otherwise it falls back
												// to the segment start, with signfactor 0 or 1
												// depending on direction.
												if (fx1 * fx0 <= 0)
													signfactorx = Math.Abs(fx0 / (fx1 - fx0));
												if (fy1 * fy0 <= 0)
													signfactory = Math.Abs(fy0 / (fy1 - fy0));
												if (m_pPosition.Y == 0)
												{
													xsignedoffset = (px2 - px1) * signfactorx;
													if (m_pDirection.X == -1)
														xsignedoffset = (px2 - px1) - xsignedoffset;
													xsignedoffset += px1;
												}
												else
												{
													xsignedoffset = x1;
													signfactorx = m_pDirection.X == 1 ? 0 : 1;
												}
												if (m_pPosition.X == 0)
												{
													ysignedoffset = (py2 - py1) * signfactory;
													if (m_pDirection.Y == -1)
														ysignedoffset = (py2 - py1) - ysignedoffset;
													ysignedoffset += py1;
												}
												else
												{
													ysignedoffset = y1;
													signfactory = m_pDirection.Y == 1 ? 0 : 1;
												}
											}
											// Alignment is worked out once per level from the
											// segment ends, with the same edge rules as in fixed
											// mode.
											int xAlignment = x1 == 0 && signx != 0 ? 1 : (int)(Math.Sign(psub[i].pDirection.X) * signx);
											xAlignment = (x2 == viewWidth) && signx != 0 ? -1 : xAlignment;
											int yAlignment = (y1 == 0 && signy != 0 ? 1 : (int)(Math.Sign(psub[i].pDirection.Y) * signy));
											yAlignment = (y2 == viewHeight && signy != 0 ? -1 : yAlignment);
											float xDim = xAlignment == 0 ? psub[i].nSize / 2 * signx : 0;
											float yDim = yAlignment == 0 ? psub[i].nSize / 2 * signy : 0;
											float xWidth = (xAlignment == 0 ? psub[i].nSize / 2 * signx : 0) + (xAlignment == 0 ? psub[i].nSize / 2 * signx : psub[i].nSize * xAlignment);
											float yHeight = (yAlignment == 0 ? psub[i].nSize / 2 * signy : 0) + (yAlignment == 0 ? psub[i].nSize / 2 * signy : psub[i].nSize * yAlignment);
											// nTime may be fractional, so ceil(nTime) ticks are
											// drawn.
											for (int a = 0; a < nTime; a++)
											{
												float xt, yt;
												// MAXIMUM starts from the other segment end than the
												// default (MINIMUM) branch.
												if ((psub[i].nLabelAlignmentType & PLLA_MAXIMUM) != 0)
												{
													xt = (m_pDirection.X == 1 ? x2 : x1) + a * xxlength;
													yt = (m_pDirection.Y == 1 ? y2 : y1) + a * yylength;
												}
												else if ((psub[i].nLabelAlignmentType & PLLA_ZERO) != 0)
												{
													// For -20..80 with a step of 20, nTime is 5 and
													// signfactor is 0.2. Ticks land at zero + (a - 1) *
													// step, which are the data values -20, 0, 20, 40 and
													// 60.
													xt = xsignedoffset + (a - nTime * signfactorx) * xxlength;
													yt = ysignedoffset + (a - nTime * signfactory) * yylength;
												}
												else
												{
													xt = (m_pDirection.X == 1 ? x1 : x2) + a * xxlength;
													yt = (m_pDirection.Y == 1 ? y1 : y2) + a * yylength;
												}
												//draw the background-grid
												if (psub[i].bGrid)
													e.Graphics.DrawLine(psub[i].pGridPen, signx == 0 ? xt : px1, signy == 0 ? yt : py1, signx == 0 ? xt : px2, signy == 0 ? yt : py2);

												RectangleF single = new RectangleF(
													xt - xDim, yt - yDim,
													xWidth, yHeight);
												coordinatesList[i].Add(single);
												//paint the tick mark
												if (psub[i].nSize != 0)
												{
													// A tick size of 0 records the position for labels
													// but draws no tick.
													e.Graphics.DrawLine(psub[i].pPen, single.Left, single.Top, single.Right, single.Bottom);
												}
											}
										}
									}
								}
							}
						}
					}
				}
				return coordinatesList;
			}

			//labels the subdivisions created in PaintSubDivisions
			private bool PaintLabels(List<RectangleF>[] alCoordinatesList, PaintEventArgs e, PlotLib pb, SubDivisionConfigClass[] psub, float x1, float y1, float x2, float y2, bool bMarkLabel)
			{
				// Returns false when there is nothing to label, including when PaintSubDivisions
				// returned null.
				if (psub == null || psub.Length == 0 || alCoordinatesList == null)
					return false;
				SizeF size;

				float py1 = pb.PaintingAreaOrigin.Y;
				float py2 = pb.PaintingAreaSize.Y + py1 - 1;
				// Upper limits that a label may not cross: the painting origin plus the control
				// size.
				float vx2 = pb.PaintingAreaOrigin.X + pb.Width;
				float vy2 = pb.PaintingAreaOrigin.Y + pb.Height;
				float fx1 = m_tcXXConverter.ConvertToNumber(m_oFrontiersX[1]);
				float fx0 = m_tcXXConverter.ConvertToNumber(m_oFrontiersX[0]);
				float fy1 = m_tcYYConverter.ConvertToNumber(m_oFrontiersY[1]);
				float fy0 = m_tcYYConverter.ConvertToNumber(m_oFrontiersY[0]);
				// Non-zero for a horizontal segment, so this call labels x values. Otherwise it
				// labels y values.
				float signy = Math.Sign(x1 - (float)x2);
				for (int i = 0; i < psub.Length; i++)
				{
					List<RectangleF> alCoordinates = alCoordinatesList[i];
					// A label type of 0 switches labels off for this level.
					if (psub[i].nTypeOfLabel == 0)
						continue;
					if (psub[i].fDivision != 0)
					{
						// In fixed mode the rounding step is the data span divided by the number
						// of divisions.
						float fDistance = 0;
						if (signy != 0)
							fDistance = (fx1 - fx0) / psub[i].fDivision;
						else
							fDistance = (fy1 - fy0) / psub[i].fDivision;
						// State for overlap checks: where the last label was drawn and whether any
						// label has been drawn yet.
						bool lastpaintedLabel = false;
						SizeF lastpaintedSize = new SizeF(0, 0);
						PointF lastDrawnCoords = new PointF(0, 0);
						bool already_painted = false;
						foreach (RectangleF single in alCoordinates)
						{
							// Labels need a format, font and brush. If any is missing, the level
							// draws no labels.
							if (psub[i].nTypeOfLabel != 0 && psub[i].sfLabelFormat != null && psub[i].fLabelFont != null && psub[i].bLabelColor != null)
							{
								// A label is anchored at the tick rectangle's Right/Bottom corner.
								// Its text is RealToVirtual of that pixel, so it shows the data
								// value at the tick's position.
								float xt = single.Right;
								float yt = single.Bottom;
								string sDisplay = "";
								if (signy != 0)
								{ //get the x label
									PointF realToVirtual = RealToVirtual(new PointF(xt, yt), pb);
									float value = realToVirtual.X;
									if ((psub[i].nLabelAlignmentType & PLLA_ROUNDED) != 0)
										sDisplay = m_tcXXConverter.ConvertFromFloatToString(PlotLibRounder(value, fDistance));
									else
										sDisplay = m_tcXXConverter.ConvertFromFloatToString(value);
									// By default a label goes above the tick when the subdivision
									// direction points down and there is room, or when placing it
									// below would leave the view. ALWAYSOVER and ALWAYSUNDER then
									// override that choice.
									size = e.Graphics.MeasureString(sDisplay, psub[i].fLabelFont);
									//set the label either over or under the tick mark
									bool labelAbove = (psub[i].pDirection.Y > 0 && !(single.Bottom - size.Height < 0)) || single.Bottom + size.Height > vy2;
									if ((psub[i].nLabelAlignmentType & PLLA_ALWAYSOVER) != 0)
										labelAbove = true;
									else if ((psub[i].nLabelAlignmentType & PLLA_ALWAYSUNDER) != 0)
										labelAbove = false;
									if (labelAbove)
										yt -= size.Height;
									else
										yt++;
								}
								else
								{
									PointF realToVirtual = RealToVirtual(new PointF(xt, yt), pb);
									float value = realToVirtual.Y;
									if ((psub[i].nLabelAlignmentType & PLLA_ROUNDED) != 0)
										sDisplay = m_tcYYConverter.ConvertFromFloatToString(PlotLibRounder(value, fDistance));
									else
										sDisplay = m_tcYYConverter.ConvertFromFloatToString(value);
									size = e.Graphics.MeasureString(sDisplay, psub[i].fLabelFont);
									// For y labels, labelLeft follows the same rule horizontally,
									// and ALWAYSLEFT or ALWAYSRIGHT override it.
									bool labelLeft = (psub[i].pDirection.X > 0 && !(xt - size.Width < 0)) || xt + size.Width > vx2;
									if ((psub[i].nLabelAlignmentType & PLLA_ALWAYSLEFT) != 0)
										labelLeft = true;
									else if ((psub[i].nLabelAlignmentType & PLLA_ALWAYSRIGHT) != 0)
										labelLeft = false;
									// set the label left depending on the size of the text
									if (labelLeft)
									{
										// The label is centred on the tick but pushed right so it
										// never starts left of x 0. It is then raised by half its
										// height, or lowered if it would sit below the painting
										// area.
										xt = Math.Max(size.Width / 2, xt - (size.Width / 2));
										yt -= (size.Height / 2) * ((yt - size.Height / 2 > py2) ? -1 : 1);
									}
									else
									{
										xt += size.Width / 2;
										yt -= (size.Height / 2) * ((yt - size.Height / 2 > py2) ? -1 : 1);
									}
								}
								//create the rectangle for the drawstring procedure
								if (!already_painted)
								{
									// The first label seeds the "last drawn" position, so it is
									// compared against itself. That comparison does not count,
									// because lastpaintedLabel is still false.
									lastDrawnCoords = new PointF(xt, yt);
									lastpaintedSize = e.Graphics.MeasureString(sDisplay, psub[i].fLabelFont, lastDrawnCoords, psub[i].sfLabelFormat);
									already_painted = true;
								}
								// The previous label's box is measured with the current text, so
								// both boxes have the same size.
								lastpaintedSize = e.Graphics.MeasureString(sDisplay, psub[i].fLabelFont, lastDrawnCoords, psub[i].sfLabelFormat);
								RectangleF lastpaintedRectangle = new RectangleF(lastDrawnCoords.X, lastDrawnCoords.Y, lastpaintedSize.Width, lastpaintedSize.Height);
								RectangleF CurrentRect = new RectangleF(xt - (lastpaintedSize.Width / 2), yt, lastpaintedSize.Width, lastpaintedSize.Height);
								bool b = lastpaintedRectangle.IntersectsWith(CurrentRect) && lastpaintedLabel;
								// A label is skipped if it would cross the view limits or overlap
								// the last drawn label. Skipped labels do not move the last-drawn
								// position, so the next label is checked against the same one.
								if (xt + lastpaintedSize.Width > vx2 || xt < lastpaintedSize.Width / 2 || yt + lastpaintedSize.Height > vy2 || yt - 2 < 0 || b)
									continue;
								// On the x axis a short extra mark is drawn from the tick down by
								// 2 pixels to show which tick is labelled.
								if (bMarkLabel)
									e.Graphics.DrawLine(psub[i].pPen, single.Left, single.Bottom, single.Right, single.Bottom + 2f);
								lastpaintedLabel = true;
								lastDrawnCoords = new PointF(xt, yt);
								e.Graphics.DrawString(sDisplay, psub[i].fLabelFont, psub[i].bLabelColor, CurrentRect, psub[i].sfLabelFormat);
							}
						}
					}
					else if (psub[i].fDistance != 0)
					{
						// Repeats the step adaptation of PaintSubDivisions so that the rounding
						// step matches the spacing of the ticks actually drawn. This copy also
						// stops when both spans are zero.
						float nDistance = psub[i].fDistance;
						float lengthx = fx1 - fx0;
						float lengthy = fy1 - fy0;
						float xxlength = (lengthx == 0) ? 0 : (x2 - x1) * (nDistance / lengthx);
						float yylength = (lengthy == 0) ? 0 : (y2 - y1) * (nDistance / lengthy);
						float nTime = ((xxlength == 0) ? lengthy : lengthx) / (nDistance);
						while ((xxlength < 10 && yylength < 10) || nTime > 50)
						{
							nDistance *= 2;
							xxlength = (lengthx == 0) ? 0 : (x2 - x1) * (nDistance / lengthx);
							yylength = (lengthy == 0) ? 0 : (y2 - y1) * (nDistance / lengthy);
							nTime = ((xxlength == 0) ? lengthy : lengthx) / (nDistance);
							if (lengthx == 0 && lengthy == 0)
								break;
						}
						while (nTime < 2 && nDistance != 0)
						{
							nDistance /= 2;
							xxlength = (x2 - x1) * (nDistance / lengthx);
							yylength = (y2 - y1) * (nDistance / lengthy);
							if (xxlength == 0)
								nTime = lengthy / nDistance;
							else
								nTime = lengthx / nDistance;
							if (nDistance.Equals(float.PositiveInfinity))
							{
								nDistance = 0;
								break;
							}
						}
						if (nDistance != 0)
						{
							if (!(xxlength < 10 && yylength < 10))
							{
								if (!(nTime > 50))
								{
									if (!(nTime < 2 && nDistance != 0))
									{
										//draw the labels
										bool already_painted = false;
										// Same overlap scheme as in fixed mode, but the rounding
										// step is the adapted nDistance.
										SizeF CurrentRectSize = new SizeF(0, 0);
										PointF lastDrawnCoords = new PointF(0, 0);
										bool lastpaintedLabel = false;
										foreach (RectangleF single in alCoordinates)
										{
											if (psub[i].nTypeOfLabel != 0 && psub[i].sfLabelFormat != null && psub[i].fLabelFont != null && psub[i].bLabelColor != null)
											{
												// As in fixed mode, the text is the data value at
												// the tick corner after RealToVirtual.
												float xt = single.Right;
												float yt = single.Bottom;
												string sDisplay = "";
												if (signy != 0)
												{ //get the x label
													PointF realToVirtual = RealToVirtual(new PointF(xt, yt), pb);
													float value = realToVirtual.X;
													if ((psub[i].nLabelAlignmentType & PLLA_ROUNDED) != 0)
														sDisplay = m_tcXXConverter.ConvertFromFloatToString(PlotLibRounder(value, nDistance));
													else
														sDisplay = m_tcXXConverter.ConvertFromFloatToString(value);
													size = e.Graphics.MeasureString(sDisplay, psub[i].fLabelFont);
													size = e.Graphics.MeasureString(sDisplay, psub[i].fLabelFont);
													bool labelAbove = (psub[i].pDirection.Y > 0 && !(single.Bottom - size.Height < 0)) || single.Bottom + size.Height > vy2;
													if ((psub[i].nLabelAlignmentType & PLLA_ALWAYSOVER) != 0)
														labelAbove = true;
													else if ((psub[i].nLabelAlignmentType & PLLA_ALWAYSUNDER) != 0)
														labelAbove = false;
													if (labelAbove)
														yt -= size.Height;
													else
														yt++;
												}
												else
												{
													PointF realToVirtual = RealToVirtual(new PointF(xt, yt), pb);
													float value = realToVirtual.Y;
													if ((psub[i].nLabelAlignmentType & PLLA_ROUNDED) != 0)
														sDisplay = m_tcYYConverter.ConvertFromFloatToString(PlotLibRounder(value, nDistance));
													else
														sDisplay = m_tcYYConverter.ConvertFromFloatToString(value);
													size = e.Graphics.MeasureString(sDisplay, psub[i].fLabelFont);
													bool labelLeft = (psub[i].pDirection.X > 0 && !(xt - size.Width < 0)) || xt + size.Width > vx2;
													if ((psub[i].nLabelAlignmentType & PLLA_ALWAYSLEFT) != 0)
														labelLeft = true;
													else if ((psub[i].nLabelAlignmentType & PLLA_ALWAYSRIGHT) != 0)
														labelLeft = false;
													// set the label left depending on the size of the text
													if (labelLeft)
													{
														xt = Math.Max(size.Width / 2, xt - size.Width / 2);
														yt -= (size.Height / 2) * ((yt - size.Height / 2 > py2) ? -1 : 1);
													}
													else
													{
														xt += size.Width / 2;
														yt -= (size.Height / 2) * ((yt - size.Height / 2 > py2) ? -1 : 1);
													}
												}
												//create the rectangle for the drawstring procedure
												if (!already_painted)
												{
													lastDrawnCoords = new PointF(xt, yt);
													CurrentRectSize = e.Graphics.MeasureString(sDisplay, psub[i].fLabelFont, lastDrawnCoords, psub[i].sfLabelFormat);
													already_painted = true;
												}

												CurrentRectSize = e.Graphics.MeasureString(sDisplay, psub[i].fLabelFont, lastDrawnCoords, psub[i].sfLabelFormat);
												RectangleF lastpaintedRectangle = new RectangleF(lastDrawnCoords.X, lastDrawnCoords.Y, CurrentRectSize.Width, CurrentRectSize.Height);
												RectangleF CurrentRect = new RectangleF(xt - (CurrentRectSize.Width / 2), yt, CurrentRectSize.Width, CurrentRectSize.Height);
												bool b = lastpaintedRectangle.IntersectsWith(CurrentRect) && lastpaintedLabel;
												if (xt + CurrentRectSize.Width > vx2 || xt < CurrentRectSize.Width / 2 || yt + CurrentRectSize.Height > vy2 || yt - 2 < 0 || b)
													continue;

												if (bMarkLabel)
													e.Graphics.DrawLine(psub[i].pPen, single.Left, single.Bottom, single.Right, single.Bottom + 2f);
												lastpaintedLabel = true;
												lastDrawnCoords = new PointF(xt, yt);
												e.Graphics.DrawString(sDisplay, psub[i].fLabelFont, psub[i].bLabelColor, CurrentRect, psub[i].sfLabelFormat);
											}
										}
									}
								}
							}
						}
					}
				}
				return true;
			}

			/// <summary>
			/// Rounds to one decimal place finer than the step. Step 0.25 gives ndigits -2, so
			/// 1.23456 becomes 1.23. Step 250 gives ndigits 1 (round to tens), so 1234 becomes
			/// 1230. Math.Round uses banker's rounding, so 1235 becomes 1240.
			/// </summary>
			static public float PlotLibRounder(float fValue, float fStepSize)
			{
				// no rounding for very small or very large step sizes
				int ndigits = (int)Math.Floor(Math.Log10(fStepSize)) - 1;
				// Keeps -ndigits within the 0..15 digits that Math.Round accepts. Steps outside
				// this range return the value unrounded.
				if (ndigits < -15 || ndigits > 15)
					return fValue;
				if (ndigits < 0)
					fValue = (float)Math.Round(fValue, -ndigits);
				else
					fValue = (float)Math.Round(fValue / (float)Math.Pow(10, ndigits), 0) * (float)Math.Pow(10, ndigits);
				return fValue;
			}

			/// <summary>
			/// Reapplies the stored config, which resets the frontiers to their configured values
			/// and undoes any auto-scaling.
			/// </summary>
			public void RestoreConfig()
			{
				EditProperties(m_pAxisConfig);
			}
		}
		#endregion

		#region Graph
		/// <summary>
		/// Base data series bound to one axis. FillData works out the overall x/y minimum and
		/// maximum of jagged data arrays and reports them to the axis. Paint only handles the
		/// invalidation flag, and LineGraph overrides it to draw.
		/// </summary>
		public class Graph : GraphInterface, IDisposable
		{
			/// <summary>
			/// Ring-buffer read offset used by LineGraph. Points are read starting at this index
			/// and wrap around.
			/// </summary>
			protected long nRing;
			/// <summary>
			/// Set whenever data or config change. Paint clears it.
			/// </summary>
			protected bool bInvalidate = false;
			protected AxisSystem m_aAxisSystem;
			protected GraphTypeConfigClass m_pConfig;
			protected object[][] m_pXData = null;
			protected object[][] m_pYData = null;

			/// <summary>
			/// Index 0 holds the x extreme and index 1 the y extreme. These arrays are handed to
			/// the axis by reference in ReportNewMaxMin, and EvaluateMin/Max may write the combined
			/// values back into them.
			/// </summary>
			protected object[] pMax = new object[2];
			protected object[] pMin = new object[2];
			protected bool m_bVisible = true;

			public AxisSystem GetAxis()
			{
				return m_aAxisSystem;
			}

			public GraphTypeConfigClass GetConfig()
			{
				return m_pConfig;
			}

			public bool Visible
			{
				get
				{
					return m_bVisible;
				}
				set
				{
					m_bVisible = value;
				}
			}

			public Graph(AxisSystem aAxisSystem, GraphTypeConfigClass pConfig)
			{
				m_pConfig = pConfig;
				m_aAxisSystem = aAxisSystem;
				bInvalidate = true;
			}

			public virtual void Dispose()
			{ }

			public void Resize(PointF factor)
			{ }

			/// <summary>
			/// Returns true only if visible, invalidated and nLabeled is non-zero, and in that case
			/// clears the flag. It draws nothing.
			/// </summary>
			virtual public bool Paint(PaintEventArgs e, PlotLib pb)
			{
				if (m_bVisible == false)
					return false;
				if (!bInvalidate)
					return false;
				if (m_pConfig.nLabeled == 0)
					return false;
				bInvalidate = false;
				return true;
			}

			public AxisSystemInterface GetAxisSystem()
			{
				return m_aAxisSystem;
			}

			/// <summary>
			/// The first element of the first x and y columns seeds the extremes, so an empty outer
			/// array throws. Columns are walked up to the larger column count. For example, with 1
			/// x column and 3 y columns, only y values count for j = 1 and 2.
			/// </summary>
			virtual public bool FillData(object[][] pX, object[][] pY)
			{
				m_pXData = pX;
				m_pYData = pY;
				//check parameters
				if (m_pXData[0].Length == 0 || m_pYData[0].Length == 0)
					return false;
				pMax[0] = m_pXData[0][0];
				pMin[0] = m_pXData[0][0];
				pMax[1] = m_pYData[0][0];
				pMin[1] = m_pYData[0][0];
				// When one array has fewer columns, the inner bound uses the other array's column
				// length for the missing index.
				for (int j = 0; j < Math.Max(m_pXData.GetLength(0), m_pYData.GetLength(0)); j++)
					for (int i = 0; i < Math.Max(
						((j < m_pXData.GetLength(0)) ? m_pXData[j].GetLength(0) : m_pYData[j].GetLength(0)),
						((j < m_pYData.GetLength(0)) ? (m_pYData[j].GetLength(0)) : ((m_pXData[j]).GetLength(0)))); i++)
					{
						if (j < m_pXData.GetLength(0) && i < (m_pXData[j]).GetLength(0))
						{
							pMin[0] = m_aAxisSystem.m_tcXXConverter.ConvertToNumber(m_pXData[j][i]) < m_aAxisSystem.m_tcXXConverter.ConvertToNumber(pMin[0]) ? m_pXData[j][i] : pMin[0];
							pMax[0] = m_aAxisSystem.m_tcXXConverter.ConvertToNumber(m_pXData[j][i]) > m_aAxisSystem.m_tcXXConverter.ConvertToNumber(pMax[0]) ? m_pXData[j][i] : pMax[0];
						}
						if (j < m_pYData.GetLength(0) && i < (m_pYData[j]).GetLength(0))
						{
							pMin[1] = m_aAxisSystem.m_tcYYConverter.ConvertToNumber(m_pYData[j][i]) < m_aAxisSystem.m_tcYYConverter.ConvertToNumber(pMin[1]) ? m_pYData[j][i] : pMin[1];
							pMax[1] = m_aAxisSystem.m_tcYYConverter.ConvertToNumber(m_pYData[j][i]) > m_aAxisSystem.m_tcYYConverter.ConvertToNumber(pMax[1]) ? m_pYData[j][i] : pMax[1];
						}
					}
				bInvalidate = true;
				if (m_aAxisSystem != null)
					m_aAxisSystem.ReportNewMaxMin(pMin, pMax);
				return true;
			}

			/// <summary>
			/// Only marks the graph for repaint; the point is not stored.
			/// </summary>
			virtual public bool AddSingleDataPoint(object[] pX, object[] pY)
			{
				bInvalidate = true;
				return true;
			}
			virtual public bool EditProperties(GraphTypeConfigClass pConfig)
			{
				bInvalidate = true;
				m_pConfig = pConfig;
				return true;
			}

			public GraphTypeConfigClass GetProperties()
			{
				return m_pConfig;
			}

			public void RestoreConfig()
			{
				bInvalidate = true;
			}
		}
		#endregion

		#region LineGraph
		/// <summary>
		/// Draws several y columns against one shared x column. It keeps each point in data units
		/// (m_pPoints) and in pixels (m_pRealPoints), and splits each column into index ranges that
		/// are normal, above the maximum warning or below the minimum warning. It then draws
		/// according to nType, with clipping so warning parts get their own pens.
		/// </summary>
		public class LineGraph : Graph, LineGraphInterface
		{
			/// <summary>
			/// One ArrayList per y column, holding point indexes that are read in pairs (start,
			/// end). The Paint...WithWarningAreas methods draw the points or segments from start to
			/// end for each pair.
			/// </summary>
			private ArrayList m_alNormal = new ArrayList();
			private ArrayList m_alMaxWarning = new ArrayList();
			private ArrayList m_alMinWarning = new ArrayList();
			private PointF[][] m_pPoints;
			private PointF[][] m_pRealPoints;
			/// <summary>
			/// Clip rectangles for the max-warning, min-warning and normal bands. They are
			/// recomputed by CalculateClipRegion whenever the data or the frontiers change.
			/// </summary>
			private RectangleF m_rClipRectMax;
			private RectangleF m_rClipRectMin;
			private RectangleF m_rClipRectNormal;
			private Rectangle m_rClipView;

			public LineGraph(AxisSystem aAxisSystem, GraphTypeConfigClass pConfig)
				: base(aAxisSystem, pConfig)
			{
				m_pXData = new object[1][];
				m_pXData[0] = null;
				m_pYData = null;
				// Pixel points are rebuilt whenever the axis frontiers change. Dispose removes the
				// handler with a new delegate, which works because delegates compare equal by
				// target and method.
				m_aAxisSystem.ViewPortChanged += new AxisSystem.ViewPortChangedEventHandler(RecalculateVirtualPoints);
			}
			public override void Dispose()
			{
				m_aAxisSystem.ViewPortChanged -= new AxisSystem.ViewPortChangedEventHandler(RecalculateVirtualPoints);
				m_alNormal.Clear();
				m_alMaxWarning.Clear();
				m_alMinWarning.Clear();
			}

			/// <summary>
			/// pX is the single shared x column and pY holds one array per series. Extremes are
			/// reset to null and reseeded from the first elements, and nRing is reset to 0. Points
			/// are read with the (i + nRing) % length rotation, and the extremes are reported to
			/// the axis at the end.
			/// </summary>
			public virtual bool FillData(object[] pX, object[][] pY, PlotLib pb)
			{
				m_pXData[0] = pX;
				m_pYData = pY;
				pMax[0] = null;
				pMax[1] = null;
				pMin[0] = null;
				pMin[1] = null;

				float fMin0 = 0;
				float fMin1 = 0;
				float fMax0 = 0;
				float fMax1 = 0;

				float fMaximumWarning = m_aAxisSystem.m_tcYYConverter.ConvertToNumber(m_pConfig.oMaximumWarning);
				float fMinimumWarning = m_aAxisSystem.m_tcYYConverter.ConvertToNumber(m_pConfig.oMinimumWarning);
				m_alNormal.Clear();
				m_alMaxWarning.Clear();
				m_alMinWarning.Clear();
				//fill the data into the point list(m_pPoints) 

				m_pPoints = new PointF[m_pYData.GetLength(0)][];
				// The outer arrays have one slot per y column. Columns after a null one keep null
				// slots.
				m_pRealPoints = new PointF[m_pYData.GetLength(0)][];
				int nLength = m_pYData.GetLength(0);
				
				// Any null y column, or a null x column, ends the loop, so later columns are not
				// filled.
				for (int j = 0; j < nLength; j++)
				{
					//check the parameters for every column. If an array is null the following processes are skipped
					if (m_pYData[j] == null || m_pXData[0] == null)
						break;

					// Range lists are added only for columns that are processed, so list index j
					// matches column j.
					m_alNormal.Add(new ArrayList());
					m_alMaxWarning.Add(new ArrayList());
					m_alMinWarning.Add(new ArrayList());
					// set a array of points for every index of y
					m_pPoints[j] = new PointF[Math.Min(m_pYData[j].GetLength(0), m_pXData[0].GetLength(0))];
					m_pRealPoints[j] = new PointF[Math.Min(m_pYData[j].GetLength(0), m_pXData[0].GetLength(0))];

					int nMinLength = System.Math.Min(m_pYData[j].GetLength(0), m_pXData[0].GetLength(0));

					//If the "pMax" arrays are null their values are set to the first value of the parameter
					if (m_pXData[0] != null && m_pXData[0].Length != 0)
					{
						// The extremes are seeded from element 0 before the loop. nRing is reset
						// together with the x minimum.
						if (pMax[0] == null)
						{
							pMax[0] = m_pXData[0][0];
							fMax0 = m_aAxisSystem.m_tcXXConverter.ConvertToNumber(pMax[0]);
						}
						if (pMin[0] == null && m_pXData[0] != null)
						{
							pMin[0] = m_pXData[0][0];
							nRing = 0;
							fMin0 = m_aAxisSystem.m_tcXXConverter.ConvertToNumber(pMin[0]);
						}
					}
					if (m_pYData[j] != null && m_pYData[j].Length != 0)
					{
						if (pMax[1] == null)
						{
							pMax[1] = m_pYData[j][0];
							fMax1 = m_aAxisSystem.m_tcYYConverter.ConvertToNumber(pMax[1]);
						}
						if (pMin[1] == null)
						{
							pMin[1] = m_pYData[j][0];
							fMin1 = m_aAxisSystem.m_tcYYConverter.ConvertToNumber(pMin[1]);
						}
					}
					// -1 means no earlier point, so the first point always opens a range.
					int area = -1;
					float xvalue, yvalue;
					int nFLength = nMinLength;
					for (int i = 0; i < nFLength; i++)
					{
						xvalue = m_aAxisSystem.m_tcXXConverter.ConvertToNumber(m_pXData[0][(i + nRing) % nMinLength]);
						yvalue = m_aAxisSystem.m_tcYYConverter.ConvertToNumber(m_pYData[j][(i + nRing) % nMinLength]);
						m_pPoints[j][i].X = xvalue;
						m_pPoints[j][i].Y = yvalue;
						// Data values are converted to pixels right away with the current
						// frontiers. RecalculateVirtualPoints redoes this step later when the
						// range changes.
						m_pRealPoints[j][i] = m_aAxisSystem.VirtualToReal(m_pPoints[j][i], pb);

						// check to which warning area the point belongs
						area = AddPointToColoredRegion(m_pPoints[j][i].Y, fMaximumWarning, fMinimumWarning, j, i, area);
						// set the minimum and the maximum of the x and the y axis
						if (j < m_pXData.GetLength(0) && i < (m_pXData[j]).GetLength(0))
						{
							// The x extremes are tracked only for j = 0, because m_pXData has a
							// single column. A new x minimum also stores its loop index in nRing,
							// which changes the rotation used for the reads that follow.
							if (xvalue < fMin0)
							{
								pMin[0] = m_pXData[j][i];
								nRing = i;
								fMin0 = m_aAxisSystem.m_tcXXConverter.ConvertToNumber(pMin[0]);
							}
							else if (xvalue > fMax0)
							{
								pMax[0] = m_pXData[j][i];
								fMax0 = m_aAxisSystem.m_tcXXConverter.ConvertToNumber(pMax[0]);
							}
						}
						// The y extremes read m_pYData[j][i] without the ring rotation. Like x,
						// only one of min or max can change per value.
						if (j < m_pYData.GetLength(0) && i < (m_pYData[j]).GetLength(0))
						{
							if (yvalue < fMin1)
							{
								pMin[1] = m_pYData[j][i];
								fMin1 = m_aAxisSystem.m_tcYYConverter.ConvertToNumber(pMin[1]);
							}
							else if (yvalue > fMax1)
							{
								pMax[1] = m_pYData[j][i];
								fMax1 = m_aAxisSystem.m_tcYYConverter.ConvertToNumber(pMax[1]);
							}
						}
					}
					// Closes the range that is still open at the last point.
					area = AddLastPointToColoredRegion(nFLength, area, j);
				}

				bInvalidate = true;
				if (m_aAxisSystem != null)
					m_aAxisSystem.ReportNewMaxMin(pMin, pMax);
				// The clip bands depend on the current frontiers, so they are rebuilt after every
				// fill.
				CalculateClipRegion(pb);
				return true;
			}

			private void CalculateClipRegion(PlotLib pl)
			{
				// The painting area, used as the base clip for all drawing.
				m_rClipView = new Rectangle((int)pl.PaintingAreaOrigin.X, (int)pl.PaintingAreaOrigin.Y, (int)pl.PaintingAreaSize.X, (int)pl.PaintingAreaSize.Y);
				
				//Calculate the y coordinates on the drawing area for maximum and minimum warning
				PointF pointOnMax = new PointF(0, m_aAxisSystem.m_tcYYConverter.ConvertToNumber(m_pConfig.oMaximumWarning));
				// Threshold values are turned into pixel rows with the axis mapping. For example,
				// frontiers 0..100, direction -1 and area y 10..209 put a maximum warning of 80 at
				// row 10 + 1.99*20 = 49.8.
				pointOnMax = m_aAxisSystem.VirtualToReal(pointOnMax, pl);
				PointF pointOnMin = new PointF(0, m_aAxisSystem.m_tcYYConverter.ConvertToNumber(m_pConfig.oMinimumWarning));
				pointOnMin = m_aAxisSystem.VirtualToReal(pointOnMin, pl);

				//Work out with the direction which area is situated over the max and min warning values
				if (m_aAxisSystem.GetProperties().pDirection.Y == -1)
				{
					// For the upward axis (direction -1), the max band lies above the max
					// threshold row and the min band below the min row. The normal band overlaps
					// each boundary by one pixel so that no gap appears. If only one warning is
					// active, the other band covers the whole area.
					if (m_pConfig.bActivateMaxWarning && m_pConfig.bActivateMinWarning)
					{
						m_rClipRectMax = new RectangleF(m_rClipView.X, m_rClipView.Y, m_rClipView.Width, pointOnMax.Y);
						m_rClipRectMin = new RectangleF(m_rClipView.X, pointOnMin.Y, m_rClipView.Width, pl.PaintingAreaSize.Y - pointOnMin.Y);
						m_rClipRectNormal = new RectangleF(m_rClipView.X, pointOnMax.Y - 1, m_rClipView.Width, pointOnMin.Y - pointOnMax.Y + 1);
					}
					else if (m_pConfig.bActivateMaxWarning)
					{
						m_rClipRectMax = new RectangleF(m_rClipView.X, m_rClipView.Y, m_rClipView.Width, pointOnMax.Y);
						m_rClipRectMin = new RectangleF(m_rClipView.X, m_rClipView.Y, m_rClipView.Width, m_rClipView.Height);
						m_rClipRectNormal = new RectangleF(m_rClipView.X, pointOnMax.Y - 1, m_rClipView.Width, m_rClipView.Height - pointOnMax.Y + 1);
					}
					else if (m_pConfig.bActivateMinWarning)
					{
						m_rClipRectMax = new RectangleF(m_rClipView.X, m_rClipView.Y, m_rClipView.Width, m_rClipView.Height);
						m_rClipRectMin = new RectangleF(m_rClipView.X, pointOnMin.Y, m_rClipView.Width, pl.PaintingAreaSize.Y - pointOnMin.Y);
						m_rClipRectNormal = new RectangleF(m_rClipView.X, m_rClipView.Y, m_rClipView.Width, pointOnMin.Y - m_rClipView.Y + 1);
					}
				}
				else
				{
					// For the other direction the bands are mirrored, and they span the whole
					// control from x 0 with its width and height, not the painting area. If
					// neither warning is active, the rectangles keep their previous values.
					if (m_pConfig.bActivateMaxWarning && m_pConfig.bActivateMinWarning)
					{
						m_rClipRectMax = new RectangleF(0, pointOnMax.Y, pl.Width, pl.Height - pointOnMax.Y);
						m_rClipRectMin = new RectangleF(0, 0, pl.Width, pointOnMin.Y);
						m_rClipRectNormal = new RectangleF(0, pointOnMin.Y - 1, pl.Width, pointOnMax.Y - pointOnMin.Y + 1);
					}
					else if (m_pConfig.bActivateMaxWarning)
					{
						m_rClipRectMax = new RectangleF(0, pointOnMax.Y, pl.Width, pl.Height - pointOnMax.Y);
						m_rClipRectMin = new RectangleF(0, 0, pl.Width, pl.Height);
						m_rClipRectNormal = new RectangleF(0, 0, pl.Width, pl.Height - m_rClipRectMax.Height + 1);
					}
					else if (m_pConfig.bActivateMinWarning)
					{
						m_rClipRectMax = new RectangleF(0, 0, pl.Width, pl.Height);
						m_rClipRectMin = new RectangleF(0, 0, pl.Width, pointOnMin.Y);
						m_rClipRectNormal = new RectangleF(0, pointOnMin.Y - 1, pl.Width, pl.Height - pointOnMin.Y + 1);
					}
				}
			}

			/// <summary>
			/// Handler for ViewPortChanged. It re-maps the stored data-space points to pixels with
			/// the new frontiers and rebuilds the warning ranges and clip bands, without touching
			/// the data. Null columns are skipped here, not treated as the end.
			/// </summary>
			public virtual void RecalculateVirtualPoints(PlotLib pl)
			{
				if (m_pPoints == null)
					return;
				int nOuterLength = m_pPoints.Length;
				float fMaximumWarning = m_aAxisSystem.m_tcYYConverter.ConvertToNumber(m_pConfig.oMaximumWarning);
				float fMinimumWarning = m_aAxisSystem.m_tcYYConverter.ConvertToNumber(m_pConfig.oMinimumWarning);
				m_alNormal.Clear();
				m_alMaxWarning.Clear();
				m_alMinWarning.Clear();
				for (int i = 0; i < nOuterLength; i++)
				{
					if (m_pPoints[i] != null)
					{
						int nInnerLength = m_pPoints[i].Length;
						int area = -1;
						m_alNormal.Add(new ArrayList());
						m_alMaxWarning.Add(new ArrayList());
						m_alMinWarning.Add(new ArrayList());
						for (int j = 0; j < nInnerLength; j++)
						{
							m_pRealPoints[i][j] = m_aAxisSystem.VirtualToReal(m_pPoints[i][j], pl);
							area = AddPointToColoredRegion(m_pPoints[i][j].Y, fMaximumWarning, fMinimumWarning, i, j, area);
						}
						area = AddLastPointToColoredRegion(nInnerLength, area, i);
					}
				}
				CalculateClipRegion(pl);
			}

			/// <summary>
			/// A small state machine. Area 0 is normal, 1 is above the maximum and 2 is below the
			/// minimum. When a point changes area, the ranges are updated so that the segment
			/// between the two points belongs to both areas, and clipping decides which pen shows
			/// which part. Returns the area of this point.
			/// </summary>
			private int AddPointToColoredRegion(float yValue, float fMaxWarning, float fMinWarning, int nOuterIndex, int nIndex, int nLastArea)
			{
				if (m_pConfig.bActivateMaxWarning && yValue > fMaxWarning)
				{
					// Example with a max warning of 10 and y = 5, 12, 6: normal gets the pairs
					// (0,1) and (1,2) and max gets (0,2). So both pens draw both segments, each
					// clipped to its own band.
					if (nLastArea != 1)
					{
						if (nLastArea == 0)
							((ArrayList)m_alNormal[nOuterIndex]).Add(nIndex);
						else if (nLastArea == 2)
						{
							((ArrayList)m_alNormal[nOuterIndex]).Add(nIndex - 1);
							((ArrayList)m_alNormal[nOuterIndex]).Add(nIndex);
							((ArrayList)m_alMinWarning[nOuterIndex]).Add(nIndex);
						}
						((ArrayList)m_alMaxWarning[nOuterIndex]).Add(nIndex == 0 ? nIndex : nIndex - 1);
					}
					nLastArea = 1;
				}
				else if (m_pConfig.bActivateMinWarning && yValue < fMinWarning)
				{
					if (nLastArea != 2)
					{
						if (nLastArea == 0)
							((ArrayList)m_alNormal[nOuterIndex]).Add(nIndex);
						else if (nLastArea == 1)
						{
							((ArrayList)m_alNormal[nOuterIndex]).Add(nIndex - 1);
							((ArrayList)m_alNormal[nOuterIndex]).Add(nIndex);
							((ArrayList)m_alMaxWarning[nOuterIndex]).Add(nIndex);
						}
						((ArrayList)m_alMinWarning[nOuterIndex]).Add(nIndex == 0 ? (nIndex == 0 ? nIndex : nIndex - 1) : 0);
					}
					nLastArea = 2;
				}
				else
				{
					if (nLastArea != 0)
					{
						if (nLastArea == 2)
							((ArrayList)m_alMinWarning[nOuterIndex]).Add(nIndex);
						else if (nLastArea == 1)
							((ArrayList)m_alMaxWarning[nOuterIndex]).Add(nIndex);
						((ArrayList)m_alNormal[nOuterIndex]).Add(nIndex == 0 ? nIndex : nIndex - 1);
					}
					nLastArea = 0;
				}
				return nLastArea;
			}

			/// <summary>
			/// Closes the open range at the last index. Area -1 (no points) adds nothing.
			/// </summary>
			private int AddLastPointToColoredRegion(int nLength, int nLastArea, int nOuterIndex)
			{
				switch (nLastArea) {
					case 2:
						((ArrayList)m_alMinWarning[nOuterIndex]).Add(nLength - 1);
						break;
					case 1:
						((ArrayList)m_alMaxWarning[nOuterIndex]).Add(nLength - 1);
						break;
					case 0:
						((ArrayList)m_alNormal[nOuterIndex]).Add(nLength - 1);
						break;
				}
				return nLastArea;
			}

			/// <summary>
			/// Writes one sample into ring slot nRing: an x value plus one y value per column, so y
			/// needs at least as many entries as there are columns. The extremes only ever grow.
			/// Each column's points are set to null so Paint rebuilds them, and nRing moves on with
			/// wrap-around: with length 4, slot 3 is followed by 0. If nRing is out of range it is
			/// reset to 0 and the sample is dropped.
			/// </summary>
			public virtual bool AddSingleDataPoint(object x, object[] y)
			{
				if (nRing < m_pXData[0].GetLength(0) && nRing < m_pYData[0].GetLength(0))
				{
					m_pXData[0][nRing] = x;
					if (m_aAxisSystem.m_tcXXConverter.ConvertToNumber(m_pXData[0][nRing]) > m_aAxisSystem.m_tcXXConverter.ConvertToNumber(pMax[0]))
						pMax[0] = m_pXData[0][nRing];
					else if (m_aAxisSystem.m_tcXXConverter.ConvertToNumber(m_pXData[0][nRing]) < m_aAxisSystem.m_tcXXConverter.ConvertToNumber(pMin[0]))
						pMin[0] = m_pXData[0][nRing];
					for (int i = 0; i < m_pYData.GetLength(0); i++)
					{
						m_pPoints[i] = null;
						m_pYData[i][nRing] = y[i];
						if (m_aAxisSystem.m_tcYYConverter.ConvertToNumber(m_pYData[i][nRing]) > m_aAxisSystem.m_tcYYConverter.ConvertToNumber(pMax[1]))
							pMax[1] = m_pYData[i][nRing];
						else if (m_aAxisSystem.m_tcYYConverter.ConvertToNumber(m_pYData[i][nRing]) < m_aAxisSystem.m_tcYYConverter.ConvertToNumber(pMin[1]))
							pMin[1] = m_pYData[i][nRing];
					}
					nRing = ((nRing + 1) < m_pXData[0].GetLength(0)) ? nRing + 1 : 0;

				}
				else
					nRing = 0;
				return true;
			}

			/// <summary>
			/// Draws each column on its own. Columns set to null by AddSingleDataPoint are rebuilt
			/// starting at nRing. After a sample is written to slot 1 of 4, nRing is 2, so points
			/// are read 2, 3, 0, 1, from oldest to newest.
			/// </summary>
			public override bool Paint(PaintEventArgs e, PlotLib pb)
			{
				if (m_bVisible && m_pYData != null && m_pXData[0] != null)
				{
					for (int i = 0; i < m_pYData.GetLength(0); i++)
					{
						if (m_pYData[i] == null)
							break;
						int nMinLength = Math.Min(m_pYData[i].GetLength(0), m_pXData[0].GetLength(0));
						if (m_pPoints[i] == null)
						{
							if (m_pXData[0] == null)
								return false;
							m_pPoints[i] = new PointF[Math.Min(m_pYData[i].GetLength(0), m_pXData[0].GetLength(0))];
							m_pRealPoints[i] = new PointF[Math.Min(m_pYData[i].GetLength(0), m_pXData[0].GetLength(0))];
							for (int j = 0; j < nMinLength; j++)
							{
								m_pPoints[i][j].X = m_aAxisSystem.m_tcXXConverter.ConvertToNumber(m_pXData[0][(j + nRing) % nMinLength]);
								m_pPoints[i][j].Y = m_aAxisSystem.m_tcYYConverter.ConvertToNumber(m_pYData[i][(j + nRing) % nMinLength]);
								m_pRealPoints[i][j] = m_aAxisSystem.VirtualToReal(m_pPoints[i][j], pb);
							}
						}
						//update x and y additional lines
						if (pb.AdditionalLines != null)
						{
							// Reference lines are drawn once per column, clipped to the painting
							// area. When the x axis is hidden the clip extends to the full control
							// height. P1 and P2 record the pixel ends of the last line drawn.
							Rectangle oCurrentPaintingRect = m_rClipView;
							if (!pb.ShowXAxis)
								oCurrentPaintingRect.Height = pb.ClientRectangle.Height;
							e.Graphics.SetClip(oCurrentPaintingRect);
							foreach (PlotLibLine pll in pb.AdditionalLines)
							{
								if (pll.Horizontal)
								{
									PointF np = new PointF(0, m_aAxisSystem.m_tcYYConverter.ConvertToNumber(pll.Position));
									np = m_aAxisSystem.VirtualToReal(np, pb);
									np.X = oCurrentPaintingRect.X;
									PointF p2 = new PointF(oCurrentPaintingRect.X + oCurrentPaintingRect.Width,
														np.Y);
									e.Graphics.DrawLine(pll.pen, np, p2);
									pll.P1 = np;
									pll.P2 = p2;
								}
								else
								{
									PointF np = new PointF(m_aAxisSystem.m_tcXXConverter.ConvertToNumber(pll.Position), 0);
									np = m_aAxisSystem.VirtualToReal(np, pb);
									np.Y = oCurrentPaintingRect.Y;
									PointF p2 = new PointF(np.X,
														oCurrentPaintingRect.Y + oCurrentPaintingRect.Height);
									e.Graphics.DrawLine(pll.pen, np, p2);
									pll.P1 = np;
									pll.P2 = p2;
								}
							}
						}
						try
						{
							// Fewer than two pixel points ends painting for this column and all
							// columns after it.
							if (m_pRealPoints[i].Length < 2)
								break;
							e.Graphics.SetClip(m_rClipView);
							// Drawing modes by nType: 1 polyline, 2 and 6 and 7 markers, 3 smooth
							// curve, 4 steps, 5 small dots. Every mode except the curve uses the
							// index-range lists when a warning is active.
							switch (m_pConfig.nType)
							{
								case 4: //stepwise
									if (m_pConfig.bActivateMaxWarning ||
										m_pConfig.bActivateMinWarning)
										PaintStepsWithWarningAreas(i, e);
									else
									{
										// Each step is drawn as a horizontal segment at the
										// earlier y followed by a vertical segment up to the next
										// y.
										for (int j = -1 + Math.Min(m_pYData[i].GetLength(0), m_pXData[0].GetLength(0)), k = 0; k < j; k++)
										{
											e.Graphics.DrawLine(m_pConfig.pPen,
												m_pRealPoints[i][k].X, m_pRealPoints[i][k].Y,
												m_pRealPoints[i][k + 1].X, m_pRealPoints[i][k].Y);
											e.Graphics.DrawLine(m_pConfig.pPen,
												m_pRealPoints[i][k + 1].X, m_pRealPoints[i][k].Y,
												m_pRealPoints[i][k + 1].X, m_pRealPoints[i][k + 1].Y);
										}
									}
									break;
								case 3: //curve
									if (m_pConfig.bActivateMaxWarning ||
										m_pConfig.bActivateMinWarning)
										PaintCurvesWithWarningAreas(i, e);
									else
										e.Graphics.DrawCurve(m_pConfig.pPen,
															 m_pRealPoints[i]);
									break;
								case 2: //needles
									if (m_pConfig.bActivateMaxWarning ||
										m_pConfig.bActivateMinWarning)
										PaintPointsWithWarningAreas(i, e);
									else
									{
										foreach (PointF current in m_pRealPoints[i])
										{
											// Draws an X-shaped cross, 4 pixels wide, at each
											// point.
											e.Graphics.DrawLine(m_pConfig.pPen, current.X - 2, current.Y - 2, current.X + 2, current.Y + 2);
											e.Graphics.DrawLine(m_pConfig.pPen, current.X + 2, current.Y - 2, current.X - 2, current.Y + 2);
										}
									}
									break;
								case 5: //dots
									if (m_pConfig.bActivateMaxWarning ||
										m_pConfig.bActivateMinWarning)
										PaintDotsWithWarningAreas(i, e);
									else
									{
										Brush brFill = new SolidBrush(m_pConfig.pPen.Color);
										foreach (PointF current in m_pRealPoints[i])
										{
											// Dots grow with the pen width. A 1-pixel pen gives a
											// 3x3 ellipse.
											e.Graphics.FillEllipse(brFill, current.X - 2 - m_pConfig.pPen.Width, current.Y - 2 - m_pConfig.pPen.Width, 1 + 2 * m_pConfig.pPen.Width, 1 + 2 * m_pConfig.pPen.Width);
										}
									}
									break;
								case 1: //line
									if (m_pConfig.bActivateMaxWarning ||
										m_pConfig.bActivateMinWarning)
										PaintLinesWithWarningAreas(i, e);
									else
										e.Graphics.DrawLines(m_pConfig.pPen, m_pRealPoints[i]);
									break;
								case 6: //points
									if (m_pConfig.bActivateMaxWarning ||
										m_pConfig.bActivateMinWarning)
										PaintPointsWithWarningAreas(i, e);
									else
									{
										Brush brFill = new SolidBrush(m_pConfig.pPen.Color);
										foreach (PointF current in m_pRealPoints[i])
										{
											// The point marker is a white disc, then a filled disc
											// in the pen colour, then a thin white cross on top.
											e.Graphics.FillEllipse(Brushes.White, current.X - 4 - m_pConfig.pPen.Width, current.Y - 4 - m_pConfig.pPen.Width, 8 + 2 * m_pConfig.pPen.Width, 8 + 2 * m_pConfig.pPen.Width);
											e.Graphics.FillEllipse(brFill, current.X - 3 - m_pConfig.pPen.Width, current.Y - 3 - m_pConfig.pPen.Width, 6 + 2 * m_pConfig.pPen.Width, 6 + 2 * m_pConfig.pPen.Width);
											Pen pw = new Pen(Color.White, m_pConfig.pPen.Width / 2);
											e.Graphics.DrawLine(pw, current.X, current.Y - 2 - m_pConfig.pPen.Width, current.X, current.Y + 3 + m_pConfig.pPen.Width);
											e.Graphics.DrawLine(pw, current.X + 3 + m_pConfig.pPen.Width, current.Y, current.X - 2 - m_pConfig.pPen.Width, current.Y);
										}
									}
									break;
								case 7: //bar
									if (m_pConfig.bActivateMaxWarning ||
										m_pConfig.bActivateMinWarning)
										PaintPointsWithWarningAreas(i, e);
									else
									{
										Brush brFill = new SolidBrush(m_pConfig.pPen.Color);
										foreach (PointF current in m_pRealPoints[i])
										{
											// A filled square with an outline, sized from the pen
											// width.
											e.Graphics.FillRectangle(brFill, current.X - 3 - m_pConfig.pPen.Width, current.Y - 3 - m_pConfig.pPen.Width, 6 + 2 * m_pConfig.pPen.Width, 6 + 2 * m_pConfig.pPen.Width);
											e.Graphics.DrawRectangle(m_pConfig.pPen, current.X - 3 - m_pConfig.pPen.Width, current.Y - 3 - m_pConfig.pPen.Width, 6 + 2 * m_pConfig.pPen.Width, 6 + 2 * m_pConfig.pPen.Width);
										}
									}
									break;
							}
							//revert to old clipping region
							e.Graphics.SetClip(pb.ClientRectangle);
						}
						catch (OverflowException) { }
						catch (Exception exc)
						{
							System.Diagnostics.Debug.Assert(false, "GraphPaintError", exc.Message);
						}
					}
				}
				// Cleared after every call, whether or not anything was drawn.
				bInvalidate = false;
				return true;
			}

			//the following procedures paint the graphs depending on the attached areas
			private void PaintCurvesWithWarningAreas(int nIndex, PaintEventArgs e)
			{
				// Each active warning is drawn by narrowing the clip to its band and drawing with
				// the warning pen, then resetting to the painting area. The normal pen is drawn
				// last, clipped to the normal band. The curve is drawn over all points each time,
				// and clipping alone separates the parts.
				if (m_pConfig.bActivateMaxWarning)
				{
					e.Graphics.IntersectClip(m_rClipRectMax);
					e.Graphics.DrawCurve(m_pConfig.pMaximumWarningPen, m_pRealPoints[nIndex]);
					e.Graphics.SetClip(m_rClipView);
				}
				if (m_pConfig.bActivateMinWarning)
				{
					e.Graphics.IntersectClip(m_rClipRectMin);
					e.Graphics.DrawCurve(m_pConfig.pMinimumWarningPen, m_pRealPoints[nIndex]);
					e.Graphics.SetClip(m_rClipView);
				}
				e.Graphics.IntersectClip(m_rClipRectNormal);
				e.Graphics.DrawCurve(m_pConfig.pPen, m_pRealPoints[nIndex]);
			}

			private void PaintLinesWithWarningAreas(int nIndex, PaintEventArgs e)
			{
				if (m_pConfig.bActivateMaxWarning)
				{
					e.Graphics.IntersectClip(m_rClipRectMax);
					ArrayList alOutside = (ArrayList)m_alMaxWarning[nIndex];
					// Each pair (start, end) draws the segments from j to j + 1 for j from start
					// up to end - 1.
					for (int i = 0; i + 1 < alOutside.Count; i += 2)
						for (int j = (int)alOutside[i]; j < (int)alOutside[i + 1]; j++)
						{
							e.Graphics.DrawLine(m_pConfig.pMaximumWarningPen,
								m_pRealPoints[nIndex][j], m_pRealPoints[nIndex][j + 1]);
						}
					e.Graphics.SetClip(m_rClipView);
				}
				if (m_pConfig.bActivateMinWarning)            
				{
					e.Graphics.IntersectClip(m_rClipRectMin);
					ArrayList alOutside = (ArrayList)m_alMinWarning[nIndex];
					for (int i = 0; i + 1 < alOutside.Count; i += 2)
						for (int j = (int)alOutside[i]; j < (int)alOutside[i + 1]; j++)
						{
							e.Graphics.DrawLine(m_pConfig.pMinimumWarningPen,
								m_pRealPoints[nIndex][j], m_pRealPoints[nIndex][j + 1]);
						}
					e.Graphics.SetClip(m_rClipView);
				}
				e.Graphics.IntersectClip(m_rClipRectNormal);
				ArrayList alInside = (ArrayList)m_alNormal[nIndex];
				for (int i = 0; i + 1 < alInside.Count; i += 2)
					for (int j = (int)alInside[i]; j < (int)alInside[i + 1]; j++)
					{
						e.Graphics.DrawLine(m_pConfig.pPen, m_pRealPoints[nIndex][j], m_pRealPoints[nIndex][j + 1]);
					}
			}

			/// <summary>
			/// Marker version of the warning drawing. Types 2, 6 and 7 all end up here, so they all
			/// draw crosses when a warning is active.
			/// </summary>
			private void PaintPointsWithWarningAreas(int nIndex, PaintEventArgs e)
			{
				if (m_pConfig.bActivateMaxWarning)
				{
					e.Graphics.IntersectClip(m_rClipRectMax);
					ArrayList alOutside = (ArrayList)m_alMaxWarning[nIndex];
					for (int i = 0; i + 1 < alOutside.Count; i += 2)
						for (int j = (int)alOutside[i]; j < (int)alOutside[i + 1]; j++)
						{
							e.Graphics.DrawLine(m_pConfig.pMaximumWarningPen, m_pRealPoints[nIndex][j].X - 2, m_pRealPoints[nIndex][j].Y - 2, m_pRealPoints[nIndex][j].X + 2, m_pRealPoints[nIndex][j].Y + 2);
							e.Graphics.DrawLine(m_pConfig.pMaximumWarningPen, m_pRealPoints[nIndex][j].X + 2, m_pRealPoints[nIndex][j].Y - 2, m_pRealPoints[nIndex][j].X - 2, m_pRealPoints[nIndex][j].Y + 2);
						}
					e.Graphics.SetClip(m_rClipView);
				}
				if (m_pConfig.bActivateMinWarning)
				{
					e.Graphics.IntersectClip(m_rClipRectMin);
					ArrayList alOutside = (ArrayList)m_alMinWarning[nIndex];
					for (int i = 0; i + 1 < alOutside.Count; i += 2)
						for (int j = (int)alOutside[i]; j < (int)alOutside[i + 1]; j++)
						{
							e.Graphics.DrawLine(m_pConfig.pMinimumWarningPen, m_pRealPoints[nIndex][j].X - 2, m_pRealPoints[nIndex][j].Y - 2, m_pRealPoints[nIndex][j].X + 2, m_pRealPoints[nIndex][j].Y + 2);
							e.Graphics.DrawLine(m_pConfig.pMinimumWarningPen, m_pRealPoints[nIndex][j].X + 2, m_pRealPoints[nIndex][j].Y - 2, m_pRealPoints[nIndex][j].X - 2, m_pRealPoints[nIndex][j].Y + 2);
						}
					e.Graphics.SetClip(m_rClipView);
				}
				e.Graphics.IntersectClip(m_rClipRectNormal);
				ArrayList alInside = (ArrayList)m_alNormal[nIndex];
				for (int i = 0; i + 1 < alInside.Count; i += 2)
					for (int j = (int)alInside[i]; j < (int)alInside[i + 1]; j++)
					{
						e.Graphics.DrawLine(m_pConfig.pPen, m_pRealPoints[nIndex][j].X - 2, m_pRealPoints[nIndex][j].Y - 2, m_pRealPoints[nIndex][j].X + 2, m_pRealPoints[nIndex][j].Y + 2);
						e.Graphics.DrawLine(m_pConfig.pPen, m_pRealPoints[nIndex][j].X + 2, m_pRealPoints[nIndex][j].Y - 2, m_pRealPoints[nIndex][j].X - 2, m_pRealPoints[nIndex][j].Y + 2);
					}
			}

			/// <summary>
			/// Dot version of the warning drawing. The fill colour comes from each band's pen,
			/// while the size always follows the normal pen's width.
			/// </summary>
			private void PaintDotsWithWarningAreas(int nIndex, PaintEventArgs e)
			{
				if (m_pConfig.bActivateMaxWarning)
				{
					e.Graphics.IntersectClip(m_rClipRectMax);
					ArrayList alOutside = (ArrayList)m_alMaxWarning[nIndex];
					Brush brFill = new SolidBrush(m_pConfig.pMaximumWarningPen.Color);
					for (int i = 0; i + 1 < alOutside.Count; i += 2)
						for (int j = (int)alOutside[i]; j < (int)alOutside[i + 1]; j++)
						{
							e.Graphics.FillEllipse(brFill, m_pRealPoints[nIndex][j].X - 2 - m_pConfig.pPen.Width, m_pRealPoints[nIndex][j].Y - 2 - m_pConfig.pPen.Width, 1 + 2 * m_pConfig.pPen.Width, 1 + 2 * m_pConfig.pPen.Width);
						}
					e.Graphics.SetClip(m_rClipView);
				}
				if (m_pConfig.bActivateMinWarning)
				{
					e.Graphics.IntersectClip(m_rClipRectMin);
					ArrayList alOutside = (ArrayList)m_alMinWarning[nIndex];
					Brush brFill = new SolidBrush(m_pConfig.pMinimumWarningPen.Color);
					for (int i = 0; i + 1 < alOutside.Count; i += 2)
						for (int j = (int)alOutside[i]; j < (int)alOutside[i + 1]; j++)
						{
							e.Graphics.FillEllipse(brFill, m_pRealPoints[nIndex][j].X - 2 - m_pConfig.pPen.Width, m_pRealPoints[nIndex][j].Y - 2 - m_pConfig.pPen.Width, 1 + 2 * m_pConfig.pPen.Width, 1 + 2 * m_pConfig.pPen.Width);
						}
					e.Graphics.SetClip(m_rClipView);
				}
				e.Graphics.IntersectClip(m_rClipRectNormal);
				ArrayList alInside = (ArrayList)m_alNormal[nIndex];
				Brush brInside = new SolidBrush(m_pConfig.pPen.Color);
				for (int i = 0; i + 1 < alInside.Count; i += 2)
					for (int j = (int)alInside[i]; j < (int)alInside[i + 1]; j++)
					{
						e.Graphics.FillEllipse(brInside, m_pRealPoints[nIndex][j].X - 2 - m_pConfig.pPen.Width, m_pRealPoints[nIndex][j].Y - 2 - m_pConfig.pPen.Width, 1 + 2 * m_pConfig.pPen.Width, 1 + 2 * m_pConfig.pPen.Width);
					}
			}

			/// <summary>
			/// Step version of the warning drawing: one horizontal and one vertical segment per
			/// index, as in the plain step mode.
			/// </summary>
			private void PaintStepsWithWarningAreas(int nIndex, PaintEventArgs e)
			{
				if (m_pConfig.bActivateMaxWarning)
				{
					e.Graphics.IntersectClip(m_rClipRectMax);
					ArrayList alOutside = (ArrayList)m_alMaxWarning[nIndex];
					for (int i = 0; i + 1 < alOutside.Count; i += 2)
						for (int j = (int)alOutside[i]; j < (int)alOutside[i + 1]; j++)
						{
							e.Graphics.DrawLine(m_pConfig.pMaximumWarningPen,
								m_pRealPoints[nIndex][j].X, m_pRealPoints[nIndex][j].Y,
								m_pRealPoints[nIndex][j + 1].X, m_pRealPoints[nIndex][j].Y);
							e.Graphics.DrawLine(m_pConfig.pMaximumWarningPen,
								m_pRealPoints[nIndex][j + 1].X, m_pRealPoints[nIndex][j].Y,
								m_pRealPoints[nIndex][j + 1].X, m_pRealPoints[nIndex][j + 1].Y);
						}
					e.Graphics.SetClip(m_rClipView);
				}
				if (m_pConfig.bActivateMinWarning)
				{
					e.Graphics.IntersectClip(m_rClipRectMin);
					ArrayList alOutside = (ArrayList)m_alMinWarning[nIndex];
					for (int i = 0; i + 1 < alOutside.Count; i += 2)
						for (int j = (int)alOutside[i]; j < (int)alOutside[i + 1]; j++)
						{
							e.Graphics.DrawLine(m_pConfig.pMinimumWarningPen,
								m_pRealPoints[nIndex][j].X, m_pRealPoints[nIndex][j].Y,
								m_pRealPoints[nIndex][j + 1].X, m_pRealPoints[nIndex][j].Y);
							e.Graphics.DrawLine(m_pConfig.pMinimumWarningPen,
								m_pRealPoints[nIndex][j + 1].X, m_pRealPoints[nIndex][j].Y,
								m_pRealPoints[nIndex][j + 1].X, m_pRealPoints[nIndex][j + 1].Y);
						}
					e.Graphics.SetClip(m_rClipView);
				}
				e.Graphics.IntersectClip(m_rClipRectNormal);
				ArrayList alInside = (ArrayList)m_alNormal[nIndex];
				for (int i = 0; i + 1 < alInside.Count; i += 2)
					for (int j = (int)alInside[i]; j < (int)alInside[i + 1]; j++)
					{
						e.Graphics.DrawLine(m_pConfig.pPen,
							m_pRealPoints[nIndex][j].X, m_pRealPoints[nIndex][j].Y,
							m_pRealPoints[nIndex][j + 1].X, m_pRealPoints[nIndex][j].Y);
						e.Graphics.DrawLine(m_pConfig.pPen,
							m_pRealPoints[nIndex][j + 1].X, m_pRealPoints[nIndex][j].Y,
							m_pRealPoints[nIndex][j + 1].X, m_pRealPoints[nIndex][j + 1].Y);
					}
			}
		}
		#endregion

		#region PlotLibLine
		/// <summary>
		/// A horizontal or vertical reference line at a data position. LineGraph.Paint draws it
		/// across the painting area and records its pixel ends in P1 and P2.
		/// </summary>
		public class PlotLibLine
		{
			/// <summary>
			/// Shared by every line that has no pen of its own. The getter returns this same
			/// object, so changing its properties affects all such lines.
			/// </summary>
			static private Pen _penDefault = new Pen(Color.Black, 1);

			public PlotLibLine(object position, bool bHorizontal)
			{
				_position = position;
				_bHorizontal = bHorizontal;
			}

			/// <summary>
			/// Given in data units. It goes through the axis's y converter for horizontal lines and
			/// its x converter for vertical ones.
			/// </summary>
			private object _position;
			public Pen pen
			{
				get
				{
					if (_pen == null)
						return _penDefault;
					return _pen;
				}
				set
				{
					_pen = value;
				}
			}

			private Pen _pen = null;
			public bool Horizontal
			{
				get
				{
					return _bHorizontal;
				}
			}

			private bool _bHorizontal = true;
			public object Position
			{
				get
				{
					return _position;
				}
			}

			/// <summary>
			/// Pixel start and end from the last time this line was painted. They stay at their
			/// defaults until the first paint.
			/// </summary>
			private PointF _pP1;
			public PointF P1
			{
				get
				{
					return _pP1;
				}
				set
				{
					_pP1 = value;
				}
			}

			private PointF _pP2;
			public PointF P2
			{
				get
				{
					return _pP2;
				}
				set
				{
					_pP2 = value;
				}
			}
		}
		#endregion
	}
}
