/*
 * Runs frequency-response measurements on a drive through the Device property, then turns the
 * recorded scope data into Bode values (gain in dB and phase per frequency) and derives controller
 * settings from them. BeginPrbsSequence halts the drive, backs up parameters, configures the scope
 * and runs either one MFE pass or up to five PRBS passes through StagePrbsSinglePass, which leaves
 * each recording on the device. Cleanup stops excitation and scope, inhibits the controller and
 * restores the backup. AnalysePrbsData takes the stored PrbsScopeData, normalizes each signal pair
 * to rated values and runs it through an FFT. It packages the result with controller settings read
 * from the device, which CalculateGain and CalculateResetTime then read back by interpolating at a
 * desired cross-over frequency. Progress goes out through ProgressChanged, tagged with a stage
 * chosen by kindOfAnalysis.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Engineering;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Exceptions;
using LoadIdentificationAddIn.Interfaces;
using LoadIdentificationAddIn.Properties;
using LoadIdentificationAddIn.Tools;

namespace LoadIdentificationAddIn.Manager
{
    /// <summary>
    /// Every hardware access goes through Device, which is never checked for null, so it must be
    /// assigned before any method other than the constructor is called.
    /// </summary>
    public class PrbsManageri900 : IPrbsManager
    {
        #region Private members

        /// <summary>
        /// Set once in the constructor; used for debug messages and method enter/leave tracing.
        /// </summary>
        private ITracing Tracer;
        /// <summary>
        /// Scope sample count for PRBS and for two of the three MFE modes. AnalyseDataMFE also
        /// compares FFT bin counts against it to decide between consecutive bins and lookup through
        /// Constants.Frequenzvektor.
        /// </summary>
        private const int MaxSampleCount = 2048;
        /// <summary>
        /// Used only for the MFE mode selected by mfeLowOrLong == 1000.
        /// </summary>
        private const int MaxSampleCountMfe = 65536;
        #endregion

        #region Public members

        public PrbsManageri900()
        {
            // The tracer is bound to this instance before anything else so that constructor
            // tracing already works.
            Tracer = SystemManager.GetTracing(this);
            Tracer.EnterMethod();
            Tracer.LeaveMethod();
        }

        /// <summary>
        /// No default value; the caller must set it before starting a measurement or analysis.
        /// </summary>
        public IIdentificationDevice Device
        {
            get;
            set;
        }

        /// <summary>
        /// Called when each stage has progressed a step.
        /// </summary>
        public event ProgressReportEventHandler ProgressChanged;


        /// <summary>
        /// Starts the PRBS sequence, the scope data of every pass is stored on the device.
        /// </summary>
        /// <param name="amplitude">Amplitude of the PRBS pulse</param>
        public void BeginPrbsSequence(float amplitude, int kindOfAnalysis, int kindOfExitation, int mfeLowOrLong, int mfePrbsWithDCBrake)
        {
            // stagePassed starts false, so any exception swallowed by the catch below leaves it
            // false and makes the finally block throw StageFailureException.
            bool stagePassed = false;
            bool scopeTimeExceeded = false;
            // Only the MFE branch can set this to false, through SetScopeInternParams; the PRBS
            // branch never changes it.
            bool controlParamsApplyPossible = true;
            try
            {
                // Reports 10 % under the stage that Fortschritt picks for kindOfAnalysis.
                Fortschritt(kindOfAnalysis, 10);
                // The drive is inhibited and speed falls below 5 rpm before the backup is made, so
                // the backup is taken with the drive at rest.
                DriveHalt();
                Tracer.Debug("Creating backup...");
                // Made before any scope or excitation parameter is written; PrbsBackupApply in the
                // finally block writes it back.
                Device.PrbsBackupMake();
                Device.SetTargetVelocity(0);

                // Defaults: trigger on channel 1 at level 0. Position analysis (3) switches to
                // channel 3 at level 10; MFE overrides both again below.
                int triggerChannel = 1;
                int triggerLevel = 0;
                if (kindOfAnalysis == 3)
                {
                    triggerChannel = 3;
                    triggerLevel = 10;
                }

                //Scope settings for speed healthy and torque healthy precondition planned PRBS measurement
                ScopeSettings scopeSettings = new ScopeSettings
                {
                    SampleRate = 1000.0,
                    SampleCount = MaxSampleCount,
                    TriggerMode = 1,
                    TriggerChannel = triggerChannel,
                    TriggerLevel = triggerLevel,
                    TriggerDelay = 0
                };

                //MFE excitation active?
                if (kindOfExitation == 1)
                {
                    // MFE triggers on channel 3 at level 1. The third variable handed to
                    // SetScopeInternParams in every case below is the mfe_trigger variable.
                    scopeSettings.TriggerChannel = 3;
                    scopeSettings.TriggerLevel = 1;

                    // If SampleRate is a sample period in microseconds, as AnalysePrbsData treats
                    // it, then mode 1 records 2000 × 2048 = 4.096 s. Mode 1000 records 62.5 ×
                    // 65536 = 4.096 s, and every other value records 62.5 × 2048 = 128 ms.
                    if (mfeLowOrLong == 1) //MFE long opt
                    {
                        scopeSettings.SampleRate = 2000.0;  //100ms MFE
                        scopeSettings.SampleCount = MaxSampleCount;
                    }
                    else if (mfeLowOrLong == 1000) //MFE long
                    {
                        scopeSettings.SampleRate = 62.5;  //1024ms MFE
                        scopeSettings.SampleCount = MaxSampleCountMfe;
                    }
                    else //MFE short
                    {
                        scopeSettings.SampleRate = 62.5;  //32ms MFE
                        scopeSettings.SampleCount = MaxSampleCount;
                    }

                    //Scope settings for test measurement MFE with amplitude throughput
                    switch (kindOfAnalysis)
                    {
                        // Unknown kindOfAnalysis values fall back to the torque/speed pair used
                        // for 0. Device variables are selected by name strings here, unlike the
                        // ChannelTypes used in the PRBS branch.
                        case 0:
                        default:
                            controlParamsApplyPossible = Device.SetScopeInternParams(scopeSettings, "A.pmtask04->s32_TorqueSetPoint", "A.pmtask16->s32_n_ist", "A.pmtask04->s32_mfe_trigger");
                            break;
                        case 1:
                            controlParamsApplyPossible = Device.SetScopeInternParams(scopeSettings, "A.pmtask16->s32_isq_soll_filt", "A.pmtask16->s32_isq", "A.pmtask04->s32_mfe_trigger");
                            break;
                        case 2:
                            controlParamsApplyPossible = Device.SetScopeInternParams(scopeSettings, "A.pmtask04->s32_n_soll_filt1", "A.pmtask04->s32_n_ist", "A.pmtask04->s32_mfe_trigger");
                            break;
                        case 3:
                            controlParamsApplyPossible = Device.SetScopeInternParams(scopeSettings, "A.pmtask04->s32_PosDemVal_CiA402", "A.pmtask04->s32_PosActVal_CiA402_TP", "A.pmtask04->s32_mfe_trigger");
                            break;
                    }

                    // Progress 40 is reported before the compatibility result is checked, so a
                    // failing run still shows it.
                    Fortschritt(kindOfAnalysis, 40);
                    if (!controlParamsApplyPossible)
                    {
                        // aborting
                        Tracer.Debug("SW not compatible to MFE.");
                        // This exception is caught by the catch below, traced and swallowed. The
                        // caller then receives the StageFailureException thrown from the finally
                        // block, with its own message.
                        throw new StageFailureException("PRBS/MFE stage failed!");
                    }

                    Tracer.Debug("Setting MFE parameters...");
                    // MFE uses pass number 1 both for the parameters and for the single measured
                    // pass.
                    int prbspassNo = 1;
                    Device.SetPrbsParams(prbspassNo, amplitude, kindOfAnalysis);

                    // MFE is switched on only for the duration of the pass and switched off again
                    // at 142 on the normal path.
                    Device.ActivateMFE(1);

                    //fast mfes
                    scopeTimeExceeded = StagePrbsSinglePass(prbspassNo, kindOfAnalysis, kindOfExitation, mfeLowOrLong, mfePrbsWithDCBrake);

                    Fortschritt(kindOfAnalysis, 80);

                    Device.ActivateMFE(0);
                }
                else //original PRBS excitation active
                {
                    //round one
                    {
                        // Switches MFE off before the classic PRBS setup, whatever state an
                        // earlier run left.
                        Device.ActivateMFE(0);

                        //Scope settings for test measurement PRBS amplitude throughput
                        switch (kindOfAnalysis)
                        {
                            case 0:
                            default:
                                // Each case records a setpoint/actual pair; only position analysis
                                // fills the third channel, with the torque setpoint, and the
                                // others leave it inactive.
                                Device.SetScopeParams(scopeSettings, ChannelTypes.MotorTorqueSetpoint, ChannelTypes.MotorSpeedActual, ChannelTypes.Inactive);     //MFE CHS000745
                                break;
                            case 1:
                                Device.SetScopeParams(scopeSettings, ChannelTypes.Q_CurrentSet, ChannelTypes.Q_CurrentAct, ChannelTypes.Inactive);     //MFE CHS000745
                                break;
                            case 2:
                                Device.SetScopeParams(scopeSettings, ChannelTypes.MotorSpeedSetPoint, ChannelTypes.MotorSpeedActual, ChannelTypes.Inactive);     //MFE CHS000745
                                break;
                            case 3:
                                Device.SetScopeParams(scopeSettings, ChannelTypes.MotorPositionSetPoint, ChannelTypes.MotorPositionActual, ChannelTypes.ChannelTorqueSetpointProz);     //MFE CHS000745
                                break;
                        }

                        Tracer.Debug("Setting PRBS parameters...");
                        // Parameters are written once with pass number 3. The passes below run as
                        // 1 to 5, each handing its own number to PrbsStart and StoreScopeData,
                        // with mfeLowOrLong fixed at 0.
                        int prbspassNo = 3;
                        Device.SetPrbsParams(prbspassNo, amplitude, kindOfAnalysis);
                        scopeTimeExceeded = StagePrbsSinglePass(1, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);     //MFE CHS000745
                        Fortschritt(kindOfAnalysis, 20);
                        // Each later pass runs only while no earlier one timed out or failed, so
                        // the |= acts as a plain assignment. Progress still steps 20, 40, 60, 80,
                        // 90 even when passes are skipped.
                        if (!scopeTimeExceeded)
                            scopeTimeExceeded |= StagePrbsSinglePass(2, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);     //MFE CHS000745
                        Fortschritt(kindOfAnalysis, 40);
                        if (!scopeTimeExceeded)
                            scopeTimeExceeded |= StagePrbsSinglePass(3, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);     //MFE CHS000745
                        Fortschritt(kindOfAnalysis, 60);
                        if (!scopeTimeExceeded)
                            scopeTimeExceeded |= StagePrbsSinglePass(4, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);     //MFE CHS000745
                        Fortschritt(kindOfAnalysis, 80);
                        if (!scopeTimeExceeded)
                            scopeTimeExceeded |= StagePrbsSinglePass(5, kindOfAnalysis, kindOfExitation, 0, mfePrbsWithDCBrake);     //MFE CHS000745
                        Fortschritt(kindOfAnalysis, 90);
                    }
                }
                // Reached only without an exception; one timed-out or failed pass is enough to
                // fail the stage.
                stagePassed = !scopeTimeExceeded;
            }
            catch (Exception ex)
            {
                // These exception types are traced and turned into a failed stage. Any other is
                // rethrown, but because stagePassed is still false, the StageFailureException
                // thrown in the finally block replaces it for the caller.
                if (ex is ParamReadException || ex is ParamWriteException || ex is FileReadException || ex is StageFailureException || ex is ThreadAbortException)
                {
                    Tracer.Exception(ex);
                    stagePassed = false;
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Cleanup errors are swallowed so that the drive stop, inhibit and backup restore
                // are each attempted without hiding the original outcome. A failure in one call
                // does not skip the calls after it.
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
                    // Runs after excitation and scope are stopped, so the drive is inhibited
                    // before the backup is written back.
                    Device.SetControllerInhibit(true);
                }
                catch
                {
                }
                try
                {
                    // Restores the parameters saved at 61; it runs even when the stage failed.
                    Device.PrbsBackupApply();
                }
                catch
                {
                }
                // Throwing here skips Tracer.LeaveMethod, so leave-tracing only appears for passed
                // stages.
                if (!stagePassed)
                    throw new StageFailureException("PRBS stage failed!");
                Tracer.LeaveMethod();
            }
        }

        /// <summary>
        /// Calculates the Bode plot info based on the PrbsScopeData data given.
        /// </summary>
        /// <param name="data">Scope data</param>
        /// <returns>Bode plot values</returns>
        public AnalysisResultPrbs AnalysePrbsData(PrbsScopeData data, int kindOfAnalysis, int kindOfExitation, int mfeLowOrLong)
        {
            // The number of samples comes from the setpoint channel of pass 0 for the chosen
            // analysis, so data must hold at least one pass with that channel filled.
            int numValues;
            switch (kindOfAnalysis)
            {
                case 0:
                    numValues = data.Passes[0].TorqueSetpoint.Length;
                    break;
                case 1:
                    numValues = data.Passes[0].Q_CurrentSet.Length;
                    break;
                case 2:
                    numValues = data.Passes[0].MotorSpeedSetpoint.Length;
                    break;
                case 3:
                    numValues = data.Passes[0].MotorPositionSetpoint.Length;
                    break;
                default:
                    numValues = data.Passes[0].TorqueSetpoint.Length;
                    break;
            }
            // Rated torque, speed and current are the normalization bases for the FFT inputs. The
            // other values read here are copied into the result unchanged.
            double motorDataMaximumTorque = Device.GetRatedTorque();
            double motorDataMaximumSpeed = Device.GetRatedSpeedRPM();
            double motorDataReferenceCurrent = Device.GetRatedCurrent();
            double prbsDataPrbsAmplitude = Device.GetExcitationAmplitude();
            double prbsDataPrbsOffset = Device.GetExcitationOffset();
            string chopFrequency = Device.GetFchop();
            double vpn = Device.GetVpN();
            double tnn = Device.GetTnN();
            double tvn = Device.GetTvN();
            double tfiltn = Device.GetTfiltN();

            double vpi = Device.GetVpI();
            double tni = Device.GetTnI();

            double vpp = Device.GetVpP();

            // Arrays hold half the sample count, matching the FFT bins. For example, 2048 samples
            // give 1024 entries, and the frequency formulas below use 2 × bin count as the sample
            // count.
            numValues /= 2;

            double[] amplitudeValues = new double[numValues];
            double[] phaseValues = new double[numValues];
            double[] frequencyValues = new double[numValues];
            if (kindOfExitation == 1)
            {
                // Only the first 256 frequency points are evaluated and shown for MFE, so the
                // arrays need at least 256 entries, i.e. at least 512 recorded samples.
                int sampleValuesAmount = 256;
                double sampleRate;
                // Sample period in µs per mode: mode 1 uses 2000, and mode 0, mode 1000 and any
                // other value share 62.5, matching the scope settings in BeginPrbsSequence.
                if (mfeLowOrLong == 0)
                {
                    sampleRate = 62.5;  //µs
                }
                else if (mfeLowOrLong == 1)
                {
                    sampleRate = 2000.0;  //µs
                }
                else
                {
                    sampleRate = 62.5;  //µs
                }
                // Fills only indices 0–255 of the three arrays; the rest stay 0 and are not copied
                // below.
                AnalyseDataMFE(data, amplitudeValues, phaseValues, frequencyValues, motorDataMaximumTorque, motorDataMaximumSpeed, motorDataReferenceCurrent, sampleValuesAmount, kindOfAnalysis, sampleRate);

                double[] displayamplitudeValues = new double[sampleValuesAmount];
                double[] displayphaseValues = new double[sampleValuesAmount];
                double[] displayfrequencyValues = new double[sampleValuesAmount];

                for (int j = 0; j < sampleValuesAmount; j++)
                {
                    displayamplitudeValues[j] = amplitudeValues[j];
                    displayphaseValues[j] = phaseValues[j];
                    displayfrequencyValues[j] = frequencyValues[j];
                }

                // Smoothing mode 0 is used for MFE, mode 1 for PRBS at 374–375.
                displayphaseValues = SignalTransformation.Smooth(displayphaseValues, 0);
                displayamplitudeValues = SignalTransformation.Smooth(displayamplitudeValues, 0);

                // Converts the period to seconds for the time axis, e.g. 62.5 / 1,000,000 =
                // 0.0000625 s per sample.
                PrbsScopeData values = CreateTimingInfo(data, sampleRate / 1000000.0, kindOfAnalysis, kindOfExitation);

                AnalysisResultPrbs result = new AnalysisResultPrbs
                {
                    Amplitude = displayamplitudeValues,
                    Frequency = displayfrequencyValues,
                    Phase = displayphaseValues,
                    SampleTime = sampleRate,
                    KindOfPlant = kindOfAnalysis,
                    KindOfExcitation = kindOfExitation,
                    N_rated = motorDataMaximumSpeed,
                    M_rated = motorDataMaximumTorque,
                    M_excitation = prbsDataPrbsAmplitude,
                    M_offset = prbsDataPrbsOffset,
                    Fchop = chopFrequency,
                    Vp_Pos = vpp,
                    Vp_Drz = vpn,
                    Tn_Drz = tnn,
                    Tv_Drz = tvn,
                    Tfilt = tfiltn,
                    Vp_Cur = vpi,
                    Tn_Cur = tni,
                    ScopeDataValue = data,
                    ScopeDataTime = values
                };
                return result;
            }
            else
            {
                // Splits a budget of 300 strongest bins across passes with integer division: 5
                // passes give 60 bins each, 1 pass gives 300, and more than 300 passes give 0.
                int samplesToEvaluateAfterSorting = 300 / data.Passes.Length;

                AnalyseData(data, amplitudeValues, phaseValues, frequencyValues, motorDataMaximumTorque, motorDataMaximumSpeed, motorDataReferenceCurrent , samplesToEvaluateAfterSorting, kindOfAnalysis);
                
                // Bins never picked by AnalyseData keep amplitude 0 and are dropped here. A bin
                // whose averaged gain is exactly 0 dB is dropped as well.
                int NumberOfFinalValues = 0;

                for (int j = 0; j < amplitudeValues.Length; j++)
                {
                    if (amplitudeValues[j] != 0) NumberOfFinalValues++;
                }
                double[] displayamplitudeValues = new double[NumberOfFinalValues];
                double[] displayphaseValues = new double[NumberOfFinalValues];
                double[] displayfrequencyValues = new double[NumberOfFinalValues];

                int k = 0;
                // The loop stops as soon as k reaches the count, so j never runs past the last
                // nonzero entry.
                for (int j = 0; k < NumberOfFinalValues; j++)
                {
                    if (amplitudeValues[j] != 0)
                    {
                        displayamplitudeValues[k] = amplitudeValues[j];
                        displayphaseValues[k] = phaseValues[j];
                        displayfrequencyValues[k] = frequencyValues[j];
                        k++;
                    }
                }

                displayphaseValues = SignalTransformation.Smooth(displayphaseValues, 1);
                displayamplitudeValues = SignalTransformation.Smooth(displayamplitudeValues, 1);

                // PRBS uses 0.001 s per sample, consistent with the SampleTime of 1000.0 µs
                // reported in the result.
                PrbsScopeData values = CreateTimingInfo(data, 0.001, kindOfAnalysis, kindOfExitation);

                AnalysisResultPrbs result = new AnalysisResultPrbs
                {
                    Amplitude = displayamplitudeValues,
                    Frequency = displayfrequencyValues,
                    Phase = displayphaseValues,
                    SampleTime = 1000.0,
                    KindOfPlant = kindOfAnalysis,
                    KindOfExcitation = kindOfExitation,
                    N_rated = motorDataMaximumSpeed,
                    M_rated = motorDataMaximumTorque,
                    M_excitation = prbsDataPrbsAmplitude,
                    M_offset = prbsDataPrbsOffset,
                    Fchop = chopFrequency,
                    Vp_Pos = vpp,
                    Vp_Drz = vpn,
                    Tn_Drz = tnn,
                    Tv_Drz = tvn,
                    Tfilt = tfiltn,
                    Vp_Cur = vpi,
                    Tn_Cur = tni,
                    ScopeDataValue = data,
                    ScopeDataTime = values
                };
                return result;
            }
        }

        /// <summary>
        /// Calculates the Bode plot info based on the PrbsScopeData data given.
        /// </summary>
        /// <param name="data">Scope data</param>
        /// <param name="amplitudeValues">Resulting amplitude values</param>
        /// <param name="phaseValues">Resulting phase values</param>
        /// <param name="frequencyValues">Resulting frequency values</param>
        private void AnalyseDataMFE(PrbsScopeData data, double[] amplitudeValues, double[] phaseValues, double[] frequencyValues, double ratedTorque, double ratedSpeed, double ratedCurrent, int samplesToEvaluate, int kindOfAnalysis, double sampleRate)
        {
            // Uses only pass 0, since MFE records a single pass.
            double[] inputValues;
            double[] outputValues;
            int numPoints = 0;

            switch (kindOfAnalysis)
            {
                case 0:
                default:
                    inputValues = AbsoluteToRelativeValues(data.Passes[0].TorqueSetpoint, ratedTorque);
                    outputValues = AbsoluteToRelativeValues(data.Passes[0].MotorSpeedActual, ratedSpeed);
                    break;
                case 1:
                    inputValues = AbsoluteToRelativeValues(data.Passes[0].Q_CurrentSet, ratedCurrent);
                    outputValues = AbsoluteToRelativeValues(data.Passes[0].Q_CurrentAct, ratedCurrent);
                    break;
                case 2:
                    inputValues = AbsoluteToRelativeValues(data.Passes[0].MotorSpeedSetpoint, ratedSpeed);
                    outputValues = AbsoluteToRelativeValues(data.Passes[0].MotorSpeedActual, ratedSpeed);
                    break;
                case 3:
                    // Position signals are made zero-based by subtracting the setpoint mean from
                    // both setpoint and actual. Using one mean for both keeps their difference
                    // intact before dividing by 6.28.
                    double sum = 0;
                    for (int i = 0; i < data.Passes[0].MotorPositionSetpoint.Length; i++)
                    {
                        sum = sum + data.Passes[0].MotorPositionSetpoint[i];
                    }
                    double averageValue = sum / data.Passes[0].MotorPositionSetpoint.Length;
                    double[] zeroBasedMotorPositionSetpointPresent = new double[data.Passes[0].MotorPositionSetpoint.Length];
                    double[] zeroBasedMotorPositionActualPresent = new double[data.Passes[0].MotorPositionSetpoint.Length];
                    for (int i = 0; i < data.Passes[0].MotorPositionSetpoint.Length; i++)
                    {
                        zeroBasedMotorPositionSetpointPresent[i] = data.Passes[0].MotorPositionSetpoint[i] - averageValue;
                        zeroBasedMotorPositionActualPresent[i] = data.Passes[0].MotorPositionActual[i] - averageValue;
                    }
                    inputValues = AbsoluteToRelativeValues(zeroBasedMotorPositionSetpointPresent, 6.28);
                    outputValues = AbsoluteToRelativeValues(zeroBasedMotorPositionActualPresent, 6.28);
                    break;
            }

            // No window is applied here, unlike AnalyseData, which applies a Von Hann window
            // before its FFT.
            FourierResult inputFourier = FourierAnalysis.AnalyseFast(inputValues);
            FourierResult outputFourier = FourierAnalysis.AnalyseFast(outputValues);

            numPoints = inputFourier.AbsoluteValues.Length;
            // Divides Frequenzvektor entries to get a bin index, e.g. 10 / 0.244140625 = 40.96,
            // which Convert.ToInt32 rounds to 41.
            double PI_TS = 244140625.0 / 1000000000.0;  //0.244140625

            for (int i = 0; i < samplesToEvaluate; i++)
            {
                double inputAbsolute;
                double outputAbsolute;
                double inputPhase;
                double outputPhase;
                // With fewer than 2048 bins (2048 samples give 1024), bins 1 to 256 are taken in
                // order, skipping the DC bin 0. Larger recordings, such as 65536 samples giving
                // 32768 bins, are sampled at the frequencies listed in Constants.Frequenzvektor.
                if (numPoints < MaxSampleCount)
                {
                    inputAbsolute = inputFourier.AbsoluteValues[i + 1];
                    outputAbsolute = outputFourier.AbsoluteValues[i + 1];
                    inputPhase = inputFourier.Phasing[i + 1];
                    outputPhase = outputFourier.Phasing[i + 1];
                    // With 62.5 µs and 1024 bins, each step is 1,000,000 / 62.5 / 2048 = 7.8125
                    // Hz. With 2000 µs it is 500 / 2048 = 0.244140625 Hz.
                    frequencyValues[i] = (i + 1) * 1000000.0 / sampleRate / (2.0 * numPoints);
                }
                else
                {
                    double Index = Constants.Frequenzvektor[i] / PI_TS;
                    int IndexVal = System.Convert.ToInt32(Index);
                    inputAbsolute = inputFourier.AbsoluteValues[IndexVal];
                    outputAbsolute = outputFourier.AbsoluteValues[IndexVal];
                    inputPhase = inputFourier.Phasing[IndexVal];
                    outputPhase = outputFourier.Phasing[IndexVal];
                    frequencyValues[i] = Constants.Frequenzvektor[i];
                }
                // Output-to-input magnitude ratio in dB: an output twice the input gives
                // 20·log10(2) ≈ 6.02 dB. A zero input bin yields positive infinity.
                amplitudeValues[i] = 20.0 * Math.Log10((double)(outputAbsolute / inputAbsolute));
                phaseValues[i] = Fitting.CalculatePhase(inputPhase, outputPhase);
            }
        }

        /// <summary>
        /// Calculates the Bode plot info based on the PrbsScopeData data given.
        /// </summary>
        /// <param name="data">Scope data</param>
        /// <param name="amplitudeValues">Resulting amplitude values</param>
        /// <param name="phaseValues">Resulting phase values</param>
        /// <param name="frequencyValues">Resulting frequency values</param>
        private void AnalyseData(PrbsScopeData data, double[] amplitudeValues, double[] phaseValues, double[] frequencyValues, double ratedTorque, double ratedSpeed, double ratedCurrent, int samplesToEvaluate, int kindOfAnalysis)
        {
            //[passNo][AmplitudeIndex]
            double[,] amplitudeArray = new double[data.Passes.Length, amplitudeValues.Length];

            //[passNo][PhaseIndex]
            double[,] phaseArray = new double[data.Passes.Length, phaseValues.Length];

            //[passNo][FrequencyIndex]
            double[,] frequencyArray = new double[data.Passes.Length, frequencyValues.Length];

            // Counts how many passes contributed a value to each bin, so each bin is divided by
            // its own count instead of the pass count.
            double[] count = new double[amplitudeValues.Length];

            double[] phaseCount = new double[phaseValues.Length];

            double[] inputValues;
            double[] outputValues;

            int numAbsVals = 0;
            for (int i = 0; i < data.Passes.Length; i++)
            {
                switch (kindOfAnalysis)
                {
                    case 0:
                    default:
                        inputValues = AbsoluteToRelativeValues(data.Passes[i].TorqueSetpoint, ratedTorque);
                        outputValues = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedActual, ratedSpeed);
                        break;
                    case 1:
                        inputValues = AbsoluteToRelativeValues(data.Passes[i].Q_CurrentSet, ratedCurrent);
                        outputValues = AbsoluteToRelativeValues(data.Passes[i].Q_CurrentAct, ratedCurrent);
                        break;
                    case 2:
                        inputValues = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedSetpoint, ratedSpeed);
                        outputValues = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedActual, ratedSpeed);
                        break;
                    case 3:
                        double sum = 0;
                        for (int j = 0; j < data.Passes[i].MotorPositionSetpoint.Length; j++)
                        {
                            sum = sum + data.Passes[i].MotorPositionSetpoint[j];
                        }
                        double averageValue = sum / data.Passes[i].MotorPositionSetpoint.Length;
                        double[] zeroBasedMotorPositionSetpointPresent = new double[data.Passes[i].MotorPositionSetpoint.Length];
                        double[] zeroBasedMotorPositionActualPresent = new double[data.Passes[i].MotorPositionSetpoint.Length];
                        for (int j = 0; j < data.Passes[i].MotorPositionSetpoint.Length; j++)
                        {
                            zeroBasedMotorPositionSetpointPresent[j] = data.Passes[i].MotorPositionSetpoint[j] - averageValue;
                            zeroBasedMotorPositionActualPresent[j] = data.Passes[i].MotorPositionActual[j] - averageValue;
                        }
                        inputValues = AbsoluteToRelativeValues(zeroBasedMotorPositionSetpointPresent, 6.28);
                        outputValues = AbsoluteToRelativeValues(zeroBasedMotorPositionActualPresent, 6.28);
                        break;
                }

                // A Von Hann window is applied to both signals before the FFT in every pass.
                inputValues = SignalTransformation.Window(inputValues, WindowTypes.VonHann);
                outputValues = SignalTransformation.Window(outputValues, WindowTypes.VonHann);
                FourierResult inputFourier = FourierAnalysis.AnalyseFast(inputValues);
                FourierResult outputFourier = FourierAnalysis.AnalyseFast(outputValues);

                numAbsVals = inputFourier.AbsoluteValues.Length;

                // A descending copy of the input magnitudes, so counter walks from the strongest
                // excitation bin down.
                double[] inputAbsoluteValues = new double[numAbsVals];
                inputFourier.AbsoluteValues.CopyTo(inputAbsoluteValues, 0);
                Array.Sort(inputAbsoluteValues);
                Array.Reverse(inputAbsoluteValues);

                int counter = 0;
                // For each of the strongest magnitudes, the scan finds the first bin with that
                // exact value, records it and resets j to -1 so the search restarts at bin 0.
                // Equal magnitudes always resolve to the same first bin, and the search takes up
                // to samplesToEvaluate × bins comparisons.
                for (int j = 0; counter < samplesToEvaluate; j++)
                {
                    if (inputFourier.AbsoluteValues[j] == inputAbsoluteValues[counter])
                    {
                        double inputAbsolute = inputFourier.AbsoluteValues[j];
                        double outputAbsolute = outputFourier.AbsoluteValues[j];
                        double inputPhase = inputFourier.Phasing[j];
                        double outputPhase = outputFourier.Phasing[j];
                        amplitudeArray[i, j] = 20.0 * Math.Log10((double)(outputAbsolute / inputAbsolute));
                        phaseArray[i, j] = Fitting.CalculatePhase(inputPhase, outputPhase);
                        // j·1,000,000/1000 is integer arithmetic giving j·1000, then divided by 2
                        // × bins: with 1024 bins, bin 10 is 10000 / 2048 ≈ 4.88 Hz.
                        frequencyArray[i, j] = (j * 1000000) / 1000 / (2.0 * numAbsVals);
                        counter++;
                        j = -1;
                    }
                }
            }

            //sorting II *avoiding division by zero*!
            for (int i = 0; i < data.Passes.Length; i++)
            {
                // Only nonzero dB entries count as measured, so a bin selected in 2 of 5 passes is
                // averaged over those 2.
                for (int j = 0; j < amplitudeArray.GetLength(1); j++)
                {
                    if (amplitudeArray[i, j] != 0)
                    {
                        amplitudeValues[j] += amplitudeArray[i, j];
                        count[j]++;
                        phaseValues[j] += phaseArray[i, j];
                        phaseCount[j]++;
                    }

                    // Each bin's frequency is taken from the first pass that selected it; bin 0
                    // stays at 0 Hz.
                    if (frequencyValues[j] == 0)
                    {
                        frequencyValues[j] = frequencyArray[i, j];
                    }
                }
            }

            // Bins selected by no pass keep 0 and are later filtered out by AnalysePrbsData.
            for (int i = 0; i < amplitudeValues.Length; i++)
            {
                if (count[i] != 0)
                {
                    amplitudeValues[i] /= count[i];
                }
                if (phaseCount[i] != 0)
                {
                    phaseValues[i] /= phaseCount[i];
                }
            }
        }

        /// <summary>
        /// Returns a new array with every sample divided by maxValue, e.g. 1500 rpm with a rated
        /// 3000 rpm gives 0.5. The input array is not modified, and a maxValue of 0 produces
        /// infinities or NaN.
        /// </summary>
        private double[] AbsoluteToRelativeValues(double[] signal, double maxValue)
        {
            double[] relativeSignal = new double[signal.Length];
            for (int i = 0; i < signal.Length; i++)
            {
                relativeSignal[i] = signal[i] / maxValue;
            }
            return relativeSignal;
        }

        private PrbsScopeData CreateTimingInfo(PrbsScopeData data, double interval, int kindOfAnalysis, int kindOfExitation)
        {

            // Builds a PrbsScopeData with the same number of passes, where each channel holds the
            // time axis from SignalTransformation.GetTimePoints instead of measured values.
            PrbsScopeData values =
                new PrbsScopeData()
                {
                    Passes = new PrbsPassScopeData[data.Passes.Length]
                };

            for (int i = 0; i < data.Passes.Length; i++)
            {
                values.Passes[i] = new PrbsPassScopeData();
                // Only the two channels of the chosen analysis are filled; all other channels of
                // each pass stay unset. Unknown kinds fall back to the torque/speed pair.
                switch (kindOfAnalysis)
                {
                    case 0:
                    default:
                        // For MFE, every pass uses the lengths of pass 0; for PRBS, each pass uses
                        // its own lengths.
                        if (kindOfExitation == 1)
                        {
                            values.Passes[i].TorqueSetpoint = SignalTransformation.GetTimePoints(data.Passes[0].TorqueSetpoint.Length, interval);
                            values.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[0].MotorSpeedActual.Length, interval);
                        }
                        else
                        {
                            values.Passes[i].TorqueSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].TorqueSetpoint.Length, interval);
                            values.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedActual.Length, interval);
                        }
                        break;
                    case 1:
                        if (kindOfExitation == 1)
                        {
                            values.Passes[i].Q_CurrentSet = SignalTransformation.GetTimePoints(data.Passes[0].Q_CurrentSet.Length, interval);
                            values.Passes[i].Q_CurrentAct = SignalTransformation.GetTimePoints(data.Passes[0].Q_CurrentAct.Length, interval);
                        }
                        else
                        {
                            values.Passes[i].Q_CurrentSet = SignalTransformation.GetTimePoints(data.Passes[i].Q_CurrentSet.Length, interval);
                            values.Passes[i].Q_CurrentAct = SignalTransformation.GetTimePoints(data.Passes[i].Q_CurrentAct.Length, interval);
                        }
                        break;
                    case 2:
                        if (kindOfExitation == 1)
                        {
                            values.Passes[i].MotorSpeedSetpoint = SignalTransformation.GetTimePoints(data.Passes[0].MotorSpeedSetpoint.Length, interval);
                            values.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[0].MotorSpeedActual.Length, interval);
                        }
                        else
                        {
                            values.Passes[i].MotorSpeedSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedSetpoint.Length, interval);
                            values.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedActual.Length, interval);
                        }
                        break;
                    case 3:
                        if (kindOfExitation == 1)
                        {
                            values.Passes[i].MotorPositionSetpoint = SignalTransformation.GetTimePoints(data.Passes[0].MotorPositionSetpoint.Length, interval);
                            values.Passes[i].MotorPositionActual = SignalTransformation.GetTimePoints(data.Passes[0].MotorPositionActual.Length, interval);
                        }
                        else
                        {
                            values.Passes[i].MotorPositionSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].MotorPositionSetpoint.Length, interval);
                            values.Passes[i].MotorPositionActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorPositionActual.Length, interval);
                        }
                        break;
                }
            }

            return values;
        }

        #region Calculations

        /// <summary>
        /// Calculates the gain depending on the desired cross over frequency
        /// </summary>
        /// <param name="data"></param>
        /// <param name="desiredCrossOverFreq"></param>
        /// <param name="resetTime"></param>
        /// <param name="actualFeedbackFilterTime"></param>
        /// <returns></returns>
        public double CalculateGain(AnalysisResultPrbs data, double desiredCrossOverFreq, double resetTime, double actualFeedbackFilterTime)
        {
            //find out gain starting from the cross over frequency
            double gain = 0.0;
            // Angular cross-over frequency, e.g. 10 Hz gives 2π·10 ≈ 62.83 rad/s.
            double omegaCrossOver = 2 * Math.PI * desiredCrossOverFreq;

            // find out nominal gain  
            double amplitude;
            int i;
            // Finds the first point above the desired frequency and interpolates dB linearly from
            // the point before it. Points at 90 and 110 Hz with −2 and −6 dB give −4 dB at 100 Hz.
            // If no point lies above, gain stays 0 and i ends at the array length.
            for (i = 1; i < data.Frequency.Length; i++)
            {
                if (data.Frequency[i] > desiredCrossOverFreq)
                {
                    double deltaFrequency = data.Frequency[i] - data.Frequency[i - 1];
                    double deltaAmplitude = data.Amplitude[i] - data.Amplitude[i - 1];      //dB

                    double direction = deltaAmplitude / deltaFrequency;
                    double delta = (desiredCrossOverFreq - data.Frequency[i - 1]) * direction;
                    gain = data.Amplitude[i - 1] + delta;
                    break;
                }
            }

            //comply with maximum 5dB overshoot
            bool overShoot = false;
            // Searches from the cross-over point upward for the highest amplitude above the
            // interpolated gain, remembering its index and how many dB it exceeds the gain.
            int resonanceFrequency = i;
            double smoothedMaximum = gain;
            double overshootDrz = 0.0;
            for (; i < data.Amplitude.Length; i++)
            {
                if (data.Amplitude[i] > smoothedMaximum)
                {
                    smoothedMaximum = data.Amplitude[i];
                    resonanceFrequency = i;
                    overShoot = true;
                    overshootDrz = smoothedMaximum - gain;
                }
            }

            //take note that we do not rely on smoothed max values it might be due to more than one spike
            if ((overShoot & (overshootDrz > 5.0)) && (data.Amplitude.Length > 10))
            {
                int loopStartIndex = resonanceFrequency - 3;
                int loopStepCount = 0;
                amplitude = 0.0;
                if (loopStartIndex < 0)
                {
                    loopStartIndex = 0;
                }
                for (i = loopStartIndex; i < resonanceFrequency + 4; i++)
                {
                    if (i >= data.Amplitude.Length)
                    {
                        i--;
                        break;
                    }
                    loopStepCount = loopStepCount + 1;
                    amplitude = amplitude + data.Amplitude[i];
                }
                amplitude /= loopStepCount;
                amplitude = -Math.Pow(10, (amplitude / 20));

            }
            else
            {
                // Without such overshoot, the interpolated gain is converted to linear, e.g. −4 dB
                // gives 10^(−0.2) ≈ 0.631.
                amplitude = Math.Pow(10, (gain / 20));
            }

            // With ω = 62.83, reset time 0.01 s and filter time 0.001 s, this gives f0rz 0.628,
            // f0filt 0.0628 and ratio 1.0039/1.3948 ≈ 0.720. The resulting Kp is 0.628 · 0.848 /
            // 0.631 ≈ 0.845.
            double f0rz = omegaCrossOver * resetTime;

            double f0filt = omegaCrossOver * actualFeedbackFilterTime;

            double ratio = ((1 + (f0filt * f0filt)) / (1 + (f0rz * f0rz)));

            double Kp = (f0rz * Math.Sqrt(ratio)) / amplitude;

            return Kp;
        }

        /// <summary>
        /// Calculates the amount of reset time depending on the desired phase margin at 
        /// the cross over frequency (espec. absolute phase lag)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="desiredPhaseMargin"></param>
        /// <param name="desiredCrossOverFreq"></param>
        /// <param name="actualFeedbackFilterTime"></param>
        /// <returns></returns>
        public double CalculateResetTime(AnalysisResultPrbs data, double desiredPhaseMargin, double desiredCrossOverFreq, double actualFeedbackFilterTime)
        {
            double OmegaDesCrossOverFrequency;
            double ResetTimeNew;
            double ActualPhaseLag = 0.0;
            OmegaDesCrossOverFrequency = 2 * Math.PI * desiredCrossOverFreq;

            // find out ordinate value of actual phase at desired cross over frequency
            for (int i = 1; i < data.Frequency.Length; i++)
            {
                if (data.Frequency[i] > desiredCrossOverFreq)
                {
                    double deltaFrequency = data.Frequency[i] - data.Frequency[i - 1];
                    double deltaPhaseLag = data.Phase[i] - data.Phase[i - 1];
                    double direction = deltaPhaseLag / deltaFrequency;
                    double delta = (desiredCrossOverFreq - data.Frequency[i - 1]) * direction;
                    ActualPhaseLag = data.Phase[i - 1] + delta;
                    break;
                }
            }

            // calculation of necessary before hand pase eg Trz >> the freaquency gain curve bends to increased frequencies
            double phaseLeadReset = Math.Atan(OmegaDesCrossOverFrequency * actualFeedbackFilterTime) * 180 / Math.PI;

            // With a 45° margin, −150° actual phase and 3.6° lead, this gives 45 − 180 + 150 + 3.6
            // = 18.6°.
            double desiredPhaseLag = desiredPhaseMargin - 180 - ActualPhaseLag + phaseLeadReset;

            // tan(x) = -OmegaDesCrossOverFrequency / (1/Tn*(desiredPhaseMargin-180-ActualPhaseLag)) --> Tn
            ResetTimeNew = -OmegaDesCrossOverFrequency * Math.Tan(desiredPhaseLag * Math.PI / 180);

            // Abs makes the result positive whatever the sign of the tangent; an exact zero falls
            // back to 1000.
            if (ResetTimeNew != 0)
            {
                ResetTimeNew = 1 / Math.Abs(ResetTimeNew);
            }
            else
            {
                ResetTimeNew = 1000;
            }
            return ResetTimeNew;
        }

        public string GetMaxVerschliffzeit(AnalysisResultPrbs data)
        {
            double calcValue = 0;
            double tmpVerschleifen = 0;
            // Finds the most negative amplitude below 0 dB, excluding the last point, and returns
            // the reciprocal of its frequency rounded to 3 decimals. A minimum at 50 Hz gives
            // "0.02"; with no point below 0 dB the result is "0".
            for (int i = 0; i < data.Frequency.Length - 1; i++)
            {
                if (data.Amplitude[i] < calcValue)
                {
                    calcValue = data.Amplitude[i];
                    tmpVerschleifen = 1 / data.Frequency[i];
                    tmpVerschleifen = Math.Round(tmpVerschleifen, 3);
                }
            }
            // ToString uses the current culture, so the decimal separator follows the thread's
            // culture settings.
            return tmpVerschleifen.ToString();
        }

        public double ActualPhaseMargin(AnalysisResultPrbs data, int desiredPhaseMargin)
        {
            double tmpCrossOverPhase = 0;
            // Returns the frequency at index i for the first point whose following phase, minus
            // desiredPhaseMargin, drops below −180. With a margin of 45, a phase of −140 at i+1
            // gives −185 and stops the scan; with no such point, 0 is returned.
            for (int i = 0; i < data.Frequency.Length - 2; i++)
            {
                if ((data.Phase[i + 1] - desiredPhaseMargin) < -180)
                {
                     tmpCrossOverPhase = data.Frequency[i];
                    break;
                }
            }

            return tmpCrossOverPhase;
        }

        public void WeBrakeForNobody(float time)
        {
            bool enableControllerAgain = false;
            double tmpBrakeCurrent = 0;
            double tmpNominalCurrent = 0;
            // For motor control type 2, the brake current is raised to the nominal current for the
            // braking time and restored afterward.
            int motorControlType = Device.GetMotorCtrl();
            if (motorControlType == 2)
            {
                tmpBrakeCurrent = Device.GetBrakeCurrent();
                tmpNominalCurrent = Device.GetNennstrom();
                Device.SetBrakeCurrent(tmpNominalCurrent);
            }
            Device.Activate_DC_ShortCut_Brake(true);   // stop the drive
            // If the controller was inhibited, the inhibit is lifted for the braking time; the
            // flag records that this happened.
            if (Device.GetControllerInhibit()) // controller inhibit started?
            {
                Device.SetControllerInhibit(false);
                enableControllerAgain = true;
            }
            // Blocks the calling thread for time seconds, rounded to milliseconds: 2 gives 2000
            // ms.
            int sleepMiliSeconds = Convert.ToInt32(time * 1000);
            Thread.Sleep(sleepMiliSeconds);
            Device.Activate_DC_ShortCut_Brake(false);  // start the drive

            if (motorControlType == 2)
            {
                Device.SetBrakeCurrent(tmpBrakeCurrent);
            }
            if (enableControllerAgain)
            {
                Device.SetControllerInhibit(false); // controller inhibit ended 
            }
        }
        #endregion

        /// <summary>
        /// Triggers the ProgressChanged event.
        /// </summary>
        /// <param name="activeStage">Currently active stage</param>
        /// <param name="stageProgress">Progress of the active stage</param>
        private void OnProgressChanged(Stages activeStage, int stageProgress)
        {
            // Raised synchronously on the calling thread; with no subscribers nothing happens.
            if (ProgressChanged != null) ProgressChanged(this, new ProgressReportEventArgs(activeStage, stageProgress));
        }

        /// <summary>
        /// Executes the PRBS and scope data recording.
        /// </summary>
        /// <returns>True if the scope time was exceeded or the drive reported an error</returns>
        private bool StagePrbsSinglePass(int passNo, int kindOfAnalysis, int kindOfExitation, int mfeLowOrLong, int mfePrbsWithDCBrake)
        {
            Tracer.EnterMethod();
            bool exceedingScopeTime = false;
            bool errorDuringMeasurement = false;
            // Timeout in whole seconds for the polling loop below.
            int MaxScopeUseTime = 10; // in Sekunden

            Tracer.Debug("Starting pass {0}...", passNo);
            // Excitation is started before the scope in both branches; only the order of scope
            // start and drive enable differs.
            Device.PrbsStart(passNo, kindOfAnalysis, mfeLowOrLong);

            // MFE arms the scope first and waits 500 ms before enabling the drive. PRBS enables
            // the drive, waits 1000 ms and only then starts the scope.
            if (kindOfExitation == 1)    //start scope before to get maximum performance trough MFE and don't wait longer to be trigger active, at the end open scope again if started
            {
                Tracer.Debug("Starting scope...");
                Device.ScopeStart();

                Tracer.Debug("Waiting before scope start...");
                Thread.Sleep(500);

                //start spinning drive
                Device.SetControllerInhibit(false);

                // Only torque analysis (0) with mfeLowOrLong of 1 or more, i.e. modes 1 and 1000,
                // gets the longer 25 s limit; all other combinations keep 10 s.
                if ((kindOfAnalysis == 0) & (mfeLowOrLong >= 1))
                {
                    MaxScopeUseTime = 25;   //in 1024ms MFE 65536 sample modes this time is used, so wait slighty longer
                }
            }
            else
            {
                //start spinning drive
                Device.SetControllerInhibit(false);

                Tracer.Debug("Waiting before scope start...");
                Thread.Sleep(1000); //MFE CHS000745

                Tracer.Debug("Starting scope...");
                Device.ScopeStart();      
            }
             
            DateTime tmpDateTimeStart = DateTime.Now;
            DateTime tmpDateTimeNow = tmpDateTimeStart;
            int tmpSubSeconds;
            // Polls every 100 ms. The elapsed time is truncated to whole seconds, so a 10 s limit
            // trips only once 11 s have passed.
            do
            {
                Tracer.Debug("Waiting for scope to finish...");
                Thread.Sleep(100);
                tmpDateTimeNow = DateTime.Now;
                tmpSubSeconds = (int)(tmpDateTimeNow - tmpDateTimeStart).TotalSeconds;
                if (tmpSubSeconds > MaxScopeUseTime)
                {
                    Device.ScopeStop();
                    exceedingScopeTime = true;
                }
                // A drive error stops the scope and ends the loop on the same iteration.
                errorDuringMeasurement = Device.GetErrorActive();
                if (errorDuringMeasurement)
                {
                    Device.ScopeStop();
                }
            } while (Device.ScopeActive() & !exceedingScopeTime & !errorDuringMeasurement);

            // These message boxes block the calling thread until the user closes them, before the
            // drive is stopped below.
            if (exceedingScopeTime)
                MessageBox.Show(Resources.TriggerNichtErkannt);

            if (errorDuringMeasurement)
                MessageBox.Show(Resources.ErrorStopMeasurement);

            Tracer.Debug("Stopping PRBS pass {0}...", passNo);

            // With mfePrbsWithDCBrake == 1, the drive is DC-braked for 2 s before excitation is
            // stopped.
            if (mfePrbsWithDCBrake == 1)
            {
                WeBrakeForNobody(2);
            }

            Device.PrbsStop();

            // Excitation is stopped and the drive is halted before the data is stored.
            DriveHalt();

            Tracer.Debug("Storing scope data...");
            // Data is stored even when the pass timed out or hit an error; the return value alone
            // reports the failure.
            Device.StoreScopeData(Stages.Prbs, passNo, kindOfAnalysis, kindOfExitation);

            Tracer.Debug("Stopping scope...");
            Device.ScopeStop();

            Tracer.LeaveMethod();
            return exceedingScopeTime || errorDuringMeasurement;
        }

        /// <summary>
        /// Blocks until the drive has actually stopped.
        /// </summary>
        private void DriveHalt()
        {
            Tracer.EnterMethod();
            // Inhibits the controller, then polls speed every 10 ms with no timeout until the
            // drive reads as stopped.
            Device.SetControllerInhibit(true);
            while (DriveIsMoving())
            {
                Tracer.Debug("Drive has not stopped yet. Waiting...");
                Thread.Sleep(10);
            }
            Tracer.LeaveMethod();
        }

        /// <summary>
        /// Checks fast if the drive is moving.
        /// </summary>
        /// <returns>True if the drive is moving, false otherwise.</returns>
        private bool DriveIsMoving()
        {
            int actualSpeed = Device.GetActualSpeedRPM();
            // Speeds of 5 rpm and above in either direction count as moving: −5 does, 4 does not.
            bool driveIsMoving = (Math.Abs(actualSpeed) >= 5);
            return driveIsMoving;
        }

        private void Fortschritt(int kindOfAnalysis, int fortschritt)
        {
            // Maps kindOfAnalysis to a progress stage; unknown values report under Stages.Prbs,
            // like 0.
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
        #endregion
}
