/*
 * Tests the i900 logbook strategy and the ControllerPlatform identification from the strategy
 * library that EngineeringSystem registers. LogbookStrategy creates an en-US description naming
 * LogbookStrategyI900 when none is set, and resolves the strategy through a new
 * DeviceStrategyManager. Observer records each OnStateChanged state and message into states. Tests
 * steer what the controller delivers by setting EngineeringSystem.Files or DeviceServices, and the
 * constructor's Reset clears both before each test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.StrategyLibrary.Identification;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Implementations.Device;
using Lanrovel.Model.Device;
using Xunit;

namespace DeviceControl.Tests
{
    [Collection("Engineering system")]
    public class StrategyLibraryTests
    {
        private readonly IDevice device = Fake<IDevice>.Create();

        /// <summary>
        /// State and message of each OnStateChanged call, in order.
        /// </summary>
        private readonly List<Tuple<LogbookReaderState, string>> states = new List<Tuple<LogbookReaderState, string>>();

        public StrategyLibraryTests()
        {
            EngineeringSystem.Reset();
        }

        [Fact]
        public void TheI900LogbookStrategyReadsTheControllerLogbookThroughTheErrorManagement()
        {
            // The parameter is -7 as the two little-endian bytes of a short.
            EngineeringSystem.Files[Logbooks.Path] = Logbooks.File(0x1001, Logbooks.Entry(layer: 1, severity: 2, instance: 7, textList: 5, eventId: 18, parameter: BitConverter.GetBytes((short)-7)));
            var strategy = this.LogbookStrategy();
            // LogbookStrategy must run first: it creates the Description that this error list is
            // added to.
            var error = EngineeringSystem.Description.CreateChild<LXDErrorList>().CreateChild<LXDError>();
            // "Err_5.18" pairs text list 5 with event id 18 of the entry, which the Id column
            // shows as 0x00050012, since 18 is 0x12.
            error.RID = "Err_5.18";
            // The %d is filled with the entry's parameter, giving "Overcurrent -7 A".
            error.CDATA = "Overcurrent %d A";

            var logbook = strategy.Read(this.Observer());

            Assert.Equal(new[] { "Number", "Time", "Counter", "Severity", "Id", "Event", "Layer" }, strategy.LogbookColumns.Select(column => column.Name));
            var item = logbook.Items.Cast<ILogbookItem>().Single();
            // Index 5 is the "Event" column of the list above.
            Assert.Equal("Overcurrent -7 A", item.Values[5]);
            Assert.Equal("0x00050012", item.GetValue("Id"));
            Assert.Equal(18u, item.ErrorCode);
            Assert.Contains(LogbookReaderState.Reading, this.states.Select(state => state.Item1));
            Assert.Equal(LogbookReaderState.Finished, this.states.Last().Item1);
        }

        [Fact]
        public void ALogbookTheControllerCannotDeliverIsReportedAsFailedWithTheServiceMessage()
        {
            // No file is placed in Files, so the upload fails, Read returns null and the observer
            // gets Failed with the service message.
            var logbook = this.LogbookStrategy().Read(this.Observer());

            Assert.Null(logbook);
            Assert.Contains(Tuple.Create(LogbookReaderState.Failed, "Uploading logbook packages failed"), this.states);
        }

        [Fact]
        public void DeletingTheLogbookWritesARisingEdgeToTheResetParameterAndStopsAtAWriteError()
        {
            var written = new List<object>();
            object writeError = null;
            var reset = Fake<IParameter>.Create();
            // Only IndexId(10305, 0) exists; every write is recorded, and its result fails while
            // writeError is set.
            EngineeringSystem.DeviceServices = (method, args) =>
            {
                switch (method)
                {
                    case "GetParameter":
                        return ((ParameterId)args[1]).Equals(new IndexId(10305, 0)) ? reset : null;
                    case "CreateParameterValue":
                        return Fake<IParameterValue>.Create((member, none) => member == "get_Value" ? args[1] : null);
                    case "Write":
                        written.Add(((IParameterValue)args[0]).Value);
                        // HasError is true exactly while writeError is set; any other member
                        // answers writeError when it fits the return type.
                        return Fake<IParameterResult>.Create((member, none) => member == "get_HasError" ? (object)(writeError != null) : writeError);
                    default:
                        return null;
                }
            };
            var strategy = this.LogbookStrategy();

            Assert.True(strategy.CanDeleteLogbook);
            Assert.True(strategy.DeleteLogbook().ResultObject);
            // Deleting writes 0 and then 1, a rising edge.
            Assert.Equal(new object[] { (byte)0, (byte)1 }, written);

            written.Clear();
            writeError = "Access denied";
            var result = strategy.DeleteLogbook();
            Assert.False(result.ResultObject);
            Assert.Equal("Access denied", result.ErrorObject);
            // The failed first write stops the delete, so the 1 is never written.
            Assert.Single(written);
        }

        [Fact]
        public void TheIdentificationReadsTheFirmwareVersionAndRefinesOnlyProductCodesWithAPackage()
        {
            var values = new Dictionary<string, uint> { { "0x1018:003", 0x00020005 }, { "0x1018:002", 0x463 } };
            // Every DeviceServices call is answered from values by the id in args[1]; unknown ids
            // get a result carrying "No object".
            EngineeringSystem.DeviceServices = (method, args) => values.TryGetValue(args[1].ToString(), out uint value)
                ? new Result<ParameterId, uint>((ParameterId)args[1], value)
                : new Result<ParameterId, uint>((ParameterId)args[1], 0, "No object");
            var identification = new Identification();
            // Gives the identification the services registered in SystemManager.
            SystemManager.InjectServices(identification);
            var description = Fake<IDeviceDescription>.Create();

            Assert.Equal(new Version(2, 5, 0, 0), identification.ReadSoftwareVersion().ResultObject);
            // Product code 0x463 gives back the very same description, as does 0x464 below.
            Assert.Same(description, identification.RefineDeviceDescription(description, null));

            values["0x1018:002"] = 0x464;
            Assert.Same(description, identification.RefineDeviceDescription(description, null));
            Assert.Empty(EngineeringSystem.Files);

            values.Clear();
            // With no values left the version read fails with an error result.
            Assert.True(identification.ReadSoftwareVersion().HasError);
        }

        /// <summary>The strategy that the description of an i900 names, handed out by the device strategy manager.</summary>
        private ILogbookStrategy LogbookStrategy()
        {
            // The description is built only once per test, so errors added to it after the first
            // call are still there when Read runs.
            if (EngineeringSystem.Description == null)
            {
                EngineeringSystem.Description = new LXDDevice(new LXD { Culture = CultureInfo.GetCultureInfo("en-US") });
                new LXDAdapterUsing(EngineeringSystem.Description).AddService("ILogbookStrategy", "LogbookStrategyI900");
            }

            // A new manager on each call; every manager reaches the same description through the
            // shared ILxdDescriptionManager fake.
            var manager = new DeviceStrategyManager { LxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>() };
            return manager.GetStrategy<ILogbookStrategy>(this.device);
        }

        private ILogbookReaderObserver Observer()
        {
            return Fake<ILogbookReaderObserver>.Create((method, args) =>
            {
                if (method == "OnStateChanged")
                {
                    this.states.Add(Tuple.Create((LogbookReaderState)args[0], (string)args[1]));
                }

                return null;
            });
        }

        /// <summary>The identification of a ControllerPlatform device type, as the strategy libraries derive it.</summary>
        private class Identification : ControllerPlatformIdentificationStrategy
        {
            /// <summary>
            /// Accepts every description, so only the behavior of the base class is tested.
            /// </summary>
            protected override bool IsCompatibleSpecific(IDeviceDescription deviceDescription) => true;
        }
    }
}
