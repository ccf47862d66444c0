/*
 * Checks that DataloggerChannels announces each change to its channel set: creating channel 1 and
 * removing it again raises ChannelsUpdated twice, first Add and then Delete, each under
 * Property.CurveData with ChannelsUpdatedEventArgs as the value. TestVariable is a minimal
 * IVariable with fixed limits and identity transforms.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Lanrovel.Datalogger.Core;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Xunit;

namespace Logging.Tests
{
    public class DataloggerTests
    {
        [Fact]
        public void ChannelsReportInsertAndRemoveAsTheDataSetsReadThem()
        {
            DataloggerChannels channels = new DataloggerChannels();
            List<ChannelsUpdatedEventArgs> updates = new List<ChannelsUpdatedEventArgs>();
            // The handler asserts inside the event, so a wrong property fails the test during
            // CreateChannel or Remove itself.
            channels.ChannelsUpdated += (sender, e) =>
            {
                // The data sets read channel updates under Property.CurveData.
                Assert.Equal(Property.CurveData, e.Property);
                // The cast throws if the event value is anything other than
                // ChannelsUpdatedEventArgs.
                updates.Add((ChannelsUpdatedEventArgs)e.Value);
            };

            IChannel channel = channels.CreateChannel(1, new TestVariable());
            // Remove takes the same key the channel was created with and returns true when a
            // channel was removed.
            Assert.True(channels.Remove(1));

            // ToArgb compares only the colour values; Color equality would also compare whether
            // the colour is named.
            Assert.Equal(Color.FromArgb(0, 128, 255).ToArgb(), channel.CurveColor.ToArgb());
            Assert.Equal(ChannelOperation.Add, updates[0].Action);
            Assert.Equal(ChannelOperation.Delete, updates[1].Action);
            // After the Delete update the collection is empty again.
            Assert.Equal(0, channels.Count);
        }

        /// <summary>
        /// A short-typed "Speed" variable in rpm with user limits of -100 to 100; the
        /// limits-changed event drops all subscriptions, so it never fires.
        /// </summary>
        private sealed class TestVariable : IVariable
        {
            public string Name => "Speed";
            public DataType DataType => default(DataType);
            public ISourceAddressType VariableAddress => null;
            public Type SystemMappedDataType => typeof(short);
            public double UserMaxValue => 100;
            public double UserMinValue => -100;
            public double DataTypeMaxValue => short.MaxValue;
            public double DataTypeMinValue => short.MinValue;
            public string InternalUnit => "rpm";
            public string UserUnit => "rpm";
            public string DisplayName => "Speed";
            public bool IsBitMeaning => false;
            public int BitNumber => -1;
            /// <summary>
            /// Identity transforms, so user and internal values are the same number.
            /// </summary>
            public double TransformUserInIntern(double horizontalCoordinateValue, bool checkLimits) => horizontalCoordinateValue;
            public double TransformInternInUser(double valueIntern) => valueIntern;
            public void SetUserMinMaxValues(double userMaxValue, double userMinValue, string unit) { }
            public event EventHandler VariableUserLimitsChanged { add { } remove { } }
            public string DeviceName { get; set; }
            public string DeviceSystemName => "Device";
            public int DefaultAfterComma => 0;
            public IDeviceIdentity DeviceReferenceId => null;
            public bool IsCodeVariable => true;
            public string DisplayCode { get; set; }
            public bool Equals(IDomainObject obj) => ReferenceEquals(this, obj);
        }
    }
}
