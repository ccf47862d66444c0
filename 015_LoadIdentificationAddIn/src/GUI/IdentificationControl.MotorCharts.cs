/*
 * Drives the ZedGraph panes for motor speed, motor torque, motor current over time and the current
 * frequency spectrum. Each time chart holds up to ten curves in slot arrays indexed 0 to 9, and
 * keeps the raw data for each slot beside them so a curve can be hidden, shown again or smoothed
 * from its original values. A draw method writes into the slot its counter points at, wrapping
 * from 9 back to 0, and then enables and checks the matching checkbox. That checkbox's
 * CheckedChanged handler adds or removes the curve on the pane. Trackbar scrolls re-smooth the
 * checked curves, and the DelAll methods clear a pane and reset its counter, checkboxes and
 * trackbar.
 */
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using System;
using System.Windows.Forms;
using LoadIdentificationAddIn.Properties;
using ZedGraph;
using System.Drawing;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Tools;

namespace LoadIdentificationAddIn.GUI
{

    public partial class IdentificationControl : UserControl, IAddInControl
    {
        /// <summary>
        /// Shows or hides the speed curve in slot position (0 to 9), following the state of the
        /// checkbox. It is shared by the ten cBFrictionSpeedHide CheckedChanged handlers; sender
        /// and e are passed through but never read. Showing rebuilds the curve from the stored raw
        /// arrays CurvesSpeedTime and CurvesSpeedSpeed, so the re-shown curve is always unsmoothed.
        /// </summary>
        private void cBFrictionSpeedHide(object sender, EventArgs e, int position, bool check)
        {
            GraphPane Pane = chartMotorSpeed.GraphPane;
            if (check == true)
            {
                // The Contains test stops a second copy of the curve from being added when the box
                // is checked while its curve is still on the pane.
                if (Pane.CurveList.Contains(CurvesSpeed[position]) == false)
                {

                    // The curve about to be added is built from raw data, so the smoothing
                    // trackbar is put back to 0 to match what is drawn.
                    tBarSpeed.Value = 0;
                    // A slot that never received data still holds null arrays; checking its box
                    // then changes nothing on the chart.
                    if (CurvesSpeedSpeed[position] != null)
                    {
                        double[] time = CurvesSpeedTime[position];
                        double[] speed = CurvesSpeedSpeed[position];
                        // The legend label uses the slot number plus one, and the colour is picked
                        // by slot. For example, position 3 gets the label suffix "4" and
                        // ChartColours[3].
                        CurvesSpeed[position] = Pane.AddCurve(Resources.Motordrehzahl + (position + 1).ToString(), time, speed, ChartColours[position % 10]);
                        // Shrinks the default point symbol to a tenth of its size, so dense
                        // measurement data reads as a line rather than as markers.
                        CurvesSpeed[position].Symbol.Size /= 10;

                        // AxisChange recomputes the axis ranges from the curves now in the list,
                        // and Refresh repaints the control. Without AxisChange the scales would
                        // keep the range of the previous curve set.
                        Pane.AxisChange();
                        chartMotorSpeed.Refresh();
                    }
                }
            }
            else
            {
                // Hiding only takes the curve off the pane. The arrays in CurvesSpeedTime and
                // CurvesSpeedSpeed stay, so checking the box again restores the curve.
                Pane.CurveList.Remove(CurvesSpeed[position]);

                Pane.AxisChange();
                chartMotorSpeed.Refresh();
            };
        }

        /// <summary>
        /// Checkbox N maps to slot N-1; the nine handlers below follow the same pattern up to box
        /// 10 and slot 9.
        /// </summary>
        private void cBFrictionSpeedHide1_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionSpeedHide1.Checked;
            cBFrictionSpeedHide(sender, e, 0, checkstate);
        }

