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
    }
}
