/*
 * Tests of the datalogger specification and configuration strategies: trigger sources built on a
 * channel or on a variable, their change notification and value limits, the round trip of a data
 * set's timing and trigger through a saved configuration, and how curve Y values are encoded. Two
 * private fakes carry the data: TestDataSet holds a data set's state without drawing anything, and
 * ScaledVariable converts with a fixed factor of ten inside the range of a short. Each
 * configuration test writes the generated XML to a fresh temporary file as UTF-16 and deletes it
 * in a finally block, so a failing assertion still removes it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Lanrovel.Datalogger.Core;
using Lanrovel.Datalogger.Implementation.Strategies;
using Lanrovel.Datalogger.Implementation.Strategies.TriggerSource;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Xunit;

namespace Datalogger.Tests
{
    public class StrategiesTests
    {
        [Fact]
        public void ChannelTriggerSourceFiresWhenItsValueChanges()
        {
            // Trigger slot 1 of a fresh strategy already holds a forced trigger before any source
            // is assigned.
            var strategy = new DataloggerSpecificationStrategy();
            ITriggerSpecifications triggers = strategy.TriggerSpecifications;
            Assert.IsType<TriggerForced>(triggers.GetTriggerSource(1));

            var channels = new DataloggerChannels(4);
            // Channel number 2; ChannelNumber on the trigger source is checked against it below.
            IChannel channel = channels.CreateChannel(2, new ScaledVariable(10, 20));
            ITriggerSource source = strategy.GetTriggerSource(TriggerType.Channel, channel);
            // Replaces the forced trigger in slot 1 with the channel source.
            triggers.UpdateTriggerSource(1, source);

            // The start value 0 is clamped into the user limits 10..20: intern 100.
            Assert.Equal(100, source.TriggerValueIntern);
            var changes = new List<PropertyChangedEventArgs>();
            // Subscribed only after the update, so the list records just the changes made by
            // setting the user value.
            triggers.TriggerPropertiesChanged += (s, e) => changes.Add(e);
            source.TriggerValueUser = 15;
            // The same value again; the single recorded change shows that a repeat with an equal
            // value raises no event.
            source.TriggerValueUser = 15;

            Assert.Single(changes);
            Assert.Equal(Property.TriggerProperties, changes[0].Property);
            // 15 user units times 10 from ScaledVariable.TransformUserInIntern gives 150 intern.
            Assert.Equal(150, source.TriggerValueIntern);
            Assert.Equal(2, source.ChannelNumber);
            // A channel trigger needs an IChannel; a plain string makes the strategy throw
            // StrategyException.
            Assert.Throws<StrategyException>(() => strategy.GetTriggerSource(TriggerType.Channel, "no channel"));
        }

        [Fact]
        public void VariableTriggerRefusesValuesOutsideItsDataType()
        {
            // A variable trigger built straight on the variable, without a channel, user range
            // -50..50.
            ITriggerSource source = new DataloggerSpecificationStrategy().GetTriggerSource(TriggerType.Variable, new ScaledVariable(-50, 50));

            Assert.Equal(TriggerType.Variable, source.TriggerType);
            // 32768 is one above DataTypeMaxValue (short.MaxValue, 32767), so the setter refuses
            // it.
            Assert.Throws<StrategyException>(() => source.TriggerValueIntern = short.MaxValue + 1);
            // A forced trigger has no edge to set.
            Assert.Throws<NotSupportedException>(() => new TriggerForced().TriggerEdge = TriggerEdge.Rising);
        }

        [Fact]
        public void DataSetConfigurationIsCreatedAndItsTriggerReadBack()
        {
            var strategy = new DataloggerSpecificationStrategy();
            var dataSet = new TestDataSet(strategy);
            // Time base 1000 µs and sample rate 10 µs; the time base is checked again after
            // loading.
            dataSet.TimingSpecifications.TimeBaseMicroseconds = 1000;
            dataSet.TimingSpecifications.SampleRateMicroseconds = 10;
            IChannel channel = dataSet.Channels.CreateChannel(1, new ScaledVariable(0, 100));
            ITriggerSource trigger = strategy.GetTriggerSource(TriggerType.Channel, channel);
            // 40 user units become 400 intern, the value expected after loading.
            trigger.TriggerValueUser = 40;
            trigger.TriggerEdge = TriggerEdge.Rising;
            dataSet.TriggerSpecifications.UpdateTriggerSource(1, trigger);
            dataSet.TriggerSpecifications.TriggerDelay = -20;
            dataSet.Comment = "first run";

            var configuration = new DataloggerConfigurationStrategy();
            // Builds the XML for the whole data set and returns it as a string; nothing is written
            // to disk here.
            string xml = configuration.CreateDataSetConfiguration(dataSet, "Drive", "E84", true, false, new DeviceIdentity("E84AVSC", "01.00"));
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ltr");
            // Encoding.Unicode writes UTF-16 little-endian with a byte order mark.
            File.WriteAllText(path, xml, System.Text.Encoding.Unicode);
            try
            {
                Assert.Equal("first run", configuration.GetComment(path));

                var loaded = new TestDataSet(strategy);
                // The target set gets a channel 1 with the same limits before loading, matching
                // the channel the saved trigger was built on.
                loaded.Channels.CreateChannel(1, new ScaledVariable(0, 100));
                // The third argument is passed as null.
                ErrorInfo error = configuration.LoadTimingTriggerSpecifications(path, loaded, null);

                // Success is checked through the error code rather than by comparing ErrorInfo
                // objects.
                Assert.Equal(ErrorInfo.NoError.ErrorCode, error.ErrorCode);
                ITriggerSource read = loaded.TriggerSpecifications.GetTriggerSource(1);
                Assert.Equal(TriggerType.Channel, read.TriggerType);
                Assert.Equal(TriggerEdge.Rising, read.TriggerEdge);
                Assert.Equal(400, read.TriggerValueIntern);
                Assert.Equal(1000, loaded.TimingSpecifications.TimeBaseMicroseconds);
                // Only TriggerDelay (-20) was set before saving; 2000 is the delay point the
                // loaded specifications report for it.
                Assert.Equal(2000, loaded.TriggerSpecifications.TriggerDelayPoint);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void BooleanCurveValuesAreSavedOneBytePerSample()
        {
            var strategy = new DataloggerSpecificationStrategy();
            var dataSet = new TestDataSet(strategy);
            // Overrides the default short mapping so the channel carries boolean samples.
            IChannel channel = dataSet.Channels.CreateChannel(1, new ScaledVariable(0, 1) { SystemMappedDataType = typeof(bool) });
            var points = new CurvePoints(typeof(bool));
            points.AddCurvePoint(new CurvePoint(0L, true, true));
            // Two samples, at times 0 and 1000: true, then false.
            points.AddCurvePoint(new CurvePoint(1000L, false, true));
            channel.CurvePointCollection = points;

            var configuration = new DataloggerConfigurationStrategy();
            // Same call as in the trigger test but with its fifth argument true, which is the
            // setting under which these tests read curve values back.
            string xml = configuration.CreateDataSetConfiguration(dataSet, "Drive", "E84", true, true, new DeviceIdentity("E84AVSC", "01.00"));
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ltr");
            File.WriteAllText(path, xml, System.Text.Encoding.Unicode);
            try
            {
                // Reads the variables back from the file into a new, empty data set.
                ReadOnlyCollection<XmlVariable> variables = configuration.GetXmlVariableFromConfiguration(path, new TestDataSet(strategy));

                // True and false become exactly the bytes 1 and 0, one per sample.
                Assert.Equal(new byte[] { 1, 0 }, variables[0].CurveYValues);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void RealCurveValuesAreSavedWithTheirBytes()
        {
            var strategy = new DataloggerSpecificationStrategy();
            var dataSet = new TestDataSet(strategy);
            IChannel channel = dataSet.Channels.CreateChannel(1, new ScaledVariable(0, 100) { SystemMappedDataType = typeof(float) });
            var points = new CurvePoints(typeof(float));
            points.AddCurvePoint(new CurvePoint(0L, 1.5f, true));
            channel.CurvePointCollection = points;

            var configuration = new DataloggerConfigurationStrategy();
            string xml = configuration.CreateDataSetConfiguration(dataSet, "Drive", "E84", true, true, new DeviceIdentity("E84AVSC", "01.00"));
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ltr");
            File.WriteAllText(path, xml, System.Text.Encoding.Unicode);
            try
            {
                ReadOnlyCollection<XmlVariable> variables = configuration.GetXmlVariableFromConfiguration(path, new TestDataSet(strategy));

                // The single float sample is stored as its four BitConverter bytes, in the
                // machine's byte order.
                Assert.Equal(BitConverter.GetBytes(1.5f), variables[0].CurveYValues);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The data held by a data set, without its view (the core's data sets draw into a WPF control).
        /// </summary>
        private sealed class TestDataSet : IDataSet
        {
            /// <summary>
            /// Takes the specification objects the strategy hands out rather than creating its own,
            /// so the set's timing and trigger come from the strategy under test.
            /// </summary>
            public TestDataSet(DataloggerSpecificationStrategy strategy)
            {
                TimingSpecifications = strategy.TimingSpecifications;
                TriggerSpecifications = strategy.TriggerSpecifications;
            }

            public bool IsAutoScalingEnabled { get; set; }
            /// <summary>
            /// Handlers are dropped, so no data-set property change is ever raised.
            /// </summary>
            public event EventHandler<PropertyChangedEventArgs> DataSetPropertyChanged { add { } remove { } }
            /// <summary>
            /// Each set starts with its own channel container, constructed with 4.
            /// </summary>
            public IChannels Channels { get; } = new DataloggerChannels(4);
            public string DisplayName => "Set";
            public ITimingSpecifications TimingSpecifications { get; set; }
            public ITriggerSpecifications TriggerSpecifications { get; set; }
            public DataSetProperty DataSetProperties { get; } = new DataSetProperty();
            public bool IsZoomingActive { get; set; }
            public double PoxXUserMicroseconds => 0;
            public IChannel CursorChannel { get; set; }
            /// <summary>
            /// Cursor, channel-list and cursor-value queries return null or zero, as there is no
            /// view behind them.
            /// </summary>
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

        private sealed class Address : ISourceAddressType
        {
            public int Index => 0;
            /// <summary>
            /// Address1 starts at 24313, so DisplayAddress1 reads "C24313" until
            /// UpdateVariableAddress changes it.
            /// </summary>
            public int Address1 { get; private set; } = 24313;
            public uint Address2 { get; private set; }
            public void UpdateVariableAddress(int address1, uint address2) { Address1 = address1; Address2 = address2; }
            public string DisplayAddress1 => "C" + Address1;
            public string DisplayAddress2 => Address2.ToString();
        }

        /// <summary>
        /// A variable whose intern value is ten times its user value, in a short.
        /// </summary>
        private sealed class ScaledVariable : IVariable
        {
            /// <summary>
            /// Only the user limits vary between tests; the data-type limits stay those of a short.
            /// </summary>
            public ScaledVariable(double userMin, double userMax)
            {
                UserMinValue = userMin;
                UserMaxValue = userMax;
            }

            public string Name => "Speed";
            public DataType DataType => default(DataType);
            public ISourceAddressType VariableAddress { get; } = new Address();
            /// <summary>
            /// Defaults to short; the curve tests switch it to bool or float.
            /// </summary>
            public Type SystemMappedDataType { get; set; } = typeof(short);
            public double UserMaxValue { get; }
            public double UserMinValue { get; }
            public double DataTypeMaxValue => short.MaxValue;
            public double DataTypeMinValue => short.MinValue;
            public string InternalUnit => "rpm";
            public string UserUnit => "rpm";
            public string DisplayName => "Speed";
            public bool IsBitMeaning => false;
            public int BitNumber => -1;
            /// <summary>
            /// Ignores checkLimits and always multiplies by 10: 40 becomes 400.
            /// </summary>
            public double TransformUserInIntern(double horizontalCoordinateValue, bool checkLimits) => horizontalCoordinateValue * 10;
            public double TransformInternInUser(double valueIntern) => valueIntern / 10;
            /// <summary>
            /// Does nothing, so the user limits stay as constructed and VariableUserLimitsChanged
            /// never fires.
            /// </summary>
            public void SetUserMinMaxValues(double userMaxValue, double userMinValue, string unit) { }
            public event EventHandler VariableUserLimitsChanged { add { } remove { } }
            public string DeviceName { get; set; }
            public string DeviceSystemName => "Device";
            public int DefaultAfterComma => 0;
            public IDeviceIdentity DeviceReferenceId => null;
            public bool IsCodeVariable => true;
            public string DisplayCode { get; set; }
            /// <summary>
            /// Equal only to the same instance, so two ScaledVariables with the same limits are
            /// different objects.
            /// </summary>
            public bool Equals(IDomainObject obj) => ReferenceEquals(this, obj);
        }
    }
}
