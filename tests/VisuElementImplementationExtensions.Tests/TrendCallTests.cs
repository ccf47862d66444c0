/*
 * Builds an online trend call whose services form a chain: the object manager utilities resolve
 * the element's application and device, the application's trend recording manager, and that
 * manager's recording named "Speeds". The online manager maps the device guid to _device. _device
 * records each service command in group 30 and returns one request writer; every AddDataTag on it
 * creates a new writer kept by tag id. ExecuteService answers the next queued reply or, when the
 * queue is empty, the default Reply. That default decodes to two variables with two samples each.
 * Each test first sends the initialize call (type 0) and then an update, range or value query
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions.FPlot;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using Elem = PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuElementImplementationExtensions;
using Xunit;

namespace VisuElementImplementationExtensions.Tests
{
   /// <summary>
   /// The trend element's complex element call as the generated code calls it online: the component manager creates it
   /// by the type guid the element's attribute names; it finds the element's trend recording under the application's
   /// trend recording manager, and its storage client reads the recording's data from the device's trend storage service
   /// (command group 30) into the generated code's plot data and call structure.
   /// </summary>
   public class TrendCallTests
   {
      /// <summary>
      /// Keyed by tag id; a later AddDataTag with the same id replaces the entry, so each id keeps
      /// the writer of the last request.
      /// </summary>
      private readonly Dictionary<int, Mock<IDataNodeWriter>> _requestTags = new Dictionary<int, Mock<IDataNodeWriter>>();
      private readonly Mock<IOnlineDevice6> _device = new Mock<IOnlineDevice6> { DefaultValue = DefaultValue.Mock };
      /// <summary>
      /// One entry per plot data the factory creates, in creation order; the assertions tie index 0
      /// to rSpeed and index 1 to rTorque.
      /// </summary>
      private readonly List<Mock<IVisuTracePlotData2>> _plotData = new List<Mock<IVisuTracePlotData2>>();
      private readonly Mock<IVisuFbFPlot3> _fplot = new Mock<IVisuFbFPlot3>();
      /// <summary>
      /// Every writer created for tag 3 across all requests, so a repeated request adds a second
      /// entry.
      /// </summary>
      private readonly List<Mock<IDataNodeWriter>> _timeRanges = new List<Mock<IDataNodeWriter>>();
      private readonly List<int> _commands = new List<int>();
      /// <summary>
      /// Replies queued by a test are used before the default Reply.
      /// </summary>
      private readonly Queue<IServiceReader> _replies = new Queue<IServiceReader>();

      private IComplexElementCall CreateOnlineCall()
      {
         var packet = (Elem.ITraceMgrPacket)ComponentManager.Singleton.CreateInstance(new Guid("{FEE3662D-4A4F-4476-A66F-BBAB4723D827}"));
         var appearance = (Elem.IAppearanceSettings)ComponentManager.Singleton.CreateInstance(new Guid("{4A4BF179-E738-4478-991D-E96EED876CF5}"));
         appearance.TimeAxis = (Elem.IAxisSettings)ComponentManager.Singleton.CreateInstance(new Guid("{D04B0416-BB4A-4B04-BA29-A3EB4D359FF9}"));
         appearance.YAxisCommon = (Elem.IAxisSettings)ComponentManager.Singleton.CreateInstance(new Guid("{D04B0416-BB4A-4B04-BA29-A3EB4D359FF9}"));
         var diagram = (IDiagramSettings4)ComponentManager.Singleton.CreateInstance(new Guid("{AD62E4A1-2E50-4264-800D-096CB544B9D0}"));
         diagram.DrawBackground = EDiagramBackground.Filled;
         appearance.Diagram = diagram;
         packet.Appearance = appearance;
         packet.Variables = new[] { Variable("PLC_PRG.rSpeed"), Variable("PLC_PRG.rTorque") };

         Guid applicationGuid = Guid.NewGuid();
         // The application's name "App" and project handle 1 are what the request and the object
         // lookups use.
         IMetaObjectStub application = Mock.Of<IMetaObjectStub>(m => m.Name == "App" && m.ObjectGuid == applicationGuid && m.ProjectHandle == 1);
         IMetaObjectStub device = Mock.Of<IMetaObjectStub>(m => m.ObjectGuid == Guid.NewGuid());
         var manager = new Mock<ITrendRecordingManagerObject>();
         // The manager's meta object guid is the parent guid the recording lookup is keyed on.
         manager.SetupGet(m => m.MetaObject).Returns(Mock.Of<IMetaObject>(m => m.ProjectHandle == 1 && m.ObjectGuid == Guid.NewGuid()));
         var recording = new Mock<ITrendRecordingObject2>();
         recording.SetupGet(r => r.MetaObject).Returns(Mock.Of<IMetaObject>(m => m.Name == "Speeds"));
         recording.SetupGet(r => r.Packet).Returns(packet);
         var utilities = new Mock<IObjectManagerUtilities3>();
         // Owning object lookups are answered by the requested type: the device for IDeviceObject,
         // the application for IApplicationObject.
         utilities.Setup(u => u.FindOwningObject(It.IsAny<int>(), It.IsAny<Guid>(), typeof(IDeviceObject))).Returns(device);
         utilities.Setup(u => u.FindOwningObject(It.IsAny<int>(), It.IsAny<Guid>(), typeof(IApplicationObject))).Returns(application);
         // The application has exactly one recording manager, and that manager one recording,
         // whose name "Speeds" matches the element's m_sTrendRecording.
         utilities.Setup(u => u.GetAllObjects(1, typeof(ITrendRecordingManagerObject), applicationGuid)).Returns(new List<IObject> { manager.Object });
         utilities.Setup(u => u.GetAllObjects(1, typeof(ITrendRecordingObject2), manager.Object.MetaObject.ObjectGuid)).Returns(new List<IObject> { recording.Object });
         var onlineMgr = new Mock<IOnlineManager6> { DefaultValue = DefaultValue.Mock };
         // Only the device's guid maps to _device.
         onlineMgr.Setup(m => m.GetOnlineDevice(device.ObjectGuid)).Returns(_device.Object);
         TraceCallTests.SetHostServices(onlineMgr.Object, utilities.Object, (bagType, bag) =>
         {
            TraceCallTests.Single(bagType, bag, "TrendRecordingObjectProvider", Mock.Of<ITrendRecordingObject2>());
            TraceCallTests.Shared(bagType, bag, "LanguageModelMgrProvider", Mock.Of<ILanguageModelManager22>());
         });

         var element = new Mock<IVisualElem>();
         element.SetupGet(e => e.ElementName).Returns("Trend");
         element.Setup(e => e.GetVisualElemMember("m_sTrendRecording")).Returns(Mock.Of<IVisualElemMember>(m => m.Value == (object)"Speeds"));
         // A width of 200 becomes the sample count written to tag 3 of the update request.
         element.Setup(e => e.GetVisualElemMember("m_StaticPosition.iWidth")).Returns(Mock.Of<IVisualElemMember>(m => m.Value == (object)(short)200));
         element.Setup(e => e.GetVisualElemMember("Trace"))
            .Returns(Mock.Of<IVisualElemMember>(m => m.Value == (object)Mock.Of<ITraceMgrPacketContainer>(c => c.Packet == packet)));
         var data = new Mock<IVisualizationData>();
         data.Setup(d => d.GetVisualElem(It.IsAny<IVisualElementIEC>())).Returns(element.Object);

         var factory = new Mock<IGeneratedAssemblyObjectFactory> { DefaultValue = DefaultValue.Mock };
         factory.Setup(f => f.CreateArray("VisuFbPlotAxis", 2, It.IsAny<IGlobalContext>())).Returns(new IPlotAxis[] { Mock.Of<IPlotAxis>(), Mock.Of<IPlotAxis>() });
         factory.Setup(f => f.CreateArray("VisuFbPlotDiagram", 2, It.IsAny<IGlobalContext>())).Returns(new IPlotDiagram[] { Mock.Of<IPlotDiagram>(), Mock.Of<IPlotDiagram>() });
         factory.Setup(f => f.CreateArray("VisuFbPlot", 2, It.IsAny<IGlobalContext>())).Returns(new IPlot[] { Mock.Of<IPlot>(), Mock.Of<IPlot>() });
         // Each plot data the call creates is recorded; the initialize call creates two, one per
         // variable.
         factory.As<IGeneratedTraceAssemblyObjectFactory4>().Setup(f => f.CreateIVisuTracePlotData2(It.IsAny<IGlobalContext>())).Returns(() =>
         {
            var plotData = new Mock<IVisuTracePlotData2>();
            // Added before plotData.Object, so the value query can use the IPlotData members set
            // up in its test.
            plotData.As<IPlotData>();
            _plotData.Add(plotData);
            return plotData.Object;
         });

         var initParams = new Mock<IComplexElementCallInitializeParameters> { DefaultValue = DefaultValue.Mock };
         initParams.SetupGet(p => p.VisualizationData).Returns(data.Object);
         initParams.SetupGet(p => p.AssemblyObjectFactory).Returns(factory.Object);
         initParams.SetupGet(p => p.VisuMessageManager).Returns(Mock.Of<IVisuMessageManager>());
         initParams.SetupGet(p => p.EnumValueLookup).Returns(Mock.Of<IEnumValueLookup>());
         var visuOnlineManager = new Mock<IVisuOnlineManagerInitialized> { DefaultValue = DefaultValue.Mock };
         // Added before the object is read, so the online manager also implements
         // IVisuOnlineManager.
         visuOnlineManager.As<IVisuOnlineManager>();
         initParams.SetupGet(p => p.VisuOnlineManager).Returns(visuOnlineManager.Object);

         var request = new Mock<ITaggedServiceWriter>();
         // A new writer is created for every tag added; tag 3 writers are also collected in
         // _timeRanges.
         request.Setup(w => w.AddDataTag(It.IsAny<int>(), It.IsAny<ContentAlignment>())).Returns((int nTagId, ContentAlignment align) =>
         {
            _requestTags[nTagId] = new Mock<IDataNodeWriter>();
            if (nTagId == 3)
               _timeRanges.Add(_requestTags[nTagId]);
            return _requestTags[nTagId].Object;
         });
         // Only group 30 is answered, and each command number is recorded.
         _device.Setup(d => d.CreateService(30L, It.IsAny<int>())).Returns((long group, int command) =>
         {
            _commands.Add(command);
            return request.Object;
         });
         // The lambda runs on every execution, so each request takes the next queued reply or a
         // fresh default.
         _device.Setup(d => d.ExecuteService(request.Object)).Returns(() => _replies.Count > 0 ? _replies.Dequeue() : Reply());

         var call = (IComplexElementCall)ComponentManager.Singleton.CreateInstance(new Guid("{46A2E896-4719-4EEF-B9FC-6CEBE87B6573}"));
         ((IComplexElementCallInitialized)call).Initialize(initParams.Object);
         return call;
      }

      private static Elem.ITraceMgrVariable Variable(string name)
      {
         var variable = (Elem.ITraceMgrVariable)ComponentManager.Singleton.CreateInstance(new Guid("{0EB41098-5220-4127-8787-FE04D49C366B}"));
         variable.VariableName = name;
         return variable;
      }

      /// <summary>The trend storage's answer: both variables recorded as REAL (4 bytes), two samples at 5 and 6 seconds
      /// (in microseconds) with the values 1.5/2.5 and 3.5/4.5.</summary>
      private static IServiceReader Reply()
      {
         // A variable list tag with a count of 2 and the two variable names, in packet order.
         IServiceTagReader variableList = Tag(133, Tag(3, r => r.Setup(t => t.ReadShort()).Returns(2)),
            Tag(5, r => r.Setup(t => t.ReadString(System.Text.Encoding.ASCII)).Returns("PLC_PRG.rSpeed")),
            Tag(5, r => r.Setup(t => t.ReadString(System.Text.Encoding.ASCII)).Returns("PLC_PRG.rTorque")));
         IServiceTagReader count = Tag(3, r => r.Setup(t => t.ReadShort()).Returns(2));
         Action<Mock<IServiceTagReader>> real = r =>
         {
            r.Setup(t => t.ReadByte()).Returns(1);
            // Each configuration entry reads the byte 1 and the REAL type class, so each value is
            // decoded from 4 bytes.
            r.Setup(t => t.ReadShort()).Returns((short)TypeClass.Real);
         };
         IServiceTagReader config = Tag(134, Tag(8, real), Tag(8, real));
         // Two timestamps of 8 bytes each (16 unread bytes), in microseconds: 5000000 and 6000000
         // become 5000 and 6000 in AddSample.
         IServiceTagReader timestamps = Tag(6, r =>
         {
            r.Setup(t => t.ReadInt()).Returns(2);
            r.SetupGet(t => t.UnreadContentSize).Returns(16);
            r.SetupSequence(t => t.ReadLong()).Returns(5000000L).Returns(6000000L);
         });
         // The 16 value bytes are 2 samples times 2 variables times 4 bytes, read sample by
         // sample: 1.5 and 2.5 for the first sample, 3.5 and 4.5 for the second. rSpeed therefore
         // gets 1.5 then 3.5.
         IServiceTagReader values = Tag(7, r =>
         {
            r.Setup(t => t.ReadInt()).Returns(16);
            r.SetupGet(t => t.UnreadContentSize).Returns(16);
            r.SetupSequence(t => t.ReadBytes(4)).Returns(BitConverter.GetBytes(1.5f)).Returns(BitConverter.GetBytes(2.5f))
               .Returns(BitConverter.GetBytes(3.5f)).Returns(BitConverter.GetBytes(4.5f));
         });
         return Reply(variableList, count, config, timestamps, values);
      }

      private static IServiceReader Reply(params IServiceTagReader[] tags)
      {
         var reply = new Mock<IServiceReader>();
         // A fresh enumerator is returned on every GetEnumerator, so a reply can be walked more
         // than once.
         reply.Setup(r => r.GetEnumerator()).Returns(() => Enumerator(tags));
         return reply.Object;
      }

      private static IServiceTagReader Tag(int tagId, Action<Mock<IServiceTagReader>> setup)
      {
         var tag = new Mock<IServiceTagReader>();
         tag.SetupGet(t => t.TagId).Returns(tagId);
         setup(tag);
         return tag.Object;
      }

      private static IServiceTagReader Tag(int tagId, params IServiceTagReader[] children)
      {
         // Child tags are enumerated the same way as the tags of a reply.
         return Tag(tagId, r => r.Setup(t => t.GetEnumerator()).Returns(() => Enumerator(children)));
      }

      private static IServiceTagEnumerator Enumerator(IServiceTagReader[] tags)
      {
         // n starts before the first tag; MoveNext advances it and Current reads the tag at n, so
         // an empty array ends at the first MoveNext.
         int n = -1;
         var enumerator = new Mock<IServiceTagEnumerator>();
         enumerator.Setup(e => e.MoveNext()).Returns(() => ++n < tags.Length);
         enumerator.SetupGet(e => e.Current).Returns(() => tags[n]);
         return enumerator.Object;
      }

      private Mock<IVisuStructElementCallParamTrace9> CallParams(short callType, out IVisualElementIEC trendElement)
      {
         var element = new Mock<IVisualElementIEC>();
         // Added before the object is read, so the call can set the error state and text that the
         // overflow test verifies.
         element.As<IVisualElementIECGenericAccess>();
         element.As<IGenericGetterProvider>().Setup(g => g.GetValueGeneric("m_fplot")).Returns(_fplot.Object);
         trendElement = element.Object;
         var callParams = new Mock<IVisuStructElementCallParamTrace9> { DefaultValue = DefaultValue.Mock };
         callParams.Setup(p => p.Get_icalltype()).Returns(callType);
         // Every call structure reports the visualization as online.
         callParams.Setup(p => p.Get_xvisualizationonline()).Returns(true);
         return callParams;
      }

      /// <summary>After the initialize call (type 0) the update call (type 1) asks the trend storage for the call
      /// structure's time range and the element's width in samples, and adds each variable's decoded samples (timestamps
      /// in milliseconds) to its plot data; both variables are reported relevant.</summary>
      [Fact]
      public void TheUpdateReadsTheRecordingsSamplesIntoThePlotData()
      {
         IComplexElementCall call = CreateOnlineCall();
         Mock<IVisuStructElementCallParamTrace9> init = CallParams(0, out IVisualElementIEC element);
         Assert.True(call.ElementCall(element, Mock.Of<IVisualisationIEC>(), init.Object, null));
         // Initialization creates one plot data per variable and sends no service command.
         Assert.Equal(2, _plotData.Count);

         Mock<IVisuStructElementCallParamTrace9> update = CallParams(1, out _);
         // The time range of 4 s to 7 s in microseconds is written to tag 3 of the request,
         // followed by the width of 200.
         update.Setup(p => p.Get_litimestampfrom()).Returns(4000000L);
         update.Setup(p => p.Get_litimestampto()).Returns(7000000L);
         bool[] relevant = null;
         update.Setup(p => p.Set_paxrelevantvariables(It.IsAny<bool[]>())).Callback((bool[] r) => relevant = r);
         Assert.True(call.ElementCall(element, Mock.Of<IVisualisationIEC>(), update.Object, null));

         // Tag 1 of the request carries the application name as ASCII.
         _requestTags[1].Verify(w => w.Write("App", System.Text.Encoding.ASCII));
         _requestTags[3].Verify(w => w.Write(4000000L));
         _requestTags[3].Verify(w => w.Write(7000000L));
         _requestTags[3].Verify(w => w.Write(200));
         _requestTags[4].Verify(w => w.Write((byte)2));
         Assert.Equal(new[] { true, true }, relevant);
         _plotData[0].Verify(d => d.AddSample(5000L, 1.5f, null));
         _plotData[0].Verify(d => d.AddSample(6000L, 3.5f, null));
         _plotData[1].Verify(d => d.AddSample(5000L, 2.5f, null));
         _plotData[1].Verify(d => d.AddSample(6000L, 4.5f, null));
         // The whole update takes one request, command 132.
         Assert.Equal(new[] { 132 }, _commands);
      }

      /// <summary>When the device has too little memory for the samples asked for, the storage client asks again for
      /// half as many, and the element shows the buffer overflow error.</summary>
      [Fact]
      public void TooLittleMemoryOnTheDeviceAsksForHalfTheSamples()
      {
         IComplexElementCall call = CreateOnlineCall();
         Mock<IVisuStructElementCallParamTrace9> init = CallParams(0, out IVisualElementIEC element);
         Assert.True(call.ElementCall(element, Mock.Of<IVisualisationIEC>(), init.Object, null));
         // The first reply carries only tag 1 with the value 8195, which the element later shows
         // as its error state.
         _replies.Enqueue(Reply(Tag(1, r => r.Setup(t => t.ReadUShort()).Returns(8195))));

         Assert.True(call.ElementCall(element, Mock.Of<IVisualisationIEC>(), CallParams(1, out _).Object, null));

         // Two requests are sent: the first asks for 200 samples and the repeat asks for half,
         // 100.
         Assert.Equal(2, _timeRanges.Count);
         _timeRanges[0].Verify(w => w.Write(200));
         _timeRanges[1].Verify(w => w.Write(100));
         // The repeat gets the default reply, and its samples reach the plot data.
         _plotData[0].Verify(d => d.AddSample(5000L, 1.5f, null));
         var access = Mock.Get((IVisualElementIECGenericAccess)element);
         access.Verify(a => a.SetErrorState(8195));
         access.Verify(a => a.SetErrorText(StringsVisuElementImplementationExtensions.TrendComminucationBufferOverflow_Error));
      }

      /// <summary>The range of the stored samples (call type 13) is asked for (command 131) and handed to the call
      /// structure: the first and last timestamp and the packet's start time.</summary>
      [Fact]
      public void TheStoredRangeIsHandedToTheCallStructure()
      {
         IComplexElementCall call = CreateOnlineCall();
         Mock<IVisuStructElementCallParamTrace9> init = CallParams(0, out IVisualElementIEC element);
         Assert.True(call.ElementCall(element, Mock.Of<IVisualisationIEC>(), init.Object, null));
         // Tag 2 reads three longs in turn: first timestamp 1000, last timestamp 9000, packet
         // start time 500.
         _replies.Enqueue(Reply(Tag(2, r => r.SetupSequence(t => t.ReadLong()).Returns(1000L).Returns(9000L).Returns(500L))));

         Mock<IVisuStructElementCallParamTrace9> range = CallParams(13, out _);
         Assert.True(call.ElementCall(element, Mock.Of<IVisualisationIEC>(), range.Object, null));

         Assert.Equal(new[] { 131 }, _commands);
         // Tag 2 of the range request carries a string in ASCII.
         _requestTags[2].Verify(w => w.Write(It.IsAny<string>(), System.Text.Encoding.ASCII));
         range.Verify(p => p.Set_litimestampfrom(1000L));
         range.Verify(p => p.Set_litimestampto(9000L));
         range.Verify(p => p.Set_liabspacketstarttime(500L));
      }
   

      /// <summary>The value query (call type 11) at a time later than every stored sample answers each variable's last
      /// sample, and reads no sample past the last one.</summary>
      [Fact]
      public void AValueQueryAfterTheLastSampleAnswersTheLastSamples()
      {
         IComplexElementCall call = CreateOnlineCall();
         Mock<IVisuStructElementCallParamTrace9> init = CallParams(0, out IVisualElementIEC element);
         Assert.True(call.ElementCall(element, Mock.Of<IVisualisationIEC>(), init.Object, null));
         // Two samples at 5000 and 6000 per variable, which is the same data the default reply
         // decodes to.
         long[] timestamps = { 5000L, 6000L };
         float[][] samples = { new[] { 1.5f, 3.5f }, new[] { 2.5f, 4.5f } };
         for (int v = 0; v < _plotData.Count; v++)
         {
            float[] values = samples[v];
            _plotData[v].As<IPlotData>().Setup(d => d.GetCount(It.IsAny<IGlobalContext>())).Returns(timestamps.Length);
            // An index past 1 would throw from the array, so the test passing also shows no read
            // past the last sample.
            _plotData[v].Setup(d => d.GetDataPointX(It.IsAny<int>(), It.IsAny<IGlobalContext>())).Returns((int i, IGlobalContext gc) => timestamps[i]);
            _plotData[v].Setup(d => d.GetDataPointY(It.IsAny<int>(), It.IsAny<IGlobalContext>())).Returns((int i, IGlobalContext gc) => values[i]);
         }

         Mock<IVisuStructElementCallParamTrace9> query = CallParams(11, out _);
         // 9000 is later than both samples, so each variable answers its last value: 3.5 and 4.5.
         query.Setup(p => p.Get_litimestamp()).Returns(9000L);
         float[] answer = null;
         query.Setup(p => p.Set_parvalues(It.IsAny<float[]>())).Callback((float[] a) => answer = a);
         Assert.True(call.ElementCall(element, Mock.Of<IVisualisationIEC>(), query.Object, null));

         Assert.Equal(new[] { 3.5f, 4.5f }, answer);
      }
   }
}
