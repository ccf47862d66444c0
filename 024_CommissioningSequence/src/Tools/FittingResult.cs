/*
 * Plain data holder for one fit result, with fifteen settable properties: nine doubles, resonance,
 * coefficient and pole/zero objects, a result type, and two flags. Nothing here computes or checks
 * values.
 */
namespace CommissioningSequence.Tools
{
    public class FittingResult
    {
        public double Tsi { get; set; }
        public double T1 { get; set; }
        public double T2 { get; set; }
        public double Th { get; set; }
        public double Summe_h { get; set; }
        public double TM { get; set; }
        public double TL { get; set; }
        public double TC { get; set; }
        public double D { get; set; }
        public Resonanzstellen Resonanz { get; set; }
        public Koeffizienten Koeffizient { get; set; }
        /// <summary>
        /// Converged and Uncertain are independent flags, and no combination is enforced.
        /// </summary>
        public bool Converged { get; set; }
        public bool Uncertain { get; set; }
        public FitErgebnis Typ { get; set; }
        public Pol_Nullstellen PolNullstellen { get; set; }
    }
}
