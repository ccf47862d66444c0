/*
 * Runs a multi-pass PRBS (pseudo-random binary sequence) excitation measurement on a drive, then
 * turns the recorded scope data into a frequency response and derives controller settings from it.
 * BeginPrbsSequence halts the drive and backs up its parameters. It configures the scope and PRBS
 * generator, then runs up to five passes through StagePrbsSinglePass, which stores each pass's
 * scope data via the device. AnalysePrbsData takes that data, has AnalyseData Fourier-transform
 * and average each pass, and packs the compacted, smoothed curves with drive parameters into an
 * AnalysisResultPrbs. CalculateGain, CalculateResetTime, GetMaxVerschliffzeit and
 * ActualPhaseMargin read that result, and Device must be assigned before any method that uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using LoadIdentificationAddIn.Tools;
using LoadIdentificationAddIn.Exceptions;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Interfaces;

namespace LoadIdentificationAddIn.Manager
{
    /// <summary>
    /// The analysis kind (0 to 3) chooses the scope channels, the signal pair analysed and the
    /// progress stage; any other value is handled like kind 0 throughout.
    /// </summary>
    public class PrbsManager9400 : IPrbsManager
    {
        /// <summary>
        /// Assigned once in the constructor and used for entry, exit and debug tracing.
        /// </summary>
        private ITracing Tracer;
        /// <summary>
        /// Used as the scope SampleCount, which is then sampled at SampleRate 1000.
        /// </summary>
        private const int MaxSampleCount = 3200;

        public PrbsManager9400()
        {
            Tracer = SystemManager.GetTracing(this);
            Tracer.EnterMethod();
            Tracer.LeaveMethod();
        }

        /// <summary>
        /// Drive device
        /// </summary>
        public IIdentificationDevice Device { get; set; }

        /// <summary>
        /// Raised on PRBS progress change
        /// </summary>
        public event ProgressReportEventHandler ProgressChanged;

        /// <summary>
        /// Start PRBS analysis, store result in file, stop PRBS
        /// </summary>
        public void BeginPrbsSequence(float amplitude, int kindOfAnalysis, int kindOfExitation, int mfeLowOrLong, int mfePrbsWithDCBrake)
        {
            // success decides in the finally block whether StageFailureException is thrown; fail
            // collects the outcome of the passes.
            bool success = false, fail = false;

            try
            {
                // Progress values 10, 20, 40, 60, 80 and 90 are reported under the stage
                // Fortschritt derives from kindOfAnalysis.
                Fortschritt(kindOfAnalysis, 10);

                // The drive must be stopped before the backup is taken and parameters change;
                // DriveHalt blocks until the speed is below 5.
                DriveHalt();

                Tracer.Debug("Creating backup...");
                // The backup is taken before any scope or PRBS parameter is written and is
                // reapplied in the finally block, even after a failure.
                Device.PrbsBackupMake();

                Device.SetTargetVelocity(0);

                // Position analysis (kind 3) triggers on channel 3 at level 10; every other kind
                // triggers on channel 1 at level 0.
                int displayMode = 1, triggerLevel = 0;
                if (kindOfAnalysis == 3)
                {
                    displayMode = 3;
                    triggerLevel = 10;
                }
                ScopeSettings scopeSettings = new ScopeSettings { SampleRate = 1000, SampleCount = MaxSampleCount, TriggerMode = 1, TriggerChannel = displayMode, TriggerLevel = triggerLevel, TriggerDelay = 0 };


                // Each kind records an input/output channel pair: torque setpoint with speed
                // actual, torque setpoint with torque actual, speed setpoint with speed actual, or
                // position setpoint with position actual.
                switch (kindOfAnalysis)
                {
                    default:
                    case 0:
                        Device.SetScopeParams(scopeSettings, ChannelTypes.MotorTorqueSetpoint, ChannelTypes.MotorSpeedActual, ChannelTypes.Inactive);
                        break;

                    case 1:
                        Device.SetScopeParams(scopeSettings, ChannelTypes.MotorTorqueSetpoint, ChannelTypes.MotorTorqueActual, ChannelTypes.Inactive);
                        break;

                    case 2:
                        Device.SetScopeParams(scopeSettings, ChannelTypes.MotorSpeedSetPoint, ChannelTypes.MotorSpeedActual, ChannelTypes.Inactive);
                        break;

                    case 3:
                        Device.SetScopeParams(scopeSettings, ChannelTypes.MotorPositionSetPoint, ChannelTypes.MotorPositionActual, ChannelTypes.Inactive);
                        break;
                }

                Tracer.Debug("Setting PRBS parameters...");
                // The value 4 is passed through to SetPrbsParams unchanged together with the
                // amplitude and analysis kind.
                int hold_time = 4;
                Device.SetPrbsParams(hold_time, amplitude, kindOfAnalysis);

                // Passes 1 to 5 run in order, and each one starts only if no earlier pass timed
                // out or saw a drive error. The progress report after each slot is sent even when
                // the pass was skipped.
                fail = StagePrbsSinglePass(1, kindOfAnalysis, 0, mfePrbsWithDCBrake);
                Fortschritt(kindOfAnalysis, 20);
                if (!fail)
                    fail |= StagePrbsSinglePass(2, kindOfAnalysis, 0, mfePrbsWithDCBrake);
                Fortschritt(kindOfAnalysis, 40);
                if (!fail)
                    fail |= StagePrbsSinglePass(3, kindOfAnalysis, 0, mfePrbsWithDCBrake);
                Fortschritt(kindOfAnalysis, 60);
                if (!fail)
                    fail |= StagePrbsSinglePass(4, kindOfAnalysis, 0, mfePrbsWithDCBrake);
                Fortschritt(kindOfAnalysis, 80);
                if (!fail)
                    fail |= StagePrbsSinglePass(5, kindOfAnalysis, 0, mfePrbsWithDCBrake);
                Fortschritt(kindOfAnalysis, 90);
                // True only when every pass finished without a timeout or a drive error.
                success = !fail;
            }
            catch (Exception ex)
            {
                // The listed exceptions are traced and turned into a failed run; any other
                // exception is rethrown, but the finally block still runs.
                if (ex is ParamReadException || ex is ParamWriteException || ex is FileReadException || ex is StageFailureException ||
                    ex is System.Threading.ThreadAbortException)
                {
                    Tracer.Exception(ex);
                    success = false;
                }
                else
                    throw;
            }
            finally
            {
                // Stop generation
                try
                {
                    // Each cleanup step has its own try, so a failing call cannot skip the later
                    // ones. The order is: stop generation, stop the scope, inhibit the controller,
                    // restore the backup.
                    Device.PrbsStop();
                }
                catch { }
                try
                {
                    // Stop scope
                    Device.ScopeStop();
                }
                catch { }
                try
                {
                    Device.SetControllerInhibit(true);
                }
                catch { }
                try
                {
                    // Don't forget about backup...
                    Device.PrbsBackupApply();
                }
                catch { }

                // Any failure surfaces as StageFailureException. An unlisted exception rethrown
                // above is replaced here too, because success is still false when this throw runs.
                if (!success)
                    throw new StageFailureException("PRBS stage failed!");
                Tracer.LeaveMethod();
            }
        }

        /// <summary>
        /// Uses the scope data stored by the measurement passes. The number of frequency bins is
        /// derived from the first pass's setpoint channel, so an empty Passes array throws on the
        /// index.
        /// </summary>
        public AnalysisResultPrbs AnalysePrbsData(PrbsScopeData data, int kindOfAnalysis, int kindOfExitation, int mfeLowOrLong)
        {
            int sampleCount;
            switch (kindOfAnalysis)
            {
                default:
                case 0:
                case 1:
                    sampleCount = data.Passes[0].TorqueSetpoint.Length;
                    break;
                case 2:
                    sampleCount = data.Passes[0].MotorSpeedSetpoint.Length;
                    break;
                case 3:
                    sampleCount = data.Passes[0].MotorPositionSetpoint.Length;
                    break;
            }

            // These device values are copied unchanged into the result so callers can compare new
            // controller settings with the current ones.
            double ratedTorque = Device.GetRatedTorque();
            double ratedSpeed = Device.GetRatedSpeedRPM();
            double ratedCurrent = Device.GetRatedCurrent();
            double excitation = Device.GetExcitationAmplitude();
            double ExIoffset = Device.GetExcitationOffset();
            string FChop = Device.GetFchop();
            double vpnOld = Device.GetVpN();
            double tnnOld = Device.GetTnN();
            double tvnOld = Device.GetTvN();
            double tfiltnOld = Device.GetTfiltN();
            double vpiOld = Device.GetVpI();
            double tniOld = Device.GetTnI();
            double vppOld = Device.GetVpP();

            // The per-bin arrays are half the recorded length, and AnalyseData writes its bins
            // into arrays of that length.
            sampleCount = sampleCount / 2;

            double[] amplitudeValues = new double[sampleCount];
            double[] phaseValues = new double[sampleCount];
            double[] frequencyValues = new double[sampleCount];

            // The budget of 300 strongest bins is shared across passes; for example, 5 passes give
            // 60 bins each.
            int samplesToEvaluate = 300 / data.Passes.Length;

            // Do calculations
            AnalyseData(data, amplitudeValues, phaseValues, frequencyValues, ratedTorque, ratedSpeed, ratedCurrent, samplesToEvaluate, kindOfAnalysis);

            // Bins that no pass selected remain 0 and are dropped here; a selected bin whose
            // averaged gain is exactly 0 dB is dropped as well.
            int numberOfValues = 0;
            for (int i = 0; i < amplitudeValues.Length; i++)
            {
                if (amplitudeValues[i] != 0)
                    numberOfValues++;
            }

            //Werte umsortieren in Arrays ohne 0 Elemente
            double[] newAmplitudeValues = new double[numberOfValues];
            double[] newPhaseValues = new double[numberOfValues];
            double[] newFrequencyValues = new double[numberOfValues];
            // j walks the full arrays while i counts kept bins, so the loop ends once every
            // nonzero bin has been copied, keeping the frequency order.
            int j = 0;
            for (int i = 0; i < numberOfValues; j++)
            {
                if (amplitudeValues[j] != 0)
                {
                    newAmplitudeValues[i] = amplitudeValues[j];
                    newPhaseValues[i] = phaseValues[j];
                    newFrequencyValues[i] = frequencyValues[j];
                    i++;
                }
            }

            // f√ºr Filterung der letzten Messwerte
            newPhaseValues = SignalTransformation.Smooth(newPhaseValues, 1);
            // Amplitude and phase are smoothed with parameter 1, while frequency is left as
            // computed so the points stay aligned.
            newAmplitudeValues = SignalTransformation.Smooth(newAmplitudeValues, 1);

            // Calculate timing info for scope data
            PrbsScopeData timingInfo = CreateTimingInfo(data, 0.001, kindOfAnalysis);

            // SampleTime is fixed at 1000, matching the scope sample rate set in
            // BeginPrbsSequence.
            AnalysisResultPrbs result = new AnalysisResultPrbs
            {
                Amplitude = newAmplitudeValues,
                Frequency = newFrequencyValues,
                Phase = newPhaseValues,
                SampleTime = 1000,

                // Identification
                KindOfPlant = kindOfAnalysis,
                KindOfExcitation = kindOfExitation,
                // Rated parameters
                N_rated = ratedSpeed,
                M_rated = ratedTorque,
                //Original Controller Parameters from drive device
                M_excitation = excitation,
                M_offset = ExIoffset,
                Fchop = FChop,
                Vp_Pos = vppOld,
                Vp_Drz = vpnOld,
                Tn_Drz = tnnOld,
                Tv_Drz = tvnOld,
                Tfilt = tfiltnOld,
                Vp_Cur = vpiOld,
                Tn_Cur = tniOld,
                // Scope data
                ScopeDataValue = data,
                ScopeDataTime = timingInfo
            };

            return result;
        }

        /// <summary>
        /// For each pass, the input and output signals are normalised, Hann-windowed and
        /// Fourier-transformed. Gain in dB and phase are computed only at the samplesToEvaluate
        /// strongest input bins, and the results are then averaged per bin across the passes that
        /// selected that bin.
        /// </summary>
        private void AnalyseData(PrbsScopeData data, double[] amplitudeValues, double[] phaseValues, double[] frequencyValues,
                                 double ratedTorque, double ratedSpeed, double ratedCurrent, int samplesToEvaluate, int kindOfAnalysis)
        {
            // Rows are passes and columns are frequency bins; a cell stays 0 when that pass did
            // not select the bin.
            double[,] amplitude = new double[data.Passes.Length, amplitudeValues.Length];
            double[,] phase = new double[data.Passes.Length, phaseValues.Length];
            double[,] frequency = new double[data.Passes.Length, frequencyValues.Length];
            // Per-bin counts of contributing passes, used as divisors for the averages at the end.
            double[] counter = new double[amplitudeValues.Length];
            double[] counterphase = new double[phaseValues.Length];

            for (int i = 0; i < data.Passes.Length; i++)
            {
                double[] torqueSetpointValues;
                double[] speedSetpointValues;
                // Whatever the kind, the first array is treated as the excitation input and the
                // second as the response output.
                switch (kindOfAnalysis)
                {
                    default:
                    case 0:
                        torqueSetpointValues = AbsoluteToRelativeValues(data.Passes[i].TorqueSetpoint, ratedTorque);
                        speedSetpointValues = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedActual, ratedSpeed);
                        break;
                    case 1:
                        torqueSetpointValues = AbsoluteToRelativeValues(data.Passes[i].TorqueSetpoint, ratedTorque);
                        speedSetpointValues = AbsoluteToRelativeValues(data.Passes[i].TorqueActual, ratedTorque);
                        break;
                    case 2:
                        torqueSetpointValues = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedSetpoint, ratedSpeed);
                        speedSetpointValues = AbsoluteToRelativeValues(data.Passes[i].MotorSpeedActual, ratedSpeed);
                        break;
                    case 3:
                        // The mean of the setpoint is subtracted from both position signals so
                        // they share one offset; for example, setpoint [10,12,14] and actual
                        // [11,12,13] become [-2,0,2] and [-1,0,1].
                        double positionSetpointOffset = 0;

                        // Calculate offset
                        for (int j = 0; j < data.Passes[i].MotorPositionSetpoint.Length; j++)
                        {
                            positionSetpointOffset += data.Passes[i].MotorPositionSetpoint[j];
                        }
                        positionSetpointOffset /= data.Passes[i].MotorPositionSetpoint.Length;

                        double[] sollPos = new double[data.Passes[i].MotorPositionSetpoint.Length];
                        double[] iPos = new double[data.Passes[i].MotorPositionSetpoint.Length];
                        for (int j = 0; j < data.Passes[i].MotorPositionSetpoint.Length; j++)
                        {
                            sollPos[j] = data.Passes[i].MotorPositionSetpoint[j] - positionSetpointOffset;
                            iPos[j] = data.Passes[i].MotorPositionActual[j] - positionSetpointOffset;
                        }

                        torqueSetpointValues = AbsoluteToRelativeValues(sollPos, 6.28);
                        speedSetpointValues = AbsoluteToRelativeValues(iPos, 6.28);
                        break;
                }

                // Both signals get the same Hann window before the transform, so the window's
                // effect largely cancels in the output/input ratio.
                torqueSetpointValues = SignalTransformation.Window(torqueSetpointValues, WindowTypes.VonHann);
                speedSetpointValues = SignalTransformation.Window(speedSetpointValues, WindowTypes.VonHann);

                FourierResult fourierTorque = FourierAnalysis.Analyse(torqueSetpointValues);
                FourierResult fourierSpeed = FourierAnalysis.Analyse(speedSetpointValues);

                // Array containing all fourier half length
                int samplesize = fourierTorque.AbsoluteValues.Length;

                // Sort copy of values
                double[] sortedAbsoluteValues = new double[samplesize];

                // Sorted descending, so sortedAbsoluteValues[points] is the magnitude of rank
                // points.
                fourierTorque.AbsoluteValues.CopyTo(sortedAbsoluteValues, 0);
                Array.Sort(sortedAbsoluteValues);
                Array.Reverse(sortedAbsoluteValues);

                // Dominante Eingangsgr√∂√üe herausfinden
                int points = 0;
                // For each rank, the scan restarts at bin 0 (j = -1 becomes 0 after j++) and stops
                // at the first bin with that magnitude. When bins share a magnitude, every rank
                // for that value resolves to the lowest such index. The loop needs
                // samplesToEvaluate not to exceed samplesize.
                for (int j = 0; points < samplesToEvaluate; j++)
                {
                    if (fourierTorque.AbsoluteValues[j] == sortedAbsoluteValues[points])
                    {
                        const double V = 20;
                        double inputAbsolute = fourierTorque.AbsoluteValues[j];
                        double outputAbsolute = fourierSpeed.AbsoluteValues[j];
                        double a = fourierTorque.Phasing[j];
                        double b = fourierSpeed.Phasing[j];
                        // 20·log10 of the magnitude ratio gives gain in dB; for example, output
                        // 0.1 over input 1 gives -20 dB.
                        amplitude[i, j] = V * Math.Log10(outputAbsolute / inputAbsolute);
                        phase[i, j] = Fitting.CalculatePhase(a, b);
                        // The integer part evaluates to j·1000 before the division by
                        // 2·samplesize; for example, samplesize 1600 and j 16 give 16000 / 3200 =
                        // 5.
                        frequency[i, j] = j * 1000000 / 1000 / (2d * samplesize);
                        points++;
                        j = -1; // jump back to start index and go on
                    }
                }
            }

            //NEUSORTIERREIHENFOLGE, damit das Assesment funktioniert.

            for (int passNo = 0; passNo < data.Passes.Length; passNo++)
            {
                for (int j = 0; j < amplitude.GetLength(1); j++)
                {
                    // Only bins this pass selected add to the averages. The frequency of a bin is
                    // taken from the first pass that gives it a nonzero value.
                    if (amplitude[passNo, j] != 0)
                    {
                        amplitudeValues[j] += amplitude[passNo, j];
                        counter[j]++;
                        phaseValues[j] += phase[passNo, j];
                        counterphase[j]++;
                    }
                    if (frequencyValues[j] == 0)
                    {
                        frequencyValues[j] = frequency[passNo, j];
                    }
                }
            }

            // Bins with a count of 0 keep their value of 0, which AnalysePrbsData then filters
            // out.
            for (int j = 0; j < amplitudeValues.Length; j++)
            {
                if (counter[j] != 0)
                {
                    amplitudeValues[j] /= counter[j];
                }
                if (counterphase[j] != 0)
                {
                    phaseValues[j] /= counterphase[j];
                }
            }
        }

        /// <summary>
        /// Returns a new array with every sample divided by maxValue, so the input is left
        /// unchanged; for example, 50 with a rated value of 100 becomes 0.5.
        /// </summary>
        private double[] AbsoluteToRelativeValues(double[] signal, double maxValue)
        {
            double[] result = new double[signal.Length];

            for (int i = 0; i < signal.Length; i++)
            {
                result[i] = signal[i] / maxValue;
            }

            return result;
        }

        /// <summary>
        /// Builds a PrbsScopeData with the same pass structure, in which each channel used by the
        /// analysis kind holds time points of the same length spaced by interval. Channels the kind
        /// does not use stay unassigned.
        /// </summary>
        private PrbsScopeData CreateTimingInfo(PrbsScopeData data, double interval, int kindOfAnalysis)
        {
            PrbsScopeData result = new PrbsScopeData
            {
                Passes = new PrbsPassScopeData[data.Passes.Length]
            };

            for (int i = 0; i < data.Passes.Length; i++)
            {
                result.Passes[i] = new PrbsPassScopeData();

                switch (kindOfAnalysis)
                {
                    default:
                    case 0:
                        result.Passes[i].TorqueSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].TorqueSetpoint.Length, interval);
                        result.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedActual.Length, interval);
                        break;
                    case 1:
                        result.Passes[i].TorqueSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].TorqueSetpoint.Length, interval);
                        result.Passes[i].TorqueActual = SignalTransformation.GetTimePoints(data.Passes[i].TorqueActual.Length, interval);
                        break;
                    case 2:
                        result.Passes[i].MotorSpeedSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedSetpoint.Length, interval);
                        result.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedActual.Length, interval);
                        break;
                    case 3:
                        result.Passes[i].MotorPositionSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].MotorPositionSetpoint.Length, interval);
                        result.Passes[i].MotorPositionActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorPositionActual.Length, interval);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Linearly interpolates the amplitude at the desired crossover between the first bin above
        /// it and the previous bin. For example, bins at 4 and 6 Hz with -10 and -14 dB and a
        /// crossover of 5 give a slope of -2 and gainMax -12. If no bin lies above the crossover,
        /// gainMax stays 0.
        /// </summary>
        public double CalculateGain(AnalysisResultPrbs data, double desiredCrossOverFreq, double resetTime, double actualFeedbackFilterTime)
        {
            double gainMax = 0;
            int count = 1;

            double reciprocalValue;
            double omegaCrossOver = 2 * Math.PI * desiredCrossOverFreq;

            // Determine gain
            for (; count < data.Frequency.Length; count++)
            {
                if (data.Frequency[count] > desiredCrossOverFreq)
                {
                    double deltaFrequency = data.Frequency[count] - data.Frequency[count - 1];
                    double deltaAmplitude = data.Amplitude[count] - data.Amplitude[count - 1];
                    double slope = deltaAmplitude / deltaFrequency;

                    double delta = (desiredCrossOverFreq - data.Frequency[count - 1]) * slope;
                    gainMax = data.Amplitude[count - 1] + delta;
                    break;
                }
            }

            // The search continues above the crossover bin for the highest amplitude exceeding
            // gainMax; it counts as a resonance only if it is more than 5 dB above gainMax and
            // there are more than 10 bins.
            bool isResonance = false;
            int numCounter = count;
            double max = gainMax;
            double maxValueResonance = 0;

            for (; count < data.Amplitude.Length; count++)
            {
                if (data.Amplitude[count] > max)
                {
                    max = data.Amplitude[count];
                    numCounter = count;
                    isResonance = true;
                    maxValueResonance = max - gainMax;
                }
            }
            if (isResonance && (maxValueResonance > 5) && (data.Amplitude.Length > 10))
            {
                int i;
                // Averages up to seven bins centred on the peak, clipped at both array ends; i -
                // start is the number of bins actually summed.
                int start = numCounter - 3;
                double gainMaxMean = 0;
                if (start < 0)
                {
                    start = 0;
                }
                for (i = start; i < numCounter + 4; i++)
                {
                    if (i >= data.Amplitude.Length)
                    {
                        // Stops at the array end, so that the divisor below counts only the bins
                        // actually summed.
                        break;
                    }
                    gainMaxMean += data.Amplitude[i];
                }
                gainMaxMean /= i - start;
                // With a resonance, the converted gain is negated, which makes the returned gain
                // negative.
                reciprocalValue = -Math.Pow(10, gainMaxMean / 20);
            }
            else
            {
                // Converts dB to a linear factor; for example, -12 dB gives 10^-0.6 ≈ 0.251.
                reciprocalValue = Math.Pow(10, (gainMax / 20));
            }

            // kpos = x·sqrt((1+y²)/(1+x²)) / reciprocal. For example, 10 Hz gives ω ≈ 62.83; with
            // a reset time of 0.02, x ≈ 1.257; with no filter time, y = 0. Then P ≈ 0.388 and kpos
            // ≈ 0.782 / 0.251 ≈ 3.12.
            double x = omegaCrossOver * resetTime;
            double y = omegaCrossOver * actualFeedbackFilterTime;
            double P = (1 + y * y) / (1 + x * x);
            double kpos = x * Math.Sqrt(P) / reciprocalValue;
            return kpos;
        }

        /// <summary>
        /// Interpolates the phase at the crossover the same way CalculateGain interpolates
        /// amplitude, leaving it at 0 if no bin lies above the crossover. The reset time is then
        /// chosen so that the desired phase margin results after adding the feedback filter's
        /// arctangent phase lead.
        /// </summary>
        public double CalculateResetTime(AnalysisResultPrbs data, double desiredPhaseMargin, double desiredCrossOverFreq, double actualFeedbackFilterTime)
        {
            // Determine actual phase margin
            double phaseShift = 0;
            double invResetTime;

            double omegaCrossOver = 2 * Math.PI * desiredCrossOverFreq;
            for (int i = 1; i < data.Frequency.Length; i++)
            {
                if (data.Frequency[i] > desiredCrossOverFreq)
                {
                    double deltaFrequency = data.Frequency[i] - data.Frequency[i - 1];
                    double deltaPhase = data.Phase[i] - data.Phase[i - 1];
                    double slope = deltaPhase / deltaFrequency;

                    double delta = (desiredCrossOverFreq - data.Frequency[i - 1]) * slope;
                    phaseShift = data.Phase[i - 1] + delta;
                    break;
                }
            }

            // Phase lead by feedback filter
            double feedbackFilterLead = Math.Atan(omegaCrossOver * actualFeedbackFilterTime) * 180 / Math.PI;

            // Calculate desired reset time
            phaseShift = desiredPhaseMargin - 180 - phaseShift + feedbackFilterLead;
            // For example, a margin of 60, a phase of -150 and no filter give 60 - 180 + 150 =
            // 30°, so invResetTime = -62.83·tan 30° ≈ -36.3 and the reset time ≈ 0.0276.
            invResetTime = -omegaCrossOver * Math.Tan(phaseShift * Math.PI / 180);

            double resetTime;
            // A zero inverse, for example when the combined angle is exactly 0, falls back to a
            // reset time of 1000.
            if (invResetTime != 0)
                resetTime = 1 / Math.Abs(invResetTime);

            else
                resetTime = 1000;

            return resetTime;
        }

        /// <summary>
        /// Finds the lowest amplitude below 0 among all bins except the last and returns
        /// 1/frequency of that bin, rounded to 3 decimals and formatted with the current culture;
        /// for example, a minimum at 20 Hz gives 0.05. It returns 0 if no amplitude is negative.
        /// </summary>
        public string GetMaxVerschliffzeit(AnalysisResultPrbs data)
        {
            double verschliffFrequenz = 0;
            double verschliffZeitausgabe = 0;
            for (int i = 0; i < data.Frequency.Length - 1; i++)
            {
                if (data.Amplitude[i] < verschliffFrequenz)
                {
                    verschliffFrequenz = data.Amplitude[i];
                    verschliffZeitausgabe = Math.Round((1 / data.Frequency[i]), 3);
                }
            }
            return verschliffZeitausgabe.ToString();
        }

        /// <summary>
        /// Returns the frequency of the bin just before the first bin (checking indices 1 to
        /// Length-2) whose phase minus desiredPhaseMargin falls below -180, or 0 if none does. For
        /// example, with a margin of 60, Phase[i+1] = -125 gives -185 and returns Frequency[i].
        /// </summary>
        public double ActualPhaseMargin(AnalysisResultPrbs data, int desiredPhaseMargin)
        {
            double a = 0;
            for (int i = 0; i < data.Frequency.Length - 2; i++)
            {
                if ((data.Phase[i + 1] - desiredPhaseMargin) < -180)
                {
                    a = data.Frequency[i];
                    break;
                }
            }
            return a;
        }

        /// <summary>
        /// Applies the DC short-circuit brake for time seconds, blocking the calling thread. In
        /// motor control mode 2, the brake current is temporarily set to the GetNennstrom value and
        /// restored afterwards. A controller that was inhibited is released for the hold and
        /// inhibited again at the end. For example, time 2 gives 2000 ms.
        /// </summary>
        public void WeBrakeForNobody(float time)
        {
            bool controllerGesperrt = false;
            double currentBrakeCurrent = 0;
            double currentNennstrom = 0;
            int currentMotorControl = Device.GetMotorCtrl();
            if (currentMotorControl == 2)
            {
                currentBrakeCurrent = Device.GetBrakeCurrent();
                currentNennstrom = Device.GetNennstrom();
                Device.SetBrakeCurrent(currentNennstrom);
            }
            Device.Activate_DC_ShortCut_Brake(true);

            if (Device.GetControllerInhibit())
            {
                Device.SetControllerInhibit(false);
                controllerGesperrt = true;
            }
            int hold_time_ms = Convert.ToInt32(time * 1000);
            System.Threading.Thread.Sleep(hold_time_ms);
            Device.Activate_DC_ShortCut_Brake(false);
            if (currentMotorControl == 2)
            {
                Device.SetBrakeCurrent(currentBrakeCurrent);
            }
            if (controllerGesperrt)
            {
                Device.SetControllerInhibit(true);
            }
        }

        /// <summary>
        /// Raises ProgressChanged only when at least one handler is attached.
        /// </summary>
        private void OnProgressChanged(Stages activeStage, int stageProgress)
        {
            if (ProgressChanged != null)
                ProgressChanged(this, new ProgressReportEventArgs(activeStage, stageProgress));
        }

        /// <summary>
        /// PRBS pass
        /// </summary>
        private bool StagePrbsSinglePass(int passNo, int kindOfAnalysis, int mfeLowOrLong, int mfePrbsWithDCBrake)
        {
            // A pass returns true on failure: either the scope ran for more than 10 seconds or the
            // drive reported an error. Either way, its scope data is still stored before
            // returning.
            Tracer.EnterMethod();

            bool timeout = false;
            bool error = false;

            Tracer.Debug("Starting pass {0}...", passNo);
            Device.PrbsStart(passNo, kindOfAnalysis, mfeLowOrLong);
            // Releasing the inhibit lets the drive follow the PRBS excitation; the 1 s sleep
            // before scope start follows.
            Device.SetControllerInhibit(false);

            Tracer.Debug("Waiting before scope start...");
            System.Threading.Thread.Sleep(1000);

            Tracer.Debug("Starting scope...");
            Device.ScopeStart();

            DateTime before = DateTime.Now;
            DateTime now = before;
            int dSek;
            // Wait for scope to finish
            do
            {
                Tracer.Debug("Waiting for scope to finish...");
                System.Threading.Thread.Sleep(100);

                now = DateTime.Now;
                // Truncated whole seconds, so the timeout fires at the first 100 ms poll where at
                // least 11 s have elapsed; 10.9 s still counts as 10.
                dSek = (int)(now - before).TotalSeconds;
                if (dSek > 10)
                {
                    // 10 secs timeout
                    Device.ScopeStop();
                    timeout = true;
                }

                error = Device.GetErrorActive();
                if (error)
                {
                    Device.ScopeStop();
                }
            }
            while (Device.ScopeActive() && !timeout && !error);

            // These message boxes are modal and block this thread until the user dismisses them.
            if (timeout)
                System.Windows.Forms.MessageBox.Show(Properties.Resources.TriggerNichtErkannt);

            if (error)
                System.Windows.Forms.MessageBox.Show(Properties.Resources.ErrorStopMeasurement);

            Tracer.Debug("Stopping PRBS pass {0}...", passNo);
            // The DC brake is applied for 2 s only when mfePrbsWithDCBrake is exactly 1.
            if (mfePrbsWithDCBrake == 1)
            {
                WeBrakeForNobody(2f);
            }
            Device.PrbsStop();
            // DriveHalt inhibits the controller and waits for standstill before the data is stored
            // and the next pass starts.
            DriveHalt();

            // Store scope data to file
            Tracer.Debug("Storing scope data...");
            // Stores this pass's scope data under the PRBS stage, the pass number and the analysis
            // kind; AnalysePrbsData later works on scope data of this form.
            Device.StoreScopeData(Stages.Prbs, passNo, kindOfAnalysis, 0);

            // Stop scope
            Tracer.Debug("Stopping scope...");
            Device.ScopeStop();

            Tracer.LeaveMethod();

            return timeout || error;
        }

        /// <summary>
        /// Inhibit controller and wait until drive has stopped
        /// </summary>
        private void DriveHalt()
        {
            // Has no timeout: if the speed never falls below 5, this loop polls every 10 ms
            // indefinitely.
            Tracer.EnterMethod();

            Device.SetControllerInhibit(true);

            while (DriveIsMoving())
            {
                Tracer.Debug("Drive has not stopped yet. Waiting...");
                System.Threading.Thread.Sleep(10);
            }

            Tracer.LeaveMethod();
        }

        /// <summary>
        /// Check return value if drive is still moving
        /// </summary>
        private bool DriveIsMoving()
        {
            int value = Device.GetActualSpeedRPM();

            // The drive counts as stopped when the absolute speed is below 5; for example, -4
            // counts as stopped and 5 as moving.
            bool result = Math.Abs(value) >= 5;

            return result;
        }

        /// <summary>
        /// Maps the analysis kind to the progress stage; any unknown kind reports under
        /// Stages.Prbs.
        /// </summary>
        private void Fortschritt(int kindOfAnalysis, int fortschritt)
        {
            switch (kindOfAnalysis)
            {
                default:
                case 0:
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
