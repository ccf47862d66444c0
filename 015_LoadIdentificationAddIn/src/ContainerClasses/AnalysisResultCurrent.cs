/*
 * Holds the time-domain and frequency-domain series of the Current-Analysis together with its
 * scalar settings. The copy constructor duplicates each array, so a copy and its source can then
 * change independently.
 */
namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class represents the result of the Current-Analysis.
    /// </summary>
    public class AnalysisResultCurrent
    {
        public double[] TimeDomainAmplitude { get; set; }
        public double[] TimeDomainTime { get; set; }
        public double[] FreqDomainAmplitude { get; set; }
        public double[] FreqDomainFrequency { get; set; }
        public double BaseFrequency { get; set; }
        public double SampleTime1 { get; set; }
        public double SampleTime2 { get; set; }
        public string Fchop { get; set; }

        public AnalysisResultCurrent() { }

        /// <summary>
        /// Builds a copy of a; a null argument throws at the first member read. Scalars are copied
        /// by value. Fchop shares the source's string, which is immutable.
        /// </summary>
        public AnalysisResultCurrent(AnalysisResultCurrent a)
        {
            BaseFrequency = a.BaseFrequency;
            SampleTime1 = a.SampleTime1;
            SampleTime2 = a.SampleTime2;
            Fchop = a.Fchop;
            // Each array is copied only when it is non-null, element by element into a new array
            // of the same length. A null source array stays null and an empty one gives a new
            // empty array, so no array is shared with a.
            if (a.TimeDomainAmplitude != null)
            {
                TimeDomainAmplitude = new double[a.TimeDomainAmplitude.Length];
                for (int i = 0; i < a.TimeDomainAmplitude.Length; ++i) TimeDomainAmplitude[i] = a.TimeDomainAmplitude[i];
            }
            if (a.TimeDomainTime != null)
            {
                TimeDomainTime = new double[a.TimeDomainTime.Length];
                for (int i = 0; i < a.TimeDomainTime.Length; ++i) TimeDomainTime[i] = a.TimeDomainTime[i];
            }
            if (a.FreqDomainAmplitude != null)
            {
                FreqDomainAmplitude = new double[a.FreqDomainAmplitude.Length];
                for (int i = 0; i < a.FreqDomainAmplitude.Length; ++i) FreqDomainAmplitude[i] = a.FreqDomainAmplitude[i];
            }
            if (a.FreqDomainFrequency != null)
            {
                FreqDomainFrequency = new double[a.FreqDomainFrequency.Length];
                for (int i = 0; i < a.FreqDomainFrequency.Length; ++i) FreqDomainFrequency[i] = a.FreqDomainFrequency[i];
            }
        }
    }
}
