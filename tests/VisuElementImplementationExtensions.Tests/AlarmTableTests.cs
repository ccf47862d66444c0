using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using Moq;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions.AlarmTable;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuElementImplementationExtensions;
using Common = PELTELOR.ElreVia.VisuElementImplementationExtensions.Common;
using Xunit;

namespace VisuElementImplementationExtensions.Tests
{
   /// <summary>
   /// The alarm table's complex element call as the web visualization's XML generator uses it: the component manager
   /// creates it by the type guid the element's attribute names, and it hands out the expressions the alarms of the
   /// element's filter (its alarm groups, alarm classes and priority range) need online. The alarm configuration is made
   /// for the test; the alarm table delegate (663's, out for now) and the alarm manager toolkit behind the call's service
   /// locator are doubles.
   /// </summary>
   public class AlarmTableTests
   {
      private static Mock<IAlarm> Alarm(IAlarmClassObject alarmClass, string stExpression, string stLatchVariable1 = null)
      {
         var alarm = new Mock<IAlarm>();
         alarm.Setup(a => a.GetAlarmClass(It.IsAny<int>())).Returns(alarmClass);
         if (stExpression != null)
         {
            alarm.SetupGet(a => a.ObservationType).Returns(Mock.Of<IExpressionObservation>(o => o.Expression == stExpression));
         }
         alarm.SetupGet(a => a.LatchVariable1).Returns(stLatchVariable1);
         return alarm;
      }

      private static IAlarmClassObject AlarmClass(string stName, byte priority)
      {
         var alarmClass = new Mock<IAlarmClassObject>();
         alarmClass.SetupGet(c => c.MetaObject).Returns(Mock.Of<IMetaObject>(m => m.Name == stName));
         alarmClass.SetupGet(c => c.Priority).Returns(priority);
         return alarmClass.Object;
      }

      /// <summary>Only alarms of the selected classes whose priority lies in the element's range (both bounds
      /// included) give their observed expression and latch variables.</summary>
      [Fact]
      public void GivesTheExpressionsOfTheAlarmsInTheElementsFilter()
      {
         IAlarmClassObject error = AlarmClass("Error", 5), warning = AlarmClass("Warning", 5), info = AlarmClass("Error", 20);
         var group = new Mock<IAlarmGroupObject>();
         group.SetupGet(g => g.InternalID).Returns(1u);
         group.SetupGet(g => g.Alarms).Returns(new[]
         {
            Alarm(error, "PLC_PRG.xOverTemperature", "PLC_PRG.rTemperature").Object,
            Alarm(warning, "PLC_PRG.xWarning").Object,
            Alarm(info, "PLC_PRG.xOutOfRange").Object,
            Alarm(AlarmClass("Error", 10), "PLC_PRG.xAtUpperBound").Object,
         });

         IMetaObjectStub application = Mock.Of<IMetaObjectStub>();
         var tableDelegate = new Mock<IAlarmTableComplexElementDelegate>();
         tableDelegate.Setup(d => d.GetAlarmGroups()).Returns("Temperatures");
         tableDelegate.Setup(d => d.GetAlarmClasses()).Returns("Error");
         tableDelegate.Setup(d => d.GetPriorityFrom()).Returns(0);
         tableDelegate.Setup(d => d.GetPriorityTo()).Returns(10);
         tableDelegate.Setup(d => d.GetApplication(It.IsAny<Guid>(), 7)).Returns(application);

         IAlarmGroupObject[] groups = { group.Object };
         IAlarmClassObject[] classes = { error };
         bool bAll = false;
         var toolkit = new Mock<IAlarmManagerToolkit>();
         toolkit.Setup(t => t.DetermineAlarmGroups("Temperatures", application, out groups, out bAll)).Returns((string)null);
         toolkit.Setup(t => t.DetermineAlarmClasses("Error", application, out classes, out bAll)).Returns((string)null);
         toolkit.Setup(t => t.GetGeneratedArrayName(group.Object)).Returns("Temperatures_Array");
         SetHostServices(toolkit.Object, tableDelegate.Object);

         var call = (IWebVisuXmlGeneratorHelper)ComponentManager.Singleton.CreateInstance(new Guid("{53BEDEE5-32E6-4127-837A-89C02350C914}"));
         var errors = new List<string>();
         ICollection<string> expressions = call.GetAdditionalExpressions(Mock.Of<IVisualElem>(), Guid.NewGuid(), 7, errors);

         Assert.Equal(new[] { "PLC_PRG.xOverTemperature", "PLC_PRG.rTemperature", "PLC_PRG.xAtUpperBound" }, expressions);
         Assert.Empty(errors);
         tableDelegate.Verify(d => d.Initialize(It.IsAny<IVisualElem>()), Times.Once());
      }

