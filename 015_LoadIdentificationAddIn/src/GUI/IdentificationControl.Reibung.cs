using System;
using System.Windows.Forms;
using ZedGraph;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Tools;

namespace LoadIdentificationAddIn.GUI
{
    public partial class IdentificationControl : UserControl
    {
        /// <summary>
        /// Entleert und deaktiviert das Reibungsdiagramm
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFrictionDelAll_Click(object sender, EventArgs e)
        {
            #region Reibungsdiagramm entleeren und alle Checkboxen deaktivieren
            GraphPane FrictionChart = chartFriction.GraphPane;                        
            FrictionChart.CurveList.Clear();
            // The next measurement goes into slot 0 again, and the wrap flag is cleared so the
            // slots count as empty.
            CurvesFrictionCounter = 0;
            CurvesFrictionAlleGefuellt = false;
            cBFrictionHide1.Enabled = false;
            cBFrictionHide2.Enabled = false;
            cBFrictionHide3.Enabled = false;
            cBFrictionHide4.Enabled = false;
            cBFrictionHide5.Enabled = false;
            cBFrictionHide6.Enabled = false;
            cBFrictionHide7.Enabled = false;
            cBFrictionHide8.Enabled = false;
            cBFrictionHide9.Enabled = false;
            cBFrictionHide10.Enabled = false;
            // Unchecking raises each CheckedChanged handler, which removes a curve. This runs
            // after CurveList.Clear, so those removals find nothing left to remove.
            cBFrictionHide1.Checked = false;
            cBFrictionHide2.Checked = false;
            cBFrictionHide3.Checked = false;
            cBFrictionHide4.Checked = false;
            cBFrictionHide5.Checked = false;
            cBFrictionHide6.Checked = false;
            cBFrictionHide7.Checked = false;
            cBFrictionHide8.Checked = false;
            cBFrictionHide9.Checked = false;
            cBFrictionHide10.Checked = false;
            // Only the first marker stays visible because slot 1 is the next one to be filled.
            RK_NextFill1.Visible = true;
            RK_NextFill2.Visible = false;
            RK_NextFill3.Visible = false;
            RK_NextFill4.Visible = false;
            RK_NextFill5.Visible = false;
            RK_NextFill6.Visible = false;
            RK_NextFill7.Visible = false;
            RK_NextFill8.Visible = false;
            RK_NextFill9.Visible = false;
            RK_NextFill10.Visible = false;
            textBox2.Text = "1";
            // The tooltips go back to the generic measurement names held in the resources.
            Reibung_toolTip01.SetToolTip(cBFrictionHide1, Properties.Resources.Messung01);
            Reibung_toolTip01.SetToolTip(cBFrictionTorqueHide1, Properties.Resources.Messung01);
            Reibung_toolTip01.SetToolTip(cBFrictionSpeedHide1, Properties.Resources.Messung01);
            Reibung_toolTip02.SetToolTip(cBFrictionHide2, Properties.Resources.Messung02);
            Reibung_toolTip02.SetToolTip(cBFrictionTorqueHide2, Properties.Resources.Messung02);
            Reibung_toolTip02.SetToolTip(cBFrictionSpeedHide2, Properties.Resources.Messung02);
            Reibung_toolTip03.SetToolTip(cBFrictionHide3, Properties.Resources.Messung03);
            Reibung_toolTip03.SetToolTip(cBFrictionTorqueHide3, Properties.Resources.Messung03);
            Reibung_toolTip03.SetToolTip(cBFrictionSpeedHide3, Properties.Resources.Messung03);
            Reibung_toolTip04.SetToolTip(cBFrictionHide4, Properties.Resources.Messung04);
            Reibung_toolTip04.SetToolTip(cBFrictionTorqueHide4, Properties.Resources.Messung04);
            Reibung_toolTip04.SetToolTip(cBFrictionSpeedHide4, Properties.Resources.Messung04);
            Reibung_toolTip05.SetToolTip(cBFrictionHide5, Properties.Resources.Messung05);
            Reibung_toolTip05.SetToolTip(cBFrictionTorqueHide5, Properties.Resources.Messung05);
            Reibung_toolTip05.SetToolTip(cBFrictionSpeedHide5, Properties.Resources.Messung05);
            Reibung_toolTip06.SetToolTip(cBFrictionHide6, Properties.Resources.Messung06);
            Reibung_toolTip06.SetToolTip(cBFrictionTorqueHide6, Properties.Resources.Messung06);
            Reibung_toolTip06.SetToolTip(cBFrictionSpeedHide6, Properties.Resources.Messung06);
            Reibung_toolTip07.SetToolTip(cBFrictionHide7, Properties.Resources.Messung07);
            Reibung_toolTip07.SetToolTip(cBFrictionTorqueHide7, Properties.Resources.Messung07);
            Reibung_toolTip07.SetToolTip(cBFrictionSpeedHide7, Properties.Resources.Messung07);
            Reibung_toolTip08.SetToolTip(cBFrictionHide8, Properties.Resources.Messung08);
            Reibung_toolTip08.SetToolTip(cBFrictionTorqueHide8, Properties.Resources.Messung08);
            Reibung_toolTip08.SetToolTip(cBFrictionSpeedHide8, Properties.Resources.Messung08);
            Reibung_toolTip09.SetToolTip(cBFrictionHide9, Properties.Resources.Messung09);
            Reibung_toolTip09.SetToolTip(cBFrictionTorqueHide9, Properties.Resources.Messung09);
            Reibung_toolTip09.SetToolTip(cBFrictionSpeedHide9, Properties.Resources.Messung09);
            Reibung_toolTip10.SetToolTip(cBFrictionHide10, Properties.Resources.Messung10);
            Reibung_toolTip10.SetToolTip(cBFrictionTorqueHide10, Properties.Resources.Messung10);
            Reibung_toolTip10.SetToolTip(cBFrictionSpeedHide10, Properties.Resources.Messung10);
            tBarFriction.Enabled = false;
            // Setting Value in code does not raise the Scroll event, so this step resets the bar
            // without smoothing anything.
            tBarFriction.Value = 0;
            btnFrictionDelAll.Enabled = false;
            btnFrictionHideAll.Enabled = false;
            btnFrictionSave.Enabled = false;
            // The axes are rescaled for the now empty pane before it is repainted.
            FrictionChart.AxisChange();
            chartFriction.Refresh();
            #endregion
            // Clearing the friction chart also clears the motor speed and torque charts, so all
            // three start empty together.
            SpeedChartDelAll(sender, e);
            TorqueChartDelAll(sender, e);
        }

