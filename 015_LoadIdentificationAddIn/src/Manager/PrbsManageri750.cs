/*
 * Runs a pseudo-random binary excitation measurement on a drive through the IIdentificationDevice
 * in Device, then turns the recorded scope data into a frequency response and derives controller
 * settings from it. BeginPrbsSequence stops the drive, backs up its settings, configures the
 * scope, and runs either one MFE pass or up to five classic passes through StagePrbsSinglePass.
 * Its finally block always stops excitation and scope, inhibits the controller and restores the
 * backup. AnalysePrbsData reads data captured in those passes, compares setpoint and actual
 * spectra per bin and returns smoothed amplitude, phase and frequency arrays. CalculateGain,
 * CalculateResetTime, GetMaxVerschliffzeit and ActualPhaseMargin read such a result; Device must
 * be set before any method that uses it.
 */
using System;
using System.Collections.Generic;

using Lanrovel;
using Lanrovel.Engineering;

using LoadIdentificationAddIn.Interfaces;
using LoadIdentificationAddIn.Exceptions;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Tools;
using LoadIdentificationAddIn.Properties;
using System.Windows.Forms;

namespace LoadIdentificationAddIn.Manager
{
    /// <summary>
    /// PrbsManager class for i7x0 controller
    /// </summary>
    public class PrbsManageri750 : IPrbsManager
    {
        #region Member Fields

        /// <summary>
        /// Lanrovel.Engineering.ITracing Tracer
        /// </summary>
        private ITracing Tracer;

        /// <summary>
        /// Scope sample count for classic and most MFE runs; AnalyseDataMFE also uses it as the
        /// FFT-length threshold that chooses between direct bin indexing and the
        /// Constants.Frequenzvektor lookup.
        /// </summary>
        private const int MaxSampleCount = 2048;

        /// <summary>
        /// Larger scope sample count, used only when BeginPrbsSequence gets mfeLowOrLong equal to
        /// 1000.
        /// </summary>
        private const int MaxSampleCountMfe = 65536;

        #endregion

        #region Constructors

