/*
 * Runs a load identification measurement on a drive and turns each recording into analysed
 * results. IdentificationStart reads the selected stage flags and runs the chosen stages in a
 * fixed order: the PRBS signal pairs through the PRBS manager, then inertia, current and step
 * response as motion profiles recorded by the device scope. Each recording is analysed as soon as
 * it is stored, and Finished is raised with the results that were completed. PRBS progress is
 * forwarded through this object's ProgressChanged, so listeners subscribe in one place.
 * identActive is true for the whole run, and the small parameter, jog and status methods pass
 * straight through to the device.
 */
using System;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Devices;
using LoadIdentificationAddIn.Exceptions;
using LoadIdentificationAddIn.Interfaces;
using LoadIdentificationAddIn.Tools;

namespace LoadIdentificationAddIn.Manager
{
    /// <summary>
    /// Runs the identification stages the page selected on the drive: the PRBS stages through the
    /// family's PRBS manager, the inertia, current and step-response stages through the device's
    /// profile generator and scope, and hands the analysed results on in Finished.
    /// </summary>
    public class IdentificationManager
    {
        /// <summary>
        /// Scope rate in samples per second for every profile recording. SampleTime (1/1000 s = 1
        /// ms) turns sample indices into seconds in all analyses, so the two values must stay
        /// paired.
        /// </summary>
        private const int SampleRate = 1000;
        private const double SampleTime = 1.0 / SampleRate;
        /// <summary>
        /// Used twice: it is passed to the device's profile start, and it bounds the polling loop
        /// in RunProfilePass.
        /// </summary>
        private const int ProfileTimeoutSeconds = 30;

        private readonly ITracing Tracer;
        /// <summary>
        /// volatile so that a read of IdentActive from another thread sees the latest value while
        /// IdentificationStart blocks its caller.
        /// </summary>
        private volatile bool identActive;

        public IIdentificationDevice Device { get; private set; }

        /// <summary>
        /// The family's PRBS manager; the results panels calculate the speed controller with it.
        /// </summary>
        public IPrbsManager PrbsManager { get; private set; }

        /// <summary>
        /// Stage progress of every stage, the PRBS manager's included.
        /// </summary>
        public event ProgressReportEventHandler ProgressChanged;

        /// <summary>
        /// Raised once IdentificationStart has run the stages, with the results of those that finished.
        /// </summary>
        public event FinishedEventHandler Finished;

        public IdentificationManager(IIdentificationDevice device, IPrbsManager prbsManager)
        {
            Tracer = SystemManager.GetTracing(this);
            Device = device;
            PrbsManager = prbsManager;
            // The PRBS manager drives the same device as the profile stages.
            PrbsManager.Device = device;
            // Re-raises PRBS progress as this manager's own event, so callers need only one
            // subscription.
            PrbsManager.ProgressChanged += (sender, e) => OnProgressChanged(e.ActiveStage, e.StageCompletion);
        }

        /// <summary>
        /// The identification device and PRBS manager of the device's family (9400 HighLine or 8400 TopLine).
        /// </summary>
        public static IdentificationManager Create(IDevice device, IDeviceDescription description)
        {
            // The family is chosen from the description. Any other device raises
            // NotSupportedException naming the product.
            if (DeviceCheck.Is9400HighLine(description))
                return new IdentificationManager(new IdentificationDevice9400(device), new PrbsManager9400());
            if (DeviceCheck.Is8400TopLine(description))
                return new IdentificationManager(new IdentificationDevice8400(device), new PrbsManager8400());
            throw new NotSupportedException("No identification device for " + description.ProductName);
        }

        public IParameterResult GetParam(int address, int subAddress, bool isIndex) { return Device.GetParam(address, subAddress, isIndex); }

        public IParameterResult SetParam(int address, int subAddress, bool isIndex, object data) { return Device.SetParam(address, subAddress, isIndex, data); }

        public string GetSwVersion() { return Device.GetSwVersion(); }

        public bool ErrorActive() { return Device.GetErrorActive(); }

        public bool ScopeActive() { return Device.ScopeActive(); }

        public bool IdentActive() { return identActive; }

        public void SetAxis(int axis) { Device.SetAxis(axis); }

