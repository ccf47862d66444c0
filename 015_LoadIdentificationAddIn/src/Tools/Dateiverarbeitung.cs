/*
 * Writes and reads CSV files in the folder named by ICtrlData.foldername. write_nachbildung
 * appends measured and simulated step traces row by row. write_data_to_file overwrites a
 * device-data file with one "label;value" line per setting. read_ICtrlData loads that file back by
 * position, ignoring the labels, and then derives rated current amplitude and rated flux. The
 * write order and the read order must match exactly, and both use the same two C_IDENT constants
 * as loop bounds.
 */
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Manager;
using System;
using System.IO;

namespace LoadIdentificationAddIn.Tools
{
    class Dateiverarbeitung
    {
        /// <summary>
        /// Appends a header and ANZ_MESSWERTE_I_SPRUNG (160) rows to c#_Nachbildung.csv.
        /// scopedata.Passes needs at least two entries whose three arrays each hold 160 values,
        /// otherwise indexing throws.
        /// </summary>
        public static void write_nachbildung(CurrentCtrlDataStorage ICtrlData, CurrentCtrlScopeData scopedata)
        {
            Int32 i;

            // The second argument, true, opens the file for appending, so repeated calls keep
            // earlier content and add a fresh header each time. foldername is concatenated
            // directly, so it must end with a path separator.
            using (StreamWriter sw = new StreamWriter((string)(ICtrlData.foldername + @"c#_Nachbildung.csv"), true))
            {
                double zeit = 0;

                // Fifteen column names, matching the fifteen values per row below. ToString uses
                // the current culture, so decimal separators follow it, and values stay separable
                // only while none of their text contains ';'.
                sw.WriteLine("Time ; Iststrom vor Optimierung ; Sollstrom gemessen ; DircetVoltage vor Optimierung ; Iststrom mit Optimierung ; DircetVoltage mit Optimierung ; " +
                                    "Regleroptimierung_approximiert; Ist_approximiert ; Uout_ctrl_sim(out_ctrl[0]) ; i_anteil_sim ; p_anteil_sim ; U_WRK_sim ; " +
                                    "daten_kanal1 (imr) ; daten_kanal2 (fluss) ; daten_kanal3 (umr)");

                for (i = 0; i < Constants.ANZ_MESSWERTE_I_SPRUNG; i++)
                {
                    // Per the header order, the Passes[0] columns are the run before optimisation
                    // and the Passes[1] columns the run after it. The remaining columns take the
                    // i-th value from each Nachbildung_ getter.
                    sw.WriteLine(zeit.ToString() +
                                  ";" + scopedata.Passes[0].ActualDirectCurrent[i].ToString() +
                                  ";" + scopedata.Passes[0].DirectCurrentSet[i].ToString() +
                                  ";" + scopedata.Passes[0].DirectVoltage[i].ToString() +
                                  ";" + scopedata.Passes[1].ActualDirectCurrent[i].ToString() +
                                  ";" + scopedata.Passes[1].DirectVoltage[i].ToString() +
                                  ";" + ICtrlData.Nachbildung_getSprung_optimiert(i).ToString() +
                                  ";" + ICtrlData.Nachbildung_get_Istverlauf_approx(i).ToString() +
                                  ";" + ICtrlData.Nachbildung_get_Uout_ctrl_sim(i).ToString() +
                                  ";" + ICtrlData.Nachbildung_get_i_anteil_sim(i).ToString() +
                                  ";" + ICtrlData.Nachbildung_get_p_anteil_sim(i).ToString() +
                                  ";" + ICtrlData.Nachbildung_get_U_WRK_sim(i).ToString() +
                                  ";" + ICtrlData.Nachbildung_get_daten_kanal_1(i).ToString() +
                                  ";" + ICtrlData.Nachbildung_get_daten_kanal_2(i).ToString() +
                                  ";" + ICtrlData.Nachbildung_get_daten_kanal_3(i).ToString()
                              );
                    // 0.0625 is 2^-4, so repeated addition is exact in double: the rows carry 0,
                    // 0.0625, ..., 9.9375 with no rounding drift.
                    zeit = zeit + 0.0625;
                }
            }
        }

