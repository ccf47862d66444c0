using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Logging.Contracts;

namespace CommissioningSequence
{
    /// <summary>
    /// A step of the commissioning sequence (the wizard core is in no part; written from the
    /// steps' calls): its result, the buttons it allows, its protocols, and the drive parameters it
    /// reads and writes through the parameter manager. The first write of a parameter keeps its
    /// original value in the sequence, so that the summary can list and restore what changed.
    /// </summary>
    public abstract class Step : INotifyPropertyChanged
    {
        /// <summary>Whether the step's work is running.</summary>
        public enum Status
        {
            NotRunning,
            Running,
            Calculating
        }

        /// <summary>Where the step's export and import buttons are shown.</summary>
        public enum ExportImportAccess
        {
            None,
            StepArea,
            SequenceArea
        }

        // The drive's objects the steps use: the oscilloscope, the test movement, limits and the
        // CiA 402 status, velocity, position and encoder objects.
        protected static readonly IndexId IndexId2604Sub0 = new IndexId(0x2604, 0);
        protected static readonly IndexId IndexId2605Sub0 = new IndexId(0x2605, 0);
        protected static readonly IndexId IndexId2606Sub0 = new IndexId(0x2606, 0);
        protected static readonly IndexId IndexId2607Sub0 = new IndexId(0x2607, 0);
        protected static readonly IndexId IndexId2609Sub2 = new IndexId(0x2609, 2);
        protected static readonly IndexId IndexId2609Sub3 = new IndexId(0x2609, 3);
        protected static readonly IndexId IndexId2609Sub4 = new IndexId(0x2609, 4);
        protected static readonly IndexId IndexId2610Sub0 = new IndexId(0x2610, 0);
        protected static readonly IndexId IndexId2611Sub0 = new IndexId(0x2611, 0);
        protected static readonly IndexId IndexId2612Sub1 = new IndexId(0x2612, 1);
        protected static readonly IndexId IndexId2612Sub2 = new IndexId(0x2612, 2);
        protected static readonly IndexId IndexId2613Sub2 = new IndexId(0x2613, 2);
        protected static readonly IndexId IndexId2613Sub3 = new IndexId(0x2613, 3);
        protected static readonly IndexId IndexId2613Sub4 = new IndexId(0x2613, 4);
        protected static readonly IndexId IndexId2616Sub0 = new IndexId(0x2616, 0);
        protected static readonly IndexId IndexId2820Sub1 = new IndexId(0x2820, 1);
        protected static readonly IndexId IndexId2824Sub0 = new IndexId(0x2824, 0);
        protected static readonly IndexId IndexId2825Sub0 = new IndexId(0x2825, 0);
        protected static readonly IndexId IndexId2900Sub1 = new IndexId(0x2900, 1);
        protected static readonly IndexId IndexId2920Sub1 = new IndexId(0x2920, 1);
        protected static readonly IndexId IndexId2921Sub1 = new IndexId(0x2921, 1);
        protected static readonly IndexId IndexId2921Sub2 = new IndexId(0x2921, 2);
        protected static readonly IndexId IndexId2921Sub3 = new IndexId(0x2921, 3);
        protected static readonly IndexId IndexId2921Sub4 = new IndexId(0x2921, 4);
        protected static readonly IndexId IndexId2921Sub5 = new IndexId(0x2921, 5);
        protected static readonly IndexId IndexId2980Sub0 = new IndexId(0x2980, 0);
        protected static readonly IndexId IndexId2981Sub0 = new IndexId(0x2981, 0);
        protected static readonly IndexId IndexId500ASub37 = new IndexId(0x500A, 37);
        protected static readonly IndexId IndexId500DSub37 = new IndexId(0x500D, 37);
        protected static readonly IndexId IndexId6040Sub0 = new IndexId(0x6040, 0);
        protected static readonly IndexId IndexId6041Sub0 = new IndexId(0x6041, 0);
        protected static readonly IndexId IndexId6044Sub0 = new IndexId(0x6044, 0);
        protected static readonly IndexId IndexId6064Sub0 = new IndexId(0x6064, 0);
        protected static readonly IndexId IndexId608FSub1 = new IndexId(0x608F, 1);
        protected static readonly IndexId IndexId60E0Sub0 = new IndexId(0x60E0, 0);
        protected static readonly IndexId IndexId60E1Sub0 = new IndexId(0x60E1, 0);

