/*
 * Runs a class-2 command on a device by writing a byte value to code 2, with the command number as
 * subindex. It then reads the same parameter back as a status byte until it reports done or a
 * failure. Commands listed in directCommands finish as soon as the write succeeds, with no
 * polling. Otherwise Execute blocks, reading every 100 ms for up to 60 seconds, while Abort and
 * ProgressChanged let another thread cancel or follow it. The result is a boolean plus
 * ErrorObject, holding a communication error or one of the texts Abort, Failed, NoAccess,
 * NoAccessCINH or Timeout.
 */
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// produce for C2 command sending and result tracing
    /// </summary>
    [CLSCompliant(false)]
    public class C2Command8400
    {
        #region Constants

        /// <summary>
        /// Command values and status codes share one byte: a status of 0 means done, 4, 5 and 6 are
        /// failures, and 20 or more is taken as a progress percentage.
        /// </summary>
        public const byte CmdOff = 0;
        public const byte StsDone = 0;
        public const byte CmdOn = 1;
        public const byte StsActive = 1;
        public const byte Busy = 2;
        public const byte StsFailed = 4;
        public const byte StsNoAccess = 5;
        public const byte StsNoAccessCinh = 6;

        public const byte StsBusy20 = 20;
        public const byte StsBusy40 = 40;
        public const byte StsBusy60 = 60;
        public const byte StsBusy80 = 80;

        /// <summary>
        /// Command numbers, used as subindexes of code 2, that report no completion status, so
        /// Execute returns right after writing them.
        /// </summary>
        private static readonly List<int> directCommands = new List<int>
                                                               {
                                                                   // callback after action because direct command with no timing
                                                                   16,  // CMD_MOTORCONTROL_STOP(Beg00h)
                                                                   17,  // CMD_MOTORCONTROL_START(Beg01h)
                                                               };
        #endregion

        #region Fields
        private readonly IDevice device;
        private readonly IParameterCommunication parameterCommunication;
        /// <summary>
        /// Backing value for Progress; changing it through the private setter raises
        /// ProgressChanged.
        /// </summary>
        private int progress;
        #endregion

        #region Constructor

        public C2Command8400(IDevice device, IParameterCommunication parameterCommunication)
        {
            this.device = device;
            this.parameterCommunication = parameterCommunication;
        }
        #endregion

        #region Events

        public event EventHandler ProgressChanged;
        #endregion

        #region Properties

        /// <summary>
        /// Set to false by Execute after the write, so it only takes effect when set during
        /// polling.
        /// </summary>
        public bool Abort { get; set; }
        public int Progress
        {
            get
            {
                return this.progress;
            }
            private set
            {
                this.progress = value;
                if (this.ProgressChanged != null)
                {
                    this.ProgressChanged(this, new EventArgs());
                }
            }
        }

        public object ErrorObject { get; set; }
        #endregion

        #region Functions

        /// <summary>
        /// Execute the command
        /// </summary>
        /// <param name="command">to execute</param>
        /// <param name="value">to execute with that value</param>
        /// <returns>error</returns>
        public bool Execute(int command, byte value)
        {
            // Cleared so that state from an earlier run on this instance is not reported again.
            this.ErrorObject = null;
            this.Progress = 0;

            // open connection
            ParameterId commandSelector = new CodeId(2, command);
            // The value goes to subindex command; e.g. Execute(17, CmdOn) writes 1 to code 2
            // subindex 17.
            IResult<ParameterId, bool> writeResult = this.parameterCommunication.WriteByte(this.device, commandSelector, value);
            if (writeResult.HasError)
            {
                this.ErrorObject = writeResult.ErrorObject;
                return false;
            }

            // For listed commands the result is true with Progress still 0, since no status is
            // read back.
            if (directCommands.Contains(command))
            {
                return true;
            }

            // Fixed wall-clock deadline; progress reports do not extend it.
            DateTime timeout = DateTime.Now.AddSeconds(60);
            this.Abort = false;

            while (DateTime.Now < timeout)
            {
                Thread.Sleep(100);
                if (this.Abort)
                {
                    this.ErrorObject = "Abort";
                    return false;
                }

                // The status is read from the same parameter the command was written to.
                IResult<ParameterId, byte> result = this.parameterCommunication.ReadByte(this.device, commandSelector);
                if (result.HasError)
                {
                    this.ErrorObject = result.ErrorObject;
                    return false;
                }

                byte status = result.ResultObject;

                // A status of 20 or more is shown as the progress figure itself, e.g. 60 gives
                // Progress 60; since it is not 0, 4, 5 or 6, polling then continues.
                if (status >= StsBusy20)
                {
                    this.Progress = Convert.ToInt32(status);
                }

                if (status == StsFailed)
                {
                    this.ErrorObject = "Failed";
                    return false;
                }

                if (status == StsNoAccess)
                {
                    this.ErrorObject = "NoAccess";
                    return false;
                }

                if (status == StsNoAccessCinh)
                {
                    this.ErrorObject = "NoAccessCINH";
                    return false;
                }

                // Status values not matched here, such as 1 or 2 while active or busy, fall
                // through and polling continues.
                if (status == StsDone)
                {
                    this.Progress = 100;
                    this.ErrorObject = null;
                    return true;
                }
            }

            this.ErrorObject = "Timeout";
            return false;
        }
        #endregion
    }
}
