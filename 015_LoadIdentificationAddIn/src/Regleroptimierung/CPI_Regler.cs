/*
 * Tunes the two controller parameters Vp and Tn with an evolutionary search, scoring each
 * candidate by simulating the current's step response. Regleroptimierung stores the shared
 * CurrentCtrlDataStorage and writes the scoring limits into it. It then seeds and ranks a
 * 2040-member population, evaluates new offspring over 15 generations and writes the best
 * parameters back. Bewertung_Regelkreis runs the simulation through helper calls that share local
 * state by ref. It returns the summed current error plus penalties, or 1E7 for a rejected
 * candidate. Progress goes out through the ProgressChanged event.
 */
using System;
using System.IO;
using LoadIdentificationAddIn.Evol_Algo;
using LoadIdentificationAddIn.Regleroptimierung;
using LoadIdentificationAddIn.Tools;
using Lanrovel.Engineering;
using LoadIdentificationAddIn.ContainerClasses;


namespace LoadIdentificationAddIn.Regleroptimierung
{
    internal class CPI_Regler
    {
        private readonly ITracing Tracer;
        /// <summary>
        /// Assigned only in Regleroptimierung, and read by every evaluation, so Regleroptimierung
        /// must set it before any fitness is computed.
        /// </summary>
        private CurrentCtrlDataStorage ICtrlData;
        //###-------------------     Bewertung_Regelkreis  -------------------###

