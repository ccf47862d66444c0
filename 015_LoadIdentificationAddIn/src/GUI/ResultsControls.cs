/*
 * Results panels for each device family. ResultsControl lays out the speed controller, the current
 * controller and the inertia, each with an apply button. The speed controller is recalculated
 * through IdentManager.PrbsManager whenever PRBS data arrives or the phase margin or crossover
 * changes. The current controller comes ready-made through SetICtrlData. The inertia is taken from
 * whatever text the inertia label holds. The i700 subclass stores the shown texts per axis so that
 * switching axes can show them again.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Manager;
using LoadIdentificationAddIn.Properties;

namespace LoadIdentificationAddIn.GUI
{
    /// <summary>
    /// Results panel of a device family: the speed controller the PRBS manager calculates from the
    /// last Bode diagram for the chosen phase margin and crossover frequency, the optimised current
    /// controller, and the identified inertia; each can be written to the drive.
    /// </summary>
    public class ResultsControl : UserControl
    {
        /// <summary>
        /// These are set from outside; every text change of lblInertiaTotalResult is parsed into
        /// inertia, so this label is the source of the value uebernehmen_J writes.
        /// </summary>
        public Label lblInertiaTotalResult = new Label { AutoSize = true, Visible = false };
        public Label lblAccelerationResult = new Label { AutoSize = true, Visible = false };
        public Button uebernehmen_J = new Button { Text = Resources.Uebernehmen, Enabled = false };

        protected readonly Label lblSpeedCtrlResult = new Label { AutoSize = true };
        protected readonly Label lblCurrentCtrlResult = new Label { AutoSize = true };
        protected readonly Button uebernehmen_PRBS = new Button { Text = Resources.Uebernehmen, Enabled = false };
        protected readonly Button uebernehmen_I = new Button { Text = Resources.Uebernehmen, Enabled = false };
        private readonly NumericUpDown numPhaseMargin = new NumericUpDown { Minimum = 20, Maximum = 80, Value = 60 };
        private readonly NumericUpDown numCrossover = new NumericUpDown { Minimum = 1, Maximum = 500, Value = 20 };

        /// <summary>
        /// Stays null until SetPrbsData; until then CalculateSpeedController does nothing.
        /// </summary>
        private AnalysisResultPrbs prbsData;
        private AnalysisResultCurrentCtrl currentCtrlData;
        /// <summary>
        /// Both are 0 until the first calculation, while uebernehmen_PRBS is still disabled.
        /// </summary>
        private float calculatedVp;
        private float calculatedTn;
        private double inertia;

        /// <summary>
        /// The page's identification manager, handed on when the page is shown.
        /// </summary>
        public IdentificationManager IdentManager { get; set; }

        public ResultsControl()
        {
            // Cells fill row by row, three per row. The empty Labels pad the first two rows so the
            // later rows line up, and the last row has only two cells.
            var table = new TableLayoutPanel { ColumnCount = 3, Dock = DockStyle.Fill, AutoSize = true };
            table.Controls.Add(new Label { Text = Resources.Phasenreserve, AutoSize = true });
            table.Controls.Add(numPhaseMargin);
            table.Controls.Add(new Label());
            table.Controls.Add(new Label { Text = Resources.Durchtrittsfrequenz, AutoSize = true });
            table.Controls.Add(numCrossover);
            table.Controls.Add(new Label());
            table.Controls.Add(new Label { Text = Resources.Bodeplot_DrehzahlRK, AutoSize = true });
            table.Controls.Add(lblSpeedCtrlResult);
            table.Controls.Add(uebernehmen_PRBS);
            table.Controls.Add(new Label { Text = Resources.Identschritt_SO, AutoSize = true });
            table.Controls.Add(lblCurrentCtrlResult);
            table.Controls.Add(uebernehmen_I);
            table.Controls.Add(new Label { Text = Resources.Traegheit, AutoSize = true });
            table.Controls.Add(lblInertiaTotalResult);
            table.Controls.Add(uebernehmen_J);
            table.Controls.Add(new Label { Text = Resources.Beschleunigung, AutoSize = true });
            table.Controls.Add(lblAccelerationResult);
            Controls.Add(table);

            numPhaseMargin.ValueChanged += (s, e) => CalculateSpeedController();
            numCrossover.ValueChanged += (s, e) => CalculateSpeedController();
            lblInertiaTotalResult.TextChanged += (s, e) => inertia = ParseInertia(lblInertiaTotalResult.Text);
            // The lambdas read calculatedVp, currentCtrlData and inertia at click time. The
            // current-controller write always returns true, so its notice shows whenever the call
            // does not throw.
            uebernehmen_PRBS.Click += (s, e) => Apply(() => IdentManager.Device.SetSpeedCtrlParam(calculatedVp, calculatedTn));
            uebernehmen_I.Click += (s, e) => Apply(() => { IdentManager.Device.SetICtrlParams(currentCtrlData.Vp, currentCtrlData.Tn); return true; });
            uebernehmen_J.Click += (s, e) => Apply(() => IdentManager.Device.SetJParam(inertia));
        }

        /// <summary>
        /// If IdentManager is not yet set, the result stays blank until SetPrbsData runs again or a
        /// numeric value changes after it is set.
        /// </summary>
        public void SetPrbsData(AnalysisResultPrbs data)
        {
            prbsData = data;
            CalculateSpeedController();
        }

        /// <summary>
        /// data must not be null, because Vp and Tn are read from it at once.
        /// </summary>
        public void SetICtrlData(AnalysisResultCurrentCtrl data)
        {
            currentCtrlData = data;
            lblCurrentCtrlResult.Text = String.Format(CultureInfo.CurrentCulture, "Vp = {0:0.###}, Tn = {1:0.###}", data.Vp, data.Tn);
            uebernehmen_I.Enabled = true;
        }

        public float GetCalculatedVp()
        {
            return calculatedVp;
        }

        public float GetCalculatedTn()
        {
            return calculatedTn;
        }

        private void CalculateSpeedController()
        {
            if (prbsData == null || IdentManager == null)
                return;
            double phaseMargin = (double)numPhaseMargin.Value, crossover = (double)numCrossover.Value;
            // Tn has to come first: the gain calculation takes this reset time as an input, and
            // both use the filter time stored with the PRBS data.
            double resetTime = IdentManager.PrbsManager.CalculateResetTime(prbsData, phaseMargin, crossover, prbsData.Tfilt);
            calculatedTn = (float)resetTime;
            calculatedVp = (float)IdentManager.PrbsManager.CalculateGain(prbsData, crossover, resetTime, prbsData.Tfilt);
            // At most three decimals are shown, so a Vp of 0.12345 appears as 0.123 while the full
            // float is what gets written.
            lblSpeedCtrlResult.Text = String.Format(CultureInfo.CurrentCulture, "Vp = {0:0.###}, Tn = {1:0.###}", calculatedVp, calculatedTn);
            uebernehmen_PRBS.Enabled = true;
        }

        /// <summary>
        /// The inertia label shows kg·cm² ("1.2 kg*cm²"); the drive takes kg·m².
        /// </summary>
        private static double ParseInertia(string text)
        {
            double value;
            // "1.2 kg*cm²" gives "1.2", and 1.2 / 10000 gives 0.00012. Parsing uses the current
            // culture's decimal separator, and empty or unparseable text gives 0.
            string number = text.Split(' ')[0];
            return double.TryParse(number, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value / 10000 : 0;
        }

        /// <summary>
        /// A false result from write skips the notice; exceptions from write are not caught here.
        /// </summary>
        private void Apply(Func<bool> write)
        {
            if (write())
                MessageBox.Show(Resources.ParaAenderungHinweis);
        }
    }

    public class ResultsControl9400 : ResultsControl
    {
    }

    public class ResultsControl8400 : ResultsControl
    {
    }

    public class ResultsControli900 : ResultsControl
    {
    }

    public class ResultsControli750 : ResultsControl
    {
    }

    /// <summary>
    /// The i700 double axis keeps the shown results per axis: switching the axis shows that axis's
    /// results again (WerteUbernehmen*), the texts of each axis are kept in the *_ErgebnisA/B fields.
    /// </summary>
    public class ResultsControli700 : ResultsControl
    {
        /// <summary>
        /// Slot 0 holds axis A and slot 1 axis B.
        /// </summary>
        private readonly string[] speedCtrlResult = new string[2];
        private readonly string[] currentCtrlResult = new string[2];
        private int axis;

        public string J_ErgebnisA { get; set; }
        public string J_ErgebnisB { get; set; }
        public string Acc_ErgebnisA { get; set; }
        public string Acc_ErgebnisB { get; set; }
        public string OverShootOld_ErgebnisA { get; set; }
        public string OverShootOld_ErgebnisB { get; set; }
        public string TanOld_ErgebnisA { get; set; }
        public string TanOld_ErgebnisB { get; set; }
        public string TausOld_ErgebnisA { get; set; }
        public string TausOld_ErgebnisB { get; set; }
        public string OverShootNew_ErgebnisA { get; set; }
        public string OverShootNew_ErgebnisB { get; set; }
        public string TanNew_ErgebnisA { get; set; }
        public string TanNew_ErgebnisB { get; set; }
        public string TausNew_ErgebnisA { get; set; }
        public string TausNew_ErgebnisB { get; set; }

        public ResultsControli700()
        {
            // Every change of these labels, including those made by CalculateSpeedController and
            // SetICtrlData, is stored under the current axis. So SchalteAufAchseB must be called
            // before results arrive for an axis.
            lblSpeedCtrlResult.TextChanged += (s, e) => speedCtrlResult[axis] = lblSpeedCtrlResult.Text;
            lblCurrentCtrlResult.TextChanged += (s, e) => currentCtrlResult[axis] = lblCurrentCtrlResult.Text;
        }

        /// <summary>
        /// This only changes the index; the shown labels update once the caller calls
        /// WerteUbernehmen*.
        /// </summary>
        public void SchalteAufAchseB(bool axisB)
        {
            axis = axisB ? 1 : 0;
        }

        public void WerteUbernehmenPRBS(bool onOff)
        {
            // For an axis with no stored result the label is set to null and shows empty. Turning
            // it off only hides the label and keeps its text.
            if (onOff)
                lblSpeedCtrlResult.Text = speedCtrlResult[axis];
            lblSpeedCtrlResult.Visible = onOff;
            uebernehmen_PRBS.Enabled = onOff;
        }

        public void WerteUbernehmenI(bool onOff)
        {
            if (onOff)
                lblCurrentCtrlResult.Text = currentCtrlResult[axis];
            lblCurrentCtrlResult.Visible = onOff;
            uebernehmen_I.Enabled = onOff;
        }

        public void WerteUbernehmenJ(bool onOff)
        {
            // Unlike PRBS and I, the text is set even when onOff is false. Setting it re-parses
            // inertia, so the J write always uses the selected axis.
            lblInertiaTotalResult.Text = axis == 1 ? J_ErgebnisB : J_ErgebnisA;
            lblAccelerationResult.Text = axis == 1 ? Acc_ErgebnisB : Acc_ErgebnisA;
            lblInertiaTotalResult.Visible = onOff;
            lblAccelerationResult.Visible = onOff;
            uebernehmen_J.Enabled = onOff;
        }
    }
}