        /// <summary>
        /// Overwrites c#_devicedata.csv because no append flag is passed. read_ICtrlData reads
        /// values by position, so any line added, removed or reordered here needs the same change
        /// there.
        /// </summary>
        public static void write_data_to_file(CurrentCtrlDataStorage ICtrlData)
        {
            Int32 i;

            using (StreamWriter sw = new StreamWriter((string)(ICtrlData.foldername + @"c#_devicedata.csv")))
            {
                sw.WriteLine("ICtrlData.Geraet_Regelungsart;" + ICtrlData.Geraet_Regelungsart.ToString());
                sw.WriteLine("ICtrlData.Geraet_Devicename;" + ICtrlData.Geraet_Devicename);
                sw.WriteLine("ICtrlData.Geraet_SetSchaltfrequenz();" + ICtrlData.Gereaet_GetSchaltfrequenz());
                sw.WriteLine("ICtrlData.Geraet_maxUCtrl;" + ICtrlData.Geraet_maxUCtrl.ToString());
                sw.WriteLine("ICtrlData.Geraet_VpIRegler;" + ICtrlData.Geraet_VpIRegler.ToString());
                sw.WriteLine("ICtrlData.Geraet_TnIRegler;" + ICtrlData.Geraet_TnIRegler.ToString());
                sw.WriteLine("ICtrlData.Motor_Hauptinduktivitaet;" + ICtrlData.Motor_Hauptinduktivitaet.ToString());
                sw.WriteLine("ICtrlData.Motor_Rotorwiderstand;" + ICtrlData.Motor_Rotorwiderstand.ToString());
                sw.WriteLine("ICtrlData.Motor_Staenderwiderstand;" + ICtrlData.Motor_Staenderwiderstand.ToString());
                sw.WriteLine("ICtrlData.Motor_Streuinduktivitaet;" + ICtrlData.Motor_Streuinduktivitaet.ToString());
                sw.WriteLine("ICtrlData.Motor_Nennstrom;" + ICtrlData.Motor_Nennstrom.ToString());
                sw.WriteLine("ICtrlData.Motor_Nennfrequenz;" + ICtrlData.Motor_Nennfrequenz.ToString());
                sw.WriteLine("ICtrlData.Motor_Nennspannung;" + ICtrlData.Motor_Nennspannung.ToString());
                sw.WriteLine("ICtrlData.Motor_CosPhi;" + ICtrlData.Motor_CosPhi.ToString());
                // Value is written as it is returned; the reader parses it with Convert.ToDouble.
                sw.WriteLine("ICtrlData.Geraet_Set_nenn_Geraetestrom();" + ICtrlData.Geraet_Get_maxCurrent789().ToString());

                // 16 WRK current/voltage pairs, then ImaxLssSat, then 17 Lss/Lh pairs, then
                // triggerOffset: 15 + 32 + 1 + 34 + 1 = 83 lines in total.
                for (i = 0; i < Constants.C_IDENT_ANZ_SCHRITTE; i++)
                {
                    sw.WriteLine("ICtrlData.Geraet_Set_WRK_I(" + i.ToString() + ");" + ICtrlData.Geraet_Get_WRK_I(i).ToString());
                    sw.WriteLine("ICtrlData.Geraet_Set_WRK_U(" + i.ToString() + ");" + ICtrlData.Geraet_Get_WRK_U(i).ToString());
                }

                sw.WriteLine("ICtrlData.Motor_ImaxLssSat;" + ICtrlData.Motor_ImaxLssSat.ToString());

                for (i = 0; i < Constants.C_IDENT_LSS_SAT_SCHRITTE; i++)
                {
                    sw.WriteLine("ICtrlData.Motor_SetLssKennlinie(" + i.ToString() + ");" + ICtrlData.Motor_GetLssKennlinie(i).ToString());
                    sw.WriteLine("ICtrlData.Motor_SetLhKennlinie(" + i.ToString() + ");" + ICtrlData.Motor_GetLhKennlinie(i).ToString());
                }

                // The spaces around ';' stay in the split pieces; Convert.ToInt32 accepts the
                // leading space when the value is read back.
                sw.WriteLine("ICtrlData.triggerOffset ; " + ICtrlData.triggeroffset.ToString());
           }
        }

