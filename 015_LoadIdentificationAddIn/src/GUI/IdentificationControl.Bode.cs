/*
 * Keeps up to ten measured frequency responses in slots 0 to 9, plus an eleventh curve slot for a
 * fitted model, and draws the five scope passes of a slot in a separate torque/speed chart. New
 * measurements enter through DrawBodeChart at CurvesBodeCounter, which wraps from 9 to 0 and then
 * sets CurvesBodeAlleGefuellt. The delete, save, load and fit code tests these two fields to
 * decide which slots hold data. Check boxes, tooltips, next-fill labels and radio buttons are
 * reached through array properties indexed by 0-based slot. Friction curves are saved and loaded
 * in a V01 text format, and a reset clears the stage markers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Properties;
using LoadIdentificationAddIn.Tools;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace LoadIdentificationAddIn.GUI
{
    /// <summary>
    /// The Bode diagram (ten measurement slots and the fitted model), the PRBS passes' torque and
    /// speed over time, the friction curves' file handling, and the page's reset and loop choices.
    /// </summary>
    public partial class IdentificationControl
    {
        /// <summary>
        /// Index of the eleventh entry in the Bode curve arrays, BodeHideBoxes and BodeToolTips,
        /// used for the fitted model. Measurements use 0 to 9; only the fit handler, cBBodeHide11
        /// and the delete-all loop reach index 10.
        /// </summary>
        private const int FitSlot = 10;

        /// <summary>
        /// Each of these properties builds a new array on every get, with index n being the control
        /// of slot n. BodeHideBoxes and BodeToolTips have eleven entries, BodeNextFill and
        /// BodeSelection ten, and BodeDrzHideBoxes five, one per scope pass. A caller reading
        /// several entries can keep one copy, as MessungAktivierenPrbs does.
        /// </summary>
        private CheckBox[] BodeHideBoxes
        {
            get { return new[] { cBBodeHide1, cBBodeHide2, cBBodeHide3, cBBodeHide4, cBBodeHide5, cBBodeHide6, cBBodeHide7, cBBodeHide8, cBBodeHide9, cBBodeHide10, cBBodeHide11 }; }
        }

        private ToolTip[] BodeToolTips
        {
            get { return new[] { BodePlot_toolTip01, BodePlot_toolTip02, BodePlot_toolTip03, BodePlot_toolTip04, BodePlot_toolTip05, BodePlot_toolTip06, BodePlot_toolTip07, BodePlot_toolTip08, BodePlot_toolTip09, BodePlot_toolTip10, BodePlot_toolTip11 }; }
        }

        private Label[] BodeNextFill
        {
            get { return new[] { BP_NextFill1, BP_NextFill2, BP_NextFill3, BP_NextFill4, BP_NextFill5, BP_NextFill6, BP_NextFill7, BP_NextFill8, BP_NextFill9, BP_NextFill10 }; }
        }

        private RadioButton[] BodeSelection
        {
            get { return new[] { radioSelBode1, radioSelBode2, radioSelBode3, radioSelBode4, radioSelBode5, radioSelBode6, radioSelBode7, radioSelBode8, radioSelBode9, radioSelBode10 }; }
        }

        private CheckBox[] BodeDrzHideBoxes
        {
            get { return new[] { cBBodeDrzPartHide1, cBBodeDrzPartHide2, cBBodeDrzPartHide3, cBBodeDrzPartHide4, cBBodeDrzPartHide5 }; }
        }

        /// <summary>
        /// The logarithmic frequency axis spreads decades evenly. InitialiseBodeChart adds this
        /// pane first, so mp[0] in this file always means amplitude and mp[1] phase.
        /// </summary>
        private GraphPane CreateAmplitudeChart()
        {
            var pane = new GraphPane { Title = { Text = "Amplitude" } };
            pane.XAxis.Type = AxisType.Log;
            pane.XAxis.Title.Text = Resources.Frequenz + " [Hz]";
            pane.YAxis.Title.Text = "Amplitude [dB]";
            pane.XAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.IsVisible = true;
            return pane;
        }

        private GraphPane CreatePhaseChart()
        {
            var pane = new GraphPane { Title = { Text = "Phase" } };
            pane.XAxis.Type = AxisType.Log;
            pane.XAxis.Title.Text = Resources.Frequenz + " [Hz]";
            pane.YAxis.Title.Text = "Phase [°]";
            pane.XAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.IsVisible = true;
            return pane;
        }

        /// <summary>
        /// Torque (first pane) and speed (second pane) of the PRBS passes over time.
        /// </summary>
        private void InitialiseBodeDrzChart()
        {
            // Delete and the five pass boxes stay disabled until MessungAktivierenPrbsDrz enables
            // them after passes have been drawn.
            btnBodeDrzDel.Enabled = false;
            foreach (CheckBox box in BodeDrzHideBoxes)
                box.Enabled = false;
            MasterPane mp = chartBodeDrz.MasterPane;
            mp.PaneList.Clear();
            // Pane order matters: DrawBodeDrzChart adds torque to mp[0] and speed to mp[1].
            mp.Add(new GraphPane { Title = { Text = Resources.Ueberschrift_Moment }, XAxis = { Title = { Text = Resources.Zeit_s } }, YAxis = { Title = { Text = Resources.Drehmoment + " [Nm]" } } });
            mp.Add(new GraphPane { Title = { Text = Resources.Titel_Drehzahl }, XAxis = { Title = { Text = Resources.Zeit_s } }, YAxis = { Title = { Text = Resources.Motorgeschwindigkeit_rpm } } });
            using (Graphics g = CreateGraphics())
            {
                mp.SetLayout(g, PaneLayout.SingleColumn);
                mp.AxisChange(g);
            }
        }

        private void InitialiseFrictionChart()
        {
            // These stay disabled until btnFrictionLoad_Click fills a slot and enables them.
            btnFrictionDelAll.Enabled = false;
            btnFrictionHideAll.Enabled = false;
            btnFrictionSave.Enabled = false;
            tBarFriction.Enabled = false;
            GraphPane pane = chartFriction.GraphPane;
            pane.Title.Text = Resources.Reibmoment;
            pane.XAxis.Title.Text = Resources.Motorgeschwindigkeit_rpm;
            pane.YAxis.Title.Text = Resources.Drehmoment + " [Nm]";
            pane.XAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.IsVisible = true;
        }

        /// <summary>
        /// A new measurement goes into the next slot like a loaded file; after ten the counter wraps.
        /// </summary>
        private void DrawBodeChart(AnalysisResultPrbs data)
        {
            // The slot is the counter before it advances, so with a counter of 3 the result lands
            // in slot 3 and is labelled "Messung 4".
            int slot = CurvesBodeCounter;
            // CurvesPrbsData gets a new object built from data, and the fit, save and delete
            // checks read that object. The three arrays below hold data's own arrays.
            CurvesPrbsData[slot] = new AnalysisResultPrbs(data);
            CurvesBodeFrequency[slot] = data.Frequency;
            CurvesBodeAmplitude[slot] = data.Amplitude;
            CurvesBodePhase[slot] = data.Phase;
            DrawBodeSlot(slot, data);

            MessungAktivierenPrbs(slot, Resources.MessungXX + " " + (slot + 1), true);
            btnBodeSave.Enabled = true;
            btnBodeDel.Enabled = true;
            btnBodeDelAll.Enabled = true;
            fitChooseSTR.Enabled = fitChooseEMS.Enabled = fitChooseZMS.Enabled = fitChooseDMS.Enabled = true;
            btnBodeFit.Enabled = !fitChooseKA.Checked;

            // After slot 9 the counter becomes 10 and is reset to 0, and the all-filled flag is
            // set. From then on the slot checks in save and load accept any slot.
            CurvesBodeCounter++;
            if (CurvesBodeCounter > 9)
            {
                CurvesBodeCounter = 0;
                CurvesBodeAlleGefuellt = true;
            }
        }

        private void DrawBodeSlot(int slot, AnalysisResultPrbs data)
        {
            MasterPane mp = chartBode.MasterPane;
            // Removing the slot's old curves first keeps at most one curve per slot and pane. For
            // a slot that was never drawn, nothing matches and nothing is removed.
            mp[0].CurveList.Remove(CurvesBodeAmp[slot]);
            mp[1].CurveList.Remove(CurvesBodePha[slot]);
            // Colours repeat every ten slots, so FitSlot 10 shares the colour of slot 0. The fit
            // handler dashes its lines to tell them apart.
            CurvesBodeAmp[slot] = mp[0].AddCurve("Amplitude " + (slot + 1), data.Frequency, data.Amplitude, ChartColours[slot % 10]);
            // The division acts on the freshly added curve, so redrawing a slot does not shrink
            // its markers further.
            CurvesBodeAmp[slot].Symbol.Size /= 3;
            CurvesBodePha[slot] = mp[1].AddCurve("Phase " + (slot + 1), data.Frequency, data.Phase, ChartColours[slot % 10]);
            CurvesBodePha[slot].Symbol.Size /= 3;
            mp[0].AxisChange();
            mp[1].AxisChange();
            chartBode.Refresh();
        }

        /// <summary>
        /// Marks a filled slot: its box shows the source, is enabled and checked, its selection
        /// button is enabled; for the newest slot (showdata) the next-fill marker moves on.
        /// </summary>
        private void MessungAktivierenPrbs(int Messplatz, string dateiname, bool showdata)
        {
            SetzeToolTipPrbs(Messplatz, dateiname);
            BodeHideBoxes[Messplatz].Enabled = true;
            BodeHideBoxes[Messplatz].Checked = true;
            BodeSelection[Messplatz].Enabled = true;
            // Only the newest slot moves the marker. Loading into an older slot passes false and
            // leaves the marker in place.
            if (showdata)
            {
                Label[] nextFill = BodeNextFill;
                nextFill[Messplatz].Visible = false;
                // The marker wraps like the counter: filling slot 9 shows it on slot 0.
                nextFill[(Messplatz + 1) % 10].Visible = true;
            }
        }

        private void SetzeToolTipPrbs(int Messplatz, string dateiname)
        {
            // The fit handler also uses this for FitSlot, putting the fit text on the eleventh
            // box.
            BodeToolTips[Messplatz].SetToolTip(BodeHideBoxes[Messplatz], dateiname);
        }

        /// <summary>
        /// The passes of the slot just drawn are shown in the torque/speed chart.
        /// </summary>
        private void MessungAktivierenPrbsDrz(int Messplatz)
        {
            btnBodeDrzDel.Enabled = true;
            CheckBox[] boxes = BodeDrzHideBoxes;
            // Passes below CurvesBodeDrzCounter, the number drawn so far, get an enabled, checked
            // box; the others are disabled and unchecked. With three passes drawn, boxes 1 to 3
            // are on and 4 and 5 off.
            for (int pass = 0; pass < boxes.Length; pass++)
            {
                boxes[pass].Enabled = pass < CurvesBodeDrzCounter;
                boxes[pass].Checked = pass < CurvesBodeDrzCounter;
            }
        }

        private void DrawBodeDrzChart(double[] torqueTime, double[] torque, double[] speedTime, double[] speed)
        {
            // At most as many passes as CurvesBodeDrz holds are drawn. Further calls do nothing
            // until the counter is set back to 0.
            if (CurvesBodeDrzCounter >= CurvesBodeDrz.Length)
                return;
            // Post-increment: the pass index is the count before this call, so the first pass uses
            // index 0.
            int pass = CurvesBodeDrzCounter++;
            MasterPane mp = chartBodeDrz.MasterPane;
            // A pass uses the same colour in both panes, so its torque and speed traces can be
            // matched.
            CurvesBodeTrq[pass] = mp[0].AddCurve(Resources.Drehmoment + " " + (pass + 1), torqueTime, torque, ChartColours[pass]);
            // Pass symbols are cut to a tenth, against a third for Bode curves.
            CurvesBodeTrq[pass].Symbol.Size /= 10;
            CurvesBodeDrz[pass] = mp[1].AddCurve(Resources.Motordrehzahl + (pass + 1), speedTime, speed, ChartColours[pass]);
            CurvesBodeDrz[pass].Symbol.Size /= 10;
            mp[0].AxisChange();
            mp[1].AxisChange();
            chartBodeDrz.Refresh();
        }

        private void ShowBodeSlot(int slot, bool show)
        {
            MasterPane mp = chartBode.MasterPane;
            // A slot without a curve is skipped, so ticking the box of an empty slot does nothing.
            // The phase curve is taken to exist whenever the amplitude curve does, since both are
            // always set together.
            if (CurvesBodeAmp[slot] == null)
                return;
            // Removing before adding means showing twice never puts a curve in a pane twice. A
            // re-added curve goes to the end of the list and is drawn last.
            mp[0].CurveList.Remove(CurvesBodeAmp[slot]);
            mp[1].CurveList.Remove(CurvesBodePha[slot]);
            if (show)
            {
                mp[0].CurveList.Add(CurvesBodeAmp[slot]);
                mp[1].CurveList.Add(CurvesBodePha[slot]);
            }
            // Axes are recomputed from the curves left in each pane, so hiding a wide-range slot
            // can tighten the scale.
            mp[0].AxisChange();
            mp[1].AxisChange();
            chartBode.Refresh();
        }

        private void ShowBodeDrzPass(int pass, bool show)
        {
            MasterPane mp = chartBodeDrz.MasterPane;
            if (CurvesBodeTrq[pass] == null)
                return;
            mp[0].CurveList.Remove(CurvesBodeTrq[pass]);
            mp[1].CurveList.Remove(CurvesBodeDrz[pass]);
            if (show)
            {
                mp[0].CurveList.Add(CurvesBodeTrq[pass]);
                mp[1].CurveList.Add(CurvesBodeDrz[pass]);
            }
            // Unlike ShowBodeSlot there is no AxisChange, so hiding a pass keeps the current axis
            // ranges.
            chartBodeDrz.Refresh();
        }

        /// <summary>
        /// Box n shows or hides 0-based slot n-1. The eleventh box controls the fitted model.
        /// </summary>
        private void cBBodeHide1_CheckedChanged(object sender, EventArgs e) { ShowBodeSlot(0, cBBodeHide1.Checked); }
        private void cBBodeHide2_CheckedChanged(object sender, EventArgs e) { ShowBodeSlot(1, cBBodeHide2.Checked); }
        private void cBBodeHide3_CheckedChanged(object sender, EventArgs e) { ShowBodeSlot(2, cBBodeHide3.Checked); }
        private void cBBodeHide4_CheckedChanged(object sender, EventArgs e) { ShowBodeSlot(3, cBBodeHide4.Checked); }
        private void cBBodeHide5_CheckedChanged(object sender, EventArgs e) { ShowBodeSlot(4, cBBodeHide5.Checked); }
        private void cBBodeHide6_CheckedChanged(object sender, EventArgs e) { ShowBodeSlot(5, cBBodeHide6.Checked); }
        private void cBBodeHide7_CheckedChanged(object sender, EventArgs e) { ShowBodeSlot(6, cBBodeHide7.Checked); }
        private void cBBodeHide8_CheckedChanged(object sender, EventArgs e) { ShowBodeSlot(7, cBBodeHide8.Checked); }
        private void cBBodeHide9_CheckedChanged(object sender, EventArgs e) { ShowBodeSlot(8, cBBodeHide9.Checked); }
        private void cBBodeHide10_CheckedChanged(object sender, EventArgs e) { ShowBodeSlot(9, cBBodeHide10.Checked); }
        private void cBBodeHide11_CheckedChanged(object sender, EventArgs e) { ShowBodeSlot(FitSlot, cBBodeHide11.Checked); }

        /// <summary>
        /// Pass box n shows or hides pass n-1 in both the torque and speed panes.
        /// </summary>
        private void cBBodeDrzPartHide1_CheckedChanged(object sender, EventArgs e) { ShowBodeDrzPass(0, cBBodeDrzPartHide1.Checked); }
        private void cBBodeDrzPartHide2_CheckedChanged(object sender, EventArgs e) { ShowBodeDrzPass(1, cBBodeDrzPartHide2.Checked); }
        private void cBBodeDrzPartHide3_CheckedChanged(object sender, EventArgs e) { ShowBodeDrzPass(2, cBBodeDrzPartHide3.Checked); }
        private void cBBodeDrzPartHide4_CheckedChanged(object sender, EventArgs e) { ShowBodeDrzPass(3, cBBodeDrzPartHide4.Checked); }
        private void cBBodeDrzPartHide5_CheckedChanged(object sender, EventArgs e) { ShowBodeDrzPass(4, cBBodeDrzPartHide5.Checked); }

        /// <summary>
        /// The chosen slot becomes the one that load, save, delete and fit act on.
        /// </summary>
        private void SelectBodeSlot(RadioButton button, int slot)
        {
            // CheckedChanged also fires on the button losing its check. Only the newly checked one
            // writes txtBode, 1-based; radioSelBode4 gives "4".
            if (button.Checked)
                txtBode.Text = (slot + 1).ToString();
        }

        private void radioSelBode1_CheckedChanged(object sender, EventArgs e) { SelectBodeSlot(radioSelBode1, 0); }
        private void radioSelBode2_CheckedChanged(object sender, EventArgs e) { SelectBodeSlot(radioSelBode2, 1); }
        private void radioSelBode3_CheckedChanged(object sender, EventArgs e) { SelectBodeSlot(radioSelBode3, 2); }
        private void radioSelBode4_CheckedChanged(object sender, EventArgs e) { SelectBodeSlot(radioSelBode4, 3); }
        private void radioSelBode5_CheckedChanged(object sender, EventArgs e) { SelectBodeSlot(radioSelBode5, 4); }
        private void radioSelBode6_CheckedChanged(object sender, EventArgs e) { SelectBodeSlot(radioSelBode6, 5); }
        private void radioSelBode7_CheckedChanged(object sender, EventArgs e) { SelectBodeSlot(radioSelBode7, 6); }
        private void radioSelBode8_CheckedChanged(object sender, EventArgs e) { SelectBodeSlot(radioSelBode8, 7); }
        private void radioSelBode9_CheckedChanged(object sender, EventArgs e) { SelectBodeSlot(radioSelBode9, 8); }
        private void radioSelBode10_CheckedChanged(object sender, EventArgs e) { SelectBodeSlot(radioSelBode10, 9); }

        /// <summary>
        /// Deletes the slot in txtBode from the chart: its curves leave it and its box is reset.
        /// </summary>
        private void btnBodeDel_Click(object sender, EventArgs e)
        {
            // txtBode is 1-based. Numbers outside 1 to 10 and slots never filled are refused.
            int slot = Convert.ToInt32(txtBode.Text) - 1;
            if (slot < 0 || slot > 9 || CurvesPrbsData[slot] == null)
            {
                MessageBox.Show(Resources.BelegterMessplatzFehler);
                return;
            }
            // Only the view is reset. CurvesPrbsData, the curve objects and CurvesBodeCounter
            // stay, so save and fit still find this slot's data.
            ShowBodeSlot(slot, false);
            BodeHideBoxes[slot].Checked = false;
            BodeHideBoxes[slot].Enabled = false;
            // The tooltip returns to the default slot label, replacing the file name or source.
            BodeToolTips[slot].SetToolTip(BodeHideBoxes[slot], Resources.MessungXX + " " + (slot + 1));
        }

        private void btnBodeDelAll_Click(object sender, EventArgs e)
        {
            MasterPane mp = chartBode.MasterPane;
            // Unlike single delete, this drops the stored data and curves and clears the
            // all-filled flag. With the counter at 0, the next measurement fills slot 0.
            mp[0].CurveList.Clear();
            mp[1].CurveList.Clear();
            Array.Clear(CurvesBodeAmp, 0, CurvesBodeAmp.Length);
            Array.Clear(CurvesBodePha, 0, CurvesBodePha.Length);
            Array.Clear(CurvesPrbsData, 0, CurvesPrbsData.Length);
            CurvesBodeCounter = 0;
            CurvesBodeAlleGefuellt = false;
            CheckBox[] boxes = BodeHideBoxes;
            Label[] nextFill = BodeNextFill;
            // boxes has eleven entries and nextFill ten, so the length check covers the fit box at
            // index 10. The next-fill marker is left visible only on slot 0.
            for (int slot = 0; slot < boxes.Length; slot++)
            {
                boxes[slot].Checked = false;
                boxes[slot].Enabled = false;
                if (slot < nextFill.Length)
                    nextFill[slot].Visible = slot == 0;
            }
            txtBode.Text = "1";
            btnBodeDel.Enabled = btnBodeDelAll.Enabled = btnBodeSave.Enabled = btnBodeFit.Enabled = false;
            chartBode.Refresh();
            // The pass chart is cleared too, through its own handler.
            btnBodeDrzDel_Click_1(sender, e);
        }

        private void btnBodeDrzDel_Click_1(object sender, EventArgs e)
        {
            MasterPane mp = chartBodeDrz.MasterPane;
            mp[0].CurveList.Clear();
            mp[1].CurveList.Clear();
            Array.Clear(CurvesBodeTrq, 0, CurvesBodeTrq.Length);
            Array.Clear(CurvesBodeDrz, 0, CurvesBodeDrz.Length);
            // With the counter at 0, DrawBodeDrzChart starts again at pass 0 and the length guard
            // allows five new passes.
            CurvesBodeDrzCounter = 0;
            foreach (CheckBox box in BodeDrzHideBoxes)
            {
                box.Checked = false;
                box.Enabled = false;
            }
            btnBodeDrzDel.Enabled = false;
            chartBodeDrz.Refresh();
        }

        /// <summary>
        /// Fits the chosen model to the slot in txtBode: STR a controlled loop (PT2 with dead time),
        /// EMS a single mass (integrator times PT2), ZMS and DMS two and three masses on top of the
        /// single-mass fit. The single-mass and loop models are drawn as the eleventh curve; the
        /// fitted values are shown.
        /// </summary>
        private void btnBodeFit_Click(object sender, EventArgs e)
        {
            int slot = Convert.ToInt32(txtBode.Text) - 1;
            if (slot < 0 || slot > 9 || CurvesPrbsData[slot] == null)
            {
                MessageBox.Show(Resources.BelegterMessplatzFehler);
                return;
            }
            AnalysisResultPrbs data = CurvesPrbsData[slot];
            FittingResult fit;
            // STR fits the loop model on its own. Every other choice runs the EMS fit first; for
            // ZMS or DMS its T1, T2 and Tsi are passed to the two- or three-mass fit.
            if (fitChooseSTR.Checked)
                fit = Fitting.FitCTRL_PT2(data.Frequency, data.Amplitude, data.Phase);
            else
            {
                fit = Fitting.FitEMS1(data.Frequency, data.Amplitude, data.Phase);
                if (fitChooseZMS.Checked)
                    fit = Fitting.FitZMS1(data.Frequency, data.Amplitude, data.Phase, fit.T1, fit.T2, fit.Tsi);
                else if (fitChooseDMS.Checked)
                    fit = Fitting.FitDMS1(data.Frequency, data.Amplitude, data.Phase, fit.T1, fit.T2, fit.Tsi);
            }

            // G4 gives four significant digits in the current culture. All eight values are listed
            // whichever model ran.
            string text = String.Format(CultureInfo.CurrentCulture, "{0}: T1 = {1:G4} s, T2 = {2:G4} s, Tt = {3:G4} s, Th = {4:G4} s, TM = {5:G4} s, TL = {6:G4} s, TC = {7:G4} s, D = {8:G4}",
                fit.Typ, fit.T1, fit.T2, fit.Tsi, fit.Th, fit.TM, fit.TL, fit.TC, fit.D);
            // Only STR and EMS get a model curve. ZMS and DMS results appear only in the message
            // box and the eleventh box's tooltip.
            if (fitChooseSTR.Checked || fitChooseEMS.Checked)
            {
                double[] amplitude = new double[data.Frequency.Length], phase = new double[data.Frequency.Length];
                for (int i = 0; i < data.Frequency.Length; i++)
                {
                    // The model is 1/(1 - ω²T2² + jωT1) with dead time Tsi. Amplitude is
                    // -10·log10(re²+im²) dB, which is -20·log10 of the magnitude. Phase is the
                    // negative argument minus ω·Tsi, in degrees. With T2 = 0 and ωT1 = 1: re = 1,
                    // im = 1, amplitude about -3.01 dB, phase -45° less the dead-time term.
                    double omega = 2 * Math.PI * data.Frequency[i];
                    double re = 1 - omega * omega * fit.T2 * fit.T2, im = omega * fit.T1;
                    amplitude[i] = -10 * Math.Log10(re * re + im * im);
                    phase[i] = -Math.Atan2(im, re) * 180 / Math.PI - omega * fit.Tsi * 180 / Math.PI;
                    // EMS adds an integrator: an offset of Summe_h dB, a fall of 20 dB per decade
                    // and a constant -90°. At 10 Hz the term is 20 dB lower than at 1 Hz.
                    if (fitChooseEMS.Checked)
                    {
                        amplitude[i] += fit.Summe_h - 20 * Math.Log10(data.Frequency[i]);
                        phase[i] -= 90;
                    }
                }
                // The model reuses the measured frequencies and replaces any earlier fit curve in
                // FitSlot.
                DrawBodeSlot(FitSlot, new AnalysisResultPrbs { Frequency = data.Frequency, Amplitude = amplitude, Phase = phase });
                // Dashed lines keep the model apart from slot 0, which has the same colour.
                CurvesBodeAmp[FitSlot].Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                CurvesBodePha[FitSlot].Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                cBBodeHide11.Enabled = true;
                cBBodeHide11.Checked = true;
            }
            SetzeToolTipPrbs(FitSlot, text);
            MessageBox.Show(text);
        }

        private void checkRA_Current_CheckedChanged(object sender, EventArgs e) { LoopChoiceChanged(); }
        private void checkRA_Speed_CheckedChanged(object sender, EventArgs e) { LoopChoiceChanged(); }
        private void checkRA_Position_CheckedChanged(object sender, EventArgs e) { LoopChoiceChanged(); }

        /// <summary>
        /// The loop measurement stage is on while one of its loops is chosen.
        /// </summary>
        private void LoopChoiceChanged()
        {
            // The stage box follows the three loop boxes: on when at least one is ticked, off when
            // none is.
            bool any = checkRA_Current.Checked || checkRA_Speed.Checked || checkRA_Position.Checked;
            if (any != checkDoStage_RA_ausmessen.Checked)
                checkDoStage_RA_ausmessen.Checked = any;
        }

        /// <summary>
        /// Reset: the stages count as not done on both axes, and the progress starts again.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // All nine stage markers go back to LightCoral.
            foreach (PictureBox done in new[] { pbDoneCurrentController, pbDonePrbs, pbDoneInertia, pbDoneCurrent, pbDoneStepOld, pbDoneStepNew, pbDonePrbs_Current, pbDonePrbs_Speed, pbDonePrbs_Position })
                done.BackColor = Color.LightCoral;
            // Each stage has an A and a B flag, and all eighteen are cleared.
            merkerDonePrbsA = merkerDonePrbsB = merkerDoneCCA = merkerDoneCCB = false;
            merkerDoneInertiaA = merkerDoneInertiaB = merkerDoneCurrentA = merkerDoneCurrentB = false;
            merkerDoneStepOldA = merkerDoneStepOldB = merkerDoneStepNewA = merkerDoneStepNewB = false;
            merkerDonePrbs_CurrentA = merkerDonePrbs_CurrentB = merkerDonePrbs_SpeedA = merkerDonePrbs_SpeedB = false;
            merkerDonePrbs_PositionA = merkerDonePrbs_PositionB = false;
            lblActiveStage.Text = "-";
            pBarStage.Value = 0;
        }

        /// <summary>
        /// Saves a friction slot as "RK_&lt;time&gt;_Friction.txt": a V01 header with the inertia
        /// results, a separator, the point count and one "speed TAB torque" line per point. The
        /// button saves the slot in textBox2 through a dialog, autosave the newest slot into the
        /// autosave folder.
        /// </summary>
        private void btnFrictionSave_Click(object sender, EventArgs e)
        {
            int position;
            // Only the friction save button counts as a hand save. Any other sender writes the
            // newest slot without a dialog.
            bool hand = sender == btnFrictionSave;
            if (hand)
                position = Convert.ToInt32(textBox2.Text) - 1;
            else
                position = CurvesFrictionCounter == 0 ? 9 : CurvesFrictionCounter - 1;

            // Before all ten slots are filled, a slot at or past the counter holds nothing and is
            // refused. With a counter of 3, textBox2 "5" gives position 4, which is greater than 2
            // and is refused.
            if (position > CurvesFrictionCounter - 1 && !CurvesFrictionAlleGefuellt)
            {
                MessageBox.Show(Resources.BelegterMessplatzFehler);
                return;
            }

            // In de-DE the timestamp reads "dd.MM.yyyy HH:mm:ss". Replacing the space and dropping
            // dots and colons gives "RK_ddMMyyyy_HHmmss_Friction.txt", which matches the load
            // filter.
            string dateiname = "RK_" + DateTime.Now.ToString(new CultureInfo("de-DE")).Replace(' ', '_').Replace(".", string.Empty).Replace(":", string.Empty) + "_Friction.txt";
            if (hand)
            {
                var dlgSaveFile = new SaveFileDialog { FileName = dateiname, Filter = "Friction Files|*_Friction.txt", Title = "Select a File" };
                // Cancelling the dialog ends the save before anything is written.
                if (dlgSaveFile.ShowDialog() != DialogResult.OK)
                    return;
                dateiname = dlgSaveFile.FileName;
            }
            else
            {
                string path = AutosavePfad.Text;
                // With per-device folders the file goes into a subfolder named after the device.
                // CreateDirectory does nothing if the folder already exists.
                if (checkBoxFolders.Checked)
                {
                    path = Path.Combine(path, Geraetename);
                    Directory.CreateDirectory(path);
                }
                dateiname = Path.Combine(path, dateiname);
            }

            try
            {
                AnalysisResultInertia data = CurvesFrictionData[position];
                using (var writer = new StreamWriter(dateiname))
                {
                    // The line order must match btnFrictionLoad_Click. After "V01" it reads seven
                    // "name = value" lines and then the chop line, skips the version and separator
                    // lines, and reads the count. Values are written and read back in the current
                    // culture, so a file loads correctly only where the decimal mark is the same.
                    writer.WriteLine("V01");
                    writer.WriteLine("Inertia [kgm^2] = {0}", data.InertiaTotal);
                    writer.WriteLine("AccMax [1/s^2] = {0}", data.AccMax);
                    writer.WriteLine("Vp_Drz [Nm/rpm] = {0}", data.Vp);
                    writer.WriteLine("Tn_Drz [ms] = {0}", data.Tn);
                    writer.WriteLine("Tv_Drz [ms] = {0}", data.Tv);
                    writer.WriteLine("Tfilt_Drz [ms] = {0}", data.Tfilt);
                    writer.WriteLine("Temperature [°C] = {0}", data.Temperature);
                    writer.WriteLine("ChopFrequency = " + data.Fchop);
                    writer.WriteLine("SW-Version = " + IdentManager.GetSwVersion());
                    writer.WriteLine("---------------------------------------------------------------------------------");
                    // The count comes from FrictionSpeed, and FrictionTorque is read at the same
                    // indices.
                    writer.WriteLine("{0}", data.FrictionSpeed.Length);
                    for (int i = 0; i < data.FrictionSpeed.Length; i++)
                        writer.WriteLine("{0}\t{1}", data.FrictionSpeed[i], data.FrictionTorque[i]);
                }
                // The tooltip changes only after the file has been written. An exception jumps to
                // the catch and leaves it as it was.
                SetzeToolTipReibung(position, dateiname);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(Resources.DateiSpeichernFehler, ex.Message));
            }
        }

        /// <summary>
        /// Loads a file btnFrictionSave_Click wrote into the slot in textBox2 (or the next free one).
        /// </summary>
        private void btnFrictionLoad_Click(object sender, EventArgs e)
        {
            int position = Convert.ToInt32(textBox2.Text) - 1;
            // Before all slots are filled, a slot past the next free one is moved to it and the
            // user is told. With a counter of 3, textBox2 "6" gives 5, which becomes slot 3 and is
            // reported as 4. A slot equal to the counter passes unchanged.
            if (position > CurvesFrictionCounter && !CurvesFrictionAlleGefuellt)
            {
                position = CurvesFrictionCounter;
                MessageBox.Show(string.Format(Resources.FreierMessplatzFehler, position + 1));
            }

            var dlgOpenFile = new OpenFileDialog { Filter = "Friction Files|*_Friction.txt", Title = "Select a File" };
            // A cancelled dialog returns before anything changes.
            if (dlgOpenFile.ShowDialog() != DialogResult.OK)
                return;

            // Slot arrays, curves and counter are updated only after the reader is closed. An
            // exception while reading reaches the catch with the slot unchanged.
            try
            {
                var data = new AnalysisResultInertia();
                using (var reader = new StreamReader(dlgOpenFile.FileName))
                {
                    // Only V01 files are accepted. Returning inside the using block still disposes
                    // the reader.
                    if (reader.ReadLine() != "V01")
                    {
                        MessageBox.Show(Resources.FehlerDatenmengeNichtUnterstuetzt);
                        return;
                    }
                    data.InertiaTotal = ExtractDoubleValue(reader.ReadLine());
                    data.AccMax = ExtractDoubleValue(reader.ReadLine());
                    data.Vp = ExtractDoubleValue(reader.ReadLine());
                    data.Tn = ExtractDoubleValue(reader.ReadLine());
                    data.Tv = ExtractDoubleValue(reader.ReadLine());
                    data.Tfilt = ExtractDoubleValue(reader.ReadLine());
                    data.Temperature = ExtractDoubleValue(reader.ReadLine());
                    // The chop line keeps the text after "= " as a string; "ChopFrequency = 4 kHz"
                    // gives "4 kHz".
                    string line = reader.ReadLine();
                    data.Fchop = line.Substring(line.IndexOf("=") + 2);
                    // These two reads skip the SW-Version line and the dashed separator.
                    reader.ReadLine();
                    reader.ReadLine();
                    int count = Convert.ToInt32(reader.ReadLine());
                    data.FrictionSpeed = new double[count];
                    data.FrictionTorque = new double[count];
                    for (int i = 0; i < count; i++)
                    {
                        string[] values = reader.ReadLine().Split('\t');
                        data.FrictionSpeed[i] = Convert.ToDouble(values[0]);
                        data.FrictionTorque[i] = Convert.ToDouble(values[1]);
                    }
                }

                GraphPane pane = chartFriction.GraphPane;
                // Replacing the curve keeps one per slot. If the slot had no curve, Remove finds
                // nothing.
                pane.CurveList.Remove(CurvesFriction[position]);
                CurvesFriction[position] = pane.AddCurve(Resources.Reibmoment + (position + 1), data.FrictionSpeed, data.FrictionTorque, ChartColours[position % 10]);
                CurvesFriction[position].Symbol.Size /= 10;
                CurvesFrictionData[position] = data;
                // The counter advances only when the next free slot was filled, so reloading an
                // older slot leaves it alone. It wraps after 9 like the Bode counter.
                if (position == CurvesFrictionCounter)
                {
                    CurvesFrictionCounter++;
                    if (CurvesFrictionCounter > 9)
                    {
                        CurvesFrictionCounter = 0;
                        CurvesFrictionAlleGefuellt = true;
                    }
                }
                MessungAktivierenReibung(position, dlgOpenFile.FileName);
                btnFrictionSave.Enabled = btnFrictionDelAll.Enabled = btnFrictionHideAll.Enabled = tBarFriction.Enabled = true;
                // Axes are recomputed over all friction curves, so a wide-range file rescales
                // every slot.
                pane.AxisChange();
                chartFriction.Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(Resources.DateiLesenFehler, ex.Message));
            }
        }
    }
}
