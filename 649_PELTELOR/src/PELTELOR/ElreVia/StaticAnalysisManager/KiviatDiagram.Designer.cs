#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Controls;
using TD.SandBar;

#endregion

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    [AssociatedOnlineHelpTopic("ELREVIA_Static_Analysis.chm::/sa_view_standard_metrics.htm")]
    public class KiviatDiagram : Form,IPrintableObject
    {
        List<IStandardMetric> _alMetrics;
        List<int> _alResultIndices;
        List<MetricsResultNode> _alResults;

        /// <summary>
        /// normal font 
        /// </summary>
        private Font _font;

        /// <summary>
        /// brush for text
        /// </summary>
        private SolidBrush _brushBlack = new SolidBrush(Color.Black);

        /// <summary>
        /// indicator if context menu is opened
        /// prevent opening of second context menu within the OnMouseup handler
        /// </summary>
        private bool _bInContextMenu = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public KiviatDiagram(List<IStandardMetric> alMetrics, List<int> alResultIndices,
            List<MetricsResultNode> alResults)
        {
            InitializeComponent();
        
            _alMetrics = alMetrics;
            _alResultIndices = alResultIndices;
            _alResults = alResults;

            _font = this.Font;

            this.BackColor = Color.White;
            Size sizeForm = this.MinimumSize;
            sizeForm.Height = 560;
            sizeForm.Width = 850;
            this.MinimumSize = sizeForm;
        }

        private void Kiviat_Load(object sender, EventArgs e)
        {
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.Invalidate();
        }
 
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                SuspendLayout();
                base.OnPaint(e);

                if (_alMetrics.Count == 0 || _alResults.Count == 0)
                {
                    return;
                }

                PaintKiviat(e.Graphics, this.ClientRectangle);
            }
            finally
            {
                ResumeLayout();
            }
        }

        public void PaintKiviat(Graphics g, RectangleF rect)
        {
            Pen penCoordSystem = new Pen(new SolidBrush(Color.Black), 1.0f);

            SolidBrush brushOutArea = new SolidBrush(Color.LightGray);
            SolidBrush brushWarnArea = new SolidBrush(Color.White);

            // set the text height 
            int nTextHeight = g.MeasureString("AjgXÜ", _font, 10000).ToSize().Height;

            // Draw to high quality without aliasing
            g.SmoothingMode = SmoothingMode.HighQuality;

            // Output test buffer size  
            float nLenMaxColHeader = MaxTextLen(g);

            // kiviat size (part of the rectangle)
            float fSizeKiviat_1 = (rect.Width - 1.5F * nLenMaxColHeader) * 0.75F;
            // kiviat size (part of the height)
            float fSizeKiviat_2 = rect.Height - 40.0F;
            // size of kiviat = min (size1, size2)
            float fSizeKiviat_Final = Math.Min(fSizeKiviat_1, fSizeKiviat_2);

            // center the origin to the middle of the drawing area
            // 3/4 of client rect width is used to draw the kiviat
            g.TranslateTransform((rect.Width * 0.75F) / 2F, rect.Height / 2F);

            float fKiviatHalfSize = fSizeKiviat_Final / 2.0F;

            // the result legend is in the last 1/4 part of the client rect
            // draw with max text height plus 8 px space
            RectangleF rectLegend = new RectangleF(
                fKiviatHalfSize + nLenMaxColHeader + 40,
                -rect.Height / 2 + 40,
                rect.Width - fSizeKiviat_Final - nLenMaxColHeader - 40,
                rect.Height - 80);

            // draw the 3 level
            float fRaduisKiviat = fKiviatHalfSize - 10;
            float fRadiusDecrement = (fRaduisKiviat / 3.0F) - 10;

            RectangleF rectScale =
                new RectangleF(-fRaduisKiviat, -fRaduisKiviat, 2 * fRaduisKiviat, 2 * fRaduisKiviat);

            for (int nCounter = 0; nCounter < 3; nCounter++)
            {
                g.DrawEllipse(penCoordSystem, rectScale);

                if (nCounter == 1)
                {
                    g.FillEllipse(brushWarnArea, rectScale); // set brush for out area
                }
                else
                {
                    g.FillEllipse(brushOutArea, rectScale); // set brush for out area
                }

                // decrement the rectangle size
                rectScale.X += fRadiusDecrement;
                rectScale.Y += fRadiusDecrement;
                rectScale.Width -= (2.0F * fRadiusDecrement);
                rectScale.Height -= (2.0F * fRadiusDecrement);
            }

            // draw the min point 
            g.FillEllipse(_brushBlack, new RectangleF(-4, -4, 8, 8));
            // draw the coordinate system
            PointF ptCenter = new PointF(0f, 0f);
            double dAngle = -Math.PI / 2.0;
          
            double dAngleSection =  ((-2.0 * Math.PI) / _alMetrics.Count);
          
            double[] angleTable = new double[_alMetrics.Count];
            
            for (int nCounter = 0; nCounter < _alMetrics.Count; nCounter++)
            {
                float fDrawXpos = (float)(Math.Cos(dAngle) * fKiviatHalfSize);
                float fDrawYpos = (float)(Math.Sin(dAngle) * fKiviatHalfSize);

                PointF ptL = new PointF(fDrawXpos, fDrawYpos);

                // draw the axis
                g.DrawLine(penCoordSystem, ptCenter, ptL);
                // draw the arrow
                DrawArrow(g, dAngle, ptL);

                // draw the kiviat column caption
                DrawCaption(g, _alMetrics[nCounter].ColumnHeader, ptL, dAngle);

                // init the arguments for later usage
                angleTable[nCounter] = dAngle;
                dAngle += dAngleSection;
            }

            PointF[] arrPoints = new PointF[_alMetrics.Count];

            // initialize points with max float values
            for (int j = 0; j < arrPoints.Length; j++)
            {
                arrPoints[j] = new PointF(float.MaxValue, float.MaxValue);
            }

            for (int nResultIndex = 0; nResultIndex < _alResults.Count; nResultIndex++)
            {
                MetricsResultNode resultNode = _alResults[nResultIndex];

                // draw the result graphic
                for (int nMetricIndex = 0; nMetricIndex < _alMetrics.Count; nMetricIndex++)
                {
                    IStandardMetric metric = _alMetrics[nMetricIndex];

                    IMetricResult result = resultNode.GetResult(metric.MetricGuid);

                    float fLowerLimit;
                    metric.GetLowerLimit(out fLowerLimit);

                    float fUpperLimit;
                    metric.GetUpperLimit(out fUpperLimit);

                    float fValue = -1.0F;
                    bool boolValue = result.GetValue(ref fValue);

                    float fDistnace_UpperToNormalSec = (fUpperLimit - fLowerLimit) * 2.0F;
                    float fDistnace_NormalToOutSec = (fLowerLimit - 0.0F) * 2.0F;

                    // calculates the drawing coordinates
                    if (boolValue)
                    {
                        double dLen = 0.0;
                        if ( fValue < fLowerLimit )
                        {
                            float fOutAreaValue = Math.Min(1.0F, (fLowerLimit - fValue) / fDistnace_NormalToOutSec);
                            // calc the kiviat point in the out area
                            dLen = fRaduisKiviat - 3 * fRadiusDecrement + fRadiusDecrement * fOutAreaValue;
                        }
                        else if ( fValue >= fLowerLimit && fValue <= fUpperLimit )
                        {
                            float fNormalAreaValue = (fValue - fLowerLimit) / (fUpperLimit - fLowerLimit);
                            // calc the kiviat point in the normal area
                            dLen = fRaduisKiviat - 2 * fRadiusDecrement + fRadiusDecrement * fNormalAreaValue;
                        }
                        else // (fValue > fUpperLimit)
                        {
                            // ( fValue > MaxLimit )
                            float fWarnAreaValue = Math.Min(1.0F, (fValue - fUpperLimit) / fDistnace_UpperToNormalSec);
                            // calc the kiviat point in the warn area
                            dLen = fRaduisKiviat - fRadiusDecrement + fRadiusDecrement * fWarnAreaValue;
                        }

                        arrPoints[nMetricIndex].X = (float)(Math.Cos(angleTable[nMetricIndex]) * dLen);
                        arrPoints[nMetricIndex].Y = (float)(Math.Sin(angleTable[nMetricIndex]) * dLen);
                    }
                    else
                    {
                        // init the arguments for later usage
                        arrPoints[nMetricIndex].X = float.MaxValue;
                        arrPoints[nMetricIndex].Y = float.MaxValue;
                    }
                }

                // set the drawing color
                Color drawColor = s_colorTable[(nResultIndex % (s_colorTable.Length - 1))];

                // draw the result curve
                DrawResult(g, arrPoints, drawColor);

                // draw the legend
                DrawLegend(g, rectLegend, drawColor, nTextHeight, resultNode.GetStringValue(0));
                // set the legend drawing coordinate
                rectLegend.Y += nTextHeight + 8;
            }
        }
        
        private void DrawScale(Graphics g, PointF[] ptScale)
        {
            Pen penCoordSystem = new Pen(new SolidBrush(Color.Black), 1.0f);

            for (int i = 0; i < ptScale.Length; i++)
            {
                PointF startPoint = ptScale[i];
                PointF endPoint;

                if ((i + 1) < ptScale.Length)
                {
                    endPoint = ptScale[i + 1];
                }
                else
                {
                    endPoint = ptScale[0];
                }

                g.DrawLine(penCoordSystem, startPoint, endPoint);
            }
        }

        private void DrawLegend(Graphics g, RectangleF rectLegend, Color color, int nTextHeight, string stText)
        {
            Pen penResult = new Pen(new SolidBrush(color), 4.0f);
            // draw the legend for the result curve
            PointF ptFirst = new PointF(rectLegend.X, rectLegend.Y + (nTextHeight / 2));
            PointF ptLast = new PointF(rectLegend.X + 20f, rectLegend.Y + (nTextHeight / 2));
            g.DrawLine(penResult, ptFirst, ptLast);
            // draw the legend text
            g.DrawString(stText, _font, _brushBlack, rectLegend.X + 25, rectLegend.Y);
        }

        private void DrawResult(Graphics g, PointF[] ptResults, Color color)
        {
            Pen penResult = new Pen(new SolidBrush(color), 2.0f);
            SolidBrush brushResult = new SolidBrush(color);

            for (int i = 0; i < ptResults.Length; i++)
            {
                PointF startPt = ptResults[i];
                PointF endPt;

                if ((i + 1) < ptResults.Length)
                {
                    endPt = ptResults[i + 1];
                }
                else
                {
                    endPt = ptResults[0];
                }

                // Draw curve only if the values are good
                if ((startPt.X != float.MaxValue) && (startPt.Y != float.MaxValue))
                {
                    // draw start point as small filled ellipse
                    g.FillEllipse(brushResult, new RectangleF(startPt.X - 3, startPt.Y - 3, 6, 6));

                    if ((endPt.X != float.MaxValue) && (endPt.Y != float.MaxValue))
                    {
                        // draw the drawing line
                        g.DrawLine(penResult, startPt, endPt);
                        // draw end point as small filled ellipse
                        g.FillEllipse(brushResult, new RectangleF(endPt.X-3, endPt.Y-3, 6, 6));
                    }
                }
            }
        }

        private float MaxTextLen(Graphics g)
        {
            float fMaxTextLen = 0.0F;
            foreach(IStandardMetric metric in _alMetrics)
            {
                SizeF size = g.MeasureString(metric.ColumnHeader, _font);

                if ( size.Width > fMaxTextLen )
                {
                    fMaxTextLen = size.Width;
                }
            }
            return fMaxTextLen;
        }

        private static double ConvertToDegree(double fAngle)
        {
            double dFactor = (180 / Math.PI);
            return (-(fAngle * dFactor) % 360);
        }

        private static void DrawArrow(Graphics g, double dAngle, PointF position)
        {
            PointF[] pts = new PointF[4];
            pts[0] = new PointF(position.X, position.Y - 2);
            pts[1] = new PointF(position.X + 4, position.Y + 2);
            pts[2] = new PointF(position.X - 4, position.Y + 2);
            pts[3] = pts[0];

            Matrix MatrixRotate = new Matrix();

            // convert to a float angle
            float fAngle = (float)ConvertToDegree(dAngle);
            // rtate the arrow 
            MatrixRotate.RotateAt(360 - (fAngle - 90), position, MatrixOrder.Append);

            // Transform the drawing polygon
            MatrixRotate.TransformPoints(pts);

            Color c = System.Drawing.SystemColors.ControlDarkDark;
            using (SolidBrush myBrush = new SolidBrush(SystemColors.ControlDark))
            {
                using (Pen myPen = new Pen(c))
                {
                    g.FillPolygon(myBrush, pts);
                    g.DrawPolygon(myPen, pts);
                }
            }
        }

        private void DrawCaption(Graphics g, string stCaption, PointF ptEndLine, double dAngleIn)
        {
            // measure the caption size 
            SizeF sizeCaption = g.MeasureString(stCaption, this._font);

            double dAngle = ConvertToDegree(dAngleIn);

            float fDrawXpos = ptEndLine.X - sizeCaption.Width / 2;
            
            float fDrawYpos = ptEndLine.Y;
            if (ptEndLine.Y > 0)
            {
                fDrawYpos += 3;
            }
            else
            {
                fDrawYpos = ptEndLine.Y - sizeCaption.Height - 3;
            }

            if (dAngle > 0 && dAngle <= 90)
            {
                fDrawXpos += (float)(((-dAngle + 90.0) / 10.0) * 5.0);
            }
            else if (dAngle > 90 && dAngle <= 180)
            {
                fDrawXpos -= (float)(((dAngle - 90.0) / 10.0) * 2.5);
            }
            else if (dAngle > 180 && dAngle <= 270)
            {
                fDrawXpos -= (float)(((-dAngle + 270.0) / 10.0) * 2.5);
            }
            else if (dAngle > 270 && dAngle <= 360)
            {
                fDrawXpos += (float)(((dAngle - 270.0) / 10.0) * 4.0);

            }
            // draw the caption
            g.DrawString(stCaption, _font, _brushBlack, new PointF(fDrawXpos, fDrawYpos));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (_bInContextMenu || e.Button == MouseButtons.Left)
            {
                return;
            }

            try
            {
                _bInContextMenu = true;

                //*********************************************************************
                // CONTEXT MENU
                // create new Sandbar context menu
                MenuBar contextMenu = new MenuBar();
                // add root menu
                MenuBarItem root = new MenuBarItem(String.Empty);

                // add print command
                MenuButtonItem it = new MenuButtonItem(Strings.Print);
                it.Tag = "print";
                it.Enabled = true;
                it.BeginGroup = false;
                it.Icon = PRINT_ICON;
                root.Items.Add(it);

                contextMenu.Items.Add(root);

                MenuButtonItem sel = root.Show(this, new Point(e.X, e.Y));
                if (sel == null)
                    return;
                else
                {
                    if (sel.Tag as string == "print")
                    {
                        Print();
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                _bInContextMenu = false;
            }
        }

        private static Color[] s_colorTable = new Color[]
        {
                        Color.Blue,Color.Green,Color.Brown,Color.Gray,Color.SkyBlue,
                        Color.Tomato,Color.Yellow,Color.LawnGreen,Color.Cyan,Color.Gold,
                        Color.Violet,Color.Olive,Color.CadetBlue,Color.Fuchsia,
                        Color.Orange,Color.Lime,Color.DarkKhaki,Color.DeepSkyBlue,
                        Color.MediumSpringGreen,Color.HotPink,Color.LightCoral
        };
        private static readonly Icon PRINT_ICON =
            APEnvironment.Engine.ResourceManager.GetIcon(typeof(StaticAnalysisManager),
            "PELTELOR.ElreVia.StaticAnalysisManager.Resources.Print.ico");

        #region IPrintableObject
       
        /// <summary>
        /// Print the kiviag via printEngine
        /// </summary>
        public void Print()
        {            
            IPrintEngine printEngine = APEnvironment.CreatePrintEngine();
            if (printEngine == null)
                throw new ArgumentNullException("PrintEngine");
            printEngine.Print(this);
        }

        /// <summary>
        /// create the print painter
        /// </summary>
        /// <param name="bSelectionOnly"></param>
        /// <returns>the printpainter</returns>
        public IPrintPainter CreatePrintPainter(bool bSelectionOnly)
        {
            return new KiviatPainter(this);
        }
        
        /// <summary>
        /// returns title 
        /// </summary>
        public string Caption
        {
            get { return PELTELOR.ElreVia.StaticAnalysisManager.Strings.KiviatDiagram; }
        }

        /// <summary>
        /// returns true if selection is allow
        /// </summary>
        /// <returns></returns>
        public bool AllowSelection()
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
   
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KiviatDiagram));
            this.SuspendLayout();
            // 
            // KiviatDiagram
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KiviatDiagram";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.Kiviat_Load);
            this.ResumeLayout(false);

        }
    }

    class KiviatPainter : IPrintPainter
    {
        private KiviatDiagram _kiviat;
        
        /// <summary>
        /// initialize by instance of KiviatDiagram
        /// </summary>
        /// <param name="kiviat"></param>
        public KiviatPainter(KiviatDiagram kiviat)
        {
            _kiviat = kiviat;
        }

        #region IPrintPainter
        /// <summary>
        /// prints the current page 
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pageRect"></param>
        /// <param name="nConsumedHeight"></param>
        /// <returns></returns>        
        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            g.TranslateTransform(pageRect.X, pageRect.Y);
            _kiviat.PaintKiviat(g, pageRect);
            nConsumedHeight = pageRect.Height;

            return false;
        }
        #endregion
    }
} // PELTELOR.ElreVia.StaticAnalysisManager
