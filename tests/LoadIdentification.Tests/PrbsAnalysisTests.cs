using System;
using System.Linq;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Exceptions;
using LoadIdentificationAddIn.Interfaces;
using LoadIdentificationAddIn.Manager;
using Moq;
using Xunit;

namespace LoadIdentification.Tests
{
    public class PrbsAnalysisTests
    {
        /// <summary>
        /// Speed loop (kindOfAnalysis 2) of a drive whose actual speed follows its setpoint one
        /// sample (1 ms) late: the 9400 manager's frequency response is 0 dB with a phase of
        /// -0.36° per Hz.
        /// </summary>
        [Fact]
        public void AnalysePrbsData_OneSampleDelay_GivesUnityGainAndLinearPhaseLag()
        {
            var device = new Mock<IIdentificationDevice>();
            device.Setup(d => d.GetRatedSpeedRPM()).Returns(3000);
            var manager = new PrbsManager9400 { Device = device.Object };

            // Multi-sine excitation: 20 tones on every third bin of a 512-sample, 1 ms record.
            var random = new Random(7);
            int[] bins = Enumerable.Range(0, 20).Select(i => 4 + 3 * i).ToArray();
            double[] phases = bins.Select(b => random.NextDouble() * 2 * Math.PI).ToArray();
            Func<int, double> speed = n => Enumerable.Range(0, bins.Length).Sum(t => 100 * Math.Cos(2 * Math.PI * bins[t] * n / 512.0 + phases[t]));
            var data = new PrbsScopeData();
            foreach (var pass in data.Passes)
            {
                pass.MotorSpeedSetpoint = Enumerable.Range(0, 512).Select(speed).ToArray();
                pass.MotorSpeedActual = Enumerable.Range(0, 512).Select(n => speed(n - 1)).ToArray();
            }

            AnalysisResultPrbs result = manager.AnalysePrbsData(data, 2, 0, 0);

            Assert.True(result.Frequency.Length > 20);
            for (int i = 0; i < result.Frequency.Length; i++)
            {
                Assert.Equal(0, result.Amplitude[i], 2);
                Assert.InRange(result.Phase[i], -0.36 * result.Frequency[i] - 1.5, -0.36 * result.Frequency[i] + 1.5);
            }
            Assert.Equal(3000, result.N_rated);
        }

        /// <summary>
        /// Speed controller from an identified integrating plant (1000/s): the reset time and gain
        /// the manager calculates give an open loop of magnitude 1 with 60° phase margin at 20 Hz.
        /// </summary>
        [Fact]
        public void CalculateResetTimeAndGain_IntegratorPlant_MeetCrossoverAndPhaseMargin()
        {
            var manager = new PrbsManager9400();
            double[] frequency = Enumerable.Range(1, 100).Select(i => (double)i).ToArray();
            var bode = new AnalysisResultPrbs
            {
                Frequency = frequency,
                Amplitude = frequency.Select(f => 20 * Math.Log10(1000 / (2 * Math.PI * f))).ToArray(),
                Phase = frequency.Select(f => -90.0).ToArray()
            };

            double resetTime = manager.CalculateResetTime(bode, 60, 20, 0);
            double gain = manager.CalculateGain(bode, 20, resetTime, 0);

            double omega = 2 * Math.PI * 20;
            double plant = 1000 / omega;
            double loopMagnitude = gain * Math.Sqrt(1 + 1 / Math.Pow(omega * resetTime, 2)) * plant;
            double loopPhase = -90 - Math.Atan(1 / (omega * resetTime)) * 180 / Math.PI;
            Assert.Equal(1.0, loopMagnitude, 6);
            Assert.Equal(60.0, 180 + loopPhase, 6);
        }

        /// <summary>
        /// Gain of the i750 and i700 managers for a plant whose resonance peak (20 dB) lies in the
        /// last bin: the peak is averaged over the four bins that exist, giving 5 dB.
        /// </summary>
        [Fact]
        public void CalculateGain_ResonanceInTheLastBin_AveragesTheBinsThatExist()
        {
            double[] frequency = Enumerable.Range(1, 20).Select(i => (double)i).ToArray();
            var bode = new AnalysisResultPrbs { Frequency = frequency, Amplitude = frequency.Select(f => f == 20 ? 20.0 : 0.0).ToArray() };
            double resetTime = 1 / (2 * Math.PI * 5);

            Assert.Equal(-Math.Sqrt(0.5) / Math.Pow(10, 5.0 / 20), new PrbsManageri750().CalculateGain(bode, 5, resetTime, 0), 6);
            Assert.Equal(-Math.Sqrt(0.5) / Math.Pow(10, 5.0 / 20), new PrbsManageri700().CalculateGain(bode, 5, resetTime, 0), 6);
        }

        /// <summary>
        /// A write error while the excitation is stopped fails the stage, and the drive still gets
        /// its parameters back from the backup.
        /// </summary>
        [Fact]
        public void BeginPrbsSequence_PrbsStopFails_StillRestoresTheBackup()
        {
            var device = new Mock<IIdentificationDevice>();
            device.Setup(d => d.PrbsStop()).Throws(new ParamWriteException("write failed"));
            var manager = new PrbsManager9400 { Device = device.Object };

            Assert.Throws<StageFailureException>(() => manager.BeginPrbsSequence(0.2f, 2, 0, 0, 0));

            device.Verify(d => d.PrbsBackupApply());
        }
    }
}
