/*
 * Tests the static Defines helpers and the multiple digital input warning indicator against mocks
 * registered with the system manager. A description manager mock supplies the device's encoded
 * type string, from which Defines derives the fieldbus type and the device family. Index parameter
 * mocks check which dialog id a parameter maps to. The indicator test registers a configuration
 * and a parameter manager, activates the indicator, and feeds it one control mode value and three
 * input values through Notify. It then waits on an event for the warning that names the inputs
 * sharing a function.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceIxxxParameterDialogs.Tests
{
    public class DefinesTests
    {
        /// <summary>
        /// One device mock per test instance; every registered mock is set up for this exact
        /// object.
        /// </summary>
        private readonly IDevice device = new Mock<IDevice>().Object;

        public DefinesTests()
        {
            // Runs before every test; each test then registers only the services it needs.
            SystemManager.Initialize();
        }

        [Fact]
        public void FieldbusTypeComesFromTheEncodedTypeExceptForI410()
        {
            this.RegisterEncodedType("IOFW51AP0000");
            Assert.Equal(FieldbusTypes.Profibus, Defines.GetFieldBusType(this.device));
            // The same string is also expected to count as the i550 family.
            Assert.True(Defines.Isi550(this.device));

            // An i410 never reads the fieldbus letter.
            this.RegisterEncodedType("IOFW52AP0000");
            // Only one character of the string differs from the first case, and the fieldbus type
            // drops to None.
            Assert.Equal(FieldbusTypes.None, Defines.GetFieldBusType(this.device));
        }

        [Fact]
        public void DialogIdOfAnIndexParameterNamesTheDialogThatEditsIt()
        {
            var setpointSource = new Mock<IIndexParameter>();
            setpointSource.Setup(p => p.Id).Returns(new IndexId(9777, 14));
            // Sub-index 14 of index 9777 maps to the setpoint selection dialog; sub-index 38 maps
            // to none, and a parameter that is not an IIndexParameter gives null as well.
            Assert.Equal(Defines.PdIdSetpointSelection, Defines.GetDialogId(setpointSource.Object));

            var unmapped = new Mock<IIndexParameter>();
            unmapped.Setup(p => p.Id).Returns(new IndexId(9777, 38));
            Assert.Null(Defines.GetDialogId(unmapped.Object));
            Assert.Null(Defines.GetDialogId(new Mock<IParameter>().Object));
        }

        [Fact]
        public void WarningIndicatorReportsTwoDigitalInputsWithTheSameFunction()
        {
            var configuration = new Mock<IConfiguration>();
            // Boolean lookups hand back the default that is passed in; integer lookups return 20
            // for every key.
            configuration.Setup(c => c.GetValue(It.IsAny<string>(), It.IsAny<bool>())).Returns((string key, bool value) => value);
            configuration.Setup(c => c.GetValue(It.IsAny<string>(), It.IsAny<int>())).Returns(20);
            SystemManager.RegisterInstance(configuration.Object);

            var parameterManager = new Mock<IParameterManager>();
            var controlMode = Parameter(new IndexId(9776, 2));
            var inputs = Enumerable.Range(1, 3).Select(i => Parameter(new IndexId(9777, i))).ToList();
            parameterManager.Setup(m => m.GetParameter(this.device, It.IsAny<ParameterId>()))
                .Returns((IDevice d, ParameterId id) => id.Equals(controlMode.Id) ? controlMode : inputs.FirstOrDefault(p => p.Id.Equals(id)));
            SystemManager.RegisterInstance(parameterManager.Object);

            using (var indicator = new MultipleDigitalInputWarningIndicator(this.device))
            using (var raised = new ManualResetEventSlim())
            {
                // Both events are subscribed, and each of them sees the new values.
                IndicateParameterizedWarningEventArgs warning = null;
                var shown = false;
                indicator.IndicateWarning += (s, e) => shown = e.CanIndicateWarning;
                // Setting the event lets the test wait up to five seconds for a warning that need
                // not arrive during Notify itself.
                indicator.IndicateParameterizedWarning += (s, e) => { warning = e; raised.Set(); };
                indicator.Activate();

                // Control mode 0 and inputs 1 and 3 both assigned function 11.
                indicator.Notify(Result(controlMode, 0));
                indicator.Notify(Result(inputs[0], 11));
                indicator.Notify(Result(inputs[1], 12));
                // Inputs 1 and 3 carry function 11, while input 2 carries 12 and so is not a
                // duplicate.
                indicator.Notify(Result(inputs[2], 11));

                Assert.True(raised.Wait(5000));
                indicator.Deactivate();
                Assert.True(shown);
                // Only the two inputs that share function 11 are named, in input order.
                Assert.Equal(new ParameterId[] { inputs[0].Id, inputs[2].Id }, warning.WarningParameterIds);
            }

            // The indicator must have subscribed the control mode and the three inputs, four
            // parameters, in one Subscribe call.
            parameterManager.Verify(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.Is<IEnumerable<IParameter>>(p => p.Count() == 4)));
        }

        /// <summary>
        /// Registers a fresh description manager for the shared device, so the helpers are expected
        /// to see the new string when a test calls this a second time.
        /// </summary>
        private void RegisterEncodedType(string encodedType)
        {
            var description = new Mock<IDeviceDescription>();
            description.Setup(d => d.Identity.EncodedType).Returns(encodedType);
            var descriptionManager = new Mock<IDescriptionManager>();
            descriptionManager.Setup(m => m.GetDescription(this.device)).Returns(description.Object);
            SystemManager.RegisterInstance(descriptionManager.Object);
        }

        private static IParameter Parameter(ParameterId id)
        {
            var parameter = new Mock<IParameter>();
            parameter.Setup(p => p.Id).Returns(id);
            return parameter.Object;
        }

        /// <summary>
        /// Builds the kind of result Notify receives: the parameter together with a value holding
        /// the given integer.
        /// </summary>
        private static IParameterResult Result(IParameter parameter, int value)
        {
            var parameterValue = new Mock<IParameterValue>();
            parameterValue.Setup(v => v.Value).Returns(value);
            var result = new Mock<IParameterResult>();
            result.Setup(r => r.Parameter).Returns(parameter);
            result.Setup(r => r.ParameterValue).Returns(parameterValue.Object);
            return result.Object;
        }
    }
}
