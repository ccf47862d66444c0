/*
 * Runs a frequency-response identification on a drive axis through Device and turns the recordings
 * into controller settings. BeginPrbsSequence configures the scope and the excitation, records one
 * MFE pass or up to five PRBS passes via StagePrbsSinglePass, and always restores the drive in its
 * finally block. AnalysePrbsData then turns the recorded setpoint/actual pairs into amplitude
 * (dB), phase and frequency arrays using FFTs in AnalyseDataMFE or AnalyseData.
 * CalculateResetTime, CalculateGain, GetMaxVerschliffzeit and ActualPhaseMargin read that result.
 * Device must be assigned before any of these run, and progress is reported through
 * ProgressChanged.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Exceptions;
using LoadIdentificationAddIn.Interfaces;
using LoadIdentificationAddIn.Tools;

namespace LoadIdentificationAddIn.Manager
{
    public class PrbsManageri700 : IPrbsManager
    {
        /// <summary>
        /// Set once in the constructor and used by every method for entry, exit, debug and
        /// exception traces.
        /// </summary>
        private ITracing Tracer;

        private const int MaxSampleCount = 2048;

        public PrbsManageri700()
        {
            Tracer = SystemManager.GetTracing(this);
            Tracer.EnterMethod();
            Tracer.LeaveMethod();
        }

        /// <summary>
        /// Not set by the constructor; every public method dereferences it, so callers must assign
        /// it first.
        /// </summary>
        public IIdentificationDevice Device { get; set; }


        public event ProgressReportEventHandler ProgressChanged;

        /// <summary>
        /// Throws StageFailureException whenever the stage does not finish: on a failed pass, on an
        /// incompatible scope setup, or on any of the exception types filtered in the catch. The
        /// drive is stopped, inhibited and restored from the backup before that exception leaves.
        /// </summary>
        public void BeginPrbsSequence(float amplitude, int kindOfAnalysis, int kindOfExitation, int mfeLowOrLong, int mfePrbsWithDCBrake)
        {
            // Stays false until the try block completes, so any exit through the catch makes the
            // finally block throw.
            var stageFinished = false;
            var bExceptionsDetected = false;
            // Reused with two meanings: first the success flag from SetScopeInternParams, then the
            // "a pass failed" flag returned by StagePrbsSinglePass.
            var bAllDone = true;
            try
            {
                Fortschritt(kindOfAnalysis, 10);
                // Inhibits the controller and blocks until the measured speed falls below 5, so
                // the backup and setup happen with the axis at rest.
                DriveHalt();
                Tracer.Debug("Creating backup...");
                Device.PrbsBackupMake();
                Device.SetTargetVelocity(0);
                string sollwertForm, istWertForm, TrggerKnl20Form;
                // An axis value of 1 selects the "B." variable names and ChannelTypes of the
                // second motor. Any other value keeps "A.".
                var shiftForMotor = Device.GetAxis();

                var triggerCh = 1; // 1 - Drehzahl, 3 - Stromregler
                var triggerLevel = 0;
                if (kindOfAnalysis == 3) // position control
                {
                    triggerCh = 3; triggerLevel = 10; // PosDemVal verwendet dann Channel 3
                }
                // The 1000 sample rate and 2048 samples match the 1 ms step that AnalyseData and
                // CreateTimingInfo assume for PRBS data. The MFE branch overrides the rate.
                var scopeSettings = new ScopeSettings { SampleRate = 1000, SampleCount = 2048, TriggerMode = 1, TriggerChannel = triggerCh, TriggerLevel = triggerLevel, TriggerDelay = 0 };

                // MFE always triggers on channel 3 at level 1, which is fed by the s32_mfe_trigger
                // variable, whatever kindOfAnalysis chose above.
                if (kindOfExitation == 1) // MFE special case
                {
                    scopeSettings.TriggerChannel = 3; scopeSettings.TriggerLevel = 1;
                    // These values are read as microseconds per sample: AnalysePrbsData converts
                    // them with 1,000,000 / value. It picks the same 2000 or 62.5 from the same
                    // mfeLowOrLong, so the two places must change together.
                    if (mfeLowOrLong == 1)
                    {
                        scopeSettings.SampleRate = 2000; // ca 9,65 Hz untere Grenze
                    }
                    else
                    {
                        scopeSettings.SampleRate = 62.5; // ca 0,29Hz untere Grenze  // nach einigen Tests keine Unterschied bei 20s und 1000Hz, evtl bei höheren f sinnvoll
                    }

                    // Each case picks the setpoint, the actual value and the trigger variable for
                    // one plant. Case 0 and unknown kinds use torque setpoint against actual
                    // speed.
                    switch (kindOfAnalysis)
                    {
                        case 0: //torque 
                        default:
                            sollwertForm = "A.mctrl.s32_TorqueSetPoint"; istWertForm = "A.mtask04.s32_n_ist"; TrggerKnl20Form = "A.mtask04.s32_mfe_trigger";
                            if (shiftForMotor == 1)
                            {
                                // Rewrites every "A.m" prefix to "B.m", e.g.
                                // "A.mctrl.s32_TorqueSetPoint" becomes
                                // "B.mctrl.s32_TorqueSetPoint".
                                sollwertForm = sollwertForm.Replace("A.m", "B.m"); istWertForm = istWertForm.Replace("A.m", "B.m"); TrggerKnl20Form = TrggerKnl20Form.Replace("A.m", "B.m");
                            }
                            // Here true means the scope accepted the variable names. A false
                            // result is turned into a stage failure below.
                            bAllDone = Device.SetScopeInternParams(scopeSettings, sollwertForm, istWertForm, TrggerKnl20Form);
                            break;
                        case 1: if (shiftForMotor == 1)
                                sollwertForm = "B.mtask16.s32_isq_soll_filt";
                            else sollwertForm = "A.mtask16.s32_isq_soll_filt";
                            if (shiftForMotor == 1)
                                istWertForm = "B.mtask16.s32_isq";
                            else istWertForm = "A.mtask16.s32_isq";
                            if (shiftForMotor == 1)
                                TrggerKnl20Form = "B.mtask04.s32_mfe_trigger";
                            else TrggerKnl20Form = "A.mtask04.s32_mfe_trigger";
                            bAllDone = Device.SetScopeInternParams(scopeSettings, sollwertForm, istWertForm, TrggerKnl20Form);
                            break;
                        case 2: if (shiftForMotor == 1) sollwertForm = "B.mtask04.s32_n_soll_filt1"; else sollwertForm = "A.mtask04.s32_n_soll_filt1";
                            if (shiftForMotor == 1) istWertForm = "B.mtask04.s32_n_ist"; else istWertForm = "A.mtask04.s32_n_ist";
                            if (shiftForMotor == 1) TrggerKnl20Form = "B.mtask04.s32_mfe_trigger"; else TrggerKnl20Form = "A.mtask04.s32_mfe_trigger";
                            bAllDone = Device.SetScopeInternParams(scopeSettings, sollwertForm, istWertForm, TrggerKnl20Form);
                            break;
                        case 3: if (shiftForMotor == 1) sollwertForm = "B.mctrl.s32_PosDemVal_CiA402"; else sollwertForm = "A.mctrl.s32_PosDemVal_CiA402";
                            if (shiftForMotor == 1) istWertForm = "B.mctrl.s32_PosActVal_CiA402_TP"; else istWertForm = "A.mctrl.s32_PosActVal_CiA402_TP";
                            if (shiftForMotor == 1) TrggerKnl20Form = "B.mtask04.s32_mfe_trigger"; else TrggerKnl20Form = "A.mtask04.s32_mfe_trigger";
                            bAllDone = Device.SetScopeInternParams(scopeSettings, sollwertForm, istWertForm, TrggerKnl20Form);
                            break;
                    }
                    Fortschritt(kindOfAnalysis, 40);
                    // Throwing here still runs the finally block, so the backup is reapplied
                    // before StageFailureException reaches the caller.
                    if (!bAllDone)
                    {
                        Tracer.Debug("SW not compatible to MFE.");
                        throw new StageFailureException("PRBS/MFE stage failed!");
                    }
                    Tracer.Debug("Setting MFE parameters...");
                    var newType = 1; // prbs
                    // MFE runs with excitation type 1, while the PRBS branch uses type 3.
                    // ActivateMFE(1) must follow the parameters and is switched off again after
                    // the single pass.
                    Device.SetPrbsParams(newType, amplitude, kindOfAnalysis); //MFE aktivieren
                    Device.ActivateMFE(1);
                    // MFE records exactly one pass and forwards mfeLowOrLong, which
                    // StagePrbsSinglePass uses for its timeout and passes on to PrbsStart.
                    bAllDone = StagePrbsSinglePass(1, kindOfAnalysis, kindOfExitation, mfeLowOrLong, mfePrbsWithDCBrake);
                    Fortschritt(kindOfAnalysis, 80);
                    Device.ActivateMFE(0);
                }
                else
                {
                    // Makes sure MFE is off before ordinary PRBS passes. Position analysis records
                    // a third channel with the torque setpoint in percent.
                    Device.ActivateMFE(0);
                    switch (kindOfAnalysis)
                    {
                        case 0:
                        default: Device.SetScopeParams(scopeSettings, ChannelTypes.MotorTorqueSetpoint, ChannelTypes.MotorSpeedActual, ChannelTypes.Inactive); break;
                        case 1: Device.SetScopeParams(scopeSettings, ChannelTypes.Q_CurrentSet, ChannelTypes.Q_CurrentAct, ChannelTypes.Inactive); break;
                        case 2: Device.SetScopeParams(scopeSettings, ChannelTypes.MotorSpeedSetPoint, ChannelTypes.MotorSpeedActual, ChannelTypes.Inactive); break;
                        case 3: Device.SetScopeParams(scopeSettings, ChannelTypes.MotorPositionSetPoint, ChannelTypes.MotorPositionActual, ChannelTypes.ChannelTorqueSetpointProz); break;
                    }
                    Tracer.Debug("Setting PRBS parameters...");
                    var type = 3; // full prbs
                    Device.SetPrbsParams(type, amplitude, kindOfAnalysis);

                    // After this call bAllDone is true only if the pass failed.
                    bAllDone = StagePrbsSinglePass(1, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);
                    Fortschritt(kindOfAnalysis, 20);
                    // Each later pass runs only while every earlier pass succeeded. The first
                    // failure sets bAllDone to true, the |= keeps it true, and passes 2 to 5 after
                    // it are skipped. Example: pass 3 times out, so passes 4 and 5 do not run.
                    if (!bAllDone)
                        bAllDone |= StagePrbsSinglePass(2, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);
                    Fortschritt(kindOfAnalysis, 40);
                    if (!bAllDone)
                        bAllDone |= StagePrbsSinglePass(3, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);
                    Fortschritt(kindOfAnalysis, 60);
                    if (!bAllDone)
                        bAllDone |= StagePrbsSinglePass(4, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);
                    Fortschritt(kindOfAnalysis, 80);
                    if (!bAllDone)
                        bAllDone |= StagePrbsSinglePass(5, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);
                    Fortschritt(kindOfAnalysis, 90);
                }
                // The stage finishes only when no pass timed out or met a drive error.
                stageFinished = !bAllDone;
            }
            catch (Exception ex)
            {
                // Only these exception types are traced and turned into a stage failure. Any other
                // type is rethrown, but the finally block still throws StageFailureException
                // because stageFinished is false, and that exception replaces the rethrown one.
                if (ex is ParamReadException || ex is ParamWriteException || ex is FileReadException || ex is StageFailureException || ex is System.Threading.ThreadAbortException)
                {
                    Tracer.Exception(ex);
                    stageFinished = false;
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Each cleanup call has its own try, so a failing PrbsStop or ScopeStop cannot
                // skip the inhibit or the backup restore.
                try { Device.PrbsStop(); } catch (Exception cleanupEx) { Tracer.Exception(cleanupEx); }
                try { Device.ScopeStop(); } catch (Exception cleanupEx) { Tracer.Exception(cleanupEx); }
                try { Device.SetControllerInhibit(true); } catch (Exception cleanupEx) { Tracer.Exception(cleanupEx); }
                try
                {
                    // Runs after the controller is inhibited, so the saved parameters are written
                    // back with the drive disabled.
                    Device.PrbsBackupApply();
                }
                catch (Exception cleanupEx)
                {
                    Tracer.Exception(cleanupEx);
                }// ReSharper disable once ThrowFromFinallyBlock
                // Throwing here means LeaveMethod is traced only on success.
                if (!stageFinished) throw new StageFailureException("PRBS stage failed!");
                Tracer.LeaveMethod();
            }
        }

        /// <summary>
        /// Builds an AnalysisResultPrbs from recorded data. kindOfAnalysis and kindOfExitation
        /// select the same channels and the same MFE or PRBS path used while recording. The rated
        /// values and controller parameters read from Device are copied into the result unchanged.
        /// </summary>
        public AnalysisResultPrbs AnalysePrbsData(PrbsScopeData data, int kindOfAnalysis, int kindOfExitation, int mfeLowOrLong)
        {
            int samplesToEvaluate;

            // The sample count comes from pass 0 alone. Later passes are assumed to be the same
            // length or longer.
            switch (kindOfAnalysis)
            {
                case 0: samplesToEvaluate = data.Passes[0].TorqueSetpoint.Length;
                    break;
                case 1: samplesToEvaluate = data.Passes[0].Q_CurrentSet.Length;
                    break;
                case 2: samplesToEvaluate = data.Passes[0].MotorSpeedSetpoint.Length;
                    break;
                case 3: samplesToEvaluate = data.Passes[0].MotorPositionSetpoint.Length;
                    break;
                default: samplesToEvaluate = data.Passes[0].TorqueSetpoint.Length; break;
            }//errechne Anzahl 

            var ratedTorque = Device.GetRatedTorque();
            var ratedRPM = Device.GetRatedSpeedRPM();
            var ratedCurrent = Device.GetRatedCurrent();
            var mExcitation = Device.GetExcitationAmplitude();
            var mOffset = Device.GetExcitationOffset();
            var fChop = Device.GetFchop();
            var vp_N = Device.GetVpN();
            var tn_N = Device.GetTnN();
            var tv_N = Device.GetTvN();
            var tfilt_N = Device.GetTfiltN();
            var vp_I = Device.GetVpI();
            var tn_I = Device.GetTnI();
            var vp_PosPrev = Device.GetVpP();

            // Halved to the number of one-sided spectrum bins, e.g. 2048 samples give arrays of
            // 1024.
            samplesToEvaluate /= 2;
            var amplitudeValues = new double[samplesToEvaluate];
            var phaseValues = new double[samplesToEvaluate];
            var frequencyValues = new double[samplesToEvaluate];

            if (kindOfExitation == 1) // Pseudo-Gaus für MFE aufbereiten
            {
                // The MFE path keeps only the first 256 bins above DC, so the halved arrays must
                // hold at least 256 entries.
                var bsamplingtime = 256;
                double samplingTimeDouble;
                // The same mapping BeginPrbsSequence used for the scope rate: 1 means 2000 µs per
                // sample, anything else 62.5 µs.
                if (mfeLowOrLong == 0)
                {
                    samplingTimeDouble = 62.5;
                }
                else if (mfeLowOrLong == 1)
                {
                    samplingTimeDouble = 2000;
                }
                else
                {
                    samplingTimeDouble = 62.5;
                }

                AnalyseDataMFE(data, amplitudeValues, phaseValues, frequencyValues, ratedTorque, ratedRPM, ratedCurrent, bsamplingtime, kindOfAnalysis, samplingTimeDouble);
                // Copies the 256 filled bins out of the larger arrays. The entries after them are
                // left unused.
                var amplitude = new double[bsamplingtime]; var phase = new double[bsamplingtime]; var frequency = new double[bsamplingtime];
                for (var i = 0; i < bsamplingtime; i++)
                {
                    amplitude[i] = amplitudeValues[i];
                    phase[i] = phaseValues[i];
                    frequency[i] = frequencyValues[i];
                }
                phase = SignalTransformation.Smooth(phase, 0);
                amplitude = SignalTransformation.Smooth(amplitude, 0);

                // Converts microseconds to seconds for the time axis, e.g. 2000 / 1,000,000 =
                // 0.002 s per sample.
                var timingInfoMFE = CreateTimingInfo(data, samplingTimeDouble / 1000000, kindOfAnalysis, kindOfExitation);

                var resultMFE = new AnalysisResultPrbs() { Amplitude = amplitude, Frequency = frequency, Phase = phase, SampleTime = samplingTimeDouble, KindOfPlant = kindOfAnalysis, KindOfExcitation = kindOfExitation, N_rated = ratedRPM, M_rated = ratedTorque,
                    M_excitation = mExcitation, M_offset = mOffset, Fchop = fChop, Vp_Pos = vp_PosPrev, Vp_Drz = vp_N, Tn_Drz = tn_N, Tv_Drz = tv_N, Tfilt = tfilt_N, Vp_Cur = vp_I, Tn_Cur = tn_I, ScopeDataValue = data, ScopeDataTime = timingInfoMFE };
                return resultMFE;
            }
            else
            {
                // Integer division spreads about 300 strongest bins over the passes: 5 passes give
                // 60 per pass, 1 pass gives 300, and more than 300 passes give 0.
                var oversamples = 300 / data.Passes.Length;
                AnalyseData(data, amplitudeValues, phaseValues, frequencyValues, ratedTorque, ratedRPM, ratedCurrent, oversamples, kindOfAnalysis);
                var amplitudeLength = 0;
                // AnalyseData leaves bins it never picked at 0. Counting the nonzero amplitudes
                // gives the size of the compacted arrays. A bin whose averaged gain is exactly 0
                // dB is also treated as empty.
                foreach (var value in amplitudeValues)
                {
                    if (value != 0) amplitudeLength++;
                }
                var amplitude = new double[amplitudeLength]; var phase = new double[amplitudeLength]; var frequency = new double[amplitudeLength];
                var l = 0;
                // Copies nonzero bins in index order, so the output keeps ascending frequency. The
                // loop stops once amplitudeLength entries are filled.
                for (var j = 0; l < amplitudeLength; j++)
                {
                    if (amplitudeValues[j] != 0)
                    {
                        amplitude[l] = amplitudeValues[j];
                        phase[l] = phaseValues[j];
                        frequency[l] = frequencyValues[j];
                        l++;
                    }
                }
                phase = SignalTransformation.Smooth(phase, 1);
                amplitude = SignalTransformation.Smooth(amplitude, 1);
                
                // PRBS data is always timed at 1 ms per sample, matching the scope rate of 1000
                // set for PRBS.
                var timingInfo = CreateTimingInfo(data, 0.001, kindOfAnalysis, kindOfExitation);

                var result = new AnalysisResultPrbs() { Amplitude = amplitude, Frequency = frequency, Phase = phase, SampleTime = 1000, KindOfPlant = kindOfAnalysis, KindOfExcitation = kindOfExitation, N_rated = ratedRPM, M_rated = ratedTorque,
                    M_excitation = mExcitation, M_offset = mOffset, Fchop = fChop, Vp_Pos = vp_PosPrev, Vp_Drz = vp_N, Tn_Drz = tn_N, Tv_Drz = tv_N, Tfilt = tfilt_N, Vp_Cur = vp_I, Tn_Cur = tn_I, ScopeDataValue = data, ScopeDataTime = timingInfo };
                return result;
            }
        }

        /// <summary>
        /// Computes the frequency response from pass 0 only, with no window, for the first
        /// samplesToEvaluate bins above DC. The three output arrays are filled in place.
        /// </summary>
        private void AnalyseDataMFE(PrbsScopeData data, double[] amplitudeValues, double[] phaseValues, double[] frequencyValues, double ratedTorque, double ratedSpeed, double ratedCurrent, int samplesToEvaluate, int kindOfAnalysis, double sampleRate)
        {
            double[] signalIn;
            double[] signalOut;
            var arayLength = 0;

            switch (kindOfAnalysis)
            {
                case 0:
                    signalIn = AbsoluteToRelativeValues(data.Passes[0].TorqueSetpoint, ratedTorque);
                    signalOut = AbsoluteToRelativeValues(data.Passes[0].MotorSpeedActual, ratedSpeed);
                    break;
                case 1:
                    signalIn = AbsoluteToRelativeValues(data.Passes[0].Q_CurrentSet, ratedCurrent);
                    signalOut = AbsoluteToRelativeValues(data.Passes[0].Q_CurrentAct, ratedCurrent);
                    break;
                case 2:
                    signalIn = AbsoluteToRelativeValues(data.Passes[0].MotorSpeedSetpoint, ratedSpeed);
                    signalOut = AbsoluteToRelativeValues(data.Passes[0].MotorSpeedActual, ratedSpeed);
                    break;
                case 3:
                    // For position plants, the mean of the setpoint is subtracted from both
                    // signals so the spectrum is not dominated by the absolute position. The
                    // values are then scaled by 6.28.
                    double posSwitch = 0;
                    for (var j = 0; j < data.Passes[0].MotorPositionSetpoint.Length; j++)
                    {
                        posSwitch += data.Passes[0].MotorPositionSetpoint[j];
                    }
                    posSwitch /= data.Passes[0].MotorPositionSetpoint.Length;
                    var posTempSet = new double[data.Passes[0].MotorPositionSetpoint.Length];
                    var posTempAct = new double[data.Passes[0].MotorPositionSetpoint.Length];
                    for (var j = 0; j < data.Passes[0].MotorPositionSetpoint.Length; j++)
                    {
                        posTempSet[j] = data.Passes[0].MotorPositionSetpoint[j] - posSwitch;
                        posTempAct[j] = data.Passes[0].MotorPositionActual[j] - posSwitch;
                    }
                    signalIn = AbsoluteToRelativeValues(posTempSet, 6.28 /*2 pi*/);
                    signalOut = AbsoluteToRelativeValues(posTempAct, 6.28 /*2 pi*/);
                    break;
                default:
                    signalIn = AbsoluteToRelativeValues(data.Passes[0].TorqueSetpoint, ratedTorque);
                    signalOut = AbsoluteToRelativeValues(data.Passes[0].MotorSpeedActual, ratedSpeed);
                    break;
            }

            var resultIn = FourierAnalysis.AnalyseFast(signalIn);
            var resultOut = FourierAnalysis.AnalyseFast(signalOut);

            arayLength = resultIn.AbsoluteValues.Length;

            // Bin i+1 is read because bin 0 holds the DC part. The caller passes 256, so the FFT
            // result must hold at least 257 bins.
            for (var i = 0; i < samplesToEvaluate; i++)
            {
                var amplIn = resultIn.AbsoluteValues[i + 1];
                var amplOut = resultOut.AbsoluteValues[i + 1];
                var phasingIn = resultIn.Phasing[i + 1];
                var phasingOut = resultOut.Phasing[i + 1];
                // Gain in dB from the output/input magnitude ratio, e.g. a ratio of 0.1 gives -20
                // dB.
                amplitudeValues[i] = 20 * Math.Log10(amplOut / amplIn);
                phaseValues[i] = Fitting.CalculatePhase(phasingIn, phasingOut);

                // Bin frequency is (i+1) × (1,000,000 / sampleRate) / (2 × arayLength). With
                // sampleRate 2000 and arayLength 1024, bin 1 is 500 / 2048 ≈ 0.24 Hz.
                frequencyValues[i] = (i + 1) * 1000000 / sampleRate / (2 * arayLength);
            }
        }

        /// <summary>
        /// For each pass, takes the samplesToEvaluate bins with the largest windowed input
        /// magnitude and records gain, phase and frequency at their bin index. It then averages
        /// each bin over the passes that hit it. The output arrays must be zero on entry, because
        /// they are used as sums.
        /// </summary>
        private void AnalyseData(PrbsScopeData data, double[] amplitudeValues, double[] phaseValues, double[] frequencyValues, double ratedTorque, double ratedSpeed, double ratedCurrent, int samplesToEvaluate, int kindOfAnalysis)
        {
            var amplitude = new double[data.Passes.Length, amplitudeValues.Length];
            var phase = new double[data.Passes.Length, phaseValues.Length];
            var frequency = new double[data.Passes.Length, frequencyValues.Length];
            var sumCounts = new double[amplitudeValues.Length];
            var sumPhaseCounts = new double[phaseValues.Length];
            double[] signalIn;
            double[] signalOut;
            var arayLength = 0;
            for (var i = 0; i < data.Passes.Length; i++)
            {
                switch (kindOfAnalysis)
                {
                    case 0:
                        signalIn = AbsoluteToRelativeValues(data.Passes[i].TorqueSetpoint, ratedTorque);
                        signalOut = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedActual, ratedSpeed);
                        break;
                    case 1:
                        signalIn = AbsoluteToRelativeValues(data.Passes[i].Q_CurrentSet, ratedCurrent);
                        signalOut = AbsoluteToRelativeValues(data.Passes[i].Q_CurrentAct, ratedCurrent);
                        break;
                    case 2:
                        signalIn = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedSetpoint, ratedSpeed);
                        signalOut = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedActual, ratedSpeed);
                        break;
                    case 3:
                        double posSwitch = 0;
                        for (var j = 0; j < data.Passes[i].MotorPositionSetpoint.Length; j++)
                        {
                            posSwitch += data.Passes[i].MotorPositionSetpoint[j];
                        }
                        posSwitch /= data.Passes[i].MotorPositionSetpoint.Length;
                        var posTempSet = new double[data.Passes[i].MotorPositionSetpoint.Length];
                        var posTempAct = new double[data.Passes[i].MotorPositionSetpoint.Length];
                        for (var j = 0; j < data.Passes[i].MotorPositionSetpoint.Length; j++)
                        {
                            posTempSet[j] = data.Passes[i].MotorPositionSetpoint[j] - posSwitch;
                            posTempAct[j] = data.Passes[i].MotorPositionActual[j] - posSwitch;
                        }

                        signalIn = AbsoluteToRelativeValues(posTempSet, 6.28 /*2 pi*/);
                        signalOut = AbsoluteToRelativeValues(posTempAct, 6.28 /*2 pi*/);
                        break;
                    default:
                        signalIn = AbsoluteToRelativeValues(data.Passes[i].TorqueSetpoint, ratedTorque);
                        signalOut = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedActual, ratedSpeed);
                        break;
                }
                // A Von Hann window is applied to both signals before the FFT. The MFE path does
                // not window.
                signalIn = SignalTransformation.Window(signalIn, WindowTypes.VonHann);
                signalOut = SignalTransformation.Window(signalOut, WindowTypes.VonHann);

                var resultIn = FourierAnalysis.Analyse(signalIn);
                var resultOut = FourierAnalysis.Analyse(signalOut);

                arayLength = resultIn.AbsoluteValues.Length;

                var absoluteValues = new double[arayLength];
                resultIn.AbsoluteValues.CopyTo(absoluteValues, 0);
                // A descending copy of the input magnitudes gives the ranking, so entry j1 is the
                // j1-th strongest bin.
                Array.Sort(absoluteValues);
                Array.Reverse(absoluteValues);

                var j1 = 0;
                // For each rank the scan restarts from bin 0 (j = -1 becomes 0 after the
                // increment) and takes the first bin whose magnitude equals that rank's value.
                // When two bins have equal magnitude, both ranks resolve to the first bin, so the
                // second bin is never recorded.
                for (var j = 0; j1 < samplesToEvaluate; j++)
                {
                    if (resultIn.AbsoluteValues[j] == absoluteValues[j1])
                    {
                        var amplIn = resultIn.AbsoluteValues[j];
                        var amplOut = resultOut.AbsoluteValues[j];
                        var phasingIn = resultIn.Phasing[j];
                        var phasingOut = resultOut.Phasing[j];
                        amplitude[i, j] = 20 * Math.Log10(amplOut / amplIn);
                        phase[i, j] = Fitting.CalculatePhase(phasingIn, phasingOut);
                        // The frequency assumes a 1 ms sample step: j × 1000 / (2 × arayLength),
                        // e.g. bin 10 with arayLength 1024 is about 4.88 Hz.
                        frequency[i, j] = j * (1000000 / 1000) / (2.0 * arayLength);
                        j1++; j = -1;
                    }
                }
            }
            for (var i = 0; i < data.Passes.Length; i++)
            {
                for (var j = 0; j < amplitude.GetLength(1); j++)
                {
                    // Only passes that filled bin j add to its sum and count, so a bin picked in 2
                    // of 5 passes is averaged over 2 values.
                    if (amplitude[i, j] != 0)
                    {
                        amplitudeValues[j] += amplitude[i, j];
                        sumCounts[j]++;
                        phaseValues[j] += phase[i, j];
                        sumPhaseCounts[j]++;

                    }
                    // Takes the frequency from the first pass that gave this bin a nonzero value.
                    // All passes compute the same value for a bin when their FFT lengths match.
                    if (frequencyValues[j] == 0)
                    {
                        frequencyValues[j] = frequency[i, j];
                    }
                }
            }
            for (var j = 0; j < amplitudeValues.Length; j++)
            {
                // Bins that no pass hit keep a 0 sum and are not divided, so they stay 0 for the
                // compaction in AnalysePrbsData.
                if (sumCounts[j] != 0)
                {
                    amplitudeValues[j] /= sumCounts[j];
                }
                if (sumPhaseCounts[j] != 0)
                {
                    phaseValues[j] /= sumPhaseCounts[j];
                }
            }
        }

        /// <summary>
        /// Divides each sample by maxValue to give values relative to the rated quantity. A
        /// maxValue of 0 yields infinities or NaN under double arithmetic, not an exception.
        /// </summary>
        private double[] AbsoluteToRelativeValues(double[] signal, double maxValue)
        {
            var result = new double[signal.Length];
            for (var i = 0; i < signal.Length; i++)
            {
                result[i] = signal[i] / maxValue;
            }
            return result;
        }

        /// <summary>
        /// Builds a parallel PrbsScopeData whose arrays for the chosen plant hold sample times at
        /// the given interval instead of measured values. Fields of other plants are not assigned
        /// here.
        /// </summary>
        private PrbsScopeData CreateTimingInfo(PrbsScopeData data, double interval, int kindOfAnalysis, int kindOfExitation)
        {
            var result = new PrbsScopeData { Passes = new PrbsPassScopeData[data.Passes.Length] };
            for (var i = 0; i < data.Passes.Length; i++)
            {
                result.Passes[i] = new PrbsPassScopeData();
                switch (kindOfAnalysis)
                {
                    case 0:
                    default:
                        // MFE data has one meaningful pass, so every result pass is timed from the
                        // lengths of pass 0.
                        if (kindOfExitation == 1)
                        {
                            result.Passes[i].TorqueSetpoint = SignalTransformation.GetTimePoints(data.Passes[0].TorqueSetpoint.Length, interval);
                            result.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[0].MotorSpeedActual.Length, interval);
                        }
                        else
                        {
                            result.Passes[i].TorqueSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].TorqueSetpoint.Length, interval);
                            result.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedActual.Length, interval);
                        }
                        break;
                    case 1:
                        if (kindOfExitation == 1)
                        {
                            result.Passes[i].Q_CurrentSet = SignalTransformation.GetTimePoints(data.Passes[0].Q_CurrentSet.Length, interval);
                            result.Passes[i].Q_CurrentAct = SignalTransformation.GetTimePoints(data.Passes[0].Q_CurrentAct.Length, interval);
                        }
                        else
                        {
                            result.Passes[i].Q_CurrentSet = SignalTransformation.GetTimePoints(data.Passes[i].Q_CurrentSet.Length, interval);
                            result.Passes[i].Q_CurrentAct = SignalTransformation.GetTimePoints(data.Passes[i].Q_CurrentAct.Length, interval);
                        }
                        break;
                    case 2:
                        if (kindOfExitation == 1)
                        {
                            result.Passes[i].MotorSpeedSetpoint = SignalTransformation.GetTimePoints(data.Passes[0].MotorSpeedSetpoint.Length, interval);
                            result.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[0].MotorSpeedActual.Length, interval);
                        }
                        else
                        {
                            result.Passes[i].MotorSpeedSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedSetpoint.Length, interval);
                            result.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedActual.Length, interval);
                        }
                        break;
                    case 3:
                        if (kindOfExitation == 1)
                        {
                            result.Passes[i].MotorPositionSetpoint = SignalTransformation.GetTimePoints(data.Passes[0].MotorPositionSetpoint.Length, interval);
                            result.Passes[i].MotorPositionActual = SignalTransformation.GetTimePoints(data.Passes[0].MotorPositionActual.Length, interval);
                        }
                        else
                        {
                            result.Passes[i].MotorPositionSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].MotorPositionSetpoint.Length, interval);
                            result.Passes[i].MotorPositionActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorPositionActual.Length, interval);
                        }
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the loop gain at the desired crossover frequency, or the averaged height of a
        /// resonance peak above it. It then returns the proportional gain that puts the PI
        /// controller with feedback filter at the crossover.
        /// </summary>
        public double CalculateGain(AnalysisResultPrbs data, double desiredCrossOverFreq, double resetTime, double actualFeedbackFilterTime)
        {
            var crossOverAmplitude = 0.0;
            double antiWindupFactor;
            var desiredCrossOverFreqRad = 2 * Math.PI * desiredCrossOverFreq;
            // Starts at 1 so i-1 is valid. If no frequency exceeds the target, crossOverAmplitude
            // stays 0 dB and i ends at Frequency.Length.
            var i = 1;
            for (; i < data.Frequency.Length; i++)
            {
                if (data.Frequency[i] > desiredCrossOverFreq)
                {
                    var deltaCrossOverFreq = data.Frequency[i] - data.Frequency[i - 1];
                    var deltaAmplitude = data.Amplitude[i] - data.Amplitude[i - 1];
                    var growth = deltaAmplitude / deltaCrossOverFreq;
                    var diffCrossOverFreq = desiredCrossOverFreq - data.Frequency[i - 1];
                    var diffDesiredAmplitude = diffCrossOverFreq * growth;
                    // Linear interpolation between the bins around the target, e.g. -18 dB at 9 Hz
                    // and -22 dB at 11 Hz give -20 dB at 10 Hz.
                    crossOverAmplitude = data.Amplitude[i - 1] + diffDesiredAmplitude;
                    break;
                }
            }
            var searchIndexAmplitude = false; var maxAmplitudeIndex = i;
            double maxAmplitude = crossOverAmplitude; double maxAmplitudeDiff = 0;

            // Continues from the crossover bin to find the highest amplitude above it.
            for (; i < data.Amplitude.Length; i++)
            {
                if (data.Amplitude[i] > maxAmplitude)
                {
                    maxAmplitude = data.Amplitude[i]; maxAmplitudeIndex = i; searchIndexAmplitude = true; maxAmplitudeDiff = maxAmplitude - crossOverAmplitude;
                }
            }
            // A peak counts as a resonance only if it is more than 5 dB above the crossover
            // amplitude and the response has more than 10 points.
            if (searchIndexAmplitude && maxAmplitudeDiff > 5 && data.Amplitude.Length > 10)
            {
                int averageStart = maxAmplitudeIndex - 3; double sumResAmpl = 0;
                if (averageStart < 0)
                {
                    averageStart = 0;
                }
                // Averages up to 7 points from peak-3 to peak+3, clipped at both ends. The divisor
                // i - averageStart is the number actually summed, e.g. a peak at index 1 averages
                // indices 0..4 over 5 values.
                for (i = averageStart; i < maxAmplitudeIndex + 4; i++)
                {
                    if (i >= data.Amplitude.Length)
                    {
                        break;
                    }
                    else
                    {
                        sumResAmpl += data.Amplitude[i];
                    }
                }
                sumResAmpl /= (i - averageStart);
                // The negative sign makes the returned gain negative in the resonance case.
                antiWindupFactor = -Math.Pow(10, sumResAmpl / 20);
            }
            else
            {
                // Converts dB to a linear ratio, e.g. -20 dB gives 0.1.
                antiWindupFactor = Math.Pow(10, crossOverAmplitude / 20);
            }

            // see L2014R029-Parameteridentifikation K-factor
            var T_ctrl = desiredCrossOverFreqRad * resetTime;
            // T_ctrl and T_filt are the reset time and the filter time scaled by the angular
            // crossover frequency.
            var T_filt = desiredCrossOverFreqRad * actualFeedbackFilterTime;

            var phaseFilt = (1 + T_filt * T_filt) / (1 + T_ctrl * T_ctrl);
            // Example: 10 Hz (ω ≈ 62.83), resetTime 0.01, filter time 0 and crossover -20 dB give
            // T_ctrl ≈ 0.628, phaseFilt ≈ 0.717 and gain ≈ 0.628 × 0.847 / 0.1 ≈ 5.32.
            var gain = T_ctrl * Math.Sqrt(phaseFilt) / antiWindupFactor;
            return gain;
        }

        /// <summary>
        /// Returns the reset time in seconds that yields desiredPhaseMargin at
        /// desiredCrossOverFreq. It uses the interpolated plant phase there and the lag of the
        /// feedback filter.
        /// </summary>
        public double CalculateResetTime(AnalysisResultPrbs data, double desiredPhaseMargin, double desiredCrossOverFreq, double actualFeedbackFilterTime)
        {
            double resetTime;
            double crossOverPhase = 0.0;
            var desiredCrossOverFreqRad = 2 * Math.PI * desiredCrossOverFreq;
            // If no frequency exceeds the target, crossOverPhase stays 0.
            for (var i = 1; i < data.Frequency.Length; i++)
            {
                if (data.Frequency[i] > desiredCrossOverFreq)
                {
                    var deltaCrossOverFreq = data.Frequency[i] - data.Frequency[i - 1];
                    var deltaPhase = data.Phase[i] - data.Phase[i - 1];
                    var growth = deltaPhase / deltaCrossOverFreq; //für linIneare b1
                    var diffCrossOverFreq = desiredCrossOverFreq - data.Frequency[i - 1];
                    var diffDesiredphase = diffCrossOverFreq * growth;
                    crossOverPhase = data.Phase[i - 1] + diffDesiredphase;
                    break;
                }
            }
            // see L2014R029-Parameteridentifikation K-factor
            double T_filt_phase;
            // Filter lag in degrees, atan(ω·T) converted from radians.
            T_filt_phase = Math.Atan(desiredCrossOverFreqRad * actualFeedbackFilterTime) * 180 / Math.PI;
            // Example: margin 60, plant phase -150 and no filter give 60 - 180 + 150 = 30 degrees.
            var desiredPhase = desiredPhaseMargin - 180 - crossOverPhase + T_filt_phase;
            var u = Math.PI * desiredPhase / 180;
            // Continuing the example at 10 Hz: -62.83 × tan(30°) ≈ -36.3, so the reset time is
            // about 0.0276 s.
            var x_temp = -desiredCrossOverFreqRad * Math.Tan(u);
            // x_temp is 0 when desiredPhase is a multiple of 180. The fixed 1000 then stands in.
            if (x_temp != 0)
                resetTime = 1 / Math.Abs(x_temp);
            else
                resetTime = 1000;

            return resetTime;
        }

        /// <summary>
        /// Returns 1 / frequency, rounded to 3 decimals, at the lowest amplitude below 0 dB,
        /// skipping the last bin. It returns "0" when no amplitude is negative. ToString uses the
        /// current culture, so the decimal separator can differ.
        /// </summary>
        public String GetMaxVerschliffzeit(AnalysisResultPrbs data)
        {
            double minAmpl = 0.0;
            double maxVerschliffZeit = 0;
            for (var i = 0; i < data.Frequency.Length - 1; i++)
            {
                if (data.Amplitude[i] < minAmpl)
                {
                    minAmpl = data.Amplitude[i];
                    // Example: a minimum at 50 Hz gives 0.02.
                    maxVerschliffZeit = Math.Round((1 / data.Frequency[i]), 3);
                }
            }
            return maxVerschliffZeit.ToString();
        }

        /// <summary>
        /// Returns a frequency, not a margin: the frequency of bin i whose next bin's phase minus
        /// desiredPhaseMargin falls below -180. It returns 0 when none does. Example: margin 45 and
        /// Phase[i+1] = -140 give -185, so Frequency[i] is returned.
        /// </summary>
        public double ActualPhaseMargin(AnalysisResultPrbs data, int desiredPhaseMargin)
        {
            double actFrequenzy = 0.0;
            for (var i = 0; i < data.Frequency.Length - 2; i++)
            {
                if ((data.Phase[i + 1] - desiredPhaseMargin) < -180)
                {
                    actFrequenzy = data.Frequency[i];
                    break;
                }
            }
            return actFrequenzy;
        }

        /// <summary>
        /// Holds the DC short-circuit brake for time seconds with the controller enabled. It then
        /// puts back the brake current and the inhibit state it found.
        /// </summary>
        public void WeBrakeForNobody(float time)
        {
            var needToRestoreControllerInhibit = false;
            double localPrac = 0;
            double ISync = 0;

            var motorCtrlForm = Device.GetMotorCtrl();
            // For motor control form 2 only, the brake current is raised to the GetNennstrom value
            // and the previous value is kept for restoring.
            if (motorCtrlForm == 2)
            {
                localPrac = Device.GetBrakeCurrent();
                ISync = Device.GetNennstrom();
                Device.SetBrakeCurrent(ISync);
            }

            Device.Activate_DC_ShortCut_Brake(true);

            // The controller is released only if it was inhibited, and only then is the inhibit
            // set again at the end.
            if (Device.GetControllerInhibit())
            {
                Device.SetControllerInhibit(false);
                needToRestoreControllerInhibit = true;
            }
            // wait
            var timeUint = Convert.ToInt32(time * 1000);
            // Blocks the calling thread, e.g. 2 s gives 2000 ms. Convert.ToInt32 rounds rather
            // than truncates.
            System.Threading.Thread.Sleep(timeUint);

            Device.Activate_DC_ShortCut_Brake(false);

            if (motorCtrlForm == 2)
            {
                Device.SetBrakeCurrent(localPrac);
            }

            if (needToRestoreControllerInhibit)
            {
                Device.SetControllerInhibit(true);
            }
        }

        private void OnProgressChanged(Stages activeStage, int stageProgress)
        {
            // The ?. skips the call when nobody is subscribed.
            ProgressChanged?.Invoke(this, new ProgressReportEventArgs(activeStage, stageProgress));
        }

        /// <summary>
        /// Runs one recorded pass and returns true if the scope did not finish within the time
        /// limit or the drive reported an error.
        /// </summary>
        private bool StagePrbsSinglePass(int passNo, int kindOfAnalysis, int kindOfExitation, int mfeLowOrLong, int mfePrbsWithDCBrake)
        {
            Tracer.EnterMethod();
            var exception = false;
            bool errorMotorController;
            // Timeout in whole seconds: 10 by default, 25 for MFE torque analysis with
            // mfeLowOrLong of 1 or more.
            var mfeAdd = 10;

            Tracer.Debug("Starting pass {0}...", passNo);
            Device.PrbsStart(passNo, kindOfAnalysis, mfeLowOrLong);

            // In MFE mode the scope is armed before the controller is released, so it can catch
            // the trigger from s32_mfe_trigger. In PRBS mode the drive runs for 1 s before the
            // scope starts.
            if (kindOfExitation == 1) //MFE
            {
                Tracer.Debug("Starting scope...");
                Device.ScopeStart();
                Tracer.Debug("Waiting before scope start...");
                System.Threading.Thread.Sleep(500);
                Device.SetControllerInhibit(false);
                if (kindOfAnalysis == 0 && mfeLowOrLong >= 1)
                {
                    mfeAdd = 25;
                }
            }
            else // PRBS
            {
                Device.SetControllerInhibit(false);
                Tracer.Debug("Waiting before scope start...");
                System.Threading.Thread.Sleep(1000);
                Tracer.Debug("Starting scope...");
                Device.ScopeStart();
            }

            var date1 = DateTime.Now;
            var date2 = date1;
            do
            {
                Tracer.Debug("Waiting for scope to finish...");
                System.Threading.Thread.Sleep(100);
                date2 = DateTime.Now;
                // The cast truncates, so a limit of 10 is exceeded only once 11 whole seconds have
                // passed.
                var diffTime = (int)(date2 - date1).TotalSeconds;
                if (diffTime > mfeAdd)
                {
                    Device.ScopeStop();
                    exception = true;
                }
                // Polled every 100 ms. A drive error stops the scope and ends the loop after this
                // iteration.
                errorMotorController = Device.GetErrorActive();
                if (errorMotorController)
                {
                    Device.ScopeStop();
                }
            } while (Device.ScopeActive() && (!exception) && (!errorMotorController));

            // These message boxes are modal and block the pass until the user closes them.
            if (exception)
                System.Windows.Forms.MessageBox.Show(Properties.Resources.TriggerNichtErkannt);
            if (errorMotorController)
                System.Windows.Forms.MessageBox.Show(Properties.Resources.ErrorStopMeasurement);

            Tracer.Debug("Stopping PRBS pass {0}...", passNo);

            // With DC braking requested, the brake is held for 2 s before PRBS stops.
            if (mfePrbsWithDCBrake == 1)
            {
                WeBrakeForNobody(2);
            }
            Device.PrbsStop();
            // The drive is brought to rest before the scope data is read out.
            DriveHalt();

            Tracer.Debug("Storing scope data...");
            Device.StoreScopeData(Stages.Prbs, passNo, kindOfAnalysis, kindOfExitation);
            Tracer.Debug("Stopping scope...");
            Device.ScopeStop();
            Tracer.LeaveMethod();
            // True means failure (timeout or drive error), which is how BeginPrbsSequence's pass
            // chain reads it.
            return exception || errorMotorController;
        }

        /// <summary>
        /// Inhibits the controller and then blocks, polling every 10 ms, with no time limit until
        /// DriveIsMoving reports false.
        /// </summary>
        private void DriveHalt()
        {
            Tracer.EnterMethod();
            Device.SetControllerInhibit(true);
            while (DriveIsMoving())
            {
                Tracer.Debug("Drive has not stopped yet. Waiting...");
                System.Threading.Thread.Sleep(10);
            }
            Tracer.LeaveMethod();
        }

        private bool DriveIsMoving()
        {
            var actualSpeed = Device.GetActualSpeedRPM();
            // Speeds from -4.99 to 4.99 count as stopped.
            var result = Math.Abs(actualSpeed) >= 5;
            return result;
        }

        /// <summary>
        /// Maps the plant kind to its progress stage. Unknown kinds report under Stages.Prbs, like
        /// torque.
        /// </summary>
        private void Fortschritt(int kindOfAnalysis, int fortschritt)
        {
            switch (kindOfAnalysis)
            {
                case 0:
                default:
                    OnProgressChanged(Stages.Prbs, fortschritt);
                    break;
                case 1:
                    OnProgressChanged(Stages.Prbs_Current, fortschritt);
                    break;
                case 2:
                    OnProgressChanged(Stages.Prbs_Speed, fortschritt);
                    break;
                case 3:
                    OnProgressChanged(Stages.Prbs_Position, fortschritt);
                    break;
            }
        }
    }
}
