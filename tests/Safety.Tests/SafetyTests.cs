/*
 * Exercises safety components directly, without the engineering system: the SM302 plausibility
 * check, the password manager, device communication through the adapter controller, and the device
 * strategy manager. Each test builds its own components and checks their results.
 * Sm302Parameterset builds complete parameter sets for the plausibility check by reflecting over
 * the string constants of the rules type. The nested TestDeviceInformation stands in for device
 * strategies that are matched by encoded type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lanrovel.Safety.CommonSettings;
using Lanrovel.Safety.DeviceCommunication;
using Lanrovel.Safety.Events;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.PasswordManager;
using Lanrovel.Safety.PlausibilityCheckSM302;
using Lanrovel.Safety.Strategies;
using Prism.Events;
using Xunit;

namespace Safety.Tests
{
    public class SafetyTests
    {
        /// <summary>
        /// Returns one value for each distinct rule constant, taking values from the changes by id.
        /// Example: (("C15031.1", 2)) gives 2 for C15031.1, 11 for C15201 and 0 for every other id.
        /// Ids in changes that no rule constant names are dropped.
        /// </summary>
        private static List<IParameterValue> Sm302Parameterset(params (string id, int value)[] changes)
        {
            // Every parameter the SM302 rules read, 0 but the OMS motion function (11), then the changes.
            changes = changes.Concat(new[] { ("C15201", 11) }).ToArray();
            // Looks up the rules type by its full name in the check's assembly; its non-public
            // static string constants are the parameter ids.
            var rules = typeof(PlausibilityCheckSM302V0101).Assembly.GetType("Lanrovel.Safety.PlausibilityCheckSM302.PlausibilityRules");
            var ids = rules.GetFields(BindingFlags.NonPublic | BindingFlags.Static)
                .Where(f => f.IsLiteral && f.FieldType == typeof(string))
                .Select(f => (string)f.GetRawConstantValue()).Distinct();
            return ids.Select(id => (IParameterValue)new TestValue(id, changes.Where(c => c.id == id).Select(c => c.value).DefaultIfEmpty(0).First())).ToList();
        }

        [Fact]
        public void Sm302PlausibilityCheckAcceptsPlainSetAndRejectsOmsOnTwoInputs()
        {
            var check = new PlausibilityCheckSM302V0101();

            // With only the defaults the check must pass with no entries; the assert message lists
            // any entries to show why it failed.
            var plain = check.CheckPlausibility(Sm302Parameterset(), "SM302");
            Assert.True(plain.Success, string.Join("; ", plain.ResultObject.Select(e => e.ToString())));
            Assert.Empty(plain.ResultObject);

            // Setting both C15031.1 and C15031.2 to 2 next to the default 11 must give exactly one
            // error whose details contain both 1 and 2.
            var broken = check.CheckPlausibility(Sm302Parameterset(("C15031.1", 2), ("C15031.2", 2)), "SM302");
            Assert.False(broken.Success);
            var error = Assert.Single(broken.ResultObject);
            Assert.Contains(error.Details, d => d.Contains("1") && d.Contains("2"));
        }

        [Fact]
        public void PasswordManagerLogsOnWithHashAndLogsOffWhenConnectionChanges()
        {
            var aggregator = new EventAggregator();
            // The aggregator is new to this test, so only this manager hears the connection event
            // published below.
            var manager = new PasswordManagerComponent(aggregator);
            var states = new List<bool>();
            // Records each log-on state change in the order it is raised.
            manager.LogOnStatusChanged += (s, e) => states.Add(e.UserLoggedIn);

            // The hash is the same for equal passwords and differs between passwords.
            var hash = manager.CalculatePasswordHash("secret");
            Assert.Equal(manager.CalculatePasswordHash("secret").Data, hash.Data);
            Assert.NotEqual(manager.CalculatePasswordHash("other").Data, hash.Data);

            // Starting the timer with the hash logs on: the password is active and not expired,
            // and true is recorded.
            manager.StartTimer(hash);
            Assert.False(manager.PasswordExpired);
            Assert.Same(hash, manager.ActivePassword);

            // Going offline logs off: the password expires and is cleared, and false is recorded,
            // giving exactly true then false.
            aggregator.GetEvent<ConnectionStateChangedEvent>().Publish(ConnectionState.Offline);
            Assert.True(manager.PasswordExpired);
            Assert.Null(manager.ActivePassword);
            Assert.Equal(new[] { true, false }, states);
        }

        [Fact]
        public void DeviceCommunicationReadsThroughRegisteredAdapterOnlyWhenOnline()
        {
            var controller = new AdapterController();
            var settings = new CommonSettingsComponent { DeviceInformation = new TestDevice() };
            var communication = new DeviceCommunication(controller, settings, new EventAggregator());

            // With no adapter registered the read reports failure rather than throwing.
            Assert.False(communication.ReadParameter(0x2000, 1).Success);

            var adapter = new TestCommunicationAdapter();
            // The test adapter answers reads keyed by the same two arguments that ReadParameter
            // takes.
            adapter.Values[System.Tuple.Create(0x2000, 1)] = 42u;
            controller.Register(adapter);

            var read = communication.ReadParameter(0x2000, 1);
            Assert.True(read.Success, read.ErrorMessage);
            Assert.Equal(42u, read.Data);

            // The same registered adapter, now offline, makes the read fail again.
            adapter.State = ConnectionState.Offline;
            Assert.False(communication.ReadParameter(0x2000, 1).Success);
        }

        [Fact]
        public void DeviceStrategyManagerPicksStrategyByEncodedTypePrefix()
        {
            // Matching is by prefix and ignores case: e7xxABC picks the E7 strategy, E95AM starts
            // only with E95, and 8400 matches neither, giving null.
            var i950 = new TestDeviceInformation("E95");
            var i700 = new TestDeviceInformation("E7");
            var manager = new Lanrovel.Safety.DeviceStrategyManager.DeviceStrategyManager(new IDeviceInformation[] { i950, i700 });

            Assert.Same(i700, manager.GetStrategy(new TestDevice { EncodedType = "e7xxABC" }));
            Assert.Same(i950, manager.GetStrategy(new TestDevice { EncodedType = "E95AM" }));
            Assert.Null(manager.GetStrategy(new TestDevice { EncodedType = "8400" }));
        }

        /// <summary>
        /// Only EncodedType takes part in the strategy choice; the other members return constants.
        /// </summary>
        private class TestDeviceInformation : IDeviceInformation
        {
            public TestDeviceInformation(string encodedType) { EncodedType = encodedType; }
            public string EncodedType { get; }
            public bool HasMemoryModuleChecksum => false;
            public string SafetyModuleChecksum => null;
            public string MemoryModuleChecksum => null;
            public string DeviceName => null;
        }
    }
}
