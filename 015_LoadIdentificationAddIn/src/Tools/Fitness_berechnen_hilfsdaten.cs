/*
 * Static helpers for a sampled current-control simulation, with all parameters and characteristic
 * tables read from a CurrentCtrlDataStorage and all loop state held by the caller and passed in by
 * ref. Three methods interpolate piecewise-linear tables: a voltage curve over current, and
 * relative inductance factors over flux and over current. uebertragungsfunktion_bilden derives the
 * gains and the second-order plant coefficients that staenderzeitkonstante_anpassen and
 * Lss_saetigung later refresh. Each step, Reglerausgangsspannung_berechnen produces a PI output
 * with averaged feedback and a delayed output. aufmagnetisierung integrates flux and yields the
 * voltage term umr, which wrk_anpassung subtracts from the output voltage.
 */
using LoadIdentificationAddIn.ContainerClasses;

using System;

namespace LoadIdentificationAddIn.Tools
{
    class Fitness_berechnen_hilfsdaten
    {
        public static double WRK_Spannung(CurrentCtrlDataStorage ICtrlData, double ist_strom)
        {
            double wrk_spannung;    // Spannung die der Generator erzeugt wenn das gemessene NRW angezogen wird
            double y;
            double x;
            double strom;
            int stromindex = 0;

            // The current's magnitude becomes a percentage of the rated peak, e.g. rated 10 A and
            // ist_strom 7.07 A gives 707 / 14.14 = 50 %.
            strom = ((Math.Abs(ist_strom)) * 100.0) / (ICtrlData.Geraet_Get_nenn_Geraetestrom() * (Math.Sqrt(2)));  // I Berechnung wrk in %
            for (int i = 0; i < 15; i++)     //  Punkt finden auf dem der Stromzeiger jetzt liegt
            {
                // The index ends one past the last table point below strom, so the table must be
                // ascending.
                if (strom > ICtrlData.Geraet_Get_WRK_I(i))
                    stromindex = i + 1;
            }
            // Below the first point the curve is a line through the origin to that point.
            if (stromindex == 0)
            {
                y = (ICtrlData.Geraet_Get_WRK_U(stromindex));
                x = (ICtrlData.Geraet_Get_WRK_I(stromindex));
                wrk_spannung = y / x * strom;
            }
            else
            {
                y = (ICtrlData.Geraet_Get_WRK_U(stromindex)) - (ICtrlData.Geraet_Get_WRK_U(stromindex - 1));
                x = (ICtrlData.Geraet_Get_WRK_I(stromindex)) - (ICtrlData.Geraet_Get_WRK_I(stromindex - 1));
                // Interpolates between points stromindex-1 and stromindex, e.g. I 40→60 and U 8→10
                // at 50 % gives 0.1 * 10 + 8 = 9.
                wrk_spannung = y / x * (strom - (ICtrlData.Geraet_Get_WRK_I(stromindex - 1))) + (ICtrlData.Geraet_Get_WRK_U(stromindex - 1));
            }

            // The voltage has the opposite sign to the current, so only the magnitude comes from
            // the table.
            if (ist_strom > 0)
                wrk_spannung = -wrk_spannung;
          
            wrk_spannung *= ICtrlData.Geraet_GetWRKFaktor(); 
            return wrk_spannung;
        }

        public static double Lh_Anpassung(CurrentCtrlDataStorage ICtrlData, double fluss, double Lh)
        {
            int index;
            int fdl_index = 0;
            double fdl_lh_berechnung;        // diese zwei werden benötigt um den Lh-Anteil der Lh-Kennlinie zu berechnen
            double lh_anpassung;

            // The flux becomes a percentage of the rated peak flux; the curve has one point per
            // 12.5 %.
            fdl_lh_berechnung = (fluss / (ICtrlData.Motor_Nennfluss * (Math.Sqrt(2))) * 100);       // Prozentzahl berechnen in welchem Bereich
            for (index = 0; index < 16; index++)                 // der Fluss gerade liegt (0...200%)
            {
                // Keeps the last grid point that the percentage strictly exceeds, e.g. 50 % gives
                // index 3 (37.5) and offset 1.0, so point 4 is returned.
                if (fdl_lh_berechnung > (index * 12.5))          // Index der x-Achse der Lh-Kennlinie suchen
                    fdl_index = index;                          // der Wert nach dem definierten Index
            }

            double offset_lh; double diff_lh;   // Für die Lineare Interpolation der Lh-Kennlinie         
            double lh_ret; 

            // At or below 12.5 %, and for zero or negative flux, the first point is used with no
            // interpolation.
            if (fdl_index == 0)
                lh_ret = (ICtrlData.Motor_GetLhKennlinie(fdl_index));
            else
            {
                offset_lh = ((fdl_lh_berechnung - (12.5 * fdl_index)) / 12.5);
                diff_lh = (ICtrlData.Motor_GetLhKennlinie(fdl_index + 1) - (ICtrlData.Motor_GetLhKennlinie(fdl_index))) * offset_lh;
                lh_ret = (ICtrlData.Motor_GetLhKennlinie(fdl_index) + diff_lh);
            }
            // The curve is a relative factor applied to the given Lh.
            lh_anpassung = lh_ret * Lh;

            return lh_anpassung;
        }

