/*
 * Drives the device trace manager, obtained from the component manager, against a mocked online
 * device whose services are in-memory Tag trees. The static constructor loads the plug-in
 * assemblies and creates the system instances. It then loads a project holding one device object
 * and publishes the project's handle through TestProjectManager.PrimaryHandle. Each test builds a
 * Controller that records every request with its command number and answers it with a canned
 * reply. The test then inspects the request trees and whatever the manager wrote back into the
 * packet and variable mocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ELREVIA.TraceOnlineCommunication;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace TraceOnline.Tests
{
   public class TraceOnlineManagerTests
   {
      /// <summary>
      /// Shared by all tests; set once in the static constructor, after the system instances exist.
      /// </summary>
      private static readonly IDeviceTraceManagerFactory Factory;
      private static readonly Guid DeviceGuid;

      static TraceOnlineManagerTests()
      {
         // The plug-in assemblies are loaded explicitly before CreateSystemInstances, so they are
         // already in the process when system instances are created and the factory is requested.
         System.Reflection.Assembly.Load("_3S.ElreVia.TargetSettings");   // the plug-in that keeps the known target settings
         System.Reflection.Assembly.Load("ELREVIA.TraceOnlineCommunication");
         ComponentManager.Singleton.CreateSystemInstances();
         Factory = ComponentManager.Singleton.GetSystemInstance<IDeviceTraceManagerFactory>();

         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         // Loads a minimal project document from memory; the returned handle is used by AddObject
         // and published as the primary project below.
         int nHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         var device = Mock.Of<IDeviceObject>(d => d.DeviceIdentification == Mock.Of<IDeviceIdentification>());
         // The returned GUID becomes DeviceGuid, which every mocked controller reports as its
         // DeviceObjectGuid, so the online device and the device object in the project share one
         // GUID.
         DeviceGuid = objectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), device, "PLC", -1);
         // Set last, once the project holds the device; from then on
         // TestProjectManager.PrimaryProject returns a mock with this handle.
         TestProjectManager.PrimaryHandle = nHandle;
      }

      /// <summary>
      /// The controller (a device; its runtime is not rebuilt): records each request and answers
      /// it with the reply that the test gives for the request's command.
      /// </summary>
      private static Mock<IOnlineDevice10> Controller(List<KeyValuePair<int, Tag>> requests, Func<int, Tag, Tag> reply)
      {
         var device = new Mock<IOnlineDevice10>();
         // Maps each request Tag created by CreateService to its command number; Tag does not
         // override equality, so lookups go by reference.
         var commands = new Dictionary<Tag, int>();
         device.Setup(d => d.IsConnected).Returns(true);
         device.Setup(d => d.DeviceObjectGuid).Returns(DeviceGuid);
         // Only service group 15 is set up; each call makes a fresh root Tag and remembers the
         // command it was created for.
         device.Setup(d => d.CreateService(15, It.IsAny<int>())).Returns((long lGroup, int nCmd) => { var t = new Tag(0); commands[t] = nCmd; return t; });
         // Appends every executed request to requests, in call order and with its command, then
         // answers it with the test's reply function. A writer that did not come from
         // CreateService fails either the cast or the dictionary lookup.
         device.Setup(d => d.ExecuteService(It.IsAny<IServiceWriter>())).Returns((IServiceWriter w) =>
         {
            var request = (Tag)w;
            requests.Add(new KeyValuePair<int, Tag>(commands[request], request));
            return reply(commands[request], request);
         });
         return device;
      }

      /// <summary>
      /// Builds a root tag with id 0 whose children are the given tags, which is the shape the
      /// controller returns as a reply.
      /// </summary>
      private static Tag Reply(params Tag[] tags)
      {
         var reply = new Tag(0);
         reply.Children.AddRange(tags);
         return reply;
      }

      /// <summary>
      /// Concatenates the byte arrays into one data tag; for example, a uint and an int give an
      /// 8-byte sample.
      /// </summary>
      private static Tag DataTag(int nId, params byte[][] parts)
      {
         var t = new Tag(nId);
         foreach (byte[] b in parts)
            t.Write(b);
         return t;
      }

      private static Mock<ITraceMgrVariable3> Variable(string stName, int nHandle)
      {
         // SetupAllProperties makes the info's properties keep assigned values. The defaults
         // describe a 4-byte DINT at single address 0x1000 with bit offset -1, and a test may
         // change them afterwards.
         var info = new Mock<ITraceMgrInfo>().SetupAllProperties().Object;
         info.afAddressFlags = AddressFlags.SINGLEADDRESS;
         info.uiAddress = 0x1000;
         info.tcTypeClass = TypeClass.DINT;
         info.uiSize = 4;
         info.nBitOffset = -1;
         var variable = new Mock<ITraceMgrVariable3>().SetupAllProperties();
         variable.Object.stVariableName = stName;
         variable.Object.tmiVariableInfo = info;
         variable.Object.nHandle = nHandle;
         // Returns captures one list instance, so the samples the manager adds stay visible to the
         // assertions through the same property.
         variable.Setup(v => v.TimeStampBuffer).Returns(new List<ulong>());
         variable.Setup(v => v.ValueBuffer).Returns(new List<object>());
         return variable;
      }

      [Fact]
      public void CreatingAPacketSendsItsConfigurationThenEachVariableAndCompletesItWithTheControllersHandles()
      {
         var requests = new List<KeyValuePair<int, Tag>>();
         // Commands 2 and 13 are answered with the handles 7 and 3; any other command, including
         // the final 4, gets a data tag 0xFF7F holding a zero short.
         var controller = Controller(requests, (cmd, request) =>
            cmd == 2 ? Reply(DataTag(0x40, BitConverter.GetBytes(7))) :          // packet handle
            cmd == 13 ? Reply(DataTag(0x41, BitConverter.GetBytes(3))) :         // record handle
            Reply(DataTag(0xFF7F, BitConverter.GetBytes((short)0))));
         IDeviceTraceManager6 manager = Factory.CreateDeviceTraceManager(controller.Object, Mock.Of<ITraceObjectFactory>());

         var packet = new Mock<ITraceMgrPacket>().SetupAllProperties();
         packet.Object.stPacketName = "Trace1";
         packet.Object.stApplicationName = "Application";
         packet.Object.stTaskName = "MainTask";
         packet.Object.uiBufferEntries = 1000;
         ITraceMgrVariable variable = Variable("PLC_PRG.nCounter", -1).Object;
         packet.Object.Variables = new ITraceMgrVariable[] { variable };

         manager.CreatePacket(packet.Object);

         // Requires exactly three requests in the order 2, 13, 4: the packet configuration, the
         // one variable, then the completing request.
         Assert.Equal(new[] { 2, 13, 4 }, requests.Select(r => r.Key));
         Tag create = requests[0].Value;
         Assert.Equal("Trace1", create.Child(0x10).Text);
         Assert.Equal("MainTask", create.Child(0x12).Text);
         Assert.Equal(1000u, BitConverter.ToUInt32(create.Child(0x14).Bytes, 0));
         Assert.Null(create.Child(0x86));                                          // no trigger set
         Tag add = requests[1].Value;
         // The packet handle 7 from the first reply is passed on under tag 0x40, both to the
         // variable request and to the completing request.
         Assert.Equal(7, BitConverter.ToInt32(add.Child(0x40).Bytes, 0));
         // Tag 0x83 nests the variable's name, address and size, taken from the Variable helper's
         // info.
         Tag info = add.Child(0x83);
         Assert.Equal("PLC_PRG.nCounter", info.Child(0x20).Text);
         Assert.Equal(0x1000u, BitConverter.ToUInt32(info.Child(0x22).Bytes, 0));
         Assert.Equal(4u, BitConverter.ToUInt32(info.Child(0x26).Bytes, 0));
         Assert.Equal(7, BitConverter.ToInt32(requests[2].Value.Child(0x40).Bytes, 0));
         // The manager writes both handles back: 7 into the packet and 3 into the variable,
         // replacing the -1 the variable started with.
         Assert.Equal(7, packet.Object.nPacketHandle);
         Assert.Equal(3, variable.nHandle);
      }

      [Fact]
      public void ReadingAPacketFillsTheVariablesSamplesAndThePacketStatusFromTheControllersReply()
      {
         // A status subtree 0x87 holding packet state 2 under id 80 and a start time stamp under
         // id 81.
         var status = new Tag(0x87);
         status.Children.Add(DataTag(80, BitConverter.GetBytes(2u)));
         status.Children.Add(DataTag(81, BitConverter.GetBytes(123456789UL)));
         var requests = new List<KeyValuePair<int, Tag>>();
         // Every command gets this same reply, whatever the request.
         var controller = Controller(requests, (cmd, request) => Reply(
            status,
            DataTag(0x41, BitConverter.GetBytes(3)),
            DataTag(0x42, BitConverter.GetBytes(100u), BitConverter.GetBytes(-5), BitConverter.GetBytes(200u), BitConverter.GetBytes(42))));
         IDeviceTraceManager6 manager = Factory.CreateDeviceTraceManager(controller.Object, Mock.Of<ITraceObjectFactory>());

         var packet = new Mock<ITraceMgrPacket>().SetupAllProperties();
         // tmsStatus is set up to return one mock, so the state the manager writes into it can be
         // read back.
         packet.Setup(p => p.tmsStatus).Returns(new Mock<ITraceMgrStatus>().SetupAllProperties().Object);
         packet.Object.nPacketHandle = 7;
         var variable = Variable("PLC_PRG.nCounter", 3);
         packet.Object.Variables = new ITraceMgrVariable[] { variable.Object };

         Assert.True(manager.ReadPacket2(packet.Object));

         // Exactly one request must have command 7, and its 0x40 child carries the packet handle,
         // which is also 7.
         Assert.Equal(7, requests.Single(r => r.Key == 7).Value.Child(0x40).ReadInt());
         Assert.Equal(new ulong[] { 100, 200 }, variable.Object.TimeStampBuffer);
         Assert.Equal(new object[] { -5, 42 }, variable.Object.ValueBuffer);
         Assert.Equal((PacketState)2, packet.Object.tmsStatus.psPacketState);
         Assert.Equal(123456789UL, packet.Object.tmsStatus.ulTraceStartTimeStamp);
      }

      [Fact]
      public void ReadingAPacketKeepsTheLastSampleOfAOneByteVariable()
      {
         // a BYTE sample is 5 bytes (time stamp and value): the buffer ends right after the second
         var requests = new List<KeyValuePair<int, Tag>>();
         // The status tag 0x87 has no children here, so it reads as an empty data tag.
         var controller = Controller(requests, (cmd, request) => Reply(
            new Tag(0x87),
            DataTag(0x41, BitConverter.GetBytes(3)),
            DataTag(0x42, BitConverter.GetBytes(100u), new byte[] { 7 }, BitConverter.GetBytes(200u), new byte[] { 9 })));
         IDeviceTraceManager6 manager = Factory.CreateDeviceTraceManager(controller.Object, Mock.Of<ITraceObjectFactory>());

         var packet = new Mock<ITraceMgrPacket>().SetupAllProperties();
         packet.Setup(p => p.tmsStatus).Returns(new Mock<ITraceMgrStatus>().SetupAllProperties().Object);
         packet.Object.nPacketHandle = 7;
         var variable = Variable("PLC_PRG.byState", 3);
         // Changing the type and size on the shared info object switches this variable to 1-byte
         // samples.
         variable.Object.tmiVariableInfo.tcTypeClass = TypeClass.T_BYTE;
         variable.Object.tmiVariableInfo.uiSize = 1;
         packet.Object.Variables = new ITraceMgrVariable[] { variable.Object };

         Assert.True(manager.ReadPacket2(packet.Object));

         Assert.Equal(new ulong[] { 100, 200 }, variable.Object.TimeStampBuffer);
         // Values are compared as boxed objects, so they must come back as bytes; an int 7 would
         // not equal (byte)7.
         Assert.Equal(new object[] { (byte)7, (byte)9 }, variable.Object.ValueBuffer);
      }
   }
}