      private readonly Dictionary<int, Mock<IDataNodeWriter>> _requestTags = new Dictionary<int, Mock<IDataNodeWriter>>();
      private readonly Mock<IVisuMessageManager> _messages = new Mock<IVisuMessageManager>();

      /// <summary>The alarm manager's service client, created by its type guid, set up for an application whose alarm
      /// storage (service 0x81 of the alarm manager's command group) answers with the given reply tags.</summary>
      private IAlarmManagerServiceClient2 CreateServiceClient(params IServiceTagReader[] replyTags)
      {
         IMetaObjectStub application = Mock.Of<IMetaObjectStub>(m => m.Name == "App" && m.ObjectGuid == Guid.NewGuid());
         var tableDelegate = new Mock<IAlarmTableComplexElementDelegate>();
         tableDelegate.Setup(d => d.GetAlarmGroups()).Returns("Temperatures,Pressures");
         tableDelegate.Setup(d => d.GetAlarmClasses()).Returns("__All");
         tableDelegate.Setup(d => d.GetPriorityFrom()).Returns(2);
         tableDelegate.Setup(d => d.GetPriorityTo()).Returns(255);

         IAlarmGroupObject[] groups = { Mock.Of<IAlarmGroupObject>(g => g.InternalID == 3u), Mock.Of<IAlarmGroupObject>(g => g.InternalID == 8u) };
         IAlarmClassObject[] classes = null;
         bool bNotAll = false, bAll = true;
         var toolkit = new Mock<IAlarmManagerToolkit>();
         toolkit.Setup(t => t.DetermineAlarmGroups("Temperatures,Pressures", application, out groups, out bNotAll)).Returns((string)null);
         toolkit.Setup(t => t.DetermineAlarmClasses("__All", application, out classes, out bAll)).Returns((string)null);
         SetHostServices(toolkit.Object, tableDelegate.Object);

         var request = new Mock<ITaggedServiceWriter>();
         request.Setup(w => w.AddDataTag(It.IsAny<int>(), It.IsAny<ContentAlignment>())).Returns((int nTagId, ContentAlignment align) =>
         {
            _requestTags[nTagId] = new Mock<IDataNodeWriter>();
            return _requestTags[nTagId].Object;
         });
         var reply = new Mock<IServiceReader>();
         reply.Setup(r => r.GetEnumerator()).Returns(() => Enumerator(replyTags));
         var device = new Mock<IOnlineDevice>();
         device.Setup(d => d.CreateService(0x0018, 0x0081)).Returns(request.Object);
         device.Setup(d => d.ExecuteService(request.Object)).Returns(reply.Object);

         var client = (IAlarmManagerServiceClient2)ComponentManager.Singleton.CreateInstance(new Guid("{AEB31D26-0885-4732-B22B-8A700E111015}"));
         client.Initialize(device.Object, tableDelegate.Object, toolkit.Object, application, _messages.Object);
         return client;
      }

      private static IServiceTagEnumerator Enumerator(IServiceTagReader[] tags)
      {
         int n = -1;
         var enumerator = new Mock<IServiceTagEnumerator>();
         enumerator.Setup(e => e.MoveNext()).Returns(() => ++n < tags.Length);
         enumerator.SetupGet(e => e.Current).Returns(() => tags[n]);
         return enumerator.Object;
      }

      /// <summary>The count of the alarm storage's rows is asked for with the element's filter (the application, the
      /// selected groups' internal ids and the priority range; no class tag when all classes are selected) and read
      /// after the reply's return code; the data block gets it as its total.</summary>
      [Fact]
      public void CountsTheStoredAlarmsOfTheElementsFilter()
      {
         var returnCodeAndCount = new Mock<IServiceTagReader>();
         returnCodeAndCount.SetupGet(t => t.TagId).Returns(0x0001);
         returnCodeAndCount.Setup(t => t.ReadUShort()).Returns(0);
         returnCodeAndCount.Setup(t => t.ReadUInt()).Returns(42u);
         IAlarmManagerServiceClient2 client = CreateServiceClient(returnCodeAndCount.Object);
         var dataBlock = new Mock<IAlarmDataBlock2>();

         Assert.Equal(42, client.GetCount(dataBlock.Object, null));

         dataBlock.Verify(b => b.SetTotalCountRows(42, null));
         Assert.Equal(new[] { 0x0001, 0x0002, 0x0004 }, _requestTags.Keys);
         _requestTags[0x0001].Verify(w => w.Write("App", System.Text.Encoding.ASCII));
         _requestTags[0x0002].Verify(w => w.Write(2));
         _requestTags[0x0002].Verify(w => w.Write(3u));
         _requestTags[0x0002].Verify(w => w.Write(8u));
         _requestTags[0x0004].Verify(w => w.Write((byte)2));
         _requestTags[0x0004].Verify(w => w.Write((byte)255));
      }

