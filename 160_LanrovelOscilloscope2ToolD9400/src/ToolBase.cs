/*
 * Builds and holds the parts of one oscilloscope tool instance for the D9400 platform. The
 * constructor takes view, model, presenter, adapter and safety-validation factories and a group of
 * named number sets from the implementations container. The view and the device facade are created
 * from those factories only when first read, and the auto-scaler is created at once. Number
 * creation and lookup go through the registered number sets, which are keyed by their ToString()
 * text. ImportOscillogramSettings copies an archived oscillogram's setup onto the online one,
 * matching each recorded signal source by name to the device's current sources and asking the user
 * when a name is ambiguous or missing. Cleanup tears these parts down and drops the references to
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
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
using Lanrovel.Oscilloscope2.Tool.D9400.Device;

namespace Lanrovel.Oscilloscope2.Tool.D9400
{
    /// <summary>
    /// The central elements holding an instance of oscilloscope2, have to be created by this class.
    /// </summary>
    public class ToolBase : IToolBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every ToolBase in the process and keyed by the hash code of the context
        /// object, so tools whose context objects give the same hash read and write the same
        /// auto-load flag; a key with no entry reads as false.
        /// </summary>
        private static readonly Dictionary<int, bool> IsOscillogramAutoLoadActiveTable
            = new Dictionary<int, bool>();

        /// <summary>
        /// Registered number sets, keyed by each set's own ToString() text rather than by the name
        /// it was requested under; every fixed-name lookup in this class ("DOUBLE", "DINT", ...)
        /// depends on those texts.
        /// </summary>
        readonly IDictionary<string, INumberSet> _numbersets = new Dictionary<string, INumberSet>();

        /// <summary>The _oscilloscope view.</summary>
        private IOscilloscopeView _oscilloscopeView;
        /// <summary>
        /// Created on the first read of DeviceFacade and set back to null by Cleanup.
        /// </summary>
        private IDeviceFacade _deviceFacade;

        /// <summary>
        /// The _is auto start recording active.
        /// </summary>
        private bool _isAutoStartRecordingActive;

        /// <summary>
        /// Held weakly so this tool does not keep its context object alive; it starts as a
        /// reference to null.
        /// </summary>
        private WeakReference _contextObject = new WeakReference(null);
        private IAutoScaler _autoScaler;

        /// <summary>
        /// Division values offered for the Y dialog; the constructor fills it with the 1-2-5
        /// series, AddValue extends it, and DivYSelectionValues returns this same list instance, so
        /// a change made through any of the three is seen by all of them.
        /// </summary>
        public List<INumber> result = new List<INumber>();

        /// <summary>
        /// Initializes a new instance of the ToolBase class.
        /// </summary>
        /// <param name="contextObject">
        /// The context Object.
        /// </param>
        /// <param name="toolImplementationsContainer">
        /// The container with all implementations for the tool.
        /// </param>
        public ToolBase(object contextObject, IToolImplementationsContainer toolImplementationsContainer)
        {
            ContextObject = contextObject;
            // The null-conditional call turns a null container into a null factory, so both a
            // missing container and a container without a view factory end in the
            // ArgumentNullException below.
            var viewFactory = toolImplementationsContainer?.GetToolImplementation<IViewFactory>();

            if (viewFactory == null)
            {
                throw new ArgumentNullException(nameof(toolImplementationsContainer));
            }

            ViewFactory = viewFactory;

            // Each second-level factory is given the matching base factory as its BaseFactory
            // before anything is created from it.
            ModelFactory = toolImplementationsContainer.GetToolImplementation<IModelFactory>("SecondLevelModelFactory");
            ModelFactory.BaseFactory
                = toolImplementationsContainer.GetToolImplementation<IModelFactory>("BaseModelFactory");

            PresenterFactory
                = toolImplementationsContainer.GetToolImplementation<IPresenterFactory>("SecondLevelPresenterFactory");
            PresenterFactory.BaseFactory
                = toolImplementationsContainer.GetToolImplementation<IPresenterFactory>("BasePresenterFactory");

            FrameAdapterFactory = toolImplementationsContainer.GetToolImplementation<IAdapterFactory>();
            FrameSafetyValidationFactory = toolImplementationsContainer.GetToolImplementation<ISafetyValidationFactory>();

            // The environment adapter lives on the process-wide settings singleton and is created
            // only by the first tool that finds it unset; later tools reuse it.
            if (GlobalToolSettings.Instance.EnvironmentAdapter == null)
            {
                GlobalToolSettings.Instance.EnvironmentAdapter = FrameAdapterFactory.CreateFrameEnvironmentAdapter();
            }

            // The auto-scaler receives this tool; SetAllToZero and AutoScale hand their work to it
            // until Cleanup sets it to null.
            _autoScaler = ViewFactory.CreateAutoScaler(this);

            string[] numberSetNames = { "BOOL", "USINT", "INT", "DINT", "LINT", "SINT", "UINT", "UDINT", "DOUBLE" };

            foreach (var numberSetName in numberSetNames)
            {
                // A failing lookup is reported quietly and the loop moves on, so one bad set does
                // not block the others; a set whose ToString() repeats an existing key makes Add
                // throw and is reported the same way, while a null result is skipped with no
                // report.
                try
                {
                    var numberSet = toolImplementationsContainer.GetDataImplementation<INumberSet>(numberSetName);
                    if (numberSet == null)
                    {
                        continue;
                    }

                    _numbersets.Add(numberSet.ToString(), numberSet);
                }
                catch (Exception exception)
                {
                    FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError("Number set not found.", exception);
                }
            }

            Oscillograms = ModelFactory.CreateOscillogramList();

            IsManufacturerViewModeActive = false;
            IsGuiActive = false;

            // The indexer throws KeyNotFoundException here if no registered set reports itself as
            // "DOUBLE", which ends construction.
            var dsd = _numbersets["DOUBLE"];

            // Builds the 1-2-5 series: l runs 1, 10, ..., 10^17, giving 18 passes and 54 values
            // (10^18 ends the loop and still fits in a long). Each pass adds 1, 2 and 5 divided by
            // 1,000,000 and multiplied by l. For example, l = 1000 gives 0.001, 0.002 and 0.005,
            // and the whole series spans 1e-6 to 5e11.
            for (long l = 1; l <= 100000000000000000; l *= 10)
            {
                result.Add(dsd.CreateNumber(1d).Div(1000000).Mul(l));
                result.Add(dsd.CreateNumber(2d).Div(1000000).Mul(l));
                result.Add(dsd.CreateNumber(5d).Div(1000000).Mul(l));
            }
        } // end constructor ToolBase

        public object ContextObject
        {
            get
            {
                // Returns null once the context object has been collected, or after Cleanup has
                // stored a reference to null.
                if (!_contextObject.IsAlive)
                {
                    return null;
                }

                return _contextObject.Target;
            }

            private set => _contextObject = new WeakReference(value);
        }

        /// <summary>
        /// Gets the factory that provides all the adapters for this tool environment.
        /// </summary>
        public IAdapterFactory FrameAdapterFactory { get; }

        /// <summary>
        /// Gets the factory that provides all the safety validation modules for this tool environment.
        /// </summary>
        public ISafetyValidationFactory FrameSafetyValidationFactory { get; }

        /// <summary>
        /// Gets IDeviceFacade to control data recording and device data event handling.
        /// </summary>
        public IDeviceFacade DeviceFacade => _deviceFacade
            ?? (_deviceFacade = new DeviceFacade9400(this, ContextObject));

        /// <summary>
        /// Gets or sets a value indicating whether IsSafetyValidationActive.
        /// </summary>
        public bool IsSafetyValidationActive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsSafetyCheckConfiguration.
        /// </summary>
        public bool IsSafetyCheckConfiguration { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsSafetyCheckRecording.
        /// </summary>
        public bool IsSafetyCheckRecording { get; set; }

        /// <summary>
        /// Gets the graphical oscilloscope user interface.
        /// </summary>
        public IOscilloscopeView OscilloscopeControl
        {
            get
            {
                if (_oscilloscopeView != null)
                {
                    return _oscilloscopeView;
                }

                // On the first access, the view is built and then wired up in this order: main
                // presenter, toolbar presenter, and finally the view handed back to the toolbar
                // presenter. The cast throws InvalidCastException if the created toolbar presenter
                // is not an IToolBarPresenter.
                _oscilloscopeView = ViewFactory.CreateView<IOscilloscopeView>(this);
                _oscilloscopeView.Presenter = PresenterFactory.CreatePresenter<IOscilloscopePresenter>();
                _oscilloscopeView.ToolBarView.Presenter = PresenterFactory.CreatePresenter<IToolBarPresenter>();
                ((IToolBarPresenter)_oscilloscopeView.ToolBarView.Presenter).OscilloscopeView = _oscilloscopeView;
                return _oscilloscopeView;
            }
        }

        /// <summary>
        /// Gets the factory that provides all the base tool's models and their 2nd level extensions.
        /// </summary>
        public IModelFactory ModelFactory { get; }

        /// <summary>
        /// Gets the factory that provides all the base tool's presenters and their 2nd level extensions.
        /// </summary>
        public IPresenterFactory PresenterFactory { get; }

        /// <summary>
        /// Gets the factory that provides all the base tool's views and their 2nd level extensions.
        /// </summary>
        public IViewFactory ViewFactory { get; }

        /// <summary>
        /// Gets IOscillogramList.
        /// </summary>
        public IOscillogramList Oscillograms { get; }

        /// <summary>
        /// Gets a fitting numberset for a number.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns>The number set or null for not supported number types.</returns>
        public INumberSet GetFittingNumberSet(object number)
        {
            // Tests the exact boxed CLR type: 32-bit int maps to DINT, 16-bit short to INT and
            // 8-bit sbyte to SINT, and the unsigned types map to their U-names. Types not tested
            // here, such as long or decimal, return null, and CreateNumber(object) then throws.
            if (number is int)
            {
                return _numbersets["DINT"];
            }

            if (number is uint)
            {
                return _numbersets["UDINT"];
            }

            if (number is short)
            {
                return _numbersets["INT"];
            }

            if (number is ushort)
            {
                return _numbersets["UINT"];
            }

            if (number is sbyte)
            {
                return _numbersets["SINT"];
            }

            if (number is byte)
            {
                return _numbersets["USINT"];
            }

            if (number is double)
            {
                return _numbersets["DOUBLE"];
            }

            if (number is float)
            {
                // SINGLE is not among the names requested in the constructor, so a float resolves
                // only if some registered set's ToString() yields "SINGLE"; otherwise the result
                // is null.
                return _numbersets.TryGetValue("SINGLE", out var singleSet) ? singleSet : null;
            }

            if (number is bool)
            {
                return _numbersets["BOOL"];
            }

            return null;
        }

        /// <summary>
        /// Appends to the shared division list, so the value shows up in DivYSelectionValues;
        /// neither duplicates nor order are checked.
        /// </summary>
        public void AddValue(INumber v)
        {
            result.Add(v);
        }

        /// <summary>
        /// Gets a numberset by its name.
        /// </summary>
        /// <param name="name">The name of the number set.</param>
        /// <returns>The number set.</returns>
        public INumberSet GetNumberSet(string name)
        {
            // Aliases are compared case-sensitively and mapped first. INT itself names the 16-bit
            // set, while INT32 maps to DINT. Any other name is upper-cased and then looked up, so
            // "dint" finds DINT, but "int32" becomes "INT32", which is not a key, and yields null.
            if (name == "SBYTE")
            {
                return _numbersets["SINT"];
            }

            if (name == "BYTE")
            {
                return _numbersets["USINT"];
            }

            if (name == "INT32")
            {
                return _numbersets["DINT"];
            }

            if (name == "DWORD")
            {
                return _numbersets["UDINT"];
            }

            if (name == "UINT32")
            {
                return _numbersets["UDINT"];
            }

            if (name == "INT16")
            {
                return _numbersets["INT"];
            }

            if (name == "WORD")
            {
                return _numbersets["UINT"];
            }

            if (name == "UINT16")
            {
                return _numbersets["UINT"];
            }

            if (name == "INT64")
            {
                return _numbersets["LINT"];
            }

            // Null, empty and unknown names return null instead of throwing; the alias branches
            // above use the indexer and throw if their target set is not registered.
            return !string.IsNullOrEmpty(name) && _numbersets.ContainsKey(name.ToUpperInvariant())
                       ? _numbersets[name.ToUpperInvariant()]
                       : null;
        }

        /// <summary>
        /// Creates a number.
        /// </summary>
        /// <param name="number">The number as an object.</param>
        /// <returns>The number.</returns>
        /// <exception cref="NumberException">Number type not supported.</exception>
        public INumber CreateNumber(object number)
        {
            // A null argument also falls through, because no type test matches null, and the
            // message then reads "NULL"; a long, for example, gives "Number type <System.Int64>
            // not supported."
            var numberSet = GetFittingNumberSet(number);
            if (numberSet != null)
            {
                return numberSet.CreateNumber(number);
            }

            var numberType = number?.GetType().ToString() ?? "NULL";
            throw new NumberException(string.Format(CultureInfo.InvariantCulture, "Number type <{0}> not supported.", numberType), number);
        }

        /// <summary>
        /// Creates a number.
        /// </summary>
        /// <param name="numberSetName">
        /// Name of the number set.
        /// </param>
        /// <param name="number">
        /// The number as a string.
        /// </param>
        /// <returns>The number.</returns>
        public INumber CreateNumber(string numberSetName, string number)
        {
            // Parses with the environment adapter's regional culture rather than the invariant
            // one.
            return this.CreateNumber(numberSetName, number, FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture);
        }

        /// <summary>
        /// Creates a number.
        /// </summary>
        /// <param name="numberSetName">
        /// Name of the number set.
        /// </param>
        /// <param name="number">
        /// The number as a string.
        /// </param>
        /// <param name="formatProvider">
        /// The format provider.
        /// </param>
        /// <returns>The number.</returns>
        public INumber CreateNumber(string numberSetName, string number, IFormatProvider formatProvider)
        {
           // The set name is matched exactly as stored, with neither the aliases nor the
           // upper-casing of GetNumberSet, and an unknown name returns null rather than throwing.
           return _numbersets.ContainsKey(numberSetName) ? _numbersets[numberSetName].CreateNumber(number, formatProvider) : null;
        }

        /// <summary>
        /// Gets the Div selection values for dialog OscDialogY.
        /// </summary>
        public List<INumber> DivYSelectionValues => result;

        /// <summary>
        /// Gets or sets a value indicating whether the tool is displayed for manufacturer usage.
        /// </summary>
        public bool IsManufacturerViewModeActive { set; get; }

        /// <summary>
        /// Gets or sets a value indicating whether IsOscillogramAutoLoadActive.
        /// </summary>
        public bool IsOscillogramAutoLoadActive
        {
            get
            {
                var result = false;

                // The flag is looked up in the shared static table by the context object's hash
                // code; a missing entry means false.
                int key = ContextObject.GetHashCode();
                if (IsOscillogramAutoLoadActiveTable.ContainsKey(key))
                {
                    result = IsOscillogramAutoLoadActiveTable[key];
                }

                return result;
            }

            set
            {
                // Compares against the stored value (false when there is no entry) and returns
                // early, so PropertyChanged fires only on a real change.
                bool already = false;

                int key = ContextObject.GetHashCode();
                if (IsOscillogramAutoLoadActiveTable.ContainsKey(key))
                {
                    already = IsOscillogramAutoLoadActiveTable[key];
                }

                if (value == already)
                {
                    return;
                }

                // Remove followed by Add replaces any existing entry for the key, since Add alone
                // would throw on a duplicate key.
                if (IsOscillogramAutoLoadActiveTable.ContainsKey(key))
                {
                    IsOscillogramAutoLoadActiveTable.Remove(key);
                }

                IsOscillogramAutoLoadActiveTable.Add(key, value);

                this.OnPropertyChanged("IsOscillogramAutoLoadActive");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [auto start recording active].
        /// </summary>
        /// <value>
        /// <c>true</c> if [auto start recording active]; otherwise, <c>false</c>.
        /// </value>
        public bool IsAutoStartRecordingActive
        {
            get => _isAutoStartRecordingActive;

            set
            {
                // Same change-only notification as the auto-load flag, but the value is stored per
                // instance.
                if (value == _isAutoStartRecordingActive)
                {
                    return;
                }

                _isAutoStartRecordingActive = value;
                OnPropertyChanged("IsAutoStartRecordingActive");
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsBitFieldParameterActive.
        /// </summary>
        public bool IsBitFieldParameterActive => false;

        /// <summary>
        /// Gets a value indicating whether IsSymbolicResolvingPreferred.
        /// </summary>
        public bool IsSymbolicResolvingPreferred => true;

        /// <summary>
        /// Gets or sets a value indicating whether IsGuiActive.
        /// </summary>
        public bool IsGuiActive { get; set; }

        /// <summary>
        /// Gets a value indicating whether IsSteppedCurveDrawStyleOnlyActive.
        /// </summary>
        public bool IsSteppedCurveDrawStyleOnlyActive => false;

        /// <summary>
        /// Gets the target platform name that the environment has to access with the Oscilloscope.
        /// </summary>
        public string TargetPlatformName => "D9400";

      /// <summary>
        /// Clean up local resources.
        /// </summary>
        public void Cleanup()
        {
            // Reading OscilloscopeControl and DeviceFacade here creates them if they were never
            // used, so each one always gets its cleanup call; the view is cleaned before the
            // device facade.
            OscilloscopeControl?.CleanUp();

            DeviceFacade?.Cleanup();

            // From here on, fixed-name lookups such as GetFittingNumberSet on an int throw
            // KeyNotFoundException, and the auto-scaler calls become no-ops once it is nulled
            // below.
            _numbersets.Clear();
            _autoScaler?.CleanUp();
            _autoScaler = null;

            // With the cached instances dropped, the lazy properties would build fresh ones on
            // their next read, and these would now see a null context object.
            _deviceFacade = null;
            _oscilloscopeView = null;
            ContextObject = null;

            // Removes all subscribers so this tool no longer holds references to its listeners.
            PropertyChanged = null;
        }

        /// <summary>
        /// Set the oscillogram to zero.
        /// </summary>
        /// <param name="oscillogram">The oscillogram.</param>
        public void SetAllToZero(IOscillogram oscillogram)
        {
            // Hands the work to the auto-scaler; does nothing after Cleanup.
            _autoScaler?.SetAllToZero(oscillogram);
        }

        /// <summary>
        /// Scale all channel values of the oscillogram to the full display size.
        /// </summary>
        /// <param name="oscillogram">The oscillogram.</param>
        public void AutoScale(IOscillogram oscillogram)
        {
            // Hands the work to the auto-scaler; does nothing after Cleanup.
            _autoScaler?.AutoScale(oscillogram);
        }

        /// <summary>
        /// Imports the oscillogram settings.
        /// </summary>
        /// <param name="archivedOscillogram">The archived oscillogram.</param>
        public void ImportOscillogramSettings(IArchivedOscillogram archivedOscillogram)
        {
            // Only the online oscillogram in the toolbar's list receives the settings. The method
            // returns silently when there is no online oscillogram, when the archive is null, or
            // when the archive fails the channel validation against this tool.
            var oscillogram = OscilloscopeControl.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();

            if (oscillogram == null)
            {
                return;
            }

            if (archivedOscillogram == null)
            {
                return;
            }

            if (GlobalLosFileChannelValidation.IsOscillogramInvalid(((IView)OscilloscopeControl.ToolBarView).ToolBase, archivedOscillogram))
            {
                return;
            }

            // Sample rate and time base come from the archive, while comments are cleared and the
            // position is reset to 0.
            oscillogram.SampleRate = archivedOscillogram.SampleRate;
            oscillogram.TimeBase = archivedOscillogram.TimeBase;
            oscillogram.Comments = string.Empty;
            oscillogram.Position = 0;

            // Every online channel is emptied first, so any channel the archive does not fill ends
            // up with no signal source and no task context.
            foreach (var channel in oscillogram.Channels)
            {
                channel.SignalSource = null;

                if (channel is IPlcChannel plcChannel)
                {
                    plcChannel.TaskContext = null;
                    plcChannel.LoadedTaskContext = null;
                }
            }

            // Walks the archived channels by index and stops at the online channel count; for
            // example, 8 archived channels against 4 online ones imports only the first 4.
            for (var index = 0; index < archivedOscillogram.Channels.Count(); index++)
            {
                if (index >= oscillogram.Channels.Count())
                {
                    break;
                }

                ISignalSource fromSignalSource = archivedOscillogram.Channels[index].SignalSource;
                if (fromSignalSource != null)
                {
                    // Recorded sources are matched by name against the device's current sources;
                    // the dialog text names the source and the channel number in case the user has
                    // to choose.
                    ISignalSource validSignalSource = this.ResolveSignalSource(
                        fromSignalSource.Name,
                        string.Format(CultureInfo.CurrentCulture, Resources.PickOutMatchingSignalSource, fromSignalSource.Name, archivedOscillogram.Channels[index].Number));

                    if (validSignalSource != null)
                    {
                        // On a match, the device source is cloned and the recorded scaling is
                        // copied onto the clone, so the recorded limits and units are kept and the
                        // device's own object is left unchanged; with no match, the channel stays
                        // empty.
                        ISignalSource newSignalSource = fromSignalSource;
                        fromSignalSource = validSignalSource.Clone();
                        CopyProperties(newSignalSource, fromSignalSource, validSignalSource);
                    }
                    else
                    {
                        fromSignalSource = null;
                    }
                }

                // Cloned again so the value assigned to the channel is a copy of its own.
                fromSignalSource = fromSignalSource?.Clone();

                if (archivedOscillogram.Channels[index] is IPlcChannel archivedPlcChannel)
                {
                    // The target channel is addressed by the archived channel's Number, not by the
                    // loop index.
                    if (oscillogram.Channels[archivedPlcChannel.Number] is IPlcChannel plcChannel)
                    {
                        plcChannel.SignalSource = fromSignalSource;

                        if (fromSignalSource != null)
                        {
                            // Display settings are copied only when a source was resolved;
                            // otherwise the channel keeps its current look but has no source.
                            plcChannel.Color = archivedOscillogram.Channels[index].Color;
                            plcChannel.IsInverted = archivedOscillogram.Channels[index].IsInverted;
                            plcChannel.Div = archivedOscillogram.Channels[index].Div;
                            plcChannel.Offset = archivedOscillogram.Channels[index].Offset;
                            plcChannel.Position = archivedOscillogram.Channels[index].Position;
                            plcChannel.IsAutoScaled = archivedOscillogram.Channels[index].IsAutoScaled;
                            plcChannel.IsVisible = archivedOscillogram.Channels[index].IsVisible;
                            plcChannel.SignalSource = fromSignalSource;

                            if (fromSignalSource.Parent is IPlcSignalSourceCollection taskCollection)
                            {
                                // The task is matched by Index among the tasks of the source's
                                // parent collection, with UndefinedTask as the fallback, and the
                                // loaded context is set to the same value.
                                plcChannel.TaskContext = taskCollection.Tasks.FirstOrDefault(
                                                             x => x.Index == archivedPlcChannel.TaskContext.Index)
                                                         ?? taskCollection.UndefinedTask;
                                plcChannel.LoadedTaskContext = plcChannel.TaskContext;
                            }
                        }
                    }
                }
            }

            // A second pass for math sources, run after the first so the channels they point to
            // already hold their resolved sources. The archived math source object itself is
            // re-pointed to online channels by Number and then assigned, replacing whatever the
            // first pass left on that channel.
            foreach (var channel in archivedOscillogram.Channels)
            {
                if (!(channel.SignalSource is IMathSignalSource mathSignalSource))
                {
                    continue;
                }

                if (mathSignalSource.ChannelA != null)
                {
                    mathSignalSource.ChannelA = oscillogram.Channels[mathSignalSource.ChannelA.Number];
                }

                if (mathSignalSource.ChannelB != null)
                {
                    mathSignalSource.ChannelB = oscillogram.Channels[mathSignalSource.ChannelB.Number];
                }

                if (channel != null)
                {
                    if (oscillogram.Channels[channel.Number] is IPlcChannel plcChannel)
                    {
                        // Here the archived channel list is indexed by channel.Number rather than
                        // by loop position.
                        plcChannel.Color = archivedOscillogram.Channels[channel.Number].Color;
                        plcChannel.IsInverted = archivedOscillogram.Channels[channel.Number].IsInverted;
                        plcChannel.Div = archivedOscillogram.Channels[channel.Number].Div;
                        plcChannel.Offset = archivedOscillogram.Channels[channel.Number].Offset;
                        plcChannel.Position = archivedOscillogram.Channels[channel.Number].Position;
                        plcChannel.IsAutoScaled = archivedOscillogram.Channels[channel.Number].IsAutoScaled;
                        plcChannel.IsVisible = archivedOscillogram.Channels[channel.Number].IsVisible;
                        plcChannel.SignalSource = mathSignalSource;
                        // The back reference ties the math source to the channel that now shows
                        // it.
                        mathSignalSource.ParentChannel = plcChannel;
                    }
                }
            }

            // The archived trigger is cloned so the archive itself is not changed, and the clone's
            // TriggerIndex is set to -1.
            var trigger = archivedOscillogram.Trigger.Clone();
            trigger.TriggerIndex = -1;

            // A channel trigger is re-pointed to the online channel with the same Number; if that
            // channel has no source, or if the trigger had no channel, a forced trigger takes its
            // place.
            if (trigger is IChannelTrigger channelTrigger)
            {
                if (channelTrigger.TriggerChannel != null)
                {
                    channelTrigger.TriggerChannel = oscillogram.Channels[channelTrigger.TriggerChannel.Number];
                    if (channelTrigger.TriggerChannel?.SignalSource == null)
                    {
                        trigger = ModelFactory.CreateTrigger<IForcedTrigger>();
                    }
                }
                else
                {
                    trigger = ModelFactory.CreateTrigger<IForcedTrigger>();
                }
            }

            // A signal-source trigger is resolved the same way as a channel source: the device
            // match is cloned and the recorded scaling is copied onto the clone.
            if (trigger is ISignalSourceTrigger signalSourceTrigger
                && signalSourceTrigger.SignalSource != null)
            {
                var fromSignalSource = signalSourceTrigger.SignalSource.Name;
                var validSignalSource = this.ResolveSignalSource(fromSignalSource, string.Format(FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture, Resources.PickOutMatchingTriggerSignalSource, fromSignalSource));

                if (validSignalSource != null)
                {
                    ISignalSource newSignalSource = validSignalSource.Clone();
                    CopyProperties(signalSourceTrigger.SignalSource, newSignalSource, validSignalSource);
                    validSignalSource = newSignalSource;
                }

                if (validSignalSource != null)
                {
                    signalSourceTrigger.SignalSource = validSignalSource;
                }
                else
                {
                    // With no match, the trigger falls back to a forced trigger that keeps the
                    // recorded delay, and the user is told in a dialog that cannot be cancelled.
                    var delay = signalSourceTrigger.Delay;
                    trigger = ModelFactory.CreateTrigger<IForcedTrigger>();
                    trigger.Delay = delay;

                    IViewContainerPopupDialog popupDialog = ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(this);
                    ISimpleRequestView simpleRequestView = ViewFactory.CreateView<ISimpleRequestView>(this);
                    simpleRequestView.RequestText = string.Format(
                        FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture,
                        Resources.RequestSignalSourceNotFound,
                        fromSignalSource);
                    popupDialog.View = simpleRequestView;
                    popupDialog.IsCancelable = false;
                    popupDialog.ShowPopupDialog();
                }
            }

            // BackupSetup runs only after the trigger is set, so the saved setup includes every
            // imported value; the oscillogram is then marked as changed by the user.
            oscillogram.Trigger = trigger;
            oscillogram.BackupSetup();
            oscillogram.IsChangedByUser = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised for the two notifying flag properties; the null check covers the case of no
        /// subscribers, including after Cleanup.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Resolves a recorded name to a device source. A name containing a dot is looked up
        /// exactly in each collection, and the first hit wins. A bare name matches every source
        /// whose name ends in "." plus that name, ignoring case. One match is returned directly,
        /// several open a pick-out dialog, and none yields null. For example, "Speed" against
        /// "Axis1.Speed" and "Axis2.Speed" asks the user to pick.
        /// </summary>
        private ISignalSource ResolveSignalSource(string signalSourceName, string dialogInfoText)
        {
            ReadOnlyCollection<ISignalSourceCollection> signalSourceCollections = DeviceFacade.GetAllSignalSourceCollections(false);

            ISignalSource signalSource = null;

            if (signalSourceName.Contains("."))
            {
                foreach (ISignalSourceCollection collection in signalSourceCollections)
                {
                    signalSource = collection[signalSourceName];
                    if (signalSource != null)
                    {
                        break;
                    }
                }
            }
            else
            {
                List<ISignalSource> existingSourceList = new List<ISignalSource>();
                // The leading dot keeps "Speed" from matching a source such as "Axis1.MaxSpeed".
                var searchName = string.Concat(".", signalSourceName);

                foreach (ISignalSourceCollection collection in signalSourceCollections)
                {
                    foreach (var item in collection)
                    {
                        if (item.Name.EndsWith(searchName, StringComparison.OrdinalIgnoreCase))
                        {
                            existingSourceList.Add(item);
                        }
                    }
                }

                if (existingSourceList.Count == 1)
                {
                    signalSource = existingSourceList[0];
                }
                else if (existingSourceList.Count > 1)
                {
                    IViewContainerPopupDialog popupDialog = ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(this);
                    ISignalSourcePickOutView view = ViewFactory.CreateView<ISignalSourcePickOutView>(this);
                    view.InfoText = dialogInfoText;
                    view.SignalSources = existingSourceList;
                    popupDialog.View = view;
                    popupDialog.ShowPopupDialog();

                    // If the user cancels, signalSource stays null, which the callers handle the
                    // same way as no match.
                    if (popupDialog.IsCommitted)
                    {
                        signalSource = view.SelectedSignalSource;
                    }
                }
            }

            return signalSource;
        }

        /// <summary>
        /// Copies the necessary properties of a recorded signal source to the device signal source.
        /// </summary>
        /// <param name="fromSignalSource">The source signal source.</param>
        /// <param name="toSignalSource">The target signal source.</param>
        /// <param name="validSignalSource">A signal source from the device.</param>
        private static void CopyProperties(ISignalSource fromSignalSource, ISignalSource toSignalSource, ISignalSource validSignalSource = null)
        {
            if (fromSignalSource is IUserScalable fromScalable && toSignalSource is IUserScalable toScalable)
            {
                toScalable.DefaultLowerLimit = fromScalable.DefaultLowerLimit;
                toScalable.DefaultUnit = fromScalable.DefaultUnit;
                toScalable.DefaultUpperLimit = fromScalable.DefaultUpperLimit;
                toScalable.OriginalLowerLimit = fromScalable.OriginalLowerLimit;
                toScalable.OriginalUpperLimit = fromScalable.OriginalUpperLimit;
                toScalable.LowerLimit = fromScalable.LowerLimit;
                toScalable.UpperLimit = fromScalable.UpperLimit;
                toScalable.Unit = fromScalable.Unit;
            }

            if (validSignalSource is IUserScalable validScalable && toSignalSource is IUserScalable scalable
                                                                 && string.IsNullOrEmpty(scalable.DefaultUnit))
            {
                scalable.DefaultUnit = validScalable.DefaultUnit ?? string.Empty;
            }
        }
    } // end class ToolBase

} // end namespace Lanrovel.Oscilloscope2.Tool.D9400
