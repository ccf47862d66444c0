using System;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.XmlArchive;
using Xunit;

namespace AlarmConfiguration.Tests
{
   public class AlarmClassTests
   {
      private static readonly Guid AlarmClassTypeGuid = new Guid("{B8B46F61-C7C1-4259-87E4-26FE674798F9}");
      private static readonly Guid NotificationActionFactoryTypeGuid = new Guid("{A8EA5042-02A0-4953-8709-91E7BF1B297E}");
      private static readonly Guid NotifiableFactoryTypeGuid = new Guid("{9A525753-9044-4495-96C0-D18F11279AE1}");
      private static readonly Guid StructureComponentAssignmentTypeGuid = new Guid("{38C7A059-8D24-4913-ADDD-2907D6EFBE6F}");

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

      private static IStructureComponentAssignment Row(string stComponent, string stValue)
      {
         var row = (IStructureComponentAssignment)ComponentManager.Singleton.CreateInstance(StructureComponentAssignmentTypeGuid);
         row.LValue = stComponent;
         row.RValue = stValue;
         return row;
      }

      /// <summary>
      /// Find and replace in an alarm class whose second notification action calls a function block with values in
      /// its parameter structure: the text found in a parameter row is read and replaced in that row.
      /// </summary>
      [Fact]
      public void FindAndReplaceReachAValueInTheParameterRowOfACallAction()
      {
         var alarmClass = (IAlarmClassObject)ComponentManager.Singleton.CreateInstance(AlarmClassTypeGuid);
         alarmClass.AcknowledgeMethod = AcknowledgeMethod.REP_ACK;
         var actionFactory = (IAlarmNotificationActionFactory)ComponentManager.Singleton.CreateInstance(NotificationActionFactoryTypeGuid);
         var notifiableFactory = (IAlarmNotifiableFactory)ComponentManager.Singleton.CreateInstance(NotifiableFactoryTypeGuid);
         IAlarmNotificationAction setLamp = actionFactory.CreateInstance(alarmClass.AcknowledgeMethod);
         var variable = notifiableFactory.SupportedInstances.OfType<IVariableNotifiable>().Single();
         variable.LValue = "PLC_PRG.bLamp";
         variable.RValue = "TRUE";
         setLamp.Executable = variable;
         alarmClass.AddNotificationAction(setLamp);
         IAlarmNotificationAction notify = actionFactory.CreateInstance(alarmClass.AcknowledgeMethod);
         var call = notifiableFactory.SupportedInstances.OfType<ICallNotifiable>().Single();
         call.FunctionblockInstance = "PLC_PRG.fbNotify";
         call.AdditionalParameterStructure = "ST_Info";
         call.StructureComponents = new[] { Row("iCount", "PLC_PRG.iCount"), Row("sText", "PLC_PRG.sMotor") };
         notify.Executable = call;
         alarmClass.AddNotificationAction(notify);
         var findReplace = (IFindReplace3)alarmClass;

         SearchableTextBlock block = findReplace.GetSearchableTextBlocks().Single(b => b.Text == "PLC_PRG.sMotor");
         long nPosition = block.PositionIds[0];
         int nLength = 0;
         Assert.Equal("PLC_PRG.sMotor", ((IObject)alarmClass).GetContentString(ref nPosition, ref nLength, false));
         findReplace.Replace2(PositionHelper.CombinePosition(block.PositionIds[0], 8), 6, "sPump");

         var replaced = (ICallNotifiable)alarmClass.NotificationActions[1].Executable;
         Assert.Equal(new[] { "PLC_PRG.iCount", "PLC_PRG.sPump" }, replaced.StructureComponents.Select(row => row.RValue));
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