        public bool ManJogStart(bool direction) { return Device.ManJogStart(direction); }

        public bool ManJogStop() { return Device.ManJogStop(); }

        public bool SetManJogSpeed(float speed) { return Device.SetManJogSpeed(speed); }

        public bool SetRefPos() { return Device.SetRefPos(); }

        /// <summary>
        /// Runs the selected stages one after another and blocks until they are done. A stage that
        /// fails ends the run; the stages finished before it are handed on.
        /// </summary>
        public void IdentificationStart(StageParameters parameters)
        {
            Tracer.EnterMethod(parameters);
            // Set before the first stage and cleared in finally, so it also drops back after a
            // failure.
            identActive = true;
            var result = new AnalysisResult();
            Stages stages = parameters.StagesToExecute;
            try
            {
                // Each MFE option flag becomes a 0/1 integer, the form the PRBS manager takes.
                // Prbs_Mfe_Do only affects the torque PRBS stage. Prbs_Mfe_Ra affects the current,
                // speed and position stages.
                int mfeLowOrLong = Has(stages, Stages.Prbs_Mfe_LowFreq) ? 1 : 0;
                int dcBrake = Has(stages, Stages.Prbs_Mfe_DCBrake) ? 1 : 0;
                int excitationDrive = Has(stages, Stages.Prbs_Mfe_Do) ? 1 : 0;
                int excitationLoops = Has(stages, Stages.Prbs_Mfe_Ra) ? 1 : 0;

                if (Has(stages, Stages.Prbs))
                    result.PrbsData = RunPrbs(parameters, Stages.Prbs, 0, parameters.PrbsAmplitude, excitationDrive, mfeLowOrLong, dcBrake);
                if (Has(stages, Stages.Prbs_Current))
                    result.PrbsDataCurrent = RunPrbs(parameters, Stages.Prbs_Current, 1, parameters.PrbsAmplitude, excitationLoops, mfeLowOrLong, dcBrake);
                // Speed and position use their own amplitude when it is non-zero. For example,
                // PrbsAmplitudeDrz = 0 with PrbsAmplitude = 5 gives 5.
                if (Has(stages, Stages.Prbs_Speed))
                    result.PrbsDataSpeed = RunPrbs(parameters, Stages.Prbs_Speed, 2, Amplitude(parameters.PrbsAmplitudeDrz, parameters.PrbsAmplitude), excitationLoops, mfeLowOrLong, dcBrake);
                if (Has(stages, Stages.Prbs_Position))
                    result.PrbsDataPosition = RunPrbs(parameters, Stages.Prbs_Position, 3, Amplitude(parameters.PrbsAmplitudePos, parameters.PrbsAmplitude), excitationLoops, mfeLowOrLong, dcBrake);
                if (Has(stages, Stages.Inertia))
                {
                    // Two passes, forward then backward, recording speed, torque and
                    // positioner-busy. The analysis reads both stored passes only after the second
                    // one has finished.
                    RunProfile(Stages.Inertia, ProfileTypes.SpeedAsTriangle, parameters.InertiaTime, parameters.InertiaSpeed, parameters.InertiaSpeedIsRpm,
                        Device.SampleCountsInertia, 2, ChannelTypes.MotorSpeedActual, ChannelTypes.MotorTorqueActual, ChannelTypes.PositionerBusy);
                    result.InertiaData = AnalyseInertiaData(Device.ProcessScopeData(parameters, Stages.Inertia, 0, 0).InertiaData);
                    result.InertiaData.Fchop = Device.GetFchop();
                    result.InertiaData.Temperature = Device.GetMotortemperatur();
                }
                if (Has(stages, Stages.CurrentAnalysis))
                {
                    // Records only the motor current. Pass 0 becomes the time view and pass 1 the
                    // spectrum in AnalyseCurrentData.
                    RunProfile(Stages.CurrentAnalysis, ProfileTypes.SpeedAsTrapezoid, parameters.CurrentTime, parameters.CurrentSpeed, parameters.CurrentSpeedIsRpm,
                        Device.SampleCountsCurrent, 2, ChannelTypes.MotorCurrentActual, ChannelTypes.Inactive, ChannelTypes.Inactive);
                    result.CurrentData = AnalyseCurrentData(Device.ProcessScopeData(parameters, Stages.CurrentAnalysis, 0, 0).CurrentData);
                    result.CurrentData.Fchop = Device.GetFchop();
                }
                if (Has(stages, Stages.Step))
                    RunStepResponse(parameters, result);
                // Reached only when every stage succeeded. All selected flags are reported as
                // executed except CurrentController, which this method does not run.
                result.ExecutedStages = stages & ~Stages.CurrentController;
            }
            catch (StageFailureException ex)
            {
                // A failing stage aborts the remaining ones. ExecutedStages is rebuilt from the
                // result fields already filled in. Other exception types are not caught, so they
                // leave the method without raising Finished.
                Tracer.Exception(ex);
                result.ExecutedStages = Executed(result);
            }
            finally
            {
                identActive = false;
            }
            // Final progress and Finished follow both a full run and a StageFailureException.
            OnProgressChanged(Stages.ProcessResults, 100);
            if (Finished != null)
                Finished(this, new FinishedEventArgs(result));
            Tracer.LeaveMethod();
        }