      /// <summary>A reply without a return code is reported and counts no rows; a return code other than ok (a buffer
      /// overflow) is reported, and the count that follows it is still read.</summary>
      [Fact]
      public void ReportsAReplyWithoutOrWithAFailingReturnCode()
      {
         var dataBlock = new Mock<IAlarmDataBlock2>();
         Assert.Equal(0, CreateServiceClient().GetCount(dataBlock.Object, null));
         dataBlock.Verify(b => b.SetTotalCountRows(0, null));
         _messages.Verify(m => m.AddError(StringsVisuElementImplementationExtensions.NoServiceResponse_Error, 0));

         var overflow = new Mock<IServiceTagReader>();
         overflow.SetupGet(t => t.TagId).Returns(0x0001);
         overflow.Setup(t => t.ReadUShort()).Returns(2);
         overflow.Setup(t => t.ReadUInt()).Returns(7u);
         Assert.Equal(7, CreateServiceClient(overflow.Object).GetCount(dataBlock.Object, null));
         _messages.Verify(m => m.AddError(StringsVisuElementImplementationExtensions.ReturnCodeBufferOverflow_Error, 0));
      }

      /// <summary>The alarm banner with the filter criterion "most important": once its alarms are registered (call type
      /// 0), an active alarm is watched from the first "get active alarms" call on and shown from the next; of the
      /// active alarms of the element's filter only those of the most important priority (the lowest number) are
      /// handed to the data block.</summary>
      [Fact]
      public void TheBannerShowsTheMostImportantActiveAlarms()
      {
         var group = new Mock<IAlarmGroupObject>();
         group.SetupGet(g => g.InternalID).Returns(1u);
         group.SetupGet(g => g.MetaObject).Returns(Mock.Of<IMetaObject>(m => m.Name == "Temperatures"));
         group.SetupGet(g => g.Alarms).Returns(new[]
         {
            Alarm(AlarmClass("Error", 5), null).Object,
            Alarm(AlarmClass("Error", 2), null).Object,
            Alarm(AlarmClass("Error", 2), null).Object,
            Alarm(AlarmClass("Error", 1), null).Object,
         });
         IMetaObjectStub application = Mock.Of<IMetaObjectStub>();
         var tableDelegate = new Mock<IAlarmTableComplexElementDelegate>();
         tableDelegate.Setup(d => d.GetAlarmGroups()).Returns("Temperatures");
         tableDelegate.Setup(d => d.GetAlarmClasses()).Returns("Error");
         tableDelegate.Setup(d => d.GetPriorityTo()).Returns(255);
         tableDelegate.Setup(d => d.GetFilterCriterion()).Returns("MostImportant");
         tableDelegate.Setup(d => d.GetApplication(It.IsAny<Guid>(), It.IsAny<int>())).Returns(application);
         IAlarmGroupObject[] groups = { group.Object };
         IAlarmClassObject[] classes = null;
         bool bAll = true;
         var toolkit = new Mock<IAlarmManagerToolkit>();
         toolkit.Setup(t => t.DetermineAlarmGroups("Temperatures", application, out groups, out bAll)).Returns((string)null);
         toolkit.Setup(t => t.DetermineAlarmClasses("Error", application, out classes, out bAll)).Returns((string)null);
         toolkit.Setup(t => t.GetGeneratedArrayName(group.Object)).Returns("Temperatures_Array");
         SetHostServices(toolkit.Object, tableDelegate.Object);

         // The alarms 0 to 2 are active (state 2), the alarm 3 (the most important class) is not.
         var onlineManager = new Mock<IVisuOnlineManagerInitialized>();
         onlineManager.As<IVisuOnlineManager>()
            .Setup(m => m.RegisterVariable(It.IsAny<IVisualElementIEC>(), It.IsAny<string>(), It.IsAny<IGlobalContext>()))
            .Returns((IVisualElementIEC owner, string stPath, IGlobalContext context) =>
            {
               var variable = new Mock<IVisuOnlineVariable>();
               variable.Setup(v => v.IsGood(It.IsAny<IGlobalContext>())).Returns(true);
               variable.Setup(v => v.GetValueAsDouble(It.IsAny<IGlobalContext>())).Returns(stPath.EndsWith("m_eState") && !stPath.Contains("[3]") ? 2 : 0);
               variable.Setup(v => v.GetValue(It.IsAny<IGlobalContext>())).Returns(0L);
               return variable.Object;
            });
         // The generated data block is one of the generated code's objects (a setter provider).
         var dataBlock = new Mock<IAlarmDataBlock2>();
         dataBlock.As<IGenericSetterProvider>();
         var initParams = new Mock<IComplexElementCallInitializeParameters> { DefaultValue = DefaultValue.Mock };
         initParams.SetupGet(p => p.VisuOnlineManager).Returns(onlineManager.Object);
         initParams.SetupGet(p => p.VisuMessageManager).Returns(_messages.Object);
         Mock.Get(initParams.Object.AssemblyObjectFactory).Setup(f => f.CreateInstance("VisuFbActiveAlarmsDataBlock", It.IsAny<IGlobalContext>())).Returns((IGenericSetterProvider)dataBlock.Object);
         Mock.Get(initParams.Object.EnumValueLookup).Setup(l => l.GetEnumValue("VisuEnumAlarmBannerFilterCriterion", "MostImportant")).Returns((short)0);

         var banner = (IComplexElementCall)ComponentManager.Singleton.CreateInstance(new Guid("{B20D3CC9-0D3D-4217-B39A-96F918787CD1}"));
         ((IComplexElementCallInitialized)banner).Initialize(initParams.Object);
         Assert.True(banner.ElementCall(null, null, CallParam(0).Object, null));
         banner.ElementCall(null, null, CallParam(1).Object, null);
         dataBlock.Verify(b => b.SetCountRows(0, null));

         IAlarmMetaObjectStub[] shown = null;
         dataBlock.Setup(b => b.SetActiveAlarms(It.IsAny<IAlarmMetaObjectStub[]>(), null)).Callback((IAlarmMetaObjectStub[] rows, IGlobalContext context) => shown = rows);
         var get = CallParam(1);
         banner.ElementCall(null, null, get.Object, null);

         dataBlock.Verify(b => b.SetCountRows(2, null));
         Assert.Equal(new long[] { 1, 2 }, Array.ConvertAll(shown, row => row.GetID(null)).OrderBy(id => id));
         get.Verify(p => p.Set_alarmdatablock(dataBlock.Object));
      }

