using System;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Engineering.Customization.Contracts.Model;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.LegalNotes;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.PlcDesigner.LESAdapter.Plugin;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.EasyExportImport;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Storage;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace PlcDesigner.LESAdapter.Tests
{
   /// <summary>The host's projects: the test sets the primary one.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      public IProject PrimaryProject { get; set; }
      public IProject[] Projects => PrimaryProject != null ? new[] { PrimaryProject } : new IProject[0];
      public IProject GetProjectByHandle(int nProjectHandle) => Projects.FirstOrDefault(p => p.Handle == nProjectHandle);
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   public class LesAdapterCommandsTests
   {
      static LesAdapterCommandsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(LesAdapterCommandsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static ILanrovelLesAdapter LesAdapter => ComponentManager.Singleton.GetSystemInstance<ILanrovelLesAdapter>();

      private static T HostCommand<T>(string stGuid) => ComponentManager.Singleton.CreateInstance<T>(new Guid(stGuid));

      /// <summary>
      /// A primary project made for the test holding a device (with no LES description) that is
      /// selected in the project tree; its guid.
      /// </summary>
      private static Guid PrimaryProjectWithSelectedDevice()
      {
         IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Commands.project", Path.GetTempPath());
         Guid guidDevice = Guid.NewGuid();
         var device = new Mock<IDeviceObject>();
         device.Setup(d => d.MetaObject).Returns(Mock.Of<IMetaObject>(m => m.ObjectGuid == guidDevice));
         objectMgr.AddObject(nHandle, Guid.Empty, guidDevice, device.Object, "Device", -1);
         var project = new Mock<IProject>();
         var node = Mock.Of<ISVNode>(n => n.ObjectGuid == guidDevice && n.GetMetaObjectStub() == Mock.Of<IMetaObjectStub>(m => m.ObjectGuid == guidDevice));
         project.SetupProperty(p => p.SelectedSVNodes, new[] { node });
         project.Setup(p => p.Handle).Returns(nHandle);
         ((TestProjectManager)ComponentManager.Singleton.GetSystemInstance<IProjectManager>()).PrimaryProject = project.Object;
         // What the plug-in's Init does once its referenced plug-ins are there (no IDE process here).
         LES_Adapter.CreateSingletonInstance();
         return guidDevice;
      }

      // The host's easy export command is the LES adapter's (618's copy under the same guid is out):
      // a script call for a device asks the export owners registered with the adapter what the
      // device can export and refuses a kind it cannot, a path it lacks and an unknown kind.
      [Fact]
      public void TheEasyExportCommandAsksTheRegisteredOwnersWhatTheDeviceCanExport()
      {
         Guid guidDevice = PrimaryProjectWithSelectedDevice();
         LesAdapter.RegisterEasyExportImportFunction(new LesEasyExportImportProvider());
         var command = HostCommand<IStandardCommand>("{52342762-65F5-4D93-974A-2719F534F9D3}");
         Assert.Equal("Lanrovel.PlcDesigner.LESAdapter.Plugin", command.GetType().Assembly.GetName().Name);

         string[] Export(string stKind, string stPath)
         {
            var arguments = new[] { "CalledByPythonScript", guidDevice.ToString(), stKind, stPath, "" };
            command.ExecuteBatch(arguments);
            return arguments;
         }

         Assert.Equal("No parameter export possible", Export("par", Path.GetTempPath())[4]);
         Assert.Equal("No device description export possible", Export("devdesc", Path.GetTempPath())[4]);
         Assert.Equal("Please enter a valid path", Export("par", " ")[4]);
         Assert.Equal("No valid exportflag", Export("xml", Path.GetTempPath())[4]);
      }

      // Copy and cut keep the LES data of the selected devices before the standard command runs
      // (a device with no LES data leaves none, and an earlier copy's data goes); their enabled
      // state is the one the adapter's subscribers leave.
      [Fact]
      public void CopyAndCutKeepTheSelectedDevicesLesDataAndLetTheAdapterDecideWhetherTheyAreEnabled()
      {
         PrimaryProjectWithSelectedDevice();
         var adapter = (PlugInMain)LesAdapter;
         EventHandler<BeforeCopyCommandEnabledEventArgs> noCopy = (s, e) => e.Enabled = false;
         adapter.OnBeforeCopyCommandEnabled += noCopy;
         foreach (string stGuid in new[] { "{C4C18563-6E97-4de9-8BAA-772274F84341}", Cut })
         {
            var command = HostCommand<ICustomizedStandardCommand>(stGuid);
            var original = new Mock<ICommand>();
            original.Setup(c => c.Enabled).Returns(true);
            original.Setup(c => c.ExecuteBatch(It.IsAny<string[]>())).Callback(() => Assert.Empty(LES_Adapter.Instance.CopiedLesDevices));
            LES_Adapter.Instance.CopiedLesDevices[Guid.NewGuid()] = new LesDevice.CopiedLesDeviceData();

            command.ExecuteBatch(new string[0], original.Object);

            original.Verify(c => c.ExecuteBatch(It.IsAny<string[]>()), Times.Once);
            Assert.Equal(stGuid == Cut, command.GetEnabled(original.Object));
         }
         adapter.OnBeforeCopyCommandEnabled -= noCopy;
      }

      private const string Cut = "{A7EFDACB-D4A1-4a17-813E-5F7D464A65EE}";

      // The reset-error command offers itself only for one selected LES device whose drive the
      // engineering system can reset; for a device with no LES data it stays disabled and resets
      // nothing.
      [Fact]
      public void TheResetErrorCommandIsOnlyForASelectedLesDevice()
      {
         PrimaryProjectWithSelectedDevice();
         var command = HostCommand<IListCommand>("{A098391A-7338-4D37-AD25-EBD649B27953}");

         Assert.False(command.Enabled);
         command.ExecuteBatch(command.CreateBatchArguments(2));
      }

      // The LES communication adapter keeps one monitoring channel per controller, master module
      // type and net id; the host's close-all-editors command drops all of them before the
      // editors close.
      [Fact]
      public void TheCloseAllEditorsCommandDropsTheAdaptersMonitoringChannels()
      {
         PrimaryProjectWithSelectedDevice();
         var adapter = LES_Adapter.Instance.lesComAdaptOnline;
         Guid guidController = Guid.NewGuid();
         var controller = Mock.Of<PELTELOR.ElreVia.Core.Online.IOnlineDevice10>(d => d.DeviceObjectGuid == guidController);
         var channel = adapter.AddChannel(controller, 2, 5);
         Assert.Equal(guidController + "_2_5", channel.Id);
         Assert.Same(channel, adapter.AddChannel(controller, 2, 5));
         Assert.NotSame(channel, adapter.AddChannel(controller, 2, 6));

         var original = new Mock<ICommand>();
         HostCommand<ICustomizedStandardCommand>("{FA6A9303-FA74-4CCA-87E4-82B5816617D3}").ExecuteBatch(new string[0], original.Object);

         original.Verify(c => c.ExecuteBatch(It.IsAny<string[]>()), Times.Once);
         Assert.NotSame(channel, adapter.AddChannel(controller, 2, 5));
      }

      // A list read through the LES communication adapter hands a failed read on as a failure
      // (here the controller is not connected), not as a value of 0.
      [Fact]
      public void AFailedListReadReportsItsErrorInsteadOfAZeroValue()
      {
         PrimaryProjectWithSelectedDevice();
         var adapter = LES_Adapter.Instance.lesComAdaptOnline;
         var controller = Mock.Of<PELTELOR.ElreVia.Core.Online.IOnlineDevice10>(d => d.DeviceObjectGuid == Guid.NewGuid());
         var channel = adapter.AddChannel(controller, 2, 5);
         var item = ItemDefinition.CreateFromIndex(null, 0x2000, 1, ItemDataType.UInt16);

         var result = adapter.Read(channel, new IItemDefinition[] { item }).Single();

         Assert.Null(result.ResultObject);
         Assert.NotNull(result.ErrorObject);
      }

      // A project keeps its LES configuration as XML after the two version bytes (main version
      // 2); loading reads it back, here the parameter configuration's change stamp.
      [Fact]
      public void TheLesConfigurationOfAProjectIsReadBackFromItsXmlFile()
      {
         PrimaryProjectWithSelectedDevice();
         IProject project = ComponentManager.Singleton.GetSystemInstance<IProjectManager>().PrimaryProject;
         byte[] xml = Encoding.UTF8.GetBytes("<GlobalTimeStamp>123</GlobalTimeStamp>");
         ComponentManager.Singleton.GetSystemInstance<IObjectManager>().PutAuxiliaryFileEntry(project.Handle, "LesDeviceConfig.lescfg", new MemoryStream(new byte[] { 2, 0 }.Concat(xml).ToArray()));

         LesDeviceConfigurationStorage.LoadLesDeviceConfiguration(project, new System.Collections.Generic.Dictionary<Guid, LesDevice>());

         Assert.Equal(123, LES_Adapter.Instance.ParameterConfigurationFileChangeTimeStamp);
      }

      // The project compare override shows its notice before the host's compare runs; once the
      // user ticks "do not show again" the next compare runs without it.
      [Fact]
      public void TheProjectCompareNoticeComesUntilTheUserAsksNotToSeeItAgain()
      {
         var command = HostCommand<ICustomizedStandardCommand>("{F813E646-F73B-4E56-B1A3-8E076B63192A}");
         var original = new Mock<ICommand>();
         int nNotices = 0;
         using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
         {
            timer.Tick += (s, e) =>
            {
               foreach (var notice in System.Windows.Forms.Application.OpenForms.OfType<Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands.CommandProjectCompareForm>().ToList())
               {
                  nNotices++;
                  notice.Controls.OfType<System.Windows.Forms.CheckBox>().Single().Checked = true;
                  notice.Close();
               }
            };
            timer.Start();
            command.ExecuteBatch(new string[0], original.Object);
            command.ExecuteBatch(new string[0], original.Object);
         }

         Assert.Equal(1, nNotices);
         original.Verify(c => c.ExecuteBatch(It.IsAny<string[]>()), Times.Exactly(2));
      }

      // The legal notes page links each note of the customization: a file beside the program, a
      // web address as it is; the open source statement only where its file exists.
      [Fact]
      public void TheLegalNotesPageLinksTheNotesOfTheCustomization()
      {
         ILegalNoteEntry Entry(EntryType type, string stEn) => Mock.Of<ILegalNoteEntry>(e => e.Type == type && e.EnResource == stEn && e.DeResource == stEn + ".de");
         ILegalNoteEntry terms = Entry(EntryType.File, "Legal notes\\Terms.pdf"), imprint = Entry(EntryType.Link, "https://imprint.example");
         var notes = Mock.Of<ILegalNotes>(n => n.ContractTerms == terms && n.Imprint == imprint);
         var customization = Mock.Of<ICustomization2>(c => c.LegalNotes == notes);

         using (var form = new LegalNotesForm(customization, null))
         {
            form.SetOpenSourceStatementPath(Path.Combine(Path.GetTempPath(), "NoSuchStatement.pdf"));
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Legal notes\\Terms.pdf"), form.Targets["Contract terms"]);
            Assert.Equal("https://imprint.example", form.Targets["Imprint"]);
            Assert.Null(form.Targets["Privacy policy"]);
            Assert.False(form.Controls[0].Controls.Cast<System.Windows.Forms.Control>().Single(c => c.Text == "Open source statement").Enabled);
         }
      }
   }
}
