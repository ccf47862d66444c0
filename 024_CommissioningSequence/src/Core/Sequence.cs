using System;
using System.Collections.Generic;
using System.IO;
using CommissioningSequence.Steps;
using CommissioningSequence.Tools;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace CommissioningSequence
{
    /// <summary>
    /// The commissioning sequence of a drive (the wizard core is in no part; written from the
    /// steps' calls): its steps, shown one at a time and left forward, backward or skipped; the
    /// drive's data the steps compute with; the values before the sequence's first writes; and the
    /// protocols of the whole sequence.
    /// </summary>
    public class Sequence
    {
        /// <summary>How the user leaves a step.</summary>
        public enum Navigation
        {
            NavigateForward,
            NavigateBackward,
            Skip
        }

        /// <summary>What the save dialog of an export proposes.</summary>
        public class ExportSaveFileDialogInitialization
        {
            public string SuggestedFileName { get; set; }

            public string Filter { get; set; }
        }

        private int currentIndex = -1;

        public Sequence(IDevice device)
        {
            Device = device;
        }

        public IDevice Device { get; }

        public IList<Step> Steps { get; } = new List<Step>();

        public Step CurrentStep => currentIndex >= 0 && currentIndex < Steps.Count ? Steps[currentIndex] : null;

        /// <summary>Gets the value of each parameter (by its id) before the sequence first wrote it.</summary>
        public IDictionary<ParameterId, IParameterValue> OriginalValues { get; } = new Dictionary<ParameterId, IParameterValue>();

        /// <summary>Gets the offsets of the firmware's variables that the oscilloscope can record, by name.</summary>
        public IDictionary<string, int> OscilloscopeSymbols { get; } = new Dictionary<string, int>();

        public bool DeveloperMode { get; set; }

        public bool ImportPermitted { get; set; }

        public bool TestMovementWithRampSupported { get; set; }

        public KinematicStep.Unit Unit { get; set; }

        public KinematicStep.TaClassification ActiveTa { get; set; }

        public double UnitsPerMotorRevolution { get; set; } = 1.0;

        /// <summary>Gets or sets the sign of the mounting of the gearbox (1 or -1).</summary>
        public double GearboxMount { get; set; } = 1.0;

        public double TransmissionRatio { get; set; } = 1.0;

        public double RatedSpeed { get; set; }

        public double MaxMotorSpeed { get; set; }

        public double RatedTorque { get; set; }

        public double RatedCurrent { get; set; }

        public double RatedCurrent4Torque { get; set; }

        public double InertiaMotor { get; set; }

        public double InertiaBrake { get; set; }

        public double Scale2Torque { get; set; }

        public double ScaleSpeed2Rpm { get; set; }

        public double ScaleSpeed2RadPerSec { get; set; }

        public int MaximalOszSamples { get; set; } = 1024;

        public double VpDrz { get; set; }

        public double TnDrz { get; set; }

        public double TvDrz { get; set; }

        public double TFilterDrz { get; set; }

        public double VpCur { get; set; }

        public double TnCur { get; set; }

        public double VpPos { get; set; }

        public double FChop { get; set; }

        public string SwVersion { get; set; }

        public double DrzTot { get; set; }

        public double DrzT1 { get; set; }

        public double DrzT2 { get; set; }

        public double VpAdaptFchop { get; set; }

        public FittingResult FittingResult { get; set; } = new FittingResult { Resonanz = new Resonanzstellen() };

        public static string GetUnitText(KinematicStep.Unit unit) => unit == KinematicStep.Unit.Grad ? "°" : "mm";

        /// <summary>Shows the first step.</summary>
        public void Start()
        {
            if (Steps.Count == 0) return;
            currentIndex = 0;
            CurrentStep.Activate();
        }

        /// <summary>Leaves the current step in the given direction and shows the next (or previous) one.</summary>
        public bool Navigate(Navigation navigation)
        {
            var step = CurrentStep;
            var target = navigation == Navigation.NavigateBackward ? currentIndex - 1 : currentIndex + 1;
            if (step == null || target < 0 || target >= Steps.Count) return false;
            step.RefreshResultWhenLeaving(navigation);
            step.Deactivate();
            currentIndex = target;
            CurrentStep.Activate();
            return true;
        }

        /// <summary>Closes the sequence on its current step.</summary>
        public void Close()
        {
            var step = CurrentStep;
            if (step == null) return;
            step.PrepareClose();
            step.Deactivate();
            currentIndex = -1;
        }

        public IResult<int> GetOscilloscopeSymbolOffset(string symbol)
        {
            return OscilloscopeSymbols.TryGetValue(symbol, out var offset)
                ? new Result<int>(offset)
                : new Result<int>(0, PredefinedError.UnknownVariable);
        }

        public ExportSaveFileDialogInitialization GetExportSequenceDialogInitialization()
        {
            return new ExportSaveFileDialogInitialization
            {
                SuggestedFileName = $"CommissioningSequence_{DateTime.Now:yyyyMMdd_HHmmss}.txt",
                Filter = "(*.txt)|*.txt"
            };
        }

        /// <summary>The drive's data and each step's result and entries.</summary>
        public void WriteExpertProtocol(string targetFilePath)
        {
            using (var writer = new StreamWriter(targetFilePath, false))
            {
                writer.WriteLine("SW-Version = " + SwVersion);
                writer.WriteLine("N_rated [rpm] = {0}", RatedSpeed);
                writer.WriteLine("M_rated [Nm] = {0}", RatedTorque);
                writer.WriteLine("I_rated [A] = {0}", RatedCurrent);
                writer.WriteLine("J-Motor [kg m^2] = {0}", InertiaMotor);
                writer.WriteLine("Gear ratio [1] = {0}", TransmissionRatio);
                WriteSteps(writer);
            }
        }

        /// <summary>Each step's result and entries, then the parameters the sequence changed.</summary>
        public void WriteUserProtocol(string targetFilePath, RestoreParameterValues restoreParameterValues)
        {
            using (var writer = new StreamWriter(targetFilePath, false))
            {
                WriteSteps(writer);
                writer.WriteLine("Changed parameters:");
                foreach (var changed in restoreParameterValues.ChangedValues)
                {
                    writer.WriteLine("{0}: {1} -> {2}", changed.Key.Parameter?.Id, changed.Key.ValueText, changed.Value?.ValueText);
                }
            }
        }

        private void WriteSteps(TextWriter writer)
        {
            foreach (var step in Steps)
            {
                writer.WriteLine("{0}: {1}", step.GetType().Name, step.Result?.ToString() ?? ResultValue.NotInitialized.ToString());
                if (step.Result == null) continue;
                foreach (var entry in step.GetUserProtocolEntries())
                {
                    writer.WriteLine("  " + entry);
                }
            }
        }
    }
}
