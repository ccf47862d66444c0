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

   public class SaveParameterSetDialogTests
   {
      /// <summary>Shows the dialog for the device and step, lets its timer poll until the close button turns to Close.</summary>
      private static string RunDialog(IOnlineDevice device, ISaveParameterSets step)
      {
         var form = new SaveParameterSetForm();
         form.Initialize(device, new List<ISaveParameterSets> { step });
         form.Show();
         Button close = form.Controls.OfType<Button>().Single();
         var watch = Stopwatch.StartNew();
         while (close.Text != Resources.Close && watch.Elapsed < TimeSpan.FromSeconds(15))
         {
            Application.DoEvents();
            Thread.Sleep(20);
         }
         string log = form.Controls.OfType<RichTextBox>().Single().Text;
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
