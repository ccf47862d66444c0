/*
 * Spectrum container filled by FourierAnalysis: magnitudes and phases in degrees.
 */
namespace CommissioningSequence.Tools
{
    public class FourierResult
    {
        public double[] AbsoluteValues { get; set; }
        public double[] Phasing { get; set; }
    }
}
