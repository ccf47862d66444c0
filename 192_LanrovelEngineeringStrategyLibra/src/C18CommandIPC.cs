/*
 * Runs one command on a device by writing it to code 18, then polling code 19 every 100 ms until
 * the reported state says done or error, or until 60 seconds pass. Execute blocks its thread
 * throughout. Another thread can stop it by setting Abort, or follow it through ProgressChanged,
 * which fires on the polling thread whenever Progress is set. The outcome is the boolean result
 * plus ErrorObject, which holds a communication error or one of the texts Abort, Failed or
 * Timeout.
 */
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using System;
using System.Threading;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// produce for C18 command sending, result tracing and error message reading
    /// /// </summary>
    public class C18CommandIPC
    {
        #region Constants

        /// <summary>
        /// State values read back from code 19; any value other than these three is ignored and
        /// polling continues.
        /// </summary>
        private const ushort CommandStateBusy = 0x8502;
        private const ushort CommandStateOk = 0x0000;
        private const ushort CommandStateError = 0x4005;

        #endregion

        #region Fields
        private readonly IDevice device;
        private readonly IParameterCommunication parameterCommunication;
        /// <summary>
        /// Backing value for Progress; only the private setter changes it, so every change raises
        /// ProgressChanged.
        /// </summary>
        private int progress;

        #endregion

        #region Constructor

        public C18CommandIPC(IDevice device, IParameterCommunication parameterCommunication)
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
        /// Execute resets this to false after the write, so it only takes effect when set while
        /// Execute is polling, typically from another thread.
        /// </summary>
        public bool Abort { get; set; }
        public int Progress
        {
            get { return this.progress; }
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
        /// <returns>error</returns>
        public bool Execute(ushort command)
        {
            // Reset first so that an error from an earlier run on the same instance does not leak
            // into this one.
            this.ErrorObject = null;
            this.Progress = 0;

            // open connection
            ParameterId commandSelector = new CodeId(18, 0);
            IResult<ParameterId, bool> writeResult = this.parameterCommunication.WriteUShort(this.device, commandSelector, command);
            if (writeResult.HasError)
            {
                this.ErrorObject = writeResult.ErrorObject;
                return false;
            }

            // The deadline is fixed from wall-clock time when polling starts and is not extended
            // while the device reports busy.
            DateTime timeout = DateTime.Now.AddSeconds(60);
            this.Abort = false;

            ParameterId commandState = new CodeId(19, 0);
            while (DateTime.Now < timeout)
            {
                // The wait comes before the first read, so the earliest possible success is about
                // 100 ms after the write.
                Thread.Sleep(100);
                if (this.Abort)
                {
                    this.ErrorObject = "Abort";
                    return false;
                }

                IResult<ParameterId, ushort> result = this.parameterCommunication.ReadUShort(this.device, commandState);
                if (result.HasError)
                {
                    this.ErrorObject = result.ErrorObject;
                    return false;
                }

                if (result.ResultObject == CommandStateBusy)
                {
                    // Busy carries no finer progress, so the figure jumps to 50 and stays there
                    // until done.
                    this.Progress = 50;
                }

                if (result.ResultObject == CommandStateError)
                {
                    this.ErrorObject = "Failed";
                    return false;
                }

                if (result.ResultObject == CommandStateOk)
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
