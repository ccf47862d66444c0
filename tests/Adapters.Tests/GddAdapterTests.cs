/*
 * Drives the GDD communication adapter against an in-memory driver. After Register, the adapter
 * lists one channel and opens it. It then finds the driver's scanned device as a connection, opens
 * that, and reads and writes parameters by index through the driver. One test takes the normal
 * path. The other makes the driver refuse writes and checks that the driver's error text reaches
 * the caller. Each test calls ShutDown on the adapter at its end.
 */
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Adapters.Communication.GDD;
using Lanrovel.Adapters.Communication.GDD.Contracts;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Xunit;

namespace Adapters.Tests
{
  public class GddAdapterTests
  {
    /// <summary>A driver with one device holding parameters in memory.</summary>
    private class MemoryDriver : IDriver
    {
      /// <summary>
      /// Parameters are kept here by ParameterId. Reading an id that was never written returns no
      /// value and the error text "unknown".
      /// </summary>
      public readonly Dictionary<ParameterId, object> Values = new Dictionary<ParameterId, object>();
      /// <summary>
      /// Returned as the error of every write, where null means success. The value is stored even
      /// when this is set.
      /// </summary>
      public object WriteError;
      public string Name => "Memory";
      public ReadParameterResult ReadParameter(ParameterId parameter) =>
        Values.TryGetValue(parameter, out var v) ? new ReadParameterResult(parameter, v, null) : new ReadParameterResult(parameter, null, "unknown");
      public WriteParameterResult WriteParameter(ParameterId parameter, object data) { Values[parameter] = data; return new WriteParameterResult(parameter, WriteError); }
      /// <summary>
      /// The batch calls map onto the single calls, and ToList runs them all before the results are
      /// returned.
      /// </summary>
      public IEnumerable<ReadParameterResult> ReadParameters(IEnumerable<ParameterId> parameters) => parameters.Select(ReadParameter).ToList();
      public IEnumerable<WriteParameterResult> WriteParameters(IDictionary<ParameterId, object> parameterValues) => parameterValues.Select(p => WriteParameter(p.Key, p.Value)).ToList();
      /// <summary>
      /// Scan reports the one device "dev1". Connect succeeds only for that id and answers any
      /// other id with "no device".
      /// </summary>
      public IEnumerable<string> Scan() => new[] { "dev1" };
      public ConnectResult Connect(string connectionId) => new ConnectResult(connectionId, connectionId == "dev1" ? null : "no device");
      public void Disconnect(string connectionId) { }
      public void Initialize() { }
      public void ShutDown() { }
      public IDictionary<string, object> ConnectionProperties(string connectionId) => new Dictionary<string, object>();
    }

    [Fact]
    public void WritesAndReadsAParameterOfAScannedDevice()
    {
      var adapter = new CommunicationAdapterGdd();
      adapter.Register(new MemoryDriver());
      var channel = adapter.SearchAvailableChannels().Single();
      Assert.True(adapter.Open(channel).ResultObject);
      var connection = adapter.SearchAvailableConnections(channel).Single();
      Assert.True(adapter.Open(connection).ResultObject);

      // The item is defined by index on the opened connection as an Int32 of size 4. The same
      // definition serves both the write and the read.
      var definition = adapter.CreateItemDefinitionByIndex(connection, 0x2000, 1, ItemDataType.Int32, 4).ResultObject;
      Assert.True(adapter.Write(channel, definition, 42).ResultObject);
      var read = adapter.Read(channel, new[] { definition }).Single();

      // 42 comes back from the driver's dictionary, where the write put it.
      Assert.Equal(42, read.ResultObject);
      Assert.False(read.HasError);
      adapter.ShutDown();
    }

    [Fact]
    public void ASingleWriteTheDriverRefusesIsNotReportedAsSuccess()
    {
      // Every write through this driver reports "read only" as its error.
      var driver = new MemoryDriver { WriteError = "read only" };
      var adapter = new CommunicationAdapterGdd();
      adapter.Register(driver);
      var channel = adapter.SearchAvailableChannels().Single();
      adapter.Open(channel);
      var connection = adapter.SearchAvailableConnections(channel).Single();
      adapter.Open(connection);

      var definition = adapter.CreateItemDefinitionByIndex(connection, 0x2000, 1, ItemDataType.Int32, 4).ResultObject;
      var written = adapter.Write(channel, definition, 42);

      // The single write reports false and carries the driver's text as its ErrorObject.
      Assert.False(written.ResultObject);
      Assert.Equal("read only", written.ErrorObject);
      adapter.ShutDown();
    }
  }
}