        public static double Lss_Anpassung(CurrentCtrlDataStorage ICtrlData, double I_ist, double Lss)
        {
            int index;
            int fdl_index = 0;
            double fdl_lh_berechnung;        // diese zwei werden benötigt um den Lss-Anteil der Lss-Kennlinie zu berechnen
            double ls_anpassung;

            // Same scheme as Lh_Anpassung, but over current against Motor_ImaxLssSat with a 6.25 %
            // grid.
            fdl_lh_berechnung = (I_ist / (ICtrlData.Motor_ImaxLssSat * (Math.Sqrt(2))) * 100);       // Prozentzahl berechnen in welchem Bereich
            for (index = 0; index < 16; index++)                 // der Strom gerade liegt (0...100%)
            {
                if (fdl_lh_berechnung > (index * 6.25))          // Index der x-Achse der Lss-Kennlinie suchen
                    fdl_index = index;                          // der Wert nach dem definierten Index
            }

            double offset_lss; double diff_lss;         // Für die Lineare Interpolation der Lss-Kennlinie         
            double lss_ret; 

            if (fdl_index == 0)
                lss_ret = (ICtrlData.Motor_GetLssKennlinie(fdl_index));
            else
            {
                offset_lss = ((fdl_lh_berechnung - (6.25 * fdl_index)) / 6.25);
                diff_lss = (ICtrlData.Motor_GetLssKennlinie(fdl_index + 1) - (ICtrlData.Motor_GetLssKennlinie(fdl_index))) * offset_lss;
                lss_ret = (ICtrlData.Motor_GetLssKennlinie(fdl_index) + diff_lss);
            }
            ls_anpassung = lss_ret * Lss;

            return ls_anpassung;
        }

        public static void uebertragungsfunktion_bilden(ref double Lss, ref double Lh, out double Ls, out double sigmaLs, ref double Vp, ref double Tn, ref double Vi, ref double Rs, ref double T1, ref double[] A_Strecke, ref double[] B_Strecke, out double Ks, out double Ts, ref CurrentCtrlDataStorage ICtrlData)
        {
            Ls = Lh + Lss;
            // sigmaLs is Ls minus the coupled part Lh²/Ls; it sets the time constant Ts below.
            sigmaLs = Ls - ((Lh * Lh) / Ls);
            // Vi is computed from Vp before Vp is scaled, and both then get the same adjustment
            // factor.
            Vi = (Vp * 0.0000625) / Tn;

            Vp = Vp * ICtrlData.Geraet_GetVpiAnpassung();
            Vi = Vi * ICtrlData.Geraet_GetVpiAnpassung();

            Ks = 1 / Rs;
            Ts = sigmaLs / Rs;
            // The coefficients expand (1 + Ts s)(1 + T1 s) with gain Ks, so A_Strecke needs at
            // least three entries.
            A_Strecke[0] = 1;
            A_Strecke[1] = Ts + T1;
            A_Strecke[2] = Ts * T1;
            B_Strecke[0] = Ks;
        }

