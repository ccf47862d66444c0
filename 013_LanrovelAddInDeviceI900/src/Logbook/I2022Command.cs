using System;
using System.Threading;
using Microsoft.Practices.Unity;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.AddIn.EASYStarter.DeviceI900;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceI900.Logbook
{
    /// <summary>
    /// <para>Represents execution of commands inside the notation 2022.226/.227 "Logbook Advanced"</para>
    /// <para>Note: Each command has to be confirmed by the user on the device while it is in execution.</para>
    /// </summary>
    public class I2022Command
    {
        /// <summary>
        /// Alarm management parameter where command parameters are located
        /// </summary>
        public const int CommandParameterNumber = 8226;

        /// <summary>
        /// <para>Command that triggers the drive to export the log book content to SD card.</para>
        /// <para>Note: must be confirmed by the user while it is executed.</para>
        /// </summary>
        public const ushort ExportLogFileCommand = 36;

        /// <summary>
        /// <para>Command that triggers the drive to clear the log entries on SD card and memory.</para>
        /// <para>Note: must be confirmed by the user while it is executed.</para>
        /// </summary>
        public const ushort ClearLogEntriesCommand = 15;

        /// <summary>
        /// <para>Command that triggers the drive to delete the log book file on SD card.</para>
        /// <para>Note: must be confirmed by the user while it is executed.</para>
        /// </summary>
        public const ushort DeleteLogFileCommand = 37;

        /// <summary>
        /// Communication Interface (injected)
        /// </summary>
        private ICommunication communication;

        /// <summary>
        /// Communication Interface
        /// </summary>
        [Dependency]
        public ICommunication Communication
        {
            get
            {
                // The getter fills the field on first use through the service container; an
                // injected value set earlier is kept.
                if (this.communication == null)
                {
                    Engineering.SystemManager.InjectServices(this);
                }

                return this.communication;
            }

            set
            {
                this.communication = value;
            }
        }

        /// <summary>
        /// Connection Manager (injected)
        /// </summary>
        private IConnectionManager connectionManager;

        /// <summary>
        /// Connection Manager
        /// </summary>
        [Dependency]
        public IConnectionManager ConnectionManager
        {
            get
            {
                // Same lazy fill as Communication: injection runs only while the field is still
                // null.
                if (this.connectionManager == null)
                {
                    Engineering.SystemManager.InjectServices(this);
                }

                return this.connectionManager;
            }

            set
            {
                this.connectionManager = value;
            }
        }

        /// <summary>
        /// [progress] handler for command execution
        /// </summary>
        public event EventHandler ProgressChanged;

        /// <summary>
        /// Setting this to true will cause the [Execute] command to return as soon as possible.
        /// </summary>
        public bool Abort { get; set; }

        /// <summary>
        /// Represents progress from 0% to 100%. If progress is detected a message will be sent to
        /// the listener of the [progress] handler. Should contain percentage or remaining in seconds.
        /// </summary>
        public int Progress
        {
            get
            {
                return this.progress;
            }

            private set
            {
                this.progress = value;
                // The event fires on every assignment, even when the value is unchanged.
                if (ProgressChanged != null)
                {
                    this.ProgressChanged(this, new EventArgs());
                }
            }
        }

        private int progress;

        /// <summary>
        /// If an error is detected this property will hold the error.
        /// </summary>
        public object ErrorObject { get; set; }

        /// <summary>
        /// Executes a I2022Command without updating progress. It has a default timeout of 15 seconds.
        /// </summary>
        public bool Execute(IDevice device, ushort command)
        {
            // Without a connection nothing is written and the device is left untouched.
            var connection = this.ConnectionManager.GetConnection(device);
            if (connection == null)
            {
                this.ErrorObject = Strings.NoConnection;
                return false;
            }

            // 1. define command
            var commandItem = this.Communication.CreateItemDefinitionByIndex(connection, CommandParameterNumber, command, ItemDataType.UInt16, 0).ResultObject;

            // 2. write command
            var writeResult = this.Communication.Write(connection.Channel, commandItem, 1);
            // A failed write ends the call before polling, so no stale status is read back.
            if (writeResult.HasError)
            {
                this.ErrorObject = writeResult.ErrorObject;
                return false;
            }

            // Read result items:
            // 0:	OK without safety param
            // 1:	OK with safety param
            // 2:	not used
            // 3:	waiting
            // 4:	log file cleared
            // 5-9:	busy - no 10-19: not used, 20-100 progress (normally only for creating the logbook file, mostly too fast to see)
            // >100:	abort
            DateTime timeoutTime = DateTime.Now.AddSeconds(15);
            // Abort is reset here, so a request made before the call starts is ignored; set it
            // from another thread while polling runs.
            this.Abort = false;
            while (DateTime.Now < timeoutTime)
            {
                // Polls every 100 ms, so a 15 second window allows about 150 reads.
                Thread.Sleep(100);
                if (this.Abort)
                {
                    this.ErrorObject = "Abort";
                    return false;
                }

                var readResult = this.Communication.Read(connection.Channel, commandItem);
                if (readResult.HasError)
                {
                    this.ErrorObject = readResult.ErrorObject;
                    return false;
                }

                // The item is defined as UInt16 but read back as a byte; the cast assumes Read
                // returns a boxed byte.
                byte currentProgress = (Byte)readResult.ResultObject;
                // Only 0 counts as success here; 1 and 2 keep polling until timeout, and every
                // value above 2, including progress values, ends as "Failure".
                if (currentProgress == 0)
                {
                    this.Progress = 100;
                    this.ErrorObject = null;
                    return true;
                }
                else if (currentProgress > 2)
                {
                    this.ErrorObject = "Failure";
                    return false;
                }
            }

            // time elapsed:
            this.ErrorObject = "Timeout";
            return false;
        }

        /// <summary>
        /// Executes a I2022Command. This will update progress. It has a default timeout of 120 seconds.
        /// </summary>
        public bool ExecuteWithProgress(IDevice device, ushort command)
        {
            // Same flow as Execute, but with a 120 second window and progress reporting.
            var connection = this.ConnectionManager.GetConnection(device);
            if (connection == null)
            {
                this.ErrorObject = Strings.NoConnection;
                return false;
            }

            // 1. define command
            var commandItem = this.Communication.CreateItemDefinitionByIndex(connection, CommandParameterNumber, command, ItemDataType.UInt16, 0).ResultObject;

            // 2. write command
            var writeResult = this.Communication.Write(connection.Channel, commandItem, 1);
            if (writeResult.HasError)
            {
                this.ErrorObject = writeResult.ErrorObject;
                return false;
            }

            // Read result items:
            // 0		OK without safety param
            // 1		OK with safety param
            // 2:	  waiting
            // 3-9:	busy - no
            // 10-19: not used
            // 20-100: progress
            // >100:	abort
            DateTime timeoutTime = DateTime.Now.AddSeconds(120);
            // Reset so that only an abort raised during this call stops the loop.
            this.Abort = false;
            while (DateTime.Now < timeoutTime)
            {
                Thread.Sleep(100);
                if (this.Abort)
                {
                    this.ErrorObject = "Abort";
                    return false;
                }

                var readResult = this.Communication.Read(connection.Channel, commandItem);
                if (readResult.HasError)
                {
                    this.ErrorObject = readResult.ErrorObject;
                    return false;
                }

                // Same byte cast as in Execute; the status shares the command item.
                byte currentProgress = (Byte)readResult.ResultObject;
                // Success always reports 100, even if the last seen progress was lower.
                if (currentProgress == 0)
                {
                    this.Progress = 100;
                    this.ErrorObject = null;
                    return true;
                }
                else if (currentProgress == 2)
                {
                    this.Progress = currentProgress;
                }
                else if (currentProgress >= 20 && currentProgress <= 100)
                {
                    this.Progress = currentProgress;
                }
                else if ((currentProgress > 2 && currentProgress < 20) || currentProgress > 100)
                {
                    this.ErrorObject = "Error " + currentProgress.ToString();
                    return false;
                }
            }

            // time elapsed:
            this.ErrorObject = "Timeout";
            return false;
        }
    }
}
