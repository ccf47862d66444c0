/*
 * Handles Bode (frequency-response) data for the identification control: it checks the drive
 * application before identification on one device type, builds the two-pane amplitude/phase chart,
 * loads tab-separated *_Bode.txt files into a measurement slot, and writes a slot back to the same
 * format, either through a dialog or automatically to a set folder. Loading and saving share the
 * CurvesPrbsData array, the next-free-slot counter CurvesBodeCounter and the
 * CurvesBodeAlleGefuellt flag; the counter wraps to 0 after the tenth slot fills and sets the
 * flag. The save handler writes the layout the load handler parses: version header, parameter
 * lines, frequency rows, then scope rows with twenty values each. Loading indexes chart panes 0
 * and 1, so InitialiseBodeChart has to run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts;
using Lanrovel.Engineering.Customization.Contracts.UIElements;
using Lanrovel.Engineering.Customization.Contracts.UIElements.Controls;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.AddInManagement.Contracts.Contracts;
using Lanrovel.Engineering.GciManager.Contracts;
using Lanrovel.Model.Device;
using ZedGraph;
using LoadIdentificationAddIn.ContainerClasses;
using Lanrovel.Model.Communication;

namespace LoadIdentificationAddIn.GUI
{
    public partial class IdentificationControl : UserControl, IAddInControl
    {
        /// <summary>
        /// Returns true at once for any device that is not an IdentificationDevice9400. For that
        /// device it needs a known application, reads the application CRC through GetParam(3333, 0,
        /// false), and needs both the ApplParDescCheckSum entry in the application description and
        /// a CRC equal to the expected constant. If either is missing, it warns and returns false.
        /// If both hold but the stored checksum text differs, the user's answer from
        /// ShowApplicationWarning2 decides the result.
        /// </summary>
        private bool ApplicationCheck()
        {
            // `is` binds tighter than `==`, so this reads as "device is not the 9400 type"; every
            // other device skips all checks.
            if (this.IdentManager.Device is LoadIdentificationAddIn.Devices.IdentificationDevice9400 == false)
                return true;

            // Check CRC
            IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
            // The description manager is fetched above; both services come from SystemManager and
            // are used only after the application lookup succeeds.
            IApplicationManager applicationManager = SystemManager.GetService<IApplicationManager>();
            IApplication application = applicationManager.GetApplication(Device);

            // Without an application there is no description to compare, so the check fails after
            // a warning.
            if (application == null) 
            {
                ShowApplicationUnknownWarning();
                return false;
            }

            IParameterResult ApplCrc = IdentManager.GetParam(3333, 0, false);
            // The parameter value goes through Convert.ToInt32 before widening to Int64. The
            // constant below is cast unchecked to int, so both sides of the comparison use the
            // same signed 32-bit range.
            Int64 iAct_ApplCRC = Convert.ToInt32(ApplCrc.ParameterValue.Value);// Istwert einlesen

            // The description's PropertyBag supplies the checksum text that is compared with the
            // expected string below.
            IApplicationDescription desc = descriptionManager.GetDescription(application);
            string checkSum;

            // Both conditions must hold to reach the checksum comparison; the `&&` short-circuits
            // after a failed lookup, but TryGetValue has already set checkSum to null by then.
            if ((desc.PropertyBag.TryGetValue("ApplParDescCheckSum", out checkSum))
                 && (iAct_ApplCRC == unchecked((int)0xAFCF48CE)))
            {
                // This is an exact, case-sensitive string comparison. A mismatch is not fatal on
                // its own; the user may choose to continue.
                if (checkSum != "5EF5CE7756A561AC3307D1DB3F45FBD5")
                {                                                     
                    bool ret = ShowApplicationWarning2();
                    if (ret == false)
                      return false;
                }
            }
            else
            {
               // Reached when the checksum entry is absent, in which case checkSum is null, or
               // when the CRC does not match. Identification is refused either way.
               ShowApplicationWarning(checkSum);
               return false;
            }
            return true;
            
        }

        /// <summary>
        /// Resets the Bode tab to its empty state and rebuilds the chart. Delete, save and fit stay
        /// disabled, and only the KA fit choice is active, until btnBodeLoad_Click enables them
        /// after a file has been read.
        /// </summary>
        private void InitialiseBodeChart()
        {
            btnBodeDel.Enabled = false;
            btnBodeDelAll.Enabled = false;
            btnBodeSave.Enabled = false;
            btnBodeFit.Enabled = false;
            fitChooseKA.Checked = true;
            fitChooseSTR.Enabled = false;
            fitChooseEMS.Enabled = false;
            fitChooseZMS.Enabled = false;
            fitChooseDMS.Enabled = false;

            // Clearing PaneList drops any earlier panes and their curves. Without the clear,
            // repeated initialisation would stack extra panes.
            MasterPane mp = this.chartBode.MasterPane;
            mp.PaneList.Clear();
            mp.Title.IsVisible = true;
            mp.Title.Text = LoadIdentificationAddIn.Properties.Resources.Ueberschrift_Bode;
            // Halving the gap pulls the panes closer to the master title. InnerPaneGap and Margin
            // are set in pixels-per-pane units used by ZedGraph layout.
            mp.TitleGap = mp.TitleGap / 2;
            mp.Margin.All = 3;
            mp.InnerPaneGap = 5;
            // Both panes use one common scale factor, so amplitude and phase axes are labelled
            // with the same power-of-ten factor.
            mp.IsCommonScaleFactor = true;

            GraphPane gp;
            // The amplitude pane must be added first and the phase pane second. The load handler
            // addresses them as MasterPane[0] and MasterPane[1].
            gp = this.CreateAmplitudeChart();
            mp.Add(gp);

            gp = this.CreatePhaseChart();
            mp.Add(gp);

            // ZedGraph needs a Graphics object to measure text for layout and axis ranges. The
            // using block disposes it as soon as both calls are done.
            using (Graphics g = this.CreateGraphics())
            {
                mp.SetLayout(g, PaneLayout.ExplicitCol12);
                mp.AxisChange(g);
            }
        }

        /// <summary>
        /// Reads a user-chosen *_Bode.txt file into the slot named in txtBode and stores it as a
        /// new AnalysisResultPrbs in CurvesPrbsData. It then replaces that slot's amplitude and
        /// phase curves, activates the measurement, enables the editing buttons, and redraws the
        /// five scope passes on chartBodeDrz. When the file fills the next free slot, the shared
        /// slot counter advances.
        /// </summary>
        private void btnBodeLoad_Click(object sender, EventArgs e)

        {
            // Anzuzeigender Messplatz
            AnalysisResultPrbs[] ResultsPrbs = this.CurvesPrbsData;
            // Pane 0 holds amplitude and pane 1 holds phase, as set up by InitialiseBodeChart.
            MasterPane mpBode = chartBode.MasterPane;
            // txtBode is 1-based and slots are 0-based, so an entry of 3 selects slot 2.
            // Text that is not a valid slot number is refused here.
            int Messplatz;
            // A number above the array length is refused only when all slots are already filled.
            // Otherwise the next check moves it to the next free slot.
            if (!int.TryParse(txtBode.Text, out Messplatz) || Messplatz < 1 || (Messplatz > ResultsPrbs.Length && CurvesBodeAlleGefuellt))
            {
                MessageBox.Show(LoadIdentificationAddIn.Properties.Resources.BelegterMessplatzFehler);
                return;
            }
            // Messplatz is 0-based from here on, for both the array index and the curve lists.
            Messplatz = Messplatz - 1;
            char[] tabArr = new char[] { '\t' };
            bool bVersionOld = true; // gibt an ob es sich um eine alte Datei handelt, die schon vor der Einfühgung der Versionsnummer angelegt wurde
            double sampleT;
            // Slots can only be filled in order. With CurvesBodeCounter 2 (slots 0 and 1 in use),
            // an entry of 5 gives Messplatz 4. That is greater than 2, so the load goes to slot 2
            // and the message names slot 3. An entry of 3 is already the next free slot and passes
            // without a message.
            if (Messplatz > CurvesBodeCounter)
            {
                if (CurvesBodeAlleGefuellt == false)
                {
                    Messplatz = CurvesBodeCounter;
                    string fehlertextMessplatz = String.Format(LoadIdentificationAddIn.Properties.Resources.FreierMessplatzFehler, Convert.ToString(Messplatz + 1));
                    MessageBox.Show(fehlertextMessplatz);
                }
            }
            bool showdata = true;
            // showdata is false only for slots before the most recently filled one. With
            // CurvesBodeCounter 3, slots 0 and 1 load with false and slot 2 with true. The flag is
            // passed to MessungAktivierenPrbs.
            if (Messplatz < CurvesBodeCounter - 1)
            {
                showdata = false;
            }

            // Bode Datei einlesen
            OpenFileDialog readFileDialog = new OpenFileDialog();
            // The preset name doubles as a cancel marker. ShowDialog's result is not checked, and
            // a FileName still equal to the pattern means no file was picked, so nothing is read
            // or redrawn.
            readFileDialog.FileName = "*_Bode.txt";
            readFileDialog.Filter = @"Bode Files|*_Bode.txt";
            readFileDialog.Title = "Select a File";
            readFileDialog.ShowDialog();
            if (readFileDialog.FileName != "*_Bode.txt")
            {
                try
                {
                    // The first loop line is the header at -1. The header branch reads all further
                    // header lines itself without advancing this counter, so the first frequency
                    // row is at 0. Row N, the line after it and each line after that are told
                    // apart by this value.
                    int iFileLineCounter = -1; // Wird für die Unterscheidung von ANG2+ und ANG2 verwendet. Bei jeder eingelesenen Zeile wird iFileLineCounter um eins erhöht
                    // iTimePointer is the write index into the scope arrays, advanced once per
                    // scope row. iSignalPointer is the scope row count read from the file.
                    int iTimePointer = 0;
                    int iSignalPointer = 0;
                    int iXSize = 0;
                    StreamReader inStreamR = new StreamReader(readFileDialog.FileName);
                    if (inStreamR != null)
                    {
                        while (inStreamR.EndOfStream == false)
                        {
                            string strLine = inStreamR.ReadLine();
                            // A count of 1 makes Split return the whole line as its single
                            // element, so strArr[0] is always the full line.
                            string[] strArr = strLine.Split(tabArr, 1);     // Enthaelt komplette ZeilePruefung ob V02 oder nicht
                            // With a count of 3 the third element keeps everything after the
                            // second tab. Rows with fewer than three fields make the indexing
                            // below throw, and the catch block reports that.
                            string[] valArr = strLine.Split(tabArr, 3);     // Enthaelt den linken und rechten Wert einer jeden Zeile
                            // Scope rows need twenty fields. A shorter row throws
                            // IndexOutOfRangeException when a missing field is indexed, and that
                            // ends the read through the catch.
                            string[] valArrSD = strLine.Split(tabArr, 20);  // Enthaelt bis zu 5x4 Wert pro Zeile 

                            // Datei einlesen
                            if (iFileLineCounter == -1) // speichert allgemeine Daten ab
                            {
                                // version
                                int VersionNr;
                                int KindOfPlantInt;
                                int autoFormInt;
                                double N_ratedDouble, M_ratedDouble, M_excitationDouble, M_offsetDouble;
                                double vp_Drz, tn_Drz, tv_Drz, tfilt, vp_Curr, tn_Curr, vp_Pos;
                                string FchopString;
                                // A leading 'V' marks a versioned file. "V02" gives Substring "02"
                                // and version 2. An empty first line throws here and is reported
                                // by the catch.
                                if (strLine[0] == 'V')
                                {
                                    bVersionOld = false;
                                    strLine = strLine.Substring(1);
                                    VersionNr = Convert.ToInt32(strLine);
                                    
                                    strLine = inStreamR.ReadLine();
                                    // An unrecognised plant name leaves -1. The save handler's
                                    // default case writes such a slot back as "MechPlant".
                                    KindOfPlantInt = -1;
                                    if (strLine == "MechPlant")
                                    {
                                        KindOfPlantInt = 0;
                                    }
                                    else if (strLine == "CurrentLoop")
                                    {
                                        KindOfPlantInt = 1;
                                    }
                                    else if (strLine == "SpeedLoop")
                                    {
                                        KindOfPlantInt = 2;
                                    }
                                    else if (strLine == "PositionLoop")
                                    {
                                        KindOfPlantInt = 3;
                                    }
                                    strLine = inStreamR.ReadLine();
                                    // HFMFE, LFMFE and LONGMFE all map to 1 and PRBS to 0. The
                                    // save handler later chooses among the three names of kind 1
                                    // again using the sample time and scope length.
                                    autoFormInt = 0;
                                    if (strLine == "HFMFE")
                                    {
                                        autoFormInt = 1;
                                    }
                                    else if (strLine == "LFMFE")
                                    {
                                        autoFormInt = 1;
                                    }
                                    else if (strLine == "PRBS")
                                    {
                                        autoFormInt = 0;
                                    }
                                    else if (strLine == "LONGMFE")
                                    {
                                        autoFormInt = 1;
                                    }
                                    else
                                    {
                                        autoFormInt = 0;
                                        // An unknown excitation closes the file and returns from
                                        // inside the try. That skips the redraw after the catch
                                        // and leaves the slot as it was.
                                        MessageBox.Show(LoadIdentificationAddIn.Properties.Resources.FehlerDatenmengeNichtUnterstuetzt);
                                        inStreamR.Close();
                                        return;
                                    }
                                    strLine = inStreamR.ReadLine();
                                    // The following lines are read strictly in the order the save
                                    // handler writes them: N_rated, M_rated, M_excitation,
                                    // M_Offset, SampleTime, the speed controller values, the
                                    // current controller values and Vp_Pos. Reordering either side
                                    // breaks loading.
                                    N_ratedDouble = ExtractDoubleValue(strLine);
                                    strLine = inStreamR.ReadLine();
                                    M_ratedDouble = ExtractDoubleValue(strLine);
                                    strLine = inStreamR.ReadLine();
                                    M_excitationDouble = ExtractDoubleValue(strLine);
                                    strLine = inStreamR.ReadLine();
                                    M_offsetDouble = ExtractDoubleValue(strLine);
                                    strLine = inStreamR.ReadLine();
                                    sampleT = ExtractDoubleValue(strLine);

                                    strLine = inStreamR.ReadLine();
                                    vp_Drz = ExtractDoubleValue(strLine);
                                    strLine = inStreamR.ReadLine();
                                    tn_Drz = ExtractDoubleValue(strLine);
                                    strLine = inStreamR.ReadLine();
                                    tv_Drz = ExtractDoubleValue(strLine);
                                    strLine = inStreamR.ReadLine();
                                    tfilt = ExtractDoubleValue(strLine);

                                    strLine = inStreamR.ReadLine();
                                    vp_Curr = ExtractDoubleValue(strLine);
                                    strLine = inStreamR.ReadLine();
                                    tn_Curr = ExtractDoubleValue(strLine);
                                    strLine = inStreamR.ReadLine();
                                    vp_Pos = ExtractDoubleValue(strLine);

                                    // Extract string
                                    strLine = inStreamR.ReadLine();
                                    // The chop frequency is kept as text. IndexOf finds the '=',
                                    // and +2 skips it and the following space, so "ChopFrequency =
                                    // 4 kHz" yields "4 kHz".
                                    int myspace = strLine.IndexOf("=") + 2;
                                    FchopString = strLine.Substring(myspace);

                                    // Each version adds header lines that are read and discarded
                                    // here. Version 2 has one extra line, which is the "SW-Version
                                    // = ..." line the save handler writes after the chop
                                    // frequency.
                                    if (VersionNr >= 2)
                                    {
                                        strLine = inStreamR.ReadLine();
                                    }
                                    if (VersionNr >= 3)
                                    {
                                        strLine = inStreamR.ReadLine();
                                    }
                                    if (VersionNr >= 4)
                                    {
                                        strLine = inStreamR.ReadLine(); // optimizeFilter
                                        strLine = inStreamR.ReadLine(); // filt
                                        strLine = inStreamR.ReadLine(); // vpdmp
                                        strLine = inStreamR.ReadLine(); // tndmp
                                        strLine = inStreamR.ReadLine(); // wmin
                                        strLine = inStreamR.ReadLine(); // filtmode
                                    }
                                    if (VersionNr >= 5)
                                    {
                                        strLine = inStreamR.ReadLine(); // ymin
                                        strLine = inStreamR.ReadLine(); // rescale
                                    }


                                    // This first read consumes the dashed separator line; the
                                    // second reads the frequency row count.
                                    strLine = inStreamR.ReadLine();
                                    strLine = inStreamR.ReadLine();
                                    strArr = strLine.Split(tabArr, 1);
                                    iXSize = Convert.ToInt32(strArr[0]); // size_X in scope
                                }
                                else
                                {
                                    // Unversioned files start directly with the frequency row
                                    // count and carry no parameters. The parameters are zeroed,
                                    // the chop frequency defaults to "4 kHz", and the sample time
                                    // is read later from the line after the frequency rows.
                                    bVersionOld = true;
                                    KindOfPlantInt = -1;
                                    autoFormInt = 0;
                                    N_ratedDouble = 0;
                                    M_ratedDouble = 0;
                                    M_excitationDouble = 0;
                                    M_offsetDouble = 0;
                                    sampleT = 0;

                                    vp_Drz = 0;
                                    tn_Drz = 0;
                                    tv_Drz = 0;
                                    tfilt = 0;

                                    vp_Curr = 0;
                                    tn_Curr = 0;
                                    vp_Pos = 0;
                                    FchopString = "4 kHz";
                                    iXSize = Convert.ToInt32(strArr[0]); // size_X in scope
                                }
                                // read imported data
                                AnalysisResultPrbs tmpResults_Prbs = new AnalysisResultPrbs
                                {
                                    Frequency = new double[iXSize],
                                    Amplitude = new double[iXSize],
                                    Phase = new double[iXSize],
                                    SampleTime = sampleT,
                                    KindOfPlant = KindOfPlantInt,
                                    KindOfExcitation = autoFormInt,
                                    N_rated = N_ratedDouble,
                                    M_rated = Math.Round(M_ratedDouble, 2),
                                    M_excitation = M_excitationDouble,
                                    M_offset = M_offsetDouble,

                                    // Drehzahl, Iq-Regler und Lageregler
                                    Fchop = FchopString,
                                    Vp_Drz = vp_Drz,
                                    Tn_Drz = tn_Drz,
                                    Tv_Drz = tv_Drz,
                                    Tfilt = tfilt,
                                    Vp_Cur = vp_Curr,
                                    Tn_Cur = tn_Curr,
                                    Vp_Pos = vp_Pos
                                };
                                // The new object replaces whatever the slot held before, so the
                                // slot's earlier data and scope arrays are dropped from here on.
                                ResultsPrbs[Messplatz] = tmpResults_Prbs;
                            }
                            else // speichert Amp/Phase/SD ab
                            {
                                if (iFileLineCounter < ResultsPrbs[Messplatz].Frequency.Length) // speichert Amp/Phase ab
                                {
                                    ResultsPrbs[Messplatz].Frequency[iFileLineCounter] = Convert.ToDouble(valArr[0]);
                                    ResultsPrbs[Messplatz].Amplitude[iFileLineCounter] = Convert.ToDouble(valArr[1]);
                                    ResultsPrbs[Messplatz].Phase[iFileLineCounter] = Convert.ToDouble(valArr[2]);
                                }
                                else if (iFileLineCounter == ResultsPrbs[Messplatz].Frequency.Length) // speichert sample Time
                                {
                                    // In versioned files this line is the dashed separator and is
                                    // ignored; only old files carry the sample time here.
                                    if (bVersionOld == true)
                                    {
                                        sampleT = Convert.ToDouble(strArr[0]);
                                        ResultsPrbs[Messplatz].SampleTime = sampleT;
                                    }
                                }
                                else if (iFileLineCounter == ResultsPrbs[Messplatz].Frequency.Length + 1)
                                {
                                    // holt sich die Drehzahl das erste verwendete SD-Array
                                    iSignalPointer = Convert.ToInt32(strArr[0]); // gibt die Länge der einzelnen SD-Arrys an

                                    ResultsPrbs[Messplatz].ScopeDataTime = new PrbsScopeData
                                    {
                                        Passes = new[]
                                          {
                                            new PrbsPassScopeData
                                            {
                                                MotorSpeedActual = new double[iSignalPointer],
                                                TorqueSetpoint = new double[iSignalPointer]
                                            },
                                            new PrbsPassScopeData
                                            {
                                                MotorSpeedActual = new double[iSignalPointer],
                                                TorqueSetpoint = new double[iSignalPointer]
                                            },
                                            new PrbsPassScopeData
                                            {
                                                MotorSpeedActual = new double[iSignalPointer],
                                                TorqueSetpoint = new double[iSignalPointer]
                                            },
                                            new PrbsPassScopeData
                                            {
                                                MotorSpeedActual = new double[iSignalPointer],
                                                TorqueSetpoint = new double[iSignalPointer]
                                            },
                                            new PrbsPassScopeData
                                            {
                                                MotorSpeedActual = new double[iSignalPointer],
                                                TorqueSetpoint = new double[iSignalPointer]
                                            },
                                        }
                                    };
                                    ResultsPrbs[Messplatz].ScopeDataValue = new PrbsScopeData
                                    {
                                        Passes = new[]
                                        {
                                            new PrbsPassScopeData
                                            {
                                                MotorSpeedActual = new double[iSignalPointer],
                                                TorqueSetpoint = new double[iSignalPointer]
                                            },
                                            new PrbsPassScopeData
                                            {
                                                MotorSpeedActual = new double[iSignalPointer],
                                                TorqueSetpoint = new double[iSignalPointer]
                                            },
                                            new PrbsPassScopeData
                                            {
                                                MotorSpeedActual = new double[iSignalPointer],
                                                TorqueSetpoint = new double[iSignalPointer]
                                            },
                                            new PrbsPassScopeData
                                            {
                                                MotorSpeedActual = new double[iSignalPointer],
                                                TorqueSetpoint = new double[iSignalPointer]
                                            },
                                            new PrbsPassScopeData
                                            {
                                                MotorSpeedActual = new double[iSignalPointer],
                                                TorqueSetpoint = new double[iSignalPointer]
                                            }
                                        }
                                    };

                                    // The counter advances only when the next free slot was loaded
                                    // and the file got as far as this line. After the tenth slot
                                    // it wraps to 0 and all slots count as filled, so later loads
                                    // may overwrite any slot.
                                    if (Messplatz == CurvesBodeCounter)
                                    {
                                        CurvesBodeCounter++;
                                        if (CurvesBodeCounter > 9)
                                        {
                                            CurvesBodeCounter = 0;
                                            CurvesBodeAlleGefuellt = true;
                                        }
                                    }
                                }
                                else // speichert Zeit und Referenz-/Messwert ab
                                {
                                    // Each scope row carries four values per pass in the order
                                    // speed time, speed value, torque time, torque value, for
                                    // passes 0 to 4. This matches the column order the save
                                    // handler writes.
                                    ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].MotorSpeedActual[iTimePointer] = Convert.ToDouble(valArrSD[0]);
                                    ResultsPrbs[Messplatz].ScopeDataValue.Passes[0].MotorSpeedActual[iTimePointer] = Convert.ToDouble(valArrSD[1]);
                                    ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].TorqueSetpoint[iTimePointer] = Convert.ToDouble(valArrSD[2]);
                                    ResultsPrbs[Messplatz].ScopeDataValue.Passes[0].TorqueSetpoint[iTimePointer] = Convert.ToDouble(valArrSD[3]);

                                    ResultsPrbs[Messplatz].ScopeDataTime.Passes[1].MotorSpeedActual[iTimePointer] = Convert.ToDouble(valArrSD[4]);
                                    ResultsPrbs[Messplatz].ScopeDataValue.Passes[1].MotorSpeedActual[iTimePointer] = Convert.ToDouble(valArrSD[5]);
                                    ResultsPrbs[Messplatz].ScopeDataTime.Passes[1].TorqueSetpoint[iTimePointer] = Convert.ToDouble(valArrSD[6]);
                                    ResultsPrbs[Messplatz].ScopeDataValue.Passes[1].TorqueSetpoint[iTimePointer] = Convert.ToDouble(valArrSD[7]);

                                    ResultsPrbs[Messplatz].ScopeDataTime.Passes[2].MotorSpeedActual[iTimePointer] = Convert.ToDouble(valArrSD[8]);
                                    ResultsPrbs[Messplatz].ScopeDataValue.Passes[2].MotorSpeedActual[iTimePointer] = Convert.ToDouble(valArrSD[9]);
                                    ResultsPrbs[Messplatz].ScopeDataTime.Passes[2].TorqueSetpoint[iTimePointer] = Convert.ToDouble(valArrSD[10]);
                                    ResultsPrbs[Messplatz].ScopeDataValue.Passes[2].TorqueSetpoint[iTimePointer] = Convert.ToDouble(valArrSD[11]);

                                    ResultsPrbs[Messplatz].ScopeDataTime.Passes[3].MotorSpeedActual[iTimePointer] = Convert.ToDouble(valArrSD[12]);
                                    ResultsPrbs[Messplatz].ScopeDataValue.Passes[3].MotorSpeedActual[iTimePointer] = Convert.ToDouble(valArrSD[13]);
                                    ResultsPrbs[Messplatz].ScopeDataTime.Passes[3].TorqueSetpoint[iTimePointer] = Convert.ToDouble(valArrSD[14]);
                                    ResultsPrbs[Messplatz].ScopeDataValue.Passes[3].TorqueSetpoint[iTimePointer] = Convert.ToDouble(valArrSD[15]);

                                    ResultsPrbs[Messplatz].ScopeDataTime.Passes[4].MotorSpeedActual[iTimePointer] = Convert.ToDouble(valArrSD[16]);
                                    ResultsPrbs[Messplatz].ScopeDataValue.Passes[4].MotorSpeedActual[iTimePointer] = Convert.ToDouble(valArrSD[17]);
                                    ResultsPrbs[Messplatz].ScopeDataTime.Passes[4].TorqueSetpoint[iTimePointer] = Convert.ToDouble(valArrSD[18]);
                                    ResultsPrbs[Messplatz].ScopeDataValue.Passes[4].TorqueSetpoint[iTimePointer] = Convert.ToDouble(valArrSD[19]);
                                    // A file with more scope rows than its declared count pushes
                                    // this index past the arrays and ends the read through the
                                    // catch.
                                    iTimePointer++;
                                }
                            }
                            iFileLineCounter++;
                        }
                    }

                    // Amp und Phase erst nach Daten einlesen neu zeichnen
                    double[] frequency = ResultsPrbs[Messplatz].Frequency;
                    double[] amplitude = ResultsPrbs[Messplatz].Amplitude;
                    double[] phase = ResultsPrbs[Messplatz].Phase;

                    // The old curve is removed before the new one is added, so each slot keeps one
                    // curve per pane. A slot without a previous curve simply has nothing to
                    // remove.
                    mpBode[0].CurveList.Remove(this.CurvesBodeAmp[Messplatz]);
                    // Colours repeat every ten slots through the modulo; the symbols are shrunk to
                    // a third of their default size.
                    this.CurvesBodeAmp[Messplatz] = mpBode[0].AddCurve("Amplitude " + (Messplatz + 1), frequency, amplitude, this.ChartColours[Messplatz % 10]);
                    this.CurvesBodeAmp[Messplatz].Symbol.Size /= 3;
     
                    mpBode[1].CurveList.Remove(this.CurvesBodePha[Messplatz]);

                    this.CurvesBodePha[Messplatz] = mpBode[1].AddCurve("Phase " + (Messplatz + 1), frequency, phase, this.ChartColours[Messplatz % 10]);
                    this.CurvesBodePha[Messplatz].Symbol.Size /= 3;

                    // MessungAktivierenPrbs receives the file path and the showdata flag computed
                    // above.
                    this.MessungAktivierenPrbs(Messplatz, readFileDialog.FileName, showdata);
                    // Schaltfläche zum Speichern aktivieren
                    btnBodeSave.Enabled = true;
                    btnBodeDelAll.Enabled = true;
                    btnBodeDel.Enabled = true;

                    fitChooseSTR.Enabled = true;
                    fitChooseEMS.Enabled = true;
                    fitChooseZMS.Enabled = true;
                    fitChooseDMS.Enabled = true;
                    // Fitting is enabled only while a model other than KA is chosen.
                    if (fitChooseKA.Checked == true)
                    {
                        btnBodeFit.Enabled = false;
                    }
                    else
                    {
                        btnBodeFit.Enabled = true;
                    }

                    // ScopeData holen und anzeigen
                    this.MessungAktivierenPrbsDrz(Messplatz);
                    btnBodeDrzDel.Enabled = true;
                    inStreamR.Close();
                }
                catch (Exception ex)
                {
                    // Parse and file errors end up here with the exception text shown. Execution
                    // then continues to the redraw below, using whatever the slot holds at that
                    // point.
                    string fehlermeldung = String.Format(LoadIdentificationAddIn.Properties.Resources.DateiLesenFehler, ex.Message);
                    MessageBox.Show(fehlermeldung);
                }

                // This redraw runs after success and after a caught error alike. It removes and
                // re-adds the slot's curves again, then recomputes both axes and refreshes the
                // chart so the new ranges show.
                double[] frequency2 = ResultsPrbs[Messplatz].Frequency;
                double[] amplitude2 = ResultsPrbs[Messplatz].Amplitude;
                double[] phase2 = ResultsPrbs[Messplatz].Phase;

                mpBode[0].CurveList.Remove(this.CurvesBodeAmp[Messplatz]);
                mpBode[1].CurveList.Remove(this.CurvesBodePha[Messplatz]);

                this.CurvesBodeAmp[Messplatz] =
                    mpBode[0].AddCurve("Amplitude " + (Messplatz + 1), frequency2, amplitude2,
                       this.ChartColours[Messplatz % 10]);
                this.CurvesBodeAmp[Messplatz].Symbol.Size /= 3;

                this.CurvesBodePha[Messplatz] =
                    mpBode[1].AddCurve("Phase " + (Messplatz + 1), frequency2, phase2, ChartColours[Messplatz % 10]);
                this.CurvesBodePha[Messplatz].Symbol.Size /= 3;
                mpBode[0].AxisChange();
                mpBode[1].AxisChange();
                chartBode.Refresh();

                // DrzChart Variante
                // DrzChart initialieren
                MasterPane drzmpBode = this.chartBodeDrz.MasterPane;
                drzmpBode[0].CurveList.Clear();
                drzmpBode[1].CurveList.Clear();
                this.CurvesBodeDrzCounter = 0;
                for (int pass = 0; pass < ResultsPrbs[Messplatz].ScopeDataValue.Passes.Length; pass++)
                {
                    this.DrawBodeDrzChart(
                        ResultsPrbs[Messplatz].ScopeDataTime.Passes[pass].TorqueSetpoint,
                        ResultsPrbs[Messplatz].ScopeDataValue.Passes[pass].TorqueSetpoint,
                        ResultsPrbs[Messplatz].ScopeDataTime.Passes[pass].MotorSpeedActual,
                        ResultsPrbs[Messplatz].ScopeDataValue.Passes[pass].MotorSpeedActual);
                }
            }
        }

        /// <summary>
        /// Writes one slot to a *_Bode.txt file. When the save button is the sender, the slot comes
        /// from txtBode and the path from a dialog. Any other sender autosaves the most recently
        /// filled slot to the autosave folder without asking. On success, the slot's tooltip shows
        /// the written path.
        /// </summary>
        private void btnBodeSave_Click(object sender, EventArgs e)
        {           
            // Referenz auf Analyseergebnisse
            AnalysisResultPrbs[] ResultsPrbs = this.CurvesPrbsData;
            int Messplatz;
            int Zaehler;
            double SampleTime;
            bool btnclick;
            // Other callers reuse this handler with a different sender to trigger an autosave.
            if (sender == btnBodeSave)
            {
                btnclick = true;
                // The entry is refused when it is not a number, is below 1, or exceeds the array
                // length; otherwise it is converted to a 0-based slot.
                if (!int.TryParse(txtBode.Text, out Messplatz) || Messplatz < 1 || Messplatz > ResultsPrbs.Length)
                {
                    MessageBox.Show(LoadIdentificationAddIn.Properties.Resources.BelegterMessplatzFehler);
                    return;
                }
                Messplatz = Messplatz - 1;
            }
            else
            {
                btnclick = false;
                // The last filled slot is the one before the counter. A counter of 0 means it has
                // wrapped, so the last filled slot is 9.
                if (CurvesBodeCounter == 0)
                {
                    Messplatz = 9;
                }
                else
                {
                    Messplatz = CurvesBodeCounter - 1;
                }
            } 
            // Until all slots are filled, only slots below the counter hold data. With
            // CurvesBodeCounter 2, an entry of 3 gives slot 2 and is refused.
            if ((Messplatz > CurvesBodeCounter - 1) && (CurvesBodeAlleGefuellt == false))
            {
                // Falscher Messplatz
                MessageBox.Show(LoadIdentificationAddIn.Properties.Resources.BelegterMessplatzFehler);
            }
            else
            {
                // Dateiname
                string typStr;
                string excitationStr;
                string filterStr;
                int KindOfPlant;                        // Welche Systemregelgröße (Mechanik, Iq, Drz oder Lage)
                int KindOfExcitation;                   // Anregung (HighFreq, LowFreq und PRBS)
                SaveFileDialog saveFileDialog = new SaveFileDialog();

                // Zaehler first holds the scope length of the plant-specific signal in pass 0 and
                // stays 0 when that array is null. It only chooses the excitation name below and
                // is recomputed before writing.
                SampleTime = ResultsPrbs[Messplatz].SampleTime;
                Zaehler = 0;
                KindOfPlant = ResultsPrbs[Messplatz].KindOfPlant;
                switch (KindOfPlant)
                {
                    case 0:
                    // The default case also covers slots loaded with an unknown plant (-1), which
                    // are written as MechPlant.
                    default:
                        typStr = "MechPlant";
                        if (ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].MotorSpeedActual != null)
                        {
                            Zaehler = ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].MotorSpeedActual.Length;
                        }
                        break;

                    case 1:
                        typStr = "CurrentLoop";
                        if (ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].Q_CurrentAct != null)
                        {
                            Zaehler = ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].Q_CurrentAct.Length;
                        }
                        break;

                    case 2:
                        typStr = "SpeedLoop";
                        if (ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].MotorSpeedActual != null)
                        {
                            Zaehler = ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].MotorSpeedActual.Length;
                        }
                        break;

                    case 3:
                        typStr = "PositionLoop";
                        if (ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].MotorPositionActual != null)
                        {
                            Zaehler = ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].MotorPositionActual.Length;
                        }
                        break;
                }
                KindOfExcitation = ResultsPrbs[Messplatz].KindOfExcitation;
                // Kind 1 is split back into three names. A sample time under 1000 with at most
                // 2048 scope samples gives HFMFE; 250 with 4096 samples gives LONGMFE; 1000 or
                // more gives LFMFE whatever the length. Kind 0 and every other value give PRBS.
                switch (KindOfExcitation)
                {
                    case 1:
                        // HFMFE, LONGMFE oder LFMFE
                        if (SampleTime < 1000)
                        {
                            if (Zaehler <= 2048)
                            {
                                filterStr = "HFMFE_";
                                excitationStr = "HFMFE";
                            }
                            else
                            {
                                filterStr = "LONGMFE_";
                                excitationStr = "LONGMFE";
                            }
                        }
                        else
                        {
                            filterStr = "LFMFE_";
                            excitationStr = "LFMFE";
                        }

                        break;

                    case 0:
                    default:
                        filterStr = "PRBS_";
                        excitationStr = "PRBS";
                        break;
                }
                // Find Filename
                DateTime dt = System.DateTime.Now;
                // The de-DE date-time string separates date parts with dots and time parts with
                // colons. Dots and colons are removed and the space becomes an underscore, so the
                // name reads like PRBS_<date>_<time>_Bode.txt and still matches the load filter.
                CultureInfo culture = new CultureInfo("de-DE");
                string dt2 = dt.ToString(culture);
                dt2 = dt2.Replace(' ', '_');
                dt2 = dt2.Replace(".", string.Empty);
                dt2 = dt2.Replace(":", string.Empty);
                filterStr = filterStr + dt2 + "_Bode.txt";
                
                saveFileDialog.FileName = filterStr;// Dateivorschlag
                saveFileDialog.Filter = @"Bode Files|*_Bode.txt";
                saveFileDialog.Title = "Select a File";

                DialogResult result;
                // Only a manual save shows the dialog. Cancelling it leaves a result other than
                // OK, and nothing is written.
                if (btnclick == true)
                {
// Write Result File to user defined Directory
                   result = saveFileDialog.ShowDialog();
                }
                else
                {
// Automatic saving to pre-defined directory  
                    string ordnername = AutosavePfad.Text;
                    // With checkBoxFolders checked, autosaves go to a subfolder named after
                    // Geraetename, which is created when it does not exist yet.
                    if (checkBoxFolders.Checked == true)
                    {
                        ordnername = ordnername + "\\" + Geraetename;
                        if (!Directory.Exists(ordnername))
                        {
                            Directory.CreateDirectory(ordnername);
                        }
                    }
                    // The last character is checked so that a backslash is appended only when the
                    // folder text lacks one.
                    string testEnd = ordnername.Substring(ordnername.Length - 1);
                    if (testEnd != "\\")
                    {
                        ordnername = ordnername + "\\";
                    }

                    saveFileDialog.FileName = ordnername + filterStr;// Dateivorschlag
                    // The autosave path skips the dialog and sets the result to OK directly, so
                    // the write below always runs.
                    result = DialogResult.OK;
                }
                // Wahl bestätigt => speichern
                if (result == DialogResult.OK)
                {
                    try
                    {
                        StreamWriter outStream = new StreamWriter(saveFileDialog.FileName);
                        if (outStream != null)
                        {
                            // Horizontale Achse Frequenz der einzelnen Aufnahmen
                            outStream.WriteLine("V02");
                            outStream.WriteLine(typStr); // for type of plant (Mechanical system, Iq, Drz,Pos)
                            outStream.WriteLine(excitationStr);
                            outStream.WriteLine("N_rated [rpm] = {0}", ResultsPrbs[Messplatz].N_rated);
                            outStream.WriteLine("M_rated [Nm] = {0}", ResultsPrbs[Messplatz].M_rated);
                            outStream.WriteLine("M_excitation [%] = {0}", ResultsPrbs[Messplatz].M_excitation);
                            outStream.WriteLine("M_Offset [%] = {0}", ResultsPrbs[Messplatz].M_offset);
                            outStream.WriteLine("SampleTime [µs] = {0}", SampleTime);
                            outStream.WriteLine("Vp_Drz [Nm/rpm] = {0}", ResultsPrbs[Messplatz].Vp_Drz);
                            outStream.WriteLine("Tn_Drz [ms] = {0}", ResultsPrbs[Messplatz].Tn_Drz);
                            outStream.WriteLine("Tv_Drz [ms] = {0}", ResultsPrbs[Messplatz].Tv_Drz);
                            outStream.WriteLine("Tfilt_Drz [ms] = {0}", ResultsPrbs[Messplatz].Tfilt);
                            outStream.WriteLine("Vp_Cur [V/A] = {0}", ResultsPrbs[Messplatz].Vp_Cur);
                            outStream.WriteLine("Tn_Cur [ms] = {0}", ResultsPrbs[Messplatz].Tn_Cur);
                            outStream.WriteLine("Vp_Pos [1/s] = {0}", ResultsPrbs[Messplatz].Vp_Pos);
                            outStream.WriteLine("ChopFrequency = " + ResultsPrbs[Messplatz].Fchop);
                            string test = this.IdentManager.GetSwVersion();
                            outStream.WriteLine("SW-Version = " + test);
                            outStream.WriteLine("---------------------------------------------------------------------------------");
                            // Zaehler is reused here as the frequency row count. The loader sizes
                            // its frequency, amplitude and phase arrays from this number.
                            Zaehler = ResultsPrbs[Messplatz].Frequency.Length;
                            outStream.WriteLine("{0}", Zaehler);
                            for (int i = 0; i < Zaehler; i++)
                            {
                                outStream.WriteLine("{0}\t{1}\t{2}", ResultsPrbs[Messplatz].Frequency[i], ResultsPrbs[Messplatz].Amplitude[i], ResultsPrbs[Messplatz].Phase[i]);
                            }
                            outStream.WriteLine("---------------------------------------------------------------------------------");

                            // A slot without speed scope data writes a count of 0 and no scope
                            // rows.
                            if (ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].MotorSpeedActual == null)
                            {
                                Zaehler = 0;
                            }
                            else
                            {
                                Zaehler = ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].MotorSpeedActual.Length;
                            }

                            outStream.WriteLine("{0}", Zaehler);
                            for (int i = 0; i < Zaehler; i++)
                            {
                                // Without recorded torque data, zeros fill the torque columns, so
                                // every scope row keeps the twenty fields the loader requires.
                                if (ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].TorqueSetpoint == null)
                                {
                                    // keine Referenzwerte aufgenommen
                                    outStream.WriteLine(
                            "{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\t{17}\t{18}\t{19}",
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[0].MotorSpeedActual[i],
                            0,
                            0,
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[1].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[1].MotorSpeedActual[i],
                            0,
                            0,
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[2].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[2].MotorSpeedActual[i],
                            0,
                            0,
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[3].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[3].MotorSpeedActual[i],
                            0,
                            0,
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[4].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[4].MotorSpeedActual[i],
                            0,
                            0
                                    );
                                }
                                else
                                {
                                    // Referenzwerte aufgenommen
                                    outStream.WriteLine(
                            "{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\t{17}\t{18}\t{19}",
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[0].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[0].TorqueSetpoint[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[0].TorqueSetpoint[i],
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[1].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[1].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[1].TorqueSetpoint[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[1].TorqueSetpoint[i],
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[2].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[2].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[2].TorqueSetpoint[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[2].TorqueSetpoint[i],
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[3].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[3].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[3].TorqueSetpoint[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[3].TorqueSetpoint[i],
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[4].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[4].MotorSpeedActual[i],
                            ResultsPrbs[Messplatz].ScopeDataTime.Passes[4].TorqueSetpoint[i],
                            ResultsPrbs[Messplatz].ScopeDataValue.Passes[4].TorqueSetpoint[i]
                                    );
                                }
                            }
                        }
                        // The file is closed before the tooltip is set; SetzeToolTipPrbs gets the
                        // final path, which includes the autosave folder when no dialog was used.
                        outStream.Close();
                        // Tooltip setzen mit Dateipfad
                        this.SetzeToolTipPrbs(Messplatz, saveFileDialog.FileName);

                    }
                    catch (Exception ex)
                    {
                         // Any error while writing is reported with the exception text, and the
                         // tooltip is left unchanged.
                         string fehlermeldung = String.Format(LoadIdentificationAddIn.Properties.Resources.DateiSpeichernFehler, ex.Message);
                         MessageBox.Show(fehlermeldung);
                    }
                }
            }
        }
    }
}