        public static double Reglerausgangsspannung_berechnen(ref double Vp, ref double Vi, ref double regelabw, ref double p_anteil, ref double i_anteil, ref double lim_int, ref double[] out_ctrl, ref int pwm_cnt, ref double I_ist_buffer, ref double I_ist_mittel, ref double I_ist, ref int i, ref CurrentCtrlDataStorage ICtrlData)
        {
            double ret_value = 0.0;
            
            #region  Meßwerteerfassung

            // Istwerte in Buffer
            I_ist_buffer += I_ist;

            // Regelungsart
            if ((pwm_cnt) <= 0)
            {
                // When the counter runs out it is reloaded and the feedback becomes the mean of
                // the samples collected since the last reload, e.g. PwmFaktor 4 averages four
                // calls.
                pwm_cnt = ICtrlData.Geraet_GetPwmFaktor(); 
                I_ist_mittel = I_ist_buffer / ICtrlData.Geraet_GetPwmFaktor(); 
                I_ist_buffer = 0;
            }
            #endregion

            #region  Regler
            pwm_cnt--;

            // Regelabweichung
            regelabw = ICtrlData.I_Sprungantwort_GetSollstrom(i / 10) - I_ist_mittel;

            // p-Anteil
            p_anteil = regelabw * Vp;
            // Only an upper limit is applied; the integrator may use only the headroom left by the
            // P part.
            if (p_anteil > ICtrlData.Geraet_maxUCtrl)
                p_anteil = ICtrlData.Geraet_maxUCtrl;
            lim_int = ICtrlData.Geraet_maxUCtrl - p_anteil;

            // i-Anteil
            i_anteil += regelabw * Vi;
            if (i_anteil > lim_int)
                i_anteil = lim_int;

            #endregion

            #region  Ausgangsspannung
            // The output is latched only on the call that reloaded the counter, once per PWM
            // period.
            if (pwm_cnt == (ICtrlData.Geraet_GetPwmFaktor() - 1))
                out_ctrl[0] = (p_anteil + i_anteil);

            // The caller gets the value latched on the previous call, which adds one call of
            // delay; out_ctrl needs two entries.
            ret_value = out_ctrl[1];

            out_ctrl[1] = out_ctrl[0];

            if (ICtrlData.Geraet_Devicename == "9400")
                ret_value *= 0.85;
            #endregion

            return ret_value;
        }

        public static double wrk_anpassung(ref double[] ausgangsspannung, ref double I_ist, ref double umr, ref CurrentCtrlDataStorage ICtrlData)
        {
            double spwrk = WRK_Spannung(ICtrlData, I_ist);

            // The curve voltage is added only in control modes 1 and 2, but umr is subtracted in
            // every mode.
            if ((ICtrlData.Geraet_Regelungsart == 1) || (ICtrlData.Geraet_Regelungsart == 2))
                ausgangsspannung[1] = ausgangsspannung[0] + spwrk;
            else
                ausgangsspannung[1] = (ausgangsspannung[0]);

            ausgangsspannung[1] = (ausgangsspannung[1] - umr);

            return spwrk;
        }

        public static void Lss_saetigung(ref double I_ist, ref double Rs, ref double Lss, ref double Lh, ref double Ls, ref double sigmaLs, ref double Ts, ref CurrentCtrlDataStorage ICtrlData)
        {
            // Only Lss gets the current-dependent factor; Lh stays as passed in.
            Ls = Lh + Lss_Anpassung(ICtrlData, I_ist, Lss);
            sigmaLs = Ls - ((Lh * Lh) / Ls);
            // A_Strecke is not updated here; staenderzeitkonstante_anpassen rebuilds it from Ts.
            Ts = sigmaLs / Rs; //Zeitkonstante neu berechnen
        }

        public static void staenderzeitkonstante_anpassen(ref double I_ist, ref double sigmaLs, ref double Lsat_faktor, ref double Ks, ref double Ts, ref double T1, ref double[] A_Strecke, ref CurrentCtrlDataStorage ICtrlData)
        {
            // Up to the saturation start, Ts is rebuilt from sigmaLs, Lsat_faktor and Ks; above
            // it, the Ts passed in is kept.
            if (I_ist <= ICtrlData.Strecke_StartSaettigung)
            {
                Ts = (sigmaLs * Lsat_faktor * Ks);
            }

            A_Strecke[1] = Ts + T1;
            A_Strecke[2] = Ts * T1;
        }

        public static void aufmagnetisierung(ref double I_ist, ref double Lh, ref double Rr, ref double imr, ref double imr_old, ref double umr, ref double fluss, ref CurrentCtrlDataStorage ICtrlData)
        {
            // Mode 1 drops the magnetising term, so wrk_anpassung subtracts zero.
            if (ICtrlData.Geraet_Regelungsart == 1)
            {
                umr = 0;
            }
            else
            {
                double lh_ret = Lh_Anpassung(ICtrlData, fluss, Lh);
                imr_old = imr;
                // imr comes from the flux before this step's update, so umr is the difference
                // between two successive steps.
                imr = fluss / lh_ret;
                // Forward-Euler step of the flux with step size 0.00000625; the same step divides
                // the change in imr below.
                fluss = fluss + ((I_ist - imr) * Rr * 0.00000625);
                umr = lh_ret * ((imr - imr_old) / 0.00000625);       //MR-Spannungsterm
            }
        }
    }
}
