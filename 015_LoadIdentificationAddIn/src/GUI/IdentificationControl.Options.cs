/*
 * Handles the option, axis and settings events of the identification control. Selecting axis A or
 * B points IdentManager and Resultsi700 at that axis, reads the axis's PDO parameter (10276 for A,
 * 12324 for B) to set the PDO checkbox and start button, and repaints the status indicators from
 * the per-axis done flags. The PDO checkbox handler uses auswahlAchseB to pick the same parameter
 * and writes the checkbox state back to it. Other handlers open the help PDF, rebuild the current
 * spectra when the x-axis scaling changes, validate settings inputs, save the autosave path to an
 * ini file, and toggle the fit button.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using LoadIdentificationAddIn.Properties;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Tools;
using ZedGraph;

namespace LoadIdentificationAddIn.GUI
{
	public partial class IdentificationControl : UserControl, IAddInControl
	{
        /// <summary>
        /// Shows or hides the three old step-response labels. Text is filled only when
        /// DeviceCheck.Isi700DA passes: axis A results if auswahlAchseA is checked, otherwise axis
        /// B. Visibility is set for any device, so on other devices the labels keep whatever text
        /// they had.
        /// </summary>
        public void WerteUbernehmenStepOld(bool OnOff)
        {
            lblOvershootOld.Visible = OnOff;
            lblRiseTimeOld.Visible = OnOff;
            lblSettlingTimeOld.Visible = OnOff;

            if (DeviceCheck.Isi700DA(DeviceDescription))
            {
                if (auswahlAchseA.Checked == true)
                {
                    lblOvershootOld.Text = Resultsi700.OverShootOld_ErgebnisA;
                    lblRiseTimeOld.Text = Resultsi700.TanOld_ErgebnisA;
                    lblSettlingTimeOld.Text = Resultsi700.TausOld_ErgebnisA;
                }
                else
                {
                    lblOvershootOld.Text = Resultsi700.OverShootOld_ErgebnisB;
                    lblRiseTimeOld.Text = Resultsi700.TanOld_ErgebnisB;
                    lblSettlingTimeOld.Text = Resultsi700.TausOld_ErgebnisB;
                }

            }
        }
       /// <summary>
       /// Same as WerteUbernehmenStepOld, but for the new step-response labels and the New result
       /// fields.
       /// </summary>
       public void WerteUbernehmenStepNew(bool OnOff)
        {
            lblOvershootNew.Visible = OnOff;
            lblRiseTimeNew.Visible = OnOff;
            lblSettlingTimeNew.Visible = OnOff;


            if (DeviceCheck.Isi700DA(DeviceDescription))
            {
                if (auswahlAchseA.Checked == true)
                {
                    lblOvershootNew.Text = Resultsi700.OverShootNew_ErgebnisA;
                    lblRiseTimeNew.Text = Resultsi700.TanNew_ErgebnisA;
                    lblSettlingTimeNew.Text = Resultsi700.TausNew_ErgebnisA;
                }
                else
                {
                    lblOvershootNew.Text = Resultsi700.OverShootNew_ErgebnisB;
                    lblRiseTimeNew.Text = Resultsi700.TanNew_ErgebnisB;
                    lblSettlingTimeNew.Text = Resultsi700.TausNew_ErgebnisB;
                }
            }
        }

        /// <summary>
        /// Fires on both check and uncheck, but the body runs only when A becomes checked on a
        /// device that passes DeviceCheck.Isi700DA. The unchecking side of an axis switch therefore
        /// does nothing. Axis 0 is set before any parameter read so the reads and results below
        /// refer to axis A.
        /// </summary>
        private void auswahlAchseA_CheckedChanged(object sender, EventArgs e)
        {
            if (auswahlAchseA.Checked == true && DeviceCheck.Isi700DA(DeviceDescription))
            {
                IdentManager.SetAxis(0);
                Resultsi700.SchalteAufAchseB(false);

                PdoCheckBox.Text = Properties.Resources.PDO_abschalten;
                // Parameter 10276 subindex 0 decides the start state: 0 enables start and checks
                // PdoCheckBox, any other value disables start. Setting Checked triggers
                // PdoCheckBox_CheckedChanged. For value 0 (checked) or 1 (unchecked) that handler
                // finds the state already matching and returns without writing.
                int PDO = Convert.ToInt32(IdentManager.GetParam(10276, 0, true).ParameterValue.Value);

                if (PDO == 0)
                {
                    btIdentStart.Enabled = true;
                    PdoCheckBox.Checked = true;
                    pictureBox1.Image = Resources.Ok;
                }
                else
                {
                    btIdentStart.Enabled = false;
                    PdoCheckBox.Checked = false;
                    pictureBox1.Image = Resources.Achtung;
                }


                // Without a PRBS result for this axis, the new step settings option is disabled
                // and also unchecked, so it cannot remain active from the other axis.
                if (merkerDonePrbsA == true)
                {
                    pbDonePrbs.BackColor = Color.LightGreen;
                    Resultsi700.WerteUbernehmenPRBS(true);
                    checkStepSettingsNew.Enabled = true;
                }
                else
                {
                    pbDonePrbs.BackColor = Color.LightCoral;
                    Resultsi700.WerteUbernehmenPRBS(false);
                    checkStepSettingsNew.Enabled = false;
                    checkStepSettingsNew.Checked = false;
                }
                if (merkerDoneCCA == true)
                {
                    pbDoneCurrentController.BackColor = Color.LightGreen;
                    Resultsi700.WerteUbernehmenI(true);
                }
                else
                {
                    pbDoneCurrentController.BackColor = Color.LightCoral;
                    Resultsi700.WerteUbernehmenI(false);
                }
                if (merkerDoneInertiaA == true)
                {
                    pbDoneInertia.BackColor = Color.LightGreen;
                    Resultsi700.WerteUbernehmenJ(true);
                }
                else
                {
                    pbDoneInertia.BackColor = Color.LightCoral;
                    Resultsi700.WerteUbernehmenJ(false);
                }


                // WerteUbernehmenStepOld and WerteUbernehmenStepNew read auswahlAchseA again, so
                // here they pick the axis A results.
                if (merkerDoneStepOldA == true)
                {
                    pbDoneStepOld.BackColor = Color.LightGreen;
                    WerteUbernehmenStepOld(true);

                }
                else
                {
                    pbDoneStepOld.BackColor = Color.LightCoral;
                    WerteUbernehmenStepOld(false);

                }
                if (merkerDoneStepNewA == true)
                {
                    pbDoneStepNew.BackColor = Color.LightGreen;
                    WerteUbernehmenStepNew(true);
                }
                else
                {
                    pbDoneStepNew.BackColor = Color.LightCoral;
                    WerteUbernehmenStepNew(false);
                }
                // These last four indicators only change colour. No result values are loaded for
                // them.
                if (merkerDoneCurrentA == true)
                    pbDoneCurrent.BackColor = Color.LightGreen;
                else
                    pbDoneCurrent.BackColor = Color.LightCoral;

                if (merkerDonePrbs_CurrentA == true)
                    pbDonePrbs_Current.BackColor = Color.LightGreen;
                else
                    pbDonePrbs_Current.BackColor = Color.LightCoral;

                if (merkerDonePrbs_SpeedA == true)
                    pbDonePrbs_Speed.BackColor = Color.LightGreen;
                else
                    pbDonePrbs_Speed.BackColor = Color.LightCoral;

                if (merkerDonePrbs_PositionA == true)
                    pbDonePrbs_Position.BackColor = Color.LightGreen;
                else
                    pbDonePrbs_Position.BackColor = Color.LightCoral;

            }

        }

        /// <summary>
        /// Mirror of the axis A handler, using axis 1, parameter 12324 and the B done flags. A
        /// change to one handler usually needs the same change in the other.
        /// </summary>
        private void auswahlAchseB_CheckedChanged(object sender, EventArgs e)
        {
            if (auswahlAchseB.Checked == true && DeviceCheck.Isi700DA(DeviceDescription))
            {
                IdentManager.SetAxis(1);
                Resultsi700.SchalteAufAchseB(true);

                PdoCheckBox.Text = Properties.Resources.PDO_abschalten;
                int PDO = Convert.ToInt32(IdentManager.GetParam(12324, 0, true).ParameterValue.Value);

                if (PDO == 0)
                {
                    btIdentStart.Enabled = true;
                    PdoCheckBox.Checked = true;
                    pictureBox1.Image = Resources.Ok;

                }
                else
                {
                    btIdentStart.Enabled = false;
                    PdoCheckBox.Checked = false;
                    pictureBox1.Image = Resources.Achtung;

                }



                if (merkerDonePrbsB == true)
                {
                    pbDonePrbs.BackColor = Color.LightGreen;
                    Resultsi700.WerteUbernehmenPRBS(true);
                    checkStepSettingsNew.Enabled = true;
                }
                else
                {
                    pbDonePrbs.BackColor = Color.LightCoral;
                    Resultsi700.WerteUbernehmenPRBS(false);
                    checkStepSettingsNew.Enabled = false;
                    checkStepSettingsNew.Checked = false;
                }
                if (merkerDoneCCB == true)
                {
                    pbDoneCurrentController.BackColor = Color.LightGreen;
                    Resultsi700.WerteUbernehmenI(true);
                }
                else
                {
                    pbDoneCurrentController.BackColor = Color.LightCoral;
                    Resultsi700.WerteUbernehmenI(false);
                }
                if (merkerDoneInertiaB == true)
                {
                    pbDoneInertia.BackColor = Color.LightGreen;
                    Resultsi700.WerteUbernehmenJ(true);
                }
                else
                {
                    pbDoneInertia.BackColor = Color.LightCoral;
                    Resultsi700.WerteUbernehmenJ(false);
                }


                if (merkerDoneStepOldB == true)
                {
                    pbDoneStepOld.BackColor = Color.LightGreen;
                    WerteUbernehmenStepOld(true);
                }
                else
                {
                    pbDoneStepOld.BackColor = Color.LightCoral;
                    WerteUbernehmenStepOld(false);
                }
                if (merkerDoneStepNewB == true)
                {
                    pbDoneStepNew.BackColor = Color.LightGreen;
                    WerteUbernehmenStepNew(true);
                }
                else
                {
                    pbDoneStepNew.BackColor = Color.LightCoral;
                    WerteUbernehmenStepNew(false);
                }
                if (merkerDoneCurrentB == true)
                    pbDoneCurrent.BackColor = Color.LightGreen;
                else
                    pbDoneCurrent.BackColor = Color.LightCoral;

                if (merkerDonePrbs_CurrentB == true)
                    pbDonePrbs_Current.BackColor = Color.LightGreen;
                else
                    pbDonePrbs_Current.BackColor = Color.LightCoral;

                if (merkerDonePrbs_SpeedB == true)
                    pbDonePrbs_Speed.BackColor = Color.LightGreen;
                else
                    pbDonePrbs_Speed.BackColor = Color.LightCoral;

                if (merkerDonePrbs_PositionB == true)
                    pbDonePrbs_Position.BackColor = Color.LightGreen;
                else
                    pbDonePrbs_Position.BackColor = Color.LightCoral;



            }
        }
        /// <summary>
        /// Keeps the drive parameter in step with the checkbox: checked writes 0 and enables start,
        /// unchecked writes 1 and disables start. Axis A uses index 10276 with 0x6041 as the check
        /// parameter, and axis B uses 12324 with 0x6841.
        /// </summary>
        private void PdoCheckBox_CheckedChanged(object sender, EventArgs e)
        {

            int iDX;
            int subIndex = 0;
            Boolean boolNoCyclicPdos = true;

            iDX = 10276;
            uint SerArt = 0x6041;
            if (auswahlAchseB.Checked)
            {
                iDX = 12324;
                SerArt = 0x6841;
            }

            IParameterResult res_PDO = IdentManager.GetParam(iDX, subIndex, boolNoCyclicPdos);
            int PDO = Convert.ToUInt16(res_PDO.ParameterValue.Value);
            // Returns early when the parameter already matches the checkbox, for example checked
            // with value 0 or unchecked with value 1. This covers the programmatic Checked sets in
            // the axis handlers. Any value other than 0 or 1 always falls through to the write.
            if ((PdoCheckBox.Checked == true
                && PDO == 0)


            || (PdoCheckBox.Checked == false
                && PDO == 1))
            {
                return;
            }

            IParameterResult res_SerArt = IdentManager.GetParam((int)SerArt, subIndex, boolNoCyclicPdos);
            int iServo = Convert.ToUInt16(res_SerArt.ParameterValue.Value);

            // When the lowest three bits of the value at SerArt are all set, the change is
            // refused. For example, 0x27 & 7 = 7. The checkbox is flipped back and a notice is
            // shown. The flip re-enters this handler, where the restored state matches the
            // unchanged parameter (0 or 1) and returns early.
            if ((iServo & 7) == 7)
            {
                PdoCheckBox.Checked ^= true;
                MessageBox.Show(Properties.Resources.ParaAenderungHinweis);
                return;
            }

            // The write result is not inspected. The button and icon follow the checkbox, not what
            // the drive accepted.
            if (PdoCheckBox.Checked == true)
            {
                IParameterResult res_set_PDO = IdentManager.SetParam(iDX, subIndex, boolNoCyclicPdos, 0);
                btIdentStart.Enabled = true;
                pictureBox1.Image = Resources.Ok;
            }
            else
            {
                IParameterResult res_set_PDO = IdentManager.SetParam(iDX, subIndex, boolNoCyclicPdos, 1);
                btIdentStart.Enabled = false;
                pictureBox1.Image = Resources.Achtung;
            }
        }

        /// <summary>
        /// Opens the help PDF from the AddIns folder next to the executable, but only when a PDF
        /// handler with an existing program file is registered. Otherwise it shows a message.
        /// </summary>
        private void btnBodeHelp_Click(object sender, EventArgs e)
		{
			FileInfo file = new FileInfo(Application.ExecutablePath);

            DirectoryInfo directoryInfo = file.Directory;

			DirectoryInfo directoryAddIn = new DirectoryInfo(Path.Combine(directoryInfo.FullName, @"AddIns"));

			bool bPdfPathFound = true;
			string pfadpdf = "";
			string[] pdfSplitPath = new string[1];

			// get Registry value for .pdf Reader
			try
			{
				// HKEY_CLASSES_ROOT\.pdf holds the name of the handler key. Registry.GetValue
				// returns null when the key is absent, so ToString throws, and the catch clears
				// the flag.
				pfadpdf = Microsoft.Win32.Registry.GetValue("HKEY_CLASSES_ROOT\\.pdf", "", "").ToString();
			} catch
			{ 
				bPdfPathFound = false;
			}

			// try to get path to pdf reader from registry
			string pdfCommand = "";
			if (!string.IsNullOrEmpty(pfadpdf))
			{
				// The default " " is returned when the command value is missing. It is not empty,
				// but its split has only one element, so the Length check below rejects it.
				pdfCommand = Convert.ToString(Microsoft.Win32.Registry.GetValue("HKEY_CLASSES_ROOT\\" + pfadpdf + "\\SHELL\\Open\\COMMAND", "", " "));
			}

			if (!string.IsNullOrEmpty(pdfCommand))
			{				
				// Splitting on quotes puts a quoted program path at index 1. For example,
				// "\"reader.exe\" \"%1\"" gives ["", "reader.exe", " ", "%1", ""].
				pdfSplitPath = pdfCommand.Split('"');
			} else
			{
				bPdfPathFound = false;
			}

			// use shellexec function
			if (bPdfPathFound && pdfSplitPath.Length > 1 && (File.Exists(pdfSplitPath[1].ToString()))) // split path to pdf program to check if path to program is correct
			{
				// Process.Start with a document path lets the shell open it with its associated
				// program, not necessarily the one checked above.
				Process.Start(Path.Combine(directoryAddIn.FullName, Properties.Resources.Hilfedatei));

			}
			else
			{
				// The resource string receives Environment.NewLine as its {0} placeholder.
				string strMGS = string.Format(Properties.Resources.PdfViewerFehlt, Environment.NewLine);
				MessageBox.Show(strMGS);
			}
			return;

		}
		/// <summary>
		/// Sets the x-axis title for hertz or order scaling, then replaces each spectral current
		/// curve. A curve is rebuilt only when its cBSpectralHide checkbox is checked; indices 0 to
		/// 9 are filtered this way, and any higher index is always rebuilt. New x values come from
		/// SpectralXAxis. Colours cycle through the ten ChartColours.
		/// </summary>
		private void Skalierung_aendern(Boolean inHz)
		{
			ZedGraph.GraphPane ZedGraphPaneCurrent = chartMotorCurrentFrequency.GraphPane;
            
            if (inHz)
				ZedGraphPaneCurrent.XAxis.Title.Text = Properties.Resources.Frequenz + " [Hz]";
			else
				ZedGraphPaneCurrent.XAxis.Title.Text = Properties.Resources.Als_Vielfaches;
			
			for (int i = 0; i < CurvesCurrentSpectralCounter; i++)
			{
				if (i==0 && (cBSpectralHide1.Checked == false)) continue;
				if (i==1 && (cBSpectralHide2.Checked == false)) continue;
				if (i==2 && (cBSpectralHide3.Checked == false)) continue;
				if (i==3 && (cBSpectralHide4.Checked == false)) continue;
				if (i==4 && (cBSpectralHide5.Checked == false)) continue;
				if (i==5 && (cBSpectralHide6.Checked == false)) continue;
				if (i==6 && (cBSpectralHide7.Checked == false)) continue;
				if (i==7 && (cBSpectralHide8.Checked == false)) continue;
				if (i==8 && (cBSpectralHide9.Checked == false)) continue;
				if (i==9 && (cBSpectralHide10.Checked == false)) continue;



				AnalysisResultCurrent curveData = CurvesCurrentData[i];

				// The old curve must leave the pane before the new one is added, or both would
				// stay plotted.
				ZedGraphPaneCurrent.CurveList.Remove(CurvesCurrentSpectral[i]);


				// plot spectra with the rescaled x axis
				CurvesCurrentSpectral[i] = ZedGraphPaneCurrent.AddCurve(Properties.Resources.Motorstrom + (i + 1).ToString(), SpectralXAxis(curveData), curveData.FreqDomainAmplitude, ChartColours[i%10]);
                // Every rebuilt curve is new, so its symbol starts at the default size and ends at
                // one tenth of it.
                CurvesCurrentSpectral[i].Symbol.Size = CurvesCurrentSpectral[i].Symbol.Size / 10;
                ZedGraphPaneCurrent.AxisChange();


			}
			// A single Refresh after all curves are replaced redraws the chart once.
			chartMotorCurrentFrequency.Refresh();
		}
		/// <summary>
		/// Also fires when SA_inHz is unchecked, passing false.
		/// </summary>
		private void SA_inHz_CheckedChanged(object sender, EventArgs e)
		{
			Skalierung_aendern(SA_inHz.Checked);
		}

		/// <summary>
		/// Unchecked order scaling means hertz.
		/// </summary>
		private void SA_alsOrdnung_CheckedChanged(object sender, EventArgs e)
		{
			Boolean inHz = !SA_alsOrdnung.Checked;
			Skalierung_aendern(inHz);
		}

		/// <summary>
		/// Revalidates every settings input and stores each validity flag. Speed boxes are checked
		/// in their selected unit against the rated speed and GetUPSMax. Time boxes use
		/// UpdateTimeBox, and the step tolerance must lie between 1 and 100.
		/// </summary>
		private void GrenzwertCheck()
		{
			SpeedInertia1_InputIsValid=ValueParser.UpdateSpeedBox(txtSpeedInertia1,cbUnitInertia,GetRatedRPM(), GetUPSMax());
			SpeedInertia2_InputIsValid=ValueParser.UpdateTimeBox(txtSpeedInertia2);

			SpeedCurrent1_InputIsValid=ValueParser.UpdateSpeedBox(txtSpeedCurrent1,cbUnitCurrent,GetRatedRPM(), GetUPSMax());
			SpeedCurrent2_InputIsValid=ValueParser.UpdateTimeBox(txtSpeedCurrent2);

			SpeedStep1_InputIsValid=ValueParser.UpdateSpeedBox(txtSpeedStep1,cbUnitStep,GetRatedRPM(), GetUPSMax());
			SpeedStep2_InputIsValid=ValueParser.UpdateTimeBox(txtSpeedStep2);
			ToleranceStep_InputIsValid=ValueParser.UpdateValueBox(txtToleranceStep,1,100);
		}

        /// <summary>
        /// Holds the tab that was selected at the last click on the tab control.
        /// </summary>
        public TabPage a { get; set; }
        private void IdentTabControl_Click(object sender, EventArgs e)
        {
            a = IdentTabControl.SelectedTab;

            // The settings tab is recognised by its German or English caption. If that text
            // changes, validation on click stops.
            if (a.Text == "Einstellungen" || a.Text == "Settings")
			{
				GrenzwertCheck();
			}
        }
        /// <summary>
        /// Editing the path unchecks autosave. If it was checked, that fires
        /// checkBoxAutoSave_CheckedChanged, which writes the new text to the ini file.
        /// </summary>
        private void AutosavePfad_TextChanged(object sender, EventArgs e)
        {
            checkBoxAutoSave.Checked = false;
        }

        /// <summary>
        /// Writes the ini file on every change, whether the box was checked or unchecked. The
        /// checked state itself is not saved.
        /// </summary>
        private void checkBoxAutoSave_CheckedChanged(object sender, EventArgs e)
		{
			// The StreamWriter replaces any existing file. Line one is the format marker V02, and
			// line two is the autosave path.
			StreamWriter inidatei = new StreamWriter(GetIniFilePath);
			inidatei.WriteLine("V02");
            inidatei.WriteLine(AutosavePfad.Text); 
            inidatei.Close();
        }

        /// <summary>
        /// Resolved from the customization service on every access. It points to
        /// AddInLoadIdentification.ini in the common application directory.
        /// </summary>
        private static string GetIniFilePath
        {
			get {
				ICustomization IniPath = SystemManager.GetService<ICustomization>();

				return Path.Combine(IniPath.CustomizedFolder.CommonApplicationDirectory.FullName, "AddInLoadIdentification.ini");
			}
        }

        /// <summary>
        /// Choosing STR, EMS, ZMS or DMS enables the fit button, and choosing KA disables it.
        /// </summary>
        private void fitChooseSTR_CheckedChanged_1(object sender, EventArgs e)
        {
			btnBodeFit.Enabled = true;
        }

        private void fitChooseEMS_CheckedChanged(object sender, EventArgs e)
        {
			btnBodeFit.Enabled = true;

		}

        private void fitChooseZMS_CheckedChanged(object sender, EventArgs e)
        {
			btnBodeFit.Enabled = true;
		}

        private void fitChooseDMS_CheckedChanged(object sender, EventArgs e)
        {
			btnBodeFit.Enabled = true;
		}

        /// <summary>
        /// KA is the only fit choice that turns the fit button off.
        /// </summary>
        private void fitChooseKA_CheckedChanged(object sender, EventArgs e)
        {
			btnBodeFit.Enabled = false;

		}
    }
}
