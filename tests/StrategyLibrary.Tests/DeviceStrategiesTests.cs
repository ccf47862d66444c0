using System;
using System.Collections.Generic;
using System.Linq;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Implementations.Device;
using Lanrovel.Model.Device;
using Xunit;
using IControllerState = Lanrovel.Engineering.Device.Contracts.Services.IControllerState;
using ISTOState = Lanrovel.Engineering.Device.Contracts.Services.ISTOState;

namespace StrategyLibrary.Tests
{
    /// <summary>
    /// The device strategies library (044) as the program loads it: its registrar runs, and the
    /// device strategy manager hands out the implementation the device's LXD names.
    /// </summary>
    public class DeviceStrategiesTests
    {
        private static readonly List<string> Notifications = new List<string>();

        static DeviceStrategiesTests()
        {
            SystemManager.RegisterStrategyComponents(typeof(DeviceStrategiesRegistrar).Assembly);
            Func<string, object[], object> record = (method, args) => { lock (Notifications) { Notifications.Add(method + ":" + Describe(args.Last())); } return null; };
            SystemManager.RegisterInstance<IControllerState>(Fake<IControllerState>.Create(record));
            SystemManager.RegisterInstance<ISTOState>(Fake<ISTOState>.Create(record));
            SystemManager.RegisterInstance<IDriveFaultState>(Fake<IDriveFaultState>.Create(record));
            SystemManager.RegisterInstance<IWriteAccessProtectionManager>(Fake<IWriteAccessProtectionManager>.Create(record));
        }

        private static string Describe(object value)
        {
            return value is AxisSTOState ? ((int)((AxisSTOState)value).State).ToString()
                : value is AxisDriveFaultState ? ((int)((AxisDriveFaultState)value).State).ToString() : Convert.ToInt32(value).ToString();
        }

        internal static DeviceStrategyManager CreateManager(string strategy, string implementation, Func<string, object[], object> communication = null)
        {
            var lxd = new LXDDevice(new LXD());
            new LXDAdapterUsing(lxd).AddService(strategy, implementation);
            SystemManager.RegisterInstance<IParameterCommunication>(Fake<IParameterCommunication>.Create(communication));
            var descriptions = Fake<ILxdDescriptionManager>.Create((method, args) => lxd);
            SystemManager.RegisterInstance<ILxdDescriptionManager>(descriptions);
            return new DeviceStrategyManager { LxdDescriptionManager = descriptions };
        }

        internal static IParameterValue Value(object deviceValue, bool verified = true)
        {
            return Fake<IParameterValue>.Create((member, none) => member == "get_DeviceValue" ? deviceValue : member == "get_IsVerified" ? (object)verified : null);
        }

        /// <summary>
        /// The status word (0x6041) and write protection (0x2040) of an inverter are turned into
        /// the controller, STO, drive fault and write protection states the program is told of.
        /// </summary>
        [Fact]
        public void ObservedStatusWordAndWriteProtectionAreReportedAsDeviceStates()
        {
            var device = Fake<IDevice>.Create();
            var observation = CreateManager("IParameterObservation", "ObjectObservationI6041I2040").GetStrategy<IParameterObservation>(device);
            lock (Notifications)
            {
                Notifications.Clear();
            }

            // Bit 2 set: inhibited; bit 15 clear: STO inhibits; bit 3 clear: no drive fault.
            observation.NotifyObservedValueChanged(new IndexId(0x6041, 0), Value((ushort)0x0004));
            // Bit 15 set releases STO, bit 3 reports the fault; an unverified word counts as released.
            observation.NotifyObservedValueChanged(new IndexId(0x6041, 0), Value((ushort)0x8008));
            observation.NotifyObservedValueChanged(new IndexId(0x6041, 0), Value((ushort)0x0000, false));
            // Bit 0 wins over bit 1.
            observation.NotifyObservedValueChanged(new IndexId(0x2040, 0), Value((ushort)3));
            observation.NotifyObservedValueChanged(new IndexId(0x2040, 0), Value((ushort)2));
            observation.NotifyObservedValueChanged(new IndexId(0x2040, 0), Value((ushort)0));
            observation.NotifyObservedValueChanged(new CodeId(1, 0), Value((ushort)0));

            Assert.Equal(
                new[]
                {
                    "NotifyControllerStateChanged:" + (int)ControllerState.Inhibit, "NotifySTOStateChanged:" + (int)STOState.Inhibit, "NotifyDriveFaultStateChanged:" + (int)DriveFaultState.Inactive,
                    "NotifyControllerStateChanged:" + (int)ControllerState.Enabled, "NotifySTOStateChanged:" + (int)STOState.Released, "NotifyDriveFaultStateChanged:" + (int)DriveFaultState.Active,
                    "NotifyControllerStateChanged:" + (int)ControllerState.Enabled, "NotifySTOStateChanged:" + (int)STOState.Released, "NotifyDriveFaultStateChanged:" + (int)DriveFaultState.Inactive,
                    "NotifyWriteProtectionStateChanged:" + (int)WriteProtectionState.PermanentlyLocked,
                    "NotifyWriteProtectionStateChanged:" + (int)WriteProtectionState.Locked,
                    "NotifyWriteProtectionStateChanged:" + (int)WriteProtectionState.Unlocked,
                },
                Notifications);
        }

