using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;

using LoadIdentificationAddIn.Tools;
using System.Windows.Forms;
using Lanrovel.Engineering;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Interfaces;
using LoadIdentificationAddIn.Exceptions;
using static System.Math;


namespace LoadIdentificationAddIn.Manager
{
    /// <summary>
    /// Manager to run PRBS measurements on the drive and to analyse the recorded data.
    /// </summary>
    public class PrbsManager8400 : IPrbsManager
    {
        /// <summary>The tracing object for this instance</summary>
        private ITracing Tracer;


        public PrbsManager8400()
        {
            // Initialize tracer
            Tracer = SystemManager.GetTracing(this);
            Tracer.EnterMethod();

            Tracer.LeaveMethod();
        }

        public IIdentificationDevice Device
        {
            get;
            set;
        }

        public event ProgressReportEventHandler ProgressChanged;

        private const int MaxSampleCount = 1000;

        /// <summary>
        /// Runs five excitation passes with scope recording and always leaves the drive inhibited
        /// with its backed-up parameters restored. Any failed or aborted pass ends in a
        /// StageFailureException thrown from the finally block.
        /// </summary>
        public void BeginPrbsSequence(float amplitude, int kindOfAnalysis, int kindOfExitation, int mfeWithLowFreq, int mfePrbsWithDCBrake)
        {
            bool success = false;
            bool failure = false;
            try
            {
                // Reports 10, 20, 40, 60, 80 and 90 percent along the passes, under the stage that
                // Fortschritt picks for this kind of analysis.
                Fortschritt(kindOfAnalysis, 10);

                // Make sure the drive does not actuate
                DriveHalt();

                // Create backup
                Tracer.Debug("Creating backup...");
                // The backup must be taken before any scope or PRBS parameter is written, because
                // PrbsBackupApply in the finally block restores exactly this state.
                Device.PrbsBackupMake();


                // Reset speed setpoint in case it was active
                Device.SetTargetVelocity(0);

                int triggerChannel = 1;
                int triggerLevel = 0;
                // The position analysis triggers on channel 3 at level 10. All other kinds trigger
                // on channel 1 at level 0.
                if (kindOfAnalysis == 3)
                {
                    triggerChannel = 3;
                    triggerLevel = 10;
                }

                // Set scope parameters
                ScopeSettings scopeConfig = new ScopeSettings
                {
                    SampleRate = 1000, // Hz
                    SampleCount = MaxSampleCount,
                    TriggerMode = 1, // internal, value change
                    TriggerChannel = triggerChannel,
                    TriggerLevel = triggerLevel, // arbitrary
                    TriggerDelay = 0
                };
                // The channel pair chosen here must match the arrays that AnalysePrbsData and
                // CreateTimingInfo read for the same kindOfAnalysis. Unknown values fall back to
                // the current case.
                switch (kindOfAnalysis)
                {
                    case 0: // Current
                    default:
                        Device.SetScopeParams(scopeConfig, ChannelTypes.MotorTorqueSetpoint, ChannelTypes.MotorSpeedActual, ChannelTypes.Inactive);
                        break;
                    case 1: // Speed
                        Device.SetScopeParams(scopeConfig, ChannelTypes.MotorTorqueSetpoint, ChannelTypes.MotorTorqueActual, ChannelTypes.Inactive);
                        break;
                    case 2: // Position
                        Device.SetScopeParams(scopeConfig, ChannelTypes.MotorSpeedSetPoint, ChannelTypes.MotorSpeedActual, ChannelTypes.Inactive);
                        break;
                    case 3: // Densification
                        Device.SetScopeParams(scopeConfig, ChannelTypes.MotorPositionSetPoint, ChannelTypes.MotorPositionActual, ChannelTypes.Inactive);
                        break;
                }

                Tracer.Debug("Setting PRBS parameters...");

                
                int prbsSequenceLength = 2;

                Device.SetPrbsParams(prbsSequenceLength, amplitude, kindOfAnalysis);

                // Do each pass
                failure = StagePrbsSinglePass(1, kindOfAnalysis, 0, mfePrbsWithDCBrake);
                Fortschritt(kindOfAnalysis, 20);

                // A pass runs only if every earlier pass returned false. StagePrbsSinglePass
                // returns true when the scope timed out or the drive reported an error, so either
                // skips all remaining passes.
                if (!failure) failure |= StagePrbsSinglePass(2, kindOfAnalysis, 0, mfePrbsWithDCBrake);
                Fortschritt(kindOfAnalysis, 40);

                if (!failure) failure |= StagePrbsSinglePass(3, kindOfAnalysis, 0, mfePrbsWithDCBrake);

                Fortschritt(kindOfAnalysis, 60);

                if (!failure) failure |= StagePrbsSinglePass(4, kindOfAnalysis, 0, mfePrbsWithDCBrake);
                Fortschritt(kindOfAnalysis, 80);

                if (!failure) failure |= StagePrbsSinglePass(5, kindOfAnalysis, 0, mfePrbsWithDCBrake);

                Fortschritt(kindOfAnalysis, 90);
                success = !failure;

            }
            catch (Exception e)
            {
                // Only these exception types are logged and turned into a failed stage. Any other
                // exception is rethrown unchanged, and the finally block still restores the drive.
                if (e is ParamReadException || e is ParamWriteException || e is FileReadException || e is StageFailureException ||
                    e is ThreadAbortException)
                {
                    Tracer.Exception(e);
                    success = false;
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Stop scope, make sure, it is stopped
                try
                {
                    // The order matters: stop the excitation, then the scope, then inhibit the
                    // controller, then restore the parameters. Errors in this cleanup are
                    // swallowed so they cannot hide the original exception.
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
                    // Inhibit controller after stopping scope to avoid problems while drive is still actuating
                    Device.SetControllerInhibit(true);
                }
                catch
                {
                }
                try
                {
                    // Apply backup
                    Device.PrbsBackupApply();
                }
                catch
                {
                    // Swallow exceptions of that call if happened before any ParamWriteExceptions or similar were handled
                }

                // Throwing here also replaces a handled exception with StageFailureException, so
                // callers see a single failure type.
                if (!success) throw new StageFailureException("PRBS stage failed!");
                Tracer.LeaveMethod();
            }
        }


        /// <summary>
        /// Clean raw data, characterize data and fit transfer function
        /// </summary>
        /// <param name="data"></param>
        /// <param name="kindOfExitation"></param>
        /// <returns>index[0] von lowest to highest stage!</returns>
        public AnalysisResultPrbs AnalysePrbsData(PrbsScopeData data, int kindOfAnalysis, int kindOfExitation, int mfeLowOrLong)
        {
            // get sample count
            int numSamples = 0;
            switch(kindOfAnalysis)
            {
                case 0: // Current
                default:
                     numSamples = data.Passes[0].TorqueSetpoint.Length;
                    break;
                case 1: // Speed
                     numSamples = data.Passes[0].TorqueSetpoint.Length;
                    break;
                case 2: // Position
                    numSamples = data.Passes[0].MotorSpeedSetpoint.Length;
                    break;
                case 3: // Densification
                     numSamples = data.Passes[0].MotorPositionSetpoint.Length;
                    break;
            }

            // allocate memory for results
            double[] amplitude = new double[numSamples];
            double[] phase = new double[numSamples];
            double[] frequency = new double[numSamples];

            // allocate memory
            int savePoints =  300 / data.Passes.Length;


            // save variables for each pass
            double[,] tempAmplitude = new double[data.Passes.Length, amplitude.Length];
            double[,] tempPhase = new double[data.Passes.Length, phase.Length];
            double[,] tempFrequency = new double[data.Passes.Length, frequency.Length];

            // some help arries
            double[] countAmps = new double[amplitude.Length];
            double[] countPhase = new double[phase.Length];

            // implement fourier

            double[] input, output;
            int passSampleCount;

            // we need to normalize M and N signal to see M/N
            double ratedTorque = Device.GetRatedTorque(); ; // Nm
            double ratedSpeed = Device.GetRatedSpeedRPM(); // rpm
            double ratedCurrent = Device.GetRatedCurrent(); // Arms
            double excitationAmplitude = Device.GetExcitationAmplitude(); // Arms
            double excitationOffset = Device.GetExcitationOffset(); // Arms
            string fChopper = Device.GetFchop(); // kHz

            // PIDSST
            double vpSpeed = Device.GetVpN();				// [1/s]
            double tnSpeed = Device.GetTnN();				// [s]
            double tvSpeed = Device.GetTvN();				// [s]
            double tFilt = Device.GetTfiltN();				// [s]

            // PIState
            double vpCurrent = Device.GetVpI();				// [Vs]
            double tnCurrent = Device.GetTnI();				// [s]

            // PropDrzNenner
            double vpPosition = Device.GetVpP();			// [1/s]



            // fourier analysis
            for (int i = 0; i < data.Passes.Length; i++)
            {

                switch (kindOfAnalysis)
                {
                    case 0: // Current
                    default:
                        // passSampleCount always comes from pass 0, so the frequency axis assumes
                        // that every pass has the same length as the first one.
                        passSampleCount = data.Passes[0].TorqueSetpoint.Length;
                        input = new double[(int)data.Passes[i].TorqueSetpoint.Length];
                        output = new double[data.Passes[i].MotorSpeedActual.Length];
                        Array.Copy(data.Passes[i].TorqueSetpoint, input, input.Length);
                        Array.Copy(data.Passes[i].MotorSpeedActual, output, output.Length);

                        for (int j = 0; j < input.Length; j++)
                        {
                            input[j] = input[j] / ratedTorque;
                            output[j] = output[j] / ratedSpeed;
                        }

                        break;
                    case 1: // Speed
                        passSampleCount = data.Passes[0].TorqueSetpoint.Length;
                        input = new double[(int)data.Passes[i].TorqueSetpoint.Length];
                        output = new double[data.Passes[i].TorqueActual.Length];
                        Array.Copy(data.Passes[i].TorqueSetpoint, input, input.Length);
                        Array.Copy(data.Passes[i].TorqueActual, output, output.Length);

                        for (int j = 0; j < input.Length; j++)
                        {
                            input[j] = input[j] / ratedTorque;
                            output[j] = output[j] / ratedTorque;

                        }

                        break;
                    case 2: // Position
                        passSampleCount = data.Passes[0].MotorSpeedSetpoint.Length;
                        input = new double[(int)data.Passes[i].MotorSpeedSetpoint.Length];
                        output = new double[data.Passes[i].MotorSpeedActual.Length];
                        Array.Copy(data.Passes[i].MotorSpeedSetpoint, input, input.Length);
                        Array.Copy(data.Passes[i].MotorSpeedActual, output, output.Length);
                        for (int j = 0; j < input.Length; j++) { input[j] = input[j] / ratedSpeed; output[j] = output[j] / ratedSpeed; }

                        break;
                    case 3: // Densification
                        passSampleCount = data.Passes[0].MotorPositionSetpoint.Length;
                        input = new double[(int)data.Passes[i].MotorPositionSetpoint.Length];
                        output = new double[data.Passes[i].MotorPositionActual.Length];
                        Array.Copy(data.Passes[i].MotorPositionSetpoint, input, input.Length);
                        Array.Copy(data.Passes[i].MotorPositionActual, output, output.Length);
                        break;
                }


                // The Hann window reduces leakage between bins before the transform. Input and
                // output use the same window, so it largely cancels in the ratio.
                input = SignalTransformation.Window(input, WindowTypes.VonHann);
                output = SignalTransformation.Window(output, WindowTypes.VonHann);

                // Get fourier analyses
                FourierResult fourierInput = FourierAnalysis.Analyse(input);
                FourierResult fourierOutput = FourierAnalysis.Analyse(output);

                numSamples = fourierInput.AbsoluteValues.Length;

                // copy array 
                double[] fourierInAbsoluteCopy = new double[numSamples];
                fourierInput.AbsoluteValues.CopyTo(fourierInAbsoluteCopy, 0);
                // sort array
                Array.Sort(fourierInAbsoluteCopy);
                // start from the most significant fs to the less significant one
                Array.Reverse(fourierInAbsoluteCopy);

                // start column for saving
                int tempAmplitueCount = 0;

                // save for amplitude 0 to 50 save index 0 to 50 for phase
                // save index for fres from 0 to 199
                // amplitude
                for (int k = 0; tempAmplitueCount < savePoints; k++)
                {

                    // if we hit the proper one
                    if (fourierInput.AbsoluteValues[k] == fourierInAbsoluteCopy[tempAmplitueCount])
                    {
                        const int ratedAmplitude = 1;

                        double normedMotorAbs = fourierOutput.AbsoluteValues[k] / ratedAmplitude;
                        double normedSetpointAbs = fourierInput.AbsoluteValues[k] / ratedAmplitude;
                        double setpointPhasing = fourierInput.Phasing[k];
                        double motorPhasing = fourierOutput.Phasing[k];
                        // Gain in dB is 20·log10(|out|/|in|). For example, an output magnitude of
                        // 0.5 over an input magnitude of 1.0 gives about -6 dB.
                        tempAmplitude[i, k] = 20 * Math.Log10(normedMotorAbs / normedSetpointAbs);
                        // Calculate the phase difference between setpoint and motor phasing and ensure it is between -180° and 180° 
                        double phaseDifference = motorPhasing - setpointPhasing;
                        // The phase difference is wrapped into [-180, 180). For example, 190
                        // becomes -170 and -200 becomes 160.
                        if (phaseDifference >= 180)
                            phaseDifference -= 360;
                        else if (phaseDifference < -180)
                            phaseDifference += 360;
                        tempPhase[i, k] = phaseDifference;

                        //assigning frequency with: index*samplingFreq/sampNr
                        tempFrequency[i, k] = (double)(k * 1000000 / MaxSampleCount) / passSampleCount;
                        tempAmplitueCount++;
                        // Bins never matched in any pass keep a gain of exactly 0 dB. The merge
                        // and compaction steps use that zero as "not measured".
                        k = -1;
                    }

                }

            }


            // Zusammenführung der Messdaten
            for (int i = 0; i < data.Passes.Length; i++)
            {
                for (int j = 0; j < tempAmplitude.GetLength(1); j++)
                {
                    // A bin counts toward the average only in the passes where it was kept. A
                    // measured gain of exactly 0 dB is therefore treated like a missing value.
                    if (tempAmplitude[i, j] != 0)
                    {
                        amplitude[j] += tempAmplitude[i, j];
                        countAmps[j] += 1;
                        phase[j] += tempPhase[i, j];
                        countPhase[j] += 1;
                    }

                    // Each bin takes its frequency from the first pass that gives a nonzero value.
                    // Since all passes share passSampleCount, the value is the same for every
                    // pass.
                    if (frequency[j] == 0)
                    {
                        frequency[j] = tempFrequency[i, j];
                    }
                }
            }

            // calculate average value for mean phase graph
            for (int i = 0; i < amplitude.Length; i++)
            {
                if(!(countAmps[i] == 0)) {
                    amplitude[i] = amplitude[i] / countAmps[i];
                }
                if (!(countPhase[i] == 0))
                {
                    phase[i] = phase[i] / countPhase[i];
                }
            }



            // delete all other datapoints created by the fourier transformation
            // count non zero members
            int tempCounter = 0;
            for (int i = 0; i < amplitude.Length; i++)
            {
                if (amplitude[i] != 0) tempCounter++;
            }

            double[] gainBuffer = new double[tempCounter];
            double[] phaseBuffer = new double[tempCounter];
            double[] frequencyBuffer = new double[tempCounter];

            // copy all significant values
            int j_tempArray = 0;
            // The index i grows in bin order, so the compacted arrays stay sorted by frequency.
            // This is what the interpolation in CalculateGain and CalculateResetTime relies on.
            for (int i = 0; j_tempArray < tempCounter; i++)
            {
                if (amplitude[i] != 0)
                {
                    gainBuffer[j_tempArray] = amplitude[i];
                    phaseBuffer[j_tempArray] = phase[i];
                    frequencyBuffer[j_tempArray] = frequency[i];
                    j_tempArray++;
                }
            }

            // minimize phase shifts from start to zero
            phaseBuffer = SignalTransformation.Smooth(phaseBuffer, 1);



            // The time axes use a 1 ms step, which matches the 1000 Hz scope sample rate.
            LoadIdentificationAddIn.ContainerClasses.PrbsScopeData SampleTimeInfo = CreateTimingInfo(data, 1.0 / 1000, kindOfAnalysis);


            // copy to AnalysisResultPrbs


            AnalysisResultPrbs dataToReturn = new AnalysisResultPrbs
            {
                Amplitude = gainBuffer,
                Frequency = frequencyBuffer,
                Phase = phaseBuffer,
                SampleTime = 1000,
                KindOfPlant = kindOfAnalysis,
                KindOfExcitation = kindOfExitation,

                N_rated = ratedSpeed,					// [rpm]
                M_rated = ratedTorque,					// [Nm]
                M_excitation = excitationAmplitude,		// [Nm]
                M_offset = excitationOffset,			// [Nm]
                Fchop = fChopper,						// [kHz]

                // PropDrzNenner
                Vp_Pos = vpPosition,					// [1/s]
                // PIDSST
                Vp_Drz = vpSpeed,						// [1/s]
                Tn_Drz = tnSpeed,						// [s]
                Tv_Drz = tvSpeed,						// [s]
                Tfilt = tFilt,							// [s]

                // PIState
                Vp_Cur = vpCurrent,						// [Vs]
                Tn_Cur = tnCurrent,						// [s]

                // LocalRun measurement values
                ScopeDataValue = data,
                ScopeDataTime = SampleTimeInfo
            };

            return dataToReturn;
        }


        /// <summary>
        /// Builds a structure shaped like the recording, where each used channel holds its time
        /// points instead of its samples. It fills only the channel pair that matches
        /// kindOfAnalysis.
        /// </summary>
        private PrbsScopeData CreateTimingInfo(PrbsScopeData data, double interval, int kindOfAnalysis)
        {
            PrbsScopeData dataB = new PrbsScopeData
            {
                Passes = new PrbsPassScopeData[data.Passes.Length]
            };
            PrbsScopeData dataR = dataB;


            for (int i = 0; i < data.Passes.Length; i++)
            {
                dataR.Passes[i] = new PrbsPassScopeData();
                switch (kindOfAnalysis)
                {
                    case 0: // Current
                    default:
                        dataR.Passes[i].TorqueSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].TorqueSetpoint.Length, interval);
                        dataR.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedActual.Length, interval);
                        break;
                    case 1: // Speed
                        dataR.Passes[i].TorqueSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].TorqueSetpoint.Length, interval);
                        dataR.Passes[i].TorqueActual = SignalTransformation.GetTimePoints(data.Passes[i].TorqueActual.Length, interval);
                        break;
                    case 2: // Position
                        dataR.Passes[i].MotorSpeedSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedSetpoint.Length, interval);
                        dataR.Passes[i].MotorSpeedActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorSpeedActual.Length, interval);
                        break;
                    case 3: // Densification
                        dataR.Passes[i].MotorPositionSetpoint = SignalTransformation.GetTimePoints(data.Passes[i].MotorPositionSetpoint.Length, interval);
                        dataR.Passes[i].MotorPositionActual = SignalTransformation.GetTimePoints(data.Passes[i].MotorPositionActual.Length, interval);
                        break;
                }
            }

            return dataR;
        }

        /// <summary>
        /// Derives the proportional gain Vp from the measured gain at the desired crossover
        /// frequency, corrected for the reset time and the feedback filter time.
        /// </summary>
        public double CalculateGain(AnalysisResultPrbs data, double desiredCrossOverFreq, double resetTime, double actualFeedbackFilterTime)
        {
            // calculate resulting PRBS Ampltide
            double gainAtDesiredCrossOverFreq = 0;

            int i;
            // This interpolates linearly between the last point at or below the crossover
            // frequency and the first point above it. For example, with 9 Hz at -2 dB and 11 Hz at
            // -6 dB, a crossover of 10 Hz gives -4 dB. If no frequency exceeds the crossover, the
            // gain stays 0 dB and i ends at the array length.
            for (i = 1; i < data.Frequency.Length; i++)
            {
                if (data.Frequency[i] > desiredCrossOverFreq)
                {
                    // Linearisierung zwischen Datenpunkten um Verstärkung an der Stelle zu berechnen
                    double deltaF = data.Frequency[i] - data.Frequency[i - 1];                  // X
                    double deltaA = data.Amplitude[i] - data.Amplitude[i - 1];                  // Y
                    double steigungLinie = deltaA / deltaF;                                     // Y/X
                    double dfLinie = (desiredCrossOverFreq - data.Frequency[i - 1]) * steigungLinie;    // Wert bei X=deltaADesired
                    gainAtDesiredCrossOverFreq = data.Amplitude[i - 1] + dfLinie;
                    break;
                }
            }

            //search next maxima of gain above fcD
            bool exciteTo0 = false;
            int indexExciteTo0 = i;
            double maxGainAfterCutOff = gainAtDesiredCrossOverFreq;
            double gainDeltaToMaxGain = 0;
            // Searches above the crossover for a peak higher than the interpolated gain, recording
            // the highest one and its index.
            while (i < data.Amplitude.Length)
            {
                if (data.Amplitude[i] > maxGainAfterCutOff)
                {
                    // new maxima found
                    maxGainAfterCutOff = data.Amplitude[i];
                    indexExciteTo0 = i;
                    exciteTo0 = true;
                    gainDeltaToMaxGain = maxGainAfterCutOff - gainAtDesiredCrossOverFreq;
                }
                i += 1;
            }

            double mfe;
            const int gainStartFreqMinHgtDb = 5;
            // A peak more than 5 dB above the crossover gain, with more than 10 data points
            // available, switches to the peak branch. That branch uses the mean gain around the
            // peak, and mfe is negated.
            if (exciteTo0 && (gainDeltaToMaxGain > gainStartFreqMinHgtDb)
                && (data.Amplitude.Length > 10))
            {
                // check for Absenkungshoehe - take jitter of gain to an account
                int lowerIndex = indexExciteTo0 - 3;
                // mean value of gain vector to reduce jitter in bode plot
                double gainMeanVal = 0;
                if (lowerIndex < 0)
                {
                    lowerIndex = 0;
                }
                // The mean covers indices peak-3 to peak+3, clipped at both ends, so it uses up to
                // 7 points. The divisor i - lowerIndex counts only the points actually summed.
                for (i = lowerIndex; i < indexExciteTo0 + 4; i++)
                {
                    if (i >= data.Amplitude.Length)
                    {
                        // end of vector reached
                        break;
                    }
                    gainMeanVal = gainMeanVal + data.Amplitude[i];
                }
                gainMeanVal = gainMeanVal / (i - lowerIndex);
                // This converts dB to a linear factor, so 20 dB gives a factor of 10.
                mfe = -Pow(10, gainMeanVal / 20);
            }
            else
            {
                mfe = Pow(10, gainAtDesiredCrossOverFreq / 20);
            }


            // calculate omega
            double omegaRes = 2.0 * PI * desiredCrossOverFreq;									// [rad/s]

 
            double Tn = omegaRes * resetTime;										            // [rad]
            double come = omegaRes * actualFeedbackFilterTime;									// [rad]

            // gPeR = (1+(ωTf)²)/(1+(ωTn)²). For example, with ωTn = 0.628 and ωTf = 0, gPeR is
            // about 0.717.
            double gPeR = (1.0 + come * come) / (1.0 + Tn * Tn);                                // 1

            double Vp = Tn * Sqrt(gPeR) / mfe;														// [1/s]
            return Vp;
        }

		/// <summary>
		/// Derives the reset time from the phase measured at the crossover, the desired phase
		/// margin and the phase lag of the feedback filter.
		/// </summary>
		public double CalculateResetTime(AnalysisResultPrbs data, double desiredPhaseMargin, double desiredCrossOverFreq, double actualFeedbackFilterTime)
        {
            // approximate Phasengang linear 
            double phaseAtDesiredCrossOverFreq = 0;
            double Tn;
            for (int i = 1; i < data.Frequency.Length; i++)
            {
                if (data.Frequency[i] > desiredCrossOverFreq)
                {
                    // linearize between data points to calculate phase mFE at desired the cross over frequency
                    var deltaPhi = data.Phase[i] - data.Phase[i - 1];
                    var deltaF = data.Frequency[i] - data.Frequency[i - 1];
                    var steigungLinie = deltaPhi / deltaF;
                    double dfLinie = (desiredCrossOverFreq - data.Frequency[i - 1]) * steigungLinie;
                    phaseAtDesiredCrossOverFreq = data.Phase[i - 1] + dfLinie;

                    break;
                }
            }

            // calculate omega
            double omegaRes = 2.0 * Math.PI * desiredCrossOverFreq; // [rad]

            // calculate phase error correction
            double phaseErrorCorrection = Math.Atan(omegaRes * actualFeedbackFilterTime) * 180.0 / Math.PI; // [Deg]

            // calculate resulting Tn
            Tn = desiredPhaseMargin - 180.0 - phaseAtDesiredCrossOverFreq + phaseErrorCorrection;
            Tn = -omegaRes * Math.Tan(Tn * Math.PI / 180.0);

            // A tangent of exactly zero would divide by zero, so the reset time falls back to 1000
            // s. Abs keeps the result positive whatever the sign of the tangent.
            if (Tn != 0.0)
            {
                Tn = 1.0 / Math.Abs(Tn); // [s]					
            }
            else
            {
                Tn = 1000.0; // [s]
            }

            return Tn;
        }

		/// <summary>
		/// Returns as text the period 1/f, rounded to milliseconds, of the lowest negative gain
		/// point. For example, a minimum at 8 Hz gives "0.125". If no gain is below 0 dB, it
		/// returns "0". The last data point is never examined.
		/// </summary>
		public string GetMaxVerschliffzeit(AnalysisResultPrbs data)
        {
            double maxAmp = 0;
            double toReturnTime = 0;

            // lowest value of amplitude in bode plot is the point we want
            for (int i = 0; i < data.Frequency.Length - 1; i++)
            {
                if (data.Amplitude[i] < maxAmp)
                {
                    maxAmp = data.Amplitude[i];

                    // calculate time by frequency
                    toReturnTime = Math.Round(1 / data.Frequency[i], 3);
                }
            }

            // that is the time we could possible want to have
            return toReturnTime.ToString();
        }

        /// <summary>
        /// The result is a frequency, not an angle. It is the frequency one point before the first
        /// phase that, shifted by desiredPhaseMargin, drops below -180°, and it is 0 if no such
        /// point exists.
        /// </summary>
        public double ActualPhaseMargin(AnalysisResultPrbs data, int desiredPhaseMargin)
        {
			double actualPhaseMargin = 0;

			// Searching for Frequency with phalse just with actual phase margin set in controller
			for (int i = 0; i < data.Frequency.Length - 2; i++)
            {
                if (data.Phase[i + 1] - desiredPhaseMargin < -180d)
                {
                   actualPhaseMargin = data.Frequency[i];
                    break;
                }
            }

            return actualPhaseMargin;
        }

		/// <summary>
		/// Applies the DC short-circuit brake for time seconds, for example 1.5 s sleeps 1500 ms.
		/// For motor control type 2, it temporarily sets the brake current to the rated current and
		/// restores the previous value afterwards.
		/// </summary>
		public void WeBrakeForNobody(float time)
        {
            bool controllerInhibit = false;
            double brakeCurrent = 0;
            double nominalCurrent = 0;
            int motorControlType = Device.GetMotorCtrl();
            if (motorControlType == 2) // ASM
            {
                brakeCurrent = Device.GetBrakeCurrent();
                nominalCurrent = Device.GetNennstrom();
                Device.SetBrakeCurrent(nominalCurrent);
            }
             // activate dc short cut
            Device.Activate_DC_ShortCut_Brake(true);
            // The controller inhibit is lifted while braking and set again afterwards only if it
            // was set before.
            if (Device.GetControllerInhibit())
            {
                Device.SetControllerInhibit(false);
                controllerInhibit = true;
            }

            int sleepTime = Convert.ToInt32(time * 1000);
            Thread.Sleep(sleepTime);



            Device.Activate_DC_ShortCut_Brake(false);
            if (motorControlType == 2) // ASM
            {
                Device.SetBrakeCurrent(brakeCurrent);
            }
            if (controllerInhibit)
            {
                Device.SetControllerInhibit(true);
            }
        }

        /// <summary>
        /// Run when current progress changes
        /// </summary>
        private void OnProgressChanged(Stages activeStage, int stageProgress)
        {
            // Raise event
            if (ProgressChanged != null) ProgressChanged(this, new ProgressReportEventArgs(activeStage, stageProgress));
        }

        /// <summary>
        /// Runs one excitation pass and stores its scope data under passNo. The result is true on
        /// a scope timeout or a drive error; a drive error stops the pass and is reported to the
        /// user.
        /// </summary>
        private bool StagePrbsSinglePass(int passNo, int kindOfAnalysis, int mfeLowOrLong, int mfePrbsWithDCBrake)
        {
            Tracer.EnterMethod();

            bool scopeTimedOut = false;
            bool prbsError = false;

            // Start pass
            Tracer.Debug("Starting pass {0}...", passNo);
            Device.PrbsStart(passNo, kindOfAnalysis, mfeLowOrLong);
            Device.SetControllerInhibit(false);

            Tracer.Debug("Waiting before scope start...");

            // Wait for device to do its magic
            Thread.Sleep(MaxSampleCount);

            // Start scope
            Tracer.Debug("Starting scope...");
            Device.ScopeStart();

            int diffSec;

            DateTime beforeWait = System.DateTime.Now;
            DateTime afterWait = beforeWait;

            do
            {
                // Sleep for 100 ms
                Tracer.Debug("Waiting for scope to finish...");
                Thread.Sleep(100);
                afterWait = System.DateTime.Now;
                diffSec = (int)(afterWait - beforeWait).TotalSeconds;
                // Whole seconds are compared, so the scope is stopped after about 11 s without
                // finishing.
                if (diffSec > 10)
                {
                    Device.ScopeStop();
                    scopeTimedOut = true;
                }

                // Check for error
                prbsError = Device.GetErrorActive();
                if (prbsError)
                {
                    Device.ScopeStop();
                }
                // Wait some time before polling scope state again
                // Wait until scope is finished

            } while (Device.ScopeActive() && !scopeTimedOut && !prbsError);

            if (scopeTimedOut)
            {
                MessageBox.Show(LoadIdentificationAddIn.Properties.Resources.TriggerNichtErkannt);
            }

            if (prbsError)
            {
                MessageBox.Show(LoadIdentificationAddIn.Properties.Resources.ErrorStopMeasurement);
            }





            // Send PRBS stop command, restore parameters
            Tracer.Debug("Stopping PRBS pass {0}...", passNo);


            // The optional DC brake runs before PrbsSleep and before the controller is inhibited,
            // because the brake needs the controller enabled.
            if (mfePrbsWithDCBrake == 1) // Set by user control
            {
                WeBrakeForNobody(2); // apply DC brake
            }
            Device.PrbsSleep();

            // Inhibit controller after stopping PRBS to avoid problems while drive is still actuating
            Device.SetControllerInhibit(true);


            // Save scope data
            Tracer.Debug("Storing scope data...");
            // The data must be stored before ScopeStop, under the same passNo used to start the
            // pass.
            Device.StoreScopeData(Stages.Prbs, passNo, kindOfAnalysis, 0);

            // Stop scope, give it a chance to flush its buffers
            Tracer.Debug("Stopping scope...");
            Device.ScopeStop();

            Tracer.LeaveMethod();
            return scopeTimedOut || prbsError;
        }

        /// <summary>
        /// Halt the drive
        /// </summary>
        private void DriveHalt()
        {
            Tracer.EnterMethod();

            // Disable control section
            Device.SetControllerInhibit(true);

            // Wait until the drive is halted
            while (DriveIsMoving())
            {
                Tracer.Debug("Drive has not stopped yet. Waiting...");
                Thread.Sleep(10);
            }

            Tracer.LeaveMethod();
        }

        /// <summary>
        /// Check if drive is rotating at 5 rpm or more
        /// </summary>
        /// <returns></returns>
        private bool DriveIsMoving()
        {
            // Get actual speed
            int actualSpeed = Device.GetActualSpeedRPM();

            // Check speed threshold
            bool isMoving = Math.Abs(actualSpeed) >= 5;
            return isMoving;
        }

        /// <summary>
        /// The progress stage is taken from the next case in the list rather than from the matching
        /// one. For example, speed reports as Prbs_Current and position as Prbs_Speed.
        /// </summary>
        private void Fortschritt(int kindOfAnalysis, int fortschritt)
        {
            switch (kindOfAnalysis)
            {
                case 0: // Current
                default:
                    OnProgressChanged(Stages.Prbs, fortschritt);
                    break;
                case 1: // Speed
                    OnProgressChanged(Stages.Prbs_Current, fortschritt);
                    break;
                case 2: // Position
                    OnProgressChanged(Stages.Prbs_Speed, fortschritt);
                    break;
                case 3: // Densification
                    OnProgressChanged(Stages.Prbs_Position, fortschritt);
                    break;
            }
        }
    }
}