        /// <summary>The object whose sub-indices hold the oscilloscope's recorded channels, as raw device words.</summary>
        private const int OscilloscopeDataIndex = 0x2614;

        protected readonly ParameterMonitorComponent parameterMonitorComponent;
        private StepResult result;
        private bool readyToCloseSequence;

        protected Step(Sequence sequence)
        {
            Sequence = sequence;
            parameterMonitorComponent = new ParameterMonitorComponent(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Sequence Sequence { get; }

        public bool IsActive { get; private set; }

        public StepResult Result
        {
            get => result;
            protected set
            {
                result = value;
                OnPropertyChanged();
            }
        }

        /// <summary>Gets or sets a value indicating whether the sequence may close after this step.</summary>
        public bool ReadyToCloseSequence
        {
            get => readyToCloseSequence;
            protected set
            {
                if (readyToCloseSequence == value) return;
                readyToCloseSequence = value;
                OnPropertyChanged();
            }
        }

        protected ILog Log => SystemManager.GetService<ILog>();

        public virtual bool NavigateForwardAvailable => true;

        public virtual bool NavigateForwardEnabled => true;

        public virtual bool NavigateBackwardEnabled => true;

        public virtual bool CloseEnabled => true;

        public virtual bool SkipAvailable => false;

        public virtual bool SkipEnabled => false;

        public virtual bool ExportAvailable => false;

        public virtual bool ExportEnabled => false;

        public virtual bool ImportAvailable => false;

        public virtual bool ImportEnabled => false;

        public virtual bool ReplaceCloseButtonTextByFinish => false;

        public virtual ExportImportAccess AccessibilityExportImport => ExportImportAccess.None;

        public virtual string ToolTipExportButton => string.Empty;

        /// <summary>The step is shown: the monitored parameters are read while it stays shown.</summary>
        public virtual void Activate()
        {
            IsActive = true;
            parameterMonitorComponent.Start();
        }

        public virtual void Deactivate()
        {
            parameterMonitorComponent.Stop();
            IsActive = false;
        }

        /// <summary>The sequence is being closed on this step.</summary>
        public virtual void PrepareClose()
        {
        }

        /// <summary>Sets the step's result as the user leaves it in the given direction.</summary>
        internal virtual void RefreshResultWhenLeaving(Sequence.Navigation navigation)
        {
        }

        public virtual IList<string> GetUserProtocolEntries() => new List<string>();

        public virtual Sequence.ExportSaveFileDialogInitialization GetExportInitialization() => null;

        public virtual void WriteExpertProtocol(string targetFilePath)
        {
        }

        public virtual void WriteUserProtocol(string targetFilePath)
        {
        }

        public virtual void Import(string sourceFilePath, AnnounceImportDeveloperMessage announceImportDeveloperMessage)
        {
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>The handler is called with each reading of the parameter while the step is shown.</summary>
        protected void RegisterParameterResultNotificationHandler(IndexId indexId, EventHandler<ParameterResultEventArgs> handler)
        {
            parameterMonitorComponent.Register(indexId, handler);
        }

        protected IParameter GetParameter(IndexId indexId)
        {
            var device = Sequence?.Device;
            return device == null ? null : SystemManager.GetService<IParameterManager>()?.GetParameter(device, indexId);
        }

        /// <summary>Reads the parameter from the device; an unknown parameter or a failed read is an error.</summary>
        protected IResult<IParameterResult> Read(IndexId indexId)
        {
            var parameter = GetParameter(indexId);
            if (parameter == null)
            {
                return new Result<IParameterResult>(null, PredefinedError.UnknownVariable);
            }

            var parameterResult = SystemManager.GetService<IParameterManager>().Read(parameter);
            return new Result<IParameterResult>(parameterResult, parameterResult == null || parameterResult.HasError ? PredefinedError.CommunicationFault : (object)null);
        }

        protected IResult<IParameterResult> Write(IndexId indexId, object value)
        {
            var parameter = GetParameter(indexId);
            if (parameter == null)
            {
                return new Result<IParameterResult>(null, PredefinedError.UnknownVariable);
            }

            return Write(SystemManager.GetService<IParameterManager>().CreateParameterValue(parameter, value, null));
        }

        /// <summary>Writes the value to the device, keeping the parameter's value from before the sequence's first write.</summary>
        protected IResult<IParameterResult> Write(IParameterValue parameterValue)
        {
            var manager = SystemManager.GetService<IParameterManager>();
            if (parameterValue?.Parameter == null || manager == null)
            {
                return new Result<IParameterResult>(null, PredefinedError.UnknownVariable);
            }

            var id = parameterValue.Parameter.Id;
            if (Sequence != null && id != null && !Sequence.OriginalValues.ContainsKey(id))
            {
                var original = manager.Read(parameterValue.Parameter);
                if (original != null && !original.HasError)
                {
                    Sequence.OriginalValues[id] = original.ParameterValue;
                }
            }

            var parameterResult = manager.Write(parameterValue);
            return new Result<IParameterResult>(parameterResult, parameterResult == null || parameterResult.HasError ? PredefinedError.CommunicationFault : (object)null);
        }

        /// <summary>The drive's warning state from its CiA 402 status word: 2 for a fault (or no answer), 1 for a warning, else 0.</summary>
        protected int GetWarnState()
        {
            var statusWord = ReadStatusWord();
            if (statusWord == null || (statusWord & 0x0008) != 0) return 2;
            return (statusWord & 0x0080) != 0 ? 1 : 0;
        }

        /// <summary>Whether the drive's controller is inhibited (the status word does not show operation enabled).</summary>
        protected bool ControllerIsInhibited()
        {
            var statusWord = ReadStatusWord();
            return statusWord != null && (statusWord & 0x0004) == 0;
        }

        /// <summary>Enables the inverter through the CiA 402 control word (shutdown, switch on, enable operation), switching it off first where asked.</summary>
        protected void EnableInverter(bool disableFirst)
        {
            if (disableFirst)
            {
                DisableInverter();
            }

            Write(IndexId6040Sub0, 0x06);
            Write(IndexId6040Sub0, 0x07);
            Write(IndexId6040Sub0, 0x0F);
        }

        protected void DisableInverter()
        {
            Write(IndexId6040Sub0, 0x06);
        }

        /// <summary>Whether the actual velocity is within the given limit of standstill.</summary>
        protected bool Is_Stopped(double limit)
        {
            var velocity = Read(IndexId6044Sub0);
            return !velocity.HasError && Math.Abs(Convert.ToDouble(velocity.ResultObject.ParameterValue.Value)) <= limit;
        }

        /// <summary>Whether the oscilloscope is recording (its state active or busy).</summary>
        protected bool CheckOscIsRunning()
        {
            var state = Read(IndexId2616Sub0);
            if (state.HasError) return false;
            var value = Convert.ToInt32(state.ResultObject.ParameterValue.DeviceValue) & 15;
            return value == 2 || value == 6;
        }

        /// <summary>
        /// Reads the recorded samples of the oscilloscope's channels into the arrays: channel
        /// firstChannel + i into data[i], each sample a little-endian signed word of the channel's
        /// width in bytes, the first <paramref name="offset"/> samples skipped.
        /// </summary>
        protected void StoreScopeData(double[][] data, int channels, int firstChannel, int width1, int width2, int width3, int offset)
        {
            var communication = SystemManager.GetService<IParameterCommunication>();
            var widths = new[] { width1, width2, width3 };
            for (var i = 0; i < channels && i < data.Length; i++)
            {
                var raw = communication?.ReadByteArray(Sequence.Device, new IndexId(OscilloscopeDataIndex, firstChannel + i));
                var bytes = raw == null || raw.HasError ? new byte[0] : raw.ResultObject ?? new byte[0];
                var width = widths[Math.Min(i, widths.Length - 1)];
                var count = Math.Max(0, bytes.Length / width - offset);
                data[i] = new double[count];
                for (var n = 0; n < count; n++)
                {
                    long word = 0;
                    var start = (n + offset) * width;
                    for (var b = width - 1; b >= 0; b--)
                    {
                        word = (word << 8) | bytes[start + b];
                    }

                    var bits = 8 * width;
                    if (bits < 64 && (word & (1L << (bits - 1))) != 0)
                    {
                        word -= 1L << bits;
                    }

                    data[i][n] = word;
                }
            }
        }

        /// <summary>The number of a protocol line ("Name [unit] = value") or of a plain number.</summary>
        protected static double ExtractDoubleValue(string text)
        {
            var value = text.Substring(text.IndexOf('=') + 1).Trim();
            return double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out var result)
                ? result
                : double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private int? ReadStatusWord()
        {
            var statusWord = Read(IndexId6041Sub0);
            if (statusWord.HasError) return null;
            return Convert.ToInt32(statusWord.ResultObject.ParameterValue.Value);
        }
    }
}
