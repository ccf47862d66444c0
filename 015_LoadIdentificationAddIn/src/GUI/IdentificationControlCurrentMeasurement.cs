/*
 * Loads, saves, shows and hides motor-current spectra in ten numbered chart slots. Each slot pairs
 * a ZedGraph curve on the frequency chart and one on the time chart with an AnalysisResultCurrent
 * entry in CurvesCurrentData. Loading parses a tab-separated text file in one of two layouts: a
 * versioned one, whose first line is V01 or V02 followed by a parameter header, or an older one
 * with no header. It then fills the slot, plots both curves and advances the shared slot counters
 * when it filled the next free slot. Saving writes a slot back in the V02 layout that the loader
 * reads, either after a file dialog or straight into an autosave folder. The ten checkboxes add
 * and remove a slot's frequency curve through one shared helper, so setting their Checked property
 * from code (as activation, delete-all and hide-all do) also changes the chart.
 * CurvesCurrentCounter, CurvesCurrentSpectralCounter and CurvesCurrentAlleGefuellt decide which
 * slot is next and whether all ten have been used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using System.Globalization;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Properties;
using ZedGraph;

namespace LoadIdentificationAddIn.GUI
{
    /// <summary>
    /// This is the user control that is shown inside the central work area.
    /// </summary>
    public partial class IdentificationControl : UserControl, IAddInControl
    {
        #region text Measurement

        /// <summary>
        /// Spectrum analyzer - Load the file containing the fft data (*_FFT.txt) and paint the graph
        /// </summary>
        private void btnSpectralLoad_Click(object sender, EventArgs e)
        {
            // MyDataCurrent refers to the same array object as CurvesCurrentData, so every slot
            // written below lands in the control's shared data, where the save, redraw and
            // checkbox code read it.
            AnalysisResultCurrent[] MyDataCurrent = CurvesCurrentData;
            
            // Both panes are fetched up front because a slot's frequency and time curves are
            // replaced together after parsing.
            GraphPane myPaneFreq = this.chartMotorCurrentFrequency.GraphPane;
            GraphPane myPaneTime = this.chartMotorCurrentTime.GraphPane;
            // textBox3 holds a 1-based slot number, so slot 1 maps to array index 0. Non-numeric
            // text ends the handler here, before any file is read.
            int PneuCurvesCounter;
            if (!int.TryParse(this.textBox3.Text, out PneuCurvesCounter))
            {
                return;
            }
            PneuCurvesCounter -= 1;
            // Only a tab separates the x and y columns of a data row.
            char[] tabSeparator = new char[] { '\t' };
            //Hat die älteste Messung den Platz in der Graphanzeige
            if ((PneuCurvesCounter > this.CurvesCurrentCounter) && (this.CurvesCurrentAlleGefuellt == false))
            {
                // Until all ten slots have been filled once, a slot beyond the next free one is
                // redirected to the next free slot, and the message names it 1-based. Example:
                // with CurvesCurrentCounter at 2 and 5 typed, index 4 exceeds 2, the load goes to
                // index 2 and the message shows 3. Once CurvesCurrentAlleGefuellt is set, the
                // typed slot is kept as it is.
                PneuCurvesCounter = this.CurvesCurrentCounter;
                string MsgText = string.Format(Resources.FreierMessplatzFehler, Convert.ToString(PneuCurvesCounter + 1));
                MessageBox.Show(MsgText);
            }
            // globalVersion becomes 1 or 2 for versioned files and stays 0 otherwise.
            // versionNotAvail stays true until a versioned header or a trailing base-frequency
            // line is seen, and first marks the older layout.
            int globalVersion = 0;
            bool versionNotAvail = true;
            bool first = true;
            // Create an instance of the open file dialog box.
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            // Set filter options and filter index.
            openFileDialog1.FileName = "*_FFT.txt";
            // The preset file name doubles as a marker: the check below reads nothing while
            // FileName still equals this pattern.
            openFileDialog1.Filter = "FFT Files|*_FFT.txt";

            openFileDialog1.Title = "Select a File";

            // Call the ShowDialog method to show the dialog box.
            openFileDialog1.ShowDialog();

            // When FileName is still the preset pattern, as after closing the dialog without
            // picking a file, the whole read and redraw, including the final axis refresh, is
            // skipped.
            if (openFileDialog1.FileName != "*_FFT.txt")
            {
                try
                {
                    // i starts at -1, which marks the first line as header. From 0 upward, i below
                    // the time count indexes time samples, and i equal to it is the
                    // frequency-count position. After that, j indexes frequency samples.
                    int i = -1;           //Zähler im Einlesen
                    int j = 0;            //FreqAmpCounter
                    // timeDataLength comes from the header part of the file, and freqDataLength
                    // from the line that follows the last time sample.
                    int timeDataLength = 0;
                    int freqDataLength = 0;
                    StreamReader sr = new StreamReader(openFileDialog1.FileName);
                    if (sr != null)
                    {
                        while (!sr.EndOfStream)             //Fordere solange Zeilen an, bis  
                        {                                   //Dateiende (double = -1) erreicht ist
                            string buffer = sr.ReadLine();
                            // Split with a count of 1 returns the whole line as its only element,
                            // so bufferY[0] is the full line, used where a line holds a single
                            // count. With a count of 2 the line splits at the first tab only,
                            // giving the x text and the rest as y text. Example: "0.5\t1.25" gives
                            // "0.5" and "1.25".
                            string[] bufferY = buffer.Split(tabSeparator, 1);
                            string[] bufferXY = buffer.Split(tabSeparator, 2);

                            if (i == -1)          //Skipt den Dateikopf (Header)
                            {
                                // Only an exact first line V01 or V02 selects the versioned
                                // layout. Any other first line is taken as the older layout and
                                // must then be the time-sample count itself.
                                if ((buffer == "V01") || (buffer == "V02"))
                                {
                                    first = false;      // Where we store the V01 oder V02 Data, there we don't need the defaults
                                    buffer = buffer.Substring(1);
                                    // Dropping the leading V leaves "01" or "02", which converts
                                    // to 1 or 2.
                                    globalVersion = Convert.ToInt32(buffer);
                                    versionNotAvail = false;

                                    buffer = sr.ReadLine();
                                    // The next three header lines hold base frequency, first
                                    // sample time and second sample time, in the order the save
                                    // routine writes them.
                                    double baseFrequency = ExtractDoubleValue(buffer);

                                    buffer = sr.ReadLine();
                                    double sampleTime = ExtractDoubleValue(buffer);

                                    buffer = sr.ReadLine();
                                    double sampleTime2 = ExtractDoubleValue(buffer);

                                    buffer = sr.ReadLine();
                                    // The chop frequency is kept as text: everything two
                                    // characters past the first '=', which skips "= ". Example: in
                                    // "ChopFrequency = 4 kHz" the '=' is at index 14, so the value
                                    // starts at 16 and reads "4 kHz". A line without '=' gives
                                    // IndexOf -1 and a start at 1.
                                    int pos = buffer.IndexOf("=") + 2;
                                    string fchop = buffer.Substring(pos);

                                    // Version 2 files carry one more header line, the SW-Version
                                    // line written on save, which is read and dropped here.
                                    if(globalVersion == 2)
                                    {
                                        buffer = sr.ReadLine();
                                    }

                                    // The dashed separator line closes the parameter header and is
                                    // read only to move past it.
                                    buffer = sr.ReadLine();   // Header ----------------------------

                                    buffer = sr.ReadLine();   // Laden der Länge des Zeitvektors
                                    bufferY = buffer.Split(tabSeparator, 1);
                                    // The time-sample count is the whole line converted to an
                                    // integer. A line that is not an integer throws and ends in
                                    // the error message below.
                                    timeDataLength = Convert.ToInt32(bufferY[0]);

                                    double[] time = new double[timeDataLength];
                                    double[] current = new double[timeDataLength];

                                    // The arrays are allocated to the announced length and filled
                                    // in place by later lines. This new object replaces the slot's
                                    // previous result and has no frequency arrays until the
                                    // frequency block is reached.
                                    AnalysisResultCurrent analysisData = new AnalysisResultCurrent
                                    {
                                        TimeDomainTime = time,
                                        TimeDomainAmplitude = current,
                                        BaseFrequency = baseFrequency,
                                        SampleTime1 = sampleTime,
                                        SampleTime2 = sampleTime2,
                                        Fchop = fchop
                                    };

                                    //Data laden
                                    MyDataCurrent[PneuCurvesCounter] = analysisData;
                                }
                                else
                                {
                                    //Alte Datei laden
                                    first = true;
                                    // Older files carry no parameters. A base frequency of 1 makes
                                    // the base-relative axis equal the Hz axis, the sample times
                                    // are 0 and the chop frequency is fixed text.
                                    double baseFrequency = 1;
                                    double sampleTime1 = 0;
                                    double sampleTime2 = 0;
                                    string fchop = "4 kHz";
                                    // In the older layout the first line is the time-sample count,
                                    // so it is parsed here and the time samples follow directly.
                                    timeDataLength = Convert.ToInt32(bufferY[0]);

                                    double[] time = new double[timeDataLength];
                                    double[] current = new double[timeDataLength];

                                    AnalysisResultCurrent analysisData = new AnalysisResultCurrent
                                    {
                                        TimeDomainTime = time,
                                        TimeDomainAmplitude = current,
                                        BaseFrequency = baseFrequency,
                                        SampleTime1 = sampleTime1,
                                        SampleTime2 = sampleTime2,
                                        Fchop = fchop
                                    };

                                    //Data laden
                                    MyDataCurrent[PneuCurvesCounter] = analysisData;
                                }

                            }
                            else
                            {
                                // Each line while i is below the announced count is one time
                                // sample, with time in the first column and current in the second.
                                // A line without a tab has no second element, so reading it throws
                                // into the catch below.
                                if (i < MyDataCurrent[PneuCurvesCounter].TimeDomainTime.Length)        //Zeitsignal
                                {
                                    MyDataCurrent[PneuCurvesCounter].TimeDomainTime[i] = Convert.ToDouble(bufferXY[0]);
                                    MyDataCurrent[PneuCurvesCounter].TimeDomainAmplitude[i] = Convert.ToDouble(bufferXY[1]);
                                }
                                else if (i == timeDataLength)                                     //Frequenzsignal
                                {
                                    // The line right after the last time sample starts the
                                    // frequency block, and j restarts at 0 for its samples.
                                    j = 0;
                                    // In the older layout this line is the frequency-sample count.
                                    // In the versioned layout it is the dashed separator written
                                    // between the blocks, so the count is on the next line, read
                                    // here without advancing i.
                                    if (first)
                                    {
                                        freqDataLength = Convert.ToInt32(bufferY[0]);
                                    }
                                    else
                                    {
                                        buffer = sr.ReadLine(); //Header
                                        bufferY = buffer.Split(tabSeparator, 1);
                                        bufferXY = buffer.Split(tabSeparator, 2);
                                        freqDataLength = Convert.ToInt32(bufferY[0]);
                                    }
                                    //Data laden
                                    double[] freq = new double[freqDataLength];
                                    double[] amplitude = new double[freqDataLength];
                                    // The frequency arrays are attached to the slot before any
                                    // frequency sample is parsed, so the j branch below can write
                                    // into them.
                                    MyDataCurrent[PneuCurvesCounter].FreqDomainFrequency = freq;
                                    MyDataCurrent[PneuCurvesCounter].FreqDomainAmplitude = amplitude;

                                    //jetzt Inc wg. Chart Toolpp
                                    if (PneuCurvesCounter == this.CurvesCurrentCounter)
                                    {
                                        this.CurvesCurrentCounter++;
                                        this.CurvesCurrentSpectralCounter++;
                                        // There are ten slots, indices 0 to 9. After the tenth,
                                        // the counter wraps to 0 and CurvesCurrentAlleGefuellt is
                                        // set, which lifts the next-free-slot limit above. The
                                        // spectral counter wraps the same way but sets no flag.
                                        if (this.CurvesCurrentCounter > 9)
                                        {
                                            this.CurvesCurrentCounter = 0;
                                            this.CurvesCurrentAlleGefuellt = true;
                                        }

                                        if (this.CurvesCurrentSpectralCounter > 9)
                                        {
                                            this.CurvesCurrentSpectralCounter = 0;
                                        }
                                    }
                                }
                                else if (j < freqDataLength)              //Amplitudenvektor
                                {
                                    // Frequency samples fill index j in file order until
                                    // freqDataLength of them have been read.
                                    MyDataCurrent[PneuCurvesCounter].FreqDomainFrequency[j] = Convert.ToDouble(bufferXY[0]);
                                    MyDataCurrent[PneuCurvesCounter].FreqDomainAmplitude[j] = Convert.ToDouble(bufferXY[1]);
                                    j++;
                                }
                                else
                                {
                                    // Any line after the frequency samples is read as a base
                                    // frequency from its first column, and each such line
                                    // overwrites the last. In the older layout this trailing line
                                    // is what marks the file as carrying a base frequency.
                                    MyDataCurrent[PneuCurvesCounter].BaseFrequency = Convert.ToDouble(bufferXY[0]);
                                    versionNotAvail = false;
                                }
                            }
                            i++;
                        }
                    }
                    // versionNotAvail is still true only for an older-layout file with no line
                    // after its frequency samples. Its base frequency is then set to 1 and the
                    // user is told about the file version.
                    if (versionNotAvail)
                    {
                        MyDataCurrent[PneuCurvesCounter].BaseFrequency = 1;
                        MessageBox.Show(Resources.DateiVersionHinweis);
                    }
                    //Frequenz Graph zeichnen
                    myPaneFreq.CurveList.Remove(CurvesCurrentSpectral[PneuCurvesCounter]);
                    // The slot's old frequency curve was removed first so each slot shows a single
                    // curve. The label is the motor-current text plus the 1-based slot number, and
                    // the colour index is the slot modulo 10.
                    CurvesCurrentSpectral[PneuCurvesCounter] = myPaneFreq.AddCurve(Properties.Resources.Motorstrom + (PneuCurvesCounter + 1).ToString(), SpectralXAxis(MyDataCurrent[PneuCurvesCounter]), MyDataCurrent[PneuCurvesCounter].FreqDomainAmplitude, this.ChartColours[PneuCurvesCounter % 10]);
                    CurvesCurrentSpectral[PneuCurvesCounter].Symbol.Size /= 10;
                    //Messung Aktivieren
                    MessungAktivierenCurrentSpectral(PneuCurvesCounter, openFileDialog1.FileName);


                    this.btnSpectralDelAll.Enabled = true;
                    this.btnSpectralHideAll.Enabled = true;
                    this.btnSpectralSave.Enabled = true;

                    //Zeit Chart zeichnen
                    myPaneTime.CurveList.Remove(CurvesCurrent[PneuCurvesCounter]);
                    // The time curve is replaced the same way, using the raw time and amplitude
                    // arrays as x and y.
                    CurvesCurrent[PneuCurvesCounter] = myPaneTime.AddCurve(Properties.Resources.Motorstrom + (PneuCurvesCounter + 1).ToString(), MyDataCurrent[PneuCurvesCounter].TimeDomainTime, MyDataCurrent[PneuCurvesCounter].TimeDomainAmplitude, this.ChartColours[PneuCurvesCounter % 10]);
                    CurvesCurrent[PneuCurvesCounter].Symbol.Size /= 10;
                    //Messung Aktivieren
                    MessungAktivierenCurrent(PneuCurvesCounter);

                    // The time slider is enabled and reset to its start for the new data.
                    tBarCurrentTime.Enabled = true;
                    tBarCurrentTime.Value = 0;
                    btnCurrentHideAll.Enabled = true;

                    // The reader is closed only on this success path.
                    sr.Close();
                }
                catch (Exception ex)
                {
                    string MsgText = string.Format(Resources.DateiLesenFehler, ex.Message);
                    MessageBox.Show(MsgText);
                }
                // This runs even when reading failed, so both charts redraw whatever a valid slot
                // holds after a partial read.
                if (PneuCurvesCounter >= 0 && PneuCurvesCounter < MyDataCurrent.Length && MyDataCurrent[PneuCurvesCounter] != null)
                {
                    // This redraw replaces the curves added inside the try with fresh ones built
                    // from the slot's current arrays. SpectralXAxis returns null while the slot
                    // has no frequency arrays.
                    myPaneFreq.CurveList.Remove(CurvesCurrentSpectral[PneuCurvesCounter]);
                    myPaneTime.CurveList.Remove(CurvesCurrent[PneuCurvesCounter]);
                    CurvesCurrentSpectral[PneuCurvesCounter] = myPaneFreq.AddCurve(Properties.Resources.Motorstrom + (PneuCurvesCounter + 1).ToString(), SpectralXAxis(MyDataCurrent[PneuCurvesCounter]), MyDataCurrent[PneuCurvesCounter].FreqDomainAmplitude, this.ChartColours[PneuCurvesCounter % 10]);
                    CurvesCurrentSpectral[PneuCurvesCounter].Symbol.Size /= 10;
                    CurvesCurrent[PneuCurvesCounter] = myPaneTime.AddCurve(Properties.Resources.Motorstrom + (PneuCurvesCounter + 1).ToString(), MyDataCurrent[PneuCurvesCounter].TimeDomainTime, MyDataCurrent[PneuCurvesCounter].TimeDomainAmplitude, this.ChartColours[PneuCurvesCounter % 10]);
                    CurvesCurrent[PneuCurvesCounter].Symbol.Size /= 10;
                }
                // The frequency axis is logarithmic with its minimum set to 0.1. AxisChange
                // rescales each pane before its control is refreshed.
                myPaneFreq.XAxis.Type = AxisType.Log;
                myPaneFreq.XAxis.Scale.Min = 0.1;
                myPaneFreq.AxisChange();
                this.chartMotorCurrentFrequency.Refresh();
                myPaneTime.AxisChange();
                this.chartMotorCurrentTime.Refresh();
            }
        }

        /// <summary>
        /// Spectrum analyzer - Save the last fft data (*_FFT.txt) of the application
        /// </summary>
        private void btnSpectralSave_Click(object sender, EventArgs e)
        {
            // Saves one slot in the V02 layout that btnSpectralLoad_Click reads back.
            AnalysisResultCurrent[] MyDataCurrent = CurvesCurrentData;
            int PneuCurvesCounter;

            string DefaultName = "SA_";

            bool isEventHandler;
            // Only a click on the save button itself shows a dialog and takes its slot from
            // textBox3, 1-based. Any other sender is treated as an autosave.
            if (sender == btnSpectralSave)
            {
                isEventHandler = true;
                PneuCurvesCounter = Convert.ToInt32(this.textBox3.Text) - 1;
            }
            else
            {
                isEventHandler = false;
                // If Autosave, set PneuCurvesCounter to last free Data Slot (10 Slots) in Chart
                if (this.CurvesCurrentCounter == 0)
                {
                    // A counter of 0 means the last fill wrapped, so the most recently filled slot
                    // is index 9.
                    PneuCurvesCounter = 9;    //Last Element in Chart
                }
                else
                {
                    // Otherwise the newest slot sits just before the counter: with
                    // CurvesCurrentCounter at 3, index 2 is saved.
                    PneuCurvesCounter = this.CurvesCurrentCounter - 1;  //FreierPlatz has not been set in freq chart
                }
            }

            //Hat die Messung irgendwo in der Graphanzeige gezeichnet werden kann?!
            if (PneuCurvesCounter > this.CurvesCurrentCounter - 1 & !(this.CurvesCurrentAlleGefuellt))
            {
                // Before all ten slots have been used, a slot at or past CurvesCurrentCounter has
                // never been filled, so only the message is shown and nothing is written.
                MessageBox.Show(Resources.BelegterMessplatzFehler);
            }
            else
            {
                DialogResult userClickedOK;

                // Create an instance of the save file dialog box.
                SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                // The default name is SA_ plus the current time in the German culture's default
                // pattern (day.month.year hour:minute:second). The space becomes an underscore,
                // the dots and colons are dropped and the name ends in _FFT.txt, the suffix both
                // the dialog filter and the loader expect.
                DateTime myDateTime = DateTime.Now;
                CultureInfo cInf = new CultureInfo("de-DE");
                string s = myDateTime.ToString(cInf);
                s = s.Replace(' ', '_');
                s = s.Replace(".", string.Empty);
                s = s.Replace(":", string.Empty);
                DefaultName += s;
                DefaultName += "_FFT.txt";
                saveFileDialog1.FileName = DefaultName;
                // Set filter options and filter index.
                saveFileDialog1.Filter = "FFT Files|*_FFT.txt";

                saveFileDialog1.Title = "Select a File";

                // Only a user save shows the dialog. An autosave builds the path itself and
                // proceeds as if OK had been pressed.
                if (isEventHandler)
                {
                    // Call the ShowDialog method to show the dialog box.
                    userClickedOK = saveFileDialog1.ShowDialog();
                }
                else
                {
                    //Set Folder Path to autosave Path in Dialog
                    string savePath = AutosavePfad.Text;

                    //Create Device Name Folder if required
                    if (checkBoxFolders.Checked == true)
                    {
                        //If Device Name has changed, create new Folder with set name

                        savePath += @"\" + Geraetename;
                        // With per-device folders on, the file goes into a subfolder named after
                        // Geraetename under the autosave path, created when missing.
                        if (!Directory.Exists(savePath))
                        {
                            Directory.CreateDirectory(savePath);
                        }
                    }


                    //Check if the folderpath has "\" in the end, if not: Concat - Otherwise Filename wont be saved!
                    string lastChar = savePath.Substring(savePath.Length - 1);
                    // The file name is appended right after the path, so the path gets a trailing
                    // backslash when it lacks one. The path needs at least one character, because
                    // its last character is read.
                    if (lastChar != @"\")
                    {
                        savePath += "\\";
                    }

                    saveFileDialog1.FileName = savePath + DefaultName;
                    userClickedOK = DialogResult.OK;
                }

                if (userClickedOK == DialogResult.OK)
                {
                    try
                    {
                        // The write order mirrors the loader's versioned branch: V02, three
                        // numeric parameters, the chop line, the SW-Version line that only version
                        // 2 files have, and a dashed line. Then each block follows as a count line
                        // and that many tab-separated pairs.
                        StreamWriter sw = new StreamWriter(saveFileDialog1.FileName);
                        if (sw != null)
                        {
                            sw.WriteLine("V02");
                            sw.WriteLine("BaseFrequenzy [Hz] = {0}", MyDataCurrent[PneuCurvesCounter].BaseFrequency);
                            sw.WriteLine("SampleTime1 [µs] = {0}", MyDataCurrent[PneuCurvesCounter].SampleTime1);
                            sw.WriteLine("SampleTime2 [µs] = {0}", MyDataCurrent[PneuCurvesCounter].SampleTime2);
                            // The loader keeps everything two characters past the '=' of this
                            // line, which is why the label ends in "= ".
                            sw.WriteLine("ChopFrequency = " + MyDataCurrent[PneuCurvesCounter].Fchop);

                            string dataversion = IdentManager.GetSwVersion();
                            sw.WriteLine("SW-Version = " + dataversion);
                            sw.WriteLine("---------------------------------------------------------------------------------");


                            int MyCurrentDataLength = MyDataCurrent[PneuCurvesCounter].TimeDomainTime.Length;
                            sw.WriteLine("{0}", MyCurrentDataLength);
                            for (int i = 0; i < MyCurrentDataLength; i++)
                            {
                                sw.WriteLine("{0}\t{1}", MyDataCurrent[PneuCurvesCounter].TimeDomainTime[i], MyDataCurrent[PneuCurvesCounter].TimeDomainAmplitude[i]);
                            }
                            // The loader meets this dashed line at the index equal to the time
                            // count, then reads the frequency count from the line after it.
                            sw.WriteLine("---------------------------------------------------------------------------------");

                            // The slot must already have its frequency arrays; the loader attaches
                            // them when the frequency block starts.
                            MyCurrentDataLength = MyDataCurrent[PneuCurvesCounter].FreqDomainFrequency.Length;
                            sw.WriteLine("{0}", MyCurrentDataLength);
                            for (int i = 0; i < MyCurrentDataLength; i++)
                            {
                                sw.WriteLine("{0}\t{1}", MyDataCurrent[PneuCurvesCounter].FreqDomainFrequency[i], MyDataCurrent[PneuCurvesCounter].FreqDomainAmplitude[i]);
                            }
                        }
                        sw.Close();
                        // After a successful write, both of the slot's checkbox tooltips show the
                        // saved path. A failed write leaves them as they were.
                        SetzeToolTipSpectral(PneuCurvesCounter, saveFileDialog1.FileName);
                    }
                    catch (Exception ex)
                    {
                        string MsgText = string.Format(Resources.DateiSpeichernFehler, ex.Message);
                        MessageBox.Show(MsgText);
                    }
                }
            }
        }
        /// <summary>
        /// Erasing all graph curves
        /// </summary>
        private void btnSpectralDelAll_Click(object sender, EventArgs e)
        {
            //Löschen aller Kurven aus dem Frequenzdiagramm 
            GraphPane myPaneFreq = this.chartMotorCurrentFrequency.GraphPane;
            // Every curve of the frequency pane is cleared and the spectral counter restarts at
            // slot 0. CurvesCurrentCounter and the entries of CurvesCurrentData are not touched
            // here.
            myPaneFreq.CurveList.Clear();
            CurvesCurrentSpectralCounter = 0;
            //Checkbox deaktivieren
            this.cBSpectralHide1.Enabled = false;
            // The disabled checkboxes stay unclickable until MessungAktivierenCurrentSpectral
            // enables a slot again after a load or drawn measurement.
            this.cBSpectralHide2.Enabled = false;
            this.cBSpectralHide3.Enabled = false;
            this.cBSpectralHide4.Enabled = false;
            this.cBSpectralHide5.Enabled = false;
            this.cBSpectralHide6.Enabled = false;
            this.cBSpectralHide7.Enabled = false;
            this.cBSpectralHide8.Enabled = false;
            this.cBSpectralHide9.Enabled = false;
            this.cBSpectralHide10.Enabled = false;

            // Each uncheck raises its CheckedChanged handler, which removes that slot's curve from
            // the already emptied list and refreshes the chart.
            this.cBSpectralHide1.Checked = false;
            this.cBSpectralHide2.Checked = false;
            this.cBSpectralHide3.Checked = false;
            this.cBSpectralHide4.Checked = false;
            this.cBSpectralHide5.Checked = false;
            this.cBSpectralHide6.Checked = false;
            this.cBSpectralHide7.Checked = false;
            this.cBSpectralHide8.Checked = false;
            this.cBSpectralHide9.Checked = false;
            this.cBSpectralHide10.Checked = false;

            // Only the first marker stays visible, pointing at slot 1 as the next slot to fill,
            // matching textBox3 being reset to 1 below.
            this.SA_NextFill1.Visible = true;
            this.SA_NextFill2.Visible = false;
            this.SA_NextFill3.Visible = false;
            this.SA_NextFill4.Visible = false;
            this.SA_NextFill5.Visible = false;
            this.SA_NextFill6.Visible = false;
            this.SA_NextFill7.Visible = false;
            this.SA_NextFill8.Visible = false;
            this.SA_NextFill9.Visible = false;
            this.SA_NextFill10.Visible = false;

            this.textBox3.Text = "1";

            // The tooltips of both the spectral and the current checkboxes go back to their
            // default per-slot labels, replacing file paths or measurement names.
            this.Spectral_toolTip01.SetToolTip(this.cBSpectralHide1, Resources.Messung01);
            this.Spectral_toolTip01.SetToolTip(this.cBCurrentHide1, Resources.Messung01);
            this.Spectral_toolTip02.SetToolTip(this.cBSpectralHide2, Resources.Messung02);
            this.Spectral_toolTip02.SetToolTip(this.cBCurrentHide2, Resources.Messung02);
            this.Spectral_toolTip03.SetToolTip(this.cBSpectralHide3, Resources.Messung03);
            this.Spectral_toolTip03.SetToolTip(this.cBCurrentHide3, Resources.Messung03);
            this.Spectral_toolTip04.SetToolTip(this.cBSpectralHide4, Resources.Messung04);
            this.Spectral_toolTip04.SetToolTip(this.cBCurrentHide4, Resources.Messung04);
            this.Spectral_toolTip05.SetToolTip(this.cBSpectralHide5, Resources.Messung05);
            this.Spectral_toolTip05.SetToolTip(this.cBCurrentHide5, Resources.Messung05);
            this.Spectral_toolTip06.SetToolTip(this.cBSpectralHide6, Resources.Messung06);
            this.Spectral_toolTip06.SetToolTip(this.cBCurrentHide6, Resources.Messung06);
            this.Spectral_toolTip07.SetToolTip(this.cBSpectralHide7, Resources.Messung07);
            this.Spectral_toolTip07.SetToolTip(this.cBCurrentHide7, Resources.Messung07);
            this.Spectral_toolTip08.SetToolTip(this.cBSpectralHide8, Resources.Messung08);
            this.Spectral_toolTip08.SetToolTip(this.cBCurrentHide8, Resources.Messung08);
            this.Spectral_toolTip09.SetToolTip(this.cBSpectralHide9, Resources.Messung09);
            this.Spectral_toolTip09.SetToolTip(this.cBCurrentHide9, Resources.Messung09);
            this.Spectral_toolTip10.SetToolTip(this.cBSpectralHide10, Resources.Messung10);
            this.Spectral_toolTip10.SetToolTip(this.cBCurrentHide10, Resources.Messung10);

            this.tBarStep.Enabled = false;
            this.tBarStep.Value = 0;

            // With no curves left, delete, hide-all and save are disabled until the next load or
            // drawn measurement enables them.
            this.btnSpectralDelAll.Enabled = false;
            this.btnSpectralHideAll.Enabled = false;
            this.btnSpectralSave.Enabled = false;

            // AxisChange rescales the now empty pane before the control repaints.
            myPaneFreq.AxisChange();
            this.chartMotorCurrentFrequency.Refresh();

            // CurrentChartDelAll runs last, after the frequency chart and its controls are reset,
            // and receives the same sender and arguments.
            CurrentChartDelAll(sender, e);
        }

        /// <summary>
        /// Write the pane name for the freq domain chart in full analysis mode
        /// </summary>
        private void MessungAktivierenCurrentSpectral(int CurvesCounter, string dateiname)
        {
            // For slot 0 to 9, this points both of the slot's tooltips at the given name, enables
            // and checks its spectral checkbox, and moves the next-fill marker to the following
            // slot. Other values change nothing. If the box was unchecked, checking it raises
            // cBSpectralHide, which adds no second curve when the slot's curve is already in the
            // pane.
            switch (CurvesCounter)
            {
                case 0:
                    this.Spectral_toolTip01.SetToolTip(this.cBSpectralHide1, dateiname);
                    this.Spectral_toolTip01.SetToolTip(this.cBCurrentHide1, dateiname);
                    this.cBSpectralHide1.Enabled = true;
                    this.cBSpectralHide1.Checked = true;
                    this.SA_NextFill1.Visible = false;
                    // The marker moves to the slot after this one even when an earlier slot was
                    // reloaded.
                    this.SA_NextFill2.Visible = true;
                    break;
                case 1:
                    this.Spectral_toolTip02.SetToolTip(this.cBSpectralHide2, dateiname);
                    this.Spectral_toolTip02.SetToolTip(this.cBCurrentHide2, dateiname);
                    this.cBSpectralHide2.Enabled = true;
                    this.cBSpectralHide2.Checked = true;
                    this.SA_NextFill2.Visible = false;
                    this.SA_NextFill3.Visible = true;
                    break;
                case 2:
                    this.Spectral_toolTip03.SetToolTip(this.cBSpectralHide3, dateiname);
                    this.Spectral_toolTip03.SetToolTip(this.cBCurrentHide3, dateiname);
                    this.cBSpectralHide3.Enabled = true;
                    this.cBSpectralHide3.Checked = true;
                    this.SA_NextFill3.Visible = false;
                    this.SA_NextFill4.Visible = true;
                    break;
                case 3:
                    this.Spectral_toolTip04.SetToolTip(this.cBSpectralHide4, dateiname);
                    this.Spectral_toolTip04.SetToolTip(this.cBCurrentHide4, dateiname);
                    this.cBSpectralHide4.Enabled = true;
                    this.cBSpectralHide4.Checked = true;
                    this.SA_NextFill4.Visible = false;
                    this.SA_NextFill5.Visible = true;
                    break;
                case 4:
                    this.Spectral_toolTip05.SetToolTip(this.cBSpectralHide5, dateiname);
                    this.Spectral_toolTip05.SetToolTip(this.cBCurrentHide5, dateiname);
                    this.cBSpectralHide5.Enabled = true;
                    this.cBSpectralHide5.Checked = true;
                    this.SA_NextFill5.Visible = false;
                    this.SA_NextFill6.Visible = true;
                    break;
                case 5:
                    this.Spectral_toolTip06.SetToolTip(this.cBSpectralHide6, dateiname);
                    this.Spectral_toolTip06.SetToolTip(this.cBCurrentHide6, dateiname);
                    this.cBSpectralHide6.Enabled = true;
                    this.cBSpectralHide6.Checked = true;
                    this.SA_NextFill6.Visible = false;
                    this.SA_NextFill7.Visible = true;
                    break;
                case 6:
                    this.Spectral_toolTip07.SetToolTip(this.cBSpectralHide7, dateiname);
                    this.Spectral_toolTip07.SetToolTip(this.cBCurrentHide7, dateiname);
                    this.cBSpectralHide7.Enabled = true;
                    this.cBSpectralHide7.Checked = true;
                    this.SA_NextFill7.Visible = false;
                    this.SA_NextFill8.Visible = true;
                    break;
                case 7:
                    this.Spectral_toolTip08.SetToolTip(this.cBSpectralHide8, dateiname);
                    this.Spectral_toolTip08.SetToolTip(this.cBCurrentHide8, dateiname);
                    this.cBSpectralHide8.Enabled = true;
                    this.cBSpectralHide8.Checked = true;
                    this.SA_NextFill8.Visible = false;
                    this.SA_NextFill9.Visible = true;
                    break;
                case 8:
                    this.Spectral_toolTip09.SetToolTip(this.cBSpectralHide9, dateiname);
                    this.Spectral_toolTip09.SetToolTip(this.cBCurrentHide9, dateiname);
                    this.cBSpectralHide9.Enabled = true;
                    this.cBSpectralHide9.Checked = true;
                    this.SA_NextFill9.Visible = false;
                    this.SA_NextFill10.Visible = true;
                    break;
                case 9:
                    this.Spectral_toolTip10.SetToolTip(this.cBSpectralHide10, dateiname);
                    this.Spectral_toolTip10.SetToolTip(this.cBCurrentHide10, dateiname);
                    this.cBSpectralHide10.Enabled = true;
                    this.cBSpectralHide10.Checked = true; this.SA_NextFill10.Visible = false;
                    // After the tenth slot the marker returns to the first.
                    this.SA_NextFill1.Visible = true;
                    break;

            }
        }

        /// <summary>
        /// Schreibt den Name in Toltip für Freq Domain Chart im A hoch I/U Modus
        /// </summary>
        private void SetzeToolTipSpectral(int CurvesCounter, string dateiname)
        {
            // Same tooltip update as MessungAktivierenCurrentSpectral without touching checkboxes
            // or markers, so saving a slot does not change what is shown. Values outside 0 to 9
            // are ignored.
            switch (CurvesCounter)
            {
                case 0:
                    this.Spectral_toolTip01.SetToolTip(this.cBSpectralHide1, dateiname);
                    this.Spectral_toolTip01.SetToolTip(this.cBCurrentHide1, dateiname);
                    break;
                case 1:
                    this.Spectral_toolTip02.SetToolTip(this.cBSpectralHide2, dateiname);
                    this.Spectral_toolTip02.SetToolTip(this.cBCurrentHide2, dateiname);
                    break;
                case 2:
                    this.Spectral_toolTip03.SetToolTip(this.cBSpectralHide3, dateiname);
                    this.Spectral_toolTip03.SetToolTip(this.cBCurrentHide3, dateiname);
                    break;
                case 3:
                    this.Spectral_toolTip04.SetToolTip(this.cBSpectralHide4, dateiname);
                    this.Spectral_toolTip04.SetToolTip(this.cBCurrentHide4, dateiname);
                    break;
                case 4:
                    this.Spectral_toolTip05.SetToolTip(this.cBSpectralHide5, dateiname);
                    this.Spectral_toolTip05.SetToolTip(this.cBCurrentHide5, dateiname);
                    break;
                case 5:
                    this.Spectral_toolTip06.SetToolTip(this.cBSpectralHide6, dateiname);
                    this.Spectral_toolTip06.SetToolTip(this.cBCurrentHide6, dateiname);
                    break;
                case 6:
                    this.Spectral_toolTip07.SetToolTip(this.cBSpectralHide7, dateiname);
                    this.Spectral_toolTip07.SetToolTip(this.cBCurrentHide7, dateiname);
                    break;
                case 7:
                    this.Spectral_toolTip08.SetToolTip(this.cBSpectralHide8, dateiname);
                    this.Spectral_toolTip08.SetToolTip(this.cBCurrentHide8, dateiname);
                    break;
                case 8:
                    this.Spectral_toolTip09.SetToolTip(this.cBSpectralHide9, dateiname);
                    this.Spectral_toolTip09.SetToolTip(this.cBCurrentHide9, dateiname);
                    break;
                case 9:
                    this.Spectral_toolTip10.SetToolTip(this.cBSpectralHide10, dateiname);
                    this.Spectral_toolTip10.SetToolTip(this.cBCurrentHide10, dateiname);
                    break;
            }
        }

        /// <summary>
        /// Frequency axis of a slot in Hz or in multiples of its base frequency. For example, 150 Hz
        /// with a 50 Hz base is plotted at 3.
        /// </summary>
        private double[] SpectralXAxis(AnalysisResultCurrent data)
        {
            // A slot without frequency data gives null rather than an empty array.
            if (data.FreqDomainFrequency == null)
            {
                return null;
            }
            double[] xAxisFreq = new double[data.FreqDomainFrequency.Length];
            for (int i = 0; i < data.FreqDomainFrequency.Length; i++)
            {
                // SA_inHz is read for every point, so the axis follows the checkbox state at call
                // time. Since these are doubles, a base frequency of 0 yields infinity or NaN
                // rather than an exception.
                xAxisFreq[i] = this.SA_inHz.Checked ? data.FreqDomainFrequency[i] : data.FreqDomainFrequency[i] / data.BaseFrequency;
            }
            return xAxisFreq;
        }

        /// <summary>
        /// Sets the graph of the curve
        /// </summary>
        //Either via Textbox hand-over (load, use device data) or via Measurement
        private void DrawMotorCurrentFrequencyChart(AnalysisResultCurrent data)
        {
            // Draws a measured or handed-over result into the slot named by
            // CurvesCurrentSpectralCounter rather than a user-chosen slot, and enables the delete,
            // hide and save buttons.
            this.btnSpectralDelAll.Enabled = true;
            this.btnSpectralHideAll.Enabled = true;
            this.btnSpectralSave.Enabled = true;

            //Holt sich den Graphen aus der Forms
            GraphPane myPaneFreq = this.chartMotorCurrentFrequency.GraphPane;

            //Entferne alte Kurve, falls vorhanden
            myPaneFreq.CurveList.Remove(CurvesCurrentSpectral[CurvesCurrentSpectralCounter]);

            //Neue Kurve ansprechen
            //Frequenzsignal -> graph
            CurvesCurrentSpectral[CurvesCurrentSpectralCounter] = myPaneFreq.AddCurve(Properties.Resources.Motorstrom + (CurvesCurrentSpectralCounter + 1).ToString(), SpectralXAxis(data), data.FreqDomainAmplitude, this.ChartColours[CurvesCurrentSpectralCounter % 10]);
            CurvesCurrentSpectral[CurvesCurrentSpectralCounter].Symbol.Size /= 10;
            //schicke Data nach unten für Export
            CurvesCurrentData[CurvesCurrentSpectralCounter] = data;

            //Messung Aktivieren
            string DID = Resources.MessungXX + " " + Convert.ToString(CurvesCurrentSpectralCounter + 1);
            // Activation runs after the data is stored in CurvesCurrentData, so when it checks the
            // box, cBSpectralHide finds both the slot's data and the curve already in the pane.
            // The tooltip gets a generic measurement label with the 1-based slot, not a file name.
            MessungAktivierenCurrentSpectral(CurvesCurrentSpectralCounter, DID);
            //Messung in den Toolpp Tabellen editiert -> Inc beim Backup
            CurvesCurrentSpectralCounter++;
            //wieder neu beginnen mit dem Eintragen
            if (this.CurvesCurrentSpectralCounter > 9)
            {
                // The spectral counter wraps after the tenth slot. Unlike the load, this path
                // leaves CurvesCurrentCounter and CurvesCurrentAlleGefuellt unchanged.
                this.CurvesCurrentSpectralCounter = 0;
            }

            //X-Achse, Skalierung und Zeichenbereich neu setzen.
            myPaneFreq.XAxis.Type = AxisType.Log;
            myPaneFreq.XAxis.Scale.Min = 0.1;
            // Only the axes are recalculated here; this method does not refresh the chart control.
            myPaneFreq.AxisChange();                    //fit chart automatically (configured before) max.
        }

        /// <summary>
        /// Basic spectrum Analysis  - Writes the FFT data to the graph pane
        /// </summary>
        private void cBSpectralHide(object sender, EventArgs e, int position, bool check)
        {
            // Shared by the ten checkbox handlers: checking re-adds a slot's frequency curve from
            // CurvesCurrentData, and unchecking removes it. The data stays, so a hidden curve can
            // be shown again.
            GraphPane myPaneFreq = this.chartMotorCurrentFrequency.GraphPane;
            AnalysisResultCurrent[] myData = CurvesCurrentData;
            if (check)
            {
                // The curve is added only when it is not already in the pane and the slot has
                // frequency data. This keeps programmatic checks from duplicating a curve just
                // drawn. The slot entry itself must exist, since its FreqDomainFrequency is read.
                if (!myPaneFreq.CurveList.Contains(CurvesCurrentSpectral[position]) && myData[position].FreqDomainFrequency != null)
                {
                    double[] yAxisCurrent = myData[position].FreqDomainAmplitude;
                    CurvesCurrentSpectral[position] = myPaneFreq.AddCurve(Resources.Motorstrom + (position + 1).ToString(), SpectralXAxis(myData[position]), yAxisCurrent, ChartColours[position % 10]);
                    //Bei jeder Iteration muss es neu gesetzt werden (?) sonst Error
                    CurvesCurrentSpectral[position].Symbol.Size /= 10;
                    //X-Achse, Skalierung und Zeichenbereich neu setzen.
                    myPaneFreq.AxisChange();

                    this.chartMotorCurrentFrequency.Refresh();
                }
            }
            else
            {
                //wieder entfernen
                myPaneFreq.CurveList.Remove(CurvesCurrentSpectral[position]);
                // Removing a curve that is not in the pane leaves the list unchanged; the chart is
                // rescaled and refreshed either way.
                myPaneFreq.AxisChange();

                this.chartMotorCurrentFrequency.Refresh();
            }
        }

        /// <summary>
        /// Basic spectrum Analysis  - Writes the FFT data, pos 0
        /// </summary>
        private void cBSpectralHide1_CheckedChanged(object sender, EventArgs e)
        {
            // Checkbox n maps to zero-based slot n - 1; this one maps to slot 0.
            var check = this.cBSpectralHide1.Checked;
            cBSpectralHide(sender, e, 0, check);
        }

        /// <summary>
        /// Read FFT data, pos 1
        /// </summary>
        private void cBSpectralHide2_CheckedChanged(object sender, EventArgs e)
        {
            var check = this.cBSpectralHide2.Checked;
            cBSpectralHide(sender, e, 1, check);
        }

        /// <summary>
        /// Read FFT data, pos 2
        /// </summary>
        private void cBSpectralHide3_CheckedChanged(object sender, EventArgs e)
        {
            var check = this.cBSpectralHide3.Checked;
            cBSpectralHide(sender, e, 2, check);
        }

        /// <summary>
        /// Read FFT data, pos 3
        /// </summary>
        private void cBSpectralHide4_CheckedChanged(object sender, EventArgs e)
        {
            var check = this.cBSpectralHide4.Checked;
            cBSpectralHide(sender, e, 3, check);
        }

        /// <summary>
        /// Read FFT data, pos 4
        /// </summary>
        private void cBSpectralHide5_CheckedChanged(object sender, EventArgs e)
        {
            var check = this.cBSpectralHide5.Checked;
            cBSpectralHide(sender, e, 4, check);
        }

        /// <summary>
        /// Read FFT data, pos 5
        /// </summary>
        private void cBSpectralHide6_CheckedChanged(object sender, EventArgs e)
        {
            var check = this.cBSpectralHide6.Checked;
            cBSpectralHide(sender, e, 5, check);
        }

        /// <summary>
        /// Read FFT data, pos 6
        /// </summary>
        private void cBSpectralHide7_CheckedChanged(object sender, EventArgs e)
        {
            var check = this.cBSpectralHide7.Checked;
            cBSpectralHide(sender, e, 6, check);
        }

        /// <summary>
        /// Read FFT data, pos 7
        /// </summary>
        private void cBSpectralHide8_CheckedChanged(object sender, EventArgs e)
        {
            var check = this.cBSpectralHide8.Checked;
            cBSpectralHide(sender, e, 7, check);
        }

        /// <summary>
        /// Read FFT data, pos 8
        /// </summary>
        private void cBSpectralHide9_CheckedChanged(object sender, EventArgs e)
        {
            var check = this.cBSpectralHide9.Checked;
            cBSpectralHide(sender, e, 8, check);
        }

        /// <summary>
        /// Read FFT data, pos 9
        /// </summary>
        private void cBSpectralHide10_CheckedChanged(object sender, EventArgs e)
        {
            var check = this.cBSpectralHide10.Checked;
            cBSpectralHide(sender, e, 9, check);
        }

        /// <summary>
        /// Hide all FFT data
        /// </summary>
        private void btnSpectralHideAll_Click(object sender, EventArgs e)
        {
            // Unchecking each box raises its handler, which removes that slot's curve. The data,
            // tooltips and enabled state stay, so any slot can be shown again by checking it.
            this.cBSpectralHide1.Checked = false;
            this.cBSpectralHide2.Checked = false;
            this.cBSpectralHide3.Checked = false;
            this.cBSpectralHide4.Checked = false;
            this.cBSpectralHide5.Checked = false;
            this.cBSpectralHide6.Checked = false;
            this.cBSpectralHide7.Checked = false;
            this.cBSpectralHide8.Checked = false;
            this.cBSpectralHide9.Checked = false;
            this.cBSpectralHide10.Checked = false;
        }

        #endregion
    }
}