        /// <summary>
        /// The EtherCAT logbook (0x10F3) is read over the bus from the oldest to the newest message
        /// of the ring; empty messages are left out, and a failed read ends it with an error.
        /// </summary>
        [Fact]
        public void EtherCatLogbookIsReadFromTheDiagnosisMessagesOfTheDevice()
        {
            var device = Fake<IDevice>.Create();
            var failing = false;
            var manager = CreateManager("ILogbookStrategy", "LogbookReaderEtherCAT", (method, args) =>
            {
                var id = (IndexId)args[1];
                switch (method)
                {
                    case "ReadByte":
                        // 4 messages fit the ring; the newest is subindex 7, 8 subindices in use.
                        return new Result<ParameterId, byte>(id, (byte)(id.SubIndex == 1 ? 4 : id.SubIndex == 2 ? 7 : 8));
                    case "ReadByteArray":
                        if (failing && id.SubIndex == 7)
                        {
                            return new Result<ParameterId, byte[]>(id, null, "timeout");
                        }

                        return new Result<ParameterId, byte[]>(id, id.SubIndex == 6 ? new byte[20] : Message((ushort)(0x1000 + id.SubIndex), (ulong)id.SubIndex * 1000000000UL));
                    default:
                        return null;
                }
            });
            // The ring size (subindex 1) is a parameter of the device; the rest is read over the bus.
            SystemManager.RegisterInstance<IParameterManager>(Fake<IParameterManager>.Create((method, args) =>
                method == "GetParameter" ? (((IndexId)args[1]).SubIndex == 1 ? Fake<IParameter>.Create() : null)
                : method == "Read" ? Fake<IParameterResult>.Create((member, none) => member == "get_ParameterValue" ? Value((byte)4) : null) : null));
            var states = new List<LogbookReaderState>();
            var items = new List<ILogbookItem>();
            var observer = Fake<ILogbookReaderObserver>.Create((method, args) =>
            {
                if (method == "OnStateChanged") states.Add((LogbookReaderState)args[0]);
                if (method == "OnItemRead") items.Add((ILogbookItem)args[0]);
                return null;
            });
            var strategy = manager.GetStrategy<ILogbookStrategy>(device);

            var logbook = strategy.Read(observer);

            // Newest 7 of 8 in use: the ring of 4 is read from 8 on, 9, wrapping at 4 + 6 to 6 (empty), 7.
            Assert.Equal(new uint?[] { 0x1008, 0x1009, 0x1007 }, items.Select(item => item.ErrorCode).ToArray());
            Assert.Equal(3, logbook.Items.Count);
            Assert.Equal(LogbookReaderState.Success, states.Last());

            failing = true;
            states.Clear();
            strategy.Read(observer);
            Assert.Equal(LogbookReaderState.Error, states.Last());
        }

        /// <summary>
        /// Without a readable ring size the subindices in use (subindex 0) set the ring, so a
        /// wrapped logbook is still read from the oldest to the newest message.
        /// </summary>
        [Fact]
        public void EtherCatLogbookWithoutRingSizeReadsTheSubindicesInUse()
        {
            var device = Fake<IDevice>.Create();
            var manager = CreateManager("ILogbookStrategy", "LogbookReaderEtherCAT", (method, args) =>
            {
                var id = (IndexId)args[1];
                return method == "ReadByte" ? new Result<ParameterId, byte>(id, (byte)(id.SubIndex == 2 ? 7 : 8))
                    : method == "ReadByteArray" ? new Result<ParameterId, byte[]>(id, Message((ushort)(0x1000 + id.SubIndex), (ulong)id.SubIndex * 1000000000UL))
                    : (object)null;
            });
            SystemManager.RegisterInstance<IParameterManager>(Fake<IParameterManager>.Create((method, args) => null));
            var items = new List<ILogbookItem>();
            var observer = Fake<ILogbookReaderObserver>.Create((method, args) =>
            {
                if (method == "OnItemRead") items.Add((ILogbookItem)args[0]);
                return null;
            });

            manager.GetStrategy<ILogbookStrategy>(device).Read(observer);

            // Newest 7 of 8 in use: the ring of subindices 6 to 8 is read from 8 on, wrapping to 6, 7.
            Assert.Equal(new uint?[] { 0x1008, 0x1006, 0x1007 }, items.Select(item => item.ErrorCode).ToArray());
        }

        /// <summary>A diagnosis message: source 0xE000, DS402 code, type 0, text id, time stamp.</summary>
        private static byte[] Message(ushort ds402Code, ulong nanoseconds)
        {
            var message = new byte[16];
            BitConverter.GetBytes(0xE000u | ((uint)ds402Code << 16)).CopyTo(message, 0);
            BitConverter.GetBytes((ushort)5).CopyTo(message, 6);
            BitConverter.GetBytes(nanoseconds).CopyTo(message, 8);
            return message;
        }
    }
}
