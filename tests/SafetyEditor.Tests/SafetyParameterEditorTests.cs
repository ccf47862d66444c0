/*
 * Exercises the safety editor's parameter set, plausibility check, plausibility view model and CIP
 * Safety component, wired together by hand in Editor. A TestDescription holds two integer
 * parameters and a list of strategies. DescribedCheck entries in that list use Implementation to
 * name the plausibility strategy to run, and DelayRule is the one strategy supplied. Load encodes
 * values with the ParameterCoder and hands them to the parameter manager. The view model shares
 * the editor's EventAggregator and reflects the result of the check without the test calling it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Safety.CIPSafety;
using Lanrovel.Safety.CIPSafety.Strategies.ISeriesDevices;
using Lanrovel.Safety.CommonSettings;
using Lanrovel.Safety.EditorModule.ViewModels;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.ParameterCoder;
using Lanrovel.Safety.PlausibilityCheck;
using Lanrovel.Safety.SafetyParameterManager;
using Lanrovel.Safety.Strategies;
using Prism.Events;
using Safety.Tests;
using Xunit;

namespace SafetyEditor.Tests
{
    // The editor's bootstrapper registers its WPF windows beside its services, and its editor class names WPF types in
    // its signatures, so under Mono (no WPF) neither loads; these tests build the services and view models that its
    // container registers the way the container does.
    public class SafetyParameterEditorTests
    {
        /// <summary>
        /// An Integer32 parameter with default 0 whose range runs from minimum to maximum in steps
        /// of 1. Its display name is its id; unit, description, index and subindex are empty.
        /// </summary>
        private class RangeParameter : ISafetyParameter
        {
            public RangeParameter(string id, int minimum, int maximum) { Id = id; ValueRange = new Range { Minimum = minimum, Maximum = maximum, ValueStep = 1 }; }
            public string Id { get; }
            public string DisplayName => Id;
            public string Unit => string.Empty;
            public object DefaultValue => 0;
            public string Description => string.Empty;
            public ParameterDataType DataType => ParameterDataType.Integer32;
            public IParameterValueRange ValueRange { get; }
            public bool IsVisible => true;
            public string Index => string.Empty;
            public string SubIndex => string.Empty;
        }

        private class Range : IValueRange
        {
            public object Minimum { get; set; }
            public object Maximum { get; set; }
            public object ValueStep { get; set; }
        }

        // A device family's plausibility rule: the delay may not exceed the maximum delay set beside it.
        private class DelayRule : IPlausibilityCheckStrategy
        {
            /// <summary>
            /// Each CheckPlausibility call sets this to the family it was given, so a test can read
            /// which family the check passed in.
            /// </summary>
            public string Family;
            public string Name => "DelayRule";
            public OperationResult<PlausibilityErrorCollection> CheckPlausibility(IEnumerable<IParameterValue> values, string deviceFamily)
            {
                Family = deviceFamily;
                // Values are keyed by parameter id and unboxed as int. A duplicate id, a missing
                // C15202 or C15204, or a value that is not a boxed int throws rather than
                // producing an error.
                var byId = values.ToDictionary(v => v.Parameter.Id, v => (int)v.Value);
                var errors = new List<PlausibilityError>();
                // Only strictly greater is an error: delay 4000 with maximum 1000 gives one error,
                // 4000 with 5000 gives none, and equal values pass.
                if (byId["C15202"] > byId["C15204"])
                {
                    errors.Add(new PlausibilityError("C15202 out of range"));
                }

                return new OperationResult<PlausibilityErrorCollection>(errors.Count == 0, new PlausibilityErrorCollection(errors));
            }
        }

        // The safety option description names its plausibility check by the strategy's name.
        private class DescribedCheck : ISafetyOptionStrategy
        {
            /// <summary>
            /// Name is the strategy's role in the description and defaults to PlausibilityCheck.
            /// Implementation names the concrete strategy, which these tests match against a
            /// plausibility strategy's Name.
            /// </summary>
            public string Name { get; private set; } = "PlausibilityCheck";
            /// <summary>
            /// Returns this so that an object initializer can be followed by a name change in one
            /// expression, as the CIP test does.
            /// </summary>
            public DescribedCheck WithName(string name) { Name = name; return this; }
            public string Implementation { get; set; }
            public IEnumerable<IStrategyProperty> Properties => new IStrategyProperty[0];
            public string GetProperty(string name) => null;
        }

        /// <summary>
        /// Only CalculateChecksum works, using the real checksum calculation over the given values.
        /// Every file operation throws NotSupportedException, so no test here may save, load,
        /// export or verify a set.
        /// </summary>
        private class ChecksumOfValues : Lanrovel.Safety.Services.IParametersetManager
        {
            public Checksum CalculateChecksum(System.Collections.ObjectModel.ReadOnlyCollection<IParameterValue> parameterValues) => new Lanrovel.Safety.ChecksumCalculator.ChecksumCalculation().CalculateChecksum(parameterValues);
            public OperationResult Save(Stream stream, System.Collections.ObjectModel.ReadOnlyCollection<IParameterValue> parameterset) => throw new NotSupportedException();
            public OperationResult<IParametersetDump> Load(Stream stream) => throw new NotSupportedException();
            public OperationResult Export(FileInfo fileInfo, System.Collections.ObjectModel.ReadOnlyCollection<IParameterValue> parameterset, ExportFormat format) => throw new NotSupportedException();
            public OperationResult VerifyParametersetFile(string filePath) => throw new NotSupportedException();
            public OperationResult<Checksum> ValidateStreamData(Stream stream) => throw new NotSupportedException();
        }

        private class Editor
        {
            public readonly EventAggregator Events = new EventAggregator();
            public readonly ParameterCoder Coder = new ParameterCoder(new ParameterValueFactory());
            public readonly DelayRule Rule = new DelayRule();
            public readonly TestDescriptionManager Descriptions = new TestDescriptionManager();
            public ParameterManagerComponent Manager;
            public PlausibilityCheckComponent Check;
            public PlausibilityCheckViewModel ViewModel;

            // The parameter set and the plausibility check as the editor's container creates them for a description
            // whose plausibility check is the named implementation.
            public Editor(string implementation)
            {
                Descriptions.SafetyOptionDescription = new TestDescription
                {
                    ParameterList = { new RangeParameter("C15202", 0, 5000), new RangeParameter("C15204", 0, 5000) },
                    StrategyList = { new DescribedCheck { Implementation = implementation } },
                };
                // The last constructor argument is null. The set is created from the description,
                // and the assertion shows the manager's message if that fails.
                Manager = new ParameterManagerComponent(Events, Coder, new ChecksumOfValues(), null);
                var created = Manager.CreateParameterset(Descriptions.SafetyOptionDescription);
                Assert.True(created.Success, created.Message);
                var strategies = new IPlausibilityCheckStrategy[] { Rule };
                // The check and the view model get the same strategy array, whose only entry is
                // DelayRule. The device information comes from TestDevice.
                Check = new PlausibilityCheckComponent(Descriptions, Events, strategies, new CommonSettingsComponent { DeviceInformation = new TestDevice() });
                ViewModel = new PlausibilityCheckViewModel(Events, Manager, Check, Descriptions, strategies);
            }

            public void Load(int delay, int maximumDelay)
            {
                // Values are assigned by position in the set, so delay and maximumDelay go to the
                // description's first and second parameters, C15202 and C15204.
                var parameters = Manager.ParameterValues.Select(v => v.Parameter).ToArray();
                // Each value is encoded for its own parameter by the coder, and both are handed to
                // the manager in a single call.
                Manager.SetParameterValues(new[] { Coder.EncryptValue(parameters[0], delay).ResultObject, Coder.EncryptValue(parameters[1], maximumDelay).ResultObject });
            }
        }

        [Fact]
        public void PlausibilityViewModelReportsAValueOutOfRangeOfTheLoadedSet()
        {
            var editor = new Editor("DelayRule");
            Assert.False(editor.ViewModel.HasPlausibilityErrors);

            editor.Load(4000, 1000);

            Assert.True(editor.ViewModel.HasPlausibilityErrors);
            Assert.False(editor.ViewModel.HasPlausibilityCheckMissing);
            Assert.Equal("C15202 out of range", editor.ViewModel.PlausibilityErrors.Single().Message);
            Assert.Equal("test", editor.Rule.Family); // the description names no family: the device's type

            editor.Load(4000, 5000);
            Assert.False(editor.ViewModel.HasPlausibilityErrors);
        }

        [Fact]
        public void ACheckTheDescriptionNamesButNoStrategyImplementsIsReportedAsMissing()
        {
            // No supplied strategy is named SM302 V1.1, so the description names a check that
            // cannot run.
            var editor = new Editor("SM302 V1.1");

            editor.Load(10, 20);

            Assert.False(editor.Check.HasPlausibilityCheck);
            Assert.False(editor.Check.CheckPlausibility(editor.Manager.ParameterValues).Success);
            Assert.True(editor.ViewModel.HasPlausibilityErrors);
            Assert.True(editor.ViewModel.HasPlausibilityCheckMissing);
            Assert.Contains("SM302 V1.1", editor.ViewModel.PlausibilityErrors.Single().Message);
        }

        [Fact]
        public void CipSafetyFollowsTheDescriptionAndSignsTheParameterSet()
        {
            var editor = new Editor("DelayRule");
            editor.Load(10, 20);
            var cip = new CipSafetyComponent(editor.Descriptions, editor.Manager, new CipSafetyStrategyISeriesDevices());
            // So far the description holds only the plausibility check, which is not a CIP Safety
            // strategy.
            Assert.False(cip.IsCipSafety);

            ((TestDescription)editor.Descriptions.SafetyOptionDescription).StrategyList.Add(new DescribedCheck { Implementation = "x" }.WithName("CipSafety"));
            // A strategy named CipSafety is added to the existing description before the signature
            // is read. IsCipSafety then turns true, which shows the component consults the
            // description on each call.
            var signature = cip.GetSafetyConfigurationSignature();

            Assert.True(cip.IsCipSafety);
            // The signature's first four bytes hold the parameter set checksum as a uint, out of
            // 10 bytes in total.
            Assert.Equal((uint)editor.Manager.ParametersetChecksum.Value, BitConverter.ToUInt32(signature.Data, 0));
            Assert.Equal(10, signature.Data.Length);
            Assert.False(cip.StartResetCipSafetyConnectionOwnership(new object(), () => { }).Success);
        }
    }
}