        private void cBFrictionSpeedHide2_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionSpeedHide2.Checked;
            cBFrictionSpeedHide(sender, e, 1, checkstate);
        }

        private void cBFrictionSpeedHide3_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionSpeedHide3.Checked;
            cBFrictionSpeedHide(sender, e, 2, checkstate);
        }
        private void cBFrictionSpeedHide4_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionSpeedHide4.Checked;
            cBFrictionSpeedHide(sender, e, 3, checkstate);
        }

        private void cBFrictionSpeedHide5_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionSpeedHide5.Checked;
            cBFrictionSpeedHide(sender, e, 4, checkstate);
        }

        private void cBFrictionSpeedHide6_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionSpeedHide6.Checked;
            cBFrictionSpeedHide(sender, e, 5, checkstate);
        }

        private void cBFrictionSpeedHide7_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionSpeedHide7.Checked;
            cBFrictionSpeedHide(sender, e, 6, checkstate);
        }

        private void cBFrictionSpeedHide8_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionSpeedHide8.Checked;
            cBFrictionSpeedHide(sender, e, 7, checkstate);
        }

        private void cBFrictionSpeedHide9_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionSpeedHide9.Checked;
            cBFrictionSpeedHide(sender, e, 8, checkstate);
        }

        private void cBFrictionSpeedHide10_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionSpeedHide10.Checked;
            cBFrictionSpeedHide(sender, e, 9, checkstate);
        }

        /// <summary>
        /// Hides every speed curve by unchecking all ten boxes. In WinForms each change of Checked
        /// from true to false raises CheckedChanged, so each box's handler removes its own curve;
        /// boxes already unchecked raise nothing. Stored data is kept.
        /// </summary>
        private void btnSpeedDelAll_Click(object sender, EventArgs e)
        {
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
        }

        /// <summary>
        /// Sets up the empty torque pane. The delete button and smoothing trackbar start disabled
        /// because there is no curve to act on yet; DrawMotorTorqueChart enables them.
        /// </summary>
        private void InitialiseMotorTorqueChart()
        {
            btnTorqueDelAll.Enabled = false;
            tBarTorque.Enabled = false;
            GraphPane Pane = chartMotorTorque.GraphPane;
            // Set the titles and axis labels
            Pane.Title.Text = Resources.Ueberschrift_Moment;
            Pane.XAxis.Title.Text = Resources.Zeit_s;
            Pane.YAxis.Title.Text = Resources.Drehmoment + " [Nm]";
            // Align the margins
            Pane.Margin.All = 8;
            // Reduce the axis font sizes to make them more legible
            Pane.XAxis.Scale.FontSpec.Size *= 0.5f;
            // The font sizes are scaled from their current values, so running this setup a second
            // time on the same pane would shrink them again.
            Pane.YAxis.Scale.FontSpec.Size *= 0.5f;
            Pane.XAxis.Title.FontSpec.Size *= 0.75f;
            Pane.YAxis.Title.FontSpec.Size *= 0.75f;
            Pane.XAxis.MajorGrid.IsVisible = true;
            Pane.YAxis.MajorGrid.IsVisible = true;
        }
        /// <summary>
        /// Removes every torque curve and returns the torque chart to its starting state. Its
        /// (sender, e) signature lets it serve as an event handler.
        /// </summary>
        private void TorqueChartDelAll(object sender, EventArgs e)
        {
            GraphPane Pane = chartMotorTorque.GraphPane;
            Pane.CurveList.Clear();
            // Resetting the slot counter makes the next DrawMotorTorqueChart call write to slot 0
            // again. The arrays in CurvesTorqueTime and CurvesTorqueTorque are left as they are
            // until later draws overwrite them.
            CurvesTorqueCharts = 0;
            // The checkboxes are disabled first, so none can be toggled until a new curve is drawn
            // into its slot.
            cBFrictionTorqueHide1.Enabled = false;
            cBFrictionTorqueHide2.Enabled = false;
            cBFrictionTorqueHide3.Enabled = false;
            cBFrictionTorqueHide4.Enabled = false;
            cBFrictionTorqueHide5.Enabled = false;
            cBFrictionTorqueHide6.Enabled = false;
            cBFrictionTorqueHide7.Enabled = false;
            cBFrictionTorqueHide8.Enabled = false;
            cBFrictionTorqueHide9.Enabled = false;
            cBFrictionTorqueHide10.Enabled = false;

            // Unchecking raises CheckedChanged for each box that was checked. cBFrictionTorqueHide
            // then removes curves that are no longer in the already cleared list, which leaves the
            // list empty.
            cBFrictionTorqueHide1.Checked = false;
            cBFrictionTorqueHide2.Checked = false;
            cBFrictionTorqueHide3.Checked = false;
            cBFrictionTorqueHide4.Checked = false;
            cBFrictionTorqueHide5.Checked = false;
            cBFrictionTorqueHide6.Checked = false;
            cBFrictionTorqueHide7.Checked = false;
            cBFrictionTorqueHide8.Checked = false;
            cBFrictionTorqueHide9.Checked = false;
            cBFrictionTorqueHide10.Checked = false;

            tBarTorque.Enabled = false;
            tBarTorque.Value = 0;
            btnTorqueDelAll.Enabled = false;

            Pane.AxisChange();
            chartMotorTorque.Refresh();
        }

        /// <summary>
        /// Enables and checks the torque checkbox that belongs to slot CurvesCounter. Counter
        /// values outside 0 to 9 match no case and change nothing.
        /// </summary>
        private void MessungAktivierenReibungTrq(int CurvesCounter)
        {
            switch (CurvesCounter)
            {
                case 0:
                    {
                        cBFrictionTorqueHide1.Enabled = true;
                        // Checking raises CheckedChanged, which calls cBFrictionTorqueHide. The
                        // curve was just added, so its Contains test is true and nothing is
                        // duplicated. If the box was already checked, as when a wrapped slot is
                        // reused, no event fires at all.
                        cBFrictionTorqueHide1.Checked = true;
                        break;
                    }
                case 1:
                    {
                        cBFrictionTorqueHide2.Enabled = true;
                        cBFrictionTorqueHide2.Checked = true;
                        break;
                    }
                case 2:
                    {
                       cBFrictionTorqueHide3.Enabled = true;
                       cBFrictionTorqueHide3.Checked = true;
                       break;
                    }
                case 3:
                    {
                        cBFrictionTorqueHide4.Enabled = true;
                        cBFrictionTorqueHide4.Checked = true;
                        break;
                    }
                case 4:
                    {
                        cBFrictionTorqueHide5.Enabled = true;
                        cBFrictionTorqueHide5.Checked = true;
                        break;
                    }
                case 5:
                    {
                        cBFrictionTorqueHide6.Enabled = true;
                        cBFrictionTorqueHide6.Checked = true;
                        break;
                    }
                case 6:
                    {
                        cBFrictionTorqueHide7.Enabled = true;
                        cBFrictionTorqueHide7.Checked = true;
                        break;
                    }
                case 7:
                    {
                        cBFrictionTorqueHide8.Enabled = true;
                        cBFrictionTorqueHide8.Checked = true;
                        break;
                    }
                case 8:
                    {
                        cBFrictionTorqueHide9.Enabled = true;
                        cBFrictionTorqueHide9.Checked = true;
                        break;
                    }
                case 9:
                    {
                        cBFrictionTorqueHide10.Enabled = true;
                        cBFrictionTorqueHide10.Checked = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Adds a torque curve in the ring slot CurvesTorqueCharts and advances the slot. It
        /// enables the delete button and trackbar, stores the raw arrays for later hiding or
        /// smoothing, and activates the slot's checkbox.
        /// </summary>
        private void DrawMotorTorqueChart(double[] time, double[] torque)
        {
            btnTorqueDelAll.Enabled = true;
            tBarTorque.Enabled = true;
            GraphPane Pane = chartMotorTorque.GraphPane;
            // Takes any earlier curve in this slot off the pane first. Once the counter has
            // wrapped, the new measurement then replaces the oldest one instead of leaving an
            // unreferenced curve on the chart.
            Pane.CurveList.Remove(CurvesTorque[CurvesTorqueCharts]);
            CurvesTorque[CurvesTorqueCharts] = Pane.AddCurve("Motordrehmoment " + (CurvesTorqueCharts + 1).ToString(), time, torque, ChartColours[CurvesTorqueCharts % 10]);
            CurvesTorque[CurvesTorqueCharts].Symbol.Size /= 10;
            // The raw arrays are saved per slot so that later smoothing and re-showing always
            // start from the unsmoothed values.
            CurvesTorqueTime[CurvesTorqueCharts] = time;
            CurvesTorqueTorque[CurvesTorqueCharts] = torque;

            // This has to run after the curve is added and its data is stored. Otherwise the
            // checkbox handler would find no curve on the pane and add one from the slot's old
            // data, and the new curve would then sit beside it.
            MessungAktivierenReibungTrq(CurvesTorqueCharts);
            // Worked example: the tenth call fills slot 9 and the counter becomes 10, which resets
            // it to 0, so the eleventh call replaces the curve labelled "Motordrehmoment 1".
            CurvesTorqueCharts++;
            if (CurvesTorqueCharts > 9)
            {
                CurvesTorqueCharts = 0;
            }
            Pane.AxisChange();
        }

        /// <summary>
        /// Moving the torque trackbar re-draws the checked torque curves with the new smoothing
        /// value.
        /// </summary>
        private void tBarTorque_Scroll(object sender, EventArgs e)
        {
            SmoothCurveTorque();
        }

        /// <summary>
        /// Rebuilds each checked torque curve from its raw stored data, smoothed with the trackbar
        /// value. It covers slot indices below CurvesFrictionCounter. Unchecked slots are skipped
        /// so that smoothing never brings a hidden curve back onto the pane.
        /// </summary>
        private void SmoothCurveTorque()
        {
            var Pane = chartMotorTorque.GraphPane;
            for (int counter = 0; counter < CurvesFrictionCounter; counter++)
            {
                if ((counter == 0) && (cBFrictionTorqueHide1.Checked == false)) { continue; }
                if ((counter == 1) && (cBFrictionTorqueHide2.Checked == false)) { continue; }
                if ((counter == 2) && (cBFrictionTorqueHide3.Checked == false)) { continue; }
                if ((counter == 3) && (cBFrictionTorqueHide4.Checked == false)) { continue; }
                if ((counter == 4) && (cBFrictionTorqueHide5.Checked == false)) { continue; }
                if ((counter == 5) && (cBFrictionTorqueHide6.Checked == false)) { continue; }
                if ((counter == 6) && (cBFrictionTorqueHide7.Checked == false)) { continue; }
                if ((counter == 7) && (cBFrictionTorqueHide8.Checked == false)) { continue; }
                if ((counter == 8) && (cBFrictionTorqueHide9.Checked == false)) { continue; }
                if ((counter == 9) && (cBFrictionTorqueHide10.Checked == false)) { continue; }

                double[] time = CurvesTorqueTime[counter];
                double[] torque = CurvesTorqueTorque[counter];
                // Only the local torque variable receives the smoothed result, and
                // CurvesTorqueTorque keeps the raw values. Moving the slider from 5 to 2 therefore
                // smooths the raw data with 2; it does not smooth the earlier result again.
                torque = SignalTransformation.Smooth(torque, tBarTorque.Value);
                // The old curve is removed and a new one is added under the same label and colour,
                // so the slot array keeps referencing the curve that is actually on the pane.
                Pane.CurveList.Remove(CurvesTorque[counter]);

                CurvesTorque[counter] = Pane.AddCurve("Motordrehmoment " + (counter + 1).ToString(), time, torque, ChartColours[counter % 10]);
                CurvesTorque[counter].Symbol.Size /= 10;
                Pane.AxisChange();
                chartMotorTorque.Refresh();
            }
        }

        /// <summary>
        /// Shows or hides the torque curve in slot position, following the same rules as the speed
        /// version. Showing rebuilds the curve unsmoothed from CurvesTorqueTime and
        /// CurvesTorqueTorque, and a slot with null data is ignored.
        /// </summary>
        private void cBFrictionTorqueHide(object sender, EventArgs e, int position, bool check)
        {
            GraphPane Pane = chartMotorTorque.GraphPane;
            if (check == true)
            {
                if (Pane.CurveList.Contains(CurvesTorque[position]) == false)
                {
                    // This reset happens only when a curve is re-added, so a box checked by
                    // MessungAktivierenReibungTrq right after a draw leaves the trackbar value
                    // unchanged.
                    tBarTorque.Value = 0;
                    if (CurvesTorqueTorque[position] != null)
                    {
                        double[] time = CurvesTorqueTime[position];
                        double[] torque = CurvesTorqueTorque[position];
                        CurvesTorque[position] = Pane.AddCurve("Motordrehmoment " + (position + 1).ToString(), time, torque, ChartColours[position % 10]);
                        CurvesTorque[position].Symbol.Size /= 10;

                        Pane.AxisChange();
                        chartMotorTorque.Refresh();
                    }
                }
            }
            else
            {
                Pane.CurveList.Remove(CurvesTorque[position]);

                Pane.AxisChange();
                chartMotorTorque.Refresh();
            };
        }

        /// <summary>
        /// Checkbox N maps to torque slot N-1; the handlers up to box 10 repeat this for slots 1 to
        /// 9.
        /// </summary>
        private void cBFrictionTorqueHide1_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionTorqueHide1.Checked;
            cBFrictionTorqueHide(sender, e, 0, checkstate);
        }

        private void cBFrictionTorqueHide2_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionTorqueHide2.Checked;
            cBFrictionTorqueHide(sender, e, 1, checkstate);
        }

        private void cBFrictionTorqueHide3_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionTorqueHide3.Checked;
            cBFrictionTorqueHide(sender, e, 2, checkstate);
        }

        private void cBFrictionTorqueHide4_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionTorqueHide4.Checked;
            cBFrictionTorqueHide(sender, e, 3, checkstate);
        }

        private void cBFrictionTorqueHide5_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionTorqueHide5.Checked;
            cBFrictionTorqueHide(sender, e, 4, checkstate);
        }

        private void cBFrictionTorqueHide6_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionTorqueHide6.Checked;
            cBFrictionTorqueHide(sender, e, 5, checkstate);
        }

        private void cBFrictionTorqueHide7_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionTorqueHide7.Checked;
            cBFrictionTorqueHide(sender, e, 6, checkstate);
        }

        private void cBFrictionTorqueHide8_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionTorqueHide8.Checked;
            cBFrictionTorqueHide(sender, e, 7, checkstate);
        }

        private void cBFrictionTorqueHide9_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionTorqueHide9.Checked;
            cBFrictionTorqueHide(sender, e, 8, checkstate);
        }

        private void cBFrictionTorqueHide10_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBFrictionTorqueHide10.Checked;
            cBFrictionTorqueHide(sender, e, 9, checkstate);
        }

        /// <summary>
        /// Hides all torque curves through their CheckedChanged handlers. The stored data and the
        /// slot counter stay unchanged, unlike in TorqueChartDelAll.
        /// </summary>
        private void btnTorqueDelAll_Click(object sender, EventArgs e)
        {
            cBFrictionTorqueHide1.Checked = false;
            cBFrictionTorqueHide2.Checked = false;
            cBFrictionTorqueHide3.Checked = false;
            cBFrictionTorqueHide4.Checked = false;
            cBFrictionTorqueHide5.Checked = false;
            cBFrictionTorqueHide6.Checked = false;
            cBFrictionTorqueHide7.Checked = false;
            cBFrictionTorqueHide8.Checked = false;
            cBFrictionTorqueHide9.Checked = false;
            cBFrictionTorqueHide10.Checked = false;
        }

        /// <summary>
        /// Sets up the empty current-over-time pane, with the same layout as the torque pane but
        /// labelled in amperes. Its hide button and trackbar stay disabled until
        /// DrawMotorCurrentTimeChart runs.
        /// </summary>
        private void InitialiseMotorCurrentTimeChart()
        {
            btnCurrentHideAll.Enabled = false;
            tBarCurrentTime.Enabled = false;
            GraphPane Pane = chartMotorCurrentTime.GraphPane;
            // Set the titles and axis labels
            Pane.Title.Text = Resources.Ueberschrift_Strom;
            Pane.XAxis.Title.Text = Resources.Zeit_s;
            Pane.YAxis.Title.Text = Resources.Motorstrom + " [A]";
            // Align the margins
            Pane.Margin.All = 8;
            // Reduce the axis font sizes to make them more legible
            Pane.XAxis.Scale.FontSpec.Size *= 0.5f;
            Pane.YAxis.Scale.FontSpec.Size *= 0.5f;
            Pane.XAxis.Title.FontSpec.Size *= 0.75f;
            Pane.YAxis.Title.FontSpec.Size *= 0.75f;
            Pane.XAxis.MajorGrid.IsVisible = true;
            Pane.YAxis.MajorGrid.IsVisible = true;
        }
        /// <summary>
        /// Clears the current chart, resets its slot counter and the filled flag, and disables and
        /// unchecks its ten checkboxes. It leaves the entries in CurvesCurrentData as they are.
        /// </summary>
        private void CurrentChartDelAll(object sender, EventArgs e)
        {
            GraphPane Pane = chartMotorCurrentTime.GraphPane;
            Pane.CurveList.Clear();
            CurvesCurrentCounter = 0;
            // Together with the counter reset, this puts the current chart back to "no slot used
            // yet".
            CurvesCurrentAlleGefuellt = false;
            cBCurrentHide1.Enabled = false;
            cBCurrentHide2.Enabled = false;
            cBCurrentHide3.Enabled = false;
            cBCurrentHide4.Enabled = false;
            cBCurrentHide5.Enabled = false;
            cBCurrentHide6.Enabled = false;
            cBCurrentHide7.Enabled = false;
            cBCurrentHide8.Enabled = false;
            cBCurrentHide9.Enabled = false;
            cBCurrentHide10.Enabled = false;

            cBCurrentHide1.Checked = false;
            cBCurrentHide2.Checked = false;
            cBCurrentHide3.Checked = false;
            cBCurrentHide4.Checked = false;
            cBCurrentHide5.Checked = false;
            cBCurrentHide6.Checked = false;
            cBCurrentHide7.Checked = false;
            cBCurrentHide8.Checked = false;
            cBCurrentHide9.Checked = false;
            cBCurrentHide10.Checked = false;

            tBarCurrentTime.Enabled = false;
            tBarCurrentTime.Value = 0;
            btnCurrentHideAll.Enabled = false;

            Pane.AxisChange();
            chartMotorCurrentTime.Refresh();
        }

        /// <summary>
        /// Enables and checks the current checkbox for the given slot. Values outside 0 to 9 do
        /// nothing. When the box was unchecked, checking it raises CheckedChanged, which finds the
        /// fresh curve already present and adds nothing.
        /// </summary>
        private void MessungAktivierenCurrent(int CurvesCounter)
        {
            switch (CurvesCounter)
            {
                case 0:
                    {
                        cBCurrentHide1.Enabled = true;
                        cBCurrentHide1.Checked = true;
                        break;
                    }
                case 1:
                    {
                        cBCurrentHide2.Enabled = true;
                        cBCurrentHide2.Checked = true;
                        break;
                    }
                case 2:
                    {
                        cBCurrentHide3.Enabled = true;
                        cBCurrentHide3.Checked = true;
                        break;
                    }
                case 3:
                    {
                        cBCurrentHide4.Enabled = true;
                        cBCurrentHide4.Checked = true;
                        break;
                    }
                case 4:
                    {
                        cBCurrentHide5.Enabled = true;
                        cBCurrentHide5.Checked = true;
                        break;
                    }
                case 5:
                    {
                        cBCurrentHide6.Enabled = true;
                        cBCurrentHide6.Checked = true;
                        break;
                    }
                case 6:
                    {
                        cBCurrentHide7.Enabled = true;
                        cBCurrentHide7.Checked = true;
                        break;
                    }
                case 7:
                    {
                        cBCurrentHide8.Enabled = true;
                        cBCurrentHide8.Checked = true;
                        break;
                    }
                case 8:
                    {
                        cBCurrentHide9.Enabled = true;
                        cBCurrentHide9.Checked = true;
                        break;
                    }
                case 9:
                    {
                        cBCurrentHide10.Enabled = true;
                        cBCurrentHide10.Checked = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Adds the time-domain current from data as the curve in slot CurvesCurrentCounter,
        /// replacing whatever curve that slot held. It keeps a per-slot AnalysisResultCurrent for
        /// hiding and smoothing, then activates the checkbox and advances the ring counter.
        /// </summary>
        private void DrawMotorCurrentTimeChart(AnalysisResultCurrent data)
        {
            btnCurrentHideAll.Enabled = true;
            tBarCurrentTime.Enabled = true;
            var Pane = chartMotorCurrentTime.GraphPane;
            Pane.CurveList.Remove(CurvesCurrent[CurvesCurrentCounter]);
            // The x and y values come from data.TimeDomainTime and data.TimeDomainAmplitude; the
            // legend shows the slot number plus one.
            CurvesCurrent[CurvesCurrentCounter] = Pane.AddCurve("Motorstrom " + (CurvesCurrentCounter + 1).ToString(), data.TimeDomainTime, data.TimeDomainAmplitude, ChartColours[CurvesCurrentCounter % 10]);
            CurvesCurrent[CurvesCurrentCounter].Symbol.Size /= 10;
            // The slot stores a new AnalysisResultCurrent built from data rather than the caller's
            // object itself.
            CurvesCurrentData[CurvesCurrentCounter] = new AnalysisResultCurrent(data);

            // Called only after the curve and its data are in place, because the CheckedChanged
            // handler it may trigger checks the pane and the stored data.
            MessungAktivierenCurrent(CurvesCurrentCounter);
            CurvesCurrentCounter++;
            if (CurvesCurrentCounter > 9)
            {
                CurvesCurrentCounter = 0;
                // The flag records that all ten slots have been written at least once. Only
                // CurrentChartDelAll clears it again.
                CurvesCurrentAlleGefuellt = true;
            }
            Pane.AxisChange();
        }

        private void tBarCurrentTime_Scroll(object sender, EventArgs e)
        {
            SmoothCurveCurrent();
        }

        /// <summary>
        /// Re-draws checked current curves from their stored amplitudes, smoothed with the trackbar
        /// value, leaving unchecked slots hidden.
        /// </summary>
        private void SmoothCurveCurrent()
        {
            var Pane = chartMotorCurrentTime.GraphPane;
            // Arrays are reference types, so CurvesBackup is the same array as CurvesCurrentData,
            // not a copy.
            var CurvesBackup = CurvesCurrentData;
            // The loop covers slots below the current counter. For example, after twelve draws the
            // counter is 2, so only slots 0 and 1 are smoothed.
            for (int counter = 0; counter < CurvesCurrentCounter; counter++)
            {
                if ((counter == 0) && (cBCurrentHide1.Checked == false)) { continue; }
                if ((counter == 1) && (cBCurrentHide2.Checked == false)) { continue; }
                if ((counter == 2) && (cBCurrentHide3.Checked == false)) { continue; }
                if ((counter == 3) && (cBCurrentHide4.Checked == false)) { continue; }
                if ((counter == 4) && (cBCurrentHide5.Checked == false)) { continue; }
                if ((counter == 5) && (cBCurrentHide6.Checked == false)) { continue; }
                if ((counter == 6) && (cBCurrentHide7.Checked == false)) { continue; }
                if ((counter == 7) && (cBCurrentHide8.Checked == false)) { continue; }
                if ((counter == 8) && (cBCurrentHide9.Checked == false)) { continue; }
                if ((counter == 9) && (cBCurrentHide10.Checked == false)) { continue; }

                double[] time = CurvesBackup[counter].TimeDomainTime;
                double[] amp = CurvesBackup[counter].TimeDomainAmplitude;
                // The smoothed result goes only into the local amp variable, so the stored
                // amplitude stays raw for later smoothing or re-showing.
                amp = SignalTransformation.Smooth(amp, tBarCurrentTime.Value);
                Pane.CurveList.Remove(CurvesCurrent[counter]);

                CurvesCurrent[counter] = Pane.AddCurve("Motorstrom " + (counter + 1).ToString(), time, amp, ChartColours[counter % 10]);
                CurvesCurrent[counter].Symbol.Size /= 10;
                Pane.AxisChange();
                chartMotorCurrentTime.Refresh();
            }
        }

        /// <summary>
        /// Shows or hides the current curve in slot position, rebuilding it when shown from the
        /// unsmoothed TimeDomainTime and TimeDomainAmplitude kept in CurvesCurrentData.
        /// </summary>
        private void cBCurrentHide(object sender, EventArgs e, int position, bool check)
        {
            GraphPane Pane = chartMotorCurrentTime.GraphPane;
            var CurvesBackup = CurvesCurrentData;
            if (check == true)
            {
                if (Pane.CurveList.Contains(CurvesCurrent[position]) == false)
                {
                    tBarCurrentTime.Value = 0;
                    // A slot whose stored amplitude is null has nothing to draw, so checking its
                    // box leaves the chart unchanged.
                    if (CurvesBackup[position].TimeDomainAmplitude != null)
                    {
                        double[] time = CurvesBackup[position].TimeDomainTime;
                        double[] current = CurvesBackup[position].TimeDomainAmplitude;
                        CurvesCurrent[position] = Pane.AddCurve("Motorstrom " + (position + 1).ToString(), time, current, ChartColours[position % 10]);
                        CurvesCurrent[position].Symbol.Size /= 10;

                        Pane.AxisChange();
                        chartMotorCurrentTime.Refresh();
                    }
                }
            }
            else
            {
                Pane.CurveList.Remove(CurvesCurrent[position]);

                Pane.AxisChange();
                chartMotorCurrentTime.Refresh();
            };
        }

        /// <summary>
        /// Checkbox N maps to current slot N-1; the handlers up to box 10 repeat this for slots 1
        /// to 9.
        /// </summary>
        private void cBCurrentHide1_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBCurrentHide1.Checked;
            cBCurrentHide(sender, e, 0, checkstate);
        }

        private void cBCurrentHide2_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBCurrentHide2.Checked;
            cBCurrentHide(sender, e, 1, checkstate);
        }

        private void cBCurrentHide3_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBCurrentHide3.Checked;
            cBCurrentHide(sender, e, 2, checkstate);
        }

        private void cBCurrentHide4_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBCurrentHide4.Checked;
            cBCurrentHide(sender, e, 3, checkstate);
        }

        private void cBCurrentHide5_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBCurrentHide5.Checked;
            cBCurrentHide(sender, e, 4, checkstate);
        }

        private void cBCurrentHide6_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBCurrentHide6.Checked;
            cBCurrentHide(sender, e, 5, checkstate);
        }

        private void cBCurrentHide7_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBCurrentHide7.Checked;
            cBCurrentHide(sender, e, 6, checkstate);
        }

        private void cBCurrentHide8_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBCurrentHide8.Checked;
            cBCurrentHide(sender, e, 7, checkstate);
        }

        private void cBCurrentHide9_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBCurrentHide9.Checked;
            cBCurrentHide(sender, e, 8, checkstate);
        }

        private void cBCurrentHide10_CheckedChanged(object sender, EventArgs e)
        {
            var checkstate = cBCurrentHide10.Checked;
            cBCurrentHide(sender, e, 9, checkstate);
        }

        /// <summary>
        /// Hides all current curves by unchecking their boxes. Each resulting CheckedChanged
        /// removes one curve, while the data and the slot counter stay as they are.
        /// </summary>
        private void btnCurrentDelAll_Click(object sender, EventArgs e)
        {
            cBCurrentHide1.Checked = false;
            cBCurrentHide2.Checked = false;
            cBCurrentHide3.Checked = false;
            cBCurrentHide4.Checked = false;
            cBCurrentHide5.Checked = false;
            cBCurrentHide6.Checked = false;
            cBCurrentHide7.Checked = false;
            cBCurrentHide8.Checked = false;
            cBCurrentHide9.Checked = false;
            cBCurrentHide10.Checked = false;
        }



        /// <summary>
        /// Sets up the empty spectrum pane, with frequency on the x axis in hertz. Its delete, hide
        /// and save buttons start disabled, and this pane has no smoothing trackbar.
        /// </summary>
        private void InitialiseMotorCurrentFrequencyChart()
        {
            btnSpectralDelAll.Enabled = false;
            btnSpectralHideAll.Enabled = false;
            btnSpectralSave.Enabled = false;
            GraphPane Pane = chartMotorCurrentFrequency.GraphPane;
            // Set the titles and axis labels
            Pane.Title.Text = Resources.Titel_FFT_SA;
            Pane.XAxis.Title.Text = Resources.Frequenz + " [Hz]";
            Pane.YAxis.Title.Text = Resources.Motorstrom_lang;
            // Align the margins
            Pane.Margin.All = 8;
            // Reduce the axis font sizes to make them more legible
            Pane.XAxis.Scale.FontSpec.Size *= 0.5f;
            Pane.YAxis.Scale.FontSpec.Size *= 0.5f;
            Pane.XAxis.Title.FontSpec.Size *= 0.75f;
            Pane.YAxis.Title.FontSpec.Size *= 0.75f;
            Pane.XAxis.MajorGrid.IsVisible = true;
            Pane.YAxis.MajorGrid.IsVisible = true;
        }

    }

}
