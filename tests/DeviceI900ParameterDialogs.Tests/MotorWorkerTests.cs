/*
 * Runs WorkerLibrary.DoWork for the speed-controller-only use case, all with mocks. The strategy
 * names one input parameter, and the parameter manager reads it. The strategy then calculates one
 * output from the read values, and the worker writes that output and reports it. The written list
 * records every Write, so the test can check exactly what reached the parameter manager.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.ParameterDialogs.Devicei900.Basic.Motor;
using Moq;
using UseCaseResult = Lanrovel.ParameterDialogs.Devicei900.Basic.Motor.UseCaseResult;
using Xunit;

namespace DeviceI900ParameterDialogs.Tests
{
    /// <summary>
    /// The i900 motor commissioning worker as its report form runs it: the motor commissioning
    /// strategy names the inputs and calculates, the parameter manager reads and writes (doubles).
    /// </summary>
    public class MotorWorkerTests
    {
        [Fact]
        public void SpeedControllerIsCalculatedFromTheReadInputsAndWritten()
        {
            SystemManager.Initialize();
            // The worker looks these services up in SystemManager, so they must be registered even
            // though no test setup uses them.
            SystemManager.RegisterInstance(new Mock<ICommunication>().Object);
            SystemManager.RegisterInstance(new Mock<ILxdDescriptionManager>().Object);
            var strategy = new Mock<IMotorCommissioning>();
            var parameterManager = new Mock<IIndexParameterManager>();
            var device = Mock.Of<IDevice>(d => d.DisplayName == "i950");
            var written = new List<IParameterValue>();

            var input = Mock.Of<IParameter>(p => p.DisplayName == "Moment of inertia");
            // Read returns this verified value. The calculation setup below matches only a list
            // holding this same instance, so the worker must pass what it read on to the strategy.
            var inputValue = Mock.Of<IParameterValue>(v => v.IsVerified && v.Parameter == input);
            strategy.Setup(s => s.GetInputParametersControllerSettingsInitialization(device, 0, InitializationFlags.SpeedController))
                .Returns(new Result<IDictionary<ParameterId, IParameter>>(new Dictionary<ParameterId, IParameter> { { new IndexId(0x2910, 1), input } }));
            parameterManager.Setup(m => m.Read(input)).Returns(Mock.Of<IParameterResult>(r => r.ParameterValue == inputValue));
            var output = Mock.Of<IParameter>(p => p.DisplayName == "Speed controller gain");
            // The result is valid and has text "0.25", which is the value expected to be written.
            var outputValue = Mock.Of<IParameterValue>(v => v.Parameter == output && v.IsValid && v.ValueText == "0.25" && v.Value == (object)0.25);
            // If the list lacks the read value, this setup does not match and Moq returns null
            // instead of the result.
            strategy.Setup(s => s.InitializeControllerSettings(device, 0, InitializationFlags.SpeedController, It.Is<IList<IParameterValue>>(l => l.Contains(inputValue)), null))
                .Returns(new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(new Dictionary<ParameterId, IResult<object, IParameterValue>>
                {
                    { new IndexId(0x2900, 1), new Result<object, IParameterValue>("0.25", outputValue) }
                }));
            // The callback keeps each written value, and the Single assertion below requires
            // exactly one write.
            parameterManager.Setup(m => m.Write(It.IsAny<IParameterValue>())).Returns(Mock.Of<IParameterResult>())
                .Callback((IParameterValue value) => written.Add(value));

            // The 0 matches the second argument of both strategy setups; another number would
            // leave them unmatched.
            var input1 = new WorkerInput(UseCase.InitializeSpeedControllerOnly, device, 0, parameterManager.Object, strategy.Object, null);
            // DoWork runs synchronously on the test thread; progress reporting is enabled on the
            // worker it gets.
            WorkerReport report = WorkerLibrary.DoWork(new BackgroundWorker { WorkerReportsProgress = true }, input1);

            Assert.Equal(UseCaseResult.Success, report.UseCaseResult);
            Assert.Equal("0.25", Assert.Single(written).ValueText);
            // The report's RTF text names the written parameter by its display name.
            Assert.Contains("Speed controller gain", report.RtfStringBuilderText);
        }
    }
}
