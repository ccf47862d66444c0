using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace AlarmConfiguration.Tests
{
   /// <summary>The alarm instance service (019): the alarms of function block instances, each raised by an alarm group template.</summary>
   public class AlarmInstanceTests
   {
      private static readonly Guid AlarmInstanceServiceTypeGuid = new Guid("{E55151BF-1308-479D-A86E-34E57AD46FF6}");
      private static readonly Guid AlarmGroupTemplateFactoryTypeGuid = new Guid("{416A1302-2C9E-40A2-8B9E-6A1D5ADDB6E8}");
      private static readonly Guid AlarmTypeGuid = new Guid("{24DB3D30-991E-4330-9002-3D2815BBA445}");

      static AlarmInstanceTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(AlarmInstanceTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      private static IAlarmConfigurationObject3 ReadConfiguration(int nProject, Guid gdConfiguration) =>
         (IAlarmConfigurationObject3)ObjectMgr.GetObjectToRead(nProject, gdConfiguration).Object;

      /// <summary>
      /// A project with an application, its alarm configuration (with an alarm group) and the application's alarm
      /// group template MotorAlarms, whose one alarm has the given latch variables beside the two every alarm has;
      /// the instance PLC_PRG.fbMotor of the template as a caller found it.
      /// </summary>
      private static IAlarmInstanceData2 CreateTemplateInstance(int nAddedLatchVariables, out int nProject, out Guid gdConfiguration)
      {
         Guid gdGroup = AlarmEditorsTests.CreateAlarmGroup(out nProject, out Guid gdClass);
         gdConfiguration = ObjectMgr.GetMetaObjectStub(nProject, gdGroup).ParentObjectGuid;
         Guid gdApplication = ObjectMgr.GetMetaObjectStub(nProject, gdConfiguration).ParentObjectGuid;
         var template = (IAlarmGroupObject)((IObjectFactory)ComponentManager.Singleton.CreateInstance(AlarmGroupTemplateFactoryTypeGuid)).Create();
         var alarm = (IAlarm3)ComponentManager.Singleton.CreateInstance(AlarmTypeGuid);
         alarm.ID = "1";
         for (int i = 0; i < nAddedLatchVariables; i++)
            alarm.AddLatchVariable();
         template.AddAlarm(alarm);
         Guid gdTemplate = ObjectMgr.AddObject(nProject, gdApplication, Guid.NewGuid(), (IObject)template, "MotorAlarms", -1);
         int nTemplateProject = nProject;
         return Moq.Mock.Of<IAlarmInstanceData2>(d => d.InstancePath == "PLC_PRG.fbMotor" && d.Create
            && d.AlarmGroupTemplate == ObjectMgr.GetMetaObjectStub(nTemplateProject, gdTemplate) && d.AlarmGroupTemplateBaseDefinition == new List<IMetaObjectStub>());
      }

      private static Dictionary<string, IAlarmInstanceData> Instances(params IAlarmInstanceData[] found) => found.ToDictionary(d => d.InstancePath);

      private static IAlarmInstanceService2 Service => (IAlarmInstanceService2)ComponentManager.Singleton.CreateInstance(AlarmInstanceServiceTypeGuid);

      /// <summary>
      /// The instances a caller found (as the alarm manager editor hands on those of the temporary storage) come into
      /// the alarm configuration: each instance of the application's alarm group template under its variable, in the
      /// alarm group that the service adds for instances; an instance no longer found goes again.
      /// </summary>
      [Fact]
      public void TheServiceAddsTheInstancesOfAnAlarmGroupTemplateToTheConfiguration()
      {
         IAlarmInstanceData2 motor = CreateTemplateInstance(0, out int nProject, out Guid gdConfiguration);

         Service.UpdateAlarmInstance(nProject, gdConfiguration, Instances(motor), EInstanceAlarmOptions.None);

         IAlarmInstance instance = Assert.Single(ReadConfiguration(nProject, gdConfiguration).AlarmInstanceManager.AlarmInstances);
         Assert.Equal("PLC_PRG.fbMotor", instance.VariableInstance);
         Assert.Contains(ObjectMgr.GetMetaObjectStub(nProject, gdConfiguration).SubObjectGuids, g => ObjectMgr.GetMetaObjectStub(nProject, g).Name == "AlarmGroupInstance");

         Service.UpdateAlarmInstance(nProject, gdConfiguration, Instances(), EInstanceAlarmOptions.None);

         Assert.Empty(ReadConfiguration(nProject, gdConfiguration).AlarmInstanceManager.AlarmInstances);
      }

      /// <summary>
      /// A template whose alarms need more latch variables than the configuration's instances have: with leave to
      /// change it silently, the configuration's maximum is raised to what the template needs (the two every alarm has
      /// and its own third one).
      /// </summary>
      [Fact]
      public void ATemplateNeedingMoreLatchVariablesRaisesTheConfigurationsMaximum()
      {
         IAlarmInstanceData2 motor = CreateTemplateInstance(1, out int nProject, out Guid gdConfiguration);

         Service.UpdateAlarmInstance(nProject, gdConfiguration, Instances(motor), EInstanceAlarmOptions.SilentLatchVarChange);

         IAlarmInstanceManager instances = ReadConfiguration(nProject, gdConfiguration).AlarmInstanceManager;
         Assert.Equal("PLC_PRG.fbMotor", Assert.Single(instances.AlarmInstances).VariableInstance);
         Assert.Equal(3, instances.MaximumNumberOfLatchVariables);
      }
   }
}
