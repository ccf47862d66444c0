/*
 * Tests IdentificationManager on an IIdentificationDevice set up with Moq. Drive fixes the rated
 * speed, the sample counts and the profile, and returns one prepared ScopeDataStorage from every
 * ProcessScopeData call, whatever the stage. Recording fills that storage with synthetic PRBS,
 * inertia and step signals whose results are known in closed form. The run tests start
 * IdentificationStart, capture the AnalysisResult through the Finished event, and check both the
 * results and the calls the manager made on the device; the last test calls AnalyseStepData
 * directly.
 */
using System;
using System.Linq;
using LoadIdentificationAddIn;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Exceptions;
using LoadIdentificationAddIn.Interfaces;
using LoadIdentificationAddIn.Manager;
using Moq;
using Xunit;

namespace LoadIdentification.Tests
{
    /// <summary>
    /// The identification manager runs the stages the page selected on a drive stand-in whose scope
    /// hands back a simulated recording.
    /// </summary>
    public class IdentificationManagerTests
    {
        /// <summary>
        /// This is the inertia built into the torque signal; the result is checked to within ±1 %
        /// of it.
        /// </summary>
        private const double Inertia = 0.002;

        private static Mock<IIdentificationDevice> Drive(ScopeDataStorage recording)
        {
            var device = new Mock<IIdentificationDevice>();
            device.Setup(d => d.GetRatedSpeedRPM()).Returns(3000);
            // 600 and 400 match the lengths of the step and inertia arrays built in Recording.
            device.Setup(d => d.SampleCountsStep).Returns(600);
            device.Setup(d => d.SampleCountsInertia).Returns(400);
            device.Setup(d => d.GenerateProfile(It.IsAny<ProfileTypes>(), It.IsAny<double>(), It.IsAny<double>(), It.IsAny<bool>())).Returns(new PosProfile { Target = 100 });
            // The same recording comes back for every stage, so each stage's analysis reads only
            // its own section of it.
            device.Setup(d => d.ProcessScopeData(It.IsAny<StageParameters>(), It.IsAny<Stages>(), It.IsAny<int>(), It.IsAny<int>())).Returns(recording);
            return device;
        }

        private static ScopeDataStorage Recording()
        {
            var data = new ScopeDataStorage();
            // Speed loop: the actual speed follows a multi-sine setpoint one sample (1 ms) late.
            Func<int, double> setpoint = n => Enumerable.Range(0, 20).Sum(t => 100 * Math.Cos(2 * Math.PI * (4 + 3 * t) * n / 512.0 + t));
            foreach (var pass in data.PrbsData.Passes)
            {
                pass.MotorSpeedSetpoint = Enumerable.Range(0, 512).Select(setpoint).ToArray();
                // At n = 0, setpoint(-1) equals sample 511 because every component is periodic in
                // 512 samples, so the actual signal is an exact circular shift; its amplitude is
                // then 0 dB at every line, as asserted below.
                pass.MotorSpeedActual = Enumerable.Range(0, 512).Select(n => setpoint(n - 1)).ToArray();
            }
            // Triangle forwards and backwards, 1000 rpm/s: torque = J·α + 0.1 Nm + 0.0001 Nm/rpm · n.
            for (int p = 0; p < 2; p++)
            {
                double sign = p == 0 ? 1 : -1;
                // Speed rises 0…199 over the first 200 samples, then falls from 200 to 1 at index
                // 399; sign mirrors it for the backward pass.
                double[] speed = Enumerable.Range(0, 400).Select(i => sign * (i < 200 ? i : 400 - i)).ToArray();
                data.InertiaData.Passes[p].MotorSpeedActual = speed;
                data.InertiaData.Passes[p].MotorTorqueActual = speed.Select((n, i) =>
                    Inertia * sign * (i < 200 ? 1 : -1) * 1000 * 2 * Math.PI / 60 + 0.1 * sign + 0.0001 * n).ToArray();
            }
            // Step to 1000 rpm at sample 100 with a first-order lag of 20 ms.
            data.StepResponseData.Passes[0].MotorSpeedActual = Enumerable.Range(0, 600)
                .Select(i => i < 100 ? 0 : 1000 * (1 - Math.Exp(-(i - 100) / 20.0))).ToArray();
            return data;
        }

