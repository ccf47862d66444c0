/*
 * Runs the online manager's directory and logger services against a mocked device. DeviceAnswering
 * serializes a prepared reply once into a memory stream. Each request then gets a fresh service
 * writer and completes synchronously, and the end call reads the reply back through a service
 * reader factory from the component manager. One test builds a directory-listing reply. The other
 * makes sending throw and checks that each Begin call completes at once and that its End call
 * throws the device's exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineManager;
using Xunit;

namespace OnlineManager.Tests
{
   /// <summary>The directory and logger services of a device, run against a device double that answers each request at once.</summary>
   public class DeviceServiceTests
   {
      static DeviceServiceTests()
      {
         // Loads the online manager assembly by name once, before the first test of this class
         // runs.
         Assembly.Load("PELTELOR.ElreVia.OnlineManager");
      }

      /// <summary>
      /// Requests and replies all use the same header values and Intel (little-endian) byte order,
      /// and the reply is read back in that order too.
      /// </summary>
      private static TaggedServiceWriter NewService() => new TaggedServiceWriter(1000, 0xCD55, TargetByteOrder.Intel, 8, 12, 0);

      /// <summary>A device that answers every request synchronously with the given reply.</summary>
      private static Mock<IOnlineDevice3> DeviceAnswering(TaggedServiceWriter reply)
      {
         var stream = new MemoryStream();
         reply.WriteTo(new BinaryWriter(stream));
         // Rewound so the reader starts at the first byte. The same stream object is handed to
         // every EndExecuteService call.
         stream.Position = 0;
         var factory = (IServiceReaderFactory)ComponentManager.Singleton.CreateInstance(new Guid("{9b6d311b-a19a-4882-b618-c5cb0cf9cb8d}"));
         var device = new Mock<IOnlineDevice3>();
         device.Setup(d => d.CreateService(It.IsAny<long>(), It.IsAny<int>())).Returns(() => NewService());
         device.Setup(d => d.BeginExecuteService(It.IsAny<IServiceWriter>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()))
            .Returns((IServiceWriter service, AsyncCallback callback, object state) => Mock.Of<IAsyncResult>(r => r.CompletedSynchronously && r.AsyncState == state));
         // A lambda, so a reader is created at each End call, reading from wherever the stream
         // currently stands.
         device.Setup(d => d.EndExecuteService(It.IsAny<IAsyncResult>())).Returns(() => factory.Create(stream, TargetByteOrder.Intel));
         return device;
      }

      [Fact]
      public void ADirectoryListingEndingWithTheOkResultTagListsEachEntryOnce()
      {
         // tag 141 holds one complex tag per entry with its name (tag 14); the usual result tag 0xFF7F (Ok) follows
         TaggedServiceWriter reply = NewService();
         IComplexNodeWriter entries = reply.AddComplexTag(141);
         foreach (string stName in new[] { "a.txt", "b.txt" })
         {
            // Tag 0x81 wraps each entry. The name goes in data tag 14 and is padded with zero
            // bytes by the line after next.
            IDataNodeWriter name = entries.AddComplexTag(0x81).AddDataTag(14, ContentAlignment.Align40);
            name.Write(stName, Encoding.ASCII);
            name.AlignWithFillByte(0);
         }
         IDataNodeWriter result = reply.AddDataTag(0xFF7F, ContentAlignment.Align40);
         // Result code 0 follows the entries.
         result.Write((ushort)0);
         result.AlignWithFillByte(0);

         var dfs = new DirectoryFunctionService(DeviceAnswering(reply).Object);
         // Begin is called with no callback or state, then End is called on its result.
         IDirInfo[] listing = dfs.EndGetDirectoryInfo(dfs.BeginGetDirectoryInfos(null, null, "/", true));

         // Order and count must match the reply exactly, with no entry dropped or repeated.
         Assert.Equal(new[] { "a.txt", "b.txt" }, listing.Select(d => d.Name).ToArray());
      }

      [Fact]
      public void ARequestThatCannotBeSentEndsAtOnceWithTheDevicesError()
      {
         var device = DeviceAnswering(NewService());
         // Overrides the earlier setup, since Moq uses the most recent matching setup, so sending
         // now throws.
         device.Setup(d => d.BeginExecuteService(It.IsAny<IServiceWriter>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()))
            .Throws(new DeviceNotConnectedException("The device is not connected."));

         // the callers poll IsCompleted until the request ends: it must end, and End must report why
         var dfs = new DirectoryFunctionService(device.Object);
         IAsyncResult listing = dfs.BeginGetDirectoryInfos(null, null, "/", true);
         // The failure is held in the result instead of escaping from Begin.
         Assert.True(listing.IsCompleted);
         Assert.Throws<DeviceNotConnectedException>(() => dfs.EndGetDirectoryInfo(listing));

         var logger = new LoggerServiceHandler(device.Object);
         IAsyncResult loggerNames = logger.BeginGetLoggerNames(null, null);
         Assert.True(loggerNames.IsCompleted);
         Assert.Throws<DeviceNotConnectedException>(() => logger.EndGetLoggerNames(loggerNames));
         // A single component id, 1, is enough to issue the request.
         IAsyncResult componentNames = logger.BeginGetComponentName(null, null, new uint[] { 1 });
         Assert.True(componentNames.IsCompleted);
         Assert.Throws<DeviceNotConnectedException>(() => logger.EndGetComponentName(componentNames));
      }
   }
}
