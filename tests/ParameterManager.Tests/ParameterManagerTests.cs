/*
 * Exercises the parameter manager that ParameterModule registers, on devices from
 * ParameterSystem.NewDevice. The tests cover the parameters of the device description; reading and
 * writing offline and, after ParameterSystem.Connect, against ParameterSystem.Simulated; and
 * subscriptions across connect and disconnect. They also cover parsing, validation and value
 * conversion, and the formatter and communication services. Each connect is paired with Disconnect
 * in a finally block, so the next test starts offline. Subscriber collects notifications under a
 * lock and lets a test wait up to ten seconds for a matching one, because device notifications may
 * arrive on another thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.Parameter.Components;
using Lanrovel.Model.Device;
using Xunit;

namespace ParameterManager.Tests
{
    public class ParameterManagerTests
    {
        /// <summary>
        /// CodeId(11) has the id string "C00011:000", as the first test shows.
        /// </summary>
        private static readonly CodeId Speed = new CodeId(11);

        private static readonly CodeId Mode = new CodeId(12);

        /// <summary>
        /// The manager is fetched from the SystemManager on every use, not cached.
        /// </summary>
        private static IParameterManager Manager => SystemManager.GetService<IParameterManager>();

        // ParameterModule serves one parameter manager under all its services; the manager gives a
        // device's parameters from the codes and objects of the device's description.
        [Fact]
        public void ParameterModuleGivesTheParametersOfTheDeviceDescription()
        {
            // The same instance is served under every interface checked below.
            var manager = Assert.IsType<Lanrovel.Implementations.Parameter.Components.ParameterManager>(Manager);
            Assert.Same(manager, SystemManager.GetService<ICodeParameterManager>());
            Assert.Same(manager, SystemManager.GetService<IIndexParameterManager>());
            Assert.Same(manager, SystemManager.GetService<IParameterModel>());
            IDevice device = ParameterSystem.NewDevice();

            var parameters = manager.GetParameters(device);

            // Only ids starting with "C" are compared, in sorted order, so the index parameter is
            // left out.
            Assert.Equal(new[] { "C00011:000", "C00012:000", "C00013:000" }, parameters.Select(p => p.Id.IdString).Where(id => id.StartsWith("C")).OrderBy(id => id));
            IParameter speed = manager.GetParameter(device, Speed);
            Assert.Equal("Speed", speed.DisplayName);
            Assert.Equal("Hz", speed.Unit);
            Assert.True(speed.Attributes.HasWriteAccess());
            var linear = Assert.IsAssignableFrom<ILinearValue>(speed.Option);
            // The limits are -100 to 100 Hz with one digit after the decimal point.
            Assert.Equal(new object[] { -100.0, 100.0, 1 }, new object[] { linear.LowLimit.Value, linear.HighLimit.Value, linear.AfterCommaDigits });
            Assert.Equal(2.5, speed.DefaultValue.Value);
            // Code 13 is listed by GetParameters but carries the Hidden attribute.
            Assert.True(SystemManager.GetService<ICodeParameterManager>().GetCodeParameter(device, 13, 0).Attributes.HasFlag(ParameterAttributes.Hidden));
            Assert.Equal("Ramp", SystemManager.GetService<IIndexParameterManager>().GetIndexParameters(device).Single().DisplayName);
            Assert.Same(device, manager.GetDevice(speed));
            Assert.Null(manager.GetParameter(device, new CodeId(99)));
            Assert.Throws<ArgumentNullException>(() => manager.GetParameters(null));
        }

        // Values are read from and written to the connected device through the communication;
        // without a connection the offline value is read and written, and a read asked of the
        // device fails.
        [Fact]
        public void ValuesAreReadAndWrittenThroughTheCommunicationOfTheConnection()
        {
            IDevice device = ParameterSystem.NewDevice();
            IParameter speed = Manager.GetParameter(device, Speed);
            var written = new List<IParameterResult>();
            ((IParameterManagerEvents)Manager).ParameterOnlineValueWritten += (sender, e) => written.Add(e.ParameterResult);

            Assert.Equal(ParameterValueDataSource.Offline, Manager.Read(speed).DataSource);
            // With no connection, a read that asks for the Device source throws instead of
            // returning an error result.
            Assert.Throws<InvalidOperationException>(() => Manager.Read(speed, ParameterValueDataSource.Device));

            ParameterSystem.Connect(device);
            try
            {
                // The device holds ten times the value: device value 25 reads as 2.5, and writing
                // 3.5 stores 35.
                ParameterSystem.Simulated.SetParameterValue(Speed, 25f);
                IParameterResult read = Manager.Read(speed);
                Assert.False(read.HasError);
                Assert.Equal(ParameterValueDataSource.Device, read.DataSource);
                Assert.Equal(2.5, read.ParameterValue.Value);

                IParameterResult write = Manager.Write(Manager.CreateParameterValue(speed, 3.5));
                Assert.False(write.HasError);
                Assert.Equal(35f, ParameterSystem.Simulated.GetParameterValue(Speed));
                // A successful write also updates the offline value.
                Assert.Equal(3.5, Manager.Read(speed, ParameterValueDataSource.Offline).ParameterValue.Value);
                // The write raises ParameterOnlineValueWritten exactly once, for speed.
                Assert.Same(speed, written.Single().Parameter);

                // The device refuses a value beyond its limits; the offline value stays.
                Assert.True(Manager.Write(Manager.CreateParameterValue(speed, 500.0)).HasError);
                // 500 is beyond the high limit of 100, so the write fails and the offline value
                // stays 3.5.
                Assert.Equal(3.5, Manager.Read(speed, ParameterValueDataSource.Offline).ParameterValue.Value);
            }
            finally
            {
                SystemManager.GetService<IConnectionManager>().Disconnect(device);
            }

            // After Disconnect, a write goes to the offline value, and the next read returns it.
            Assert.Equal(ParameterValueDataSource.Offline, Manager.Write(Manager.CreateParameterValue(speed, 4.0)).DataSource);
            Assert.Equal(4.0, Manager.Read(speed).ParameterValue.Value);
        }

        // A subscriber hears the offline value while the device is not connected, the device's
        // values while it is, and the offline value again when it is disconnected.
        [Fact]
        public void SubscribersAreToldTheValuesOfTheDeviceAndTheOfflineValues()
        {
            IDevice device = ParameterSystem.NewDevice();
            IParameter mode = Manager.GetParameter(device, Mode);
            var subscriber = new Subscriber();
            Manager.Subscribe(subscriber, mode);
            // Subscribe delivers the offline value before it returns, so Single holds right away.
            Assert.Equal(ParameterValueDataSource.Offline, subscriber.Results.Single().DataSource);

            // The device value is set before connecting, so the first device notification shows
            // "Off [0]".
            ParameterSystem.Simulated.SetParameterValue(Mode, (ushort)0);
            ParameterSystem.Connect(device);
            try
            {
                // Device notifications arrive asynchronously, and a result with an error does not
                // count.
                Assert.True(subscriber.WaitFor(r => r.DataSource == ParameterValueDataSource.Device && !r.HasError));
                Assert.Equal("Off [0]", subscriber.Results.Last(r => r.DataSource == ParameterValueDataSource.Device).ParameterValue.ValueText);
            }
            finally
            {
                SystemManager.GetService<IConnectionManager>().Disconnect(device);
            }

            // After disconnecting, the subscriber is told the last value with the LastValueOffline
            // source.
            Assert.True(subscriber.WaitFor(r => r.DataSource == ParameterValueDataSource.LastValueOffline));
            Manager.Unsubscribe(subscriber);
            // After Unsubscribe, GetSubscribedParameters returns null rather than an empty list.
            Assert.Null(Manager.GetSubscribedParameters(subscriber));
        }

        // Text is parsed into values through the parameter's option, and values are checked
        // against its limits or allowed values; the display factor converts between the value and
        // the device value.
        [Fact]
        public void ValuesAreParsedCheckedAndConvertedByTheParameterOption()
        {
            IDevice device = ParameterSystem.NewDevice();
            IParameter speed = Manager.GetParameter(device, Speed);
            IParameter mode = Manager.GetParameter(device, Mode);

            // A floating point device value keeps the fraction of a display step.
            IParseResult parsed = Manager.Parse(speed, "1.27", CultureInfo.InvariantCulture);
            Assert.Null(parsed.Message);
            Assert.Equal(1.27, parsed.Value.Value);
            // 1.27 becomes the device value 12.7 without rounding to the display step of 0.1.
            Assert.Equal(12.7f, parsed.Value.DeviceValue);
            // With a null value, the value is derived from the device value: 25 / 10 = 2.5.
            Assert.Equal(2.5, Manager.CreateParameterValue(speed, null, 25f).Value);
            // Text that does not parse gives a null Value.
            Assert.Null(Manager.Parse(speed, "fast", CultureInfo.InvariantCulture).Value);

            var tooHigh = Manager.CreateParameterValue(speed, 150.0);
            // 150 is above the limit of 100; the message starts with the reason and ends with the
            // unit in brackets.
            Assert.False(tooHigh.IsValid);
            Assert.StartsWith("Value is above high limit", tooHigh.ValidationMessage);
            Assert.EndsWith("Hz]", tooHigh.ValidationMessage);
            // An int where the parameter takes a double gets the data type message.
            Assert.Equal("Value does not match the data type ({0}) of parameter.", Manager.CreateParameterValue(speed, 150).ValidationMessage);

            // Value texts take the form "Name [value]", and that text parses back to the ushort
            // value.
            Assert.Equal((ushort)1, Manager.Parse(mode, "On [1]").Value.Value);
            Assert.Equal("On [1]", Manager.CreateParameterValue(mode, (ushort)1).ValueText);
            // 5 is not among the allowed values of Mode.
            Assert.Equal("Allowed value was not found.", Manager.CreateParameterValue(mode, (ushort)5).ValidationMessage);
            // HexNumber formats the device value as 0x followed by four hex digits.
            Assert.Equal("0x0001", Manager.CreateParameterValue(mode, (ushort)1).GetFormattedDeviceValueText(NumberFormat.HexNumber));
        }

        // The formatter names parameters and their allowed values by id; the parameter
        // communication reads and writes a parameter of a device as a plain value.
        [Fact]
        public void FormatterAndParameterCommunicationWorkByParameterId()
        {
            IDevice device = ParameterSystem.NewDevice();
            var formater = SystemManager.GetService<IParameterFormater>();
            var communication = SystemManager.GetService<IParameterCommunication>();

            Assert.Equal("Speed", formater.GetParameterDisplayName(device, Speed));
            Assert.Equal("On", formater.GetParameterValueName(device, Mode, 1));
            // Speed has no named values, so the formatter answers "???".
            Assert.Equal("???", formater.GetParameterValueName(device, Speed, 1));
            Assert.False(formater.ExistsParameter(device, new CodeId(99)));
            // Without a connection, the read reports "No connection!" as its error object.
            Assert.Equal("No connection!", communication.ReadUShort(device, Mode).ErrorObject);

            ParameterSystem.Connect(device);
            try
            {
                Assert.False(communication.WriteUShort(device, Mode, 1).HasError);
                Assert.Equal((ushort)1, communication.ReadUShort(device, Mode).ResultObject);
            }
            finally
            {
                SystemManager.GetService<IConnectionManager>().Disconnect(device);
            }
        }

        private class Subscriber : IParameterSubscriber
        {
            /// <summary>
            /// The gate serves both as the lock and as the monitor for Wait and PulseAll.
            /// </summary>
            private readonly object gate = new object();

            private readonly List<IParameterResult> results = new List<IParameterResult>();

            public List<IParameterResult> Results
            {
                get
                {
                    lock (this.gate)
                    {
                        // A copy is returned, so callers can enumerate it while notifications keep
                        // arriving.
                        return this.results.ToList();
                    }
                }
            }

            public void Notify(IParameterResult parameterResult)
            {
                lock (this.gate)
                {
                    this.results.Add(parameterResult);
                    // Wakes every WaitFor, which then checks its condition again.
                    Monitor.PulseAll(this.gate);
                }
            }

            public bool WaitFor(Func<IParameterResult, bool> condition)
            {
                // The deadline is fixed once, so repeated wakeups do not stretch the wait past ten
                // seconds.
                var end = DateTime.Now.AddSeconds(10);
                lock (this.gate)
                {
                    while (!this.results.Any(condition))
                    {
                        // The time left is worked out anew each loop; after a wakeup at 3 seconds
                        // that matched nothing, at most 7 seconds are left.
                        var left = end - DateTime.Now;
                        if (left <= TimeSpan.Zero)
                        {
                            return false;
                        }

                        // Wait releases the lock while waiting, so Notify can add results, and
                        // takes the lock back before the loop checks again.
                        Monitor.Wait(this.gate, left);
                    }

                    return true;
                }
            }
        }
    }
}
