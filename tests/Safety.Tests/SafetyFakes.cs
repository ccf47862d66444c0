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
        public object DefaultValue => 0;
        public string Description => string.Empty;
        public ParameterDataType DataType { get; }
        public IParameterValueRange ValueRange => null;
        public bool IsVisible => true;
        public string Index => string.Empty;
        public string SubIndex => string.Empty;
    }

    internal class TestValue : IParameterValue
    {
        public TestValue(string id, object value) { Parameter = new TestParameter(id, ParameterDataType.DINT); Value = value; }
        public ISafetyParameter Parameter { get; }
        public object Value { get; }
        public uint ValueDataLength => 4;
    }

    internal class TestDevice : ISafetyDeviceInformation
    {
        public string EncodedType { get; set; }
        public Version Version => new Version(1, 0);
        public object EngineeringDevice { get; } = new object();
        public string DeviceType => "test";
        public string DeviceName => "test";
        public FileInfo DescriptionFile => null;
    }

    internal class TestCommunicationAdapter : ICommunicationAdapter
    {
        public Dictionary<Tuple<int, int>, object> Values = new Dictionary<Tuple<int, int>, object>();
        public ConnectionState State = ConnectionState.ConnectedOnline;
        public CommunicationResult ReadParameter(object device, int address, int subaddress) =>
            Values.TryGetValue(Tuple.Create(address, subaddress), out var v) ? new CommunicationResult(true, v, string.Empty) : new CommunicationResult(false, null, "no such parameter");
        public CommunicationResult WriteParameter(object device, int address, int subaddress, object value, Type type) { Values[Tuple.Create(address, subaddress)] = value; return new CommunicationResult(true, null, string.Empty); }
        public CommunicationResult DownloadFile(object device, string filePath, BinaryReader reader, int length) => throw new NotSupportedException();
        public CommunicationResult UploadFile(object device, string filePath, BinaryWriter writer) => throw new NotSupportedException();
        public CommunicationResult DeleteFile(object device, string filePath) => throw new NotSupportedException();
        public ConnectionState GetConnectionState(object device) => State;
        public CommunicationResult ActivateOpticalTracking(object device) => throw new NotSupportedException();
        public CommunicationResult DeactivateOpticalTracking(object device) => throw new NotSupportedException();
        public CommunicationResult StopBackgroundCommunication(object device, object client) => throw new NotSupportedException();
        public CommunicationResult RestartBackgroundCommunication(object device, object client) => throw new NotSupportedException();
        public event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged { add { } remove { } }
        public void Dispose() { }
    }
}
