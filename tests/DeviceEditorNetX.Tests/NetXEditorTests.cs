/*
 * Tests three netX components that the host creates by GUID through ComponentManager: a connector
 * editor factory, a logger page filter factory and a task mapping sorter. Parameter and Connector
 * build Moq doubles whose parameter set answers lookups from a dictionary keyed by the parameter
 * ids in the constants, so each test decides which ids exist and what text they hold. The editor
 * test drives the page's WinForms controls and then reads the values back from the same mocks. The
 * sorter test registers a master device in TestDeviceManager.Devices, which stays filled for later
 * tests in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceEditorNetX.Tests
{
   public class NetXEditorTests
   {
      /// <summary>
      /// Parameter ids the components look up in a connector's host parameter set; each test puts
      /// only the ids it needs into its dictionary.
      /// </summary>
      private const long NetXEnabled = 0x70000000, BoardNumber = 0x70000002, ChannelNumber = 0x70000003, Optimization = 0x70000005, ShowLoggerPage = 0x30000001;

      /// <summary>
      /// Runs once, before the first test of the class, so the plug-in assembly is already loaded
      /// when any test calls CreateInstance by GUID.
      /// </summary>
      static NetXEditorTests()
      {
         // The host loads the plug-in assemblies of its installation.
         Assembly.Load("PELTELOR.ElreVia.DeviceEditorNetX");
      }

      private static Mock<IParameter> Parameter(string stValue)
      {
         var parameter = new Mock<IParameter>();
         // SetupProperty makes Value a tracked read/write property that starts at stValue, so a
         // value the editor writes can be read back, as the asserts on board.Object.Value rely on.
         parameter.SetupProperty(p => p.Value, stValue);
         parameter.SetupGet(p => p.VisibleName).Returns("Parameter");
         return parameter;
      }

      private static Mock<IConnector> Connector(Dictionary<long, IParameter> parameters)
      {
         var set = new Mock<IParameterSet>();
         // Both setups read the dictionary at call time; an id missing from it gives Contains
         // false and GetParameter null, which is how a test leaves a parameter out.
         set.Setup(s => s.Contains(It.IsAny<long>())).Returns<long>(id => parameters.ContainsKey(id));
         set.Setup(s => s.GetParameter(It.IsAny<long>())).Returns<long>(id => parameters.TryGetValue(id, out IParameter p) ? p : null);
         var connector = new Mock<IConnector>();
         connector.SetupGet(c => c.HostParameterSet).Returns(set.Object);
         return connector;
      }

      [Fact]
      public void NetXConnectorGetsTheNetXPageWhoseControlsWriteBoardAndChannelToTheConnector()
      {
         var factory = (IConnectorEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{5364A5B3-0300-433b-8602-946246847EF2}"));
         var board = Parameter("2");
         // Two enumeration values; the channel parameter starts at the second, so the combo box is
         // expected to open at index 1.
         var channels = new[] { Mock.Of<IEnumerationValue>(v => v.VisibleName == "Channel 0"), Mock.Of<IEnumerationValue>(v => v.VisibleName == "Channel 1") };
         var channel = Parameter(null);
         channel.SetupGet(p => p.IsEnumeration).Returns(true);
         channel.SetupProperty(p => p.EnumerationValue, channels[1]);
         // As<> adds IEnumerationDataElement to the same mock object, so code that casts the
         // channel parameter to that interface gets these two values as its list.
         channel.As<IEnumerationDataElement>().SetupGet(p => p.EnumerationValues).Returns(channels);
         var connector = Connector(new Dictionary<long, IParameter> { [NetXEnabled] = Parameter("TRUE").Object, [BoardNumber] = board.Object, [ChannelNumber] = channel.Object });
         // Same board and channel parameters, but NetXEnabled is FALSE; only this connector is
         // expected to be rejected.
         var disabled = Connector(new Dictionary<long, IParameter> { [NetXEnabled] = Parameter("FALSE").Object, [BoardNumber] = board.Object, [ChannelNumber] = channel.Object });

         // For the disabled connector the factory is expected to report no match (-1) and create
         // no editor; the enabled one matches with 100.
         Assert.Equal(-1, factory.GetMatch(null, disabled.Object));
         Assert.Null(factory.Create(null, disabled.Object, null));
         Assert.Equal(100, factory.GetMatch(null, connector.Object));
         IConnectorEditor editor = factory.Create(null, connector.Object, null);
         var frame = new Mock<IConnectorEditorFrame>();
         // The frame hands out the connector only for id 7; the frame and ConnectorId are set
         // before Reload so the editor loads its values from this connector.
         frame.Setup(f => f.GetConnector(7, It.IsAny<bool>())).Returns(connector.Object);
         editor.ConnectorEditorFrame = frame.Object;
         editor.ConnectorId = 7;
         editor.Reload();

         // Single throws if the editor offers no page or more than one.
         IEditorPage page = editor.Pages.Single();
         Assert.Equal("Configuration", page.PageName);
         // Find with true also searches nested controls; Single demands exactly one control with
         // each name.
         var numBoard = (NumericUpDown)page.Control.Controls.Find("_numBoardNumber", true).Single();
         var comboChannel = (ComboBox)page.Control.Controls.Find("_comboChannelNumber", true).Single();
         // The board text "2" shows as 2, and the channel's second enumeration value as index 1.
         Assert.Equal(2, numBoard.Value);
         Assert.Equal(1, comboChannel.SelectedIndex);

         // Changing the controls, with no save call, must write through: the board's Value becomes
         // the text "5" and the channel's EnumerationValue becomes the first value object itself.
         numBoard.Value = 5;
         comboChannel.SelectedIndex = 0;
         Assert.Equal("5", board.Object.Value);
         Assert.Same(channels[0], channel.Object.EnumerationValue);
      }

      [Fact]
      public void ScannerLoggerPageShowsOnlyItsOwnNetXEntries()
      {
         var factory = (ILoggerPageFilterFactory)ComponentManager.Singleton.CreateInstance(new Guid("{3ef062bb-82f5-4b7c-8b67-0379259d22bf}"));
         var scanner = Connector(new Dictionary<long, IParameter> { [NetXEnabled] = Parameter("TRUE").Object, [ShowLoggerPage] = Parameter("TRUE").Object });
         scanner.SetupGet(c => c.ModuleType).Returns(100);
         uint uiType = 100, uiInstance = 3;
         // The scanner has ModuleType 100 and, through IIoProvider, module address type 100 and
         // instance 3; Moq returns the values uiType and uiInstance hold when the setup is made.
         scanner.As<IIoProvider>().Setup(p => p.GetModuleAddress(out uiType, out uiInstance));
         // Same module type but ShowLoggerPage FALSE, and no IIoProvider; the factory is expected
         // to return no filter for it.
         var hidden = Connector(new Dictionary<long, IParameter> { [NetXEnabled] = Parameter("TRUE").Object, [ShowLoggerPage] = Parameter("FALSE").Object });
         hidden.SetupGet(c => c.ModuleType).Returns(100);

         Assert.Null(factory.CreateLoggerPageFilter(hidden.Object));
         ILoggerPageFilter filter = factory.CreateLoggerPageFilter(scanner.Object);
         // The two entries share CmpID and differ only in ErrorID; only the first is expected to
         // pass the filter.
         Assert.True(filter.ShowLoggerEntry(Mock.Of<ILoggerEntries>(e => e.CmpID == 0x100A && e.ErrorID == 20003)));
         Assert.False(filter.ShowLoggerEntry(Mock.Of<ILoggerEntries>(e => e.CmpID == 0x100A && e.ErrorID == 10003)));
      }

      /// <summary>
      /// Minimal ITaskMapping whose setters let the sorter rewrite offsets, size and data type in
      /// place; the assert reads these properties back.
      /// </summary>
      private class TaskMapping : ITaskMapping
      {
         /// <summary>
         /// Both bit offsets start at nOffset and every mapping starts as a single BYTE;
         /// IecAddrBitOffset stays 0.
         /// </summary>
         public TaskMapping(uint id, int nOffset, int nSize) { ParameterId = id; ParameterBitOffset = nOffset; BitOffset = nOffset; BitSize = nSize; DataType = "BYTE"; }
         public uint ParameterId { get; }
         public int ParameterBitOffset { get; set; }
         public int IecAddrBitOffset { get; set; }
         public int BitSize { get; set; }
         public long BitOffset { get; set; }
         public bool MapToExisiting => false;
         public string DataType { get; set; }
         public string MappedAddress { get; set; }
         public IDataElement DataElement => null;
      }

      [Fact]
      public void TaskMappingsBelowANetXMasterAreMergedIntoByteArraysAndSorted()
      {
         ComponentManager.Singleton.CreateSystemInstances();
         Guid masterGuid = Guid.NewGuid(), providerGuid = Guid.NewGuid();
         // The master's parent connector enables the optimisation 16#D: sort, bytes and more than bytes.
         var connector = Connector(new Dictionary<long, IParameter> { [NetXEnabled] = Parameter("TRUE").Object, [BoardNumber] = Parameter("0").Object, [ChannelNumber] = Parameter("0").Object, [Optimization] = Parameter("16#D").Object });
         connector.SetupGet(c => c.ConnectorRole).Returns(ConnectorRole.Parent);
         var provider = connector.As<IIoProvider>();
         provider.Setup(p => p.GetMetaObject()).Returns(Mock.Of<IMetaObject>(m => m.ObjectGuid == providerGuid));
         provider.SetupGet(p => p.Children).Returns(new IIoProvider[0]);
         var connectors = new Mock<IConnectorCollection>();
         // The lambda builds a fresh enumerator on each call, so the collection can be enumerated
         // more than once; a single returned enumerator would be used up after the first pass.
         connectors.Setup(c => c.GetEnumerator()).Returns(() => new[] { connector.Object }.GetEnumerator());
         var master = new Mock<IDeviceObject>();
         master.SetupGet(d => d.Connectors).Returns(connectors.Object);
         // Project handle 4 and masterGuid match the info added next, so a lookup by handle and
         // guid, or by the object, finds the master.
         master.SetupGet(d => d.MetaObject).Returns(Mock.Of<IMetaObject>(m => m.ProjectHandle == 4));
         TestDeviceManager.Devices.Add(Mock.Of<IDeviceManagerInfo>(i => i.IsDevice && i.Object == master.Object && i.ObjectGuid == masterGuid && i.ProjectHandle == 4));
         // Parameter 1 has bytes at bits 0 and 8, given out of order, plus one bit at 20;
         // parameter 2 has one byte at bit 0.
         var mappings = new List<ITaskMapping> { new TaskMapping(2, 0, 8), new TaskMapping(1, 8, 8), new TaskMapping(1, 20, 1), new TaskMapping(1, 0, 8) };
         var taskmapList = new Dictionary<ITaskMappingInfo, List<ITaskMapping>> { [Mock.Of<ITaskMappingInfo>(i => i.IoProvider == provider.Object)] = mappings };

         var sorter = (ISortTaskMapFactory)ComponentManager.Singleton.CreateInstance(new Guid("{D634EE64-827B-4519-B48C-950A39D0CFDF}"));
         sorter.SortTaskMappings(master.Object, taskmapList, true, Guid.Empty);

         // Expected: parameter 1's bytes at 0 and 8 merge into one 16-bit ARRAY[0..1] OF BYTE at
         // offset 0, the single bit at 20 stays apart, and the entries are sorted by parameter id
         // then offset, the same list object shrinking from four entries to three.
         Assert.Equal(new[] { "1@0:16 ARRAY[0..1] OF BYTE", "1@20:1 BYTE", "2@0:8 BYTE" }, mappings.Select(m => m.ParameterId + "@" + m.ParameterBitOffset + ":" + m.BitSize + " " + m.DataType));
      }
   }
}
