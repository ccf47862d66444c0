using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using Moq;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuElementImplementationExtensions;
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
         alarm.SetupGet(a => a.ObservationType).Returns(Mock.Of<IExpressionObservation>(o => o.Expression == stExpression));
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

      /// <summary>The toolkit and delegate the call's service locator hands out, set in its dependency bag.</summary>
      private static void SetHostServices(IAlarmManagerToolkit toolkit, IAlarmTableComplexElementDelegate tableDelegate)
      {
         Assembly assembly = typeof(Common).Assembly;
         Type bagType = assembly.GetType("PELTELOR.ElreVia.VisuElementImplementationExtensions.DependencyBag");
         object bag = FormatterServices.GetUninitializedObject(bagType);
         Set(bag, "AlarmMgrToolkitProvider", toolkit);
         Set(bag, "AlarmTableComplexElementDelegateProvider", tableDelegate);

         Type lazyType = typeof(Lazy<>).MakeGenericType(bagType);
         Delegate factory = Expression.Lambda(typeof(Func<>).MakeGenericType(bagType), Expression.Constant(bag, bagType)).Compile();
         assembly.GetType("PELTELOR.ElreVia.VisuElementImplementationExtensions.APEnvironment")
            .GetField("s_bag", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Activator.CreateInstance(lazyType, factory));
      }

      private static void Set<T>(object bag, string stProperty, T value)
      {
         var single = new Mock<ISingleInstanceProvider<T>>();
         single.Setup(p => p.Create()).Returns(value);
         bag.GetType().GetProperty(stProperty).GetSetMethod(true).Invoke(bag, new object[] { single.Object });
      }
   }
}
