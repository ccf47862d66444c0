using System;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using Xunit;

namespace AlarmConfiguration.Tests
{
   /// <summary>A data-source alarm's observation (the data sources' own is in no part here) whose variable is not chosen yet.</summary>
   [TypeGuid("{6E1D2B70-3C55-4C8A-9C4B-1A2B3C4D5E06}")]
   [StorageVersion("3.4.3.0")]
   public class UnconfiguredDataSourceObservation : GenericObject2, IObservationType
   {
      public string Name => "DataSource";
      public string Details => throw new IncompleteConfigurationException(this);
      public ObservationType Type => ObservationType.DataSourceType;
      public IObservationType NewInstance => new UnconfiguredDataSourceObservation();
      public SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition) => new SearchableTextBlock[0];
      public string GetContentString(EditorPosition position) => string.Empty;
      public IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup) => null;
      public override object Clone() => new UnconfiguredDataSourceObservation();
   }

   public class AlarmConfigurationTests
   {
      private static readonly Guid AlarmStateGraphFactoryTypeGuid = new Guid("{C36504B4-199A-4042-B83A-0B400253C98A}");
      private static readonly Guid AlarmManagementMessageCategoryTypeGuid = new Guid("{41DB65B7-AAA7-484F-BB34-E7631996A6BB}");
      private static readonly Guid AlarmConfigurationFactoryTypeGuid = new Guid("{9648A4D4-B4EA-4911-BF8B-CB330FFEE21B}");
      private static readonly Guid RemoteAlarmsFactoryTypeGuid = new Guid("{44C78967-7768-4560-BB8A-3C2958ACF2DF}");
      private static readonly Guid SyncTextListProviderTypeGuid = new Guid("{F1359761-060E-45D9-9A29-820F12D5E23A}");
      private static readonly Guid StorageFactoryTypeGuid = new Guid("{788ACBC5-13A2-4365-90A8-B9757D27E5EE}");
      private static readonly Guid AlarmGroupFactoryTypeGuid = new Guid("{060F8799-F661-4043-8D59-FE05CD42AB6A}");
      private static readonly Guid AlarmTypeGuid = new Guid("{24DB3D30-991E-4330-9002-3D2815BBA445}");

      /// <summary>The plug-ins (this part and the parts it references) sit beside the tests.</summary>
      static AlarmConfigurationTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(AlarmConfigurationTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IEditorPositionCalculator2 CreateCalculator()
      {
         // The alarm editors and the objects' refactoring ask the component manager for the calculator by its contract.
         return (IEditorPositionCalculator2)ComponentManager.Singleton.CreateInstanceOf(typeof(IEditorPositionCalculator2));
      }

      /// <summary>
      /// A message on a cell of an alarm table carries an editor position that leads back to that cell: the table
      /// (subelement), its row (major and minor row, as a notification action's parameter rows are numbered) and
      /// its column.
      /// </summary>
      [Fact]
      public void EditorPositionOfATableCellLeadsBackToTheCell()
      {
         IEditorPositionCalculator2 calculator = CreateCalculator();
         int row = calculator.CombineRows(5, 3);

         EditorPosition position = calculator.CalculateEditorPosition(EmbeddedSubelement.AlarmNotificationActions, row, 7);

         Assert.True(calculator.DetermineEditorPosition(position, out EmbeddedSubelement table, out int major, out int minor, out byte column));
         Assert.Equal(EmbeddedSubelement.AlarmNotificationActions, table);
         Assert.Equal(5, major);
         Assert.Equal(3, minor);
         Assert.Equal(7, column);
         Assert.True(calculator.DetermineEditorPosition(position, out table, out int combined, out column));
         Assert.Equal(row, combined);
      }

      /// <summary>
      /// Rules the positions rest on: a row has at most 31 columns (the column has five bits), a position without a
      /// table (one of the object's own fields) names no cell, and the last column stays apart from the next row.
      /// </summary>
      [Fact]
      public void ColumnsBeyondTheRowAndPositionsWithoutATableNameNoCell()
      {
         IEditorPositionCalculator2 calculator = CreateCalculator();

         Assert.Throws<ArgumentException>(() => calculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, 1, 32));

         Assert.False(calculator.DetermineEditorPosition(EditorPosition.AlarmClassPriority, out EmbeddedSubelement table, out int row, out byte column));
         Assert.Equal(0xFF, column);

         EditorPosition last = calculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, 1, 31);
         EditorPosition next = calculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, 2, 0);
         Assert.NotEqual(last, next);
         Assert.True(calculator.DetermineEditorPosition(last, out table, out row, out column));
         Assert.Equal(1, row);
         Assert.Equal(31, column);
      }

      /// <summary>
      /// An alarm class's acknowledge method picks the state graph its alarms run through: with acknowledge, return
      /// and acknowledge an alarm goes idle, in alarm, acknowledged and gone-but-not-returned, and is acknowledged
      /// and returned; with acknowledge once it only comes and is acknowledged.
      /// </summary>
      [Fact]
      public void AcknowledgeMethodOfAnAlarmClassPicksItsStateGraph()
      {
         var factory = (IAlarmStateGraphFactory)ComponentManager.Singleton.CreateInstance(AlarmStateGraphFactoryTypeGuid);

         IAlarmStateGraph ackReturnAck = factory.CreateInstance(AcknowledgeMethod.ACK_REP_ACK);
         Assert.Equal(new[] { AlarmState.Idle, AlarmState.Alarm, AlarmState.SafeAlarm, AlarmState.SafeIdle }, ackReturnAck.States);
         Assert.Equal(new[] { AlarmStateTransition.TriggerOn, AlarmStateTransition.TriggerOff, AlarmStateTransition.Acknowledge, AlarmStateTransition.Return },
            ackReturnAck.Transitions);

         IAlarmStateGraph ackOnce = factory.CreateInstance(AcknowledgeMethod.ACK);
         Assert.DoesNotContain(AlarmStateTransition.Return, ackOnce.Transitions);
         Assert.Contains(AlarmStateTransition.Acknowledge, ackOnce.Transitions);

         // The acknowledge kinds of the other version have no graph of their own.
         Assert.Null(factory.CreateInstance(AcknowledgeMethod.Normal));
      }

      /// <summary>
      /// A remote alarms object the host creates, before any remote device is added, generates a function block whose
      /// per-device arrays have a valid bound (ARRAY [0..0]), not the empty range [0..-1] that no compiler takes.
      /// </summary>
      [Fact]
      public void ARemoteAlarmsObjectWithoutDevicesDeclaresValidArrays()
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         Guid gdDevice = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), Moq.Mock.Of<PELTELOR.ElreVia.DeviceObject.IDeviceObject>(), "Device", -1);
         Guid gdLogic = objectMgr.AddObject(nProject, gdDevice, Guid.NewGuid(), Moq.Mock.Of<PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject>(), "Plc Logic", -1);
         Guid gdApplication = objectMgr.AddObject(nProject, gdLogic, Guid.NewGuid(), Moq.Mock.Of<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(), "Application", -1);
         Guid gdConfiguration = objectMgr.AddObject(nProject, gdApplication, Guid.NewGuid(), Create(AlarmConfigurationFactoryTypeGuid), "AlarmConfiguration", -1);
         Guid gdRemote = objectMgr.AddObject(nProject, gdConfiguration, Guid.NewGuid(), Create(RemoteAlarmsFactoryTypeGuid), "Remote Alarms", -1);

         AlarmTestProjectManager.TestPrimaryProject = Moq.Mock.Of<PELTELOR.ElreVia.Core.IProject>(project => project.Handle == nProject);
         try
         {
            string stLanguageModel = ((ILanguageModelProvider)objectMgr.GetObjectToRead(nProject, gdRemote).Object).GetLanguageModel();

            Assert.Contains("gen_ArrAppName : ARRAY [0..0] OF STRING;", stLanguageModel);
            Assert.DoesNotContain("[0..-1]", stLanguageModel);
         }
         finally
         {
            AlarmTestProjectManager.TestPrimaryProject = null;
         }
      }

      /// <summary>
      /// An alarm group with an alarm storage and a data-source alarm whose variable is not configured yet: its code
      /// is still generated, with a precompile error at the alarm instead of the generation failing.
      /// </summary>
      [Fact]
      public void AnIncompleteDataSourceAlarmOfAGroupWithAStorageBecomesAPrecompileError()
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         Guid gdDevice = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), Moq.Mock.Of<PELTELOR.ElreVia.DeviceObject.IDeviceObject>(), "Device", -1);
         Guid gdLogic = objectMgr.AddObject(nProject, gdDevice, Guid.NewGuid(), Moq.Mock.Of<PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject>(), "Plc Logic", -1);
         Guid gdApplication = objectMgr.AddObject(nProject, gdLogic, Guid.NewGuid(), Moq.Mock.Of<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(), "Application", -1);
         Guid gdConfiguration = objectMgr.AddObject(nProject, gdApplication, Guid.NewGuid(), Create(AlarmConfigurationFactoryTypeGuid), "AlarmConfiguration", -1);
         Guid gdStorage = objectMgr.AddObject(nProject, gdConfiguration, Guid.NewGuid(), Create(StorageFactoryTypeGuid), "Storage", -1);
         var group = (IAlarmGroupObject)Create(AlarmGroupFactoryTypeGuid);
         group.SetAlarmStorage((IAlarmStorageObject)objectMgr.GetObjectToRead(nProject, gdStorage).Object);
         var alarm = (IAlarm)ComponentManager.Singleton.CreateInstance(AlarmTypeGuid);
         alarm.ID = "2";
         alarm.ObservationType = new UnconfiguredDataSourceObservation();
         group.AddAlarm(alarm);
         Guid gdGroup = objectMgr.AddObject(nProject, gdConfiguration, Guid.NewGuid(), (IObject)group, "Motor", -1);

         AlarmTestProjectManager.TestPrimaryProject = Moq.Mock.Of<PELTELOR.ElreVia.Core.IProject>(project => project.Handle == nProject);
         try
         {
            string stLanguageModel = ((ILanguageModelProvider)objectMgr.GetObjectToRead(nProject, gdGroup).Object).GetLanguageModel();

            Assert.Contains("{error 'Incomplete alarm configuration error'}", stLanguageModel);
         }
         finally
         {
            AlarmTestProjectManager.TestPrimaryProject = null;
         }
      }

      private static IObject Create(Guid factoryTypeGuid) => ((IObjectFactory)ComponentManager.Singleton.CreateInstance(factoryTypeGuid)).Create();

      /// <summary>The message view lists the alarm configuration's checks under the category's own text.</summary>
      [Fact]
      public void AlarmManagementCategoryShowsItsText()
      {
         var category = (IMessageCategory)ComponentManager.Singleton.CreateInstance(AlarmManagementMessageCategoryTypeGuid);

         Assert.Equal("Alarm management", category.Text);
      }

      /// <summary>A message whose text holds braces, as a name or expression may, is added with its text as given.</summary>
      [Fact]
      public void AMessageWithBracesKeepsItsText()
      {
         var category = (IAlarmManagementMessageCategory)ComponentManager.Singleton.CreateInstance(AlarmManagementMessageCategoryTypeGuid);

         Assert.True(category.AddMessage("Text list 'Motor{1}' not found", 1, Guid.NewGuid(), EditorPosition.Undefined, Severity.Error));

         IMessage[] messages = ComponentManager.Singleton.GetSystemInstance<IMessageStorage3>().GetMessages((IMessageCategory)category);
         Assert.Contains("Text list 'Motor{1}' not found", messages.Select(message => message.Text));
      }

      /// <summary>
      /// The text lists downloaded with an application's alarm configuration skip an alarm group whose text list is
      /// gone from the project and still hold those of the other groups.
      /// </summary>
      [Fact]
      public void TheTextListDownloadSkipsAGroupWhoseTextListIsGone()
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         Guid gdGroup = AlarmEditorsTests.CreateAlarmGroup(out int nProject, out _);
         Guid gdConfiguration = objectMgr.GetMetaObjectStub(nProject, gdGroup).ParentObjectGuid;
         Guid gdApplication = objectMgr.GetMetaObjectStub(nProject, gdConfiguration).ParentObjectGuid;
         // As the group reports it when neither the guid nor the name of its text list is found.
         var orphan = new Moq.Mock<IAlarmGroupObject>();
         orphan.Setup(group => group.TextList).Throws(new TextListNotFoundException("Pump"));
         Guid gdOrphan = objectMgr.AddObject(nProject, gdConfiguration, Guid.NewGuid(), orphan.Object, "Pump", -1);
         orphan.Setup(group => group.MetaObject).Returns(objectMgr.GetObjectToRead(nProject, gdOrphan));
         AlarmTestProjectManager.TestPrimaryProject = Moq.Mock.Of<PELTELOR.ElreVia.Core.IProject>(project => project.Handle == nProject);
         try
         {
            var provider = (PELTELOR.ElreVia.Core.Online.ISyncOnlineFileProvider)ComponentManager.Singleton.CreateInstance(SyncTextListProviderTypeGuid);

            Assert.Equal(new[] { "motor.txt" }, provider.UpdateFileInformation(gdApplication).Select(file => file.Name));
         }
         finally
         {
            AlarmTestProjectManager.TestPrimaryProject = null;
         }
      }
   }
}
