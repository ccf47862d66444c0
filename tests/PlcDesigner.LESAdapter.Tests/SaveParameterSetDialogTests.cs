using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;
using Lanrovel.PlcDesigner.SafetyParameterList.Contracts;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using Xunit;

namespace PlcDesigner.LESAdapter.Tests
{
   /// <summary>A save step made for the test: it starts at once, reports one busy poll and then its end.</summary>
   internal class TestSaveStep : ISaveParameterSets
   {
      private readonly bool fails;
      private StatusSavingParametersets last;
      public int Polls;

      public TestSaveStep(bool fails) { this.fails = fails; }

      public string CommandName => "Test save";
      public bool Start(IOnlineDevice onlineDevice) => true;

      public StatusSavingParametersets GetStatus(IOnlineDevice onlineDevice)
      {
         Polls++;
         last = new StatusSavingParametersets { Result = 0, Progress = Polls == 1 ? 50u : 100u };
         last.Status = Polls == 1 ? CurrentStatusSavingParametersets.Busy : fails ? CurrentStatusSavingParametersets.Error : CurrentStatusSavingParametersets.Finished;
         return last;
      }

      public bool IsFinishedSuccesful => last != null && last.Status == CurrentStatusSavingParametersets.Finished;
      public bool HasError => last != null && last.Status == CurrentStatusSavingParametersets.Error;
   }

   /// <summary>The host's online manager: the test raises its logins and logouts.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
   public class TestOnlineManager : IOnlineManager
   {
      public IOnlineDevice GetOnlineDevice(Guid objectGuid) => null;
      public event AfterApplicationLoginEventHandler AfterApplicationLogin;
      public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } }
      public event AfterDeviceLoginEventHandler AfterDeviceLogin { add { } remove { } }
      public event AfterDeviceLogoutEventHandler AfterDeviceLogout { add { } remove { } }
      public event ApplicationStateChangedEventHandler ApplicationStateChanged { add { } remove { } }
      public void LogIn(Guid guidApplication) => AfterApplicationLogin?.Invoke(this, new OnlineEventArgs(guidApplication));
   }

   public class SaveParameterSetDialogTests
   {
      // The plug-ins are the test's own folder, as for the other classes here, whichever class the runner starts with.
      static SaveParameterSetDialogTests()
      {
         ComponentManager.SetRootFolder(System.IO.Path.GetDirectoryName(typeof(SaveParameterSetDialogTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      // The host creates the save command (623's, by its type guid); it is offered in menus, not in context menus,
      // and stays disabled while no login of the primary project's active application came: a login of another
      // application leaves it so, and executing it then starts no save.
      [Fact]
      public void TheHostsSaveCommandWaitsForTheActiveApplicationsLogin()
      {
         var project = new Mock<IProject>();
         project.Setup(p => p.ActiveApplication).Returns(Guid.NewGuid());
         ((TestProjectManager)ComponentManager.Singleton.GetSystemInstance<IProjectManager>()).PrimaryProject = project.Object;
         var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{7445CE6C-829B-4398-BEE7-15A39F85DD55}"));
         Assert.Equal("Lanrovel.PlcDesigner.LESAdapter.Plugin", command.GetType().Assembly.GetName().Name);
         Assert.True(command.IsVisible(false));
         Assert.False(command.IsVisible(true));

         ((TestOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>()).LogIn(Guid.NewGuid());
         command.ExecuteBatch(null);

         Assert.False(command.Enabled);
         Assert.Empty(Application.OpenForms.OfType<SaveParameterSetForm>());
      }

      /// <summary>Shows the dialog for the device and step, lets its timer poll until the close button turns to Close.</summary>
      private static string RunDialog(IOnlineDevice device, ISaveParameterSets step)
      {
         var form = new SaveParameterSetForm();
         form.Initialize(device, new List<ISaveParameterSets> { step });
         form.Show();
         Button close = form.Controls.OfType<Button>().Single();
         RichTextBox logging = form.Controls.OfType<RichTextBox>().Single();
         var watch = Stopwatch.StartNew();
         // The timer thread sets the button's text before it writes the log's last line: wait for both.
         while ((close.Text != Resources.Close || !logging.Text.EndsWith(Resources.CommandFinished + "\n"))
                && watch.Elapsed < TimeSpan.FromSeconds(15))
         {
            Application.DoEvents();
            Thread.Sleep(20);
         }
         string log = logging.Text;
         form.Dispose();
         return log;
      }

      // A parameter set saved for a device made for the test: the dialog polls the step to its end, resets the
      // device's application and has the open safety parameter lists store their sets (SafeExecution).
      [Fact]
      public void ASuccessfulSaveResetsTheApplicationAndStoresTheOpenSafetyLists()
      {
         var device = new Mock<IOnlineDevice>();
         var application = device.As<IOnlineApplication>();
         int stored = 0;
         Action store = () => stored++;
         SafetyParameterListContainer.Instance.Add(store);
         try
         {
            string log = RunDialog(device.Object, new TestSaveStep(fails: false));

            application.Verify(a => a.Reset(ResetOption.Warm), Times.Once());
            Assert.Equal(1, stored);
            Assert.Contains(Resources.SaveParameterSetCompleted, log);
            Assert.EndsWith(Resources.CommandFinished + "\n", log);
         }
         finally
         {
            SafetyParameterListContainer.Instance.Remove(store);
         }
      }

      // A save the device reports failed: no reset, no safety list stored, the log says so.
      [Fact]
      public void AFailedSaveNeitherResetsNorStoresTheSafetyLists()
      {
         var device = new Mock<IOnlineDevice>();
         var application = device.As<IOnlineApplication>();
         int stored = 0;
         Action store = () => stored++;
         SafetyParameterListContainer.Instance.Add(store);
         try
         {
            string log = RunDialog(device.Object, new TestSaveStep(fails: true));

            application.Verify(a => a.Reset(It.IsAny<ResetOption>()), Times.Never());
            Assert.Equal(0, stored);
            Assert.Contains(Resources.ErrorOccuredWhileSavingParametersets, log);
         }
         finally
         {
            SafetyParameterListContainer.Instance.Remove(store);
         }
      }

      // A safety list whose editor has closed is stored no more; the open ones are.
      [Fact]
      public void OnlyTheOpenSafetyListsAreStored()
      {
         var order = new List<int>();
         Action first = () => order.Add(1);
         Action second = () => order.Add(2);
         SafetyParameterListContainer.Instance.Add(first);
         SafetyParameterListContainer.Instance.Add(second);
         SafetyParameterListContainer.Instance.Remove(first);
         SafetyParameterListContainer.Instance.SaveSafetyParameter();
         SafetyParameterListContainer.Instance.Remove(second);
         SafetyParameterListContainer.Instance.SaveSafetyParameter();

         Assert.Equal(new[] { 2 }, order);
      }
   }
}
