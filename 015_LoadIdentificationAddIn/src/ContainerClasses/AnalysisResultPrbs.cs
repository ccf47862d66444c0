/*
 * Holds the PRBS-Analysis result: amplitude, phase and frequency arrays, plant and excitation
 * kinds, rated and excitation values, controller settings and two scope-data objects. Its copy
 * constructor duplicates all of these, but rounds M_rated on the way.
 */
using System;

namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class represents the result of the PRBS-Analysis.
    /// </summary>
    public class AnalysisResultPrbs
    {
        /// <summary>
        /// Amplitude, Phase and Frequency are independent arrays; no matching length is enforced
        /// here.
        /// </summary>
        public double[] Amplitude { get; set; }
        public double[] Phase { get; set; }
        public double[] Frequency { get; set; }
        public int KindOfPlant { get; set; }
        public int KindOfExcitation { get; set; }
        public double SampleTime { get; set; }
        public double N_rated { get; set; }
        public double M_rated { get; set; }
        public double M_excitation { get; set; }
        public string Fchop { get; set; }
        public double M_offset { get; set; }
        public double Vp_Drz { get; set; }
        public double Tn_Drz { get; set; }
        public double Tv_Drz { get; set; }
        public double Tfilt { get; set; }
        public double Vp_Cur { get; set; }
        public double Tn_Cur { get; set; }
        public double Vp_Pos { get; set; }

        /// <summary>
        /// This attribute stores data, that were captured by the oscilloscope.
        /// </summary>
        public PrbsScopeData ScopeDataValue { get; set; }
        public PrbsScopeData ScopeDataTime { get; set; }

        public AnalysisResultPrbs() { }

        /// <summary>
        /// Makes a copy of a; a null argument throws at the first member read. The copy is not
        /// exact for M_rated, because Math.Round(value, 2) keeps two decimals, so 12.3456 becomes
        /// 12.35. By default, midpoints round to the even digit.
        /// </summary>
        public AnalysisResultPrbs(AnalysisResultPrbs a)
        {
            N_rated = a.N_rated;
            M_rated = Math.Round(a.M_rated, 2);
            M_excitation = a.M_excitation;
            M_offset = a.M_offset;
            SampleTime = a.SampleTime;
            KindOfPlant = a.KindOfPlant;
            KindOfExcitation = a.KindOfExcitation;
            Fchop = a.Fchop;
            Vp_Drz = a.Vp_Drz;
            Tn_Drz = a.Tn_Drz;
            Tv_Drz = a.Tv_Drz;
            Tfilt = a.Tfilt;
            Vp_Cur = a.Vp_Cur;
            Tn_Cur = a.Tn_Cur;
            Vp_Pos = a.Vp_Pos;
            // Arrays are copied element by element into new arrays only when they are non-null, so
            // the copy shares no array with a.
            if (a.Amplitude != null)
            {
                Amplitude = new double[a.Amplitude.Length];
                for (int i = 0; i < a.Amplitude.Length; ++i) Amplitude[i] = a.Amplitude[i];
            }
            if (a.Phase != null)
            {
                Phase = new double[a.Phase.Length];
                for (int i = 0; i < a.Phase.Length; ++i) Phase[i] = a.Phase[i];
            }
            if (a.Frequency != null)
            {
                Frequency = new double[a.Frequency.Length];
                for (int i = 0; i < a.Frequency.Length; ++i) Frequency[i] = a.Frequency[i];
            }
            // Scope data is rebuilt through the PrbsScopeData constructor that takes an instance,
            // and only when it is present; a null ScopeDataValue or ScopeDataTime stays null.
            if (a.ScopeDataValue != null) ScopeDataValue = new PrbsScopeData(a.ScopeDataValue);
            if (a.ScopeDataTime != null) ScopeDataTime = new PrbsScopeData(a.ScopeDataTime);
        }
    }
}