        private double Bewertung_Regelkreis(ref Manager.CIndividuum Reglerfkt, bool Nachbildung_speichern, double max_Fitness)
        {
            #region Deklarationen lokale Variabeln

            // Simulates the step response for the candidate's Vp and Tn and returns the sum of
            // absolute current errors plus overshoot and timing penalties; any hard-limit breach,
            // or a running sum above max_Fitness, returns 1E7 at once.
            double Vp, Tn;
            double Vp_Regler = 0;
            double Tn_Regler = 0;
            double Magnetisierungsstrom_alt = 0;
            double psiq_alt = 0;
            double psiqt_alt = 0;

            double[] wrk = new double[2];
            double[] ix = new double[2];

            int PWM_start_int;
            double Bewertung = 0;
            double isd_regler = 0;
            double isd = 0;
            double uu = 0;
            double isd2 = 0;

            double Ls_inv_körper, LS_inv_luft, LS_inv_rest;
            double Streuinduktivitaet, Hauptinduktivitaet, Lsat_faktor, Staenderwiderstand, Filterzeit_T1;
            double[] xp = new double[2];
            double[] up = new double[1];
            double[] g = new double[3];



            double rr = ICtrlData.Motor_Rotorwiderstand;

            double maximal_ST_Ueberschwingen = 0;

            double psid_alt = 0;
            double psid = 0;
            double psiq = 0;
            double psiqt = 0;

            // The loop runs i from 320 to 1599, i.e. 1280 integration steps of 6.25e-6 s each,
            // about 8 ms of simulated time.
            const int No_of_Duty_Cycles = 320;
            // Starts at the first loop index and is moved forward while the setpoint is zero, so
            // rise and settling times count from the last zero-setpoint step.
            double NeN_Doppelzeit;                     //Doppelzeit bis Nennmoment (ToN)

            double Über_Strom = 0;
            // Both times start at 10 s and keep that value if their condition never fires during
            // the loop.
            double Regelstreckenausregelzeit = 10;
            double Regelstreckenanregelzeit = 10;
            bool anregelzeitinitialisieren = false;
            int Wrk_Strompulszaehler = 0;
            #endregion
            //#################################################################
            #region Streckenparameter, Ifit und Fitness initialisieren
            //Streckenparameter
            Staenderwiderstand = ICtrlData.Strecke_Staenderwiderstand;
            Streuinduktivitaet = ICtrlData.Strecke_Streuinduktivitaet;
            Hauptinduktivitaet = ICtrlData.Strecke_Hauptinduktivitaet;
            Lsat_faktor = ICtrlData.Strecke_Lsat_faktor;
            Filterzeit_T1 = ICtrlData.Strecke_Filterzeit_T1;
            PWM_start_int = (int)ICtrlData.Strecke_PWM_start;



            Vp = Reglerfkt.get_Parameter(0);
            // Tn is divided by 1000 before simulation; the value later stored in Regler_TnIRegler
            // is the undivided parameter.
            Tn = Reglerfkt.get_Parameter(1) / 1000;
            // Fills the coefficient arrays g and up and the inverse inductances from the plant
            // values and the candidate's Vp and Tn; these are the inputs the integration step
            // uses.
            Tools.Fitness_berechnen_hilfsdaten.uebertragungsfunktion_bilden(ref Streuinduktivitaet, ref Hauptinduktivitaet, out LS_inv_luft,
                                                       out LS_inv_rest, ref Vp, ref Tn, ref Vp_Regler, ref Staenderwiderstand,

                                                       ref Filterzeit_T1, ref g, ref up, out uu, out Ls_inv_körper, ref ICtrlData);
            //Fitness
            NeN_Doppelzeit = 320;
            double Regelstreckenmax = ICtrlData.StromAmplitude;

            ix[0] = 0;
            ix[1] = 0;

            #endregion
            //#################################################################
            #region Strompulsberechnung in Schleife

            for (var i = 320; i < No_of_Duty_Cycles * 5; i++)
            {
                // The counter is reloaded to 10 and decremented every step, so the controller
                // output ix[0] is recomputed on the first step and then held for 10 steps (i =
                // 320, 330, 340, ...).
                if (Wrk_Strompulszaehler == 0)
                {
                    Wrk_Strompulszaehler = 10;
                    // isd is passed only to this call by ref, so the current checked below is
                    // whatever this call leaves in it and changes at most every 10th step.
                    ix[0] = Tools.Fitness_berechnen_hilfsdaten.Reglerausgangsspannung_berechnen(ref Vp, ref Vp_Regler, ref Tn_Regler, ref Magnetisierungsstrom_alt, ref psiq_alt,
                        ref psiqt_alt, ref wrk, ref PWM_start_int, ref isd_regler, ref isd, ref isd2, ref i, ref ICtrlData);
                }
                Wrk_Strompulszaehler = Wrk_Strompulszaehler - 1;
                Tools.Fitness_berechnen_hilfsdaten.wrk_anpassung(ref ix, ref isd2, ref psiq, ref ICtrlData);
                Tools.Fitness_berechnen_hilfsdaten.Lss_saetigung(ref isd2, ref Staenderwiderstand, ref Streuinduktivitaet, ref Hauptinduktivitaet, ref LS_inv_luft, ref LS_inv_rest,
                    ref Ls_inv_körper, ref ICtrlData);

                Tools.Fitness_berechnen_hilfsdaten.staenderzeitkonstante_anpassen(ref isd2, ref LS_inv_rest, ref Lsat_faktor, ref uu, ref Ls_inv_körper, ref Filterzeit_T1, ref g, ref ICtrlData);
                // Integrates one 6.25e-6 s step with ix[1] as input; the result isd2 feeds the
                // saturation and magnetisation updates on the following steps.
                isd2 = RungeKutta.Runge_Kutta(ref xp, ref g, ref up, 2, 0, ix[1], 6.25e-6);

                Tools.Fitness_berechnen_hilfsdaten.aufmagnetisierung(ref isd2, ref Hauptinduktivitaet, ref rr, ref psid_alt, ref psid, ref psiq, ref psiqt, ref ICtrlData);




                // The slot index i/10 is shared by ten consecutive steps, so the last of each ten
                // is what remains stored.
                if (Nachbildung_speichern == true)
                    ICtrlData.Nachbildung_SetSprung_optimiert(i / 10, isd);



                // Tracks the peak current; e.g. a peak of 11 against an amplitude of 10 gives
                // Über_Strom = 11/10 - 1 = 0.1, and a peak below the amplitude is clamped to 0.
                if (isd > maximal_ST_Ueberschwingen)
                    maximal_ST_Ueberschwingen = isd;
                if (Regelstreckenmax != 0)
                {
                    Über_Strom = maximal_ST_Ueberschwingen / Regelstreckenmax - 1;
                    if (Über_Strom < 0)
                        Über_Strom = 0;
                }

                #region -----------Strafterm-Überschwingen---------

                // Priority 2 makes the overshoot limit a hard rejection during the loop, whereas
                // priority 1 adds a proportional penalty after it.
                if (ICtrlData.Regler_PrioritaetUeberschwingen == 2)
                    if (Über_Strom > ICtrlData.Regler_max_Ueberschwingen && ICtrlData.Regler_max_Ueberschwingen >= 0)
                    {
                        return 1E7;
                    }


                #endregion

                #region ------------ Ausregelzeit und Anregelzeit  ----------

                // While the setpoint is zero the reference point follows i; afterwards every step
                // outside the band overwrites the settling time, so it ends as the time of the
                // last step outside the band.
                if (ICtrlData.I_Sprungantwort_GetSollstrom(i / 10) == 0)
                {
                    NeN_Doppelzeit = i;
                }
                else
                {
                    if (isd > Regelstreckenmax * (1 + ICtrlData.Regler_Toleranzband) || isd < Regelstreckenmax * (1 - ICtrlData.Regler_Toleranzband))
                        Regelstreckenausregelzeit = (i - NeN_Doppelzeit) * 6.25e-6;
                }
                // Rise time is the first step at which isd exceeds the lower band edge; the flag
                // freezes it after that. This check runs whatever the setpoint is.
                if (anregelzeitinitialisieren == false)
                {
                    if (isd > Regelstreckenmax * (1 - ICtrlData.Regler_Toleranzband))
                    {
                        Regelstreckenanregelzeit = (i - NeN_Doppelzeit) * 6.25e-6; //in Sekunden
                        anregelzeitinitialisieren = true;

                    }
                }

                // Priority 2 turns the settling and rise-time limits into hard rejections; a limit
                // of 0 or less disables its check.
                if (ICtrlData.Regler_PrioritaetReglerzeit == 2)
                {
                    if (Regelstreckenausregelzeit > ICtrlData.Regler_max_Ausregelzeit && ICtrlData.Regler_max_Ausregelzeit > 0)
                    {
                        return 1E7;
                    }

                    if (Regelstreckenanregelzeit > ICtrlData.Regler_max_Anregelzeit && ICtrlData.Regler_max_Anregelzeit > 0)
                    {
                        return 1E7;
                    }
                }


                #endregion

                #region ---------------- Strafterm solangsam ausregeln --------------------

                // The setpoint is read at i/10, matching the recording slot; the error sum is
                // compared with max_Fitness every step so poor candidates stop early.
                Bewertung = Bewertung + Math.Abs(ICtrlData.I_Sprungantwort_GetSollstrom(i / 10) - isd);

                if (Bewertung > max_Fitness)
                {
                    return 1E7;
                }
                #endregion

            }

            #region----------Strafterme nach Strompulsberechnung in der schleife-----------


            // Soft overshoot penalty; e.g. Über_Strom 0.15 with a limit of 0.1 adds 500 * 1.5 =
            // 750.
            if (ICtrlData.Regler_PrioritaetUeberschwingen == 1) if (Über_Strom > ICtrlData.Regler_max_Ueberschwingen && ICtrlData.Regler_max_Ueberschwingen > 0)
                Bewertung += (500 * (Über_Strom / ICtrlData.Regler_max_Ueberschwingen));


            // 6.25e-5 equals ten integration steps, so this removes PwmFaktor controller periods
            // from the measured time; e.g. factor 2 subtracts 1.25e-4 s.
            Regelstreckenausregelzeit = Regelstreckenausregelzeit - (ICtrlData.Geraet_GetPwmFaktor() * 6.25e-5);

            // Penalty grows with the excess ratio; e.g. 1.5 s against a limit of 1.2 s adds 1000 *
            // (1.25 - 1) = 250.
            if (ICtrlData.Regler_PrioritaetReglerzeit == 1) if (Regelstreckenausregelzeit > ICtrlData.Regler_max_Ausregelzeit && ICtrlData.Regler_max_Ausregelzeit > 0)
                    Bewertung += (1000 * ((Regelstreckenausregelzeit / ICtrlData.Regler_max_Ausregelzeit) - 1));

            Regelstreckenanregelzeit = Regelstreckenanregelzeit - (ICtrlData.Geraet_GetPwmFaktor() * 6.25e-5);

            if (ICtrlData.Regler_PrioritaetReglerzeit == 1)
                if (Regelstreckenanregelzeit > ICtrlData.Regler_max_Anregelzeit && ICtrlData.Regler_max_Anregelzeit > 0)
                    Bewertung += (1000 * ((Regelstreckenanregelzeit / ICtrlData.Regler_max_Anregelzeit) - 1));

            #endregion

            #endregion
            return Bewertung;
        }

