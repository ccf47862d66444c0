/*
 * Declares value types used in signal analysis: window types, a fit result enum and plain structs
 * that carry only public fields and no behaviour. Their field names are kept as they appear.
 */
namespace LoadIdentificationAddIn.Tools
{
    /// <summary>
    /// The values are fixed at 0 to 3, so a window stored as an int keeps its meaning.
    /// </summary>
    public enum WindowTypes
    {
        Rectangle = 0,
        Welch = 1,
        VonHann = 2,
        Bartlett = 3
    }

    public struct Hochlaufzeit
    {
        public double Tges;
        public double summe_h;
    }

    public struct Kerbfilter
    {
        public double Kerbfrequenz;
        public double Kerbbreite;
        public double Kerbtiefe;
    }

    public struct Koeffizienten
    {
        public double A1;
        public double A2;
        public double A3;
        public double A4;
        public double B1;
        public double B2;
        public double B3;
        public double B4;
        public double D1;
        public double D2;
        public double DF1;
        public double DF2;
    }

    /// <summary>
    /// Each cnt_ field pairs with the Freq_ and Ampl_ fields of the same suffix, such as max1 or
    /// min2.
    /// </summary>
    public struct Resonanzstellen
    {
        public int cnt_max1;
        public int cnt_max2;
        public int cnt_min1;
        public int cnt_min2;
        public double Freq_max1;
        public double Freq_max2;
        public double Freq_min1;
        public double Freq_min2;
        public double Ampl_max1;
        public double Ampl_max2;
        public double Ampl_min1;
        public double Ampl_min2;
    }

    /// <summary>
    /// The fields come in Re_ and Im_ pairs numbered 1 to 4, for both the N and the P sets, plus
    /// vorfaktor.
    /// </summary>
    public struct Pol_Nullstellen
    {
        public double vorfaktor;
        public double Re_N1;
        public double Re_N2;
        public double Re_N3;
        public double Re_N4;
        public double Im_N1;
        public double Im_N2;
        public double Im_N3;
        public double Im_N4;
        public double Re_P1;
        public double Re_P2;
        public double Re_P3;
        public double Re_P4;
        public double Im_P1;
        public double Im_P2;
        public double Im_P3;
        public double Im_P4;
    }
    /// <summary>
    /// NON_MECHANIK is -1, which lies outside the 0 to 3 range of the other values; All is 3.
    /// </summary>
    public enum FitErgebnis
    {
        NON_MECHANIK = -1,
        EMS = 0,
        ZMS = 1,
        DMS = 2,
        All = 3
    }

}
