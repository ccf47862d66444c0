/*
 * Dialog that runs a list of parameter-set saving steps and logs their progress in a text box.
 * Initialize stores the device and steps and starts a one-second System.Timers.Timer. On each tick
 * the form starts the first step that accepts the device if none is running, polls its status,
 * appends text to the log and updates colours and the button. The timer fires on a thread-pool
 * thread, so every control update goes through Invoke. When the step ends the timer stops; on
 * success the form also warm-resets the application and saves the safety parameter list, while the
 * button can abort a busy step after confirmation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;
using Lanrovel.PlcDesigner.SafetyParameterList.Contracts;
using core = PELTELOR.ElreVia.Core;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets
{
    /// <summary> Description of SaveParameterSetForm.</summary>
    internal partial class SaveParameterSetForm : Form
    {
        private IOnlineDevice onlineDevice;
        private List<ISaveParameterSets> possibleCommands;
        /// <summary>
        /// Created and started in Initialize, so Initialize must precede ShowDialog; ticks arrive
        /// every 1000 ms on a worker thread.
        /// </summary>
        private System.Timers.Timer timer;
        /// <summary>The step that runs; null while none has started.</summary>
        private ISaveParameterSets belongingCommand;
        /// <summary>The log the text box shows.</summary>
        private string word;
        /// <summary>
        /// Last state handed to WriteNotification, starting at None; btnClose_Click reads it to
        /// decide whether to ask about aborting.
        /// </summary>
        private CurrentStatusSavingParametersets currentStatus;

        public SaveParameterSetForm()
        {
            InitializeComponent();
        }

        /// <summary>Asks whether the running save is to be aborted: OK aborts, Cancel keeps it running.</summary>
        private DialogResult DisplayAbortQuestionForm(Size size)
        {
            return MessageBox.Show(this, Resources.SaveParameterSetAbortQuestion, Resources.SaveParameterSetForm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
        }

        public void Initialize(IOnlineDevice onlineDevice, List<ISaveParameterSets> possibleCommands)
        {
            this.Text = Resources.SaveParameterSetForm;
            this.btnClose.Text = Resources.SaveParameterSetCancel;

            this.onlineDevice = onlineDevice;
            this.possibleCommands = possibleCommands;
            // Enabled = true starts the ticking at once, before the form is shown.
            timer = new System.Timers.Timer(1000)
            {
                Enabled = true,
                AutoReset = true
            };
            timer.Elapsed += Timer_Elapsed;
            belongingCommand = null;
            word = string.Empty;
            // The log begins with one line per step name; a single step gives "name\n".
            foreach (ISaveParameterSets command in possibleCommands)
            {
                word += command.CommandName + "\n";
            }
            this.richTextBoxLogging.Text = word;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {

            // Only a Busy state asks for confirmation; Cancel leaves the form open and the step
            // running, while OK asks the parameter-set service to abort on the device.
            if (currentStatus == CurrentStatusSavingParametersets.Busy)
            {
                if (DisplayAbortQuestionForm(this.ClientSize) == DialogResult.Cancel)
                {
                    return;
                }
                //Is busy. Abort current command.
                core.SystemInstances.Essential.ParameterSetService.AbortCommand(onlineDevice);
            }
            // belongingCommand is set on busy ticks and is not cleared when the step finishes, so
            // this branch, which logs the step as aborted by the user, also runs when Close is
            // clicked after completion; the finished text is logged only when no step was ever
            // recorded.
            if (belongingCommand != null)
            {
                foreach (ISaveParameterSets command in possibleCommands)
                {
                    if (belongingCommand == command)
                    {
                        word = word + command.CommandName + Resources.CommandWasAbortedByUser + "\n";
                        this.Invoke((EventHandler)(delegate { richTextBoxLogging.Text = word; }));
                    }
                }
            }
            else
            {
                word = word + Resources.CommandFinished + "\n";
                this.Invoke((EventHandler)(delegate { richTextBoxLogging.Text = word; }));
            }
            this.Close();
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Starts from the previous state; isBusy starts true, so a tick in which no step
            // starts still counts as Busy, and the next tick tries to start one again.
            CurrentStatusSavingParametersets statusTmp = currentStatus;
            bool isError = false;

            bool isBusy = true;
            ISaveParameterSets commandTmp = belongingCommand;
            string statusTxt = string.Empty;
            // Steps are tried in list order and the first whose Start returns true is taken; a
            // started step is stored in belongingCommand only at the end of a busy tick.
            if (belongingCommand == null)
            {
                foreach (ISaveParameterSets command in possibleCommands)
                {
                    //Start additional command.
                    if (command.Start(onlineDevice))
                    {
                        isBusy = true;
                        commandTmp = command;
                        break;
                    }
                }
            }
            if (commandTmp != null)
            {
                StatusSavingParametersets status = commandTmp.GetStatus(onlineDevice);
                statusTxt = status.StatusDescription;
                if (status.ResumeMessage != string.Empty)
                {
                    statusTxt += "\n" + status.ResumeMessage;
                }

                // An error wins over completion; a step that is neither in error nor finished
                // stays busy.
                if (commandTmp.HasError)
                {
                    isBusy = false;
                    isError = true;
                }
                else
                {
                    if (commandTmp.IsFinishedSuccesful)
                    {
                        isBusy = false;
                    }
                }
            }
            if (isBusy)
            {
                statusTmp = CurrentStatusSavingParametersets.Busy;
            }
            if (isError)
            {
                statusTmp = CurrentStatusSavingParametersets.Error;
            }
            // When the step ends, its status text is replaced by a one-line summary of success or
            // error.
            if (!isBusy)
            {
                if (commandTmp != null)
                {
                    if (!isError)
                    {
                        //Full success
                        statusTxt = Resources.SaveParameterSetCompleted;
                    }
                    else
                    {
                        //Full error
                        statusTxt = Resources.ErrorOccuredWhileSavingParametersets;
                    }
                }
            }

            string currentCommand = "\n";
            // The running line is shown on every tick, but it is written into the log only on the
            // tick a new step is taken, when commandTmp differs from belongingCommand.
            if (commandTmp != null)
            {
                currentCommand = currentCommand + commandTmp.CommandName + ": " + Resources.CommandIsRunning + ".\n";
                if (commandTmp != belongingCommand)
                {
                    word += commandTmp.CommandName + ": " + Resources.CommandIsRunning + ".\n";
                }
            }
            WriteNotification(statusTmp);

            // The status text is appended on every tick, so the log grows by one status entry per
            // second while a step runs.
            word = word + statusTxt + currentCommand;
            this.Invoke((EventHandler)(delegate { richTextBoxLogging.Text = word; }));

            if (!isBusy)
            {
                ((System.Timers.Timer)sender).Stop();
                // On success the online device is warm-reset, which requires it to be an
                // IOnlineApplication, and the safety parameter list is saved through
                // SafeExecution.
                if (!isError)
                {
                    IOnlineApplication app = (IOnlineApplication)onlineDevice;
                    app.Reset(ResetOption.Warm);
                    SystemInstances.SafeExecution(delegate { SafetyParameterListContainer.Instance.SaveSafetyParameter(); });
                    this.Invoke((EventHandler)(delegate { btnClose.Text = Resources.Close; }));
                    // A step that finishes on the same tick it started never reaches
                    // belongingCommand, so in that case the finished line and the colour change
                    // are skipped.
                    if (belongingCommand != null)
                    {
                        word = word + Resources.CommandFinished + "\n";
                        this.Invoke((EventHandler)(delegate { richTextBoxLogging.Text = word; }));
                        this.Invoke((EventHandler)(delegate { richTextBoxLogging.ForeColor = Color.Black; }));
                        this.Invoke((EventHandler)(delegate { richTextBoxLogging.BackColor = Color.White; }));
                    }
                }
                else
                {
                    this.Invoke((EventHandler)(delegate { btnClose.Text = Resources.Close; }));
                    if (belongingCommand != null)
                    {
                        word += Resources.CommandFinished + "\n";
                        this.Invoke((EventHandler)(delegate { richTextBoxLogging.Text = word; }));
                        this.Invoke((EventHandler)(delegate { richTextBoxLogging.ForeColor = Color.LightGray; }));
                        this.Invoke((EventHandler)(delegate { richTextBoxLogging.BackColor = Color.DimGray; }));
                    }
                }
            }
            else
            {
                // Remembered only while busy, so the next tick polls this step instead of starting
                // another.
                belongingCommand = commandTmp;
            }
        }

        private void WriteNotification(CurrentStatusSavingParametersets statusCurrent)
        {
            // Colours and button text change only on a state transition; None and Finished leave
            // them unchanged.
            if (currentStatus == statusCurrent)
            {
                return;
            }
            currentStatus = statusCurrent;
            switch (currentStatus)
            {
                case CurrentStatusSavingParametersets.None:
                    break;
                case CurrentStatusSavingParametersets.Busy:
                    this.Invoke((EventHandler)(delegate { richTextBoxLogging.BackColor = Color.DarkBlue; }));
                    this.Invoke((EventHandler)(delegate { btnClose.Text = Resources.SaveParameterSetAbort; }));
                    break;
                case CurrentStatusSavingParametersets.Error:
                    this.Invoke((EventHandler)(delegate { richTextBoxLogging.ForeColor = Color.White; }));
                    this.Invoke((EventHandler)(delegate { richTextBoxLogging.BackColor = Color.Red; }));
                    break;
            }
        }
    }
}
