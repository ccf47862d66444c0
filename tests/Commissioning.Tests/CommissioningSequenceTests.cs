/*
 * Runs commissioning-sequence steps against a simulated drive held in the static dictionary drive.
 * The constructor clears the dictionary and registers a faked parameter manager whose
 * GetParameter, Read, CreateParameterValue and Write calls all go to it. Each test fills in only
 * the ids it needs. Steps reach the drive only through that manager, and the tests read drive
 * directly to see what a step wrote or restored. Private members are reached by reflection where
 * the test needs them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommissioningSequence;
using CommissioningSequence.Steps;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Xunit;

namespace Commissioning.Tests
{
    /// <summary>
    /// The commissioning sequence shows its steps in order; leaving a step sets its result; the
    /// drive's status word reaches the steps; the summary lists the parameters the sequence changed
    /// and writes them back.
    /// </summary>
    public class CommissioningSequenceTests
    {
        // The drive: parameter values by id, read and written through the parameter manager.
        private static readonly Dictionary<ParameterId, object> drive = new Dictionary<ParameterId, object>();

        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test. Clearing the
        /// static drive keeps one test's writes out of the next.
        /// </summary>
        public CommissioningSequenceTests()
        {
            drive.Clear();
            SystemManager.RegisterInstance<IParameterManager>(Fake<IParameterManager>.Create((method, args) =>
            {
                switch (method)
                {
                    // An id missing from drive yields no parameter at all; the id arrives as the
                    // second argument.
                    case "GetParameter": return drive.ContainsKey((ParameterId)args[1]) ? Parameter((ParameterId)args[1]) : null;
                    // Read indexes drive directly, so reading an id the test did not put in throws
                    // KeyNotFoundException.
                    case "Read": return ParameterResult(Value((IParameter)args[0], drive[((IParameter)args[0]).Id]));
                    case "CreateParameterValue": return Value((IParameter)args[0], args[1]);
                    // Write stores the raw Value under the parameter's id and echoes the same
                    // value back as the result.
                    case "Write":
                        var value = (IParameterValue)args[0];
                        drive[value.Parameter.Id] = value.Value;
                        return ParameterResult(value);
                    default: return null;
                }
            }));
        }

        /// <summary>
        /// A parameter that only knows its id; every other member returns null.
        /// </summary>
        private static IParameter Parameter(ParameterId id) => Fake<IParameter>.Create((m, a) => m == "get_Id" ? id : (object)null);

        /// <summary>
        /// Value and DeviceValue return the same object, ValueText returns its ToString, and
        /// IsVerified is always true.
        /// </summary>
        private static IParameterValue Value(IParameter parameter, object value) =>
            Fake<IParameterValue>.Create((m, a) => m == "get_Parameter" ? parameter : m == "get_Value" || m == "get_DeviceValue" ? value : m == "get_ValueText" ? value?.ToString() : m == "get_IsVerified" ? true : (object)null);

        private static IParameterResult ParameterResult(IParameterValue value) =>
            Fake<IParameterResult>.Create((m, a) => m == "get_ParameterValue" ? value : m == "get_Parameter" ? value.Parameter : (object)null);

        /// <summary>A step that writes a drive parameter when it is shown, as the measuring steps do.</summary>
        private sealed class WritingStep : Step
        {
            public WritingStep(Sequence sequence) : base(sequence)
            {
            }

            public override void Activate()
            {
                base.Activate();
                // The base activation runs first; the write of 0 then goes through the step's
                // Write. The summary later lists it as 3 -> 0.
                Write(new IndexId(0x2824, 0), 0);
            }
        }

        [Fact]
        public void StepsRunInOrderAndTheSummaryRestoresWhatTheSequenceChanged()
        {
            // Starting at 3 lets the summary report the write as 3 -> 0 and lets the restore put 3
            // back.
            drive[new IndexId(0x2824, 0)] = 3;
            // These settings are what the friction step's maximal velocity text, expected to be
            // 400, is computed from.
            var sequence = new Sequence(Fake<IDevice>.Create()) { UnitsPerMotorRevolution = 10, RatedSpeed = 3000, MaxMotorSpeed = 4000 };
            var writing = new WritingStep(sequence);
            var friction = new FrictionAndMomentOfInertiaStep(sequence);
            var test = new TestMovementStep(sequence);
            var summary = new SummaryStep(sequence);
            // Steps are visited in the order they are added.
            foreach (var step in new Step[] { writing, friction, test, summary }) sequence.Steps.Add(step);

            // Start makes the first step current and activates it, so its write of 0 has already
            // reached the drive.
            sequence.Start();
            Assert.Same(writing, sequence.CurrentStep);
            Assert.Equal(0, drive[new IndexId(0x2824, 0)]);
            Assert.True(sequence.Navigate(Sequence.Navigation.NavigateForward));
            Assert.Same(friction, sequence.CurrentStep);
            Assert.Equal("400", friction.MaximalVelocityText);
            Assert.True(sequence.Navigate(Sequence.Navigation.NavigateForward));
            // Skip from the test movement step lands on the summary, the last step.
            Assert.True(sequence.Navigate(Sequence.Navigation.Skip));
            Assert.Same(summary, sequence.CurrentStep);
            // Forward from the last step returns false and leaves the summary current.
            Assert.False(sequence.Navigate(Sequence.Navigation.NavigateForward));

            // Leaving forward without a measurement, or skipping, marks the step skipped.
            Assert.Equal(ResultValue.Skipped, friction.Result.Value);
            Assert.Equal(ResultValue.Skipped, test.Result.Value);
            // Once the summary is current, it is expected to have finished reading the changed
            // values and to allow closing, with no further call.
            Assert.Equal(RestoreParameterValues.Status.ReadingChangedValuesCompleted, summary.State);
            Assert.True(summary.CloseEnabled);

            // The protocol is plain text with one entry per line. A step's line is its type name
            // and result; a parameter's line is its id with the old and new value.
            var protocol = Path.GetTempFileName();
            summary.WriteUserProtocol(protocol);
            var lines = File.ReadAllLines(protocol);
            File.Delete(protocol);
            Assert.Contains("FrictionAndMomentOfInertiaStep: Skipped", lines);
            Assert.Contains(new IndexId(0x2824, 0) + ": 3 -> 0", lines);

            // Requesting the restore before Close makes closing write the original 3 back.
            // Afterwards the summary is ready to close, and Close is disabled.
            summary.RestoreParameterValues.UserRequestsRestoreOfOriginalValues = true;
            sequence.Close();
            Assert.Equal(3, drive[new IndexId(0x2824, 0)]);
            Assert.True(summary.ReadyToCloseSequence);
            Assert.False(summary.CloseEnabled);
        }

        [Fact]
        public void LeavingMarksAStepSkippedOnlyInItsOwnDirection()
        {
            var sequence = new Sequence(null);
            var friction = new FrictionAndMomentOfInertiaStep(sequence);
            var test = new TestMovementStep(sequence);
            foreach (var step in new Step[] { friction, test, new SummaryStep(sequence) }) sequence.Steps.Add(step);
            sequence.Start();

            // Friction is marked when left forward, the test movement when skipped.
            sequence.Navigate(Sequence.Navigation.Skip);
            // Trace: Skip moves friction to test and leaves friction null. Backward moves test to
            // friction and leaves test null. Forward moves friction to test and marks friction
            // Skipped. Forward moves test to the summary and leaves test null.
            Assert.Null(friction.Result);
            sequence.Navigate(Sequence.Navigation.NavigateBackward);
            Assert.Null(test.Result);
            sequence.Navigate(Sequence.Navigation.NavigateForward);
            Assert.Equal(ResultValue.Skipped, friction.Result.Value);
            sequence.Navigate(Sequence.Navigation.NavigateForward);
            Assert.Null(test.Result);
        }

        [Fact]
        public void TheMonitoredStatusWordShowsADriveFault()
        {
            // 0x0008 has only bit 3 set, and 0x0007 has bits 0 to 2 set with bit 3 clear. The
            // first value must read as a fault, the second must not.
            var statusWord = new IndexId(0x6041, 0);
            drive[statusWord] = 0x0008;
            drive[new IndexId(0x2920, 1)] = 1;
            var sequence = new Sequence(Fake<IDevice>.Create());
            var test = new TestMovementStep(sequence);

            // The monitor comes from the step's private field and is read on demand, so no timer
            // or polling is involved; DriveFault follows each read.
            GetMonitor(test).ReadAll();
            Assert.True(test.DriveFault);
            drive[statusWord] = 0x0007;
            GetMonitor(test).ReadAll();
            Assert.False(test.DriveFault);
        }

        [Fact]
        public void ATestMovementThatFailsOnceTheDriveIsEnabledDisablesItAndRestoresItsSettings()
        {
            // Every id the move touches must be present, since the faked Read throws on an id
            // drive lacks. These starting values are what the assertions expect back after the
            // failure.
            drive[new IndexId(0x2824, 0)] = 3;
            drive[new IndexId(0x2825, 0)] = 5;
            drive[new IndexId(0x608F, 1)] = 4096;
            drive[new IndexId(0x2820, 1)] = 0;
            drive[new IndexId(0x60E0, 0)] = 30.0;
            drive[new IndexId(0x60E1, 0)] = 80.0;
            drive[new IndexId(0x2981, 0)] = 150.0;
            drive[new IndexId(0x2921, 1)] = 0;
            drive[new IndexId(0x6040, 0)] = 0x06;
            drive[new IndexId(0x6064, 0)] = 0.0;
            var sequence = new Sequence(Fake<IDevice>.Create()) { UnitsPerMotorRevolution = 10, RatedSpeed = 3000, TestMovementWithRampSupported = true };
            var test = new TestMovementStep(sequence) { TravelingDistanceText = "30", LoadSideVelocityText = "0" };

            // A load-side velocity of 0 gives no time limit for the movement, which fails once the drive is enabled.
            typeof(TestMovementStep).GetMethod("Move", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(test, new object[] { null, System.Threading.CancellationToken.None });

            // The failed move still leaves the drive as it found it: every asserted id holds its
            // starting value again.
            Assert.Equal(ResultValue.Failed, test.Result.Value);
            Assert.Equal(0x06, drive[new IndexId(0x6040, 0)]);
            Assert.Equal(0, drive[new IndexId(0x2921, 1)]);
            Assert.Equal(3, drive[new IndexId(0x2824, 0)]);
            Assert.Equal(5, drive[new IndexId(0x2825, 0)]);
            Assert.Equal(30.0, drive[new IndexId(0x60E0, 0)]);
        }

        [Fact]
        public void TheSummaryNotifiesItsViewWhenCloseAndExportBecomeEnabled()
        {
            var sequence = new Sequence(Fake<IDevice>.Create());
            var summary = new SummaryStep(sequence);
            sequence.Steps.Add(summary);
            var changed = new List<string>();
            // Collecting property names lets the test check the notifications themselves, not only
            // the final values.
            summary.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // On a one-step sequence, Start makes the summary current. It must then enable Close
            // and raise PropertyChanged for both CloseEnabled and ExportEnabled.
            sequence.Start();
            Assert.True(summary.CloseEnabled);
            Assert.Contains(nameof(SummaryStep.CloseEnabled), changed);
            Assert.Contains(nameof(SummaryStep.ExportEnabled), changed);
        }

        /// <summary>
        /// Reads the private field by name. If the field is renamed in Step, GetField returns null
        /// and GetValue throws at run time, not at compile time.
        /// </summary>
        private static ParameterMonitorComponent GetMonitor(Step step) =>
            (ParameterMonitorComponent)typeof(Step).GetField("parameterMonitorComponent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(step);
    }
}
