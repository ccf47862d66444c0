/*
 * Drives the i700 motor commissioning worker through its monitoring settings use case, with a Moq
 * commissioning strategy and a Moq index parameter manager. The strategy lists the input
 * parameters for an offset, and the worker reads each one and checks that it is verified. It then
 * passes the read values to the strategy's calculation and writes each calculated value back. The
 * report carries the result and an RTF text naming what was written. xUnit creates a new instance
 * for each test, so the instance fields, including the written list, start fresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Lanrovel.AddIn.I700MotorCommissioning.Motor;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Moq;
using UseCaseResult = Lanrovel.AddIn.I700MotorCommissioning.Motor.UseCaseResult;
using Xunit;

namespace DeviceI700.Tests
{
    /// <summary>
    /// The i700 commissioning worker as its report form runs it: the motor commissioning device
    /// strategy names the inputs and calculates the settings, the parameter manager reads and
    /// writes them on the device (doubles for both and for the communication).
    /// </summary>
    public class MotorCommissioningTests
    {
        /// <summary>
        /// Registers empty Moq objects for the communication and LXD description services before
        /// the first test runs.
        /// </summary>
        static MotorCommissioningTests()
        {
            SystemManager.Initialize();
            SystemManager.Startup();
            SystemManager.RegisterInstance(new Mock<ICommunication>().Object);
            SystemManager.RegisterInstance(new Mock<ILxdDescriptionManager>().Object);
        }

        private readonly Mock<IMotorCommissioning> strategy = new Mock<IMotorCommissioning>();
        private readonly Mock<IIndexParameterManager> parameterManager = new Mock<IIndexParameterManager>();
        private readonly IDevice device = Mock.Of<IDevice>(d => d.DisplayName == "i700");
        /// <summary>
        /// Collects every value passed to Write, so a test can count and inspect what reached the
        /// device.
        /// </summary>
        private readonly List<IParameterValue> written = new List<IParameterValue>();

        /// <summary>
        /// Sets up one input (0x2D4C/1) and one calculated output (0x2D4B/1) at offset 0x800, then
        /// runs the worker; inputVerified sets the IsVerified flag of the value read for the input.
        /// </summary>
        private WorkerReport RunMonitoringSettings(bool inputVerified)
        {
            var input = Mock.Of<IParameter>(p => p.DisplayName == "Rated current");
            var inputValue = Mock.Of<IParameterValue>(v => v.IsVerified == inputVerified && v.Parameter == input);
            strategy.Setup(s => s.GetInputParametersMonitoringSettingsInitialization(device, 0x800))
                .Returns(new Result<IDictionary<ParameterId, IParameter>>(new Dictionary<ParameterId, IParameter> { { new IndexId(0x2D4C, 1), input } }));
            parameterManager.Setup(m => m.Read(input)).Returns(Mock.Of<IParameterResult>(r => r.ParameterValue == inputValue));
            var output = Mock.Of<IParameter>(p => p.DisplayName == "Overload threshold");
            var outputValue = Mock.Of<IParameterValue>(v => v.Parameter == output && v.IsValid && v.ValueText == "150" && v.Value == (object)150);
            // Matches only if the list passed in contains the value read above and the motor
            // description and user input are null; any other call gets null from the loose Moq
            // object.
            strategy.Setup(s => s.InitializeMonitoringSettings(device, 0x800, It.Is<IList<IParameterValue>>(l => l.Contains(inputValue)), null, null))
                .Returns(new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(new Dictionary<ParameterId, IResult<object, IParameterValue>>
                {
                    { new IndexId(0x2D4B, 1), new Result<object, IParameterValue>("150", outputValue) }
                }));
            // Every write returns an empty result and records the value it was given.
            parameterManager.Setup(m => m.Write(It.IsAny<IParameterValue>())).Returns(Mock.Of<IParameterResult>())
                .Callback((IParameterValue value) => written.Add(value));

            // BackgroundWorker.ReportProgress throws unless WorkerReportsProgress is true, so it
            // is set for a worker that reports progress.
            var worker = new BackgroundWorker { WorkerReportsProgress = true };
            // The offset must be the same 0x800 used in the setups, or the strategy calls would
            // not match them.
            return WorkerLibrary.DoWork(worker, new WorkerInput
            {
                UseCase = UseCase.InitializeMonitoringSettings,
                Device = device,
                Offset = 0x800,
                IndexParameterManager = parameterManager.Object,
                MotorCommissioningStrategy = strategy.Object
            });
        }

        // The monitoring step reads its inputs, has the strategy calculate and writes the result.
        [Fact]
        public void MonitoringSettingsAreCalculatedFromTheReadInputsAndWritten()
        {
            WorkerReport report = RunMonitoringSettings(true);

            Assert.Equal(UseCaseResult.Success, report.UseCaseResult);
            // Exactly one value was written, and its text is the calculated 150.
            Assert.Equal("150", Assert.Single(written).ValueText);
            Assert.Contains("Overload threshold", report.RtfStringBuilderText);
        }

        // An input the device has not verified stops the step before anything is calculated or written.
        [Fact]
        public void AnUnverifiedInputAbortsWithoutWriting()
        {
            WorkerReport report = RunMonitoringSettings(false);

            Assert.Equal(UseCaseResult.Aborted, report.UseCaseResult);
            Assert.Empty(written);
            // Once an input is unverified, the calculation is never called, whatever the
            // arguments.
            strategy.Verify(s => s.InitializeMonitoringSettings(It.IsAny<IDevice>(), It.IsAny<int>(), It.IsAny<IList<IParameterValue>>(), It.IsAny<IMotorDescription>(), It.IsAny<MonitoringUserInput>()), Times.Never);
        }
    }
}
