using System;
using System.Linq;
using LoadIdentificationAddIn.Tools;
using Xunit;

namespace LoadIdentification.Tests
{
    public class FittingTests
    {
        /// <summary>
        /// Bode fit of a measured current loop: a first-order lag of 5 ms is found again from its
        /// frequency response in dB and degrees.
        /// </summary>
        [Fact]
        public void FitCTRL_PT1_FirstOrderLagResponse_FindsItsTimeConstant()
        {
            const double t1 = 0.005;
            double[] frequency = Enumerable.Range(1, 100).Select(i => 2.0 * i).ToArray();
            double[] amplitude = frequency.Select(f => -10 * Math.Log10(1 + Math.Pow(2 * Math.PI * f * t1, 2))).ToArray();
            double[] phase = frequency.Select(f => -Math.Atan(2 * Math.PI * f * t1) * 180 / Math.PI).ToArray();

            FittingResult result = Fitting.FitCTRL_PT1(frequency, amplitude, phase);

            Assert.True(result.Converged);
            Assert.Equal(t1, result.T1, 5);
        }

        /// <summary>
        /// Poles of a fitted denominator (s + 1)(s + 50)(s² + 16s + 65) / 3250, whose resolvent
        /// cubic has one real root with a negative radicand: all four poles are found.
        /// </summary>
        [Fact]
        public void Pol_Nullstellenberechnung_TwoRealAndTwoComplexPoles_FindsAllFour()
        {
            var koef = new Koeffizienten { A4 = 1 / 3250.0, A3 = 67 / 3250.0, A2 = 931 / 3250.0, A1 = 4115 / 3250.0 };

            Pol_Nullstellen poles = Fitting.Pol_Nullstellenberechnung(koef);

            Assert.Equal(-8, poles.Re_P1, 4);
            Assert.Equal(1, Math.Abs(poles.Im_P1), 4);
            Assert.Equal(-8, poles.Re_P2, 4);
            Assert.Equal(-1, poles.Re_P3, 4);
            Assert.Equal(-50, poles.Re_P4, 4);
        }
    }
}