        [Fact]
        public void IdentificationStart_SpeedLoopInertiaAndStep_HandsOnTheAnalysedResults()
        {
            var device = Drive(Recording());
            var manager = new IdentificationManager(device.Object, new PrbsManager9400());
            AnalysisResult result = null;
            // The result only comes out through Finished; the assertions need it raised before
            // IdentificationStart returns, otherwise result is still null.
            manager.Finished += (s, e) => result = e.ResultData;

            manager.IdentificationStart(new StageParameters { StagesToExecute = Stages.Prbs_Speed | Stages.Inertia | Stages.Step, PrbsAmplitude = 0.2f, StepTolerance = 2, StepVpActual = 1, StepTnActual = 20 });

            Assert.Equal(Stages.Prbs_Speed | Stages.Inertia | Stages.Step, result.ExecutedStages);
            Assert.All(result.PrbsDataSpeed.Amplitude, a => Assert.Equal(0, a, 2));
            // Verify checks these exact argument values, so a change in what the manager passes to
            // PrbsStart or StoreScopeData fails here.
            device.Verify(d => d.PrbsStart(5, 2, 0));
            device.Verify(d => d.StoreScopeData(Stages.Inertia, 2, 0, 0));
            Assert.InRange(result.InertiaData.InertiaTotal, 0.99 * Inertia, 1.01 * Inertia);
            // Expected 0.1 + 0.015 = 0.115 Nm, the friction model at 150 rpm, to three decimals.
            Assert.Equal(0.1 + 0.0001 * 150, result.InertiaData.FrictionTorque[149], 3);
            // 10 % to 90 % of a 20 ms lag is 20 ms · ln 9 = 44 ms; the 2 % band is reached after 20 ms · ln 50 = 78 ms.
            Assert.InRange(result.StepResponseData_0.RiseTime, 43, 45);
            Assert.InRange(result.StepResponseData_0.SettlingTime, 77, 80);
            Assert.False(result.StepResponseData_0.NeverSettled);
            // Recording fills only the first step pass, so there is no second step result.
            Assert.Null(result.StepResponseData_1);
            // StepVpActual 1 and StepTnActual 20 from the parameters must reach the drive's speed
            // controller.
            device.Verify(d => d.SetSpeedCtrlParam(1, 20));
            // The manager reports no active identification once the run has finished.
            Assert.False(manager.IdentActive());
        }

        [Fact]
        public void IdentificationStart_FailingStage_EndsTheRunAndHandsOnOnlyTheFinishedStages()
        {
            var device = Drive(Recording());
            var prbs = new Mock<IPrbsManager>();
            prbs.Setup(m => m.AnalysePrbsData(It.IsAny<PrbsScopeData>(), 2, 0, 0)).Returns(new AnalysisResultPrbs());
            // Only a BeginPrbsSequence call with 3 as its second argument throws; the assertions
            // below require the speed stage to finish first and the position stage to hit this
            // exception.
            prbs.Setup(m => m.BeginPrbsSequence(It.IsAny<float>(), 3, 0, 0, 0)).Throws(new StageFailureException("PRBS stage failed!"));
            var manager = new IdentificationManager(device.Object, prbs.Object);
            AnalysisResult result = null;
            manager.Finished += (s, e) => result = e.ResultData;

            manager.IdentificationStart(new StageParameters { StagesToExecute = Stages.Prbs_Speed | Stages.Prbs_Position | Stages.Inertia });

            // The failure ends the run, so Inertia never runs: only the speed stage is listed and
            // InertiaData stays null.
            Assert.Equal(Stages.Prbs_Speed, result.ExecutedStages);
            Assert.NotNull(result.PrbsDataSpeed);
            Assert.Null(result.InertiaData);
            // No profile is started on the drive once the run has stopped.
            device.Verify(d => d.ProfileStart(It.IsAny<int>(), It.IsAny<int>(), It.IsAny<int>()), Times.Never);
            Assert.False(manager.IdentActive());
        }

        [Fact]
        public void AnalyseStepData_OvershootingResponse_GivesOvershootAndNeverSettledOutsideTheBand()
        {
            var manager = new IdentificationManager(Mock.Of<IIdentificationDevice>(), Mock.Of<IPrbsManager>());
            // Underdamped step to 1000 rpm: its peak is 1000 · (1 + e^-1) after 157 ms, and it rings to the end.
            double[] speed = Enumerable.Range(0, 400).Select(i => i < 100 ? 0 : 1000 * (1 - Math.Exp(-(i - 100) / 50.0) * Math.Cos(2 * Math.PI * (i - 100) / 100.0))).ToArray();
            // The last 40 samples alternate between 1030 and 970, 3 % off 1000, outside the 2 %
            // band passed below, so the response never settles.
            for (int i = 360; i < 400; i++) speed[i] = 1000 + (i % 2 == 0 ? 30 : -30);

            AnalysisResultStep result = manager.AnalyseStepData(speed, 2);

            // A peak of 1000·(1 + e⁻¹) ≈ 1368 rpm is about 36.8 % overshoot, inside the 30–45
            // range.
            Assert.InRange(result.PercentageOvershoot, 30, 45);
            Assert.True(result.NeverSettled);
        }
    }
}