        /// <summary>
        /// Each value in the file must be non-empty and free of ';'. An empty value is dropped by
        /// RemoveEmptyEntries, and an extra ';' adds a token; either shifts every later value onto
        /// the wrong field.
        /// </summary>
        public static void read_ICtrlData(CurrentCtrlDataStorage ICtrlData)
        {
            Int32 i;
            Int32 k;

            string filepath = (string)(ICtrlData.foldername + @"c#_devicedata.csv");

            // Splitting on both ';' and "\r\n" yields alternating label and value tokens, e.g. 83
            // lines give 166 tokens; records only separate if the line breaks are "\r\n".
            string[] lines = System.IO.File.ReadAllText(filepath).Split(new string[] { ";", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            // Half the token count: 166 tokens give 83 slots, filled from the odd indices 1, 3,
            // ..., 165.
            string[] values = new string[lines.Length / 2];
            k = 0;

            for (i = 1; i < lines.Length; i = i + 2)
            {
                values[k] = System.Convert.ToString(lines[i]);
                k++;
            }

            k = 0;

            // k starts at 0 and every later read pre-increments it: CosPhi lands at 13, the rated
            // device current at 14, the WRK loop ends at 46, ImaxLssSat sits at 47, the Lss/Lh
            // loop ends at 81 and triggeroffset is 82.
            ICtrlData.Geraet_Regelungsart = Convert.ToInt32(values[k]);

            ICtrlData.Geraet_Devicename = values[++k];
            ICtrlData.Geraet_SetSchaltfrequenz(values[++k]);
            ICtrlData.Geraet_maxUCtrl = Convert.ToDouble(values[++k]);
            ICtrlData.Geraet_VpIRegler = Convert.ToDouble(values[++k]);
            ICtrlData.Geraet_TnIRegler = Convert.ToDouble(values[++k]);
            ICtrlData.Motor_Hauptinduktivitaet = Convert.ToDouble(values[++k]);
            ICtrlData.Motor_Rotorwiderstand = Convert.ToDouble(values[++k]);
            ICtrlData.Motor_Staenderwiderstand = Convert.ToDouble(values[++k]);
            ICtrlData.Motor_Streuinduktivitaet = Convert.ToDouble(values[++k]);
            ICtrlData.Motor_Nennstrom = Convert.ToDouble(values[++k]);
            // Derived right after Nennstrom is set: a rated current of 10 gives about 14.142.
            ICtrlData.StromAmplitude = Constants.Sqrt2 * ICtrlData.Motor_Nennstrom;
            ICtrlData.Motor_Nennfrequenz = Convert.ToDouble(values[++k]);
            ICtrlData.Motor_Nennspannung = Convert.ToDouble(values[++k]);
            ICtrlData.Motor_CosPhi = Convert.ToDouble(values[++k]);
            ICtrlData.Geraet_Set_nenn_Geraetestrom(Convert.ToDouble(values[++k]));

            for (i = 0; i < Constants.C_IDENT_ANZ_SCHRITTE; i++)
            {
                ++k;
                ICtrlData.Geraet_Set_WRK_I(i, Convert.ToDouble(values[k]));

                ++k;
                ICtrlData.Geraet_Set_WRK_U(i, Convert.ToDouble(values[k]));
            }

            ICtrlData.Motor_ImaxLssSat = Convert.ToDouble(values[++k]);

            for (i = 0; i < Constants.C_IDENT_LSS_SAT_SCHRITTE; i++)
            {
                ++k;
                ICtrlData.Motor_SetLssKennlinie(i, Convert.ToDouble(values[k]));

                ++k;
                ICtrlData.Motor_SetLhKennlinie(i, Convert.ToDouble(values[k]));
            }

            ICtrlData.triggeroffset = Convert.ToInt32(values[++k]);

            // Must come last because it takes six motor values read above; moving it earlier would
            // pass values not yet loaded from the file.
            ICtrlData.Motor_Nennfluss = ICtrlManager.Berechnung_Nennfluss(ICtrlData.Motor_CosPhi,
                                                                          ICtrlData.Motor_Nennspannung,
                                                                          ICtrlData.Motor_Nennstrom,
                                                                          ICtrlData.Motor_Nennfrequenz,
                                                                          ICtrlData.Motor_Staenderwiderstand,
                                                                          ICtrlData.Motor_Streuinduktivitaet
                                                                         );
        }
    }
}
