/*
 * Runs a drive test movement of up to four cycles and judges whether the drive behaved stably.
 * Activate prepares clamped velocity and distance texts, whose setters keep the numeric
 * LoadSideVelocity and TravelingDistance, and reading MotorSpeedText derives MotorSpeed from them.
 * StartMovement runs Move on a worker thread. Move saves the control, status and limit parameters,
 * writes the test parameters, and polls speed, stability indicator, position and warning state
 * every 10 ms per cycle. It then stops the inverter, restores the saved values and sets Result.
 * Progress flows through IProgress into StatusAndProgress, which gates navigation, skip, export
 * and fault reset, while parameter notifications update DriveFault and StabilityIndicatorValue.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Resource = CommissioningSequence.Resource;

namespace CommissioningSequence.Steps
{

    public class TestMovementStep : Step
    {

      /// <summary>
      /// Direction reported during a running cycle. NotInitialized is the default value, used while
      /// idle and by the single-argument StateAndProgress constructor.
      /// </summary>
      public enum RotationDirection
      {
        NotInitialized,  
        Cw, // clockwise		
        Ccw // counterclockwise	
      }

      /// <summary>
      /// Immutable snapshot passed from the worker thread to the UI. Move creates a new instance
      /// for each report, so StatusAndProgress receives a new reference every time.
      /// </summary>
      public class StateAndProgress
      {
          public StateAndProgress(Step.Status status)
          {
              Status = status;
              Cycle = 0;
          }

          public StateAndProgress(Step.Status status, RotationDirection direction, int cycle)
          {
              Status = status;
              Direction = direction;
              Cycle = cycle;
          }

          public Step.Status Status { get; }

          public RotationDirection Direction { get; }

          private int Cycle { get; }

          /// <summary>
          /// Formats the cycle against the fixed CycleCount, e.g. cycle 2 gives "2/4".
          /// </summary>
          public string CycleProgress => string.Format("{0}/{1}", Cycle, CycleCount);

          public override string ToString()
          {
              return string.Format("[{0}={1}, {2}={3}, {4}={5}]", nameof(Status), Status, nameof(Direction), Direction, nameof(CycleProgress), CycleProgress);
          }
      }

      /// <summary>
      /// Load-side position read once before the first cycle; every position check in Move measures
      /// the offset from this value.
      /// </summary>
      private double ActPosStart = 0;
      /// <summary>
      /// Time base in seconds derived from the expected travel time; the speed check and the
      /// timeout of each cycle are multiples of it.
      /// </summary>
      private double Zeitdauer = 0;
      private const int CycleCount = 4;
      /// <summary>
      /// warten, test_abgebrochen and merker_rot are loop flags of Move. merker_rot is reset only
      /// once per Move call, so once it is set it stays set for all remaining cycles.
      /// </summary>
      private bool warten = true;
      private bool test_abgebrochen = false;
      private bool merker_rot = false;
      private bool timeout;
      private bool zielErreicht;
      /// <summary>
      /// Original limit and factor values saved by CheckLimitsAndSet and written back by
      /// RestoreLimits.
      /// </summary>
      private double ObereGrenze;
      private double UntereGrenze;
      private double PosAdaptVal;
      /// <summary>
      /// Units per motor revolution seen at the last distance reset; Activate compares against it
      /// to detect a changed setup.
      /// </summary>
      private double unitsPerMotorRevolutionOld;
      private string loadSideVelocityText;
      private string travelingDistanceText;
      private StateAndProgress statusAndProgress;
      private bool driveFault;
      private int stabilityIndicatorValue;
      
      public TestMovementStep(Sequence sequence) : base(sequence)
        {
            // Both notifications feed the same handler, which tells them apart by index.
            RegisterParameterResultNotificationHandler(IndexId6041Sub0, ParameterResultNotificationHandler);
            RegisterParameterResultNotificationHandler(IndexId2920Sub1, ParameterResultNotificationHandler);
            if (sequence?.Device != null)
            {
                parameterMonitorComponent.Initialize(sequence.Device);
            }

            StatusAndProgress = new StateAndProgress(Status.NotRunning, RotationDirection.NotInitialized, 0);
        }

        internal override void RefreshResultWhenLeaving(Sequence.Navigation navigation)
        {
            // Only a skip is handled here. An existing result is kept, while a missing or
            // NotInitialized one becomes Skipped.
            if (Sequence.Navigation.Skip != navigation) return;
            if (Result?.Value == null || Result.Value == ResultValue.NotInitialized)
            {
                Result = new StepResult(ResultValue.Skipped, null);
            }
        }

        public override void Activate()
        {
            base.Activate();

            // initializing the speed for the load side
            if (string.IsNullOrEmpty(LoadSideVelocityText) || Sequence.UnitsPerMotorRevolution != unitsPerMotorRevolutionOld)
            { 
                // The velocity resets when no text exists yet or when the units per revolution
                // changed since the last distance reset. This comparison must run before the
                // distance block updates unitsPerMotorRevolutionOld; otherwise a unit change would
                // reset only the distance.
                LoadSideVelocityText = this.InitialLoadSideVelocity.ToString(CultureSettings.RegionalSettings);
            }
            else if (LoadSideVelocity < LowLimitOfLoadSideVelocity || LoadSideVelocity > HighLimitOfLoadSideVelocity)
            {
                // The setter already clamps, so this branch only triggers when the limits moved
                // since the text was set, e.g. a stored 2000 against a new high limit of 1500.
                LoadSideVelocityText = this.InitialLoadSideVelocity.ToString(CultureSettings.RegionalSettings);
            }

            // initializing the distance of movement
            double lowLimit = LowLimitOfTravelingDistance_mm;
            double highLimit = HighLimitOfTravelingDistance_mm;
            // Millimetre limits and the millimetre initial value are the default; Grad units
            // switch all three.
            double intialValue = InitialTravelingDistance_mm;

            if (Sequence.Unit == KinematicStep.Unit.Grad)
            {
                lowLimit = LowLimitOfTravelingDistance_Grad;
                highLimit = HighLimitOfTravelingDistance_Grad;
                intialValue = InitialTravelingDistance_Grad;
            }
            
            if (string.IsNullOrEmpty(TravelingDistanceText) || Sequence.UnitsPerMotorRevolution != unitsPerMotorRevolutionOld)
            {
                TravelingDistanceText = intialValue.ToString(CultureSettings.RegionalSettings);                
                // The stored units are updated only here, after the velocity block, so both blocks
                // see the same change.
                unitsPerMotorRevolutionOld = Sequence.UnitsPerMotorRevolution;
            }
            else if (TravelingDistance < lowLimit || TravelingDistance > highLimit)
            {
                TravelingDistanceText = intialValue.ToString(CultureSettings.RegionalSettings);
            }

            // initializing stability indicator text
            IParameter speedFeedback = GetParameter(IndexId2920Sub1);
            if (speedFeedback?.DisplayName != null)
            {
                // Uses the part after the last colon of the display name, e.g. "A:B" gives "B";
                // without a colon the whole name is used.
                int pos = speedFeedback.DisplayName.LastIndexOf(":", StringComparison.CurrentCulture);
                StabilityIndicatorText = pos >= 0 ? speedFeedback.DisplayName.Substring(pos + 1) : speedFeedback.DisplayName;
            }
        }
        
        public void StartMovement(CancellationToken cancellationToken)
        {
            // Progress<T> captures the synchronization context of the calling thread, so reports
            // from the worker are posted back to that context.
            var progress = new Progress<StateAndProgress>(reportedStatusAndProgress =>
            {
                this.StatusAndProgress = reportedStatusAndProgress;
            });

            // The task is not awaited, and Move catches its own exceptions and records them in
            // Result. If the token is already cancelled, Task.Run never starts Move and no
            // progress is reported.
            _= Task.Run(() =>
            {
                Move(progress, cancellationToken);
            }, cancellationToken);
        }

        public void ResetFault()
        {
            IResetError resetError = SystemManager.GetService<IResetError>();
            // Without a registered IResetError service, this call does nothing.
            resetError?.ResetError(Sequence.Device, 0);
        }
        
        public override IList<string> GetUserProtocolEntries()
        {
            var result = new List<string>();

            // A NotInitialized result matches no case and yields an empty list; Skipped is listed
            // explicitly and adds no entries.
            switch (Result.Value)
            {
                case ResultValue.Successful:
                    result.Add("Load side velocity = " + LoadSideVelocityText + " " + Sequence.GetUnitText(Sequence.Unit) + "/s");
                    result.Add("Traveling distance = " + TravelingDistanceText + " " + Sequence.GetUnitText(Sequence.Unit));
                    // MotorSpeedText recomputes the value from the current load-side velocity
                    // rather than reading it from the device.
                    result.Add("Motor side velocity = " + MotorSpeedText + " rpm");
                    result.Add("The tests confirmed stable behavior.");
                    break;
                case ResultValue.Failed:
                    if (Result.Error == PredefinedError.InstableBehavior)
                    {
                        result.Add("Unstable behavior was detected in the tests.");
                        result.Add("It is recommended to repeat the sequence with a higher speed filter time.");
                    }
                    else
                    {
                        result.Add("The test was not successful due to a device error or a timeout.");
                    }
                    break;
                case ResultValue.Skipped:
                    break;
            }

            return result;
        }

        private void ParameterResultNotificationHandler(object sender, ParameterResultEventArgs e)
        {
            // Only error-free, verified results that carry a value are used; all others leave
            // DriveFault and StabilityIndicatorValue unchanged.
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            if (!(e.ParameterResult.ParameterValue.Parameter?.Id is IndexId indexId))
            {
                return;
            }

            try
            {
                if (indexId.Equals(IndexId6041Sub0))
                {
                    uint statusWord = Convert.ToUInt32(e.ParameterResult.ParameterValue.Value);
                    // Bit 0x0008 of the value alone decides DriveFault, e.g. 0x0237 has it clear
                    // and 0x023F has it set.
                    DriveFault = (statusWord & 0x0008) == 0x0008;
                }
                else if (indexId.Equals(IndexId2920Sub1))
                {
                    // Conversion failures fall into the empty catch and leave the previous value
                    // in place.
                    StabilityIndicatorValue = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
                }
            }
            catch
            {
                // ignored
            }
        }
        
        private void Move(IProgress<StateAndProgress> progress, CancellationToken cancellationToken)
        {
            // Cycle counter that starts at 1 and is included in every progress report, including
            // the one from finally.
            int i = 1;
            bool inverterEnabled = false;
            bool valuesChanged = false;
            // Declared outside the try so the catch block can still restore the control and status
            // sources.
            IResult<IParameterResult> res0 = null;
            IResult<IParameterResult> res1 = null;

            try
            {
                // Resetting first keeps NavigateForwardEnabled false until this run ends
                // successfully.
                Result = new StepResult(ResultValue.NotInitialized);

                // prepare movement
                res0 = Read(IndexId2824Sub0); // Steuerwortquelle
                res1 = Read(IndexId2825Sub0); // Statusquelle Binmode  
                IResult<IParameterResult> res2 = Read(IndexId608FSub1); // CiA402 Encoderaufloesung Inkremente	
                IResult<IParameterResult> res3 = Read(IndexId2820Sub1);
                // All four reads must succeed before anything is written, so a communication fault
                // leaves the device untouched.
                if (res0.HasError || res1.HasError || res2.HasError || res3.HasError)
                {
                    Result = new StepResult(ResultValue.Failed, PredefinedError.CommunicationFault);
                    return;
                }

                double encRes = Convert.ToDouble(res2.ResultObject.ParameterValue.Value);
                // Scale factor for position offsets, e.g. an encoder value of 3600 gives 0.1.
                double revs = 360.0 / encRes;

                double timeInFullRev = Math.Abs(TravelingDistance / LoadSideVelocity);

                // Motor revolutions for the distance, e.g. 219 mm at 73 mm per revolution gives 3.
                double revolutions = TravelingDistance / Sequence.UnitsPerMotorRevolution;

                if (Sequence.TestMovementWithRampSupported)
                {
                    // revs: min 0.1 rev, max 1000 rev
                    if (Math.Abs(revolutions) < 0.1)
                    {
                        // Magnitudes below 0.1 become 0.1 and magnitudes above 1000 become 1000,
                        // e.g. 3 mm at 73 mm per revolution gives 0.041, which is raised to 0.1.
                        revolutions = 0.1;
                    }

                    if (Math.Abs(revolutions) > 1000.0)
                    {
                        revolutions = 1000.0;
                    }

                    // Recomputed from the clamped revolutions, e.g. 0.1 × 73 mm / 243.33 mm/s ≈
                    // 0.03 s.
                    timeInFullRev = Math.Abs(revolutions * Sequence.UnitsPerMotorRevolution / LoadSideVelocity);
                }
                else
                {
                    // Without ramp support no parameter has been written yet, so the step simply
                    // fails.
                    Result = new StepResult(ResultValue.Failed, PredefinedError.NotSupportedByFirmware);
                    return;
                }

                // For 2 s of travel this gives about 2.985 s, so each cycle's position check
                // starts after about 5.97 s and its timeout falls at about 11.94 s.
                Zeitdauer = (timeInFullRev / 0.6699999999999999); // max 2/3 of the total time is used as waiting time

                // set up communication path
                Write(IndexId2824Sub0, 0); // AIF Steuersignalquelle (Basic I/O-Konfiguration)

                // set up limits to 50%
                valuesChanged = CheckLimitsAndSet();

                Write(IndexId2825Sub0, 17); // AIF Statuswortquelle (Abhängig vom Binmode)
                Write(IndexId2921Sub1, 0); // Testbewegungssteuerung (0: nicht aktiv, 1: aktiv)
                Write(IndexId2921Sub2, revolutions);
                // MotorSpeed is only updated when MotorSpeedText is read, so this value matches
                // the current velocity only if MotorSpeedText was read after the velocity last
                // changed.
                Write(IndexId2921Sub3, MotorSpeed); // Testgeschwindkeitssollwert (rpm)
                Write(IndexId2921Sub4, 33.0); // Timeout-Zeit (s)
                Write(IndexId2921Sub5, 1); // Auto Repeat Num

                // A read value of exactly 1 sets the flag handed to EnableInverter.
                bool needToDisableInverter = Convert.ToInt32(res3.ResultObject.ParameterValue.Value) == 1;

                // This flag is set before the call, so a failure inside EnableInverter still
                // triggers the stop-and-restore path in the catch block.
                inverterEnabled = true;
                EnableInverter(needToDisableInverter);

                test_abgebrochen = false;
                merker_rot = false;
                bool driveHardwareError = false;

                IResult<IParameterResult> posResult = Read(IndexId6064Sub0); // CiA402 Istlage Lastseite
                ActPosStart = Convert.ToDouble(posResult.ResultObject.ParameterValue.Value);

                // Runs at most CycleCount cycles; a cancellation, hardware error or timeout ends
                // the loop after the current cycle.
                while (i <= CycleCount && !test_abgebrochen)
                {
                    // activate test movement
                    Thread.Sleep(100);
                    
                    // Each cycle switches the test movement on again, and it is switched off when
                    // the cycle ends.
                    Write(IndexId2921Sub1, 1);

                    this.timeout = false;
                    zielErreicht = false;
                    warten = true;

                    DateTime checkSpeedPlaus = DateTime.Now.AddSeconds(2.0 * Zeitdauer);
                    // The timeout is never shorter than 2 s, even for very short travel times.
                    DateTime timeout = DateTime.Now.AddSeconds(Math.Max(4.0 * Zeitdauer, 2.0));

                    while (warten)
                    {
                        Thread.Sleep(10);

                        IResult<IParameterResult> speedSetpointResult = Read(IndexId2921Sub3);
                        Write(speedSetpointResult.ResultObject.ParameterValue);

                        IResult<IParameterResult> velocityResult = Read(IndexId6044Sub0);
                        // The sign of the gearbox mount factor times the velocity decides the
                        // reported direction; zero counts as Cw.
                        if (Sequence.GearboxMount * Convert.ToDouble(velocityResult.ResultObject.ParameterValue.Value) >= 0)
                        {
                            progress?.Report(new StateAndProgress(Status.Running, RotationDirection.Cw, i));
                        }
                        else
                        {
                            progress?.Report(new StateAndProgress(Status.Running, RotationDirection.Ccw, i));
                        }

                        // A stability indicator above 2 marks unstable behaviour and ends the
                        // cycle. Because the flag is not cleared, each later cycle also ends after
                        // its first poll.
                        if (Convert.ToDouble(Read(IndexId2920Sub1).ResultObject.ParameterValue.Value) > 2)
                        {
                            merker_rot = true;
                        }

                        // Position and timeout are checked only after twice Zeitdauer has passed,
                        // so the movement can run first.
                        if (DateTime.Now > checkSpeedPlaus)
                        {
                            posResult = Read(IndexId6064Sub0); // CiA402 Istlage Lastseite
                            double distanceTravelled = Convert.ToDouble(posResult.ResultObject.ParameterValue.Value);

                            // The target counts as reached when the scaled offset from the start
                            // position is below 20, e.g. with a factor of 0.1, an offset under
                            // 200.
                            if (Math.Abs(ActPosStart - distanceTravelled) * revs < 20)
                            {
                                zielErreicht = true;
                            }

                            if (DateTime.Now > timeout)
                            {
                                this.timeout = true;
                            }
                        }

                        driveHardwareError = GetWarnState() == 2;
                        // A timeout is folded into test_abgebrochen and later reported as
                        // InternalFault, because it is neither a cancellation nor a hardware
                        // error.
                        test_abgebrochen = (cancellationToken.IsCancellationRequested || driveHardwareError || this.timeout);

                        if (zielErreicht || test_abgebrochen || merker_rot)
                        {
                            Write(IndexId2921Sub1, 0); // Testbewegungssteuerung (0: nicht aktiv, 1: aktiv)
                            // i advances even when a cycle was aborted, so the loop condition
                            // alone does not show how many cycles finished.
                            i++;
                            warten = false;
                        }
                    }
                }

                // Forces the final report to show the full count, e.g. "4/4", whatever ended the
                // loop.
                i = CycleCount;

                if (!merker_rot)
                {
                    // Unless the movement was flagged unstable, this waits in 100 ms steps for up
                    // to 5 s for the drive to report a stop before the inverter is disabled.
                    DateTime timeout = DateTime.Now.AddSeconds(5.0);

                    do
                    {
                        Thread.Sleep(Convert.ToInt32(100.0));
                    }
                    while (!Is_Stopped(5.0) && DateTime.Now < timeout);
                }

                // decelerate
                StopMovementAndRestoreSources(res0, res1);

                // Abort reasons are ranked: user cancellation over hardware error over timeout,
                // and any abort over unstable behaviour.
                if (test_abgebrochen)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        Result = new StepResult(ResultValue.Failed, PredefinedError.CanceledByUser);
                    }
                    else if (driveHardwareError)
                    {
                        Result = new StepResult(ResultValue.Failed, PredefinedError.DeviceFault);
                    }
                    else
                    {
                        Result = new StepResult(ResultValue.Failed, PredefinedError.InternalFault);
                    }
                }
                else if (merker_rot)
                {
                    Result = new StepResult(ResultValue.Failed, PredefinedError.InstableBehavior);
                }
                else
                {
                    Result = new StepResult(ResultValue.Successful);
                }

                // decelerate done, restore limits
                if (valuesChanged)
                {
                    // The limits are restored only after the drive has been stopped and the
                    // sources put back.
                    RestoreLimits();
                }
            }
            catch
            {
                // Any exception ends as InternalFault. Cleanup runs only if the inverter may have
                // been enabled, and errors during cleanup are swallowed so that finally still
                // reports the idle state.
                Result = new StepResult(ResultValue.Failed, PredefinedError.InternalFault);
                if (inverterEnabled)
                {
                    try
                    {
                        StopMovementAndRestoreSources(res0, res1);
                        if (valuesChanged)
                        {
                            RestoreLimits();
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
            finally
            {
                // Always reports NotRunning, which re-enables navigation, skip and close through
                // StatusAndProgress.
                progress?.Report(new StateAndProgress(Status.NotRunning, RotationDirection.NotInitialized, i));
            }
        }

        /// <summary>
        /// Disables the inverter and ends the test movement control. Status source and control
        /// source are restored in the reverse order of their setup.
        /// </summary>
        private void StopMovementAndRestoreSources(IResult<IParameterResult> res0, IResult<IParameterResult> res1)
        {
            DisableInverter();

            Write(IndexId2921Sub1, 0); // Testbewegungssteuerung (0: nicht aktiv, 1: aktiv)

            // res0 and res1 are read results that Move checked for errors before enabling the
            // inverter.
            Write(res1.ResultObject.ParameterValue);
            Write(res0.ResultObject.ParameterValue);
        }

        private bool CheckLimitsAndSet()
        {
            bool valuesChanged = false;

            IResult<IParameterResult> res11 = Read(IndexId60E0Sub0); // CiA402 Obere Ueberlastschwelle (untere Endlage)	[%]
            IResult<IParameterResult> res12 = Read(IndexId60E1Sub0); // CiA402 Untere Ueberlastschwelle (obere Endlage)	[%]

            ObereGrenze = Convert.ToDouble(res11.ResultObject.ParameterValue.Value);
            UntereGrenze = Convert.ToDouble(res12.ResultObject.ParameterValue.Value);

            // Each value below its threshold is raised, to 50 for both limits and to 100 for the
            // factor; values at or above the threshold are left unchanged.
            if (ObereGrenze < 50)
            {
                Write(IndexId60E0Sub0, 50.0);
                valuesChanged = true;
            }

            if (UntereGrenze < 50)
            {
                Write(IndexId60E1Sub0, 50.0);
                valuesChanged = true;
            }

            IResult<IParameterResult> res13 = Read(IndexId2981Sub0); // oder 2902; Stufenfaktor 
            PosAdaptVal = Convert.ToDouble(res13.ResultObject.ParameterValue.Value);

            if (PosAdaptVal < 100)
            {
                Write(IndexId2981Sub0, 100.0);
                valuesChanged = true;
            }

            return valuesChanged;
        }

        private void RestoreLimits()
        {
            // All three saved values are written, including ones that were not raised; those
            // simply receive their original value again.
            Write(IndexId60E0Sub0, ObereGrenze);
            Write(IndexId60E1Sub0, UntereGrenze);
            Write(IndexId2981Sub0, PosAdaptVal);
        }

        /// <summary>
        /// This is one tenth of the high limit, e.g. 73 mm × 2000 × 10 / 6000 = 243.33 mm/s.
        /// </summary>
        public double InitialLoadSideVelocity => 
            (Sequence.UnitsPerMotorRevolution * Sequence.RatedSpeed * 10) / 6000;

        public double LowLimitOfLoadSideVelocity
        {
            get
            {
                return -Sequence.UnitsPerMotorRevolution * Sequence.RatedSpeed / 60; // maximum speed * units per motor revolution / 60 seconds minute
                                                                         // e.g. -2000 rpm * 73 mm / 60 s/min = -2433.33 mm/s
            }
        }

        public double HighLimitOfLoadSideVelocity
        {
            get
            {
                return Sequence.UnitsPerMotorRevolution * Sequence.RatedSpeed / 60; // maximum speed * units per motor revolution / 60 seconds minute
                                                                        // e.g. 2000 rpm * 73 mm / 60 s/min = 2433.33 mm/s
            }
        }

        public string LoadSideVelocityText
        {
            get => loadSideVelocityText;
            set
            {
                try
                {
                    // Parsing uses the current culture, while the stored text is formatted with
                    // the regional settings. An unparsable value keeps the previous text and
                    // number.
                    double textAsDouble = Convert.ToDouble(value);
                    textAsDouble = Math.Round(textAsDouble, 4);
                    // Rounded to four decimals before clamping, e.g. 3000 with a high limit of
                    // 2433.33 becomes the limit.
                    if (textAsDouble < LowLimitOfLoadSideVelocity)
                    {
                        textAsDouble = LowLimitOfLoadSideVelocity;
                    }
                    else if (textAsDouble > HighLimitOfLoadSideVelocity)
                    {
                        textAsDouble = HighLimitOfLoadSideVelocity;
                    }

                    loadSideVelocityText = textAsDouble.ToString(CultureSettings.RegionalSettings);
                    this.LoadSideVelocity = textAsDouble;
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    // Raised even on failure or clamping, so bound controls show the stored text
                    // instead of what was typed.
                    OnPropertyChanged(nameof(LoadSideVelocityText));
                }
            }
        }

        public double LoadSideVelocity { get; private set; }

        /// <summary>
        /// Three motor revolutions of travel, e.g. 219 mm at 73 mm per revolution; the Grad variant
        /// uses the same formula.
        /// </summary>
        public double InitialTravelingDistance_mm =>
            3 * Sequence.UnitsPerMotorRevolution;

        public double LowLimitOfTravelingDistance_mm
        {
            get
            {
                return 1; // mm
            }
        }

        public double HighLimitOfTravelingDistance_mm
        {
            get
            {
                return 10000; // mm
            }
        }

        public double InitialTravelingDistance_Grad =>
            3 * Sequence.UnitsPerMotorRevolution;

        public double LowLimitOfTravelingDistance_Grad
        {
            get
            {
                return 360; // Grad
            }
        }

        public double HighLimitOfTravelingDistance_Grad
        {
            get
            {
                return 3600000; // Grad
            }
        }

        public string TravelingDistanceText
        {
            get => travelingDistanceText;
            set
            {
                try
                {
                    double textAsDouble = Convert.ToDouble(value);
                    textAsDouble = Math.Round(textAsDouble, 4);

                    // The limits follow the sequence's unit at the time of setting, so a later
                    // unit switch is caught by the range check in Activate.
                    double lowLimit = LowLimitOfTravelingDistance_mm;
                    double highLimit = HighLimitOfTravelingDistance_mm;

                    if (Sequence.Unit == KinematicStep.Unit.Grad)
                    {
                        lowLimit = LowLimitOfTravelingDistance_Grad;
                        highLimit = HighLimitOfTravelingDistance_Grad;
                    }

                    if (textAsDouble < lowLimit)
                    {
                        textAsDouble = lowLimit;
                    }
                    else if (textAsDouble > highLimit)
                    {
                        textAsDouble = highLimit;
                    }

                    travelingDistanceText = textAsDouble.ToString(CultureSettings.RegionalSettings);
                    TravelingDistance = textAsDouble;
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    OnPropertyChanged(nameof(TravelingDistanceText));
                }
            }
        }

        public double TravelingDistance { get; private set; }

        public string MotorSpeedText
        {
            get
            {
                var speed = string.Empty;

                try
                {
                    // Example: GearboxMount 1, 243.33 mm/s and 73 mm per revolution give 200 rpm;
                    // the sign follows GearboxMount.
                    double speedDouble = (Sequence.GearboxMount * LoadSideVelocity / Sequence.UnitsPerMotorRevolution) * 60;
                    speedDouble = Math.Round(speedDouble);

                    speed = speedDouble.ToString(CultureSettings.RegionalSettings);
                    // The getter stores the rounded value in MotorSpeed, which Move writes as the
                    // test speed. A failed calculation leaves MotorSpeed unchanged and returns an
                    // empty string.
                    this.MotorSpeed = speedDouble;
                }
                catch
                {
                    // ignored
                }

                return speed;
            }
        }

        public double MotorSpeed { get; private set; }

        public StateAndProgress StatusAndProgress
        {
            get => statusAndProgress;
            set
            {
                // Compared by reference; since every report is a new instance, each one raises a
                // change.
                if (ReferenceEquals(statusAndProgress, value)) return;
                statusAndProgress = value;
                OnPropertyChanged(nameof(StatusAndProgress));
            }
        }

        public bool DriveFault
        {
            get => driveFault;
            set
            {
                if (driveFault == value) return;
                driveFault = value;
                OnPropertyChanged(nameof(DriveFault));
            }
        }

        public string StabilityIndicatorText { get; private set; }

        public int StabilityIndicatorValue
        {
            get => stabilityIndicatorValue;
            set
            {
                if (stabilityIndicatorValue == value) return;
                stabilityIndicatorValue = value;
                OnPropertyChanged(nameof(StabilityIndicatorValue));
            }
        }

        public override bool NavigateBackwardEnabled =>
            StatusAndProgress.Status == Status.NotRunning;

        public override bool SkipAvailable => true;

        public override bool SkipEnabled => StatusAndProgress.Status == Status.NotRunning;

        /// <summary>
        /// Forward navigation opens only after a successful run; a skipped or failed result blocks
        /// it, leaving Skip as the way on.
        /// </summary>
        public override bool NavigateForwardEnabled =>
            StatusAndProgress.Status == Status.NotRunning &&
            Result != null &&
            Result.Value == ResultValue.Successful;

        public override bool CloseEnabled =>
            StatusAndProgress.Status == Status.NotRunning;

        public override bool ExportAvailable => false;

        /// <summary>
        /// Export is allowed in every status other than Running.
        /// </summary>
        public override bool ExportEnabled => StatusAndProgress.Status != Status.Running;

        /// <summary>
        /// Offered only while no movement runs and the status word has reported a fault; ResetFault
        /// sends the reset through the device service.
        /// </summary>
        public bool ResetFaultAvailable => StatusAndProgress.Status != Status.Running && DriveFault;
    }
}