        private AnalysisResultPrbs RunPrbs(StageParameters parameters, Stages stage, int kindOfAnalysis, float amplitude, int kindOfExitation, int mfeLowOrLong, int dcBrake)
        {
            // The manager starts the sequence, the device returns the stored scope data for this
            // kind and excitation, and the same manager analyses it. Progress jumps straight to
            // 100 when this is done.
            PrbsManager.BeginPrbsSequence(amplitude, kindOfAnalysis, kindOfExitation, mfeLowOrLong, dcBrake);
            PrbsScopeData data = Device.ProcessScopeData(parameters, stage, kindOfAnalysis, kindOfExitation).PrbsData;
            AnalysisResultPrbs result = PrbsManager.AnalysePrbsData(data, kindOfAnalysis, kindOfExitation, mfeLowOrLong);
            OnProgressChanged(stage, 100);
            return result;
        }

        /// <summary>
        /// Step response with the actual speed controller settings, then (Step2) with the calculated
        /// ones; Step_neu runs the calculated ones only. The actual settings are written back after.
        /// </summary>
        private void RunStepResponse(StageParameters parameters, AnalysisResult result)
        {
            // Step alone runs the actual settings. Step with Step2 runs the actual settings, then
            // the calculated ones. Step_neu runs only the calculated settings, whatever Step2
            // says. pass counts the recordings made and doubles as the device pass index.
            bool withActual = !Has(parameters.StagesToExecute, Stages.Step_neu);
            bool withCalculated = !withActual || Has(parameters.StagesToExecute, Stages.Step2);
            int pass = 0;
            try
            {
                if (withActual)
                    StepPass(pass++, parameters.StepVpActual, parameters.StepTnActual, parameters);
                if (withCalculated)
                    StepPass(pass++, parameters.StepVpCalculated, parameters.StepTnCalculated, parameters);
            }
            finally
            {
                // Writes the actual controller gains back even when a pass throws.
                Device.SetSpeedCtrlParam(parameters.StepVpActual, parameters.StepTnActual);
            }
            // All passes are fetched in one call after recording, and Passes[i] matches pass i.
            StepResponseScopeData data = Device.ProcessScopeData(parameters, Stages.Step, 0, 0).StepResponseData;
            AnalysisResultStep[] steps = new AnalysisResultStep[pass];
            for (int i = 0; i < pass; i++)
            {
                // With the actual settings run, pass 1 is the calculated one. Without them, pass 0
                // is.
                bool calculated = !withActual || i == 1;
                steps[i] = AnalyseStepData(data.Passes[i].MotorSpeedActual, parameters.StepTolerance);
                steps[i].Vp = calculated ? parameters.StepVpCalculated : parameters.StepVpActual;
                steps[i].Tn = calculated ? parameters.StepTnCalculated : parameters.StepTnActual;
                steps[i].Fchop = Device.GetFchop();
            }
            result.StepResponseData_0 = steps[0];
            if (pass > 1)
                result.StepResponseData_1 = steps[1];
        }

