/*
 * Manages a chart of motor speed step responses with ten slots that are filled in turn, plus the
 * WinForms handlers around it. Curves enter a slot either from an analysis result
 * (DrawMotorSpeedStepChart) or from a tab-separated "_Step.txt" file (btnStepLoad_Click), and
 * btnStepSave_Click writes a slot back in the same V02 layout the loader reads.
 * CurvesSpeedStepCounter is the next slot to fill and wraps from 9 back to 0, at which point
 * CurvesSpeedStepAlleGefuellt records that every slot holds data. The parallel arrays
 * CurvesSpeedStep, CurvesSpeedStepTime, CurvesSpeedStepSpeed and CurvesSpeedStepData are indexed
 * by slot, and the ten checkboxes show or hide each slot's curve.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Properties;
using LoadIdentificationAddIn.Tools;
using ZedGraph;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace LoadIdentificationAddIn.GUI
{
	public partial class IdentificationControl : UserControl, IAddInControl
	{
		/// <summary>
		/// Prepares the empty speed chart: the buttons and the smoothing slider stay disabled until
		/// a curve exists, and the tick labels are shrunk to half size and the axis titles to three
		/// quarters.
		/// </summary>
		private void InitialiseMotorSpeedStepChart()
		{
			// Anpassen des Graphen
			btnStepDelAll.Enabled = false;
			btnStepHideAll.Enabled = false;
			btnStepSave.Enabled = false;
			tBarStep.Enabled = false;
			GraphPane pane = chartMotorSpeedTime.GraphPane;
			pane.Title.Text = Resources.Titel_Drehzahl;
			pane.XAxis.Title.Text = Resources.Zeit_ms;
			pane.YAxis.Title.Text = Resources.Motorgeschwindigkeit_rpm;
			pane.Margin.All = 8f;
			pane.XAxis.Scale.FontSpec.Size *= 0.5f;
			pane.YAxis.Scale.FontSpec.Size *= 0.5f;
			pane.XAxis.Title.FontSpec.Size *= 0.75f;
			pane.YAxis.Title.FontSpec.Size *= 0.75f;
			pane.XAxis.MajorGrid.IsVisible = true;
			pane.YAxis.MajorGrid.IsVisible = true;
		}


		/// <summary>
		/// Loads a step file into the slot typed in textBox1 (1-based), replaces that slot's curve
		/// and enables the slot's controls.
		/// </summary>
		private void btnStepLoad_Click(object sender, EventArgs e)
		{
			AnalysisResultStep[] curvesData = CurvesSpeedStepData;
			GraphPane pane = chartMotorSpeedTime.GraphPane;
			int position;
			if (!int.TryParse(textBox1.Text, out position))
			{
				MessageBox.Show(Resources.FalscheZeichenFehler);
				return;
			}
			// Converts the 1-based entry to a 0-based slot index.
			position--;
			char[] tabchar = { '\t' };
			string tempstring;
			string searchstring;
			int pos = 0;
			double tempVp;
			double tempTn;
			double tempTv;
			double tempGE1;
			float tempOS;
			int tempRT;
			int tempST;
			bool tempNS;

			// While the ring is not yet full, a slot beyond the next free one is moved back to the
			// next free one. For example, with counter 3 an entry of 7 gives position 6, which
			// becomes 3, and the message reports slot 4.
			if (position > CurvesSpeedStepCounter && CurvesSpeedStepAlleGefuellt == false)
			{
				position = CurvesSpeedStepCounter;

				string ausgabe = string.Format(Resources.FreierMessplatzFehler, Convert.ToString(position + 1));

				MessageBox.Show(ausgabe);
			}

			OpenFileDialog dlgOpenFile = new OpenFileDialog();
			// The file name is preset to the filter pattern; if the dialog is cancelled the name
			// is left unchanged, and the check below treats that as "nothing chosen".
			dlgOpenFile.FileName = "*_Step.txt";
			dlgOpenFile.Filter = "Step Files|*_Step.txt";
			dlgOpenFile.Title = "Select a File";
			dlgOpenFile.ShowDialog();

			if (dlgOpenFile.FileName != "*_Step.txt")
			{
				try
				{
					// i starts at -1 so the first pass reads the header, and the first value line
					// then lands at index 0.
					int i = -1;
					int arraysize = 0;
					int Version = 0;

					StreamReader reader = new StreamReader(dlgOpenFile.FileName);
					if (reader != null)
					{
						while (!reader.EndOfStream)
						{
							string message = reader.ReadLine();
							// With a count of 1, Split returns the whole line unsplit, so a count
							// line must contain only the number. A count of 2 separates the time
							// from the rest of the line.
							string[] tempstrings = message.Split(tabchar, 1);
							string[] tempdata = message.Split(tabchar, 2);

							if (i == -1) //Header
							{
								// A versioned file has this line order: version, RiseTime,
								// SettlingTime, Overshoot, NeverSettled, Vp, Tn, Tv, Tfilt,
								// ChopFrequency, an extra SW-Version line in V02 only, a separator
								// line, and then the sample count.
								if (message == "V01" || message == "V02")
								{
									message = message.Substring(1);
									Version = Convert.ToInt32(message);

									message = reader.ReadLine();
									tempRT = ExtractInt32Value(message);
									message = reader.ReadLine();
									tempST = ExtractInt32Value(message);
									message = reader.ReadLine();
									tempOS = Convert.ToSingle(ExtractDoubleValue(message));
									message = reader.ReadLine();

									// Spaces are removed and the text after '=' is lower-cased, so
									// "NeverSettled = False" gives "false". Any other value,
									// including a missing one, counts as true.
									tempstring = message.Replace(" ", string.Empty);
									pos = tempstring.IndexOf("=") + 1;
									int ende = tempstring.Length;
									tempstring = tempstring.Substring(pos, ende - pos);
									CultureInfo myCulture = new CultureInfo("de-DE");
									tempstring = tempstring.ToLower(myCulture);
									if (tempstring == "false")
										tempNS = false;
									else
										tempNS = true;

									message = reader.ReadLine();
									tempVp = ExtractDoubleValue(message);
									message = reader.ReadLine();
									tempTn = ExtractDoubleValue(message);
									message = reader.ReadLine();
									tempTv = ExtractDoubleValue(message);
									message = reader.ReadLine();
									tempGE1 = ExtractDoubleValue(message);
									message = reader.ReadLine();

									// The +2 skips the "= " that the save routine writes, so the
									// chop frequency text is read back exactly as it was stored.
									pos = message.IndexOf("=") + 2;
									searchstring = message.Substring(pos);

									// V02 has one more header line (the software version) than
									// V01. It is skipped so that the separator and count lines
									// line up.
									if (Version == 2)
									{
										message = reader.ReadLine();
									}


									//Kommentar Header;
									message = reader.ReadLine();
									//Zeilen Werte;
									message = reader.ReadLine();
									tempstrings = message.Split(tabchar, 1);
									arraysize = Convert.ToInt32(tempstrings[0]);
								}
								else
								{
									// A file without a version tag starts directly with the sample
									// count, so every analysis value gets a default and the chop
									// frequency is set to "4 kHz".
									tempRT = 0;
									tempST = 0;
									tempOS = 0;
									tempNS = true;
									tempVp = 0;
									tempTn = 0;
									tempTv = 0;
									tempGE1 = 0;
									searchstring = "4 kHz";
									arraysize = Convert.ToInt32(tempstrings[0]);
								}
								// The buffers are sized from the declared count and are shared by
								// reference between the result object and the slot arrays. Filling
								// one fills both.
								double[] tmpTime = new double[arraysize];
								double[] tmpSpeed = new double[arraysize];

								AnalysisResultStep result = new AnalysisResultStep
								{
									RiseTime = tempRT,
									SettlingTime = tempST,
									PercentageOvershoot = tempOS,
									NeverSettled = tempNS,
									Fchop = searchstring,
									Vp = tempVp,
									Tn = tempTn,
									Tv = tempTv,
									Tfilt = tempGE1,
									Time = tmpTime,
									MotorSpeedActual = tmpSpeed
								};


								curvesData[position] = result;
								CurvesSpeedStepTime[position] = tmpTime;
								CurvesSpeedStepSpeed[position] = tmpSpeed;


								// The counter moves on only when the next free slot was loaded.
								// Reloading an earlier slot leaves it where it is; after slot 10
								// it wraps to 0 and marks the ring as full.
								if (position == CurvesSpeedStepCounter)
								{
									CurvesSpeedStepCounter++;

									if (CurvesSpeedStepCounter > 9)
									{
										CurvesSpeedStepCounter = 0;
										CurvesSpeedStepAlleGefuellt = true;
									}
								}

							} // i=-1
							else //Werte
							{
								// Value lines beyond the declared count are ignored. Each line is
								// "time<TAB>speed", parsed with the current culture.
								if (i < CurvesSpeedStepSpeed[position].Length)
								{
									curvesData[position].Time[i] = Convert.ToDouble(tempdata[0]);
									curvesData[position].MotorSpeedActual[i] = Convert.ToDouble(tempdata[1]);
									CurvesSpeedStepTime[position][i] = Convert.ToDouble(tempdata[0]);
									CurvesSpeedStepSpeed[position][i] = Convert.ToDouble(tempdata[1]);
								}

							} //i


							i++;

						} //EndOf
					}


					// The old curve of the slot is removed before the new one is added, so the
					// pane holds at most one curve per slot from this path. The colour is chosen
					// by slot.
					pane.CurveList.Remove(CurvesSpeedStep[position]);
					CurvesSpeedStep[position] = pane.AddCurve(Resources.Motordrehzahl + (position + 1).ToString(),
															  CurvesSpeedStepTime[position], CurvesSpeedStepSpeed[position],
															  ChartColours[position % 10]);
					CurvesSpeedStep[position].Symbol.Size /= 10.0f;

					// The curve is already on the pane when its checkbox gets checked, so the
					// visibility handler finds it and adds no second copy.
					MessungAktivierenStep(position, dlgOpenFile.FileName);

					tBarStep.Enabled = true;
					btnStepSave.Enabled = true;
					btnStepDelAll.Enabled = true;
					btnStepHideAll.Enabled = true;

					reader.Close();
				}
				catch (Exception ex)
				{
					string ausgabe = string.Format(Resources.DateiLesenFehler, ex.Message);

					MessageBox.Show(ausgabe);
				}
				// This runs whether or not the read succeeded, and redraws the slot from whatever
				// its time and speed arrays currently hold.
				if (position >= 0 && position < CurvesSpeedStep.Length)
				{
					pane.CurveList.Remove(CurvesSpeedStep[position]);
					CurvesSpeedStep[position] = pane.AddCurve(Resources.Motordrehzahl + (position + 1).ToString(),
														  CurvesSpeedStepTime[position], CurvesSpeedStepSpeed[position],
														  ChartColours[position % 10]);
					CurvesSpeedStep[position].Symbol.Size /= 10.0f;
				}

				pane.AxisChange();
				chartMotorSpeedTime.Refresh();

			} //if name


		}

		/// <summary>
		/// Writes one slot to a V02 step file. A click on btnStepSave does a manual save of the
		/// slot in textBox1; any other sender triggers an autosave of the slot filled most
		/// recently.
		/// </summary>
		private void btnStepSave_Click(object sender, EventArgs e)
		{
			AnalysisResultStep[] curvesData = CurvesSpeedStepData;

			int position;
			string dateiname;
			const string DID = "SP_";
			string path;
			bool hand;

			// Tag is "1" while an autosave runs and is set back to "0" at the end.
			if (sender == btnStepSave)
			{
				btnStepSave.Tag = "0";
				hand = true;
				position = Convert.ToInt32(textBox1.Text) - 1;
			}
			else
			{
				btnStepSave.Tag = "1";
				hand = false;
				// The last filled slot is the one before the counter. A counter of 0 means the
				// ring just wrapped, so that slot is 9.
				if (CurvesSpeedStepCounter == 0)
				{
					position = 9;
				}
				else
				{
					position = CurvesSpeedStepCounter - 1;
				}
			}

			// A slot at or beyond the counter is empty while the ring is not full. For example,
			// with counter 2 a requested slot 4 (index 3) is refused.
			if (position > CurvesSpeedStepCounter - 1 & CurvesSpeedStepAlleGefuellt == false)
			{
				MessageBox.Show(Resources.BelegterMessplatzFehler);
			}
			else
			{
				DialogResult dlgResult;
				SaveFileDialog dlgSaveFile = new SaveFileDialog();
				DateTime thisDay = DateTime.Now;
				CultureInfo myCulture = new CultureInfo("de-DE");
				// The de-DE timestamp loses its dots and colons and has its space turned into '_',
				// which gives a name of the form SP_<daymonthyear>_<hourminutesecond>_Step.txt.
				string tempTime = thisDay.ToString(myCulture);
				tempTime = tempTime.Replace(' ', '_');
				tempTime = tempTime.Replace(".", string.Empty);
				tempTime = tempTime.Replace(":", string.Empty);

				dateiname = DID + tempTime + "_Step.txt";
				dlgSaveFile.FileName = dateiname;
				dlgSaveFile.Filter = "Step Files|*_Step.txt";
				dlgSaveFile.Title = "Select a File";

				if (hand)
				{
					dlgResult = dlgSaveFile.ShowDialog();
				}
				else
				{
					// An autosave goes into the autosave folder, optionally into a subfolder named
					// after the device (created if missing), and makes sure the path ends in a
					// backslash before the name is appended.
					path = AutosavePfad.Text;

					if (checkBoxFolders.Checked)
					{
						path = path + "\\" + Geraetename;
						if (!Directory.Exists(path))
						{
							Directory.CreateDirectory(path);
						}
					}

					string tempString = path.Substring(path.Length - 1);
					if (tempString != "\\")
					{
						(path) += "\\";
					}

					(dateiname) = path + dateiname;
					dlgSaveFile.FileName = dateiname;
					bool exists = File.Exists(dateiname);
					// The name only resolves to the second, so an existing file is avoided by
					// waiting one second at a time until the timestamp text changes, and then
					// rebuilding the name.
					if (exists)
					{
						string newTime;
						do
						{
							Thread.Sleep(1000);
							thisDay = DateTime.Now;
							newTime = thisDay.ToString(myCulture);
							newTime = newTime.Replace(' ', '_');
							newTime = newTime.Replace(".", string.Empty);
							newTime = newTime.Replace(":", string.Empty);
						}
						while (tempTime == newTime);
						dateiname = path + DID + newTime + "_Step.txt";
						dlgSaveFile.FileName = dateiname;
					}
					// An autosave needs no dialog and goes ahead as if the user had confirmed.
					dlgResult = DialogResult.OK;
				}



				if (dlgResult == DialogResult.OK)
				{
					try
					{
						StreamWriter writer = new StreamWriter(dlgSaveFile.FileName);
						if (writer != null)
						{
							// The order of the lines here must match the order the loader reads
							// for V02; changing one side breaks the other.
							writer.WriteLine("V02");

							writer.WriteLine("RiseTime [ms] = {0}", curvesData[position].RiseTime);
							writer.WriteLine("SettlingTime [ms] = {0}", curvesData[position].SettlingTime);
							writer.WriteLine("Overshoot [%] = {0}", curvesData[position].PercentageOvershoot);
							writer.WriteLine("NeverSettled = {0}", curvesData[position].NeverSettled);

							writer.WriteLine("Vp_Drz [Nm/rpm] = {0}", curvesData[position].Vp);
							writer.WriteLine("Tn_Drz [ms] = {0}", curvesData[position].Tn);
							writer.WriteLine("Tv_Drz [ms] = {0}", curvesData[position].Tv);
							writer.WriteLine("Tfilt_Drz [ms] = {0}", curvesData[position].Tfilt);
							writer.WriteLine("ChopFrequency = " + curvesData[position].Fchop);

							String ver = IdentManager.GetSwVersion();
							writer.WriteLine("SW-Version = " + ver);
							writer.WriteLine("---------------------------------------------------------------------------------");
							// The count line is followed by one "time<TAB>speed" line per sample,
							// taken from the slot arrays rather than from the result object.
							writer.WriteLine("{0}", CurvesSpeedStepTime[position].Length);

							for (int i = 0, len = CurvesSpeedStepTime[position].Length; i < len; i++)
							{
								writer.WriteLine("{0}\t{1}", CurvesSpeedStepTime[position][i], CurvesSpeedStepSpeed[position][i]);
							}
						}
						writer.Close();

						// The tooltip of the slot now names the saved file.
						SetzeToolTipStep(position, dlgSaveFile.FileName);
					}
					catch (Exception ex)
					{
						string ausgabe = string.Format(Resources.DateiSpeichernFehler, ex.Message);

						MessageBox.Show(ausgabe);
					}
				}

				btnStepSave.Tag = "0";
			}

		}

		/// <summary>
		/// Removes every curve, empties the ring, disables and unchecks the ten checkboxes, puts
		/// the next-slot marker back on slot 1 and resets the tooltips, the slot entry and the
		/// slider.
		/// </summary>
		private void btnStepDelAll_Click(object sender, EventArgs e)
		{
			GraphPane pane = chartMotorSpeedTime.GraphPane;

			// The pane is cleared first, so the CheckedChanged handlers raised by the unchecking
			// below find nothing left to remove.
			pane.CurveList.Clear();
			CurvesSpeedStepCounter = 0;
			CurvesSpeedStepAlleGefuellt = false;

			cBSpeedStepHide1.Enabled = false;
			cBSpeedStepHide2.Enabled = false;
			cBSpeedStepHide3.Enabled = false;
			cBSpeedStepHide4.Enabled = false;
			cBSpeedStepHide5.Enabled = false;
			cBSpeedStepHide6.Enabled = false;
			cBSpeedStepHide7.Enabled = false;
			cBSpeedStepHide8.Enabled = false;
			cBSpeedStepHide9.Enabled = false;
			cBSpeedStepHide10.Enabled = false;

			cBSpeedStepHide1.Checked = false;
			cBSpeedStepHide2.Checked = false;
			cBSpeedStepHide3.Checked = false;
			cBSpeedStepHide4.Checked = false;
			cBSpeedStepHide5.Checked = false;
			cBSpeedStepHide6.Checked = false;
			cBSpeedStepHide7.Checked = false;
			cBSpeedStepHide8.Checked = false;
			cBSpeedStepHide9.Checked = false;
			cBSpeedStepHide10.Checked = false;

			SP_NextFill1.Visible = true;
			SP_NextFill2.Visible = false;
			SP_NextFill3.Visible = false;
			SP_NextFill4.Visible = false;
			SP_NextFill5.Visible = false;
			SP_NextFill6.Visible = false;
			SP_NextFill7.Visible = false;
			SP_NextFill8.Visible = false;
			SP_NextFill9.Visible = false;
			SP_NextFill10.Visible = false;

			textBox1.Text = "1";

			Step_toolTip01.SetToolTip(cBSpeedStepHide1, Resources.Messung01);
			Step_toolTip02.SetToolTip(cBSpeedStepHide2, Resources.Messung02);
			Step_toolTip03.SetToolTip(cBSpeedStepHide3, Resources.Messung03);
			Step_toolTip04.SetToolTip(cBSpeedStepHide4, Resources.Messung04);
			Step_toolTip05.SetToolTip(cBSpeedStepHide5, Resources.Messung05);
			Step_toolTip06.SetToolTip(cBSpeedStepHide6, Resources.Messung06);
			Step_toolTip07.SetToolTip(cBSpeedStepHide7, Resources.Messung07);
			Step_toolTip08.SetToolTip(cBSpeedStepHide8, Resources.Messung08);
			Step_toolTip09.SetToolTip(cBSpeedStepHide9, Resources.Messung09);
			Step_toolTip10.SetToolTip(cBSpeedStepHide10, Resources.Messung10);

			tBarStep.Enabled = false;
			tBarStep.Value = 0;
			btnStepDelAll.Enabled = false;
			btnStepHideAll.Enabled = false;
			btnStepSave.Enabled = false;

			pane.AxisChange();
			chartMotorSpeedTime.Refresh();

		}

		/// <summary>
		/// Marks a slot as filled: the tooltip shows the given text, the checkbox is enabled and
		/// checked, and the next-fill marker moves to the following slot, with slot 10 wrapping to
		/// slot 1. Indices outside 0–9 do nothing.
		/// </summary>
		private void MessungAktivierenStep(int CurvesCounter, string dateiname)
		{
			switch (CurvesCounter)
			{
				case 0:
					Step_toolTip01.SetToolTip(cBSpeedStepHide1, dateiname);
					cBSpeedStepHide1.Enabled = true;
					cBSpeedStepHide1.Checked = true;
					SP_NextFill1.Visible = false;
					SP_NextFill2.Visible = true;
					break;
				case 1:
					Step_toolTip02.SetToolTip(cBSpeedStepHide2, dateiname);
					cBSpeedStepHide2.Enabled = true;
					cBSpeedStepHide2.Checked = true;
					SP_NextFill2.Visible = false;
					SP_NextFill3.Visible = true;
					break;
				case 2:
					Step_toolTip03.SetToolTip(cBSpeedStepHide3, dateiname);
					cBSpeedStepHide3.Enabled = true;
					cBSpeedStepHide3.Checked = true;
					SP_NextFill3.Visible = false;
					SP_NextFill4.Visible = true;
					break;
				case 3:
					Step_toolTip04.SetToolTip(cBSpeedStepHide4, dateiname);
					cBSpeedStepHide4.Enabled = true;
					cBSpeedStepHide4.Checked = true;
					SP_NextFill4.Visible = false;
					SP_NextFill5.Visible = true;
					break;
				case 4:
					Step_toolTip05.SetToolTip(cBSpeedStepHide5, dateiname);
					cBSpeedStepHide5.Enabled = true;
					cBSpeedStepHide5.Checked = true;
					SP_NextFill5.Visible = false;
					SP_NextFill6.Visible = true;
					break;
				case 5:
					Step_toolTip06.SetToolTip(cBSpeedStepHide6, dateiname);
					cBSpeedStepHide6.Enabled = true;
					cBSpeedStepHide6.Checked = true;
					SP_NextFill6.Visible = false;
					SP_NextFill7.Visible = true;
					break;
				case 6:
					Step_toolTip07.SetToolTip(cBSpeedStepHide7, dateiname);
					cBSpeedStepHide7.Enabled = true;
					cBSpeedStepHide7.Checked = true;
					SP_NextFill7.Visible = false;
					SP_NextFill8.Visible = true;
					break;
				case 7:
					Step_toolTip08.SetToolTip(cBSpeedStepHide8, dateiname);
					cBSpeedStepHide8.Enabled = true;
					cBSpeedStepHide8.Checked = true;
					SP_NextFill8.Visible = false;
					SP_NextFill9.Visible = true;
					break;
				case 8:
					Step_toolTip09.SetToolTip(cBSpeedStepHide9, dateiname);
					cBSpeedStepHide9.Enabled = true;
					cBSpeedStepHide9.Checked = true;
					SP_NextFill9.Visible = false;
					SP_NextFill10.Visible = true;
					break;
				case 9:
					Step_toolTip10.SetToolTip(cBSpeedStepHide10, dateiname);
					cBSpeedStepHide10.Enabled = true;
					cBSpeedStepHide10.Checked = true;
					SP_NextFill10.Visible = false;
					SP_NextFill1.Visible = true;
					break;
			}


		}

		/// <summary>
		/// Changes only the tooltip of the given slot; indices outside 0–9 are ignored.
		/// </summary>
		private void SetzeToolTipStep(int CurvesCounter, string dateiname)
		{
			switch (CurvesCounter)
			{
				case 0:
					Step_toolTip01.SetToolTip(cBSpeedStepHide1, dateiname);
					break;
				case 1:
					Step_toolTip02.SetToolTip(cBSpeedStepHide2, dateiname);
					break;
				case 2:
					Step_toolTip03.SetToolTip(cBSpeedStepHide3, dateiname);
					break;
				case 3:
					Step_toolTip04.SetToolTip(cBSpeedStepHide4, dateiname);
					break;
				case 4:
					Step_toolTip05.SetToolTip(cBSpeedStepHide5, dateiname);
					break;
				case 5:
					Step_toolTip06.SetToolTip(cBSpeedStepHide6, dateiname);
					break;
				case 6:
					Step_toolTip07.SetToolTip(cBSpeedStepHide7, dateiname);
					break;
				case 7:
					Step_toolTip08.SetToolTip(cBSpeedStepHide8, dateiname);
					break;
				case 8:
					Step_toolTip09.SetToolTip(cBSpeedStepHide9, dateiname);
					break;
				case 9:
					Step_toolTip10.SetToolTip(cBSpeedStepHide10, dateiname);
					break;
			}
		}

		/// <summary>
		/// Puts a fresh analysis result into the next free slot, labels it "Messung N", and then
		/// advances the counter in the same way as the loader, wrapping after slot 10.
		/// </summary>
		private void DrawMotorSpeedStepChart(AnalysisResultStep data)
		{
			// Zeichne Graph
			btnStepDelAll.Enabled = true;
			btnStepHideAll.Enabled = true;
			btnStepSave.Enabled = true;
			tBarStep.Enabled = true;
			GraphPane pane = chartMotorSpeedTime.GraphPane;


			//löschen des Std. Verlaufes
			pane.CurveList.Remove(CurvesSpeedStep[CurvesSpeedStepCounter]);

			//schreiben des Neuen Verlaufes
			CurvesSpeedStep[CurvesSpeedStepCounter] = pane.AddCurve(Resources.Motordrehzahl + (CurvesSpeedStepCounter + 1).ToString(
				  ), data.Time,
				  data.MotorSpeedActual,
				  ChartColours[CurvesSpeedStepCounter % 10]);
			CurvesSpeedStep[CurvesSpeedStepCounter].Symbol.Size /= 10.0f;

			// The time and speed arrays are stored by reference, while the data entry is built
			// through AnalysisResultStep's copy constructor.
			CurvesSpeedStepTime[CurvesSpeedStepCounter] = data.Time;
			CurvesSpeedStepSpeed[CurvesSpeedStepCounter] = data.MotorSpeedActual;
			CurvesSpeedStepData[CurvesSpeedStepCounter] = new AnalysisResultStep(data);

			string Messung = Resources.MessungXX + " " + Convert.ToString(CurvesSpeedStepCounter + 1);

			MessungAktivierenStep(CurvesSpeedStepCounter, Messung);

			CurvesSpeedStepCounter++;

			if (CurvesSpeedStepCounter > 9)
			{
				CurvesSpeedStepCounter = 0;
				CurvesSpeedStepAlleGefuellt = true;
			}

			// Only the axes are rescaled here; the control itself is not refreshed in this method.
			pane.AxisChange();
		}

		private void tBarStep_Scroll(object sender, EventArgs e)
		{
			SmoothCurveStep();
		}

		/// <summary>
		/// Redraws each visible slot with the speed smoothed at the slider value. The result is
		/// only plotted and is not written back to CurvesSpeedStepSpeed, so each pass starts from
		/// the stored data and moving the slider does not add smoothing on top of smoothing.
		/// </summary>
		private void SmoothCurveStep()
		{
			GraphPane pane = chartMotorSpeedTime.GraphPane;

			// Only slots below the counter are visited; unchecked (hidden) slots are skipped, so
			// they stay off the pane.
			for (int position = 0; position < CurvesSpeedStepCounter; position++)
			{
				if (position == 0 && cBSpeedStepHide1.Checked == false)
					continue;
				if (position == 1 && cBSpeedStepHide2.Checked == false)
					continue;
				if (position == 2 && cBSpeedStepHide3.Checked == false)
					continue;
				if (position == 3 && cBSpeedStepHide4.Checked == false)
					continue;
				if (position == 4 && cBSpeedStepHide5.Checked == false)
					continue;
				if (position == 5 && cBSpeedStepHide6.Checked == false)
					continue;
				if (position == 6 && cBSpeedStepHide7.Checked == false)
					continue;
				if (position == 7 && cBSpeedStepHide8.Checked == false)
					continue;
				if (position == 8 && cBSpeedStepHide9.Checked == false)
					continue;
				if (position == 9 && cBSpeedStepHide10.Checked == false)
					continue;

				double[] tmpTime = CurvesSpeedStepTime[position];
				double[] tmpSpeed = CurvesSpeedStepSpeed[position];


				tmpSpeed = SignalTransformation.Smooth(tmpSpeed, tBarStep.Value);

				pane.CurveList.Remove(CurvesSpeedStep[position]);
				CurvesSpeedStep[position] = pane.AddCurve(Resources.Motordrehzahl + (position + 1).ToString(), tmpTime, tmpSpeed,
					ChartColours[position % 10]);
				CurvesSpeedStep[position].Symbol.Size /= 10.0f;

				pane.AxisChange();
				chartMotorSpeedTime.Refresh();
			}
		}

		/// <summary>
		/// Shows or hides the curve of one slot. On show, the curve is rebuilt from the stored,
		/// unsmoothed arrays, so the slider is set back to 0 to match what is drawn.
		/// </summary>
		private void cBStepHide(object sender, EventArgs e, int position, bool check)
		{
			GraphPane pane = chartMotorSpeedTime.GraphPane;

			if (check)
			{
				// The Contains check keeps a curve that is already on the pane from being added
				// twice, for instance when a load has just added it before its checkbox was
				// checked.
				if (!pane.CurveList.Contains(CurvesSpeedStep[position]))
				{
					tBarStep.Value = 0;

					// A null entry means the slot was never filled, so there is nothing to draw.
					if (CurvesSpeedStep[position] != null)
					{
						double[] tmpTime = CurvesSpeedStepTime[position];
						double[] tmpSpeed = CurvesSpeedStepSpeed[position];

						CurvesSpeedStep[position] = pane.AddCurve(Resources.Motordrehzahl + (position + 1).ToString(), tmpTime, tmpSpeed,
											 ChartColours[position % 10]);
						CurvesSpeedStep[position].Symbol.Size /= 10.0f;

						pane.AxisChange();
						chartMotorSpeedTime.Refresh();
					}
				}

			}
			else
			{
				pane.CurveList.Remove(CurvesSpeedStep[position]);

				pane.AxisChange();
				chartMotorSpeedTime.Refresh();
			}

		}

		/// <summary>
		/// Each of the ten handlers passes its own 0-based slot index and its new checked state to
		/// cBStepHide.
		/// </summary>
		private void cBSpeedStepHide1_CheckedChanged(object sender, EventArgs e)
		{
			bool check = cBSpeedStepHide1.Checked;
			cBStepHide(sender, e, 0, check);
		}

		private void cBSpeedStepHide2_CheckedChanged(object sender, EventArgs e)
		{
			bool check = cBSpeedStepHide2.Checked;
			cBStepHide(sender, e, 1, check);
		}

		private void cBSpeedStepHide3_CheckedChanged(object sender, EventArgs e)
		{
			bool check = cBSpeedStepHide3.Checked;
			cBStepHide(sender, e, 2, check);
		}

		private void cBSpeedStepHide4_CheckedChanged(object sender, EventArgs e)
		{
			bool check = cBSpeedStepHide4.Checked;
			cBStepHide(sender, e, 3, check);
		}

		private void cBSpeedStepHide5_CheckedChanged(object sender, EventArgs e)
		{
			bool check = cBSpeedStepHide5.Checked;
			cBStepHide(sender, e, 4, check);
		}

		private void cBSpeedStepHide6_CheckedChanged(object sender, EventArgs e)
		{
			bool check = cBSpeedStepHide6.Checked;
			cBStepHide(sender, e, 5, check);
		}

		private void cBSpeedStepHide7_CheckedChanged(object sender, EventArgs e)
		{
			bool check = cBSpeedStepHide7.Checked;
			cBStepHide(sender, e, 6, check);
		}

		private void cBSpeedStepHide8_CheckedChanged(object sender, EventArgs e)
		{
			bool check = cBSpeedStepHide8.Checked;
			cBStepHide(sender, e, 7, check);
		}

		private void cBSpeedStepHide9_CheckedChanged(object sender, EventArgs e)
		{
			bool check = cBSpeedStepHide9.Checked;
			cBStepHide(sender, e, 8, check);
		}

		private void cBSpeedStepHide10_CheckedChanged(object sender, EventArgs e)
		{
			bool check = cBSpeedStepHide10.Checked;
			cBStepHide(sender, e, 9, check);
		}

		/// <summary>
		/// Unchecking each box raises its CheckedChanged handler, which removes that curve from the
		/// pane.
		/// </summary>
		private void btnStepHideAll_Click(object sender, EventArgs e)
		{
			cBSpeedStepHide1.Checked = false;
			cBSpeedStepHide2.Checked = false;
			cBSpeedStepHide3.Checked = false;
			cBSpeedStepHide4.Checked = false;
			cBSpeedStepHide5.Checked = false;
			cBSpeedStepHide6.Checked = false;
			cBSpeedStepHide7.Checked = false;
			cBSpeedStepHide8.Checked = false;
			cBSpeedStepHide9.Checked = false;
			cBSpeedStepHide10.Checked = false;
		}


		/// <summary>
		/// The four help buttons each open a separate, non-modal window that shows one resource
		/// image.
		/// </summary>
		private void btHelpPRBS_Click(object sender, EventArgs e)
		{
			ImageForm imgrenderend = new ImageForm(Resources.PRBS);
			imgrenderend.Show();
		}

		private void btHelpMasse_Click(object sender, EventArgs e)
		{
			ImageForm imgrenderend = new ImageForm(Resources.Dreieck);
			imgrenderend.Show();
		}

		private void btHelpStrom_Click(object sender, EventArgs e)
		{
			ImageForm imgrenderend = new ImageForm(Resources.Trapez);
			imgrenderend.Show();
		}

		private void btHelpSprung_Click(object sender, EventArgs e)
		{
			ImageForm imgrenderend = new ImageForm(Resources.Sprung);
			imgrenderend.Show();
		}

		/// <summary>
		/// Checking the box is reverted if Check_PRBS fails. The revert raises this handler again
		/// with the box unchecked, which then does nothing.
		/// </summary>
		private void checkDoStage_PRBS_CheckedChanged(object sender, EventArgs e)
		{
			var obj = sender as CheckBox;
			var ret = false;

			if (obj.Checked)
				ret = Check_PRBS();

			if (obj.Checked && !ret)
				(sender as CheckBox).Checked = false;

		}

		/// <summary>
		/// Shows a warning if the text box holds anything but digits, or starts with '0'. Codes
		/// 48–57 are the ASCII digits. "12" passes, while "07" and "1a" are flagged; empty text is
		/// not checked.
		/// </summary>
		private void check_string(object sender, EventArgs e)
		{
			var obj = sender as TextBox;
			string tempstring;
			int tempint;
			bool FalscheZeit = false;

			tempstring = obj.Text;

			if (tempstring != "")
			{

				for (int i = 0; i < tempstring.Length; i++)
				{
					tempint = tempstring[i];
					if (tempint < 48 || tempint > 57 || Convert.ToInt16(tempstring[0]) == 48)
					{
						FalscheZeit = true;
					}
				}


				if (FalscheZeit == true)
				{
					MessageBox.Show(Resources.FalscheZeichenFehler);
					FalscheZeit = false;
				}

			}

		}

		/// <summary>
		/// Checking the box needs Check_PRBS to pass and, when speed or position is available, also
		/// ApplicationCheck. If the latter fails, the box is unchecked and the else branch below
		/// clears all three sub-options.
		/// </summary>
		private void checkBox3_CheckedChanged(object sender, EventArgs e)
		{
			var obj = sender as CheckBox;
			var ret = false;
			if (obj.Checked)
				ret = Check_PRBS();

			if (obj.Checked && !ret)
			{
				(sender as CheckBox).Checked = false;
			}
			else
			{
				if (checkRA_Speed.Enabled || checkRA_Position.Enabled)
				{
					if (obj.Checked)
						if (!ApplicationCheck())
							obj.Checked = false;
				}

				if (obj.Checked)
				{
					// When the box is checked with no sub-option selected, current is always
					// selected, and speed and position are selected only when they are enabled.
					if (checkRA_Current.Checked == false && checkRA_Speed.Checked == false && checkRA_Position.Checked == false)
					{
						checkRA_Current.Checked = true;
						if (checkRA_Speed.Enabled) checkRA_Speed.Checked = true;
						if (checkRA_Position.Enabled) checkRA_Position.Checked = true;
					}
				}
				else
				{
					checkRA_Current.Checked = false;
					checkRA_Speed.Checked = false;
					checkRA_Position.Checked = false;
				}
			}
		}
	}
}
