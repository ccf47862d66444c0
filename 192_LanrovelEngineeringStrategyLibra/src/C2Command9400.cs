/*
 * Runs a class-2 command on a device by writing it as a 32-bit value to code 2 subindex 0. It then
 * polls the device every 500 ms, for up to 1000 seconds, until it reports completion or an error.
 * The parameter polled depends on hasC8, fixed at construction: code 8 when the device description
 * lists code 8, otherwise code 3. Commands in directCommands return as soon as the write succeeds.
 * Device error codes can be turned into error objects through the IErrorTextManager passed to
 * Execute; other failures leave a communication error or the texts Abort or Timeout in
 * ErrorObject.
 */
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using Lanrovel.Engineering.ErrorTexts.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// produce for C2 command sending and result tracing
    /// </summary>
    [CLSCompliant(false)]
    public class C2Command9400
    {
        #region Constants

        /// <summary>
        /// Command numbers that give no completion report, so Execute returns true right after
        /// writing them, with Progress still 0.
        /// </summary>
        private static readonly List<uint> directCommands = new List<uint>
                                                               {
                                                                   // callback after action because direct command with no timeing
                                                                   41,  // mtCmdEncCmpRef
                                                                   42,  // mtCmdCtlMotorStop
                                                                   43,  // mtCmdCtlMotorStart
                                                                   45,  // mtEleObsDecelStop
                                                                   46,  // mtCmdMotObsStart
                                                                   47,  // mtCmdMotObsParaSet
                                                                   48,  // mtCmdMotObsParaClear
                                                                   730, // mtIdentifyState
                                                                   731, // mtIdentifyEncoder
                                                                   732, // mtIdentifyInverter
                                                                   733, // mtIdentify
                                                                   11000// mtCmdBrkManRelPrep
                                                               };
        #endregion

        #region Fields

        private readonly IParameterCommunication parameterCommunication;
        private readonly IDevice device;
        /// <summary>
        /// Chooses the status parameter polled by Execute; set only by the constructors and not
        /// changed afterwards.
        /// </summary>
        private readonly bool hasC8;
        private int progress;

        #endregion

        #region Constructor

        public C2Command9400(IDevice device, IParameterCommunication parameterCommunication)
        {
            this.parameterCommunication = parameterCommunication;
            this.device = device;
            // This constructor has no device description, so polling always uses code 3.
            this.hasC8 = false;
        }

        public C2Command9400(IDevice device, IParameterCommunication parameterCommunication, ILxdDescriptionManager descriptionManager)
        {
            this.parameterCommunication = parameterCommunication;
            this.device = device;
            this.hasC8 = false;
            // Each step of the lookup may yield null, and any null leaves hasC8 false, falling
            // back to code 3.
            if (descriptionManager != null)
            {
                var lxd = descriptionManager.GetLxd(device);
                if (lxd != null)
                {
                    var codelist = lxd.CodeList;
                    if (codelist != null)
                    {
                        // Only the presence of code 8 in the description's code list matters, not
                        // its value.
                        hasC8 = codelist.GetCode(8) != null;
                    }
                }
            }
        }
        #endregion

        #region Events

        public event EventHandler ProgressChanged;
        #endregion

        #region Properties

        /// <summary>
        /// Execute sets this to false after the write, so a request made before the call is
        /// discarded.
        /// </summary>
        public bool Abort { get; set; }
        public int Progress
        {
            get {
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
        /// <param name="errorTextManager">to lookup error</param>
        /// <returns>error</returns>
        public bool Execute(uint command, IErrorTextManager errorTextManager)
        {
            this.ErrorObject = null;
            // Cleared so that a progress value or error from an earlier run on this instance is
            // not reported again.
            this.Progress = 0;

            // open connection
            IResult<ParameterId, bool> writeResult = this.parameterCommunication.WriteUInt(this.device, new CodeId(2, 0), command);
            if (writeResult.HasError)
            {
                this.ErrorObject = writeResult.ErrorObject;
                return false;
            }

            if (directCommands.Contains(command))
            {
                return true;
            }

            // Wall-clock deadline fixed when polling starts; progress updates in the code-8 path
            // do not extend it.
            DateTime timeout = DateTime.Now.AddSeconds(1000);
            this.Abort = false;

            while (DateTime.Now < timeout)
            {
                // Abort is checked both before and after the half-second wait, so a cancel request
                // does not cost one more device read.
                if (this.Abort)
                {
                    ErrorObject = "Abort";
                    return false;
                }
                Thread.Sleep(500);
                if (this.Abort)
                {
                    ErrorObject = "Abort";
                    return false;
                }

                // some instances of 9400 class-2 need to read cmd0x8
                if (hasC8)
                {
                    IResult<ParameterId, uint> result = this.parameterCommunication.ReadUInt(this.device, new CodeId(8, 0));
                    if (result.HasError)
                    {
                        this.ErrorObject = result.ErrorObject;
                        return false;
                    }

                    uint stateProgress = result.ResultObject;
                    // While bit 31 is set the command is still running and the low 16 bits carry
                    // progress; once it clears, the same bits carry the result code. E.g.
                    // 0x80000032 gives Progress 50 and polling goes on, 0x00000000 succeeds, and
                    // 0x00000105 fails with code 0x0105.
                    uint state = stateProgress & 0x80000000;
                    uint errorcode = stateProgress & 0xFFFF;
                    if (state != 0)
                    {
                        // The low 16 bits are passed through unchecked, so whatever they hold
                        // becomes the progress figure.
                        Progress = Convert.ToInt32(errorcode);
                    }
                    else
                    {
                        if (errorcode == 0)
                        {
                            Progress = 100;
                            return true;
                        }

                        // Progress is set to 100 on failure as well, so listeners see the run as
                        // finished.
                        Progress = 100;  // even if error
                        // The raw 16-bit code is kept as the error object unless an error text
                        // manager is available to resolve it.
                        ErrorObject = errorcode;
                        if (errorTextManager != null)
                        {
                            ErrorObject = errorTextManager.GetErrorObject(errorTextManager.ErrorClassDevice, errorcode);
                        }
                        return false;
                    }
                }
                else
                {
                    IResult<ParameterId, uint> result = this.parameterCommunication.ReadUInt(this.device, new CodeId(3, 0));
                    if (result.HasError)
                    {
                        this.ErrorObject = result.ErrorObject;
                        return false;
                    }

                    // Code 3 has no separate busy flag: its low 16 bits are 0 on success, 0x8502
                    // while busy, and anything else is an error.
                    uint state = result.ResultObject;
                    uint errorcode = state & 0xFFFF;
                    if (errorcode == 0)
                    {
                        Progress = 100;
                        return true;
                    }

                    // While the code is 0x8502 Progress is not updated, so listeners see 0 until
                    // the end.
                    if (errorcode != 0x8502)
                    {
                        Progress = 100; // even if error
                        // Unlike the code-8 path, the full 32-bit value, not just its low 16 bits,
                        // is kept and passed to the error lookup.
                        ErrorObject = state;
                        if (errorTextManager != null)
                        {
                            ErrorObject = errorTextManager.GetErrorObject(errorTextManager.ErrorClassDevice, state);
                        }
                        return false;
                    }
                }
            }

            ErrorObject = "Timeout";
            return false;
        }
        #endregion
    }
}