        /// <summary>
        /// PrbsManageri7x0 constructor
        /// </summary>
        public PrbsManageri750()
        {
            // The tracer is set up before anything else because every later method logs through
            // it.
            Tracer = SystemManager.GetTracing(this);
            Tracer.EnterMethod();
            Tracer.LeaveMethod();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get or Set the Device representation
        /// </summary>
        public IIdentificationDevice Device { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Progress Changed event
        /// </summary>
        public event ProgressReportEventHandler ProgressChanged;        

        #endregion

        #region Public methods

        /// <summary>
        /// Executes a PRBS sequence
        /// </summary>
        /// <param name="amplitude">The amplitude of the PRBS</param>
        /// <param name="kindOfAnalysis">
        /// 0: Analysis of Torque (default) 
        /// 1: Analysis of Current
        /// 2: Analysis of Speed
        /// 3: Analysis of Position
        /// </param>
        /// <param name="kindOfExitation">
        /// 0: Multiple Pass (default) 
        /// 1: Single Pass (SW Version > V02.04)
        /// </param>
        /// <param name="mfeLowOrLong">
        /// 0: MFE Low Frequency mode
        /// 1: MFE Low Frequency long sequence mode
        /// </param>
        /// <param name="mfePrbsWithDCBrake">
        /// 0: No DC_Brake (default) 
        /// 1: DC_Brake/Current Setpoint is applyed (SW Version > V02.06)
        /// </param>
        public void BeginPrbsSequence(float amplitude, int kindOfAnalysis, int kindOfExitation,int mfeLowOrLong, int mfePrbsWithDCBrake)
        {
            // excited starts false and becomes true only after all passes finish without a missing
            // trigger or drive error, so any early exit leaves the stage marked as failed.
            bool excited = false;
            bool triggerMissing = false;
            bool passOk = true;

            // Every path through this block ends in the finally clause, which returns the drive to
            // its backed-up state whether the measurement succeeded or not.
            try
            {
                
                // Progress goes to the stage that matches kindOfAnalysis, so each kind of
                // measurement drives its own progress bar.
                Fortschritt(kindOfAnalysis, 10);
                
                // The controller is inhibited and the method waits until the motor has come to
                // rest before the backup is taken and excitation begins.
                DriveHalt();

                // The backup taken here is restored in the finally block through PrbsBackupApply,
                // so everything changed below is temporary.
                Tracer.Debug("Creating backup...");
                // make a backup of the position controller
                Device.PrbsBackupMake();

                // set drive to zero speed
                Device.SetTargetVelocity(0);

                // Default trigger is channel 1 at level 0; position analysis switches to channel 3
                // at level 10, and single-pass mode overrides both below.
                int scopeTriggerChannel = 1;
                int scopeTriggerLevel = 0;

                if (kindOfAnalysis == 3)
                {
                    scopeTriggerChannel = 3;
                    scopeTriggerLevel = 10;
                }

                // Classic passes sample at 1000 Hz with 2048 samples; the single-pass branch
                // replaces the rate and count.
                ScopeSettings setting = new ScopeSettings();
                setting.SampleRate = 1000.0;
                setting.SampleCount = MaxSampleCount;
                setting.TriggerMode = 1;
                setting.TriggerChannel = scopeTriggerChannel;
                setting.TriggerLevel = scopeTriggerLevel;  // 10 prozent der nenndrehzahl   
                setting.TriggerDelay = 0;

                // kindOfExitation 1 selects the single MFE pass; any other value runs the classic
                // multi-pass sequence in the else branch.
                if (kindOfExitation == 1)
                {
                    setting.TriggerChannel = 3;
                    setting.TriggerLevel = 1;

                    // Sample rate and count follow mfeLowOrLong: 1 gives 2000 Hz with 2048
                    // samples, 1000 gives 62.5 Hz with 65536 samples, and every other value gives
                    // 62.5 Hz with 2048 samples.
                    if (mfeLowOrLong == 1)
                    {
                        setting.SampleRate = 2000.0;
                        setting.SampleCount = MaxSampleCount;
                    }
                    else if (mfeLowOrLong == 1000)
                    {
                        setting.SampleRate = 62.5;
                        setting.SampleCount = MaxSampleCountMfe;
                    }
                    else
                    {
                        setting.SampleRate = 62.5;
                        setting.SampleCount = MaxSampleCount;
                    }

                    // Each kind of analysis records a setpoint, an actual value and a trigger
                    // signal, all named by internal variable names; a kindOfAnalysis outside the
                    // four cases configures nothing and leaves passOk true.
                    switch (kindOfAnalysis)
                    {
                        case (int)KindOfAnalysis.Torque:
                            passOk = Device.SetScopeInternParams(setting, "A.pmtask04->s32_TorqueSetPoint", "A.pmtask16->s32_n_ist", "A.pmtask04->s32_mfe_trigger");
                            break;
                        case (int)KindOfAnalysis.Current:
                            passOk = Device.SetScopeInternParams(setting, "A.pmtask16->s32_isq_soll_filt", "A.pmtask16->s32_isq", "A.pmtask04->s32_mfe_trigger");
                            break;
                        case (int)KindOfAnalysis.Speed:
                            passOk = Device.SetScopeInternParams(setting, "A.pmtask04->s32_n_soll_filt1", "A.pmtask04->s32_n_ist", "A.pmtask04->s32_mfe_trigger");
                            break;
                        case (int)KindOfAnalysis.Position:
                            passOk = Device.SetScopeInternParams(setting, "A.pmtask04->s32_PosDemVal_CiA402", "A.pmtask04->s32_PosActVal_CiA402_TP", "A.pmtask04->s32_mfe_trigger");
                            break;
                    }

                    // passOk is checked only after progress reaches 40, so a failed setup still
                    // shows that progress before the exception.
                    Fortschritt(kindOfAnalysis, 40);

                    // break if params are not ok, s32_mfe_trigger is only wired when spare memory for mfe is available
                    if (!passOk)
                    {
                        Tracer.Debug("SW not compatible to MFE.");
                        throw new StageFailureException("PRBS/MFE stage failed!");
                    }
                    
                    Tracer.Debug("Setting MFE parameters...");
                    // The MFE path uses pass number 1 both for the parameters and for the single
                    // pass.
                    int passNo = 1;

                    // Parameters and MFE activation must be in place before StagePrbsSinglePass
                    // starts the excitation and the scope.
                    Device.SetPrbsParams(passNo, amplitude, kindOfAnalysis);                   
                    Device.ActivateMFE(1);// Aktiviere MFE

                    // mfeLowOrLong is passed through to PrbsStart here, whereas the classic passes
                    // always get 0.
                    triggerMissing = StagePrbsSinglePass(passNo, kindOfAnalysis, kindOfExitation, mfeLowOrLong, mfePrbsWithDCBrake);

                    Fortschritt(kindOfAnalysis, 80);

                    // MFE is switched off once the pass has finished and its data has been stored.
                    Device.ActivateMFE(0); //deactivate MFE
                }
                else
                {
                    // MFE is switched off explicitly so the classic passes do not run with it left
                    // on from an earlier measurement.
                    Device.ActivateMFE(0); //deactivate MFE

                    // Classic mode records through predefined channel types; only position
                    // analysis fills the third channel, with a torque setpoint.
                    switch (kindOfAnalysis)
                    {
                        case (int)KindOfAnalysis.Torque:
                            Device.SetScopeParams(setting, ChannelTypes.MotorTorqueSetpoint, ChannelTypes.MotorSpeedActual, ChannelTypes.Inactive);
                            break;
                        case (int)KindOfAnalysis.Current:
                            Device.SetScopeParams(setting, ChannelTypes.Q_CurrentSet, ChannelTypes.Q_CurrentAct, ChannelTypes.Inactive);
                            break;
                        case (int)KindOfAnalysis.Speed:
                            Device.SetScopeParams(setting, ChannelTypes.MotorSpeedSetPoint, ChannelTypes.MotorSpeedActual, ChannelTypes.Inactive);
                            break;
                        case (int)KindOfAnalysis.Position:
                            Device.SetScopeParams(setting, ChannelTypes.MotorPositionSetPoint, ChannelTypes.MotorPositionActual, ChannelTypes.ChannelTorqueSetpointProz);
                            break;
                    }

                    Tracer.Debug("Setting PRBS parameters...");
                    // SetPrbsParams gets pass number 3 once, before the five passes run with
                    // numbers 1 to 5.
                    int passNo = 3;

                    Device.SetPrbsParams(passNo, amplitude, kindOfAnalysis);
                    // Passes run in order 1 to 5; each later pass starts only if every earlier one
                    // found its trigger and saw no drive error, so the first failure skips the
                    // rest.
                    triggerMissing = StagePrbsSinglePass(1,kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);

                    Fortschritt(kindOfAnalysis, 20);

                    // Since this line runs only when triggerMissing is false, the compound OR just
                    // takes the result of the new pass.
                    if (!triggerMissing) triggerMissing |= StagePrbsSinglePass(2, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);

                    Fortschritt(kindOfAnalysis, 40);

                    if (!triggerMissing) triggerMissing |= StagePrbsSinglePass(3, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);

                    Fortschritt(kindOfAnalysis, 60);

                    if (!triggerMissing) triggerMissing |= StagePrbsSinglePass(4, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);
                    
                    Fortschritt(kindOfAnalysis, 80);

                    if (!triggerMissing) triggerMissing |= StagePrbsSinglePass(5, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);
                    
                    Fortschritt(kindOfAnalysis, 90);
                }

                // Reached only when no exception occurred; a missing trigger or drive error in any
                // pass still leaves excited false.
                excited = !triggerMissing;
            }
            catch (Exception exc)
            {
                // Only these exception types are logged and turned into a failed stage; any other
                // exception is rethrown unchanged.
                if ((exc is ParamReadException) ||
                    (exc is ParamWriteException) ||
                    (exc is FileReadException) ||
                    (exc is StageFailureException) ||
                    (exc is System.Threading.ThreadAbortException))
                {
                    Tracer.Exception(exc);
                    // mark stage as faulty
                    excited = false;
                }
                else
                {
                    // excited is still false when this rethrow happens, so the throw in the
                    // finally block replaces this exception and the caller receives a
                    // StageFailureException.
                    throw;
                }
            }
            finally
            {
                // Each cleanup step has its own try block so a failure in one step still lets the
                // later ones run; the order is stop excitation, stop scope, inhibit controller,
                // then restore the backup.
                try
                {
                    Device.PrbsStop();
                }
                catch
                {
                }
                try
                {
                    Device.ScopeStop();
                }
                catch
                {
                }
                try
                {
                    Device.SetControllerInhibit(true);
                }
                catch
                {
                }
                try
                {
                    Device.PrbsBackupApply();
                }
                catch
                {
                }

                // Throwing from finally means failures caught above, missing triggers and rethrown
                // exceptions all reach the caller as StageFailureException; LeaveMethod is traced
                // only on success.
                if (!excited)
                    throw new StageFailureException("PRBS stage failed!");

                Tracer.LeaveMethod();
            }
        }

        /// <summary>
        /// Analyses the recorded scope data
        /// </summary>
        /// <param name="data">The recorded scope data</param>
        /// <param name="kindOfAnalysis">
        /// 0 Analysis of Torque (default) 
        /// 1 Analysis of Current 
        /// 2 Analysis of Speed 
        /// 3 Analysis of Position 
        /// </param>
        /// <param name="kindOfExitation">
        /// 0 Multiple Pass (default) 
        /// 1 Single Pass (SW Version > V02.04)
        /// </param>
        /// <param name="mfeLowOrLong">
        /// 0 MFE Low Frequency mode
        /// 1 MFE Low Frequency long sequence mode
        /// </param>
        /// <returns></returns>
        public AnalysisResultPrbs AnalysePrbsData(PrbsScopeData data, int kindOfAnalysis, int kindOfExitation, int mfeLowOrLong)
        {
            // The bin count comes from the setpoint signal of pass 0 for the chosen analysis;
            // unknown kinds fall back to the torque setpoint.
            int samples;

            switch (kindOfAnalysis)
            {
                case (int)KindOfAnalysis.Torque:
                    samples = data.Passes[0].TorqueSetpoint.Length;
                    break;
                case (int)KindOfAnalysis.Current:
                    samples = data.Passes[0].Q_CurrentSet.Length;
                    break;
                case (int)KindOfAnalysis.Speed:
                    samples = data.Passes[0].MotorSpeedSetpoint.Length;
                    break;
                case (int)KindOfAnalysis.Position:
                    samples = data.Passes[0].MotorPositionSetpoint.Length;
                    break;
                default:
                    samples = data.Passes[0].TorqueSetpoint.Length;
                    break;
            }

            // Rated values normalise the signals before the FFT; the remaining drive parameters
            // are only copied into the result for later use.
            double ratedTorque = Device.GetRatedTorque();
            double ratedSpeed = Device.GetRatedSpeedRPM();
            double ratedCurrent = Device.GetRatedCurrent();
            double exAmp = Device.GetExcitationAmplitude();
            double exOffset = Device.GetExcitationOffset();
            string fchop = Device.GetFchop();
            double vP_pos = Device.GetVpN();
            double tN_drz = Device.GetTnN();
            double tV_drz = Device.GetTvN();
            double tfilt = Device.GetTfiltN();
            double vP_I = Device.GetVpI();
            double tN_I = Device.GetTnI();
            double vP_P = Device.GetVpP();

            // Half the recorded length gives the size of the amplitude, phase and frequency
            // arrays; for example 2048 samples give 1024 entries.
            samples /= 2;

            double[] amplitudeValues = new double[samples];
            double[] phaseValues = new double[samples];
            double[] frequencyValues = new double[samples];

            // kindOfExitation 1 selects the MFE analysis of pass 0; any other value averages over
            // all recorded passes.
            if (kindOfExitation == 1)
            {
                // MFE evaluates a fixed 256 bins, so pass 0 must hold at least 512 setpoint
                // samples or the arrays below are too short.
                int samplesToEvaluate = 256;
                double sampleRate;

                // The rate mapping differs from the one in BeginPrbsSequence: only mfeLowOrLong 1
                // gives 2000, and every other value, including 1000, gives 62.5.
                if (mfeLowOrLong == 0) { sampleRate = 62.5; }
                else if (mfeLowOrLong == 1) { sampleRate = 2000; }
                else { sampleRate = 62.5; }

                // AnalyseDataMFE fills the first 256 entries of the three arrays in place.
                AnalyseDataMFE(data, amplitudeValues, phaseValues, frequencyValues, ratedTorque, ratedSpeed, ratedCurrent, samplesToEvaluate, kindOfAnalysis, sampleRate);

                // Only the evaluated bins are copied out, so the result never contains the unused
                // tail of the larger arrays.
                double[] amp1 = new double[samplesToEvaluate];
                double[] frf1 = new double[samplesToEvaluate];
                double[] phi1 = new double[samplesToEvaluate];

                for (int i = 0; i < samplesToEvaluate; i++)
                {
                    amp1[i] = amplitudeValues[i];
                    phi1[i] = phaseValues[i];
                    frf1[i] = frequencyValues[i];
                }
                // Phase and amplitude are smoothed with the standard filter; the frequency axis
                // stays unsmoothed so it matches the original bins.
                phi1 = SignalTransformation.Smooth(phi1, KindOfFilter.Standard);
                amp1 = SignalTransformation.Smooth(amp1, KindOfFilter.Standard);

                // The time step passed is sampleRate divided by one million, for example 62.5
                // gives 0.0000625 and 2000 gives 0.002.
                PrbsScopeData timingInfo = CreateTimingInfo(data, sampleRate / 1000000, kindOfAnalysis, kindOfExitation);

                AnalysisResultPrbs result = new AnalysisResultPrbs()
                {
                    Amplitude = amp1,
                    Frequency = frf1,
                    Phase = phi1,
                    SampleTime = sampleRate,
                    KindOfPlant = kindOfAnalysis,
                    KindOfExcitation = kindOfExitation,
                    N_rated = ratedSpeed,
                    M_rated = ratedTorque,
                    M_excitation = exAmp,
                    M_offset = exOffset,
                    Fchop = fchop,
                    Vp_Pos = vP_P,
                    Vp_Drz = vP_pos,
                    Tn_Drz = tN_drz,
                    Tv_Drz = tV_drz,
                    Tfilt = tfilt,
                    Vp_Cur = vP_I,
                    Tn_Cur = tN_I,
                    ScopeDataValue = data,
                    ScopeDataTime = timingInfo
                };

                return result;
            }
            else
            {
                //This sadly doesn't  produce monotonically ascending frequency bins so we need to handle it later
                int samplesToEvaluate = 300 / data.Passes.Length;

                // Each pass contributes its strongest 300 / Passes.Length bins, for example 60
                // bins each for five passes, and AnalyseData averages bins that several passes
                // share.
                AnalyseData(data, amplitudeValues, phaseValues, frequencyValues, ratedTorque, ratedSpeed, ratedCurrent, samplesToEvaluate, kindOfAnalysis);

                // Bins that no pass picked keep amplitude 0, so counting nonzero amplitudes gives
                // the compacted size; a bin whose averaged amplitude is exactly 0 dB is dropped as
                // well.
                int actualArraysize = 0;
                for (int i = 0; i < amplitudeValues.Length; ++i)
                {
                    if (amplitudeValues[i] != 0.0d)
                        actualArraysize++;
                }

                // The compacted arrays keep bin order, so frequency still rises with the index as
                // long as bin frequency grows with bin index.
                double[] amp2 = new double[actualArraysize];
                double[] frf2 = new double[actualArraysize];
                double[] phi2 = new double[actualArraysize];

                //Getting rid of null-entries so we have a consistent frequency responsecurve
                int pPhi = 0;
                // The loop stops as soon as all nonzero entries are copied, so j never has to scan
                // past the last one found.
                for (int j = 0; pPhi < actualArraysize; j++)
                {
                    if (amplitudeValues[j] != 0.0d)
                    {
                        amp2[pPhi] = amplitudeValues[j];
                        phi2[pPhi] = phaseValues[j];
                        frf2[pPhi] = frequencyValues[j];
                        pPhi = pPhi + 1;
                    }
                }

                // The multi-pass result is smoothed with the light filter, unlike the standard
                // filter on the MFE path.
                phi2 = SignalTransformation.Smooth(phi2, KindOfFilter.Light);
                amp2 = SignalTransformation.Smooth(amp2, KindOfFilter.Light);

                // Classic passes always run at 1000 Hz, hence a fixed time step of 0.001 and
                // SampleTime 1000.
                PrbsScopeData timingInfo2 = CreateTimingInfo(data, 0.001, kindOfAnalysis, kindOfExitation);

                AnalysisResultPrbs result = new AnalysisResultPrbs()
                {
                    Amplitude = amp2,
                    Frequency = frf2,
                    Phase = phi2,
                    SampleTime = 1000,
                    KindOfPlant = kindOfAnalysis,
                    KindOfExcitation = kindOfExitation,
                    N_rated = ratedSpeed,
                    M_rated = ratedTorque,
                    M_excitation = exAmp,
                    M_offset = exOffset,
                    Fchop = fchop,
                    Vp_Pos = vP_P,
                    Vp_Drz = vP_pos,
                    Tn_Drz = tN_drz,
                    Tv_Drz = tV_drz,
                    Tfilt = tfilt,
                    Vp_Cur = vP_I,
                    Tn_Cur = tN_I,
                    ScopeDataValue = data,
                    ScopeDataTime = timingInfo2
                };

                return result;
            }
        }

        /// <summary>
        /// Fills the first samplesToEvaluate entries of the three output arrays from pass 0 only,
        /// with the gain in dB of actual over setpoint, the phase between them, and the bin
        /// frequency.
        /// </summary>
        private void AnalyseDataMFE(PrbsScopeData data, double[] amplitudeValues, double[] phaseValues, double[] frequencyValues, double ratedTorque, double ratedSpeed, double ratedCurrent, int samplesToEvaluate, int kindOfAnalysis, double sampleRate)
        {
            double[] amp1;
            double[] phi1;
            int sampleCount = 0;

            //switch data according kind of analysis
            switch (kindOfAnalysis)
            {
                case (int)KindOfAnalysis.Torque:
                    amp1 = AbsoluteToRelativeValues(data.Passes[0].TorqueSetpoint, ratedTorque);
                    phi1 = AbsoluteToRelativeValues(data.Passes[0].MotorSpeedActual, ratedSpeed);
                    break;
                case (int)KindOfAnalysis.Current:
                    amp1 = AbsoluteToRelativeValues(data.Passes[0].Q_CurrentSet, ratedCurrent);
                    phi1 = AbsoluteToRelativeValues(data.Passes[0].Q_CurrentAct, ratedCurrent);
                    break;
                case (int)KindOfAnalysis.Speed:
                    amp1 = AbsoluteToRelativeValues(data.Passes[0].MotorSpeedSetpoint, ratedSpeed);
                    phi1 = AbsoluteToRelativeValues(data.Passes[0].MotorSpeedActual, ratedSpeed);
                    break;
                case (int)KindOfAnalysis.Position:
                    // subtract mean to exclude DC-components
                    double mean = 0;
                    // Both position signals have the mean of the setpoint subtracted, so setpoint
                    // and actual value share one offset and their difference is kept.
                    for (int i = 0; i < data.Passes[0].MotorPositionSetpoint.Length; i++)
                    {
                        mean += data.Passes[0].MotorPositionSetpoint[i];
                    }
                    mean /= data.Passes[0].MotorPositionSetpoint.Length;
                    double[] diff_Tmp1 = new double[data.Passes[0].MotorPositionSetpoint.Length];
                    double[] diff_Tmp2 = new double[data.Passes[0].MotorPositionSetpoint.Length];
                    for (int i = 0; i < data.Passes[0].MotorPositionSetpoint.Length; i++)
                    {
                        diff_Tmp1[i] = data.Passes[0].MotorPositionSetpoint[i] - mean;
                        diff_Tmp2[i] = data.Passes[0].MotorPositionActual[i] - mean;
                    }
                    // Position signals are divided by the fixed value 6.28 instead of a rated
                    // value read from the drive.
                    amp1 = AbsoluteToRelativeValues(diff_Tmp1, 6.28);
                    phi1 = AbsoluteToRelativeValues(diff_Tmp2, 6.28);
                    break;
                default:
                    amp1 = AbsoluteToRelativeValues(data.Passes[0].TorqueSetpoint, ratedTorque);
                    phi1 = AbsoluteToRelativeValues(data.Passes[0].MotorSpeedActual, ratedSpeed);
                    break;
            }

            // No window is applied here, unlike AnalyseData, which applies a Von Hann window
            // before each FFT.
            FourierResult fr1 = FourierAnalysis.AnalyseFast(amp1);
            FourierResult fr2 = FourierAnalysis.AnalyseFast(phi1);

            // The FFT length decides how bins map to frequencies in the loop below.
            sampleCount = fr1.AbsoluteValues.Length;

            // With 2048 as the divisor, each bin is 500 / 2048 = 0.244140625 Hz wide, which is
            // what the lookup branch assumes.
            double actualWindow = 500.0 / 2048; //Each bin has this width -> ~0.244Hz

            // Writes past index samplesToEvaluate - 1 never happen, so the caller's arrays must
            // hold at least that many entries.
            for (int i = 0; i < samplesToEvaluate; i++)
            {
                double amp1tmp;
                double amp2tmp;
                double phituple1;
                double phituple2;

                // For shorter spectra bin i + 1 is used, skipping bin 0, and its frequency is
                // computed from the sample rate.
                if (sampleCount < MaxSampleCount)
                {
                    amp1tmp = fr1.AbsoluteValues[i + 1];
                    amp2tmp = fr2.AbsoluteValues[i + 1];
                    phituple1 = fr1.Phasing[i + 1];
                    phituple2 = fr2.Phasing[i + 1];
                    // Example: sampleRate 62.5 and sampleCount 1024 give bin i = 0 a frequency of
                    // 1 * 1000000 / 62.5 / 2048 = 7.8125.
                    frequencyValues[i] = (i + 1) * 1000000 / sampleRate / (2 * sampleCount);
                }
                else
                {
                    // For long spectra each target frequency from Constants.Frequenzvektor is
                    // turned into a bin index by dividing by the bin width; for example 1.0 Hz
                    // gives 4.096, which rounds to bin 4.
                    double binCorrectionFactor = Constants.Frequenzvektor[i] / actualWindow;
                    // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                    // neighbour, instead of truncating.
                    int actualAddressOfBin = (int)Convert.ToInt32(binCorrectionFactor);

                    amp1tmp = fr1.AbsoluteValues[actualAddressOfBin];
                    amp2tmp = fr2.AbsoluteValues[actualAddressOfBin];
                    phituple1 = fr1.Phasing[actualAddressOfBin];
                    phituple2 = fr2.Phasing[actualAddressOfBin];
                    frequencyValues[i] = Constants.Frequenzvektor[i];
                }

                // The gain is 20·log10(actual / setpoint) in dB, so equal magnitudes give 0 and an
                // actual value at half the setpoint gives about −6 dB.
                amplitudeValues[i] = 20 * Math.Log10(amp2tmp / amp1tmp);
                // Fitting.CalculatePhase combines the setpoint and actual phases of the same bin
                // into one phase value.
                phaseValues[i] = Fitting.CalculatePhase(phituple1, phituple2);
            }
        }

        /// <summary>
        /// Analyses every pass: picks each pass's samplesToEvaluate strongest setpoint bins, stores
        /// gain, phase and frequency at that bin's index, then averages over the passes that filled
        /// each index into the caller's arrays.
        /// </summary>
        private void AnalyseData(PrbsScopeData data, double[] amplitudeValues, double[] phaseValues, double[] frequencyValues, double ratedTorque, double ratedSpeed, double ratedCurrent, int samplesToEvaluate, int kindOfAnalysis)
        {
            // Per-pass results are kept in [pass, bin] arrays so that bins chosen by several
            // passes can be averaged afterwards; entries that are never written stay 0.
            double[,] amplitudeValuesTmp = new double[data.Passes.Length, amplitudeValues.Length];
            double[,] phaseValuesTmp = new double[data.Passes.Length, phaseValues.Length];
            double[,] frequencyValuesTmp = new double[data.Passes.Length, frequencyValues.Length];
            // Counters hold how many passes contributed to each bin, so the averages below divide
            // by the real number of contributors.
            double[] amplitudeCounter = new double[amplitudeValues.Length];
            double[] phaseCounter = new double[phaseValues.Length];

            double[] amp1;
            double[] phi1;
            int sampleCount = 0;

            // Normalisation and position mean removal work as in AnalyseDataMFE, but are repeated
            // for each pass.
            for (int i = 0; i < data.Passes.Length; i++)
            {
                //switch data according kind of analysis
                switch (kindOfAnalysis)
                {
                    case (int)KindOfAnalysis.Torque:
                        amp1 = AbsoluteToRelativeValues(data.Passes[i].TorqueSetpoint, ratedTorque);
                        phi1 = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedActual, ratedSpeed);
                        break;
                    case (int)KindOfAnalysis.Current:
                        amp1 = AbsoluteToRelativeValues(data.Passes[i].Q_CurrentSet, ratedCurrent);
                        phi1 = AbsoluteToRelativeValues(data.Passes[i].Q_CurrentAct, ratedCurrent);
                        break;
                    case (int)KindOfAnalysis.Speed:
                        amp1 = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedSetpoint, ratedSpeed);
                        phi1 = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedActual, ratedSpeed);
                        break;
                    case (int)KindOfAnalysis.Position:
                        // subtract mean to exclude DC-components
                        double mean = 0;
                        for (int j = 0; j < data.Passes[i].MotorPositionSetpoint.Length; j++)
                        {
                            mean += data.Passes[i].MotorPositionSetpoint[j];
                        }
                        mean /= data.Passes[i].MotorPositionSetpoint.Length;
                        double[] diff_Tmp1 = new double[data.Passes[i].MotorPositionSetpoint.Length];
                        double[] diff_Tmp2 = new double[data.Passes[i].MotorPositionSetpoint.Length];
                        for (int j = 0; j < data.Passes[i].MotorPositionSetpoint.Length; j++)
                        {
                            diff_Tmp1[j] = data.Passes[i].MotorPositionSetpoint[j] - mean;
                            diff_Tmp2[j] = data.Passes[i].MotorPositionActual[j] - mean;
                        }
                        amp1 = AbsoluteToRelativeValues(diff_Tmp1, 6.28);
                        phi1 = AbsoluteToRelativeValues(diff_Tmp2, 6.28);
                        break;
                    default:
                        amp1 = AbsoluteToRelativeValues(data.Passes[i].TorqueSetpoint, ratedTorque);
                        phi1 = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedActual, ratedSpeed);
                        break;
                }