        private void StepPass(int pass, double vp, double tn, StageParameters parameters)
        {
            // The gains are written before the profile starts, so the recording reflects them.
            Device.SetSpeedCtrlParam(vp, tn);
            RunProfilePass(Stages.Step, ProfileTypes.SpeedAsStep, parameters.BrakeTime, parameters.StepSpeed, parameters.StepSpeedIsRpm,
                Device.SampleCountsStep, pass, ChannelTypes.MotorSpeedActual, ChannelTypes.PositionerBusy, ChannelTypes.Inactive);
        }

        /// <summary>
        /// Passes of a profile stage: pass 0 forward, pass 1 backward; the profile settings are
        /// restored afterwards.
        /// </summary>
        private void RunProfile(Stages stage, ProfileTypes type, double time, double speed, bool speedIsRpm, int sampleCount, int passes,
            ChannelTypes ch1, ChannelTypes ch2, ChannelTypes ch3)
        {
            // Progress is reported as a share of the passes. With 2 passes, integer division gives
            // 50 after the first and 100 after the second.
            for (int pass = 0; pass < passes; pass++)
            {
                RunProfilePass(stage, type, time, speed, speedIsRpm, sampleCount, pass, ch1, ch2, ch3);
                OnProgressChanged(stage, 100 * (pass + 1) / passes);
            }
        }

        private void RunProfilePass(Stages stage, ProfileTypes type, double time, double speed, bool speedIsRpm, int sampleCount, int pass,
            ChannelTypes ch1, ChannelTypes ch2, ChannelTypes ch3)
        {
            // The profile settings saved here are reapplied in finally, whatever happens during
            // the pass.
            PosProfile backup = Device.ProfileBackupMake();
            bool timeout = false;
            try
            {
                // The scope triggers on channel 1 at level 0, with no delay.
                Device.SetScopeParams(new ScopeSettings { SampleRate = SampleRate, SampleCount = sampleCount, TriggerMode = 1, TriggerChannel = 1, TriggerLevel = 0, TriggerDelay = 0 }, ch1, ch2, ch3);
                PosProfile profile = Device.GenerateProfile(type, time, speed, speedIsRpm);
                // For inertia and current stages, pass 1 mirrors the target so the motor runs
                // backward. Step passes keep their direction.
                if (pass == 1 && stage != Stages.Step)
                    profile.Target = -profile.Target;
                Device.SetProfileParams(profile);
                Device.ScopeStart();
                Device.ProfileStart((int)type, pass, ProfileTimeoutSeconds);
                DateTime start = DateTime.Now;
                // Polls every 100 ms while the scope records. The loop stops on a drive error, or
                // sets timeout once 30 s have passed.
                while (Device.ScopeActive() && !Device.GetErrorActive())
                {
                    if ((DateTime.Now - start).TotalSeconds > ProfileTimeoutSeconds)
                    {
                        timeout = true;
                        break;
                    }
                    System.Threading.Thread.Sleep(100);
                }
                Device.ProfileStop();
                // The profile is stopped and the controller inhibited before storing, both after a
                // drive error and after a timeout.
                Device.SetControllerInhibit(true);
                // The device numbers the recorded passes from 1, like the PRBS passes.
                if (!timeout)
                    Device.StoreScopeData(stage, pass + 1, 0, 0);
                Device.ScopeStop();
            }
            finally
            {
                Device.ProfileBackupApply(backup);
            }
            // Thrown only after the backup is restored, so the caller sees the profile settings
            // back in place. A drive error alone does not throw here.
            if (timeout)
                throw new StageFailureException(stage + " stage failed!");
        }

