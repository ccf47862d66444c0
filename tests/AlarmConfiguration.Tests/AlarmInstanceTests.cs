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

      static AlarmInstanceTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(AlarmInstanceTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      private static IAlarmConfigurationObject3 ReadConfiguration(int nProject, Guid gdConfiguration) =>
         (IAlarmConfigurationObject3)ObjectMgr.GetObjectToRead(nProject, gdConfiguration).Object;

      /// <summary>
      /// The instances a caller found (as the alarm manager editor hands on those of the temporary storage) come into
      /// the alarm configuration: each instance of the application's alarm group template under its variable, in the
      /// alarm group that the service adds for instances; an instance no longer found goes again.
      /// </summary>
      [Fact]
      public void TheServiceAddsTheInstancesOfAnAlarmGroupTemplateToTheConfiguration()
      {
         Guid gdGroup = AlarmEditorsTests.CreateAlarmGroup(out int nProject, out Guid gdClass);
         Guid gdConfiguration = ObjectMgr.GetMetaObjectStub(nProject, gdGroup).ParentObjectGuid;
         Guid gdApplication = ObjectMgr.GetMetaObjectStub(nProject, gdConfiguration).ParentObjectGuid;
         IObject template = ((IObjectFactory)ComponentManager.Singleton.CreateInstance(AlarmGroupTemplateFactoryTypeGuid)).Create();
         Guid gdTemplate = ObjectMgr.AddObject(nProject, gdApplication, Guid.NewGuid(), template, "MotorAlarms", -1);
         var motor = Moq.Mock.Of<IAlarmInstanceData2>(d => d.InstancePath == "PLC_PRG.fbMotor" && d.Create
            && d.AlarmGroupTemplate == ObjectMgr.GetMetaObjectStub(nProject, gdTemplate) && d.AlarmGroupTemplateBaseDefinition == new List<IMetaObjectStub>());
         var service = (IAlarmInstanceService2)ComponentManager.Singleton.CreateInstance(AlarmInstanceServiceTypeGuid);

         service.UpdateAlarmInstance(nProject, gdConfiguration, new Dictionary<string, IAlarmInstanceData> { { "PLC_PRG.fbMotor", motor } }, EInstanceAlarmOptions.None);

         IAlarmInstance instance = Assert.Single(ReadConfiguration(nProject, gdConfiguration).AlarmInstanceManager.AlarmInstances);
         Assert.Equal("PLC_PRG.fbMotor", instance.VariableInstance);
         Assert.Contains(ObjectMgr.GetMetaObjectStub(nProject, gdConfiguration).SubObjectGuids, g => ObjectMgr.GetMetaObjectStub(nProject, g).Name == "AlarmGroupInstance");

         service.UpdateAlarmInstance(nProject, gdConfiguration, new Dictionary<string, IAlarmInstanceData>(), EInstanceAlarmOptions.None);

         Assert.Empty(ReadConfiguration(nProject, gdConfiguration).AlarmInstanceManager.AlarmInstances);
      }
   }
}