        /// <summary>
        /// Checkbox für die Friction in der NextFill Sektion anpassen
        /// </summary>
        /// <param name="CurvesFrictionCounter">Curve Position</param>
        /// <param name="dateiname">Dateiname für ToolTip</param>
        private void MessungAktivierenReibung(int CurvesFrictionCounter, string dateiname)
        {
            // Each case fills the three tooltips of one slot, enables and checks that slot's box,
            // and moves the next-fill marker one slot on. Values outside 0 to 9 change nothing.
            switch (CurvesFrictionCounter)
            {
                case 0:
                    Reibung_toolTip01.SetToolTip(cBFrictionHide1, dateiname);
                    Reibung_toolTip01.SetToolTip(cBFrictionTorqueHide1, dateiname);
                    Reibung_toolTip01.SetToolTip(cBFrictionSpeedHide1, dateiname);
                    cBFrictionHide1.Enabled = true;
                    // Setting Checked raises cBFrictionHide1_CheckedChanged just like a user
                    // click.
                    cBFrictionHide1.Checked = true;
                    RK_NextFill1.Visible = false;
                    RK_NextFill2.Visible = true;
                    break;
                case 1:
                    Reibung_toolTip02.SetToolTip(cBFrictionHide2, dateiname);
                    Reibung_toolTip02.SetToolTip(cBFrictionTorqueHide2, dateiname);
                    Reibung_toolTip02.SetToolTip(cBFrictionSpeedHide2, dateiname);
                    cBFrictionHide2.Enabled = true;
                    cBFrictionHide2.Checked = true;
                    RK_NextFill2.Visible = false;
                    RK_NextFill3.Visible = true;
                    break;
                case 2:
                    Reibung_toolTip03.SetToolTip(cBFrictionHide3, dateiname);
                    Reibung_toolTip03.SetToolTip(cBFrictionTorqueHide3, dateiname);
                    Reibung_toolTip03.SetToolTip(cBFrictionSpeedHide3, dateiname);
                    cBFrictionHide3.Enabled = true;
                    cBFrictionHide3.Checked = true;
                    RK_NextFill3.Visible = false;
                    RK_NextFill4.Visible = true;
                    break;
                case 3:
                    Reibung_toolTip04.SetToolTip(cBFrictionHide4, dateiname);
                    Reibung_toolTip04.SetToolTip(cBFrictionTorqueHide4, dateiname);
                    Reibung_toolTip04.SetToolTip(cBFrictionSpeedHide4, dateiname);
                    cBFrictionHide4.Enabled = true;
                    cBFrictionHide4.Checked = true;
                    RK_NextFill4.Visible = false;
                    RK_NextFill5.Visible = true;
                    break;
                case 4:
                    Reibung_toolTip05.SetToolTip(cBFrictionHide5, dateiname);
                    Reibung_toolTip05.SetToolTip(cBFrictionTorqueHide5, dateiname);
                    Reibung_toolTip05.SetToolTip(cBFrictionSpeedHide5, dateiname);
                    cBFrictionHide5.Enabled = true;
                    cBFrictionHide5.Checked = true;
                    RK_NextFill5.Visible = false;
                    RK_NextFill6.Visible = true;
                    break;
                case 5:
                    Reibung_toolTip06.SetToolTip(cBFrictionHide6, dateiname);
                    Reibung_toolTip06.SetToolTip(cBFrictionTorqueHide6, dateiname);
                    Reibung_toolTip06.SetToolTip(cBFrictionSpeedHide6, dateiname);
                    cBFrictionHide6.Enabled = true;
                    cBFrictionHide6.Checked = true;
                    RK_NextFill6.Visible = false;
                    RK_NextFill7.Visible = true;
                    break;
                case 6:
                    Reibung_toolTip07.SetToolTip(cBFrictionHide7, dateiname);
                    Reibung_toolTip07.SetToolTip(cBFrictionTorqueHide7, dateiname);
                    Reibung_toolTip07.SetToolTip(cBFrictionSpeedHide7, dateiname);
                    cBFrictionHide7.Enabled = true;
                    cBFrictionHide7.Checked = true;
                    RK_NextFill7.Visible = false;
                    RK_NextFill8.Visible = true;
                    break;
                case 7:
                    Reibung_toolTip08.SetToolTip(cBFrictionHide8, dateiname);
                    Reibung_toolTip08.SetToolTip(cBFrictionTorqueHide8, dateiname);
                    Reibung_toolTip08.SetToolTip(cBFrictionSpeedHide8, dateiname);
                    cBFrictionHide8.Enabled = true;
                    cBFrictionHide8.Checked = true;
                    RK_NextFill8.Visible = false;
                    RK_NextFill9.Visible = true;
                    break;
                case 8:
                    Reibung_toolTip09.SetToolTip(cBFrictionHide9, dateiname);
                    Reibung_toolTip09.SetToolTip(cBFrictionTorqueHide9, dateiname);
                    Reibung_toolTip09.SetToolTip(cBFrictionSpeedHide9, dateiname);
                    cBFrictionHide9.Enabled = true;
                    cBFrictionHide9.Checked = true;
                    RK_NextFill9.Visible = false;
                    RK_NextFill10.Visible = true;
                    break;
                case 9:
                    Reibung_toolTip10.SetToolTip(cBFrictionHide10, dateiname);
                    Reibung_toolTip10.SetToolTip(cBFrictionTorqueHide10, dateiname);
                    Reibung_toolTip10.SetToolTip(cBFrictionSpeedHide10, dateiname);
                    cBFrictionHide10.Enabled = true;
                    cBFrictionHide10.Checked = true;
                    RK_NextFill10.Visible = false;
                    // The last slot points the next-fill marker back to slot 1, which matches the
                    // counter's wrap to 0 in DrawFrictionChart.
                    RK_NextFill1.Visible = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Tooltip bei MoE-Laden, KE Rückdaten und Speichern
        /// </summary>
        /// <param name="CurvesCounter">Derzeitige Position der Kurve im Diagramm</param>
        /// <param name="dateiname">Dateiname</param>
        private void SetzeToolTipReibung(int CurvesCounter, string dateiname)
        {
            // Only the tooltips change here; box states and markers stay as they are. With no
            // default case, values outside 0 to 9 are ignored.
            switch (CurvesCounter)
            {
                case 0:
                    Reibung_toolTip01.SetToolTip(cBFrictionHide1, dateiname);
                    Reibung_toolTip01.SetToolTip(cBFrictionTorqueHide1, dateiname);
                    Reibung_toolTip01.SetToolTip(cBFrictionSpeedHide1, dateiname);
                    break;
                case 1:
                    Reibung_toolTip02.SetToolTip(cBFrictionHide2, dateiname);
                    Reibung_toolTip02.SetToolTip(cBFrictionTorqueHide2, dateiname);
                    Reibung_toolTip02.SetToolTip(cBFrictionSpeedHide2, dateiname);
                    break;
                case 2:
                    Reibung_toolTip03.SetToolTip(cBFrictionHide3, dateiname);
                    Reibung_toolTip03.SetToolTip(cBFrictionTorqueHide3, dateiname);
                    Reibung_toolTip03.SetToolTip(cBFrictionSpeedHide3, dateiname);
                    break;
                case 3:
                    Reibung_toolTip04.SetToolTip(cBFrictionHide4, dateiname);
                    Reibung_toolTip04.SetToolTip(cBFrictionTorqueHide4, dateiname);
                    Reibung_toolTip04.SetToolTip(cBFrictionSpeedHide4, dateiname);
                    break;
                case 4:
                    Reibung_toolTip05.SetToolTip(cBFrictionHide5, dateiname);
                    Reibung_toolTip05.SetToolTip(cBFrictionTorqueHide5, dateiname);
                    Reibung_toolTip05.SetToolTip(cBFrictionSpeedHide5, dateiname);
                    break;
                case 5:
                    Reibung_toolTip06.SetToolTip(cBFrictionHide6, dateiname);
                    Reibung_toolTip06.SetToolTip(cBFrictionTorqueHide6, dateiname);
                    Reibung_toolTip06.SetToolTip(cBFrictionSpeedHide6, dateiname);
                    break;
                case 6:
                    Reibung_toolTip07.SetToolTip(cBFrictionHide7, dateiname);
                    Reibung_toolTip07.SetToolTip(cBFrictionTorqueHide7, dateiname);
                    Reibung_toolTip07.SetToolTip(cBFrictionSpeedHide7, dateiname);
                    break;
                case 7:
                    Reibung_toolTip08.SetToolTip(cBFrictionHide8, dateiname);
                    Reibung_toolTip08.SetToolTip(cBFrictionTorqueHide8, dateiname);
                    Reibung_toolTip08.SetToolTip(cBFrictionSpeedHide8, dateiname);
                    break;
                case 8:
                    Reibung_toolTip09.SetToolTip(cBFrictionHide9, dateiname);
                    Reibung_toolTip09.SetToolTip(cBFrictionTorqueHide9, dateiname);
                    Reibung_toolTip09.SetToolTip(cBFrictionSpeedHide9, dateiname);
                    break;
                case 9:
                    Reibung_toolTip10.SetToolTip(cBFrictionHide10, dateiname);
                    Reibung_toolTip10.SetToolTip(cBFrictionTorqueHide10, dateiname);
                    Reibung_toolTip10.SetToolTip(cBFrictionSpeedHide10, dateiname);
                    break;
            }
        }

        /// <summary>
        /// Diagramm um Messergebniss der Friction erweitern
        /// </summary>
        /// <param name="data">Dataset welches im Filtersetting überarbeitet wurden</param>
        private void DrawFrictionChart(AnalysisResultInertia data)
        {
            // Once a curve exists, the buttons for clearing, hiding and saving and the smoothing
            // bar become usable.
            btnFrictionSave.Enabled = true;
            btnFrictionDelAll.Enabled = true;
            btnFrictionHideAll.Enabled = true;
            tBarFriction.Enabled = true;
            GraphPane FrictionChart = chartFriction.GraphPane;

            //create Curve from FrictionSpeed and FrictionTorque
            FrictionChart.CurveList.Remove(CurvesFriction[CurvesFrictionCounter]);
            // The counter is the slot index 0 to 9, so the new curve takes the same slot, label
            // number and colour as the curve it replaces, and the old curve is removed first.
            // Example: with the counter at 3, the curve is labelled with suffix "4" and drawn in
            // ChartColours[3].
            CurvesFriction[CurvesFrictionCounter] = FrictionChart.AddCurve(Properties.Resources.Reibmoment + (CurvesFrictionCounter + 1).ToString(), data.FrictionSpeed, data.FrictionTorque, ChartColours[CurvesFrictionCounter % 10]);
            // Each AddCurve creates a new item with the default symbol size, so the symbols must
            // be shrunk to a tenth again every time.
            CurvesFriction[CurvesFrictionCounter].Symbol.Size /= 10;
            // A copy of the unsmoothed data is kept per slot. Smoothing and re-showing always
            // start from these raw values, so repeated trackbar moves never smooth already
            // smoothed data.
            CurvesFrictionData[CurvesFrictionCounter] = new AnalysisResultInertia(data);
            // The tooltip shows the generic resource name plus the 1-based slot number, not a file
            // name.
            string dateiname = Properties.Resources.MessungXX + " " + Convert.ToString(CurvesFrictionCounter + 1);
            // This runs after AddCurve on purpose. Checking the box raises CheckedChanged, and
            // cBFrictionHide then finds the curve already in CurveList and adds nothing. Calling
            // it before AddCurve would let the handler draw a second copy from the data held for
            // the old slot and reset the smoothing bar.
            MessungAktivierenReibung(CurvesFrictionCounter, dateiname);

            // After the tenth measurement the counter wraps to 0 and the flag records that every
            // slot has been used. From then on, each new measurement overwrites the oldest slot.
            CurvesFrictionCounter++;
            if (CurvesFrictionCounter > 9)
            {
                CurvesFrictionCounter = 0;
                CurvesFrictionAlleGefuellt = true;
            }

            FrictionChart.AxisChange();
        }

        /// <summary>
        /// SmoothCurve für Reibungsdiagramm anwenden
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tBarFriction_Scroll(object sender, EventArgs e)
        {
            SmoothCurveFriction();
        }

        /// <summary>
        /// Filter für alle Messungen im Reibungsdiagramm holen
        /// </summary>
        private void SmoothCurveFriction()
        {
            int i;
            GraphPane FrictionChart = chartFriction.GraphPane;
            AnalysisResultInertia[] data = CurvesFrictionData;
            // Only filled slots are processed (all ten once the counter has wrapped), and slots
            // whose box is unchecked are skipped, so hidden curves stay hidden.
            for (i = 0; i < (CurvesFrictionAlleGefuellt ? 10 : CurvesFrictionCounter); i++)
            {
                if (i == 0 && !cBFrictionHide1.Checked)
                {
                    continue;
                }
                if ((i == 1 && !cBFrictionHide2.Checked) || (i == 2 && !cBFrictionHide3.Checked) ||
                (i == 3 && !cBFrictionHide4.Checked) || (i == 4 && !cBFrictionHide5.Checked) ||
                (i == 5 && !cBFrictionHide6.Checked) || (i == 6 && !cBFrictionHide7.Checked) ||
                (i == 7 && !cBFrictionHide8.Checked) || (i == 8 && !cBFrictionHide9.Checked) ||
                (i == 9 && !cBFrictionHide10.Checked))
                {
                    continue;
                }
                double[] xVals = data[i].FrictionSpeed;
                double[] yVals = data[i].FrictionTorque;
                //Smooth Y Achsisen werte
                yVals = SignalTransformation.Smooth(yVals, tBarFriction.Value);

                //Neue Kurve vom geglätteten Kurven werten erstellen
                FrictionChart.CurveList.Remove(CurvesFriction[i]);
                // The curve is rebuilt under the same label and colour, so the legend entry keeps
                // its place and meaning.
                CurvesFriction[i] = FrictionChart.AddCurve(Properties.Resources.Reibmoment + (i + 1).ToString(), xVals, yVals, ChartColours[i % 10]);
                CurvesFriction[i].Symbol.Size /= 10;
                // Axes are recalculated and the chart repainted inside the loop, once for each
                // replaced curve.
                FrictionChart.AxisChange();
                chartFriction.Refresh();
            }
        }

        /// <summary>
        /// Friction Charts ein oder ausblenden
        /// </summary>
        /// <param name="position"></param>
        private void cBFrictionHide(object sender, EventArgs e, int position, bool check)
        {
            GraphPane FrictionChart = chartFriction.GraphPane;
            AnalysisResultInertia[] data = CurvesFrictionData;
            if (check)
            {
                // This prevents a second copy if the slot's curve is already shown.
                if (!(FrictionChart.CurveList.Contains(CurvesFriction[position])))
                {
                    // A re-added curve is drawn from raw data, so the smoothing bar goes back to 0
                    // to match what is shown.
                    tBarFriction.Value = 0;
                    // The data of a slot that has never been filled has no torque array, so
                    // checking it adds nothing.
                    if (data[position].FrictionTorque != null)
                    {
                        //Sets xVals and yVals with curve values
                        double[] xVals = data[position].FrictionSpeed;
                        double[] yVals = data[position].FrictionTorque;
                        CurvesFriction[position] = FrictionChart.AddCurve(Properties.Resources.Reibmoment + (position + 1).ToString(), xVals, yVals, ChartColours[position % 10]);
                        CurvesFriction[position].Symbol.Size /= 10;
                        FrictionChart.AxisChange();
                        chartFriction.Refresh();
                    }
                }
            }
            else
            {
                // Hiding only removes the curve from the chart. Its data stays in
                // CurvesFrictionData, so checking the box again restores the raw curve.
                FrictionChart.CurveList.Remove(CurvesFriction[position]);
                FrictionChart.AxisChange();
                chartFriction.Refresh();
            }
        }

        private void cBFrictionHide1_CheckedChanged(object sender, EventArgs e)
        {
            bool check = cBFrictionHide1.Checked;
            cBFrictionHide(sender, e, 0, check);
        }
        private void cBFrictionHide2_CheckedChanged(object sender, EventArgs e)
        {
            bool check = cBFrictionHide2.Checked;
            cBFrictionHide(sender, e, 1, check);
        }
        private void cBFrictionHide3_CheckedChanged(object sender, EventArgs e)
        {
            bool check = cBFrictionHide3.Checked;
            cBFrictionHide(sender, e, 2, check);
        }
        private void cBFrictionHide4_CheckedChanged(object sender, EventArgs e)
        {
            bool check = cBFrictionHide4.Checked;
            cBFrictionHide(sender, e, 3, check);
        }
        private void cBFrictionHide5_CheckedChanged(object sender, EventArgs e)
        {
            bool check = cBFrictionHide5.Checked;
            cBFrictionHide(sender, e, 4, check);
        }
        private void cBFrictionHide6_CheckedChanged(object sender, EventArgs e)
        {
            bool check = cBFrictionHide6.Checked;
            cBFrictionHide(sender, e, 5, check);
        }
        private void cBFrictionHide7_CheckedChanged(object sender, EventArgs e)
        {
            bool check = cBFrictionHide7.Checked;
            cBFrictionHide(sender, e, 6, check);
        }
        private void cBFrictionHide8_CheckedChanged(object sender, EventArgs e)
        {
            bool check = cBFrictionHide8.Checked;
            cBFrictionHide(sender, e, 7, check);
        }
        private void cBFrictionHide9_CheckedChanged(object sender, EventArgs e)
        {
            bool check = cBFrictionHide9.Checked;
            cBFrictionHide(sender, e, 8, check);
        }
        private void cBFrictionHide10_CheckedChanged(object sender, EventArgs e)
        {
            bool check = cBFrictionHide10.Checked;
            cBFrictionHide(sender, e, 9, check);
        }

        /// <summary>
        /// Button Hide CheckBoxes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFrictionHideAll_Click(object sender, EventArgs e)
        {
            // Each assignment raises that box's handler, which removes the curve but keeps its
            // data, so checking a box again restores it.
            cBFrictionHide1.Checked = false;
            cBFrictionHide2.Checked = false;
            cBFrictionHide3.Checked = false;
            cBFrictionHide4.Checked = false;
            cBFrictionHide5.Checked = false;
            cBFrictionHide6.Checked = false;
            cBFrictionHide7.Checked = false;
            cBFrictionHide8.Checked = false;
            cBFrictionHide9.Checked = false;
            cBFrictionHide10.Checked = false;
        }
    }
}
