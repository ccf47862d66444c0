/*
 * Writes a command value to index parameter 0x2022 subindex 0 and blocks until the device reads
 * back 0, polling every 100 ms for up to 60 seconds. Progress goes to 50 while the command is
 * pending and 100 on completion, raising ProgressChanged on each assignment. ErrorObject explains
 * any false return.
 */
using System;

using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System.Threading;

namespace Lanrovel.Engineering.StrategyLibrary
{
    [CLSCompliant(false)]
    public class I2022Command
    {
        /// <summary>
        /// A read-back of 0 is what Execute treats as completion.
        /// </summary>
        public const string NoCommand = "0";
        public const string SaveParameterSettings = "1001";

        private readonly IDevice device;
        private readonly IIndexParameterManager indexParameterManager;
        private int progress = 0;

        public I2022Command(IDevice device, IIndexParameterManager indexParameterManager)
        {
            this.device = device;
            this.indexParameterManager = indexParameterManager;
        }

        public event EventHandler ProgressChanged;

        public bool Abort { get; set; }

        public int Progress
        {
            get { return this.progress; }

            private set
            {
                this.progress = value;

                if (ProgressChanged != null)
                {
                    ProgressChanged(this, new EventArgs());
                }
            }
        }

        public object ErrorObject { get; set; }

        public bool Execute(string value)
        {
            this.ErrorObject = null;
            Progress = 0;

            var param = this.indexParameterManager.GetIndexParameter(this.device, 0x2022, 0);

            if (param == null)
            {
                this.ErrorObject = "Parameter not found";
                return false;
            }

            IParseResult parseResult = this.indexParameterManager.Parse(param, value);

            if (!parseResult.Successful)
            {
                this.ErrorObject = parseResult.Message;
                return false;
            }

            IParameterResult writeResult = this.indexParameterManager.Write(parseResult.Value);

            if (writeResult.HasError)
            {
                this.ErrorObject = writeResult.Error;
                return false;
            }

            // Each iteration sleeps before reading, so roughly 600 reads fit into the 60-second
            // window.
            DateTime timeout = DateTime.Now.AddSeconds(60);

            // Cleared only after the write succeeds, so an Abort set earlier is discarded and only
            // a later one ends the wait.
            Abort = false;

            while (DateTime.Now < timeout)
            {
                Thread.Sleep(100);

                if (Abort)
                {
                    this.ErrorObject = "Abort";
                    return false;
                }

                IParameterResult commandResult = this.indexParameterManager.Read(param);

                if (commandResult.HasError)
                {
                    this.ErrorObject = commandResult.Error;
                    return false;
                }

                // Any non-zero value counts as pending and sets Progress to 50 again, raising
                // ProgressChanged on every poll.
                int command = Convert.ToInt32(commandResult.ParameterValue.Value);

                if (command == 0)
                {
                    Progress = 100;
                    this.ErrorObject = null;
                    return true;
                }
                else if (command != 0)
                {
                    Progress = 50;
                    this.ErrorObject = null;
                }
            }

            // Nothing is written back when the wait times out.
            this.ErrorObject = "Timeout";
            return false;
        }
    }
}
