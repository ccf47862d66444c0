/*
 * Checks the logger page filters created for EtherNet/IP connectors. The factory is found by its
 * guid. It returns no filter unless the use-logger flag parameter is TRUE. A filter then shows an
 * entry only when its component id and error id match the connector's type and instance. Connector
 * builds a mocked connector whose flag, module type and instance are set per test, and Entry
 * builds a logger entry with the two ids.
 */
using System;
using System.Reflection;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceEditorCIP.Tests
{
   public class CipLoggerPageTests
   {
      /// <summary>
      /// Parameter id of the use-logger flag in the host parameter set.
      /// </summary>
      private const long UseLoggerPage = 805306369;

      static CipLoggerPageTests()
      {
         // The host loads the plug-in assemblies of its installation.
         Assembly.Load("PELTELOR.ElreVia.DeviceEditorCIP");
      }

      private static ILoggerPageFilterFactory Factory() =>
         (ILoggerPageFilterFactory)ComponentManager.Singleton.CreateInstance(new Guid("{3ef062bb-82f5-4b7c-8b67-0379259d44bf}"));

      /// <summary>
      /// A null flag value makes Contains answer false, as if the parameter were absent.
      /// </summary>
      private static Mock<IConnector> Connector(int nModuleType, string stUseLogger, uint uiInstance)
      {
         var flag = Mock.Of<IParameter>(p => p.Value == stUseLogger);
         var set = new Mock<IParameterSet>();
         set.Setup(s => s.Contains(UseLoggerPage)).Returns(stUseLogger != null);
         set.Setup(s => s.GetParameter(UseLoggerPage)).Returns(flag);
         var connector = new Mock<IConnector>();
         connector.SetupGet(c => c.ModuleType).Returns(nModuleType);
         connector.SetupGet(c => c.HostParameterSet).Returns(set.Object);
         uint uiType = (uint)nModuleType;
         // Moq returns the values the out variables hold at setup time: the module type and the
         // given instance.
         connector.As<IIoProvider>().Setup(p => p.GetModuleAddress(out uiType, out uiInstance));
         return connector;
      }

      private static ILoggerEntries Entry(uint uiCmpId, uint uiErrorId) => Mock.Of<ILoggerEntries>(e => e.CmpID == uiCmpId && e.ErrorID == uiErrorId);

      [Fact]
      public void ScannerPageShowsOnlyTheEntriesOfItsInstanceAndOnlyWhenEnabled()
      {
         // A FALSE flag and a missing flag both give no filter.
         Assert.Null(Factory().CreateLoggerPageFilter(Connector(100, "FALSE", 3).Object));
         Assert.Null(Factory().CreateLoggerPageFilter(Connector(100, null, 3).Object));

         ILoggerPageFilter filter = Factory().CreateLoggerPageFilter(Connector(100, "TRUE", 3).Object);
         // For a scanner with instance 3, component 0x1014 with error id 3 is shown; another
         // instance or the other component is not.
         Assert.True(filter.ShowLoggerEntry(Entry(0x1014, 3)));
         Assert.False(filter.ShowLoggerEntry(Entry(0x1014, 4)));
         Assert.False(filter.ShowLoggerEntry(Entry(0x1016, 3)));
      }

      [Fact]
      public void RemoteAdapterReadsTheFlagFromItsParentAndMatchesTheMarkedInstance()
      {
         var parent = Connector(100, "TRUE", 1);
         // The remote adapter has no flag of its own, so the factory reads it from the parent
         // scanner.
         var adapter = Connector(101, null, 5);
         adapter.As<IIoProvider>().SetupGet(p => p.Parent).Returns(parent.As<IIoProvider>().Object);

         ILoggerPageFilter filter = Factory().CreateLoggerPageFilter(adapter.Object);
         // The adapter's entries have the top bit set: 0x80000005 is instance 5 marked, while
         // plain 5 and instance 6 are not shown.
         Assert.True(filter.ShowLoggerEntry(Entry(0x1014, 0x80000005)));
         Assert.False(filter.ShowLoggerEntry(Entry(0x1014, 5)));
         Assert.False(filter.ShowLoggerEntry(Entry(0x1014, 0x80000006)));
      }

      [Fact]
      public void LocalAdapterPageShowsItsOwnComponentsEntries()
      {
         // The local adapter (120) matches component 0x1016 instead of 0x1014.
         ILoggerPageFilter filter = Factory().CreateLoggerPageFilter(Connector(120, "TRUE", 2).Object);
         Assert.True(filter.ShowLoggerEntry(Entry(0x1016, 2)));
         Assert.False(filter.ShowLoggerEntry(Entry(0x1014, 2)));
      }
   }
}
