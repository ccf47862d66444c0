/*
 * Checks pieces of the trend model without its chart view: the valid time base entries, the intern
 * limits and names of data types, and a save and reload of a trend's timing and trigger through
 * the configuration strategy. TestDataSet is a data set whose view members do nothing or return
 * defaults. It shares the timing and trigger objects of the specification strategy it is built
 * with, so values set through either are held in the same objects. ScaledVariable gives channels a
 * fixed times-ten conversion from user to intern value, and Address gives that variable a fixed
 * source address.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Lanrovel.Datalogger.Core;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Engineering.Trend.Implementation.DomainModel;
using Lanrovel.Engineering.Trend.Implementation.Strategies;
using Xunit;
using Utility = Lanrovel.Engineering.Trend.Implementations.Adapters.Utility;

namespace Trend.Tests
{
    public class TrendModelTests
    {
        // The time base offers the minimum, the 1-2-5 steps strictly between the limits, and the
        // maximum cut down to whole milliseconds (3.5 ms rounds to 4 and is stepped back to 3).
        [Fact]
        public void TimeBaseEntriesFollowTheOneTwoFiveSeriesAndEndOnWholeMilliseconds()
        {
            // The arguments are the lower and upper limit; the comparison is exact, so the cut
            // maximum must come out as exactly 3000.
            double[] entries = new TimingSpecifications().GetTimeBaseValidEntries(100, 3500);

            Assert.Equal(new double[] { 100, 200, 500, 1000, 2000, 3000 }, entries);
        }

        // A channel's intern range comes from its data type; the counter has a range but no name.
        [Fact]
        public void DataTypesGiveTheirInternRangeAndName()
        {
            // For INT the limits are the full short range.
            var limits = Utility.GetInternLimits(DataType.INT);
            Assert.Equal(32767, limits.UpperLimit);
            Assert.Equal(-32768, limits.LowerLimit);
            Assert.Equal("INT", Utility.GetDataTypeAsString(DataType.INT));
            // COUNTER still yields a limits object even though its name is the undefined token.
            Assert.NotNull(Utility.GetInternLimits(DataType.COUNTER));
            Assert.Equal(Utility.TokenNotDefined, Utility.GetDataTypeAsString(DataType.COUNTER));
        }

        // A trend made for the test is saved as the trend strategies write it and read back: its
        // comment, time base and channel trigger (rising edge at user 40, intern 400).
        [Fact]
        public void TrendIsSavedAndItsTimingAndTriggerReadBack()
        {
            var strategy = new DataloggerSpecificationStrategy();
            // The data set takes the strategy's own timing and trigger objects, so the values set
            // below are held by the strategy too.
            var trend = new TestDataSet(strategy);
            trend.TimingSpecifications.TimeBaseMicroseconds = 2000;
            trend.TimingSpecifications.SampleRateMicroseconds = 10;
            // Channel slot 1 gets the scaled speed variable, which the channel trigger is built
            // on.
            IChannel channel = trend.Channels.CreateChannel(1, new ScaledVariable());
            ITriggerSource trigger = strategy.GetTriggerSource(TriggerType.Channel, channel);
            // Only the user value 40 is set; the intern 400 checked after reload is 40 through
            // ScaledVariable's times-ten transform.
            trigger.TriggerValueUser = 40;
            trigger.TriggerEdge = TriggerEdge.Rising;
            // Slot 1 is the slot read back from the reloaded trend.
            trend.TriggerSpecifications.UpdateTriggerSource(1, trigger);
            trend.Comment = "made for the test";

            var configuration = new DataloggerConfigurationStrategy();
            // The whole configuration comes back as an XML string, which is then written as UTF-16
            // text.
            string xml = configuration.CreateDataSetConfiguration(trend, "Drive", "E84", true, false, new DeviceIdentity("E84AVSC", "01.00"));
            // A new GUID names the file, so runs never share a path.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ltr");
            File.WriteAllText(path, xml, System.Text.Encoding.Unicode);
            try
            {
                Assert.Equal("made for the test", configuration.GetComment(path));
                var loaded = new TestDataSet(new DataloggerSpecificationStrategy());
                // The reloaded data set gets its own strategy and a channel 1 with the same
                // variable before loading.
                loaded.Channels.CreateChannel(1, new ScaledVariable());

                // Only timing and trigger are loaded into the data set, with a null third
                // argument; success is checked by comparing the error code with
                // ErrorInfo.NoError's.
                ErrorInfo error = configuration.LoadTimingTriggerSpecifications(path, loaded, null);

                Assert.Equal(ErrorInfo.NoError.ErrorCode, error.ErrorCode);
                Assert.Equal(2000, loaded.TimingSpecifications.TimeBaseMicroseconds);
                ITriggerSource read = loaded.TriggerSpecifications.GetTriggerSource(1);
                Assert.Equal(TriggerType.Channel, read.TriggerType);
                Assert.Equal(TriggerEdge.Rising, read.TriggerEdge);
                Assert.Equal(400, read.TriggerValueIntern);
            }
            finally
            {
                // Runs even when an assertion fails, so the temp file is always removed.
                File.Delete(path);
            }
        }

        /// <summary>
        /// The data of a trend without its view (the core's data sets draw into a WPF control).
        /// </summary>
        private sealed class TestDataSet : IDataSet
        {
            /// <summary>
            /// The specifications are shared with the strategy by reference, so both see the same
            /// settings.
            /// </summary>
            public TestDataSet(DataloggerSpecificationStrategy strategy)
            {
                TimingSpecifications = strategy.TimingSpecifications;
                TriggerSpecifications = strategy.TriggerSpecifications;
            }

            public bool IsAutoScalingEnabled { get; set; }
            /// <summary>
            /// Subscriptions are dropped and the event is never raised.
            /// </summary>
            public event EventHandler<PropertyChangedEventArgs> DataSetPropertyChanged { add { } remove { } }
            public IChannels Channels { get; } = new DataloggerChannels(4);
            public string DisplayName => "Trend";
            public ITimingSpecifications TimingSpecifications { get; set; }
            public ITriggerSpecifications TriggerSpecifications { get; set; }
            public DataSetProperty DataSetProperties { get; } = new DataSetProperty();
            /// <summary>
            /// The zoom, cursor, ruler and curve members from here on keep plain settable values or
            /// return defaults and draw nothing; the tests use only channels, timing, trigger and
            /// comment.
            /// </summary>
            public bool IsZoomingActive { get; set; }
            public double PoxXUserMicroseconds => 0;
            public IChannel CursorChannel { get; set; }
            public ReadOnlyCollection<CursorFrameDetails> AllCursors => null;
            public bool CursorTabVisible { get; set; }
            public int CurveClicked { get; set; }
            public bool IsScaleTypeTime { get; set; }
            public double XScalePosition { get; set; }
            public string Comment { get; set; }
            public IEnumerable<int> RulerLatchChannelEnumerable { get; set; }
            public IEnumerable<int> RulerLineLatchChannelEnumerable { get; set; }
            public bool IsCurveVisible(int channelNumber) => true;
            public bool CurvePointsVisible(IChannel channel) => false;
            public void SetCurvePointsVisible(bool curvePointsVisibility) { }
            public void Refresh() { }
            public ReadOnlyCollection<int> GetAddedChannels(bool curveUnloaded, bool curveLoaded) => null;
            public double GetScaledCurveXValue(IChannel channel, int rulerPoint) => 0;
            public CursorFrameDetails GetCursorDateTime(IChannel activeChannel, bool isAutoScale = true) => null;
            public CursorFrameDetails GetCursorValues(IChannel activeChannel) => null;
            public void ShowRulers() { }
            public bool RulerMouseMove(short button, float mousePosX) => false;
            public void SetRulerGridScaleXPosition(double horizontalRulerGridScalePosition) { }
            public void SetCurveSymbolVisible(IChannel currentChannel) { }
            public void SetCurveSymbolsInvisible() { }
            public void DrawCurve(IChannel channel, CurveDraw curveDirection, bool isAutoScale = true) { }
            public void DrawCurves(CurveDraw curveDraw, bool isAutoScale = true) { }
            public void MovePositionX(LeftRight setPosition, bool fast) { }
            public void SetRulerGridScaleXPosition(IChannels channels, double horizontalRulerGridScalePosition, int maxChannels) { }
        }

        /// <summary>
        /// A fixed source address for the test variable: Address1 starts at 24313 and Address2 at
        /// 0, and only UpdateVariableAddress changes them.
        /// </summary>
        private sealed class Address : ISourceAddressType
        {
            public int Index => 0;
            public int Address1 { get; private set; } = 24313;
            public uint Address2 { get; private set; }
            public void UpdateVariableAddress(int address1, uint address2) { Address1 = address1; Address2 = address2; }
            /// <summary>
            /// Shown with a "C" prefix, for example "C24313".
            /// </summary>
            public string DisplayAddress1 => "C" + Address1;
            public string DisplayAddress2 => Address2.ToString();
        }

        /// <summary>
        /// A speed from 0 to 100 rpm whose intern value is ten times its user value, in a short.
        /// </summary>
        private sealed class ScaledVariable : IVariable
        {
            public string Name => "Speed";
            public DataType DataType => DataType.INT;
            public ISourceAddressType VariableAddress { get; } = new Address();
            public Type SystemMappedDataType => typeof(short);
            /// <summary>
            /// The user range is 0 to 100, while the data type range is the full short range.
            /// </summary>
            public double UserMaxValue => 100;
            public double UserMinValue => 0;
            public double DataTypeMaxValue => short.MaxValue;
            public double DataTypeMinValue => short.MinValue;
            public string InternalUnit => "rpm";
            public string UserUnit => "rpm";
            public string DisplayName => "Speed";
            public bool IsBitMeaning => false;
            public int BitNumber => -1;
            /// <summary>
            /// Ignores checkLimits and scales by 10 with no clamping, so user 40 gives intern 400
            /// and user 200 would give 2000, past the user maximum.
            /// </summary>
            public double TransformUserInIntern(double horizontalCoordinateValue, bool checkLimits) => horizontalCoordinateValue * 10;
            /// <summary>
            /// The inverse conversion: intern 400 gives user 40.
            /// </summary>
            public double TransformInternInUser(double valueIntern) => valueIntern / 10;
            public void SetUserMinMaxValues(double userMaxValue, double userMinValue, string unit) { }
            public event EventHandler VariableUserLimitsChanged { add { } remove { } }
            public string DeviceName { get; set; }
            public string DeviceSystemName => "Device";
            public int DefaultAfterComma => 0;
            public IDeviceIdentity DeviceReferenceId => null;
            public bool IsCodeVariable => true;
            public string DisplayCode { get; set; }
            /// <summary>
            /// Equality is by reference only, so two ScaledVariable instances are never equal.
            /// </summary>
            public bool Equals(IDomainObject obj) => ReferenceEquals(this, obj);
        }
    }
}