        //###-------------------     Fitness_berechnen  -------------------###

        private void Fitness_berechnen(ref Manager.CIndividuum Population, bool Nachbildung_speichern, double max_Fitness)
        {



            // Values above max_Fitness are forced to 1E7, so 1E7 consistently marks a rejected
            // candidate for the selection step.
            double fitness = Bewertung_Regelkreis(ref Population, Nachbildung_speichern, max_Fitness);

            if (fitness > max_Fitness)
                fitness = 1E7;
            Population.set_Fitness(fitness);

        }


        //###-------------------     Regleroptimierung  -------------------###

        private Manager.CIndividuum[] Population = new Manager.CIndividuum[40 * 51];
        /// <summary>
        /// Search bounds in the order Vp_min, Vp_max, Tn_min, Tn_max, handed by ref to
        /// initialisation, Init and Mutation.
        /// </summary>
        private double[] Grenzen_par = new double[4];
        private int[] Kreuzungsraten = new int[2];
        private int[] Mutationsraten = new int[4];
        private double[] Streubereich = new double[2];
        private readonly Cevol_Alg evolutionaerer_Algorithmus = new Cevol_Alg();
        /// <summary>
        /// Creates all 2040 individuals once; later runs reinitialise them in place. It also sets
        /// the crossover rates to 60, the mutation rates to 300 and both spreads to 0.5.
        /// </summary>
        public CPI_Regler()
        {
            Tracer = SystemManager.GetTracing(this);
            Tracer.EnterMethod();
            int i = 0;
            Tracer.Debug("Call CIndividuum..ctor: Anzahl der Aufrufe: " + (40 * 51).ToString());
            for (i = 0; i < 40 * 51; i++)
                Population[i] = new Manager.CIndividuum();

            for (i = 0; i < 2; i++)
                Kreuzungsraten[i] = 60;

            for (i = 0; i < 4; i++)
                Mutationsraten[i] = 300;

            Streubereich[0] = 0.5;
            Streubereich[1] = 0.5;
        }
        /// <summary>
        /// Runs the whole search and writes Vp and Tn to Data; returns false when even the best
        /// fitness reaches 256 times the current amplitude.
        /// </summary>
        public bool Regleroptimierung(CurrentCtrlDataStorage Data)
        {
            ICtrlData = Data;

            // These priorities and limits overwrite whatever Data held, so every run is scored
            // with the same fixed settings.
            ICtrlData.Regler_PrioritaetDynamik = 1;
            ICtrlData.Regler_PrioritaetUeberschwingen = 1;
            ICtrlData.Regler_PrioritaetReglerzeit = 1;
            ICtrlData.Regler_max_Ueberschwingen = 0.1;
            ICtrlData.Regler_max_Anregelzeit = 0.7;
            ICtrlData.Regler_max_Ausregelzeit = 1.2;
            ICtrlData.Regler_Toleranzband = 0.005;


            // Bounds scale with the device default; e.g. a default Vp of 2 gives a search range of
            // 1 to 7.
            Grenzen_par[0] = 0.5 * ICtrlData.Geraet_VpIRegler;       // Vp_min 
            Grenzen_par[1] = 3.5 * ICtrlData.Geraet_VpIRegler; // Vp_max
            Grenzen_par[2] = 0.2 * ICtrlData.Geraet_TnIRegler;       // Tn_min
            Grenzen_par[3] = 1.5 * ICtrlData.Geraet_TnIRegler; // Tn_max

            int i;

            // Opens the log in append mode, so each run adds its settings to the same file in
            // foldername.
            using (StreamWriter outfile = new StreamWriter(ICtrlData.foldername + "c#_log.txt", true))
            {
                outfile.WriteLine("Startindividuen;" + 600.ToString());
                outfile.WriteLine("Kreuzungsrate;" + 0.1.ToString());
                outfile.WriteLine("Mutationsrate;" + 0.5.ToString());
                outfile.WriteLine("Streubereich;" + Streubereich[0].ToString());
                outfile.WriteLine("Streubereich;" + Streubereich[1].ToString());
                outfile.WriteLine("Priorität Dynamik;" + ICtrlData.Regler_PrioritaetDynamik.ToString());
                outfile.WriteLine("Priorität Ueberschwing;" +
                                 ICtrlData.Regler_PrioritaetUeberschwingen.ToString());
                outfile.WriteLine("Priorität An/Ausregelzeit;" +
                                 ICtrlData.Regler_PrioritaetReglerzeit.ToString());
                outfile.WriteLine("Max Ueberschwing ;" + ICtrlData.Regler_max_Ueberschwingen.ToString());
                outfile.WriteLine("Max Anregelzeit ;" + ICtrlData.Regler_max_Anregelzeit.ToString());
                outfile.WriteLine("Max Ausregelzeit ;" + ICtrlData.Regler_max_Ausregelzeit.ToString());
                outfile.WriteLine("Toleranzband;" + ICtrlData.Regler_Toleranzband.ToString());
                outfile.WriteLine("Strafterm;" + 500.ToString());
                for (i = 0; i < 4; i++)
                    outfile.WriteLine("Grenzen_par[{0}] ; {1:F6}", i, Grenzen_par[i]);
            }

            #region Generatonsdurchläufe

            // At most two seeding passes: if the best seeded individual is still rejected, the
            // bounds are widened and the population is reseeded.
            for (var k = 0; k < 2; k++)
            {
                Tracer.Debug("Startpopulationen erzeugen");

                // Population initialisieren und Fitness berechnen
                Tracer.Debug("Populationen initialisieren und Fitness berechnen");
                Tracer.Debug("Call CIndividuum.Initialisieren and Fitness_berechnen " + (40 * 51).ToString() + " times");
                for (i = 0; i < 40 * 51; i++)
                {
                    // Every individual is reseeded within the current bounds and scored with the
                    // 1E7 ceiling.
                    Population[i].Initialisieren(2, ref Grenzen_par);
                    Fitness_berechnen(ref Population[i], false, 1E7);
                }

                // Algorithmen initialisieren
                Tracer.Debug("evolutionäre Algorithmen initialisieren");
                evolutionaerer_Algorithmus.Init(40 * 51, 600, 2, ref Grenzen_par);


                Tracer.Debug("Starte Individuen selektieren");
                evolutionaerer_Algorithmus.Rang_Selektion(ref Population, (40 * 51), 600);

                // Index 0 is taken as the best after Rang_Selektion, so 1E7 there means no seeded
                // candidate passed the hard limits or the error ceiling.
                if (Population[0].GetFitness() == 1E7)
                {
                    Grenzen_par[0] = 0.1 * ICtrlData.Geraet_VpIRegler;       // Vp_min
                    Grenzen_par[1] = 4 * ICtrlData.Geraet_VpIRegler;       // Vp_max
                    Grenzen_par[2] = 0.1 * ICtrlData.Geraet_TnIRegler;       // Tn_min
                    Grenzen_par[3] = 3 * ICtrlData.Geraet_TnIRegler;       // Tn_max
                }
                else
                {
                    // Setting k to 2 ends the outer loop after this pass.
                    k = 2;
                }
            }
            using (StreamWriter outfile = new StreamWriter(ICtrlData.foldername + "c#_log.txt", true))
            {
                outfile.WriteLine("Population[0].get_Fitness ; {0:F6}", Population[0].GetFitness());
            }

            OnProgressChanged(Stages.CurrentController, 60);
            #endregion

            Tracer.Debug("Generationen durchlaufen");
            // Fifteen generations of crossover and mutation. The generation number i and the total
            // of 15 are passed to Mutation, together with the spread values.
            for (i = 1; i <= 15; i++)
            {
                Tracer.Debug("Individuen kreuzen");
                evolutionaerer_Algorithmus.Kreuzung(ref Population, 600, ref Kreuzungsraten);
                Tracer.Debug("Individuen mutieren");
                evolutionaerer_Algorithmus.Mutation(ref Population, 600, ref Mutationsraten, ref Grenzen_par, i,
                    15, ref Streubereich);
                // Fitness neuer Individuen berechnen
                Tracer.Debug("Fitnesswerte der neuen Individuen berechnen");
                // Only indices 600 to 2039 are rescored; the first 600 keep their fitness from the
                // previous selection.
                for (var k = 600; k < 40 * 51; k++)
                {
                    Fitness_berechnen(ref Population[k], false, 1E7);
                }

                // Populationsmitglieder der Generation selektieren
                evolutionaerer_Algorithmus.Rang_Selektion(ref Population, (40 * 51), 600);

                string test_string = string.Format("Generation[{0}]: {1:F6}\n", i, Population[0].GetFitness());
                Tracer.Debug(test_string);
                using (StreamWriter outfile = new StreamWriter(ICtrlData.foldername + "c#_log.txt", true))
                {
                    outfile.WriteLine("Generation[{0}] Population[0].get_Fitness ; {1:F6}", i, Population[0].GetFitness());
                }

                // Progress moves from 60 to 62, 64, ... 90 over the fifteen generations.
                OnProgressChanged(Stages.CurrentController, 60 + (2 * i));
            }
            Tracer.Debug("Reglerparameter (Methode: Fitness_berechnen) speichern");

            // Parameter Bester Individuum
            Fitness_berechnen(ref Population[0], true, 1E7);
            // The best individual was just rescored with recording enabled, which stores its
            // simulated response in Data before its parameters are copied.
            ICtrlData.Regler_VpIRegler = Population[0].get_Parameter(0);
            ICtrlData.Regler_TnIRegler = Population[0].get_Parameter(1);
            Tracer.Debug("Vp: " + ICtrlData.Regler_VpIRegler.ToString());
            Tracer.Debug("Tn: " + ICtrlData.Regler_TnIRegler.ToString());
            Tracer.Debug("Fitness: " + Population[0].GetFitness().ToString());

            using (StreamWriter outfile = new StreamWriter(ICtrlData.foldername + "c#_log.txt", true))
            {
                outfile.WriteLine("Vp ; {0}", Population[0].get_Parameter(0));
                outfile.WriteLine("Tn ; {0}", Population[0].get_Parameter(1));
                outfile.WriteLine("Fitness ; {0} ", Population[0].GetFitness());
            }
            // Acceptance threshold; e.g. an amplitude of 10 fails the run at a fitness of 2560 or
            // more, which includes any rejected 1E7 result.
            if (Population[0].GetFitness() >= 256 * ICtrlData.StromAmplitude)
            {
                return false;
            }
            else return true;
        }

        #region ------------------  Bildung des Ereignisses am ComponentController zur Benachrichtigung über den Fortschritt der Motoridentifikation für die GUI -----------------

        public event ProgressReportEventHandler ProgressChanged;

        /// <summary>
        /// Raises ProgressChanged only when a handler is attached, passing the stage and its
        /// percentage.
        /// </summary>
        private void OnProgressChanged(Stages activeStage, int stageProgress)
        {
            if (ProgressChanged != null)
                ProgressChanged(this, new ProgressReportEventArgs(activeStage, stageProgress));
        }
    }


    #endregion
}
