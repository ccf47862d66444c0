/*
 * Acts as the central object of the i700 oscilloscope tool: the constructor takes the view, model,
 * presenter, adapter and safety-validation factories from the implementations container, registers
 * the number sets by name, builds the oscillogram list and fills the list of per-division values.
 * Number creation in GetNumberSet, GetFittingNumberSet and CreateNumber all reads the shared
 * number-set dictionary. The oscilloscope view and device facade are built lazily on first access
 * and released by Cleanup, which also empties the number sets. ImportOscillogramSettings copies an
 * archived oscillogram's setup onto the view's online oscillogram and points channel references at
 * the online channels. The oscillogram auto-load flag lives in a static table keyed by the context
 * object's hash code rather than in the instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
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
using Lanrovel.Oscilloscope2.Tool.i700.Device;
using IAdapterFactory = Lanrovel.Engineering.Oscilloscope.Contracts.Adapter.IAdapterFactory;

namespace Lanrovel.Oscilloscope2.Tool.i700
{
    /// <summary>
    ///     Represents the base class for the Tool
    /// </summary>
    public class ToolBase : IToolBase, INotifyPropertyChanged
    {
        /// <summary>
        /// The container must supply a view factory, otherwise ArgumentNullException is thrown
        /// before any other factory is fetched. The second-level model and presenter factories are
        /// each given a base factory. The global environment adapter is created only while none is
        /// set, so later instances reuse the first one.
        /// </summary>
        public ToolBase(object contextObject, IToolImplementationsContainer toolImplementationsContainer)
        {
            // Held through a WeakReference, so the tool does not keep the context object alive.
            ContextObject = contextObject;

            var viewFactory = toolImplementationsContainer?.GetToolImplementation<IViewFactory>();
            if (null == viewFactory) throw new ArgumentNullException(nameof(toolImplementationsContainer));
            this.ViewFactory = viewFactory;

            this.ModelFactory = toolImplementationsContainer.GetToolImplementation<IModelFactory>("SecondLevelModelFactory");
            this.ModelFactory.BaseFactory = toolImplementationsContainer.GetToolImplementation<IModelFactory>("BaseModelFactory");

            this.PresenterFactory = toolImplementationsContainer.GetToolImplementation<IPresenterFactory>("SecondLevelPresenterFactory");
            this.PresenterFactory.BaseFactory = toolImplementationsContainer.GetToolImplementation<IPresenterFactory>("BasePresenterFactory");

            this.FrameAdapterFactory = toolImplementationsContainer.GetToolImplementation<IAdapterFactory>();
            this.FrameSafetyValidationFactory = toolImplementationsContainer.GetToolImplementation<ISafetyValidationFactory>();
            if (null == GlobalToolSettings.Instance.EnvironmentAdapter) {
                GlobalToolSettings.Instance.EnvironmentAdapter = this.FrameAdapterFactory.CreateFrameEnvironmentAdapter();
            }

            // SetAllToZero and AutoScale forward to this scaler, so it has to exist before either
            // is called.
            _autoScaler = this.ViewFactory.CreateAutoScaler(this);
            // FamilyNumberSetNames is virtual and is read here in the base constructor, so an
            // override runs before the derived constructor body and must not depend on fields that
            // body sets.
            var numbersetnames = new[] {
                "BOOL",
                "USINT", "INT", "DINT", "LINT",
                "ULINT", "SINT", "UINT", "UDINT",
                "DOUBLE", "FLOAT"
            };
            foreach (var name in numbersetnames.Concat(FamilyNumberSetNames))
            {
                try
                {
                    // A name with no implementation yields null and is skipped. Any exception is
                    // reported as a quiet error and the loop moves on to the next name.
                    var ns = toolImplementationsContainer.GetDataImplementation<INumberSet>(name);
                    if (null == ns) continue;

                    // The key is the set's ToString() value, not the requested name, so later
                    // lookups such as "DOUBLE" or "ULINT" succeed only when the two match. A
                    // duplicate key makes Add throw, and the catch below reports that too.
                    this._numbersets.Add(ns.ToString(), ns);
                }
                catch (Exception ex)
                {
                    FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError("Number set not found.", ex);
                }
            }
            this.Oscillograms = this.ModelFactory.CreateOscillogramList();
            IsManufacturerViewModeActive = false;
            IsGuiActive = false;
            // The DOUBLE set must have been registered above; otherwise the indexer throws
            // KeyNotFoundException and construction fails.
            var double_numbset = _numbersets["DOUBLE"];
            // The multiplier takes the values 1, 10, … up to 10^17, which is 18 passes. After that
            // it becomes 10^18, still within long, and the loop ends. Each pass adds three
            // entries, giving 54 in all. For multiplier 1000, the entries are 1, 2 and 5 passed
            // through Div(1000000) and Mul(1000), which is 0.001, 0.002 and 0.005.
            for(long imultiplier = 1; imultiplier <= 100000000000000000; imultiplier *= 10)
            {
                result.Add(double_numbset.CreateNumber(1.0).Div(1000000).Mul(imultiplier));
                result.Add(double_numbset.CreateNumber(2.0).Div(1000000).Mul(imultiplier));
                result.Add(double_numbset.CreateNumber(5.0).Div(1000000).Mul(imultiplier));
            }
        }

        public object ContextObject
        {
            // Returns null once the context object has been collected.
            get { return _contextObject.IsAlive ? _contextObject.Target : null; }
            private set { _contextObject = new WeakReference(value); }
        }

        /// <summary>
        ///     Gets the host factory for host independent adapters.
        /// </summary>
        public IAdapterFactory FrameAdapterFactory { get; }

        /// <summary>
        ///     Gets the frame safety validation factory.
        /// </summary>
        public ISafetyValidationFactory FrameSafetyValidationFactory { get; }

        /// <summary>
        /// Created through the virtual CreateDeviceFacade on first access. Cleanup clears the
        /// field, so the next access creates a new facade.
        /// </summary>
        public IDeviceFacade DeviceFacade => _deviceFacade ?? (_deviceFacade = CreateDeviceFacade());

        /// <summary>
        /// The facade of the device family; the i500 and i750 tools (290, 603) build on this tool
        /// with their own.
        /// </summary>
        protected virtual IDeviceFacade CreateDeviceFacade() => new DeviceFacadeI700(this, ContextObject);

        /// <summary>
        /// The number sets a family adds to the common ones.
        /// </summary>
        protected virtual IEnumerable<string> FamilyNumberSetNames => Enumerable.Empty<string>();

        public bool IsSafetyValidationActive { get; set; }

        public bool IsSafetyCheckConfiguration { get; set; }


        public bool IsSafetyCheckRecording { get; set; }


        /// <summary>
        /// Lazily builds the view and assigns the oscilloscope presenter and the toolbar presenter.
        /// Cleanup reads this property, so it builds the view first when none exists yet.
        /// </summary>
        public IOscilloscopeView OscilloscopeControl
        {
            get
            {
                if (_oscilloscopeView != null) return _oscilloscopeView;
                _oscilloscopeView = ViewFactory.CreateView<IOscilloscopeView>(this);
                _oscilloscopeView.Presenter = PresenterFactory.CreatePresenter<IOscilloscopePresenter>();
                // The toolbar presenter is given its back reference to the view only after it has
                // been attached to the view's toolbar.
                _oscilloscopeView.ToolBarView.Presenter = PresenterFactory.CreatePresenter<IToolBarPresenter>();
                ((IToolBarPresenter)_oscilloscopeView.ToolBarView.Presenter).OscilloscopeView = _oscilloscopeView;
                return _oscilloscopeView;
            }
        }

        public IModelFactory ModelFactory { get; }

        public IPresenterFactory PresenterFactory { get; }

        public IViewFactory ViewFactory { get; }

        public IOscillogramList Oscillograms { get; }

        /// <summary>
        /// Looks first for an exact, case-sensitive key. If that fails, it maps upper-cased .NET
        /// type names to the registered sets. For example, "Int32" is not a key, becomes "INT32"
        /// and returns the DINT set, while "double" becomes "DOUBLE", is not in the alias list, and
        /// returns null. Null or empty input returns null.
        /// </summary>
        public INumberSet GetNumberSet(string name)
        {
            if(string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (_numbersets.ContainsKey(name))
                return _numbersets[name];
            name = name.ToUpperInvariant();
            if ("SBYTE".Equals(name)) return _numbersets["SINT"];
            if ("BYTE".Equals(name)) return _numbersets["USINT"];
            if ("INT16".Equals(name)) return _numbersets["INT"];
            if ("UINT16".Equals(name)) return _numbersets["UINT"];
            if ("INT32".Equals(name)) return _numbersets["DINT"];
            if ("UINT32".Equals(name)) return _numbersets["UDINT"];
            if ("INT64".Equals(name)) return _numbersets["LINT"];
            if ("UINT64".Equals(name)) return _numbersets["ULINT"];
            return null;
        }
        /// <summary>
        /// Appends to the same list that DivYSelectionValues exposes.
        /// </summary>
        public void AddValue(INumber v){
            result.Add(v);
        }

        /// <summary>
        /// Matches the exact runtime type of the boxed value, so a boxed int returns DINT and never
        /// LINT. Types such as decimal, char or string, and null, return null. It is virtual so a
        /// family can recognise more types.
        /// </summary>
        public virtual INumberSet GetFittingNumberSet(object number)
        {
            if(number is UInt64)
                return _numbersets["ULINT"];
            if (number is Int64)
                return _numbersets["LINT"];
            if (number is Int32)
                return _numbersets["DINT"];
            if (number is UInt32)
                return _numbersets["UDINT"];
            if (number is Int16)
                return _numbersets["INT"];
            if (number is UInt16)
                return _numbersets["UINT"];
            if (number is SByte)
                return _numbersets["SINT"];
            if (number is Byte)
                return _numbersets["USINT"];
            if (number is Double)
                return _numbersets["DOUBLE"];
            if (number is float)
                return _numbersets["FLOAT"];
            if (number is Boolean)
                return _numbersets["BOOL"];
            return null;
        }

        /// <summary>
        /// When no number set fits, a NumberException is thrown whose message names the runtime
        /// type, or "NULL" for a null argument.
        /// </summary>
        public INumber CreateNumber(object number)
        {
            var ns = GetFittingNumberSet(number);
            if (ns != null)
                return ns.CreateNumber(number);
            var inum = number?.GetType().ToString() ?? "NULL";
            throw new NumberException(
                string.Format(System.Globalization.CultureInfo.InvariantCulture, "Number type <{0}> not supported.", inum), number);
        }

        /// <summary>
        /// Parses using the regional culture of a newly created environment adapter.
        /// </summary>
        public INumber CreateNumber(string numberSetName, string number)
        {
            return CreateNumber(numberSetName, number, FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture);
        }

        public INumber CreateNumber(string numberSetName, string number, IFormatProvider formatProvider)
        {
            // Only exact keys are accepted; the aliases that GetNumberSet maps are not. An unknown
            // name returns null instead of throwing.
            return !_numbersets.ContainsKey(numberSetName) ? null : _numbersets[numberSetName].CreateNumber(number, formatProvider);
        }

        /// <summary>
        /// Returns the live list and not a copy, so changes made by callers affect every user of
        /// the tool.
        /// </summary>
        public List<INumber> DivYSelectionValues { get { return result; } }

        public bool IsManufacturerViewModeActive { get; set; }

        public bool IsBitFieldParameterActive => false;

        public bool IsOscillogramAutoLoadActive
        {
            get
            {
                var active = false;
                // Needs a live context object, because GetHashCode is called on ContextObject. A
                // context with no entry reads as false.
                var contextId = ContextObject.GetHashCode();
                if (IsOscillogramAutoLoadActiveTable.ContainsKey(contextId))
                {
                    active = IsOscillogramAutoLoadActiveTable[contextId];
                }
                return active;
            }

            set
            {
                // A missing entry counts as false, so setting false on a fresh context changes
                // nothing and raises no event. A real change replaces the entry and raises
                // PropertyChanged.
                var toolBaseActiveOld = false;
                var contextId = ContextObject.GetHashCode();
                if (IsOscillogramAutoLoadActiveTable.ContainsKey(contextId))
                {
                    toolBaseActiveOld = IsOscillogramAutoLoadActiveTable[contextId];
                }
                if (value == toolBaseActiveOld) return;
                if (IsOscillogramAutoLoadActiveTable.ContainsKey(contextId))
                {
                    IsOscillogramAutoLoadActiveTable.Remove(contextId);
                }
                IsOscillogramAutoLoadActiveTable.Add(contextId, value);
                OnPropertyChanged(nameof(IsOscillogramAutoLoadActive));
            }
        }

        public bool IsAutoStartRecordingActive
        {
            get { return _isAutoStartRecordingActive; }
            set
            {
                // PropertyChanged is raised only when the value actually changes.
                if (value == _isAutoStartRecordingActive) return;
                _isAutoStartRecordingActive = value;
                OnPropertyChanged(nameof(IsAutoStartRecordingActive));
            }
        }

        public bool IsGuiActive { get; set; }

        public bool IsSteppedCurveDrawStyleOnlyActive => false;

        public bool IsSymbolicResolvingPreferred => false;

        public virtual string TargetPlatformName => "i700";

        /// <summary>
        ///     Releases all resources.
        /// </summary>
        public void Cleanup()
        {
            // The view and facade are read through their properties, so a missing one is built
            // before it is cleaned up. Afterwards the indexer lookups on the number sets throw
            // KeyNotFoundException, and the cleared fields let the lazy getters rebuild. Clearing
            // PropertyChanged drops every subscriber.
            OscilloscopeControl?.CleanUp();
            DeviceFacade?.Cleanup();
            _numbersets.Clear();
            _autoScaler?.CleanUp();

            _autoScaler = null;
            _deviceFacade = null;
            _oscilloscopeView = null;
            PropertyChanged = null;
        }

        /// <summary>
        ///     Sets the given oscillogram channels div to zero and the position values to zero.
        /// </summary>
        /// <param name="oscillogram">Oscillogram to set</param>
        public void SetAllToZero(IOscillogram oscillogram)
        {
            _autoScaler.SetAllToZero(oscillogram);
        }

        /// <summary>
        ///     Auto scale the oscillogram deatils when trend gets changed
        /// </summary>
        /// <param name="oscillogram">Oscillogram used to update</param>
        public void AutoScale(IOscillogram oscillogram)
        {
            _autoScaler.AutoScale(oscillogram);
        }

        /// <summary>
        ///     Bring the properties of archived oscillograms onto the online oscillogram.
        /// </summary>
        /// <param name="archivedOscillogram">Archived oscillogram to use for import</param>
        public void ImportOscillogramSettings(IArchivedOscillogram archivedOscillogram)
        {
            // Returns silently in three cases: a null archive, an archive that
            // GlobalLosFileChannelValidation rejects, or no online oscillogram among the toolbar's
            // oscillograms.
            if (archivedOscillogram == null) return;
            if (GlobalLosFileChannelValidation.IsOscillogramInvalid(OscilloscopeControl.ToolBarView.ToolBase,
                    archivedOscillogram))
            {
                return;
            }
            var io = OscilloscopeControl.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
            if (io == null) return;

            var parameterDictionary = this.DeviceFacade.GetSignalSourceCollection(ParametersCollectionName);
            var ivDictionary = this.DeviceFacade.GetSignalSourceCollection(InternalVariablesCollectionName);

            // Sample rate and time base are taken from the archive, while comments and the
            // horizontal position are reset instead of copied.
            io.SampleRate = archivedOscillogram.SampleRate;
            io.TimeBase = archivedOscillogram.TimeBase;

            io.Comments = string.Empty;
            io.Position = 0;

            // Stops at the smaller of the two channel counts. Each archived channel is written to
            // the online slot given by its Number, not by i. For example, with 4 archived and 2
            // online channels, only archived channels 0 and 1 are copied, each into the slot its
            // Number names.
            for (var i = 0; i < archivedOscillogram.Channels.Count(); i++)
            {
                if (!(i < io.Channels.Count() && i < archivedOscillogram.Channels.Count())) break;
                var source = archivedOscillogram.Channels[i].SignalSource;
                var channelindex = archivedOscillogram.Channels[i].Number;
                try
                {
                    // A non-virtual source is kept only if the device knows it, either by address
                    // among the parameters or by name among the internal variables. Any exception
                    // during this lookup drops the source. Virtual sources are kept unchanged, and
                    // a kept source is cloned before it is assigned.
                    if (null != source && !(source is IVirtualSignalSource))
                    {
                        if (null == parameterDictionary[source.Address] && null == ivDictionary[source.Name])
                        {
                            source = null;
                        }
                    }
                }
                catch
                {
                    source = null;
                }

                source = source?.Clone();
                io.Channels[channelindex].SignalSource = source;

                io.Channels[channelindex].Color = archivedOscillogram.Channels[i].Color;
                io.Channels[channelindex].IsInverted = archivedOscillogram.Channels[i].IsInverted;
                io.Channels[channelindex].Div = archivedOscillogram.Channels[i].Div;
                io.Channels[channelindex].Offset = archivedOscillogram.Channels[i].Offset;
                io.Channels[channelindex].Position = archivedOscillogram.Channels[i].Position;
                io.Channels[channelindex].IsAutoScaled = archivedOscillogram.Channels[i].IsAutoScaled;
                io.Channels[channelindex].IsVisible = archivedOscillogram.Channels[i].IsVisible;
                io.Channels[channelindex].SignalSource = source;
            }

            // Each math source's input channels are rebound to the online channels with the same
            // Number, and its parent channel is set, so the source reads from the online
            // oscillogram.
            foreach (var ch in io.Channels)
            {
                if (!(ch.SignalSource is IMathSignalSource ss)) continue;
                if (null != ss.ChannelA)
                    ss.ChannelA = io.Channels[ss.ChannelA.Number];
                if (null != ss.ChannelB)
                    ss.ChannelB = io.Channels[ss.ChannelB.Number];
                ss.ParentChannel = ch;
            }

            // The trigger is cloned and its TriggerIndex set to -1. A channel trigger has its
            // channel rebound to the online channel with the same Number.
            io.Trigger = archivedOscillogram.Trigger.Clone();
            io.Trigger.TriggerIndex = -1;
            var ct = io.Trigger as IChannelTrigger;
            if (ct?.TriggerChannel != null) ct.TriggerChannel = io.Channels[ct.TriggerChannel.Number];

            // The imported setup is backed up and then marked as changed by the user.
            io.BackupSetup();
            io.IsChangedByUser = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Each ToolRunTime has its own setting so we need a table of all
        /// available instances.
        /// </summary>
        private static readonly Dictionary<int, bool> IsOscillogramAutoLoadActiveTable =
            new Dictionary<int, bool>();

        /// <summary>
        /// Starts as a weak reference to null; the constructor replaces it.
        /// </summary>
        private WeakReference _contextObject = new WeakReference(null);

        private readonly IDictionary<string, INumberSet> _numbersets =
            new Dictionary<string, INumberSet>();

        /// <summary>
        /// Filled with 54 values in the constructor and extended by AddValue. It is the list
        /// returned by DivYSelectionValues.
        /// </summary>
        public List<INumber> result = new List<INumber>();

        private IOscilloscopeView _oscilloscopeView;
        private IDeviceFacade _deviceFacade;

        private bool _isAutoStartRecordingActive;

        private IAutoScaler _autoScaler;

        /// <summary>
        /// Collection name passed to DeviceFacade.GetSignalSourceCollection when checking sources
        /// by name during import.
        /// </summary>
        private const string InternalVariablesCollectionName = "InternalVariables";

        /// <summary>
        /// Collection name used during import to look up signal sources by address.
        /// </summary>
        private const string ParametersCollectionName = "DeviceParameters";
    }
}