      private static Mock<IVisuStructAlarmTableElementCallParam3> CallParam(short iCallType)
      {
         var param = new Mock<IVisuStructAlarmTableElementCallParam3>();
         param.Setup(p => p.Get_icalltype()).Returns(iCallType);
         return param;
      }

      /// <summary>The toolkit and delegate the call's service locator hands out, set in its dependency bag (the
      /// language model has no compile context for the application here).</summary>
      private static void SetHostServices(IAlarmManagerToolkit toolkit, IAlarmTableComplexElementDelegate tableDelegate)
      {
         Assembly assembly = typeof(Common).Assembly;
         Type bagType = assembly.GetType("PELTELOR.ElreVia.VisuElementImplementationExtensions.DependencyBag");
         object bag = FormatterServices.GetUninitializedObject(bagType);
         Set(bag, "AlarmMgrToolkitProvider", toolkit);
         Set(bag, "AlarmTableComplexElementDelegateProvider", tableDelegate);
         var languageModel = new Mock<ISharedSingleInstanceProvider<ILanguageModelManager22>>();
         languageModel.SetupGet(p => p.Value).Returns(Mock.Of<ILanguageModelManager22>());
         bagType.GetProperty("LanguageModelMgrProvider").GetSetMethod(true).Invoke(bag, new object[] { languageModel.Object });
         SetShared(bag, "OnlineExpressionInterpreterProvider", Mock.Of<IOnlineExpressionInterpreter>());
         SetShared<IOnlineManager>(bag, "OnlineMgrProvider", new Mock<IOnlineManager6> { DefaultValue = DefaultValue.Mock }.Object);
         SetShared(bag, "CompilerVersionMgrProvider", Mock.Of<ICompilerVersionManager6>());
         Set(bag, "AlarmMgrServiceClientProvider", Mock.Of<IAlarmManagerServiceClient2>());

         Type lazyType = typeof(Lazy<>).MakeGenericType(bagType);
         Delegate factory = Expression.Lambda(typeof(Func<>).MakeGenericType(bagType), Expression.Constant(bag, bagType)).Compile();
         assembly.GetType("PELTELOR.ElreVia.VisuElementImplementationExtensions.APEnvironment")
            .GetField("s_bag", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Activator.CreateInstance(lazyType, factory));
      }

      private static void SetShared<T>(object bag, string stProperty, T value)
      {
         var shared = new Mock<ISharedSingleInstanceProvider<T>>();
         shared.SetupGet(p => p.Value).Returns(value);
         bag.GetType().GetProperty(stProperty).GetSetMethod(true).Invoke(bag, new object[] { shared.Object });
      }

      private static void Set<T>(object bag, string stProperty, T value)
      {
         var single = new Mock<ISingleInstanceProvider<T>>();
         single.Setup(p => p.Create()).Returns(value);
         bag.GetType().GetProperty(stProperty).GetSetMethod(true).Invoke(bag, new object[] { single.Object });
      }
   }
}