        /// <summary>
        /// Total inertia from the torque the drive needs beyond friction: torque = J·α + c + d·n is
        /// fitted over both passes (α in rad/s², n in rpm); the friction curve is the torque that
        /// remains once J·α is taken off.
        /// </summary>
        public AnalysisResultInertia AnalyseInertiaData(InertiaScopeData data)
        {
            // Samples from both passes are pooled into one fit.
            var speed = new System.Collections.Generic.List<double>();
            var accel = new System.Collections.Generic.List<double>();
            var torque = new System.Collections.Generic.List<double>();
            foreach (InertiaPassScopeData pass in data.Passes)
            {
                int n = Math.Min(pass.MotorSpeedActual.Length, pass.MotorTorqueActual.Length);
                // The central difference needs neighbours, so the first and last samples are
                // skipped. For example, 100 and 102 rpm two samples apart give 1000 rpm/s, and
                // multiplying by 2π/60 gives about 104.7 rad/s².
                for (int i = 1; i < n - 1; i++)
                {
                    speed.Add(pass.MotorSpeedActual[i]);
                    accel.Add((pass.MotorSpeedActual[i + 1] - pass.MotorSpeedActual[i - 1]) / (2 * SampleTime) * 2 * Math.PI / 60);
                    torque.Add(pass.MotorTorqueActual[i]);
                }
            }
            // c[0] is J, c[1] the constant torque and c[2] the speed-proportional term; only J is
            // kept. AccMax is 0 when no samples were pooled.
            double[] c = LeastSquares3(accel, speed, torque);
            var result = new AnalysisResultInertia
            {
                InertiaTotal = c[0],
                AccMax = accel.Select(Math.Abs).DefaultIfEmpty().Max(),
                FrictionSpeed = speed.ToArray(),
                FrictionTorque = speed.Select((s, i) => torque[i] - c[0] * accel[i]).ToArray(),
                Vp = Device.GetVpN(),
                Tn = Device.GetTnN(),
                Tv = Device.GetTvN(),
                Tfilt = Device.GetTfiltN()
            };
            // The raw forward and backward traces are returned with time axes in seconds, where
            // index i maps to i ms.
            InertiaPassScopeData forward = data.Passes[0], backward = data.Passes[1];
            result.MotorSpeedActualForward = forward.MotorSpeedActual;
            result.MotorTorqueActualForward = forward.MotorTorqueActual;
            result.TimeForward = forward.MotorSpeedActual.Select((v, i) => i * SampleTime).ToArray();
            result.MotorSpeedActualBackward = backward.MotorSpeedActual;
            result.MotorTorqueActualBackward = backward.MotorTorqueActual;
            result.TimeBackward = backward.MotorSpeedActual.Select((v, i) => i * SampleTime).ToArray();
            return result;
        }

        /// <summary>
        /// Motor current in time (pass 0) and its spectrum (pass 1).
        /// </summary>
        public AnalysisResultCurrent AnalyseCurrentData(CurrentScopeData data)
        {
            double[] time = data.Passes[0].MotorCurrentActual;
            double[] spectrumSignal = data.Passes[1].MotorCurrentActual;
            FourierResult fourier = FourierAnalysis.Analyse(spectrumSignal);
            // The frequency resolution is 1/(N·1 ms). For example, 2000 samples give 0.5 Hz per
            // bin, with N/2 bins returned by Analyse.
            double baseFrequency = 1.0 / (spectrumSignal.Length * SampleTime);
            return new AnalysisResultCurrent
            {
                TimeDomainAmplitude = time,
                TimeDomainTime = time.Select((v, i) => i * SampleTime).ToArray(),
                FreqDomainAmplitude = fourier.AbsoluteValues,
                FreqDomainFrequency = fourier.AbsoluteValues.Select((v, i) => i * baseFrequency).ToArray(),
                BaseFrequency = baseFrequency,
                SampleTime1 = SampleTime,
                SampleTime2 = SampleTime
            };
        }

