/*
 * Tests the i900 diagnosis tab's control, the toolbox ParameterMultiplicationControl and the
 * ErrorDetailsForm dialog against DeviceSystem's parameter manager double. The constructor
 * registers a formater mock and the other service doubles. Tests then add parameter setups through
 * DeviceSystem.Parameter and ParameterManager.Setup. Result builds the read or notification
 * results that the code under test receives.
 */
using System.Linq;
using Lanrovel.AddIn.DeviceI900;
using Lanrovel.AddIn.DeviceI900.DiagnosticDialogs;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.ErrorHints;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterToolbox;
using Moq;
using Xunit;

namespace DeviceC500.Tests
{
    /// <summary>
    /// The i900's diagnosis tab as the add-in manager hands it out, the toolbox control it shows a torque with,
    /// and its diagnostic dialogs.
    /// </summary>
    public class DeviceI900DiagnosisTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test gets its own
        /// formater mock, which the constructor registers.
        /// </summary>
        private readonly Mock<IParameterFormater> formater = new Mock<IParameterFormater>();

        public DeviceI900DiagnosisTests()
        {
            SystemManager.RegisterInstance(this.formater.Object);
            SystemManager.RegisterInstance(Mock.Of<IConnectionManager>());
            SystemManager.RegisterInstance(Mock.Of<IHelpProviderFactory>());
            SystemManager.RegisterInstance(Mock.Of<IHelpManagerErrorHints>());
        }

        /// <summary>
        /// Builds a result for the parameter whose value carries both the raw value and its display
        /// text.
        /// </summary>
        private static IParameterResult Result(IParameter parameter, object value, string text)
        {
            return Mock.Of<IParameterResult>(r => r.Parameter == parameter && r.ParameterValue == Mock.Of<IParameterValue>(v => v.Value == value && v.ValueText == text));
        }

        [Fact]
        public void AddInManagerCreatesTheDiagnosisPageOfAnI900WithItsTechnologyApplicationOption()
        {
            var i900 = DeviceSystem.Device("1900#10d");
            // Only 0x5030:200 of this device is reported as existing; this setup is what separates
            // i900 from plainI900 below.
            this.formater.Setup(f => f.ExistsParameter(i900, new IndexId(0x5030, 200))).Returns(true);
            var applicationName = DeviceSystem.Parameter(i900, 0x4000, 0);
            DeviceSystem.ParameterManager.Setup(m => m.Read(applicationName)).Returns(Result(applicationName, 3, "Winder[3]"));
            var diagnosis = SystemManager.GetService<IAddInManager>().GetAddInControlDescriptions(i900).Single(d => d.SystemName == "Lanrovel.i900.Diagnosis");

            // The control returned by GetControl is cast to DiagnosisControl and disposed by the
            // using block.
            using (var control = (DiagnosisControl)diagnosis.AddIn.GetControl(diagnosis, i900))
            {
                Assert.Same(diagnosis, control.AddInControlDescription);
                Assert.True(control.TimersAndCountersVisible);
                Assert.True(control.TechnologyApplicationVisible);
                // This encoded type gets no safety diagnosis option.
                Assert.False(control.SafetyDiagnosisVisible);
            }

            // Without a technology application object the option stays hidden.
            var plainI900 = DeviceSystem.Device("1900#10e");
            // Same description with another device: the formater reports 0x5030:200 only for i900,
            // so the option is hidden here.
            using (var control = (DiagnosisControl)diagnosis.AddIn.GetControl(diagnosis, plainI900))
            {
                Assert.False(control.TechnologyApplicationVisible);
            }
        }

        [Fact]
        public void MultiplicationControlShowsThePercentageOfTheBaseValueInItsUnitAndNothingWithoutTheBase()
        {
            var i900 = DeviceSystem.Device("1900#10f");
            var percent = DeviceSystem.Parameter(i900, 0x6077, 0);
            var ratedTorque = DeviceSystem.Parameter(i900, 0x6076, 0);
            // The base parameter's unit is carried into the displayed text.
            Mock.Get(ratedTorque).Setup(p => p.Unit).Returns("Nm");
            DeviceSystem.ParameterManager.Setup(m => m.Read(ratedTorque)).Returns(Result(ratedTorque, 12.5m, "12.5"));
            var monitor = new ParameterMonitorComponent();
            monitor.Initialize(i900);
            // Ids are given as strings of the form "I0x6076:0"; Initialize runs after they are
            // set, and runs again after the base id changes.
            var control = new ParameterMultiplicationControl { BaseParameterId = "I0x6076:0", PercentParameterId = "I0x6077:0", ParameterMonitor = monitor };
            control.Initialize();

            monitor.Notify(Result(percent, 40, "40"));
            // 12.5 Nm × 40 % = 5, shown with the base's unit as "5 Nm".
            Assert.Equal("5 Nm", control.ValueText);

            // 0x6075:0 was never set up through DeviceSystem.Parameter, so the parameter manager
            // double answers its lookups with Moq defaults and no base value is found; the text
            // then stays empty.
            control.BaseParameterId = "I0x6075:0";
            control.Initialize();
            monitor.Notify(Result(percent, 40, "40"));
            Assert.Equal(string.Empty, control.ValueText);
        }

        [Fact]
        public void ErrorDetailsListTheDeviceParametersOfTheirObjectsInOrderAndLeaveAnUnreadValueEmpty()
        {
            var i900 = DeviceSystem.Device("1900#10g");
            var errorInformation = DeviceSystem.Parameter(i900, 0x2010, 5);
            var errorCode = DeviceSystem.Parameter(i900, 0x603F, 0);
            var other = DeviceSystem.Parameter(i900, 0x6041, 0);
            Mock.Get(errorInformation).Setup(p => p.DisplayName).Returns("Error information");
            Mock.Get(errorCode).Setup(p => p.DisplayName).Returns("Error code");
            // GetParameters lists error information first, error code last, and an unrelated
            // 0x6041:0 between them.
            DeviceSystem.ParameterManager.Setup(m => m.GetParameters(i900)).Returns(new ReadOnlyCollection<IParameter>(new IParameter[] { errorInformation, other, errorCode }));
            // Only error code gets a Read result; reading error information returns Moq's default.
            DeviceSystem.ParameterManager.Setup(m => m.Read(errorCode)).Returns(Result(errorCode, 0x2250, "0x2250"));

            using (var form = new ErrorDetailsForm())
            {
                form.Initialize(i900);
                // The rows put error code first even though GetParameters gave it last, leave
                // 0x6041:0 out, and show an empty value for the unread error information.
                Assert.Equal(new[] { "Error code=0x2250", "Error information=" }, form.Rows.Select(r => r.Key + "=" + r.Value));
            }
        }
    }
}
