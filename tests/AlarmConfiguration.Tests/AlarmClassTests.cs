using System;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.XmlArchive;
using Xunit;

namespace AlarmConfiguration.Tests
{
   public class AlarmClassTests
   {
      private static readonly Guid AlarmClassTypeGuid = new Guid("{B8B46F61-C7C1-4259-87E4-26FE674798F9}");
      private static readonly Guid NotificationActionFactoryTypeGuid = new Guid("{A8EA5042-02A0-4953-8709-91E7BF1B297E}");
      private static readonly Guid NotifiableFactoryTypeGuid = new Guid("{9A525753-9044-4495-96C0-D18F11279AE1}");

      static AlarmClassTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(AlarmClassTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static T SavedAndReadBack<T>(T obj) where T : IArchivable
      {
         var stream = new MemoryStream();
         IArchiveWriter writer = new XmlArchiveWriter();
         writer.Initialize(stream, Encoding.UTF8);
         writer.Save(obj);
         stream.Position = 0;
         IArchiveReader reader = new XmlArchiveReader();
         reader.Initialize(stream);
         return (T)reader.Load();
      }

      /// <summary>
      /// The host creates an alarm class by its type guid; configured to be acknowledged and returned, with a
      /// priority, archiving and a notification action that sets a variable when the alarm comes, it is saved with
      /// the project and read back with all of it.
      /// </summary>
      [Fact]
      public void TheHostCreatesAnAlarmClassWhoseConfigurationIsSavedAndReadBack()
      {
         var alarmClass = Assert.IsAssignableFrom<IAlarmClassObject>(ComponentManager.Singleton.CreateInstance(AlarmClassTypeGuid));
         alarmClass.AcknowledgeMethod = AcknowledgeMethod.REP_ACK;
         alarmClass.Priority = 7;
         alarmClass.Archiving = true;

         var actionFactory = (IAlarmNotificationActionFactory)ComponentManager.Singleton.CreateInstance(NotificationActionFactoryTypeGuid);
         var notifiableFactory = (IAlarmNotifiableFactory)ComponentManager.Singleton.CreateInstance(NotifiableFactoryTypeGuid);
         IAlarmNotificationAction action = actionFactory.CreateInstance(alarmClass.AcknowledgeMethod);
         var setLamp = notifiableFactory.SupportedInstances.OfType<IVariableNotifiable>().Single();
         setLamp.LValue = "PLC_PRG.bLamp";
         setLamp.RValue = "TRUE";
         action.Executable = setLamp;
         action.AddRelevantTransition(AlarmStateTransition.Activate);
         alarmClass.AddNotificationAction(action);

         var readBack = (IAlarmClassObject)SavedAndReadBack((IArchivable)alarmClass);

         Assert.Equal(AcknowledgeMethod.REP_ACK, readBack.AcknowledgeMethod);
         Assert.Equal(7, readBack.Priority);
         Assert.True(readBack.Archiving);
         IAlarmNotificationAction readAction = Assert.Single(readBack.NotificationActions);
         Assert.True(readAction.IsRelevantTransition(AlarmStateTransition.Activate));
         var readLamp = Assert.IsAssignableFrom<IVariableNotifiable>(readAction.Executable);
         Assert.Equal("PLC_PRG.bLamp", readLamp.LValue);
         Assert.Equal("TRUE", readLamp.RValue);
      }
         /// <summary>
      /// The alarm table of a group numbers its columns after the message columns it shows: with two message columns
      /// the delay, the variable and the latch variables move right by one, and a column tells which message or latch
      /// variable it shows (the cells of an alarm's messages and generated code are numbered by this table).
      /// </summary>
      [Fact]
      public void AlarmTableColumnsFollowTheMessageColumns()
      {
         var columns = (IAlarmColumnLookup2)ComponentManager.Singleton.CreateInstanceOf(typeof(IAlarmColumnLookup2));
         columns.Initialize(2, 2);

         Assert.Equal(7, columns.GetColumnIndex(AlarmProperty.MinPendingTime));
         Assert.Equal(9, columns.GetColumnIndex(AlarmProperty.LatchVariable1));
         Assert.Equal(AlarmProperty.LatchVariable2, columns.GetProperty(10));
         Assert.Equal(AlarmProperty.Message, columns.GetProperty(5));
         Assert.True(columns.IsMessageColumn(6, out int iMessage));
         Assert.Equal(2, iMessage);
         Assert.True(columns.IsLatchVariable(10, out int iLatch));
         Assert.Equal(2, iLatch);
         Assert.False(columns.IsLatchVariable(7, out iLatch));
      }
   }
}
