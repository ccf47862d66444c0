/*
 * Checks the c5x0 device strategies and the C500 function strategy factory against one device
 * whose services are all answered by Answer. Each test starts from a reset EngineeringSystem. Its
 * description is empty except that it names ApplicationStateI5810I2022 for IApplicationState, and
 * the c5x0 registrar is added to a fresh DeviceStrategyManager. Four fields steer what the
 * strategies see on their next call: parameters says which parameters exist, applicationState is
 * the byte every read returns, written collects written values and encodedType is what the
 * description identity reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.DeviceC5x0.Strategies;
using Lanrovel.Engineering.DeviceC5x0.Strategies.DeviceStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Implementations.Device;
using Lanrovel.Model.Device;
using Xunit;

namespace DeviceControl.Tests
{
    /// <summary>
    /// The c5x0 strategies as the controller family's plug-in adds them to the device strategy
    /// manager: the device strategies named by the description and the function strategy factory.
    /// </summary>
    [Collection("Engineering system")]
    public class C5x0StrategiesTests
    {
        /// <summary>
        /// A fake with no answer: every member returns null or zero, so the device only serves as
        /// the key handed to strategies and factories.
        /// </summary>
        private readonly IDevice device = Fake<IDevice>.Create();

        private readonly DeviceStrategyManager manager = new DeviceStrategyManager();

        /// <summary>
        /// Parameter ids in their string form, such as "0x5810:001", that GetParameter reports as
        /// present; any other id gets null.
        /// </summary>
        private readonly HashSet<string> parameters = new HashSet<string>();

        /// <summary>
        /// Value of each Write call, in call order.
        /// </summary>
        private readonly List<object> written = new List<object>();

        /// <summary>
        /// Byte returned for every ReadByte, whichever parameter is read.
        /// </summary>
        private byte applicationState;

        /// <summary>
        /// EncodedType of the description identity, read again on every GetDescription, so changing
        /// it mid-test changes the next lookup.
        /// </summary>
        private string encodedType = "2550000";

        public C5x0StrategiesTests()
        {
            // Reset must run before Description and DeviceServices are set, because it clears
            // both, together with files and command writes left by an earlier test.
            EngineeringSystem.Reset();
            EngineeringSystem.Description = new LXDDevice(new LXD());
            new LXDAdapterUsing(EngineeringSystem.Description).AddService("IApplicationState", "ApplicationStateI5810I2022");
            // Parameter manager, online identification, parameter communication and description
            // manager calls all land in Answer of this instance.
            EngineeringSystem.DeviceServices = this.Answer;
            // The shared ILxdDescriptionManager fake returns EngineeringSystem.Description, so the
            // manager sees the service added two lines above.
            this.manager.LxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            this.manager.AddDeviceStrategies(new DeviceStrategiesRegistrarC5x0());
        }

        [Fact]
        public void TheApplicationStateIsReadFromI5810AndSetByTheControllerCommands()
        {
            // The strategy is resolved once; HasApplicationState is asked again after each change
            // to parameters, and the asserts show it follows the current set.
            var strategy = this.manager.GetStrategy<Lanrovel.Engineering.Device.Contracts.Strategies.IApplicationState>(this.device);
            Assert.Equal(ApplicationStateAccess.None, strategy.HasApplicationState);
            // With 0x5810:001 and 0x2022:044 present the state is readable; adding 0x2022:045
            // below makes it writable too.
            this.parameters.UnionWith(new[] { "0x5810:001", "0x2022:044" });
            Assert.Equal(ApplicationStateAccess.Read, strategy.HasApplicationState);
            this.parameters.Add("0x2022:045");
            Assert.Equal(ApplicationStateAccess.ReadWrite, strategy.HasApplicationState);

            // Answer returns this byte for the read: 1 comes back as Running, 3 as Stopped.
            this.applicationState = 1;
            Assert.Equal(ApplicationState.Running, strategy.ReadApplicationState().Result);
            this.applicationState = 3;
            Assert.Equal(ApplicationState.Stopped, strategy.ReadApplicationState().Result);

            Assert.False(strategy.SetApplicationState(ApplicationState.Stopped).HasError);
            Assert.False(strategy.SetApplicationState(ApplicationState.Running).HasError);
            // Command writes go through the ICommunication fake, which records each subindex:
            // Stopped then Running gives 0x2D then 0x2C, in call order.
            Assert.Equal(new[] { 0x2D, 0x2C }, EngineeringSystem.CommandWrites.Select(write => write.Item1));
        }

        [Fact]
        public void TheFactoryHandsAC550TheControllerErrorResetWhichWritesARisingEdge()
        {
            // The factory is added only in this test; the reset strategy is then fetched through
            // SystemManager.FunctionStrategyManager rather than through this manager.
            this.manager.AddFunctionStrategyFactory(new FunctionStrategyFactoryC500());
            this.parameters.Add("0x2841:000");

            var reset = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IResetErrorFunctionStrategy>(this.device);

            Assert.True(reset.ResetError(this.device, reset.GetAxis(this.device)));
            // Two writes, 0 and then 1, form the rising edge.
            Assert.Equal(new object[] { (byte)0, (byte)1 }, this.written);
            this.parameters.Clear();
            // With 0x2841:000 gone, ResetError answers false instead of writing.
            Assert.False(reset.ResetError(this.device, 1));

            this.encodedType = "9400";
            // Once the identity reports "9400", the factory hands out no reset strategy.
            Assert.Null(new FunctionStrategyFactoryC500().GetFunctionStrategy<IResetErrorFunctionStrategy>(this.device));
        }

        [Fact]
        public void TheInfoPanelShowsAVersionWithoutBuildAndRevision()
        {
            // Version 3 with minor 0x0205 shows as "3.2": the high byte of 0x0205 is 2, and the
            // low byte 5 is dropped.
            var extension = new FunctionStrategyFactoryC500().GetFunctionStrategy<IGetVersionForInfoPanelExtension>(this.device);

            // Only the high byte of the minor part is shown.
            Assert.Equal("3.2", extension.GetVersionForInfoPanel(this.encodedType, new Version(3, 0x0205)));
        }

        /// <summary>
        /// Dispatches by method name. For GetParameter and ReadByte, args[1] is the parameter id;
        /// for CreateParameterValue, args[1] is the value; for Write, args[0] is the created value.
        /// Unknown methods get null, which Fake turns into null or zero.
        /// </summary>
        private object Answer(string method, object[] args)
        {
            switch (method)
            {
                case "GetDescription":
                    // Identity and description are built anew on each call, which is why
                    // encodedType changes take effect at once.
                    var identity = Fake<IDescriptionIdentity>.Create((member, none) => member == "get_EncodedType" ? this.encodedType : null);
                    return Fake<IDeviceDescription>.Create((member, none) => member == "get_Identity" ? identity : null);
                case "GetParameter":
                    // Ids are compared by ToString, so entries of parameters must use that exact
                    // form.
                    return this.parameters.Contains(args[1].ToString()) ? Fake<IParameter>.Create() : null;
                case "ReadByte":
                    return new Result<ParameterId, byte>((ParameterId)args[1], this.applicationState);
                case "CreateParameterValue":
                    // The created value echoes args[1] as its Value, which lets Write record what
                    // the strategy wrote.
                    return Fake<IParameterValue>.Create((member, none) => member == "get_Value" ? args[1] : null);
                case "Write":
                    this.written.Add(((IParameterValue)args[0]).Value);
                    // A result fake with no answer has HasError false, because Fake returns the
                    // default of a value type.
                    return Fake<IParameterResult>.Create();
                default:
                    return null;
            }
        }
    }
}