                // Each signal gets a Von Hann window before its FFT; both signals get the same
                // window so their ratio is not changed by it.
                amp1 = SignalTransformation.Window(amp1, WindowTypes.VonHann);
                phi1 = SignalTransformation.Window(phi1, WindowTypes.VonHann);

                FourierResult fr1 = FourierAnalysis.AnalyseFast(amp1);
                FourierResult fr2 = FourierAnalysis.AnalyseFast(phi1);

                sampleCount = fr1.AbsoluteValues.Length;

                // A copy of the setpoint magnitudes sorted in descending order gives the ranking;
                // the unsorted spectrum keeps the bin positions.
                double[] sortTmp = new double[sampleCount];
                fr1.AbsoluteValues.CopyTo(sortTmp, 0);
                Array.Sort(sortTmp);
                Array.Reverse(sortTmp);

                // j counts selected bins and k scans the spectrum; the loop ends only after
                // samplesToEvaluate matches have been found.
                for (int j = 0, k = 0; j < samplesToEvaluate; k++)
                {
                    // The bin is identified by an exact match of its magnitude with the j-th
                    // largest value, which works because the sorted array is a copy of the same
                    // numbers.
                    if (fr1.AbsoluteValues[k] == sortTmp[j])
                    {
                        double amp1tmp = fr1.AbsoluteValues[k];
                        double amp2tmp = fr2.AbsoluteValues[k];
                        double phituple1 = fr1.Phasing[k];
                        double phituple2 = fr2.Phasing[k];

                        amplitudeValuesTmp[i, k] = 20 * Math.Log10(amp2tmp / amp1tmp);
                        phaseValuesTmp[i, k] = Fitting.CalculatePhase(phituple1, phituple2);
                        // Bin frequency is k * 1000 / (2 * sampleCount) for the fixed 1000 Hz
                        // rate; for example k = 10 with sampleCount 1024 gives 10000 / 2048 ≈ 4.88
                        // Hz.
                        frequencyValuesTmp[i, k] = k * 1000000 / 1000 / (2.0 * sampleCount);

                        j++;
                        // After a match the scan starts again from bin 0 for the next ranked
                        // value, because the next-largest magnitude can sit at any index.
                        k = -1; // k is incremented afterwards, so the search restarts at 0
                    }
                }
            }

