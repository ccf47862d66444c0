/*
 * On its first show the page sets itself up for its device: it looks up the device description,
 * creates the identification manager, subscribes to that manager's progress and finished events,
 * and passes the manager to every results panel. Panels are shown in settings-and-results pairs,
 * according to the device checks. Later shows return at once, and hiding does nothing, so the
 * manager and its subscriptions stay in place. The other helpers enable or disable the choice
 * controls and show warning boxes.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using LoadIdentificationAddIn.Manager;
using LoadIdentificationAddIn.Properties;
using LoadIdentificationAddIn.Tools;

namespace LoadIdentificationAddIn.GUI
{
    /// <summary>
    /// The page as the add-in manager shows it: when it is shown for its device it gets the
    /// family's identification manager, whose progress and results it displays, and shows the
    /// family's settings and results panels.
    /// </summary>
    public partial class IdentificationControl
    {
        private delegate void AxisChoiceOnOffInvoker(bool on);

        private delegate void ExcitationChoiceOnOffInvoker(bool on);

        private delegate void OnIdentProgressChangedCallback(object sender, ProgressReportEventArgs e);

        private delegate void OnIdentFinishedCallback(object sender, FinishedEventArgs e);

        public IAddInControlDescription AddInControlDescription { get; set; }

        public Control AddInControl
        {
            get { return this; }
        }

        public void OnShowAddInControl()
        {
            // An existing manager means setup has already run. Without this return, each show
            // would create another manager and subscribe to its events again.
            if (IdentManager != null)
                return;

            DeviceDescription = SystemManager.GetService<IDescriptionManager>().GetDescription(Device);
            // Autosave uses this product name as a folder name when per-device folders are chosen.
            Geraetename = DeviceDescription.ProductName;
            IdentManager = IdentificationManager.Create(Device, DeviceDescription);
            IdentManager.ProgressChanged += OnIdentProgressChanged;
            IdentManager.Finished += OnIdentFinished;

            Control9400.Visible = Results9400.Visible = DeviceCheck.Is9400HighLine(DeviceDescription);
            Control8400.Visible = Results8400.Visible = DeviceCheck.Is8400TopLine(DeviceDescription);
            Controli700.Visible = Resultsi700.Visible = DeviceCheck.Isi700(DeviceDescription);
            Controli900.Visible = Resultsi900.Visible = DeviceCheck.Isi900(DeviceDescription);
            Controli750.Visible = Resultsi750.Visible = DeviceCheck.Isi750(DeviceDescription);
            // Hidden results panels also get the manager.
            foreach (ResultsControl results in new ResultsControl[] { Results9400, Results8400, Resultsi700, Resultsi900, Resultsi750 })
                results.IdentManager = IdentManager;
            panel1.Visible = DeviceCheck.Isi700DA(DeviceDescription);

            SetDefaultSettings();
        }

        public void OnHideAddInControl()
        {
        }

        /// <summary>
        /// True selects axis B of an i700 double axis.
        /// </summary>
        private bool AxisChoice()
        {
            return auswahlAchseB.Checked;
        }

        private void AxisChoiceOnOff(bool on)
        {
            auswahlAchseA.Enabled = on;
            auswahlAchseB.Enabled = on;
        }

        /// <summary>
        /// The excitation choice (PRBS or multi-sine) of the drive train and the control loops.
        /// </summary>
        private void ExcitationChoiceOnOff(bool on)
        {
            radioBtnDo_PRBS.Enabled = on;
            radioBtnDo_MFE.Enabled = on;
            radioBtnDo_LowMFE.Enabled = on;
            radioBtnRa_PRBS.Enabled = on;
            radioBtnRa_MFE.Enabled = on;
            radioBtnRa_LowMFE.Enabled = on;
        }

        private void ShowCtrlWarning()
        {
            // PRBS is placed into the warning's format slot.
            MessageBox.Show(String.Format(Resources.MethodeWarnung, "PRBS"));
        }

        private void ShowApplicationUnknownWarning()
        {
            MessageBox.Show(Resources.ApplikationUnbekanntWarnung);
        }

        private void ShowApplicationWarning(string checkSum)
        {
            MessageBox.Show(String.Format(Resources.ApplikationWarnung, checkSum));
        }

        private bool ShowApplicationWarning2()
        {
            // Returns true only when the user answers Yes.
            return MessageBox.Show(Resources.ApplikationWarnung2, Resources.Titel_Hauptseite, MessageBoxButtons.YesNo) == DialogResult.Yes;
        }
    }
}
