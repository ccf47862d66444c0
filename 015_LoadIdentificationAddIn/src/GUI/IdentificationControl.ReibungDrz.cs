using System;
using System.Windows.Forms;
using ZedGraph;
using LoadIdentificationAddIn.Tools;

namespace LoadIdentificationAddIn.GUI
{
    public partial class IdentificationControl : UserControl
    {
        /// <summary>
        /// Zeichnet die Standarddaten des DrzChart Diagrams.
        /// </summary>
        private void InitialiseMotorSpeedChart()
        {
            // Clearing and smoothing stay disabled until the first speed curve is drawn.
            btnSpeedDelAll.Enabled = false;
            tBarSpeed.Enabled = false;
            GraphPane MotorSpeedChart = chartMotorSpeed.GraphPane;

            MotorSpeedChart.Title.Text = Properties.Resources.Titel_Drehzahl;
            MotorSpeedChart.XAxis.Title.Text = Properties.Resources.Zeit_s;
            MotorSpeedChart.YAxis.Title.Text = Properties.Resources.Motorgeschwindigkeit_rpm;
            // Margin and font scaling apply only to this pane. Scale labels drop to half size and
            // axis titles to three quarters.
            MotorSpeedChart.Margin.All = 8;

            MotorSpeedChart.XAxis.Scale.FontSpec.Size *= .5f;
            MotorSpeedChart.YAxis.Scale.FontSpec.Size *= .5f;
            MotorSpeedChart.XAxis.Title.FontSpec.Size *= .75f;
            MotorSpeedChart.YAxis.Title.FontSpec.Size *= .75f;
            MotorSpeedChart.XAxis.MajorGrid.IsVisible = true;
            MotorSpeedChart.YAxis.MajorGrid.IsVisible = true;
        }

        private void SpeedChartDelAll(object sender, EventArgs e)
        {
            #region Motordrehzahldiagramm entleeren und alle Checkboxen deaktivieren
            GraphPane MotorSpeedChart = chartMotorSpeed.GraphPane;
            MotorSpeedChart.CurveList.Clear();
            // The next speed measurement goes into slot 0 again. There is no wrap flag to reset
            // for this chart.
            CurvesSpeedCharts = 0;
            cBFrictionSpeedHide1.Enabled = false;
            cBFrictionSpeedHide2.Enabled = false;
            cBFrictionSpeedHide3.Enabled = false;
            cBFrictionSpeedHide4.Enabled = false;
            cBFrictionSpeedHide5.Enabled = false;
            cBFrictionSpeedHide6.Enabled = false;
            cBFrictionSpeedHide7.Enabled = false;
            cBFrictionSpeedHide8.Enabled = false;
            cBFrictionSpeedHide9.Enabled = false;
            cBFrictionSpeedHide10.Enabled = false;
            // Unchecking raises each box's handler while the curve list is already empty.
            cBFrictionSpeedHide1.Checked = false;
            cBFrictionSpeedHide2.Checked = false;
            cBFrictionSpeedHide3.Checked = false;
            cBFrictionSpeedHide4.Checked = false;
            cBFrictionSpeedHide5.Checked = false;
            cBFrictionSpeedHide6.Checked = false;
            cBFrictionSpeedHide7.Checked = false;
            cBFrictionSpeedHide8.Checked = false;
            cBFrictionSpeedHide9.Checked = false;
            cBFrictionSpeedHide10.Checked = false;
            tBarSpeed.Enabled = false;
            // Setting Value in code does not raise Scroll, so no smoothing runs during the reset.
            tBarSpeed.Value = 0;
            btnSpeedDelAll.Enabled = false;
            MotorSpeedChart.AxisChange();
            chartMotorSpeed.Refresh();
            #endregion
        }

