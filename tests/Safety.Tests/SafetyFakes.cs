/*
 * Test doubles for the model, host and adapter interfaces the tests use: fixed-value parameters
 * and values, a device with its own engineering-device object and an in-memory communication
 * adapter. There is also a description with public parameter, relation and strategy lists, a
 * description manager that only hands out a preset description and error message, and a strategy
 * whose properties come from a dictionary. Many members the tests don't need throw
 * NotSupportedException, so an unexpected call fails the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;

namespace Safety.Tests
{
    // Test doubles for what the engineering host hands in: parameters, values, a device and its adapter.
    internal class TestParameter : ISafetyParameter
    {
        public TestParameter(string id, ParameterDataType dataType) { Id = id; DataType = dataType; }
        public string Id { get; }
        public string DisplayName => Id;
        public string Unit => string.Empty;
        /// <summary>
        /// The 0 that the relation test expects for speed after it is disabled matches this
        /// default.
        /// </summary>
        public object DefaultValue => 0;
        public string Description => string.Empty;
        public ParameterDataType DataType { get; }
        /// <summary>
        /// A null range means no limits are given for the parameter.
        /// </summary>
        public IParameterValueRange ValueRange => null;
        public bool IsVisible => true;
        public string Index => string.Empty;
        public string SubIndex => string.Empty;
    }

    internal class TestValue : IParameterValue
    {
        /// <summary>
        /// Every TestValue is typed DINT with a data length of 4, whatever the id.
        /// </summary>
        public TestValue(string id, object value) { Parameter = new TestParameter(id, ParameterDataType.DINT); Value = value; }
        public ISafetyParameter Parameter { get; }
        public object Value { get; }
        public uint ValueDataLength => 4;
    }

    internal class TestDevice : ISafetyDeviceInformation
    {
        public string EncodedType { get; set; }
        public Version Version => new Version(1, 0);
        /// <summary>
        /// The object is created once per TestDevice, so each device gives a distinct, stable key
        /// for loading descriptions.
        /// </summary>
        public object EngineeringDevice { get; } = new object();
        public string DeviceType => "test";
        public string DeviceName => "test";
        public FileInfo DescriptionFile => null;
    }

    internal class TestCommunicationAdapter : ICommunicationAdapter
    {
        /// <summary>
        /// Keys are (address, subaddress); reads return the stored object unchanged, and a missing
        /// key gives a failed result with "no such parameter".
        /// </summary>
        public Dictionary<Tuple<int, int>, object> Values = new Dictionary<Tuple<int, int>, object>();
        /// <summary>
        /// GetConnectionState returns this field, so a test can switch the connection state.
        /// </summary>
        public ConnectionState State = ConnectionState.ConnectedOnline;
        public CommunicationResult ReadParameter(object device, int address, int subaddress) =>
            Values.TryGetValue(Tuple.Create(address, subaddress), out var v) ? new CommunicationResult(true, v, string.Empty) : new CommunicationResult(false, null, "no such parameter");
        /// <summary>
        /// The hook runs after a write has stored its value, so a read from the hook already sees
        /// the new value.
        /// </summary>
        public Action<Tuple<int, int>> OnWrite = key => { };
        public CommunicationResult WriteParameter(object device, int address, int subaddress, object value, Type type) { Values[Tuple.Create(address, subaddress)] = value; OnWrite(Tuple.Create(address, subaddress)); return new CommunicationResult(true, null, string.Empty); }
        public CommunicationResult DownloadFile(object device, string filePath, BinaryReader reader, int length) => throw new NotSupportedException();
        public CommunicationResult UploadFile(object device, string filePath, BinaryWriter writer) => throw new NotSupportedException();
        public CommunicationResult DeleteFile(object device, string filePath) => throw new NotSupportedException();
        public ConnectionState GetConnectionState(object device) => State;
        public CommunicationResult ActivateOpticalTracking(object device) => throw new NotSupportedException();
        public CommunicationResult DeactivateOpticalTracking(object device) => throw new NotSupportedException();
        public CommunicationResult StopBackgroundCommunication(object device, object client) => throw new NotSupportedException();
        public CommunicationResult RestartBackgroundCommunication(object device, object client) => throw new NotSupportedException();
        /// <summary>
        /// Subscriptions are dropped, so this event is never raised.
        /// </summary>
        public event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged { add { } remove { } }
        public void Dispose() { }
    }
}

namespace Safety.Tests
{
    // A safety option description as the description manager reads it from a package: parameters and relations only.
    internal class TestDescription : ISafetyOptionDescription
    {
        /// <summary>
        /// Public lists let tests fill the description with collection initializers.
        /// </summary>
        public List<ISafetyParameter> ParameterList = new List<ISafetyParameter>();
        public List<IParameterRelation> Relations = new List<IParameterRelation>();
        public string DeviceTypeName => "test";
        public Version Version => new Version(1, 0);
        public Version InternalVersion => Version;
        /// <summary>
        /// Lookups by name go through StrategyList, while the Strategies enumeration stays empty.
        /// </summary>
        public IEnumerable<ISafetyOptionStrategy> Strategies => new ISafetyOptionStrategy[0];
        public List<ISafetyOptionStrategy> StrategyList = new List<ISafetyOptionStrategy>();
        public ISafetyOptionStrategy GetStrategy(string name) => StrategyList.Find(s => s.Name == name);
        public IEnumerable<ISafetyParameter> Parameters => ParameterList;
        public IEnumerable<IParameterGroup> ParameterGroups => new IParameterGroup[0];
        public IEnumerable<IParameterRelation> ParameterRelations => Relations;
        public IEnumerable<IParameterMapping> ParameterMappings => new IParameterMapping[0];
        /// <summary>
        /// The parameter must be the same reference, and the value is compared with Equals: a boxed
        /// int 2 matches Value = 2, but a long 2 does not.
        /// </summary>
        public IParameterRelation GetParameterRelation(ISafetyParameter parameter, object value) => Relations.Find(r => r.BaseParameter == parameter && r.Value.Equals(value));
        /// <summary>
        /// Checksums are discarded, and GetChecksum always returns null.
        /// </summary>
        public void AddChecksum(ChecksumSource source, Checksum checksum) { }
        public Checksum GetChecksum(ChecksumSource source) => null;
    }

    internal class TestRelation : IParameterRelation
    {
        public ISafetyParameter BaseParameter { get; set; }
        public object Value { get; set; }
        public IEnumerable<ISafetyParameter> IrrelevantParameters { get; set; }
    }
}

namespace Safety.Tests
{
    // The description manager as the host loads it: hands out one description with its strategies.
    internal class TestDescriptionManager : Lanrovel.Safety.Services.IDescriptionManager
    {
        public ISafetyOptionDescription SafetyOptionDescription { get; set; }
        public string ErrorMessage { get; set; }
        public OperationResult LoadSafetyOptionDescription(object engineeringDevice, FileInfo safetyPackageFile, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
        /// <summary>
        /// The device argument is ignored, so every device gets the same preset description.
        /// </summary>
        public ISafetyOptionDescription GetSafetyOptionDescription(object engineeringDevice) => SafetyOptionDescription;
        public Checksum CalculateChecksum(ISafetyOptionDescription description, ChecksumSource checksumSource) => throw new NotSupportedException();
        public Checksum CalculateChecksum(object document, ChecksumSource checksumSource) => throw new NotSupportedException();
        public Checksum CalculateResourceChecksum(object resource, object document) => throw new NotSupportedException();
        public OperationResult<System.Drawing.Image> GetImage(ISafetyOptionDescription description, IParameterGroup parameterGroup) => throw new NotSupportedException();
        public string GetSelectText(ISafetyParameter parameter, object value) => throw new NotSupportedException();
        public bool HasParameter(ISafetyOptionDescription description, string parameterId) => throw new NotSupportedException();
        public ISafetyParameter GetParameter(ISafetyOptionDescription description, string parameterId) => throw new NotSupportedException();
        public bool HasVisibleParameters(IParameterGroup parameterGroup) => throw new NotSupportedException();
    }

    internal class TestStrategy : ISafetyOptionStrategy
    {
        public Dictionary<string, string> Values = new Dictionary<string, string>();
        public string Name { get; set; }
        public string Implementation => Name;
        public IEnumerable<IStrategyProperty> Properties => new IStrategyProperty[0];
        /// <summary>
        /// An unknown property name gives null.
        /// </summary>
        public string GetProperty(string name) => Values.TryGetValue(name, out var value) ? value : null;
    }
}
