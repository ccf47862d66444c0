using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Services;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace Transfer.Tests
{
    /// <summary>
    /// The transfer form the device add-ins' data import and export run their transfer process in (the 8400 reads the
    /// data of a drive there and saves or applies it with the Apply button), on the data transfer manager that the
    /// program loads.
    /// </summary>
    public class GenericTransferFormTests
    {
        /// <summary>A transfer that ends as the drive answers: successful, or failed with a message.</summary>
        private class DriveRead : ITransfer
        {
            private readonly string error;

            public DriveRead(string error) => this.error = error;

            public IDevice Device { get; } = Mock.Of<IDevice>();

            public TransferState State { get; private set; }

            public bool IsSequential => false;

            public void Execute(ITransferMessageHandler messageHandler)
            {
                messageHandler.NotifyProgress(this, 100, 100, null);
                if (error != null)
                {
                    messageHandler.NotifyError(this, error);
                }

                State = error == null ? TransferState.Successful : TransferState.Failed;
                messageHandler.NotifyFinished(this);
            }

            public void Abort()
            {
            }
        }

        private static GenericTransferForm Run(string error, EventHandler<ApplyButtonClickedEventArgs> apply)
        {
            TransferEnvironment.Start();
            var manager = SystemManager.GetService<IDataTransferManager>();
            var process = manager.CreateTransferProcess();
            manager.Add(process, new DriveRead(error));
            var form = new GenericTransferForm { AutoClose = false, ApplyButtonText = "Save" };
            form.ApplyButtonClicked += apply;
            form.Initialize(process);
            form.Show();
            var watch = Stopwatch.StartNew();
            while (form.IsRunning && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
            }

            Application.DoEvents();
            return form;
        }

        private static Button Button(Form form, string text) =>
            form.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == text);

        // After a successful read the Apply button hands the process to the add-in, and the form closes when it asks.
        [Fact]
        public void ApplyHandsTheFinishedProcessToTheAddInAndClosesTheForm()
        {
            ITransferProcess applied = null;
            var form = Run(null, (sender, args) => { applied = args.TransferProcess; args.CloseDialog = true; });

            Assert.False(form.IsRunning);
            Button(form, "Save").PerformClick();

            Assert.True(applied.Successful);
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.True(form.IsDisposed || !form.Visible);
        }

        // A failed read lists the drive's message and offers no Apply.
        [Fact]
        public void FailedReadListsTheMessageAndOffersNoApply()
        {
            var form = Run("no answer", (sender, args) => throw new InvalidOperationException());

            Assert.False(Button(form, "Save").Enabled);
            Assert.Contains("no answer", form.Controls.OfType<ListBox>().Single().Items.Cast<string>());
            form.Close();
        }
    }
}
