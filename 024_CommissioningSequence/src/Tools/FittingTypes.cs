namespace CommissioningSequence.Tools
{
    /// <summary>The windows a signal is weighted with before its Fourier analysis (in no part; from SignalTransformation's cases).</summary>
    public enum WindowTypes
    {
        Rectangle,
        VonHann,
        Bartlett,
        Welch
    }

    /// <summary>The kind of mechanics a fit found: none yet, a two-mass or a three-mass system.</summary>
    public enum FitErgebnis
    {
        None,
        ZMS,
        DMS
    }

    /// <summary>The resonance and anti-resonance frequencies [Hz] of a fit.</summary>
    public class Resonanzstellen
    {
        public double Freq_max1 { get; set; }

        public double Freq_max2 { get; set; }

        public double Freq_min1 { get; set; }

        public double Freq_min2 { get; set; }
    }

    /// <summary>The coefficients of a fitted transfer function (no caller reads them yet).</summary>
    public class Koeffizienten
    {
    }

    /// <summary>The poles and zeros of a fitted transfer function (no caller reads them yet).</summary>
    public class Pol_Nullstellen
    {
    }
}
