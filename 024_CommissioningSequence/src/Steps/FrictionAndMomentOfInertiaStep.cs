/*
 * Drives a test movement on the connected device, records torque and speed with the device
 * oscilloscope, and derives the total moment of inertia, a load side inertia and a friction curve
 * of torque over speed from that recording. The user sets velocity and distance through the text
 * properties, which clamp and store numeric values. StartMeasurement then runs Measure on a worker
 * task, which sets up the scope, saves and changes surveillance parameters, moves the drive,
 * restores the parameters and hands the recorded channels to AnalyseInertiaData.
 * AnalyseInertiaData compares its inertia with one derived from the Th value of
 * Sequence.FittingResult, and only a plausible load side inertia is written to the device.
 * WriteExpertProtocol and Import share a positional text format, so a stored recording can be
 * analysed again through the same path, while StatusAndProgress blocks navigation, export and
 * import during a run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CommissioningSequence.Tools;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Logging.Contracts;

namespace CommissioningSequence.Steps
{
    public class FrictionAndMomentOfInertiaStep : Step
    {
        /// <summary>
        /// Direction shown during a run. Measure picks Cw or Ccw on each poll from the sign of a
        /// read value, and NotInitialized is used whenever no run is active.
        /// </summary>
        public enum RotationDirection
        {
            NotInitialized = 0,
            Cw = 1,
            Ccw = 2
        }

        /// <summary>
        /// Immutable pair of run status and direction. It does not override equality, so the
        /// StatusAndProgress setter treats every new instance as a change and raises
        /// PropertyChanged even when both values match the old ones.
        /// </summary>
        public class StateAndProgress
        {

            /// <summary>
            /// Leaves Direction at its default, NotInitialized; Import uses this form.
            /// </summary>
            public StateAndProgress(Status status)
            {
                Status = status;
            }

            public StateAndProgress(Status status, RotationDirection direction)
            {
                Status = status;
                Direction = direction;
            }

            public Status Status { get; }

            public RotationDirection Direction { get; }

            public override string ToString()
            {
                return $"[{nameof(Status)}={Status}, {nameof(Direction)}={Direction}]";
            }
        }

        /// <summary>
        /// Friction curve arrays that AnalyseInertiaData replaces as a set: torque in Nm per
        /// sample, speed in rpm, and a smoothed copy of the torque. WriteExpertProtocol writes them
        /// row by row, and Import fills them from such a file before the analysis replaces them.
        /// </summary>
        public double[] Momentenverlauf;
        public double[] Drehzahlverlauf;
        public double[] MomentenverlaufGlatt;
        /// <summary>
        /// Set to the current time when Measure or Import reaches the end of its analysis path.
        /// </summary>
        public DateTime CalculationTimePoint;
        /// <summary>
        /// True once a recording or import has produced data; together with Imported it decides
        /// ExportAvailable.
        /// </summary>
        public bool datenVorhanden;

        /// <summary>
        /// Set from the cancellation token during the poll loop in Measure, and also when scope
        /// setup fails.
        /// </summary>
        private bool test_abgebrochen;
        /// <summary>
        /// True after Import and false after Measure, so an imported result cannot be exported
        /// again.
        /// </summary>
        private bool Imported;

        /// <summary>
        /// Trigger level split into a low word and a high word, computed in
        /// ParameterizeBodeOscilloscope.
        /// </summary>
        private int triggerLevelLw;
        private int triggerLevelHw;

        /// <summary>
        /// pruefen says whether the cross check against Th is applied, and plausible holds its
        /// outcome. Both start true, AnalyseInertiaData and Measure rewrite them, and
        /// GetUserProtocolEntries reads them.
        /// </summary>
        private bool pruefen = true;
        private bool plausible = true;
        /// <summary>
        /// Measured inertia in kg m² before the plausibility fallback. quotient is its ratio to the
        /// reference inertia and starts at 1.0.
        /// </summary>
        private double inertiaTotal;
        private double quotient = 1.0;
        /// <summary>
        /// Timing chain in seconds: the time of one triangle leg, the total recording time with
        /// reserve, the recording duration after snapping to whole samples, the sample time, the
        /// pre-trigger time and the reserve factor, all set in Measure and
        /// ParameterizeBodeOscilloscope.
        /// </summary>
        private double gesamtzeitDreieck;
        private double gesamtzeit;
        private double aufzeichungsdauer;
        private double abtastzeit;
        private double preTriggerZeit;
        private double reserve;
        /// <summary>
        /// UnitsPerMotorRevolution as it was at the last reset of the entered values; Activate
        /// resets the values when it changes.
        /// </summary>
        private double unitsPerMotorRevolutionOld;
        /// <summary>
        /// +1.0 or -1.0 from the sign of the entered maximal velocity. Multiplied by GearboxMount,
        /// it selects the trigger polarity and gives the recorded speed a positive sign on the
        /// outgoing leg in AnalyseInertiaData.
        /// </summary>
        private double drehrichtung = 1.0;

        /// <summary>
        /// Travel distance in motor revolutions, set in Measure and written to the profile
        /// generator.
        /// </summary>
        private double distanzRotativ;
        /// <summary>
        /// Motor speed in rpm. Only the MotorSpeedText getter assigns it, so that getter must have
        /// run before Measure divides by it and writes it to the profile.
        /// </summary>
        private double drehzahlRpm;
        /// <summary>
        /// Values of the IndexId60E0Sub0 and IndexId60E1Sub0 parameters, read before
        /// CheckLimitsAndSet raises them and written back by RestoreLimits.
        /// </summary>
        private double ObereGrenze, UntereGrenze;
        /// <summary>
        /// Copy of the three recorded channels up to the first speed sign change after the peak;
        /// entries after that stay zero.
        /// </summary>
        private readonly double[][] zeitverlaufHin = new double[3][];

        //Messdaten.
        private readonly double[][] zeitverlaufGesamt = new double[3][];

        private string maximalVelocityText;
        private string permittedDistanceText;

        /// <summary>
        /// Backing field in kg cm², stored by the setter rounded to two decimals.
        /// </summary>
        private double loadSideInertia;

        private StateAndProgress statusAndProgress;
        /// <summary>
        /// Default load side velocity, UnitsPerMotorRevolution × RatedSpeed × 80 / 6000, which
        /// corresponds to 80 % of rated motor speed. With 10 units per revolution and 3000 rpm
        /// rated this gives 10 × 3000 × 80 / 6000 = 400 units/s, and MotorSpeedText turns that back
        /// into 2400 rpm for a GearboxMount of 1.
        /// </summary>
        public double InitialMaximalVelocity { get { return Sequence.UnitsPerMotorRevolution * Sequence.RatedSpeed * 80.0 / 6000.0; } }

        /// <summary>
        /// Minimal maximum velocity.
        /// </summary>
        public double LowLimitOfMaximalVelocity { get { return -Sequence.UnitsPerMotorRevolution * Sequence.MaxMotorSpeed / 60.0; } }

        /// <summary>
        /// Maximum maximum velocity.
        /// </summary>
        public double HighLimitOfMaximalVelocity { get { return Sequence.UnitsPerMotorRevolution * Sequence.MaxMotorSpeed / 60.0; } }

        /// <summary>
        /// Default distance of 50 motor revolutions in load units, for example 500 at 10 units per
        /// revolution. The degree variant uses the same formula; only its limits differ.
        /// </summary>
        public double InitialPermittedDistance_mm { get { return 50 * Sequence.UnitsPerMotorRevolution; } }

        /// <summary>
        /// Minimal permitted distance.
        /// </summary>
        public double LowLimitOfPermittedDistance_mm { get { return 10; } }

        /// <summary>
        /// Maximum permitted distance.
        /// </summary>
        public double HighLimitOfPermittedDistance_mm { get { return 10000; } }

        public double InitialPermittedDistance_Grad { get { return 50 * Sequence.UnitsPerMotorRevolution; } }

        /// <summary>
        /// Minimal permitted distance.
        /// </summary>
        public double LowLimitOfPermittedDistance_Grad { get { return 360; } }

        /// <summary>
        /// Maximum permitted distance.
        /// </summary>
        public double HighLimitOfPermittedDistance_Grad { get { return 3600.0 * 1000; } }

        public string MaximalVelocityText
        {
            get { return maximalVelocityText; }
            set
            {
                try
                {
                    var result = Convert.ToDouble(value);
                    result = Math.Round(result, 4);

                    if (result >= 0.0) drehrichtung = 1.0;
                    else drehrichtung = -1.0;

                    // The range is symmetric around zero: with 10 units per revolution and
                    // MaxMotorSpeed 6000 it runs from -1000 to 1000 units/s.
                    if (result < LowLimitOfMaximalVelocity) result = LowLimitOfMaximalVelocity;
                    else if (result > HighLimitOfMaximalVelocity) result = HighLimitOfMaximalVelocity;
                    maximalVelocityText = result.ToString(CultureSettings.RegionalSettings);
                    MaximalVelocity = result;
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    OnPropertyChanged(nameof(MaximalVelocityText));
                }
            }
        }

        /// <summary>
        /// MaximalVelocity is set only through MaximalVelocityText. Inertia is set only by
        /// AnalyseInertiaData and holds either the measured value or the reference fallback.
        /// </summary>
        public double MaximalVelocity { get; private set; }
        public double Inertia { get; private set; }

        /// <summary>
        /// Gets the permitted distance for movement in mm.
        /// </summary>
        public string PermittedDistanceText
        {
            get { return permittedDistanceText; }
            // Uses the same parse, round and clamp pattern as MaximalVelocityText, with the range
            // chosen by Sequence.Unit: 10 to 10000 for linear units and 360 to 3,600,000 for
            // degrees. For example, 5 mm becomes 10 and 20000 degrees stays as entered.
            set
            {
                try
                {
                    var result = Convert.ToDouble(value);
                    result = Math.Round(result, 4);
                    var lowLimitOfPermittedDistance = LowLimitOfPermittedDistance_mm;
                    var highLimitOfPermittedDistance = HighLimitOfPermittedDistance_mm;
                    if (Sequence.Unit == KinematicStep.Unit.Grad)
                    {
                        lowLimitOfPermittedDistance = LowLimitOfPermittedDistance_Grad;
                        highLimitOfPermittedDistance = HighLimitOfPermittedDistance_Grad;
                    }
                    if (result < lowLimitOfPermittedDistance) result = lowLimitOfPermittedDistance;
                    else if (result > highLimitOfPermittedDistance) result = highLimitOfPermittedDistance;
                    permittedDistanceText = result.ToString(CultureSettings.RegionalSettings);
                    PermittedDistance = result;
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    OnPropertyChanged(nameof(PermittedDistanceText));
                }
            }
        }

        public double PermittedDistance { get; private set; }

        /// <summary>
        /// Gets the calculated load side inertia in [kg cm²].
        /// </summary>
        public string LoadSideInertiaText { get; private set; }

        /// <summary>
        /// The setter rounds to two decimals and refreshes LoadSideInertiaText, but raises no
        /// change notification.
        /// </summary>
        public double LoadSideInertia
        {
            get { return loadSideInertia; }
            private set
            {
                loadSideInertia = Math.Round(value, 2);
                LoadSideInertiaText = LoadSideInertia.ToString(CultureSettings.RegionalSettings);
            }
        }

        /// <summary>
        /// Gets the calculated motor speed in rpm.
        /// </summary>
        public string MotorSpeedText
        {
            // Converts load velocity to motor rpm as GearboxMount × MaximalVelocity /
            // UnitsPerMotorRevolution × 60, rounded to a whole number; for example 1 × 400 / 10 ×
            // 60 = 2400. Reading this text also stores the number in drehzahlRpm, which Measure
            // uses for the movement time and the profile speed.
            get
            {
                var result = string.Empty;
                try
                {
                    var n = Sequence.GearboxMount * MaximalVelocity / Sequence.UnitsPerMotorRevolution * 60.0;
                    n = Math.Round(n);
                    result = n.ToString(CultureSettings.RegionalSettings);
                    drehzahlRpm = n;
                }
                catch
                {
                    // ignored
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the calculated acceleration.
        /// </summary>
        public string AccelerationText
        {
            // Acceleration of a ramp that reaches MaximalVelocity over PermittedDistance, v² /
            // (2s); for example 400² / (2 × 500) = 160 units/s². The division is in double, so
            // zero values give an infinite or NaN result rather than an exception.
            get
            {
                var result = string.Empty;
                try
                {
                    var a = MaximalVelocity * MaximalVelocity / (2.0 * PermittedDistance);
                    a = Math.Round(a, 2);
                    result = a.ToString(CultureSettings.RegionalSettings);
                }
                catch
                {
                    // ignored
                }
                return result;
            }
        }

        public StateAndProgress StatusAndProgress
        {
            get { return statusAndProgress; }
            set
            {
                // Compares references, so only assigning the same instance again is suppressed.
                if (statusAndProgress == value) return;
                statusAndProgress = value;
                OnPropertyChanged(nameof(StatusAndProgress));
            }
        }

        bool driveFault;
        /// <summary>
        /// Updated by the notification handler for the monitored state word; ResetFaultAvailable
        /// depends on it.
        /// </summary>
        public bool DriveFault
        {
            get { return driveFault; }
            set
            {
                if (driveFault == value) return;
                driveFault = value;
                OnPropertyChanged(nameof(DriveFault));
            }
        }

        #region Steueroperationen


        /// <summary>
        /// Navigation, closing, export and import are allowed only while no measurement or import
        /// is running. This requires StatusAndProgress to be non-null, which the constructor
        /// ensures.
        /// </summary>
        public override bool NavigateBackwardEnabled
        {
            get { return StatusAndProgress.Status == Status.NotRunning; }
        }

        public override bool NavigateForwardEnabled
        {
            get { return StatusAndProgress.Status == Status.NotRunning; }
        }

        public override bool CloseEnabled
        {
            get { return StatusAndProgress.Status == Status.NotRunning; }
        }

        public override bool ExportAvailable
        {
            // Non-short-circuit &, with the same result as &&: data must exist and must come from
            // a measurement rather than an import.
            get { return datenVorhanden & (!Imported); }
        }

        public override bool ExportEnabled
        {
            get { return StatusAndProgress.Status == Status.NotRunning; }
        }

        public override bool ImportAvailable
        {
            get { return Sequence.ImportPermitted; }
        }

        public override bool ImportEnabled
        {
            get { return StatusAndProgress.Status == Status.NotRunning; }
        }

        public bool ResetFaultAvailable
        {
            // Offered only when the drive reports a fault and nothing is running.
            get { return (driveFault & StatusAndProgress.Status == Status.NotRunning); }
        }

        public override ExportImportAccess AccessibilityExportImport
        {
            get { return ExportImportAccess.SequenceArea; }
        }

        #endregion
        #region Konstrukteure
        /// <summary>
        /// Registers the handler for IndexId6041Sub0 and starts the parameter monitor when a device
        /// is present. It then sets the idle state that the Enabled properties read.
        /// </summary>
        public FrictionAndMomentOfInertiaStep(Sequence sequence) : base(sequence)
        {
            RegisterParameterResultNotificationHandler(IndexId6041Sub0,
                ParameterResultNotificationHandler);
            if (sequence?.Device != null)
            {
                parameterMonitorComponent.Initialize(sequence.Device);
            }
            StatusAndProgress = new StateAndProgress(Status.NotRunning,
                                                     RotationDirection.NotInitialized);
        }
        #endregion
        #region Basistätigkeiten

        /// <summary>
        /// Resets velocity and distance to their defaults when nothing has been entered yet or when
        /// UnitsPerMotorRevolution has changed since the last reset. Otherwise it restores a
        /// default only for a stored value that is outside its current limits. The stored
        /// revolution value is updated only in the distance branch, after the velocity check, so
        /// both checks see the same change; updating it earlier would skip the velocity reset.
        /// </summary>
        public override void Activate()
        {
            base.Activate();
            if (String.IsNullOrEmpty(MaximalVelocityText) | Sequence.UnitsPerMotorRevolution != unitsPerMotorRevolutionOld)
            {
                MaximalVelocityText = Math.Round(InitialMaximalVelocity, 0).ToString(CultureSettings.RegionalSettings);
            }
            else if (MaximalVelocity < LowLimitOfMaximalVelocity || MaximalVelocity > HighLimitOfMaximalVelocity)
            {
                // Unlike the first branch, this default is not rounded to whole units.
                MaximalVelocityText = InitialMaximalVelocity.ToString(CultureSettings.RegionalSettings);
            }
            // The limits and default for the distance depend on Sequence.Unit, as in
            // PermittedDistanceText.
            double lowLimitOfPermittedDistance = LowLimitOfPermittedDistance_mm;
            double highLimitOfPermittedDistance = HighLimitOfPermittedDistance_mm;
            double initialPermittedDistance = InitialPermittedDistance_mm;
            if (Sequence.Unit == KinematicStep.Unit.Grad)
            {
                lowLimitOfPermittedDistance = LowLimitOfPermittedDistance_Grad;
                highLimitOfPermittedDistance = HighLimitOfPermittedDistance_Grad;
                initialPermittedDistance = InitialPermittedDistance_Grad;
            }
            if (String.IsNullOrEmpty(PermittedDistanceText) | Sequence.UnitsPerMotorRevolution != unitsPerMotorRevolutionOld)
            {
                PermittedDistanceText = initialPermittedDistance.ToString(CultureSettings.RegionalSettings);
                unitsPerMotorRevolutionOld = Sequence.UnitsPerMotorRevolution;
            }
            else if (PermittedDistance < lowLimitOfPermittedDistance || PermittedDistance > highLimitOfPermittedDistance)
            {
                PermittedDistanceText = initialPermittedDistance.ToString(CultureSettings.RegionalSettings);
            }
        }


        /// <summary>
        /// On forward navigation, a step that never produced a result is marked Skipped. Backward
        /// navigation leaves Result unchanged.
        /// </summary>
        internal override void RefreshResultWhenLeaving(Sequence.Navigation navigation)
        {
            if (Sequence.Navigation.NavigateForward == navigation)
            {
                if (Result == null || Result.Value == ResultValue.NotInitialized)
                {
                    Result = new StepResult(ResultValue.Skipped);
                }

            }
        }

        /// <summary>
        /// Gets user entries which are recorded in the sequence protocol.
        /// </summary>
        public override IList<string> GetUserProtocolEntries()
        {
            var entries = new List<string>();
            // Expresses the ratio as a percentage with one decimal, so a quotient of 1.234 gives
            // 123.4 %.
            double q = Math.Round(quotient * 100.0, 1);
            // Result must be set before this is called. Result values without a case here, such as
            // Skipped, produce an empty list.
            switch (Result.Value)
            {
                case ResultValue.Successful:


                    entries.Add("Maximum load side velocity = " + MaximalVelocityText + " " + CommissioningSequence.Sequence.GetUnitText(Sequence.Unit) + "/s");
                    entries.Add("Permitted traveling distance = " + PermittedDistanceText + " " + CommissioningSequence.Sequence.GetUnitText(Sequence.Unit));
                    entries.Add("Motor side velocity = " + MotorSpeedText + " rpm");
                    entries.Add("Resulting acceleration = " + AccelerationText + " " + CommissioningSequence.Sequence.GetUnitText(Sequence.Unit) + "/s²");
                    // Warns when motor speed reaches 90 % of rated speed, for example 2700 rpm or
                    // more at 3000 rpm rated.
                    if (Convert.ToDouble(MotorSpeedText) >= Sequence.RatedSpeed * 0.01 * 90.0)
                    {
                        entries.Add("The field weakening range has almost been reached. The results may have an increased error.");
                    }
                    // plausible and pruefen come from the last analysis. When the check was
                    // skipped, plausible is always true, so the "not possible" message appears in
                    // this branch.
                    if (plausible)
                    {
                        if (pruefen)
                        {
                            entries.Add("A cross check to the ramp-up time from step 'Analysis of mechanics' was sucessfull.");
                            entries.Add("The quotient of both ramp-up times is inside the 'ok' limits {66% ... 150%}: " + q.ToString("0.0") + " %");
                        }
                        else
                        {
                            entries.Add("A cross check to the ramp-up time from step 'Analysis of mechanics' was not possible due to lack of measured values.");

                        }
                        // Names the object that WriteLoadSideInertiaToDevice wrote for the active
                        // classification; other classifications get no line.
                        switch (Sequence.ActiveTa)
                        {
                            case KinematicStep.TaClassification.Cia402Advanced:
                                entries.Add("The calculated load side inertia is written to 0x500D:37: " + LoadSideInertia.ToString("0.00") + " kg cm²");
                                break;
                            case KinematicStep.TaClassification.LanrovelOrUserTa:
                                entries.Add("The calculated load side inertia is written to 0x500A:37: " + LoadSideInertia.ToString("0.00") + " kg cm²");
                                break;
                        }
                    }
                    else
                    {
                        entries.Add("A cross check to the ramp-up time from step 'Analysis of mechanics' was not plausible.");
                        // Only the two classifications that would have received a written value
                        // report that nothing was transferred.
                        switch (Sequence.ActiveTa)
                        {
                            case KinematicStep.TaClassification.NotInitialized:
                                break;
                            case KinematicStep.TaClassification.Cia402:
                                break;
                            case KinematicStep.TaClassification.Cia402Advanced:
                            case KinematicStep.TaClassification.LanrovelOrUserTa:
                                entries.Add("Therefore, the calculated total moment of inertia was not transferred to the application.");
                                break;
                        }
                    }
                    break;
                case ResultValue.Failed:
                    // th1 scales the earlier Th by the inertia ratio, for example 0.050 s × 1.6 =
                    // 0.080 s, and th2 is the earlier Th itself.
                    var th1 = Math.Round(quotient * Sequence.FittingResult.Th, 3);
                    var th2 = Math.Round(Sequence.FittingResult.Th, 3);
                    // Measure sets MeasurementFailed only when the inertia ratio is outside its
                    // limits; every other failure shares the generic message.
                    if (Result.Error == PredefinedError.MeasurementFailed)
                    {
                        entries.Add("A cross check to the ramp-up time from step 'Analysis of mechanics' failed.");
                        entries.Add("The quotient is outside the 'ok' limits {66% ... 150%}: " + q.ToString("0.0") + " %");
                        entries.Add("Th from step 'Analysis of mechanics' = " + th2.ToString("0.000") + " s");
                        entries.Add("Th from step 'Friction & inertia' = " + th1.ToString("0.000") + " s");
                    }
                    else
                    {
                        entries.Add("The test was not successful due to a device error or a timeout.");
                    }
                    break;
            }

            return entries;
        }


        /// <summary>
        /// Gets initialization data for the export dialog.
        /// </summary>
        public override Sequence.ExportSaveFileDialogInitialization GetExportInitialization()
        {
            // In developer mode the filter's display text is prefixed with the expert protocol
            // resource string; the pattern after the bar stays *.txt.
            const string FileFilter = "(*.txt)|*.txt";
            var detailedFilesFilter = FileFilter;
            if (Sequence.DeveloperMode)
            {
                detailedFilesFilter = Resource.DetailProtocolForExperts + " " + FileFilter;
            }
            // The suggested name carries the local time to the second in yyyyMMdd_HHmmss form.
            var exportInitialization = new Sequence.ExportSaveFileDialogInitialization
            {
                SuggestedFileName = $"Friction_{DateTime.Now:yyyyMMdd_HHmmss}.txt",
                Filter = detailedFilesFilter
            };
            return exportInitialization;
        }

        /// <summary>
        /// Gets data for the protocol file which is used for maintenance purposes. Normal users should not access this file.
        /// </summary>
        public override void WriteExpertProtocol(string targetFilePath)
        {
            // Writes the positional text format that Import reads back. It consists of a version
            // line, the title line that Import checks, a subtitle, one labelled value per line,
            // separators, and then two tables, each preceded by its row count. Import finds values
            // by line position, not by label, so adding, removing or reordering lines here needs a
            // matching change in Import and a new version number.
            StreamWriter writer = null;
            try
            {
                writer = new StreamWriter(targetFilePath, false);

                string subSynopsis = "Testmovement";
                string synopsis = "Friction and inertia";
                writer.WriteLine("V07");
                writer.WriteLine(synopsis);
                writer.WriteLine(subSynopsis);
                writer.WriteLine("N_rated [rpm] = {0}", Sequence.RatedSpeed);
                writer.WriteLine("M_rated [Nm] = {0}", Sequence.RatedTorque);
                writer.WriteLine("M_excitation [%] = {0}", 0);
                writer.WriteLine("M_Offset [%] = {0}", 0);
                // The sample time is stored in microseconds; Import multiplies it by 1e-6 to get
                // seconds back.
                writer.WriteLine("SampleTime [µs] = {0}", abtastzeit * 1e6);
                writer.WriteLine("Vp_Drz [Nm/rpm] = {0}", Sequence.VpDrz);
                writer.WriteLine("Tn_Drz [ms] = {0}", Sequence.TnDrz);
                writer.WriteLine("Tv_Drz [ms] = {0}", Sequence.TvDrz);
                writer.WriteLine("Tfilt_Drz [ms] = {0}", Sequence.TFilterDrz);
                writer.WriteLine("Vp_Cur [V/A] = {0}", Sequence.VpCur);
                writer.WriteLine("Tn_Cur [ms] = {0}", Sequence.TnCur);
                writer.WriteLine("Vp_Pos [1/s] = {0}", Sequence.VpPos);
                writer.WriteLine("ChopFrequency = " + Sequence.FChop);
                writer.WriteLine("SW-Version = " + Sequence.SwVersion);
                writer.WriteLine("SampleTime2 [µs] = {0}", 2000d);
                writer.WriteLine("Stromreg. Ttot [µs] = {0:F1}", Sequence.FittingResult.Tsi * 1e6);
                writer.WriteLine("Stromreg. T1 [µs] = {0:F1}", Sequence.FittingResult.T1 * 1e6);
                writer.WriteLine("Stromreg. T2 [µs] = {0:F1}", Sequence.FittingResult.T2 * 1e6);
                writer.WriteLine("J-Motor [kg m^2] = {0}", Sequence.InertiaMotor);
                writer.WriteLine("I_rated [A] = {0:F1}", Sequence.RatedCurrent);
                writer.WriteLine("Iq_rated [A] = {0:F3}", Sequence.RatedCurrent4Torque);
                // Th is written in milliseconds; Import applies the factor 0.001 when it rebuilds
                // the reference inertia.
                writer.WriteLine("Th [ms] = {0:F1}", Sequence.FittingResult.Th * 1000.0);
                writer.WriteLine("Streckentyp = {0}", Sequence.FittingResult.Typ);
                writer.WriteLine("Erste Resonanzfrequenz [Hz] = {0:F3}", Sequence.FittingResult.Resonanz.Freq_max1);
                writer.WriteLine("Zweite Resonanzfrequenz [Hz] = {0:F3}", Sequence.FittingResult.Resonanz.Freq_max2);
                writer.WriteLine("Erste Anti-Resonanzfrequenz [Hz] = {0:F3}", Sequence.FittingResult.Resonanz.Freq_min1);
                writer.WriteLine("Zweite Anti-Resonanzfrequenz [Hz] = {0:F3}", Sequence.FittingResult.Resonanz.Freq_min2);
                writer.WriteLine("Drehzahlreg. Ttot [µs] = {0:F1}", Sequence.DrzTot * 1e6);
                writer.WriteLine("Drehzahlreg. T1 [µs] = {0:F1}", Sequence.DrzT1 * 1e6);
                writer.WriteLine("Drehzahlreg. T2 [µs] = {0:F1}", Sequence.DrzT2 * 1e6);
                writer.WriteLine("VpAdaptFchop = {0:F3}", Sequence.VpAdaptFchop);
                writer.WriteLine("--------------------------------------------------------------------------------------------");
                writer.WriteLine("Gear ratio [1] = {0}", Sequence.TransmissionRatio);
                writer.WriteLine("ScaleTorque [Nm per inc] = {0}", Sequence.Scale2Torque);
                writer.WriteLine("J-Brake [kg m^2] = {0:E2}", Sequence.InertiaBrake);
                writer.WriteLine("Jsum, gemessen [kg m^2] = {0:E2}", inertiaTotal);
                writer.WriteLine("Jsum / Jsum(Th) [%] = {0:F2}", quotient * 100.0);
                writer.WriteLine("--------------------------------------------------------------------------------------------");
                // First table: the friction curve, one row of speed, torque and smoothed torque
                // per sample, in fixed widths separated by tabs. The three arrays must be non-null
                // and at least as long as Drehzahlverlauf; otherwise the exception is logged and
                // the file stays incomplete.
                int len = Drehzahlverlauf.Length;
                writer.WriteLine("{0}", len);
                for (int i = 0; i < len; i++)
                {
                    writer.WriteLine("{0,10:F2}\t{1,12:F6}\t{2,12:F6}", Drehzahlverlauf[i], Momentenverlauf[i], MomentenverlaufGlatt[i]);
                }
                writer.WriteLine("--------------------------------------------------------------------------------------------");
                // Second table: the three raw recorded channels, which Import passes back into
                // AnalyseInertiaData.
                len = zeitverlaufGesamt[0].Length;
                writer.WriteLine("{0}", len);
                for (int i = 0; i < len; i++)
                {
                    writer.WriteLine("{0}\t{1}\t{2}", zeitverlaufGesamt[0][i], zeitverlaufGesamt[1][i], zeitverlaufGesamt[2][i]);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the caller receives no exception.
                Log?.Create("WriteExpertProtocol")
                        .Level(LogLevel.Error)
                        .Text(ex.Message)
                        .Write();
            }
            finally
            {
                // Flushes and closes on both success and failure, so a partly written file is
                // kept.
                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                }
            }
        }

        public override void Import(string sourceFilePath, AnnounceImportDeveloperMessage announceImportDeveloperMessage)
        {
            // Rebuilds a measurement from a file written by WriteExpertProtocol and runs the
            // analysis again. The first pass of the loop reads the whole header. After that,
            // linesCounter routes each line: indices below n fill the friction curve arrays, index
            // n is the separator (after which the next line gives the raw channel count), and
            // every later line fills the raw channels.
            StreamReader reader = null;
            char[] delimiters = { '\t' };
            int linesCounter = -1;
            int Zaehler = 0;

            int n = 0;

            // Values taken from the file header. They replace the Sequence values that Measure
            // uses, so the analysis of an import relies on the recorded setup.
            double MFEJges = 0.0;
            double MFEScale2Torque = 0.0;
            var MFETransmissionRatio = 1.0;
            double MFEInertiaBrake = 0.0;
            double MFEJdMotor = 0.0;
            double MFEDrehzahlKonst = 0.0;
            double MFEmMotor = 0.0;

            try
            {
                // Running blocks navigation and export while the file is read. Result starts at
                // NotInitialized, so a failed import leaves no earlier result behind.
                StatusAndProgress = new StateAndProgress(Status.Running);
                Result = new StepResult(ResultValue.NotInitialized);
                reader = new StreamReader(sourceFilePath, false);
                while (!reader.EndOfStream)
                {

                    var s = reader.ReadLine();
                    if (s == null) break;

                    // Split with a limit of 3, so any further tabs remain inside the third field.
                    var values2 = s.Split(delimiters, 3);


                    if (linesCounter == -1)
                    {
                        // The first line must be V followed by the integer format version;
                        // anything else aborts with a developer message.
                        if (s[0] == 'V')
                        {
                            s = s.Substring(1);
                            int version = Convert.ToInt32(s);

                            s = reader.ReadLine();

                            // The second line must equal the title that WriteExpertProtocol
                            // writes.
                            if (s != "Friction and inertia")
                            {
                                reader.Close();
                                announceImportDeveloperMessage?.Invoke("Invalid file!");
                                return;
                            }
                            else
                            {
                                // From here, values are found purely by counting lines. The first
                                // ReadLine skips the subtitle, the rated speed and rated torque
                                // follow, and each ReadLine without a parsed value skips one
                                // labelled line.
                                s = reader.ReadLine();
                                s = reader.ReadLine();
                                MFEDrehzahlKonst = ExtractDoubleValue(s);

                                s = reader.ReadLine();
                                MFEmMotor = ExtractDoubleValue(s);
                                s = reader.ReadLine();
                                s = reader.ReadLine();
                                s = reader.ReadLine();
                                // Sample time is converted back to seconds; AnalyseInertiaData
                                // uses it to turn sample indices into times.
                                abtastzeit = 0.000001 * ExtractDoubleValue(s);

                                s = reader.ReadLine();
                                s = reader.ReadLine();
                                s = reader.ReadLine();
                                s = reader.ReadLine();
                                s = reader.ReadLine();
                                s = reader.ReadLine();
                                s = reader.ReadLine();
                                s = reader.ReadLine();

                                // Each version threshold reads past or parses the lines that
                                // version appended; for version 7 the count matches the layout
                                // that WriteExpertProtocol writes.
                                if (version >= 2)
                                {
                                    s = reader.ReadLine();
                                }


                                if (version >= 3)
                                {
                                    s = reader.ReadLine();
                                }

                                // From version 4 the motor inertia is read. Older files leave it
                                // at 0, so the load side inertia then also contains the motor
                                // inertia.
                                if (version >= 4)
                                {
                                    s = reader.ReadLine();
                                    s = reader.ReadLine();
                                    s = reader.ReadLine();
                                    s = reader.ReadLine();
                                    MFEJdMotor = ExtractDoubleValue(s);

                                    s = reader.ReadLine();
                                    s = reader.ReadLine();
                                }

                                if (version >= 5)
                                {
                                    s = reader.ReadLine();
                                    // Rebuilds the reference inertia as Th × M_rated / rated
                                    // angular speed, with Th converted from ms to s, the same
                                    // formula Measure uses. For example, 50 ms, 2 Nm and 3000 rpm
                                    // give 0.05 × 2 / 314.16 ≈ 3.18e-4 kg m². Files before version
                                    // 5 leave it at 0.
                                    MFEJges = 0.001 * ExtractDoubleValue(s) * MFEmMotor / (MFEDrehzahlKonst * 2.0 * Math.PI / 60.0);

                                    s = reader.ReadLine();
                                    s = reader.ReadLine();
                                }

                                if (version >= 6)
                                {
                                    s = reader.ReadLine();
                                    s = reader.ReadLine();
                                    s = reader.ReadLine();
                                    s = reader.ReadLine();
                                    s = reader.ReadLine();
                                    s = reader.ReadLine();
                                }

                                if (version >= 7)
                                {
                                    s = reader.ReadLine();
                                }
                                // Skips the separator, then reads the gear ratio, the torque scale
                                // and the brake inertia from the block after it.
                                s = reader.ReadLine();
                                s = reader.ReadLine();
                                MFETransmissionRatio = ExtractDoubleValue(s);
                                s = reader.ReadLine();
                                MFEScale2Torque = ExtractDoubleValue(s);
                                s = reader.ReadLine();
                                MFEInertiaBrake = ExtractDoubleValue(s);

                                // The stored measured inertia and ratio are read past and
                                // discarded, since both are recomputed from the raw channels.
                                s = reader.ReadLine();
                                ExtractDoubleValue(s);
                                s = reader.ReadLine();
                                ExtractDoubleValue(s);

                                // Skips the second separator; the next line holds the row count n
                                // of the friction curve table.
                                s = reader.ReadLine();
                                s = reader.ReadLine();
                                // Split with a limit of 1 returns the whole line, so this line
                                // must contain only the number.
                                n = Convert.ToInt32(s.Split(delimiters, 1)[0]);
                                var speed = new double[n];
                                var torque = new double[n];
                                var torque_filt = new double[n];
                                // These arrays receive the stored table, but AnalyseInertiaData
                                // later replaces all three with curves derived from the raw
                                // channels.
                                Drehzahlverlauf = speed;
                                Momentenverlauf = torque;
                                MomentenverlaufGlatt = torque_filt;


                            }
                        }

                        else
                        {
                            reader.Close();
                            announceImportDeveloperMessage?.Invoke("Invalid file!");
                            return;
                        }

                    }
                    else
                    {
                        if (linesCounter < n)
                        {
                            Drehzahlverlauf[linesCounter] = ExtractDoubleValue(values2[0]);
                            Momentenverlauf[linesCounter] = ExtractDoubleValue(values2[1]);
                            MomentenverlaufGlatt[linesCounter] = ExtractDoubleValue(values2[2]);
                        }
                        else if (linesCounter == n)
                        {
                            // The current line is the separator between the tables. The count line
                            // is read here, so the next pass starts at the first raw row.
                            s = reader.ReadLine();
                            var lengthK = Convert.ToInt32(s.Split(delimiters, 1)[0]);
                            var timeFine1 = new double[lengthK];
                            var timeFine2 = new double[lengthK];
                            var timeFine3 = new double[lengthK];
                            zeitverlaufGesamt[0] = timeFine1;
                            zeitverlaufGesamt[1] = timeFine2;
                            zeitverlaufGesamt[2] = timeFine3;
                        }
                        else
                        {
                            // Raw values are parsed with Convert.ToInt32 and stored in the double
                            // arrays.
                            zeitverlaufGesamt[0][Zaehler] = Convert.ToInt32(values2[0]);
                            zeitverlaufGesamt[1][Zaehler] = Convert.ToInt32(values2[1]);
                            zeitverlaufGesamt[2][Zaehler] = Convert.ToInt32(values2[2]);
                            Zaehler++;
                        }
                    }
                    linesCounter++;
                }



                // Runs the analysis on the imported channels with the header's reference inertia
                // and torque scale, using the abtastzeit read from the header.
                plausible = AnalyseInertiaData(MFEJges, MFEScale2Torque);

                datenVorhanden = true;
                // Uses the same load side formula as CalculateLoadSideInertia, but with motor
                // inertia, brake inertia and gear ratio from the file; for example (5e-4 − 2e-4 −
                // 0.5e-4) kg m² × 10000 × 2² = 10 kg cm².
                double jlast = Inertia - MFEJdMotor - MFEInertiaBrake;
                if (jlast < 0.0) jlast = 0.0;
                LoadSideInertia = 10000.0 * jlast    //in kg cm²
                    * MFETransmissionRatio * MFETransmissionRatio;
                // A plausible import writes the value to the connected device, just as a
                // measurement would.
                if (plausible)
                {
                    WriteLoadSideInertiaToDevice();
                }
                Imported = true;

                CalculationTimePoint = DateTime.Now;
                // An implausible import fails with InternalFault rather than MeasurementFailed, so
                // the protocol shows the generic failure text.
                Result = plausible ?
                    new StepResult(ResultValue.Successful) :
                    new StepResult(ResultValue.Failed, PredefinedError.InternalFault);
            }
            catch
            {
                //ignored
            }
            finally
            {
                // The reader may already be closed by an early return; Close on a closed reader
                // has no effect. The status returns to NotRunning on every path, including parse
                // failures that leave Result at NotInitialized.
                reader?.Close();
                StatusAndProgress = new StateAndProgress(Status.NotRunning);
            }
        }



        #endregion

        #region Zyklische Daten
        /// <summary>
        /// Startet die Messung in asynchronem Modus.
        /// </summary>
        public void StartMeasurement(CancellationToken cancellationToken)
        {
            // Progress<T> captures the synchronization context at creation, so reported states are
            // applied on the calling thread while Measure runs on a pool thread.
            var progress = new Progress<StateAndProgress>(reportedStatusAndProgress =>
            {
                StatusAndProgress = reportedStatusAndProgress;
            });
            // The task is not awaited; completion shows only through the final NotRunning state
            // and Result. A token that is already cancelled before the task starts keeps Measure
            // from running at all.
            Task.Run(() =>
            {
                Measure(progress, cancellationToken);
            }, cancellationToken);
        }

        public void ResetFault()
        {
            // Does nothing when no IResetError service is registered. DriveFault is cleared only
            // by a later state word notification.
            var resetService = SystemManager.GetService<IResetError>();
            if (resetService != null)
            {
                resetService.ResetError(Sequence.Device, 0);
            }
        }


        private void ParameterResultNotificationHandler(object sender,
                                                        ParameterResultEventArgs e)
        {
            // Uses only verified, error-free values; anything else leaves DriveFault unchanged.
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError
                || !e.ParameterResult.ParameterValue.IsVerified)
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
                    var stateWord = Convert.ToUInt32(e.ParameterResult.ParameterValue.Value);
                    // Bit 3 (mask 8) of the state word sets DriveFault: 0x0008 gives true and
                    // 0x0237 gives false.
                    DriveFault = (stateWord & (1 << 3)) == (1 << 3);
                }
            }
            catch
            {
                //ignored
            }
        }
        #endregion
        #region Serviceroutinen
        private void Measure(IProgress<StateAndProgress> progress,
                             CancellationToken cancellationToken)
        {
            // Runs one measurement on a worker thread in a fixed order: check that the controller
            // is inhibited, read the parameters to restore later, set up the scope, change the
            // limits, load the profile, arm the scope, wait the pre-trigger time, enable the drive
            // and start the profile, poll until the scope stops, then stop, restore and analyse.
            // driveTouched and limitsChanged record how far the changes got, so the catch block
            // undoes only what was done.
            IResult<IParameterResult> mbLimit = null, ipLimit = null, sysDecel = null, sdoLimiter = null;
            var limitsChanged = false;
            var driveTouched = false;
            try
            {
                Result = new StepResult(ResultValue.NotInitialized);
                // Continues only when the controller is inhibited; otherwise the device counts as
                // in use and nothing is written.
                if (!ControllerIsInhibited())
                {
                    Log?.Create("Measure")
                            .Level(LogLevel.Error)
                            .Text("Device seems to be in use. Processing will not continue.")
                            .Write();
                    Result = new StepResult(ResultValue.Failed, PredefinedError.DeviceNotInRightState);
                    return;
                }

                //'Read most surveillance parameters.
                mbLimit = Read(IndexId2824Sub0);
                ipLimit = Read(IndexId2825Sub0);
                sysDecel = Read(IndexId2900Sub1);
                sdoLimiter = Read(IndexId2980Sub0);
                // transferDrive is read only to decide how EnableInverter is called later; it is
                // not restored.
                var transferDrive = Read(IndexId2820Sub1);

                // Non-short-circuit | only combines flags, since all five reads have already run.
                // Any failed read ends the run before anything is written.
                if (mbLimit.HasError | ipLimit.HasError | sysDecel.HasError | sdoLimiter.HasError | transferDrive.HasError)
                {
                    Result = new StepResult(ResultValue.Failed, PredefinedError.CommunicationFault);
                    return;
                }
                //Convert distance into motor revolutions
                distanzRotativ = PermittedDistance / Sequence.UnitsPerMotorRevolution;

                // Clamps the revolutions to 0.1 to 1000 in magnitude: 0.05 becomes 0.1 with its
                // sign kept, and 1500 becomes 1000. Without ramp support the step fails before any
                // write.
                if (Sequence.TestMovementWithRampSupported)
                {

                    if (Math.Abs(distanzRotativ) < 0.1) distanzRotativ = 0.1 * Math.Sign(distanzRotativ);
                    if (Math.Abs(distanzRotativ) > 1000.0) distanzRotativ = 1000.0;

                }
                else
                {
                    Result = new StepResult(ResultValue.Failed, PredefinedError.NotSupportedByFirmware);
                    return;
                }
                // Time of one triangle leg, 2 × revolutions / rpm × 60; 50 revolutions at 2400 rpm
                // take 2.5 s. This relies on drehzahlRpm having been set by reading
                // MotorSpeedText.
                gesamtzeitDreieck = Math.Abs(2.0 * distanzRotativ / drehzahlRpm * 60.0);

                //'Configure Smarts Scope

                var result = ParameterizeBodeOscilloscope();

                // Scope setup failures are mapped to matching results.
                // ParameterizeBodeOscilloscope returns errors before its first write and the drive
                // is untouched, so nothing needs restoring.
                if (result.HasError)
                {
                    switch (result.ErrorObject)
                    {
                        case PredefinedError.CommunicationFault:
                            Log?.Create("Measure")
                                    .Level(LogLevel.Error)
                                    .Text("Access to parameters not possible.")
                                    .Write();
                            Result = new StepResult(ResultValue.Failed, PredefinedError.CommunicationFault);
                            break;
                        case PredefinedError.OscilloscopeInUse:
                            Log?.Create("Measure")
                                    .Level(LogLevel.Error)
                                    .Text("Scope in use. No further action.")
                                    .Write();
                            Result = new StepResult(ResultValue.Failed, PredefinedError.OscilloscopeInUse);
                            break;
                        case PredefinedError.UnknownVariable:
                            Log?.Create("Measure")
                                    .Level(LogLevel.Error)
                                    .Text("Variable unknown.")
                                    .Write();
                            Result = new StepResult(ResultValue.Failed, PredefinedError.UnknownVariable);
                            break;
                        default:
                            Log?.Create("Measure")
                                    .Level(LogLevel.Error)
                                    .Text("Internal fault.")
                                    .Write();
                            Result = new StepResult(ResultValue.Failed, PredefinedError.InternalFault);
                            break;
                    }
                    datenVorhanden = false;
                    test_abgebrochen = true;
                    return;
                }



                // Set before the first write, so the catch block stops the drive and restores
                // parameters even when a later write throws.
                driveTouched = true;
                // Written to 0 here; RewriteSurveillanceParameters writes the value read above
                // back afterwards.
                Write(IndexId2824Sub0, 0);
                limitsChanged = CheckLimitsAndSet();

                //'Define profile values (in internal values).
                ProfilwerteSetzen();
                // Writes the read deceleration value scaled to 40 % back to the same parameter
                // (1000 becomes 400); the original is restored afterwards.
                var vxSys = 0.4 * Convert.ToDouble(sysDecel.ResultObject.ParameterValue.Value);
                Write(IndexId2900Sub1, vxSys);
                Write(IndexId2980Sub0, 0);

                //'Enable Smarts Scope.
                Write(IndexId2604Sub0, 2);

                // Waits the pre-trigger time computed during scope setup, for example 0.6 s for a
                // 6 s recording.
                System.Threading.Thread.Sleep(Convert.ToInt32(preTriggerZeit * 1000));

                //'Start the drive movement.
                Write(IndexId2825Sub0, 17);

                //'Enable drive.
                const int inverterActive = 1;
                // EnableInverter is told whether the read transfer value equals 1.
                bool transferOngoing = Convert.ToInt32(transferDrive.ResultObject.ParameterValue.Value) == inverterActive;
                EnableInverter(transferOngoing);

                Write(IndexId2921Sub1, 1);            //Start profile
                var statusWordRes = Read(IndexId2921Sub2);
                var timeOutflag = false;
                var deviceWarning = false;
                // The timeout is twice the recording duration, after Convert.ToInt32 rounds it to
                // whole seconds: 2.75 s becomes 3, giving 6 s.
                var timeOutTrigger = 2 * Convert.ToInt32(aufzeichungsdauer);

                var timeOutCancel = DateTime.Now.AddSeconds(timeOutTrigger);

                // Polls every 100 ms. Each pass rewrites the value read from IndexId2921Sub2,
                // reports the direction from the sign of IndexId6044Sub0, sends a stop on
                // cancellation, and checks the timeout and warning state. The loop ends when the
                // scope is no longer running or when any of those three conditions holds.
                do
                {
                    System.Threading.Thread.Sleep(100);
                    Write(statusWordRes.ResultObject.ParameterValue);

                    if (Convert.ToDouble(Read(IndexId6044Sub0).ResultObject.ParameterValue.Value) >= 0.0)
                    {
                        progress?.Report(new StateAndProgress(Status.Running, RotationDirection.Cw));
                    }
                    else
                    {
                        progress?.Report(new StateAndProgress(Status.Running, RotationDirection.Ccw));
                    }

                    test_abgebrochen = cancellationToken.IsCancellationRequested;
                    if (test_abgebrochen)
                    {
                        Write(IndexId2921Sub2, 0);
                    }
                    if (DateTime.Now > timeOutCancel)
                    {
                        timeOutflag = true;
                    }
                    deviceWarning = GetWarnState() == 2;
                }
                while (CheckOscIsRunning() && !timeOutflag && !test_abgebrochen && !deviceWarning);



                // The drive is always stopped and disabled before the outcome is evaluated.
                StopProfileAndDisableInverter();
                // Later checks overwrite earlier ones, so cancellation takes precedence over a
                // timeout, and a timeout over a device warning.
                if (deviceWarning)
                {
                    Result = new StepResult(ResultValue.Failed, PredefinedError.DeviceFault);
                }
                if (timeOutflag)
                {
                    Result = new StepResult(ResultValue.Failed, PredefinedError.OscilloscopeStartTriggerMissed);
                }
                if (test_abgebrochen)
                {
                    Result = new StepResult(ResultValue.Failed, PredefinedError.CanceledByUser);
                }


                if (test_abgebrochen == false && timeOutflag == false && deviceWarning == false)
                {
                    progress?.Report(new StateAndProgress(Status.Calculating, RotationDirection.Cw));

                    // Only a run that ended without cancellation, timeout or warning copies the
                    // recorded channels into zeitverlaufGesamt.
                    StoreScopeData(zeitverlaufGesamt, 3, 1, 4, 4, 4, 0);
                    datenVorhanden = true;
                }
                else
                {
                    // A scope that is still recording after an aborted run is disabled, and the
                    // data counts as absent.
                    if (CheckOscIsRunning()) Write(IndexId2604Sub0, 3); //Disable Smarts Scope.
                    datenVorhanden = false;
                }

                // Restores the four saved parameters on every path without an exception, whether
                // or not data was recorded.
                RewriteSurveillanceParameters(mbLimit, ipLimit, sysDecel, sdoLimiter);
                //End of measurements recording.

                plausible = false;
                // Without data, plausible stays false and Result keeps the failure set above.
                if (datenVorhanden == true)
                {
                    //Gesamtträgheit.                             
                    var SoSdrz11 = Sequence.FittingResult.Th * Sequence.RatedTorque / (Sequence.RatedSpeed * 2.0 * Math.PI / 60.0);
                    // The reference inertia from the earlier fitting is Th × rated torque / rated
                    // angular speed; Th 0.05 s, 2 Nm and 3000 rpm (314.16 rad/s) give about
                    // 3.18e-4 kg m².
                    plausible = AnalyseInertiaData(SoSdrz11, Sequence.Scale2Torque);

                    // Computed even when the check fails. Inertia then holds the reference value,
                    // so the stored load side inertia comes from it, but nothing is written to the
                    // device.
                    CalculateLoadSideInertia();

                    if (plausible)
                    {
                        WriteLoadSideInertiaToDevice();
                        Result = new StepResult(ResultValue.Successful);
                    }
                    else
                    {
                        Result = new StepResult(ResultValue.Failed, PredefinedError.MeasurementFailed);
                    }
                }

                // The limits are restored only when CheckLimitsAndSet raised at least one of them.
                if (limitsChanged)
                {
                    RestoreLimits();
                }
                Imported = false;
                CalculationTimePoint = DateTime.Now;
            }
            catch
            {
                // Any exception ends the run as InternalFault. Cleanup runs only for the stages
                // that were reached, and its own failures are swallowed so the final status report
                // still happens.
                Result = new StepResult(ResultValue.Failed, PredefinedError.InternalFault);
                try
                {
                    if (driveTouched)
                    {
                        StopProfileAndDisableInverter();
                        RewriteSurveillanceParameters(mbLimit, ipLimit, sysDecel, sdoLimiter);
                    }
                    if (limitsChanged)
                    {
                        RestoreLimits();
                    }
                }
                catch
                {
                    // ignored
                }
            }
            finally
            {
                // Always reports idle on exit, which enables navigation and export again through
                // the progress handler.
                progress?.Report(new StateAndProgress(Status.NotRunning, RotationDirection.NotInitialized));
            }
        }

        private void StopProfileAndDisableInverter()
        {
            // Sends the stop command every 100 ms until Is_Stopped reports standstill or 5 s have
            // passed, then disables the inverter in either case. The non-short-circuit & calls
            // Is_Stopped on every pass, including the last one after the timeout.
            var timeOutCancel = DateTime.Now.AddSeconds(5.0);
            do
            {
                Write(IndexId2921Sub2, 0);                            // Stop profile
                System.Threading.Thread.Sleep(Convert.ToInt32(100.0));   // Not 200.0, in order to save time.
            } while (!Is_Stopped(5.0) & DateTime.Now < timeOutCancel);

            DisableInverter();
        }

        /// <summary>
        /// Re-writes the parameters which the measurement may have modified.
        /// </summary>
        private void RewriteSurveillanceParameters(IResult<IParameterResult> mbLimit, IResult<IParameterResult> ipLimit, IResult<IParameterResult> sysDecel, IResult<IParameterResult> sdoLimiter)
        {
            // Writes back the values saved at the start of Measure, with a scope disable between
            // the limit writes and the deceleration write. Each argument must hold a successful
            // read result.
            Write(ipLimit.ResultObject.ParameterValue);
            Write(mbLimit.ResultObject.ParameterValue);
            Write(IndexId2604Sub0, 3);
            Write(sysDecel.ResultObject.ParameterValue);
            Write(sdoLimiter.ResultObject.ParameterValue);
        }

        /// <summary>
        /// Load side inertia in kg cm²: total inertia minus motor and brake inertia, floored at 0,
        /// times 10000 to convert m² to cm², times the square of the transmission ratio. For
        /// example, 5e-4 − 2e-4 − 0.5e-4 = 2.5e-4 kg m², and a ratio of 2 gives 2.5 × 4 = 10 kg
        /// cm².
        /// </summary>
        private void CalculateLoadSideInertia()
        {
            double jlast = Inertia - Sequence.InertiaMotor - Sequence.InertiaBrake;
            if (jlast < 0.0)
            {
                jlast = 0.0;
            }
            LoadSideInertia = 10000.0 * jlast  //in kg cm²
                              * Sequence.TransmissionRatio * Sequence.TransmissionRatio;


        }

        /// <summary>
        /// Writes the rounded load side inertia to IndexId500DSub37 or IndexId500ASub37 depending
        /// on the active classification; other classifications write nothing.
        /// </summary>
        private void WriteLoadSideInertiaToDevice()
        {
            switch (Sequence.ActiveTa)
            {
                case KinematicStep.TaClassification.Cia402Advanced:
                    Write(IndexId500DSub37, LoadSideInertia);
                    break;
                case KinematicStep.TaClassification.LanrovelOrUserTa:
                    Write(IndexId500ASub37, LoadSideInertia);
                    break;
            }
        }

        /// <summary>
        /// Prepares the device scope for the recording without starting it. It looks up three
        /// symbol offsets and rejects a scope whose low four status bits read 2 or 6. It then
        /// derives sample time and sample count from the movement time and writes channel
        /// addresses, trigger mode, pre-trigger shift and trigger level. Every error return comes
        /// before the first write.
        /// </summary>
        private IResult ParameterizeBodeOscilloscope()
        {
            //'Read probe addresses from EDS.
            IResult<int> bodeSymbolAddress = Sequence.GetOscilloscopeSymbolOffset("A.pmtask16->s32_m_soll04");
            if (bodeSymbolAddress.HasError)
            {
                Log?.Create("ParameterizeBodeOscilloscope")
                        .Level(LogLevel.Error)
                        .Text("A.pmtask16->s32_m_soll04 not found.")
                        .Write();
                return new Result(PredefinedError.UnknownVariable);
            }

            var bodeOscAdr = bodeSymbolAddress.ResultObject;

            IResult<int> scopeSymbolAddress = Sequence.GetOscilloscopeSymbolOffset("A.pmtask16->s32_n_ist");
            if (scopeSymbolAddress.HasError)
            {
                Log?.Create("ParameterizeBodeOscilloscope")
                        .Level(LogLevel.Error)
                        .Text("A.pmtask16->s32_n_ist not found.")
                        .Write();
                return new Result(PredefinedError.UnknownVariable);
            }
            var scopeOscAdr = scopeSymbolAddress.ResultObject;

            IResult<int> setPointSymbolAddress = Sequence.GetOscilloscopeSymbolOffset("A.pmtask04->s32_n_soll_filt1");
            if (setPointSymbolAddress.HasError)
            {
                Log?.Create("ParameterizeBodeOscilloscope")
                        .Level(LogLevel.Error)
                        .Text("A.pmtask04->s32_n_soll_filt1 not found.")
                        .Write();
                return new Result(PredefinedError.UnknownVariable);
            }
            var setPointOszAdr = setPointSymbolAddress.ResultObject;

            //'Define scope trigger.
            triggerLevelLw = Convert.ToInt32(0.0001 / 0.96 * Math.Pow(2.0, 31.0));
            // The trigger low word is 0.0001 / 0.96 of 2^31, which rounds to 223696. For the
            // opposite direction it is negated and the high word is set to -1. Both are cast to
            // uint for writing, which keeps the bit pattern in an unchecked context.
            triggerLevelHw = 0;
            int triggerMode;
            var scopeShift = -10;
            int scaleShift = 1;

            // A positive GearboxMount × direction uses trigger mode 1; otherwise mode 2 is used
            // with the negated level.
            if (Sequence.GearboxMount * drehrichtung > 0.0)
            {
                triggerMode = 1;
            }
            else
            {
                triggerMode = 2;
                triggerLevelLw = -triggerLevelLw;
                triggerLevelHw = -1;
            }

            IResult<IParameterResult> scopeActive = Read(IndexId2616Sub0);
            if (scopeActive.HasError)
            {
                return new Result(PredefinedError.CommunicationFault);
            }

            int activeValue = Convert.ToInt32(scopeActive.ResultObject.ParameterValue.DeviceValue);
            // Only the low four bits of the device value are compared.
            activeValue = activeValue & 15;
            if (activeValue == 2 | activeValue == 6)         //scope active oder busy
            {
                return new Result(PredefinedError.OscilloscopeInUse);
            }

            // Doubled for the return leg. Measure reaches this only with ramp support, so the else
            // branch is not taken from there.
            if (Sequence.TestMovementWithRampSupported)
            {
                gesamtzeit = 2.0 * gesamtzeitDreieck;
            }
            else
            {
                gesamtzeit = gesamtzeitDreieck;
            }
            // The reserve factor is 1 + 2 × 0.10 = 1.2 from the -10 scope shift, so 5 s becomes 6
            // s.
            reserve = 1.0 + 2.0 * Math.Abs(0.01 * scopeShift);
            gesamtzeit *= reserve;

            // Snaps the raw sample time upward to 62.5, 125, 250 or 500 µs or 1 ms, and above 1 ms
            // to the next whole millisecond; 6 s / 2048 samples = 2.93 ms gives 3 ms. An exact 2
            // ms also becomes 3 ms, because one millisecond is added after flooring.
            abtastzeit = gesamtzeit / Sequence.MaximalOszSamples;
            if (abtastzeit <= 0.0000625)
            {
                abtastzeit = 0.0000625;
            }
            else if (abtastzeit <= 0.000125)
            {
                abtastzeit = 0.000125;
            }
            else if (abtastzeit <= 0.00025)
            {
                abtastzeit = 0.00025;
            }
            else if (abtastzeit <= 0.0005)
            {
                abtastzeit = 0.0005;
            }
            else if (abtastzeit <= 0.001)
            {
                abtastzeit = 0.001;
            }
            else
            {
                abtastzeit = Math.Floor(abtastzeit * 1000.0) / 1000.0;
                abtastzeit += 0.001;
            }
            // The sample time is written in nanoseconds, so 3 ms is written as 3,000,000.
            var A1 = abtastzeit * 1e9;           //Start sampling time.
            Write(IndexId2605Sub0, A1);


            // Sample count and resulting recording length: 6 s / 3 ms = 2000 samples and 6.0 s, of
            // which 10 %, 0.6 s, becomes the pre-trigger time.
            var scopeSamples = Convert.ToInt32(Math.Round(gesamtzeit / abtastzeit, 0));
            aufzeichungsdauer = abtastzeit * scopeSamples;

            preTriggerZeit = Math.Abs(0.01 * scopeShift * aufzeichungsdauer);               //[s]

            Write(IndexId2606Sub0, scopeSamples);

            // The same scale shift is written to sub-indexes 2 to 4, the same sub-indexes that
            // receive the three looked-up addresses.
            Write(IndexId2613Sub2, scaleShift);
            Write(IndexId2613Sub3, scaleShift);
            Write(IndexId2613Sub4, scaleShift);
            Write(IndexId2609Sub2, bodeOscAdr);
            Write(IndexId2609Sub3, scopeOscAdr);
            Write(IndexId2609Sub4, setPointOszAdr);
            Write(IndexId2607Sub0, 3);
            Write(IndexId2610Sub0, triggerMode);
            Write(IndexId2611Sub0, scopeShift);
            Write(IndexId2612Sub1, (uint)triggerLevelLw);
            Write(IndexId2612Sub2, (uint)triggerLevelHw);

            return new Result(null);
        }

        /// <summary>
        /// Loads the profile generator with the distance in motor revolutions, the motor speed in
        /// rpm and two constant values. distanzRotativ and drehzahlRpm must already be set by
        /// Measure and MotorSpeedText.
        /// </summary>
        private void ProfilwerteSetzen()
        {
            //setzen der werte für den Profilgenerator
            Write(IndexId2921Sub2, distanzRotativ);
            Write(IndexId2921Sub3, drehzahlRpm);
            Write(IndexId2921Sub4, 50);
            Write(IndexId2921Sub5, 1);
        }


        /// <summary>
        /// Analyses the recorded channels, with channel 1 used as speed and channel 0, scaled by
        /// Scale2Torque, as torque. It finds the outgoing peak speed and the rising and falling
        /// phases around it, derives total inertia from the torque difference between those phases
        /// and the angular acceleration, compares the result with the reference inertia
        /// SoSdrz11cur, and builds the friction curve from the return leg. abtastzeit must hold the
        /// recording's sample time.
        /// </summary>
        private bool AnalyseInertiaData(double SoSdrz11cur, double Scale2Torque)
        {
            double abcm = 0.0;
            int psa = 0;

            var zeit1 = zeitverlaufGesamt[0];
            var mess = zeitverlaufGesamt[1];

            // Speed is multiplied by GearboxMount × drehrichtung so that the outgoing leg is
            // positive in either direction; abcm is the peak of that product and psa its index.
            for (int i = 0; i < mess.Length; i++)
            {
                if (Sequence.GearboxMount * drehrichtung * mess[i] > abcm)
                {
                    abcm = Sequence.GearboxMount * drehrichtung * mess[i];
                    psa = i;
                }
            }

            // The first speed sign change at or after the peak marks the end of the outgoing leg;
            // without one, the middle of the recording is used.
            int nulldurchgang = mess.Length / 2;
            for (int i = psa; i < mess.Length; i++)
            {
                if (mess[i - 1] * mess[i] <= 0.0)
                {
                    nulldurchgang = i;
                    break;
                }
            }

            //'Daten in Vorlauf und Rücklauf separieren.
            int leng = zeitverlaufGesamt[0].Length;
            // Samples from the crossing onward stay zero in these arrays.
            zeitverlaufHin[0] = new double[leng];
            zeitverlaufHin[1] = new double[leng];
            zeitverlaufHin[2] = new double[leng];
            for (int i = 0; i < nulldurchgang; i++)
            {
                zeitverlaufHin[0][i] = zeitverlaufGesamt[0][i];
                zeitverlaufHin[1][i] = zeitverlaufGesamt[1][i];
                zeitverlaufHin[2][i] = zeitverlaufGesamt[2][i];
            }

            var zeit2 = zeitverlaufHin[0];
            var start = zeitverlaufHin[1];

            //'Start- und Endponkt der Beschleunigung.
            int m = 0;
            // pstart is the first sample above 10 % of the peak, and pend is the first sample
            // after the peak below 10 %. Each scan also stops at the last index.
            bool trovato = true;
            int pstart = m;
            while (trovato)
            {
                if (Sequence.GearboxMount * drehrichtung * start[m] > 0.1 * abcm | m >= start.Length - 1)
                {
                    pstart = m;
                    trovato = false;
                }
                m++;
            }
            m = psa;
            trovato = true;
            int pend = m;
            while (trovato)
            {
                if (Sequence.GearboxMount * drehrichtung * start[m] < 0.1 * abcm | m >= start.Length - 1)
                {
                    pend = m;
                    trovato = false;
                }
                m++;
            }

            // Times are sample indices × abtastzeit, so only their difference matters here.
            double tstart = pstart * abtastzeit;
            double momstart = start[pstart];
            double tend = psa * abtastzeit;
            double momend = start[psa];

            //'Reale Winkelbeschleunigung zwischen tstart und tend.
            double deltat = tend - tstart;
            // Angular acceleration is the speed change from pstart to the peak, scaled to rad/s,
            // divided by the rise time; 25 to 275 rad/s over 0.25 s gives 1000 rad/s².
            double alphaos = (momend - momstart) * Sequence.ScaleSpeed2RadPerSec / deltat;

            //'Berechnung der Summe von dem Motormoment zwischen tstart und tend.
            double am = 0.0;
            m = pstart;
            for (int i = m; i < psa; i++)
            {
                am += zeit2[i];
            }
            // mbcs is the mean torque over the rise, from pstart up to the peak; mucr is the mean
            // over the fall, from the peak up to pend. Both are in Nm.
            double mbcs = (am) / (psa - pstart); m = pend;
            mbcs *= Scale2Torque;
            double rm = 0.0;
            for (int i = psa; i < m; i++)
            {
                rm += zeit2[i];
            }
            double mucr = rm / (m - psa);
            // Subtracting the falling-phase mean from the rising-phase mean cancels any torque
            // share common to both phases. Halving and dividing by alphaos gives inertia when both
            // phases have the same acceleration magnitude; for example (1.2 − (−0.8)) / 2 / 1000 =
            // 1e-3 kg m².
            mucr *= Scale2Torque;


            //Gesamtträgheit
            inertiaTotal = (mbcs - mucr) / 2.0 / alphaos;

            // A negative result is clamped to 0 and logged.
            if (inertiaTotal < 0.0)
            {
                inertiaTotal = 0.0;
                Log?.Create("AnalyseInertiaData")
                        .Level(LogLevel.Error)
                        .Text("Calculation of inertia leads to negative values.")
                        .Write();
            }

            // The cross check is skipped for ZMS or DMS results whose first anti-resonance is
            // below 20 Hz, and the result then always counts as plausible.
            pruefen = true;
            if ((Sequence.FittingResult.Typ == FitErgebnis.ZMS
                || Sequence.FittingResult.Typ == FitErgebnis.DMS)
                & Sequence.FittingResult.Resonanz.Freq_min1 < 20.0)
            {
                pruefen = false;
            }

            bool plausibel = true;
            // A ratio outside 0.666 to 1.5, such as 1.6 or 0.5, rejects the measurement, and
            // Inertia falls back to the reference. inertiaTotal and quotient keep the measured
            // values for the protocol.
            quotient = inertiaTotal / SoSdrz11cur;
            if ((quotient > 1.5 | quotient < 0.666) & pruefen)
            {
                plausibel = false;
                Inertia = SoSdrz11cur;
            }
            else
            {
                Inertia = inertiaTotal;
            }


            Log?.Create("AnalyseInertiaData")
                    .Level(LogLevel.Info)
                    .Text("-----------------------------------------------")
                    .Write();
            Log?.Create("AnalyseInertiaData")
                    .Level(LogLevel.Info)
                    .Text("Inertia via friction measurement: " + inertiaTotal.ToString("E2"))
                    .Write();
            Log?.Create("AnalyseInertiaData")
                    .Level(LogLevel.Info)
                    .Text("Inertia via MFE-measurement: " + SoSdrz11cur.ToString("E2"))
                    .Write();
            Log?.Create("AnalyseInertiaData")
                    .Level(LogLevel.Info)
                    .Text("Quotient of both inertias: " + quotient.ToString("E3"))
                    .Write();
            Log?.Create("AnalyseInertiaData")
                    .Level(LogLevel.Info)
                    .Text("Quotient, limits to pass: 1.5 ..... 0.666")
                    .Write();
            Log?.Create("AnalyseInertiaData")
                    .Level(LogLevel.Info)
                    .Text("-----------------------------------------------")
                    .Write();

            //Rückweg separieren.
            double minspeed = 0.0;
            // Return leg: finds the most negative normalized speed after the crossing. pmaxspeed
            // stays 0 if no sample is below 0.
            int pmaxspeed = 0;
            for (int i = nulldurchgang; i < mess.Length; i++)
            {
                if (Sequence.GearboxMount * drehrichtung * mess[i] < minspeed)
                {
                    minspeed = Sequence.GearboxMount * drehrichtung * mess[i];
                    pmaxspeed = i;
                }
            }
            //'Abschneiden noch 1% vom unteren und 5% vom oberen Ende.
            var droll = pmaxspeed - psa;
            // Keeps the samples from the peak to the return-leg extreme, minus 5 % at the start
            // and 1 % at the end, using integer division: 1000 samples leave 940, starting 50
            // after the peak.
            var deltadroll = droll / 100;
            var deltaup = droll / 20;
            droll -= (deltadroll + deltaup);
            var speedtemp = new double[droll];
            var torquetemp = new double[droll];
            double[] torquefilttemp;
            for (int i = 0; i < droll; i++)
            {
                speedtemp[i] = mess[i + psa + deltaup] * Sequence.ScaleSpeed2Rpm;
                torquetemp[i] = zeit1[i + psa + deltaup] * Scale2Torque;
            }

            // Adds the constant inertiaTotal × alphaos to every torque sample before smoothing.
            for (int i = 0; i < droll; i++)
            {
                torquetemp[i] += inertiaTotal * alphaos;
            }

            torquefilttemp = SignalTransformation.Smooth(torquetemp, 3);

            //'Endgültige Arrays verknüpfen.
            Momentenverlauf = torquetemp;
            Drehzahlverlauf = speedtemp;
            MomentenverlaufGlatt = torquefilttemp;

            // Returns only the plausibility; the computed values stay in fields for Measure,
            // Import and the protocol.
            return plausibel;
        }
        /// <summary>
        /// Reads the IndexId60E0Sub0 and IndexId60E1Sub0 values, raises each one below 100 to 100,
        /// and reports whether any write happened, so a value of 80 is raised and 150 is left
        /// alone. The originals stay in ObereGrenze and UntereGrenze for RestoreLimits.
        /// </summary>
        private bool CheckLimitsAndSet()
        {
            bool changed = false;
            var oldModuloControlInhibited = Read(IndexId60E0Sub0);
            var oldModuloControlEnabled = Read(IndexId60E1Sub0);
            ObereGrenze = Convert.ToDouble(oldModuloControlInhibited.ResultObject.ParameterValue.Value);
            UntereGrenze = Convert.ToDouble(oldModuloControlEnabled.ResultObject.ParameterValue.Value);
            if (ObereGrenze < 100.0)
            {
                Write(IndexId60E0Sub0, 100.0);
                changed = true;
            }
            if (UntereGrenze < 100.0)
            {
                Write(IndexId60E1Sub0, 100.0);
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// Writes both saved values back, including one that was not changed, which simply receives
        /// its own value again.
        /// </summary>
        private void RestoreLimits()
        {
            Write(IndexId60E0Sub0, ObereGrenze);
            Write(IndexId60E1Sub0, UntereGrenze);
        }

        #endregion
    }
}