        /// <summary>
        /// Rise time (10 % to 90 % of the final speed), overshoot, and settling time into the
        /// tolerance band (percent of the final speed), in ms from the step; the recording holds
        /// 100 samples before the step, and the final speed is the mean of its last tenth.
        /// </summary>
        public AnalysisResultStep AnalyseStepData(double[] speed, int tolerancePercent)
        {
            // Index at which the step starts; all times are measured from here.
            const int stepStart = 100;
            // For example, 1000 samples give tail = 100, so final is the mean of samples 900 to
            // 999.
            int tail = Math.Max(1, speed.Length / 10);
            double final = speed.Skip(speed.Length - tail).Average();
            double sign = Math.Sign(final);
            int rise10 = -1, rise90 = -1, lastOutside = stepStart - 1;
            double max = double.MinValue;
            double band = Math.Abs(final) * tolerancePercent / 100.0;
            for (int i = stepStart; i < speed.Length; i++)
            {
                double v = sign * speed[i];
                // Compares the sign-corrected value, so a negative step is measured like a
                // positive one.
                if (rise10 < 0 && v >= 0.1 * Math.Abs(final)) rise10 = i;
                if (rise90 < 0 && v >= 0.9 * Math.Abs(final)) rise90 = i;
                max = Math.Max(max, v);
                // Uses the raw value against the band. lastOutside keeps the latest index outside
                // the band and starts just before the step.
                if (Math.Abs(speed[i] - final) > band) lastOutside = i;
            }
            var result = new AnalysisResultStep
            {
                RiseTime = rise10 >= 0 && rise90 >= 0 ? (int)Math.Round((rise90 - rise10) * SampleTime * 1000) : 0,
                PercentageOvershoot = final == 0 ? 0 : (float)Math.Max(0, (max - Math.Abs(final)) / Math.Abs(final) * 100),
                NeverSettled = lastOutside >= speed.Length - tail,
                MotorSpeedActual = speed,
                Time = speed.Select((v, i) => (i - stepStart) * SampleTime).ToArray()
            };
            // For example, lastOutside = 149 gives 50 ms. If no sample leaves the band,
            // lastOutside stays at 99 and the result is 0.
            result.SettlingTime = (int)Math.Round((lastOutside + 1 - stepStart) * SampleTime * 1000);
            return result;
        }

        private static double[] LeastSquares3(System.Collections.Generic.IList<double> x1, System.Collections.Generic.IList<double> x2, System.Collections.Generic.IList<double> y)
        {
            // Normal equations of y = a·x1 + b + c·x2, solved by Cramer's rule.
            double[,] m = new double[3, 3];
            double[] r = new double[3];
            // Accumulates XᵀX into m and Xᵀy into r, using the rows (x1, 1, x2).
            for (int i = 0; i < y.Count; i++)
            {
                double[] row = { x1[i], 1, x2[i] };
                for (int j = 0; j < 3; j++)
                {
                    r[j] += row[j] * y[i];
                    for (int k = 0; k < 3; k++) m[j, k] += row[j] * row[k];
                }
            }
            double det = Det(m);
            var solution = new double[3];
            for (int col = 0; col < 3; col++)
            {
                var mc = (double[,])m.Clone();
                for (int j = 0; j < 3; j++) mc[j, col] = r[j];
                // A singular system, for example constant acceleration in every sample or fewer
                // than three samples, returns all zeros.
                solution[col] = det == 0 ? 0 : Det(mc) / det;
            }
            return solution;
        }

        private static double Det(double[,] m)
        {
            // Cofactor expansion along the first row.
            return m[0, 0] * (m[1, 1] * m[2, 2] - m[1, 2] * m[2, 1]) - m[0, 1] * (m[1, 0] * m[2, 2] - m[1, 2] * m[2, 0]) + m[0, 2] * (m[1, 0] * m[2, 1] - m[1, 1] * m[2, 0]);
        }

        private static Stages Executed(AnalysisResult result)
        {
            Stages done = Stages.None;
            if (result.PrbsData != null) done |= Stages.Prbs;
            if (result.PrbsDataCurrent != null) done |= Stages.Prbs_Current;
            if (result.PrbsDataSpeed != null) done |= Stages.Prbs_Speed;
            if (result.PrbsDataPosition != null) done |= Stages.Prbs_Position;
            if (result.InertiaData != null) done |= Stages.Inertia;
            if (result.CurrentData != null) done |= Stages.CurrentAnalysis;
            // Step counts as done once the result of pass 0 exists.
            if (result.StepResponseData_0 != null) done |= Stages.Step;
            return done;
        }

        /// <summary>
        /// True only when every bit of stage is set, so a combined flag needs all of its parts.
        /// </summary>
        private static bool Has(Stages stages, Stages stage) { return (stages & stage) == stage; }

        /// <summary>
        /// Zero means not set and falls back to the common amplitude.
        /// </summary>
        private static float Amplitude(float own, float common) { return own != 0 ? own : common; }

        private void OnProgressChanged(Stages stage, int completion)
        {
            if (ProgressChanged != null)
                ProgressChanged(this, new ProgressReportEventArgs(stage, completion));
        }
    }
}