            // Amplitudes and phases are summed only where a pass wrote a nonzero gain, so passes
            // that did not pick a bin do not pull its average toward zero.
            for (int i = 0; i < data.Passes.Length; i++)
            {
                for (int j = 0; j < amplitudeValuesTmp.GetLength(1); j++)
                {
                    if (amplitudeValuesTmp[i, j] != 0)
                    {
                        amplitudeValues[j] += amplitudeValuesTmp[i, j];
                        amplitudeCounter[j] += 1;

                        phaseValues[j] += phaseValuesTmp[i, j];
                        phaseCounter[j] += 1;
                    }

                    // A bin's frequency is taken from the first pass that set a nonzero frequency
                    // there; frequencies for the same k match across passes of equal length.
                    if (frequencyValues[j] == 0)
                    {
                        frequencyValues[j] = frequencyValuesTmp[i, j];
                    }
                }
            }

            // Bins without contributors keep 0, which AnalysePrbsData later uses to drop them.
            for (int i = 0; i < amplitudeValues.Length; i++)
            {
                if (amplitudeCounter[i] != 0)
                {
                    amplitudeValues[i] = amplitudeValues[i] / amplitudeCounter[i];
                }

                if (phaseCounter[i] != 0)
                {
                    phaseValues[i] = phaseValues[i] / phaseCounter[i];
                }
            }
        }

        /// <summary>
        /// Convert the signal values right to relative values by dividing through maximum
        /// </summary>
        /// <param name="signal">signal array, which should be converted</param>
        /// <param name="maxValue">maximum value of given signal</param>
        private double[] AbsoluteToRelativeValues(double[] signal, double maxValue)
        {
            // The input array is left unchanged; a zero maxValue gives infinities or NaN instead
            // of an exception, since dividing doubles does not throw.
            double[] returnValue = new double[signal.Length];

            for (int i = 0; i < signal.Length; i++)
            {
                returnValue[i] = signal[i] / maxValue;
            }

            return returnValue;
        }

        /// <summary>
        /// Create timing information for all passes
        /// </summary>
        /// <param name="data">Recorded scope data</param>
        /// <param name="interval">interval duration</param>
        /// <param name="kindOfAnalysis">
        /// 0: Analysis of Torque (default) 
        /// 1: Analysis of Current
        /// 2: Analysis of Speed
        /// 3: Analysis of Position
        /// </param>
        /// <param name="kindOfExitation"></param>
        /// <returns></returns>
        private PrbsScopeData CreateTimingInfo(PrbsScopeData data, double interval, int kindOfAnalysis, int kindOfExitation)
        {
            // The result has one pass per recorded pass, but each pass only gets time axes for the
            // two signals the chosen analysis uses; the others stay unset.
            PrbsScopeData returnValue = new PrbsScopeData() { Passes = new PrbsPassScopeData[data.Passes.Length] };

            for (int i = 0; i < data.Passes.Length; i++)
            {
                returnValue.Passes[i] = new PrbsPassScopeData();

                switch (kindOfAnalysis)
                {
                    case (int)KindOfAnalysis.Torque:
                        // In single-pass mode every pass reuses pass 0's lengths, because only
                        // pass 0 carries MFE data; classic mode uses each pass's own length.
                        if (kindOfExitation == 1)
                        {
                            returnValue.Passes[i].TorqueSetpoint = SignalTransformation.GetTimePoints(data.Passes[0].TorqueSetpoint.Length, interval);
                            returnValue.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[0].MotorSpeedActual.Length, interval);
                        }
                        else
                        {
                            returnValue.Passes[i].TorqueSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].TorqueSetpoint.Length, interval);
                            returnValue.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedActual.Length, interval);
                        }
                        break;
                    case (int)KindOfAnalysis.Current:
                        if (kindOfExitation == 1)
                        {
                            returnValue.Passes[i].Q_CurrentSet = SignalTransformation.GetTimePoints(data.Passes[0].Q_CurrentSet.Length, interval);
                            returnValue.Passes[i].Q_CurrentAct = SignalTransformation.GetTimePoints(data.Passes[0].Q_CurrentAct.Length, interval);
                        }
                        else
                        {
                            returnValue.Passes[i].Q_CurrentSet = SignalTransformation.GetTimePoints(data.Passes[i].Q_CurrentSet.Length, interval);
                            returnValue.Passes[i].Q_CurrentAct = SignalTransformation.GetTimePoints(data.Passes[i].Q_CurrentAct.Length, interval);
                        }
                        break;
                    case (int)KindOfAnalysis.Speed:
                        if (kindOfExitation == 1)
                        {
                            returnValue.Passes[i].MotorSpeedSetpoint = SignalTransformation.GetTimePoints(data.Passes[0].MotorSpeedSetpoint.Length, interval);
                            returnValue.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[0].MotorSpeedActual.Length, interval);
                        }
                        else
                        {
                            returnValue.Passes[i].MotorSpeedSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedSetpoint.Length, interval);
                            returnValue.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedActual.Length, interval);
                        }
                        break;
                    case (int)KindOfAnalysis.Position:
                        if (kindOfExitation == 1)
                        {
                            returnValue.Passes[i].MotorPositionSetpoint = SignalTransformation.GetTimePoints(data.Passes[0].MotorPositionSetpoint.Length, interval);
                            returnValue.Passes[i].MotorPositionActual = SignalTransformation.GetTimePoints(data.Passes[0].MotorPositionActual.Length, interval);
                        }
                        else
                        {
                            returnValue.Passes[i].MotorPositionSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].MotorPositionSetpoint.Length, interval);
                            returnValue.Passes[i].MotorPositionActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorPositionActual.Length, interval);
                        }
                        break;
                    default:
                        if (kindOfExitation == 1)
                        {
                            returnValue.Passes[i].TorqueSetpoint = SignalTransformation.GetTimePoints(data.Passes[0].TorqueSetpoint.Length, interval);
                            returnValue.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[0].MotorSpeedActual.Length, interval);
                        }
                        else
                        {
                            returnValue.Passes[i].TorqueSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].TorqueSetpoint.Length, interval);
                            returnValue.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedActual.Length, interval);
                        }
                        break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Calculate gain, which matches desired crossover frequency
        /// </summary>
        /// <param name="data">Frequency response of the system</param>
        /// <param name="desiredCrossOverFreq">desired crossover frequency</param>
        /// <param name="resetTime">design variable of the controller</param>
        /// <param name="actualFeedbackFilterTime">actual feedback filter time</param>
        /// <returns>designed proportional gain</returns>
        public double CalculateGain(AnalysisResultPrbs data, double desiredCrossOverFreq, double resetTime, double actualFeedbackFilterTime)
        {
            // gain_dB stays 0 when no frequency lies above the target, which makes the plain gain
            // 1 further down.
            double gain_dB = 0;
            double gain;
            // The target crossover frequency is converted from Hz to rad/s for the controller
            // formula; the data search below stays in Hz.
            double desiredCrossOverFreqRadS = 2 * Math.PI * desiredCrossOverFreq;
            double resetTimeData;
            double filterTimeData;
            double sqrtData;
            // i starts at 1 so the interpolation can always read index i - 1, and its final value
            // is reused as the start of the resonance search.
            int i = 1;

            //Get amplitude at crossover frequency
            for (; i < data.Frequency.Length; i++)
            {
                // The amplitude at the target is interpolated linearly between the two surrounding
                // points; for example points (10 Hz, −6 dB) and (20 Hz, −10 dB) with target 15 Hz
                // give −6 + 5 · (−0.4) = −8 dB.
                if (data.Frequency[i] > desiredCrossOverFreq)
                {
                    double magdiff = data.Frequency[i] - data.Frequency[i - 1];
                    double ampdiff = data.Amplitude[i] - data.Amplitude[i - 1];
                    double ampgrad = ampdiff / magdiff;
                    double diff = (desiredCrossOverFreq - data.Frequency[i - 1]) * ampgrad;
                    gain_dB = data.Amplitude[i - 1] + diff;
                    break;
                }
            }

            // resonance peak above the crossover frequency
            // negate sign of gain because of resonance peak
            bool hasResonance = false;
            // The search covers only points at or above the crossover point and records the
            // highest amplitude and its index.
            int offsetAtResonanceFreq = i;
            double extremum = gain_dB;
            double maxMinDiff = 0;
            // Estimation of gain at cross over frequency via resonance peak (if present)
            // pay attention to accurate selection of measurement data points!
            while (i < data.Amplitude.Length)
            {
                // Only values above the interpolated crossover gain count, so hasResonance is true
                // only if some higher-frequency point exceeds it.
                if (data.Amplitude[i] > extremum)
                {
                    extremum = data.Amplitude[i];
                    offsetAtResonanceFreq = i;
                    hasResonance = true;
                    maxMinDiff = extremum - gain_dB;
                }
                ++i;
            }

            // Consider resonance peak only if mangitude is above 5dB    
            if (hasResonance && (maxMinDiff > 5) && (data.Amplitude.Length > 10))
            {
                // The peak value is averaged over up to seven points, three on each side of the
                // peak, clipped at the start and the end of the array.
                int offset = offsetAtResonanceFreq - 3;
                double magnitude = 0;

                if (offset < 0)
                {
                    offset = 0;
                }
                // If the window runs off the end of the array, the loop stops with i equal to
                // Length, so dividing by i - offset still counts only the values added.
                for (i = offset; i < offsetAtResonanceFreq + 4; ++i)
                {
                    if (i >= data.Amplitude.Length)
                    {
                        break;
                    }
                    magnitude += data.Amplitude[i]; // Smoothing due to averaging of four values
                }
                // At the array end i equals Length, so the divisor is the number of values summed.
                magnitude /= i - offset; //Just in case i > data.Amplitude.Lenght for whatever reason
                // With a peak more than 5 dB above the crossover gain and more than ten points,
                // the gain comes from the averaged peak and is negated; for example an average of
                // 6 dB gives −10^(6/20) ≈ −2.0.
                gain = -Math.Pow(10, magnitude / 20);
            }
            else // no resonance peak - calculate gain normally
            {
                // Otherwise the interpolated dB value is converted to a linear factor; for example
                // −8 dB gives 10^(−8/20) ≈ 0.398.
                gain = Math.Pow(10, gain_dB / 20);
            }

            // Both time constants are multiplied by the crossover frequency in rad/s, giving the
            // dimensionless products used in the magnitude formula.
            resetTimeData = desiredCrossOverFreqRadS * resetTime;
            filterTimeData = desiredCrossOverFreqRadS * actualFeedbackFilterTime;

            // The result is ωc·Tn · sqrt((1 + (ωc·Tf)²) / (1 + (ωc·Tn)²)) / gain; for example
            // ωc·Tn = 1, Tf = 0 and gain 0.5 give 1 · sqrt(0.5) / 0.5 ≈ 1.414.
            sqrtData = (1 + (filterTimeData * filterTimeData)) / (1 + (resetTimeData * resetTimeData));
            return resetTimeData * Math.Sqrt(sqrtData) / gain;
        }

        /// <summary>
        /// Calculate reset time for the drive controller
        /// </summary>
        /// <param name="data">Frequency response of the controller</param>
        /// <param name="desiredPhaseMargin">desired phase margin</param>
        /// <param name="desiredCrossOverFreq">desired crossover frequency</param>
        /// <param name="actualFeedbackFilterTime">actual feedback filter time</param>
        /// <returns>designed reset time</returns>
        public double CalculateResetTime(AnalysisResultPrbs data, double desiredPhaseMargin, double desiredCrossOverFreq, double actualFeedbackFilterTime)
        {
            double desiredCrossOverFreqRadS;
            double filterTime;
            double phase = 0;

            desiredCrossOverFreqRadS = 2 * Math.PI * desiredCrossOverFreq;

            // Get phase at crossover frequency
            for (int i = 1; i < data.Frequency.Length; i++)
            {
                if (data.Frequency[i] > desiredCrossOverFreq)
                {
                    double magdiff = data.Frequency[i] - data.Frequency[i - 1];
                    double phasediff = data.Phase[i] - data.Phase[i - 1];
                    double phasegrad = phasediff / magdiff;

                    double diff = (desiredCrossOverFreq - data.Frequency[i - 1]) * phasegrad;
                    phase = data.Phase[i - 1] + diff;
                    break;
                }
            }

            // The feedback filter's phase lag at the crossover frequency, atan(ωc·Tf), is
            // converted to degrees.
            filterTime = Math.Atan(desiredCrossOverFreqRadS * actualFeedbackFilterTime) * 180 / Math.PI;
            // The phase the controller must add follows from the target margin, the plant phase
            // and the filter lag; for example margin 60, plant phase −150 and no filter give 60 −
            // 180 + 150 = 30 degrees.
            phase = desiredPhaseMargin - 180 - phase + filterTime;

            // Continuing the example at 10 Hz: ωc ≈ 62.83 and tan(30°) ≈ 0.577, so resetTimeCalc ≈
            // −36.3 and the returned reset time is about 0.0276.
            double resetTimeCalc = -desiredCrossOverFreqRadS * Math.Tan(phase * Math.PI / 180);

            double returnValue;

            // The absolute value makes the reset time positive whichever sign the tangent has.
            if (resetTimeCalc != 0)
            {
                returnValue = 1 / Math.Abs(resetTimeCalc);
            }
            else
            {
                // A zero tangent would mean division by zero, so the fixed value 1000 is returned
                // instead.
                returnValue = 1000;
            }

            return returnValue;
        }

        /// <summary>
        /// Calculate timelag
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string GetMaxVerschliffzeit(AnalysisResultPrbs data)
        {
            // Starting at 0 means only negative amplitudes are considered; if none exist the
            // method returns "0".
            double maxresonanzamplitude = 0;
            double maxresonanzamplitudefrequenz = 0;

            // The last point is never examined.
            for (int i = 0; i < data.Frequency.Length - 1; i++)
            {
                //Negativsten Amplitudenwert finden
                if (data.Amplitude[i] < maxresonanzamplitude)
                {
                    //Dann den zugehrigen Frequenzwert finden
                    maxresonanzamplitude = data.Amplitude[i];
                    // The reciprocal of the frequency at the lowest amplitude so far is rounded to
                    // three decimals; for example 250 Hz gives 0.004.
                    maxresonanzamplitudefrequenz = Math.Round(1 / data.Frequency[i], 3);
                }
            }
            return maxresonanzamplitudefrequenz.ToString();
        }

        /// <summary>
        /// Returns the frequency of the point just before the first point whose phase minus
        /// desiredPhaseMargin drops below −180, or 0 if no such point exists.
        /// </summary>
        public double ActualPhaseMargin(AnalysisResultPrbs data, int desiredPhaseMargin)
        {
            double grenzfrequenz = 0;

            // The bound Length - 2 keeps Phase[i + 1] in range while leaving the last point
            // unchecked.
            for (int i = 0; i < data.Frequency.Length - 2; i++)
            {
                // Example: with margin 45, a phase of −140 gives −185 < −180, so the frequency of
                // the previous point is returned.
                if ((data.Phase[i + 1] - desiredPhaseMargin) < -180)
                {
                    grenzfrequenz = data.Frequency[i];
                    break;
                }
            }
            
            return grenzfrequenz;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Executes a single pass of PRBS sequence.
        /// Excitating signal will be generated by drive controller
        /// </summary>
        /// <param name="passNo">a pass number from 1-5</param>
        /// <param name="kindOfAnalysis">kind of analysis</param>
        /// <param name="mfeLowOrLong">0 if low kind, else 1</param>
        /// <returns>true, if the scope trigger was not detected or the drive reported an error, else false</returns>
        private bool StagePrbsSinglePass(int passNo, int kindOfAnalysis, int kindOfExitation, int mfeLowOrLong, int mfePrbsWithDCBrake)
        {
            // Returns true when the scope did not finish within the time limit or the drive
            // reported an error; in both cases the excitation is still stopped and the data still
            // stored.
            Tracer.EnterMethod();
            bool triggerMissing = false;
            bool ErrorActive = false;

            Tracer.Debug("Starting pass {0}...", passNo);
            // start prbs generation
            Device.PrbsStart(passNo, kindOfAnalysis, mfeLowOrLong);
            // start scope
            if (kindOfExitation == 1)//Single PRBS with MFE
            {
                // In MFE mode the scope is armed first and the controller is enabled 500 ms later,
                // so recording already runs when the excitation begins.
                Tracer.Debug("Starting scope...");
                Device.ScopeStart();
                
                // brief delay before enabling controller, workaround for unexpected sequence errors in the drive
                Tracer.Debug("Waiting before scope start...");
                System.Threading.Thread.Sleep(500);
                Device.SetControllerInhibit(false);
            }
            else //klassic multipass PRBS
            {
                // brief delay before enabling controller, workaround for unexpected sequence errors in the drive
                Device.SetControllerInhibit(false);
                // In classic mode the controller is enabled first and the scope starts after 1000
                // ms.
                Tracer.Debug("Waiting before scope start...");
                System.Threading.Thread.Sleep(1000);
                Tracer.Debug("Starting scope...");
                Device.ScopeStart();
            }
            // wait until scope is done
            DateTime now = DateTime.Now;
            // The loop polls every 100 ms and ends when the scope is no longer active, the time
            // limit is exceeded or the drive reports an error.
            DateTime then = now;
            do
            {
                Tracer.Debug("Waiting for scope to finish...");
                System.Threading.Thread.Sleep(100);

                then = DateTime.Now;
                TimeSpan diff = then - now;
                // Truncating to whole seconds means the limit trips only once 11 full seconds have
                // passed.
                int passedTimeInSec = (int)diff.TotalSeconds;
                if (passedTimeInSec > 10) //Wait before scope trigger is seen in curve data
                {
                    // Stopping the scope and setting triggerMissing ends the loop on this
                    // iteration.
                    Device.ScopeStop();
                    triggerMissing = true;
                }

                // The error flag is read on every poll, so a drive error stops recording within
                // about 100 ms.
                ErrorActive = Device.GetErrorActive();
                if (ErrorActive)
                    Device.ScopeStop();

            }
            while (Device.ScopeActive() && !triggerMissing && !ErrorActive);

            // The message boxes are modal and block this thread until the user closes them, so the
            // cleanup below waits for that.
            if (triggerMissing)
                MessageBox.Show(Resources.TriggerNichtErkannt);
            if (ErrorActive)
                MessageBox.Show(Resources.ErrorStopMeasurement);

            Tracer.Debug("Stopping PRBS pass {0}...", passNo);

            // mfePrbsWithDCBrake 1 applies the DC brake for 2 seconds before the excitation stops.
            if (mfePrbsWithDCBrake == 1) //Automatically enables and disables DC-Brake
                WeBrakeForNobody(2.0f);

            // stop prbs generation
            Device.PrbsStop();
            // The controller is inhibited and the method waits for standstill before the data is
            // read back and the next pass may start.
            DriveHalt();
            // Data is stored before the final ScopeStop, under this pass number and analysis kind,
            // so AnalysePrbsData can read it later.
            Tracer.Debug("Storing scope data...");
            // store scope data into addin memory
            Device.StoreScopeData(Stages.Prbs, passNo, kindOfAnalysis, kindOfExitation);
            Tracer.Debug("Stopping scope...");
            // scope is done, so stop it now
            Device.ScopeStop();

            Tracer.LeaveMethod();
            // Either cause counts as a failed pass, and BeginPrbsSequence then skips any remaining
            // passes.
            return triggerMissing || ErrorActive;
        }
        
        /// <summary>
        /// Estimate whether the motor is moving for PRBS sequence generation
        /// This method synchronously waits until the drive stopped.         
        /// </summary>
        private void DriveHalt()
        {
            // Called before the first pass and after each pass, so every excitation starts and
            // ends with the motor at rest.
            Tracer.EnterMethod();

            // Inhibiting first lets the motor coast down; the loop below then waits for the speed
            // to fall under the threshold.
            Device.SetControllerInhibit(true);

            // Wait until the drive has stopped (i.e. less than 5 rpm)
            while (DriveIsMoving())
            {
                Tracer.Debug("Drive has not stopped yet. Waiting...");
                // The loop polls every 10 ms for as long as DriveIsMoving reports motion and has
                // no other exit condition.
                System.Threading.Thread.Sleep(10);
            }

            Tracer.LeaveMethod();
        }

        /// <summary>
        /// Estimate whether the motor is moving for PRBS sequence generation.
        /// </summary>
        private bool DriveIsMoving()
        {
            // Speed is read as whole rpm and its absolute value is compared, so both directions
            // count the same.
            int actualSpeed = Device.GetActualSpeedRPM();
            // Example: 4 rpm or −4 rpm counts as stopped, while 5 rpm or −5 rpm counts as moving.
            bool isMoving = Math.Abs(actualSpeed) >= 5; // 5 rpm
            return isMoving;
        }

        /// <summary>
        /// This Method enables the DC-Brake for the given time in seconds and disables it afterwards.
        /// It uses absolute time values
        /// </summary>
        public void WeBrakeForNobody(float time) 
        {
            bool Inhibited = false;
            double brakeCurrent_Old = 0.0d;
            double ratCurrent = 0.0d;
            // The motor control value decides whether the brake current must be overridden; only
            // the value 2 changes and later restores it.
            int current_limit_source = Device.GetMotorCtrl();


            // The previous brake current is saved before being replaced by the motor's rated
            // current and is written back after braking.
            if (current_limit_source==2) //For source setpoints 
            {
                brakeCurrent_Old = Device.GetBrakeCurrent(); //Get current brake current
                ratCurrent = Device.GetNennstrom(); //Get motor nominal current
                Device.SetBrakeCurrent(ratCurrent); //Set brake current to nominal current
            }
            
            // The brake is activated before the controller is enabled, so the controller never
            // runs without the brake during this step.
            Device.Activate_DC_ShortCut_Brake(true); //Start DC-Brake

            // The controller is enabled only if it was inhibited, and Inhibited records that so
            // the same state can be restored afterwards.
            if (Device.GetControllerInhibit())
            {
                Device.SetControllerInhibit(false); //Enable controller
                Inhibited = true;
            }

            // The time in seconds is converted to milliseconds; for example 2.0f gives a 2000 ms
            // sleep.
            int t = Convert.ToInt32(time*1000);
            System.Threading.Thread.Sleep(t); //Wait for DC-Brake action
           
            Device.Activate_DC_ShortCut_Brake(false); //Disable DC-Brake

            // The brake current is restored only on the same condition under which it was changed
            // above.
            if (current_limit_source == 2) 
            {
                Device.SetBrakeCurrent(brakeCurrent_Old); //Reset brake current to old value
            }

            // Re-inhibiting only when this method enabled the controller leaves a controller that
            // was already enabled as it was.
            if (Inhibited)
            {
                Device.SetControllerInhibit(true); //Disable controller
            }
        }

        #region Events Handling

        /// <summary>
        /// Raises the ProzessChanged event informing the Host about the Progress
        /// </summary>
        /// <param name="activeStage">the actual stage/param</param>
        /// <param name="stageProgress">The progress of the actual stage (from 0-100)</param>
        private void OnProgressChanged(Stages activeStage, int stageProgress)
        {
            // Nothing happens when no handler is subscribed, so progress reports are optional for
            // the host.
            if (ProgressChanged != null)
                ProgressChanged(this, new ProgressReportEventArgs(activeStage, stageProgress));
        }

        /// <summary>
        /// Aktualisiert die Fortschrittsleiste anhand der Analysierungsart
        /// </summary>
        /// <param name="kindOfAnalysis">
        /// 0: Analyse des Drehmoments (torque)
        /// 1: Analyse des Stroms (current)
        /// 2: Analyse der Drehzahl (speed)
        /// 3: Analyse der Lage (position)
        /// </param>
        /// <param name="fortschritt">Aktueller Fortschritt der Analyse [%] (0-100)</param>
        private void Fortschritt(int kindOfAnalysis, int fortschritt)
        {
            // Maps each kind of analysis to its own progress stage; any unknown value reports
            // under the torque stage Stages.Prbs.
            switch (kindOfAnalysis)
            {
                case (int)KindOfAnalysis.Torque: //Torque
                    OnProgressChanged(Stages.Prbs, fortschritt);
                    break;
                case (int)KindOfAnalysis.Current: //Current
                    OnProgressChanged(Stages.Prbs_Current, fortschritt);
                    break;
                case (int)KindOfAnalysis.Speed: //Speed
                    OnProgressChanged(Stages.Prbs_Speed, fortschritt);
                    break;
                case (int)KindOfAnalysis.Position: //Position
                    OnProgressChanged(Stages.Prbs_Position, fortschritt);
                    break;
                default:
                    OnProgressChanged(Stages.Prbs, fortschritt);
                    break;
            }
        }

        #endregion
        #endregion
    }
}
