using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

namespace AlarmConfiguration.Tests
{
   /// <summary>The alarm configuration editors (part 018): the views the host opens on an alarm group, an alarm class and an alarm storage of an alarm configuration.</summary>
   public class AlarmEditorsTests
   {
      private static readonly Guid ViewFactoryTypeGuid = new Guid("{58585B75-F2B6-4350-BDB4-8AEE170633A0}");
      private static readonly Guid StorageViewFactoryTypeGuid = new Guid("{C8783216-8168-4630-8E9F-5F652EF672D8}");
      private static readonly Guid StorageFactoryTypeGuid = new Guid("{788ACBC5-13A2-4365-90A8-B9757D27E5EE}");
      private static readonly Guid ClassViewFactoryTypeGuid = new Guid("{A6E13154-5D75-4260-B649-C6CA0E67203D}");
      private static readonly Guid AlarmConfigurationFactoryTypeGuid = new Guid("{9648A4D4-B4EA-4911-BF8B-CB330FFEE21B}");
      private static readonly Guid AlarmGroupFactoryTypeGuid = new Guid("{060F8799-F661-4043-8D59-FE05CD42AB6A}");
      private static readonly Guid AlarmClassFactoryTypeGuid = new Guid("{F479A5CE-C1B3-42c5-8B3A-2248ABFBED0E}");
      private static readonly Guid AlarmTypeGuid = new Guid("{24DB3D30-991E-4330-9002-3D2815BBA445}");
      private static readonly Guid TextListFactoryTypeGuid = new Guid("{7A60005B-E690-45b3-8ACA-CD15950A3E73}");
      private static readonly Guid DigitalObservationTypeGuid = new Guid("{49b5b622-1e6e-4135-86f1-cbdaed25643c}");

      static AlarmEditorsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(AlarmEditorsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>As the host's add-object dialog: the factory's wizard page is shown, then the object created.</summary>
      private static IObject Create(Guid factoryTypeGuid)
      {
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(factoryTypeGuid);
         Assert.NotNull(factory.WizardPage);
         return factory.Create();
      }

      /// <summary>
      /// A project with an application, its alarm configuration, an alarm class below it (acknowledged, returned and
      /// acknowledged again) and an alarm group with one
      /// digital alarm on PLC_PRG.bOverheat, its messages in the text list of the group's name.
      /// </summary>
      internal static Guid CreateAlarmGroup(out int nProject, out Guid gdClass)
      {
         nProject = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         var application = Moq.Mock.Of<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>();
         Guid gdApplication = ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), application, "Application", -1);
         Guid gdConfiguration = ObjectMgr.AddObject(nProject, gdApplication, Guid.NewGuid(), Create(AlarmConfigurationFactoryTypeGuid), "AlarmConfiguration", -1);
         var alarmClass = (IAlarmClassObject)Create(AlarmClassFactoryTypeGuid);
         alarmClass.AcknowledgeMethod = AcknowledgeMethod.ACK_REP_ACK;
         gdClass = ObjectMgr.AddObject(nProject, gdConfiguration, Guid.NewGuid(), alarmClass, "Error", -1);
         var textList = ((IObjectFactory)ComponentManager.Singleton.CreateInstance(TextListFactoryTypeGuid)).Create();
         ObjectMgr.AddObject(nProject, gdConfiguration, Guid.NewGuid(), textList, "Motor", -1);
         var group = (IAlarmGroupObject)Create(AlarmGroupFactoryTypeGuid);
         var alarm = (IAlarm)ComponentManager.Singleton.CreateInstance(AlarmTypeGuid);
         alarm.ID = "1";
         var observation = (IDigitalObservation)ComponentManager.Singleton.CreateInstance(DigitalObservationTypeGuid);
         observation.Expression = "PLC_PRG.bOverheat";
         observation.ExpressionToCompare = "TRUE";
         alarm.ObservationType = observation;
         group.AddAlarm(alarm);
         return ObjectMgr.AddObject(nProject, gdConfiguration, Guid.NewGuid(), group, "Motor", -1);
      }

