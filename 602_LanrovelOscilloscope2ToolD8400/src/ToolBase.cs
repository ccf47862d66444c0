/*
 * Hosts one oscilloscope tool instance for the D8400 target: the constructor pulls view, model,
 * presenter, adapter and safety-validation factories plus named number sets from a tool
 * implementations container, then builds the oscillogram list and a fixed list of scale values.
 * The view, the device facade and the autoscaler are built from those factories and this instance,
 * and later calls such as AutoScale, ImportOscillogramSettings and the number helpers go through
 * them. The context object is held only weakly, and the auto-load flag lives in a static table
 * keyed by the context's hash code. Cleanup releases everything built here, so the instance should
 * not be used afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Common;
using Lanrovel.Oscilloscope2.Tool.D8400.Device;

namespace Lanrovel.Oscilloscope2.Tool.D8400
{
    public class ToolBase : IToolBase, INotifyPropertyChanged
    {
        #region Data Members

        private IOscilloscopeView _oscilloscopeView;
        private IDeviceFacade _deviceFacade;
        private bool _isAutoStartRecordingActive;
        private IAutoScaler _autoScaler;
        private const string MotorControlVariablesCollectionName = "MotorControlVariables";
        private const string ApplicationVariablesCollectionName = "ApplicationVariables";
        /// <summary>
        /// Weak so this tool does not keep its context alive; starts empty until the constructor
        /// assigns it.
        /// </summary>
        private WeakReference _contextObject = new WeakReference(null);
        /// <summary>
        /// Scale values for the Y division selection; DivYSelectionValues returns this same list
        /// and AddValue appends to it.
        /// </summary>
        public List<INumber> result = new List<INumber>();

        /// <summary>
        /// Keyed by each number set's ToString() result, not by the name used to request it from
        /// the container.
        /// </summary>
        private readonly IDictionary<string, INumberSet> _numbersets = new Dictionary<string, INumberSet>();

        #endregion

        #region Constructor Member
        public ToolBase(object contextObject, IToolImplementationsContainer toolImplementationsContainer)
        {
            ContextObject = contextObject;

            #region	Initialize view factory member

            // Both a null container and a container without an IViewFactory end in the same
            // ArgumentNullException.
            var iViewFactory = toolImplementationsContainer?.GetToolImplementation<IViewFactory>();
            if (iViewFactory == null)
            {
                throw new ArgumentNullException(nameof(toolImplementationsContainer));
            }
            ViewFactory = iViewFactory;

            // The second-level factories get the base factories as their BaseFactory right after
            // creation.
            ModelFactory = toolImplementationsContainer.GetToolImplementation<IModelFactory>("SecondLevelModelFactory");
            ModelFactory.BaseFactory = toolImplementationsContainer.GetToolImplementation<IModelFactory>("BaseModelFactory");
            PresenterFactory = toolImplementationsContainer.GetToolImplementation<IPresenterFactory>("SecondLevelPresenterFactory");
            PresenterFactory.BaseFactory = toolImplementationsContainer.GetToolImplementation<IPresenterFactory>("BasePresenterFactory");
            FrameAdapterFactory = toolImplementationsContainer.GetToolImplementation<IAdapterFactory>();
            FrameSafetyValidationFactory = toolImplementationsContainer.GetToolImplementation<ISafetyValidationFactory>();

            #endregion Initialize view factory member

            #region Initialize global settings member

            // The environment adapter is a global setting, so only the first tool instance that
            // finds it unset installs its own.
            if (GlobalToolSettings.Instance.EnvironmentAdapter == null)
            {
                GlobalToolSettings.Instance.EnvironmentAdapter = FrameAdapterFactory.CreateFrameEnvironmentAdapter();
            }

            #endregion Initialize global settings member

            #region Initialize autoscaler member

            // The autoscaler gets this instance, so the number sets and factories it may read must
            // not be used until the rest of the constructor has finished.
            _autoScaler = ViewFactory.CreateAutoScaler(this);

            #endregion Initialize autoscaler member

            #region	Initialize numberset member

            var numberSetNames = new[] { "DOUBLE", "BOOL", "BYTE", "INT16", "UINT16", "INT32", "UINT32" };
            foreach (var numberSetName in numberSetNames)
            {
                try
                {
                    // A name the container cannot resolve is skipped; any exception, including a
                    // duplicate ToString() key from Add, is reported as a quiet error and the loop
                    // goes on with the next name.
                    var numberSet = toolImplementationsContainer.GetDataImplementation<INumberSet>(numberSetName);
                    if (numberSet == null)
                    {
                        continue;
                    }
                    _numbersets.Add(numberSet.ToString(), numberSet);
                }
                catch (Exception e)
                {
                    FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError("Number set not found.", e);
                }
            }

            #endregion Initialize numberset member

            #region Initialize member

            Oscillograms = ModelFactory.CreateOscillogramList();
            IsManufacturerViewModeActive = false;
            IsGuiActive = false;

            // Throws KeyNotFoundException if no loaded set's ToString() gave "DOUBLE".
            var dset = _numbersets["DOUBLE"];
            // i goes 1, 10, ... 1e17, so 18 passes of 3 values each give 54 entries; with the next
            // step at 1e18 the loop ends, which still fits in a long.
            for (var i = 1L; i <= 100000000000000000; i *= 10)
            {
                // Each entry is 1, 2 or 5 passed through Div(1000000) and Mul(i), giving a 1-2-5
                // series per decade, e.g. 1e-6, 2e-6, 5e-6 on the first pass.
                result.Add(dset.CreateNumber(1.0).Div(1000000).Mul(i));
                result.Add(dset.CreateNumber(2.0).Div(1000000).Mul(i));
                result.Add(dset.CreateNumber(5.0).Div(1000000).Mul(i));
            }

            #endregion
        }

        #endregion Constructor Member

        #region Properties

        public object ContextObject
        {
            // Returns null once the context has been collected or after Cleanup, and callers that
            // dereference it then fail.
            get { return _contextObject.IsAlive ? _contextObject.Target : null; }
            private set { _contextObject = new WeakReference(value); }
        }

        public IAdapterFactory FrameAdapterFactory { get; private set; }

        public ISafetyValidationFactory FrameSafetyValidationFactory { get; private set; }

        /// <summary>
        /// Created on first access with this tool and the current context; after Cleanup clears the
        /// field, the next access builds a new facade.
        /// </summary>
        public IDeviceFacade DeviceFacade => _deviceFacade ?? (_deviceFacade = new DeviceFacade8400(this, ContextObject));

        public bool IsSafetyValidationActive { get; set; }

        public bool IsSafetyCheckConfiguration { get; set; }

        public bool IsSafetyCheckRecording { get; set; }

        public IOscilloscopeView OscilloscopeControl
        {
            get
            {
                if (_oscilloscopeView != null)
                {
                    return _oscilloscopeView;
                }
                // Built lazily: the view first, then its presenter, then the toolbar presenter,
                // which gets a back-reference to the view.
                _oscilloscopeView = ViewFactory.CreateView<IOscilloscopeView>(this);
                _oscilloscopeView.Presenter = PresenterFactory.CreatePresenter<IOscilloscopePresenter>();
                _oscilloscopeView.ToolBarView.Presenter = PresenterFactory.CreatePresenter<IToolBarPresenter>();
                ((IToolBarPresenter)_oscilloscopeView.ToolBarView.Presenter).OscilloscopeView = _oscilloscopeView;
                return _oscilloscopeView;
            }
        }

        public IModelFactory ModelFactory { get; private set; }

        public IPresenterFactory PresenterFactory { get; private set; }

        public IViewFactory ViewFactory { get; private set; }

        public IOscillogramList Oscillograms { get; private set; }

        /// <summary>
        /// A direct key match wins; otherwise the five listed names are mapped to alternative keys,
        /// and the indexer throws KeyNotFoundException when that alternative is absent too, e.g.
        /// after Cleanup has cleared the dictionary.
        /// </summary>
        public INumberSet GetNumberSet(string name)
        {
            if (_numbersets.ContainsKey(name))
            {
                return _numbersets[name];
            }

            switch (name)
            {
                case "BYTE":
                    return _numbersets["USINT"];
                case "INT32":
                    return _numbersets["DINT"];
                case "UINT32":
                    return _numbersets["UDINT"];
                case "INT16":
                    return _numbersets["INT"];
                case "UINT16":
                    return _numbersets["UINT"];
                default:
                    return null;
            }
        }

        public void AddValue(INumber v)
        {
            result.Add(v);
        }

        /// <summary>
        /// Matches the boxed runtime type exactly: long, float, decimal and other types return
        /// null, and sbyte uses "SINT", which GetNumberSet never maps to.
        /// </summary>
        public INumberSet GetFittingNumberSet(object number)
        {
            if (number is sbyte)
                return _numbersets["SINT"];

            if (number is byte)
                return _numbersets["USINT"];

            if (number is int)
                return _numbersets["DINT"];

            if (number is uint)
                return _numbersets["UDINT"];

            if (number is short)
                return _numbersets["INT"];

            if (number is ushort)
                return _numbersets["UINT"];

            if (number is double)
                return _numbersets["DOUBLE"];

            if (number is bool)
                return _numbersets["BOOL"];

            return null;
        }

        /// <summary>
        /// Null input also reaches the exception, whose message then names the type as "NULL".
        /// </summary>
        public INumber CreateNumber(object number)
        {
            var numberSet = GetFittingNumberSet(number);
            if (numberSet != null)
            {
                return numberSet.CreateNumber(number);
            }
            var type = number?.GetType().ToString() ?? "NULL";
            throw new NumberException(string.Format(CultureInfo.InvariantCulture, "Number type <{0}> not supported.", type), number);
        }

        public INumber CreateNumber(string numberSetName, string number)
        {
            // Parses with the environment adapter's regional culture, not the current thread
            // culture.
            return CreateNumber(numberSetName, number, FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture);
        }

        public INumber CreateNumber(string numberSetName, string number, IFormatProvider formatProvider)
        {
            // An unknown name that GetNumberSet does not map gives null rather than an exception.
            return GetNumberSet(numberSetName)?.CreateNumber(number, formatProvider);
        }
        #endregion Properties
        public List<INumber> DivYSelectionValues => result;

        #region Methods

        public bool IsManufacturerViewModeActive { get; set; }

        /// <summary>
        /// Static, so every tool instance whose context has the same hash code reads and writes the
        /// same entry.
        /// </summary>
        private static readonly Dictionary<int, bool> IsOscillogramAutoLoadActiveTable = new Dictionary<int, bool>();

        public bool IsOscillogramAutoLoadActive
        {
            get
            {
                var isActive = false;
                // Needs a live context object; a null ContextObject makes GetHashCode throw.
                var key = ContextObject.GetHashCode();
                if (IsOscillogramAutoLoadActiveTable.ContainsKey(key))
                {
                    isActive = IsOscillogramAutoLoadActiveTable[key];
                }
                // A context with no entry reads as false.
                return isActive;
            }
            set
            {
                var isActive = false;
                var key = ContextObject.GetHashCode();
                if (IsOscillogramAutoLoadActiveTable.ContainsKey(key))
                {
                    isActive = IsOscillogramAutoLoadActiveTable[key];
                }
                // Setting false on a missing entry changes nothing and raises no event; only a
                // real change rewrites the entry and notifies.
                if (value == isActive)
                {
                    return;
                }
                if (IsOscillogramAutoLoadActiveTable.ContainsKey(key))
                {
                    IsOscillogramAutoLoadActiveTable.Remove(key);
                }
                IsOscillogramAutoLoadActiveTable.Add(key, value);
                OnPropertyChanged(nameof(IsOscillogramAutoLoadActive));
            }
        }

        public bool IsAutoStartRecordingActive
        {
            get { return _isAutoStartRecordingActive; }
            set
            {
                if (value == _isAutoStartRecordingActive)
                {
                    return;
                }

                _isAutoStartRecordingActive = value;
                OnPropertyChanged(nameof(IsAutoStartRecordingActive));
            }
        }

        public bool IsBitFieldParameterActive => false;

        public bool IsGuiActive { get; set; }

        public bool IsSymbolicResolvingPreferred => false;

        public string TargetPlatformName => "D8400";

        public bool IsSteppedCurveDrawStyleOnlyActive => false;

        /// <summary>
        /// OscilloscopeControl and DeviceFacade are read through their lazy getters, so either one
        /// is created here first if it was never built.
        /// </summary>
        public void Cleanup()
        {
            OscilloscopeControl?.CleanUp();
            DeviceFacade?.Cleanup();
            _numbersets?.Clear();
            _autoScaler?.CleanUp();
            _autoScaler = null;
            _deviceFacade = null;
            _oscilloscopeView = null;
            ContextObject = null;
            // Dropping every handler means nothing subscribed before Cleanup is notified again.
            PropertyChanged = null;
        }

        /// <summary>
        /// Does nothing once Cleanup has cleared the autoscaler.
        /// </summary>
        public void SetAllToZero(IOscillogram oscillogram)
        {
            _autoScaler?.SetAllToZero(oscillogram);
        }

        public void AutoScale(IOscillogram oscillogram)
        {
            _autoScaler?.AutoScale(oscillogram);
        }

        /// <summary>
        /// Copies the setup of an archived oscillogram onto the online oscillogram, and returns
        /// without changes if the archive is null, fails the channel validation or no online
        /// oscillogram exists.
        /// </summary>
        public void ImportOscillogramSettings(IArchivedOscillogram archivedOscillogram)
        {
            if (archivedOscillogram == null)
            {
                return;
            }

            var toolBase = OscilloscopeControl.ToolBarView.ToolBase;
            if (GlobalLosFileChannelValidation.IsOscillogramInvalid(toolBase, archivedOscillogram))
            {
                return;
            }

            var oscillogram = OscilloscopeControl.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
            if (oscillogram == null)
            {
                return;
            }

            var applicationSignalSourceCollection = DeviceFacade.GetSignalSourceCollection(ApplicationVariablesCollectionName);
            var motorControlSignalSourceCollection = DeviceFacade.GetSignalSourceCollection(MotorControlVariablesCollectionName);

            oscillogram.SampleRate = archivedOscillogram.SampleRate;
            oscillogram.TimeBase = archivedOscillogram.TimeBase;
            oscillogram.Comments = string.Empty;
            oscillogram.Position = 0;
            // Only as many channels as both oscillograms have are copied, e.g. 2 archived and 4
            // online copy i = 0 and 1.
            for (var i = 0; i < archivedOscillogram.Channels.Count(); i++)
            {
                if (i >= oscillogram.Channels.Count() || i >= archivedOscillogram.Channels.Count())
                {
                    break;
                }
                var signalSource = archivedOscillogram.Channels[i].SignalSource;
                // The target channel is chosen by the archived channel's Number, not by its
                // position i, so channel Number 3 at i = 1 writes online Channels[3].
                var channelNumber = archivedOscillogram.Channels[i].Number;
                if (signalSource != null && !(signalSource is IVirtualSignalSource))
                {
                    // A device variable is looked up by address, first among application variables
                    // and then among motor control variables; an address found in neither leaves
                    // the channel without a signal source.
                    var variableToClone = applicationSignalSourceCollection[signalSource.Address] ?? motorControlSignalSourceCollection[signalSource.Address];
                    if (variableToClone == null)
                    {
                        signalSource = null;
                    }
                }
                // The online channel gets its own copy instead of the archive's instance.
                signalSource = signalSource?.Clone();

                oscillogram.Channels[channelNumber].SignalSource = signalSource;
                oscillogram.Channels[channelNumber].Color = archivedOscillogram.Channels[i].Color;
                oscillogram.Channels[channelNumber].IsInverted = archivedOscillogram.Channels[i].IsInverted;
                oscillogram.Channels[channelNumber].Div = archivedOscillogram.Channels[i].Div;
                oscillogram.Channels[channelNumber].Offset = archivedOscillogram.Channels[i].Offset;
                oscillogram.Channels[channelNumber].Position = archivedOscillogram.Channels[i].Position;
                oscillogram.Channels[channelNumber].IsAutoScaled = archivedOscillogram.Channels[i].IsAutoScaled;
                oscillogram.Channels[channelNumber].IsVisible = archivedOscillogram.Channels[i].IsVisible;
                oscillogram.Channels[channelNumber].SignalSource = signalSource;
            }
            // Math sources still refer to the channels they referenced before, so ChannelA,
            // ChannelB and ParentChannel are set to the online channels of the same numbers.
            foreach (var channel in oscillogram.Channels)
            {
                if (!(channel.SignalSource is IMathSignalSource signalSource))
                {
                    continue;
                }
                if (signalSource.ChannelA != null)
                {
                    signalSource.ChannelA = oscillogram.Channels[signalSource.ChannelA.Number];
                }
                if (signalSource.ChannelB != null)
                {
                    signalSource.ChannelB = oscillogram.Channels[signalSource.ChannelB.Number];
                }
                signalSource.ParentChannel = channel;
            }
            // The trigger is cloned, its index is reset to -1, and a channel trigger is rebound to
            // the online channel with the same number.
            oscillogram.Trigger = archivedOscillogram.Trigger.Clone();
            oscillogram.Trigger.TriggerIndex = -1;
            if (oscillogram.Trigger is IChannelTrigger channelTrigger && channelTrigger.TriggerChannel != null)
            {
                channelTrigger.TriggerChannel = oscillogram.Channels[channelTrigger.TriggerChannel.Number];
            }

            // The setup is backed up only after all channels and the trigger are in place, and the
            // oscillogram is then marked as changed by the user.
            oscillogram.BackupSetup();
            oscillogram.IsChangedByUser = true;
        }
        #endregion Methods

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
