/*
 * Runs a command on a device by writing it to code 650, then reading the state text from code 651
 * once a second until it reports done or error. The text is searched for ERROR, RUNNING and DONE
 * in that order, ignoring case, and a progress figure is parsed from running texts. The 60-second
 * deadline restarts whenever a new progress value arrives, so a slow command succeeds as long as
 * its progress keeps changing. Execute blocks; Abort and ProgressChanged let another thread cancel
 * or follow it, and ErrorObject receives a communication error or Abort, Failed or Timeout.
 */
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using System;
using System.Threading;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// produce for C650 command sending, result tracing and error message reading
    /// </summary>
    public class C650CommandIPC
    {
        #region Constants

        /// <summary>
        /// The state words are matched as substrings of the state text ignoring case, while
        /// CommandProgress is matched case-sensitively.
        /// </summary>
        private const string CommandStateRunning = "RUNNING";
        private const string CommandStateDone = "DONE";
        private const string CommandStateError = "ERROR";
        private const string CommandProgress = "Progress";

        #endregion

        #region Fields
        private readonly IDevice device;
        private readonly IParameterCommunication parameterCommunication;
        private int progress;

        #endregion

        #region Constructor

        public C650CommandIPC(IDevice device, IParameterCommunication parameterCommunication)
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
        /// Execute resets this after the write, so it only counts when set while polling.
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
            this.ErrorObject = null;
            this.Progress = 0;

            // open connection
            ParameterId commandSelector = new CodeId(650, 0);
            IResult<ParameterId, bool> writeResult = this.parameterCommunication.WriteUShort(this.device, commandSelector, command);
            if (writeResult.HasError)
            {
                this.ErrorObject = writeResult.ErrorObject;
                return false;
            }

            // Initial deadline; the loop moves it forward whenever the progress figure changes.
            DateTime timeout = DateTime.Now.AddSeconds(60);
            this.Abort = false;

            ParameterId commandState = new CodeId(651, 0);
            while (DateTime.Now < timeout)
            {
                // One-second interval, so a command completes no sooner than about a second after
                // the write.
                Thread.Sleep(1000);
                if (this.Abort)
                {
                    this.ErrorObject = "Abort";
                    return false;
                }

                IResult<ParameterId, string> result = this.parameterCommunication.ReadString(this.device, commandState);
                if (result.HasError)
                {
                    this.ErrorObject = result.ErrorObject;
                    return false;
                }

                string status = result.ResultObject;
                // ERROR is tested first, so a text containing both ERROR and RUNNING counts as a
                // failure.
                if (status.IndexOf(CommandStateError, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    this.ErrorObject = "Failed";
                    return false;
                }

                if (status.IndexOf(CommandStateRunning, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    if (status.Contains(CommandProgress))
                    {
                        // The figure is the first space-separated word after the first '='; e.g.
                        // "RUNNING Progress=45 %" splits to "45 %", then "45", giving 45.
                        var array = status.Split(new[] { '=' });
                        if (array.Length >= 2)
                        {
                            var array1 = array[1].Split(new[] { ' ' });

                            int val;
                            if ((array1.Length > 0) && int.TryParse(array1[0], out val))
                            {
                                // Values outside 0 to 100, or equal to the current progress, are
                                // ignored, so a command stuck at one percentage times out 60
                                // seconds after its last change.
                                if ((val >= 0) && (val <= 100) && (Progress != val))
                                {
                                    Progress = val;
                                    timeout = DateTime.Now.AddSeconds(60);
                                }
                            }
                        }
                    }
                }
                else if (status.IndexOf(CommandStateDone, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // DONE is only examined when RUNNING is absent; a text containing neither
                    // keeps the loop polling.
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