      /// <summary>As the host opens an editor: the view factory from the component manager, the view on the object.</summary>
      internal static IEditorView OpenEditor(int nProject, Guid gdObject, Form form, Guid factoryTypeGuid)
      {
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(factoryTypeGuid);
         Assert.True(factory.AcceptsObjectType(ObjectMgr.GetObjectToRead(nProject, gdObject).Object.GetType(), new Type[0]));
         IEditorView view = factory.Create();
         view.Editor.SetObject(nProject, gdObject);
         view.Control.Dock = DockStyle.Fill;
         form.Controls.Add(view.Control);
         form.Show();
         view.Editor.Reload();
         return view;
      }

      private static ITreeTableModel AlarmTable(IEditorView view) => Assert.IsAssignableFrom<TreeTableView>(Assert.Single(view.Control.Controls.Find("_tblAlarms", true))).Model;

      private static IAlarmGroupObject Read(int nProject, Guid gdGroup) => (IAlarmGroupObject)ObjectMgr.GetObjectToRead(nProject, gdGroup).Object;

      /// <summary>
      /// The host creates the alarm group editor for an alarm group; under xvfb its view shows the group's alarm in
      /// its table, and an alarm class chosen in the alarm's class cell reaches the alarm group object.
      /// </summary>
      [Fact]
      public void TheViewShowsTheGroupsAlarmsAndAClassChosenInTheTableReachesTheGroup()
      {
         Guid gdGroup = CreateAlarmGroup(out int nProject, out Guid gdClass);
         using (var form = new Form())
         {
            IEditorView view = OpenEditor(nProject, gdGroup, form, ViewFactoryTypeGuid);
            ITreeTableModel table = AlarmTable(view);
            ITreeTableNode row = table.Sentinel.GetChild(0);
            Assert.Equal("1", row.GetValue(0));
            Assert.Equal("PLC_PRG.bOverheat", Assert.IsAssignableFrom<IDigitalObservation>(row.GetValue(1)).Expression);

            // The class combo box offers the alarm classes of the configuration; the cell takes the one chosen.
            row.SetValue(4, ObjectMgr.GetObjectToRead(nProject, gdClass).Object);

            IAlarmClassObject alarmClass = Read(nProject, gdGroup).Alarms.Single().GetAlarmClass(nProject);
            Assert.Equal(gdClass, alarmClass?.MetaObject.ObjectGuid);
         }
      }

      /// <summary>
      /// The host creates the alarm class editor for an alarm class; a priority set in its view reaches the alarm
      /// class object.
      /// </summary>
      [Fact]
      public void APrioritySetInTheAlarmClassEditorReachesTheClass()
      {
         CreateAlarmGroup(out int nProject, out Guid gdClass);
         using (var form = new Form())
         {
            IEditorView view = OpenEditor(nProject, gdClass, form, ClassViewFactoryTypeGuid);
            var priority = Assert.IsAssignableFrom<NumericUpDown>(Assert.Single(view.Control.Controls.Find("_nudPriority", true)));

            priority.Value = 42;

            Assert.Equal(42, ((IAlarmClassObject)ObjectMgr.GetObjectToRead(nProject, gdClass).Object).Priority);
         }
      }

      /// <summary>
      /// The host creates the alarm storage editor for a database file storage; choosing the record count limit in its
      /// view gives the storage that limit.
      /// </summary>
      [Fact]
      public void ARecordCountLimitChosenInTheStorageEditorReachesTheStorage()
      {
         CreateAlarmGroup(out int nProject, out Guid gdClass);
         Guid gdConfiguration = ObjectMgr.GetMetaObjectStub(nProject, gdClass).ParentObjectGuid;
         Guid gdStorage = ObjectMgr.AddObject(nProject, gdConfiguration, Guid.NewGuid(), Create(StorageFactoryTypeGuid), "Storage", -1);
         using (var form = new Form())
         {
            IEditorView view = OpenEditor(nProject, gdStorage, form, StorageViewFactoryTypeGuid);
            var recordCount = Assert.IsAssignableFrom<RadioButton>(Assert.Single(view.Control.Controls.Find("_rbMaxRecordCount", true)));

            recordCount.Checked = true;

            var storage = (IDatabaseFileAlarmStorageObject)ObjectMgr.GetObjectToRead(nProject, gdStorage).Object;
            Assert.Equal(FileLimit.CountRecordsLimit, storage.FileLimit.Type);
         }
      }
   }
}