        /// <summary>
        /// Each case enables and checks the speed box of one slot. Values outside 0 to 9 leave all
        /// boxes unchanged.
        /// </summary>
        private void MessungAktivierenReibungDrz(int CurvesCounter)
        {
            switch (CurvesCounter)
            {
                case 0:
                    cBFrictionSpeedHide1.Enabled = true;
                    cBFrictionSpeedHide1.Checked = true;
                    break;
                case 1:
                    cBFrictionSpeedHide2.Enabled = true;
                    cBFrictionSpeedHide2.Checked = true;
                    break;
                case 2:
                    cBFrictionSpeedHide3.Enabled = true;
                    cBFrictionSpeedHide3.Checked = true;
                    break;
                case 3:
                    cBFrictionSpeedHide4.Enabled = true;
                    cBFrictionSpeedHide4.Checked = true;
                    break;
                case 4:
                    cBFrictionSpeedHide5.Enabled = true;
                    cBFrictionSpeedHide5.Checked = true;
                    break;
                case 5:
                    cBFrictionSpeedHide6.Enabled = true;
                    cBFrictionSpeedHide6.Checked = true;
                    break;
                case 6:
                    cBFrictionSpeedHide7.Enabled = true;
                    cBFrictionSpeedHide7.Checked = true;
                    break;
                case 7:
                    cBFrictionSpeedHide8.Enabled = true;
                    cBFrictionSpeedHide8.Checked = true;
                    break;
                case 8:
                    cBFrictionSpeedHide9.Enabled = true;
                    cBFrictionSpeedHide9.Checked = true;
                    break;
                case 9:
                    cBFrictionSpeedHide10.Enabled = true;
                    cBFrictionSpeedHide10.Checked = true;
                    break;
                default:
                    break;
            }
        }

        private void DrawMotorSpeedChart(double[] time, double[] speed)
        {
            btnSpeedDelAll.Enabled = true;
            tBarSpeed.Enabled = true;
            GraphPane MotorSpeedChart = chartMotorSpeed.GraphPane;
            // The slot's old curve is removed first, so after the counter wraps, a new measurement
            // replaces the oldest one instead of adding an eleventh.
            MotorSpeedChart.CurveList.Remove(CurvesSpeed[CurvesSpeedCharts]);
            CurvesSpeed[CurvesSpeedCharts] = MotorSpeedChart.AddCurve(Properties.Resources.Motordrehzahl + (CurvesSpeedCharts + 1).ToString(), time, speed, ChartColours[CurvesSpeedCharts % 10]);
            CurvesSpeed[CurvesSpeedCharts].Symbol.Size /= 10;
            // The unsmoothed arrays are kept per slot as the source for later smoothing. They are
            // stored by reference, not copied.
            CurvesSpeedTime[CurvesSpeedCharts] = time;
            CurvesSpeedSpeed[CurvesSpeedCharts] = speed;
            MessungAktivierenReibungDrz(CurvesSpeedCharts);
            CurvesSpeedCharts++;
            // After slot 10 the counter wraps to 0, and the next measurement overwrites slot 1.
            if (CurvesSpeedCharts > 9)
            {
                CurvesSpeedCharts = 0;
            }
            MotorSpeedChart.AxisChange();
        }

        private void tBarSpeed_Scroll(object sender, EventArgs e)
        {
            SmoothCurveSpeed();
        }

        private void SmoothCurveSpeed()
        {
            int i;
            GraphPane MotorSpeedChart = chartMotorSpeed.GraphPane;
            for (i = 0; i < CurvesFrictionCounter; i++)
            {
                if (i == 0 && !cBFrictionSpeedHide1.Checked)
                {
                    continue;
                }
                if ((i == 1 && !cBFrictionSpeedHide2.Checked) || (i == 2 && !cBFrictionSpeedHide3.Checked) ||
                (i == 3 && !cBFrictionSpeedHide4.Checked) || (i == 4 && !cBFrictionSpeedHide5.Checked) ||
                (i == 5 && !cBFrictionSpeedHide6.Checked) || (i == 6 && !cBFrictionSpeedHide7.Checked) ||
                (i == 7 && !cBFrictionSpeedHide8.Checked) || (i == 8 && !cBFrictionSpeedHide9.Checked) ||
                (i == 9 && !cBFrictionSpeedHide10.Checked))
                {
                    continue;
                }

                double[] xVals = CurvesSpeedTime[i];
                double[] yVals = CurvesSpeedSpeed[i];
                //Smooth Y Achsisen werte
                yVals = SignalTransformation.Smooth(yVals, tBarSpeed.Value);

                //Neue Kurve vom geglätteten Kurven werten erstellen
                MotorSpeedChart.CurveList.Remove(CurvesSpeed[i]);
                // The curve is rebuilt under the same label and colour as its slot, and the
                // symbols are shrunk again because AddCurve creates a new item.
                CurvesSpeed[i] = MotorSpeedChart.AddCurve(Properties.Resources.Motordrehzahl + (i + 1).ToString(), xVals, yVals, ChartColours[i % 10]);
                CurvesSpeed[i].Symbol.Size /= 10;
                MotorSpeedChart.AxisChange();
                chartMotorSpeed.Refresh();
            }
        }
    }
}
