/*
 * Shows the parameter values of the currently selected group as SafetyParameterViewModel items and
 * keeps them in step with aggregator events. UpdateParameterList rebuilds both the visible
 * collection and a dictionary from each shown parameter to its view model. ParametersetChanged and
 * DisplayStatusChanged use that dictionary, so they touch only items currently in the list. The
 * list follows ParameterGroupChangedEvent, and at construction it is filled from the last selected
 * group in common settings. ShowHelp takes a single item and opens help for its parameter through
 * the host adapter.
 */
namespace Lanrovel.Safety.EditorModule.ViewModels
{
    using Lanrovel.Safety.Events;
    using Lanrovel.Safety.Integration.Adapters;
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;
    using NLog;
    using Prism.Events;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// View model for the parameter list
    /// </summary>
    public class ParameterListViewModel : Observable<ParameterListViewModel>
    {
        /// <summary>
        /// Logger instance.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger("ParameterListViewModel");

        /// <summary>
        /// The safety parameter manager.
        /// </summary>
        private readonly ISafetyParameterManager safetyParameterManager;

        /// <summary>
        /// The event aggregator instance. 
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Common settings.
        /// </summary>
        private readonly ICommonSettings commonSettings;

        /// <summary>
        /// The parameter coder.
        /// </summary>
        public IParameterCoder ParameterCoder { get; set; }

        /// <summary>
        /// The parameter view modelse.
        /// </summary>
        private readonly ObservableCollection<SafetyParameterViewModel> parameterViewModels = new ObservableCollection<SafetyParameterViewModel>();

        /// <summary>
        /// The mapping of parameter to view model.
        /// </summary>
        private readonly Dictionary<ISafetyParameter, SafetyParameterViewModel> parameterMapping = new Dictionary<ISafetyParameter, SafetyParameterViewModel>();
        internal IAdapterController AdapterController { get; set; }
        internal IDescriptionManager DescriptionManager { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterListViewModel"/> class.
        /// </summary>
        /// <param name="safetyParameterManager">The safety parameter manager.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="commonSettings">The common settings.</param>
        public ParameterListViewModel(
            ISafetyParameterManager safetyParameterManager, 
            IEventAggregator eventAggregator, 
            ICommonSettings commonSettings,
            IParameterCoder parametercoder,
            IAdapterController adaptercontroller,
            IDescriptionManager descriptionmanager)
        {
            this.DescriptionManager = descriptionmanager;
            this.AdapterController = adaptercontroller;
            this.ParameterCoder = parametercoder;
            this.safetyParameterManager = safetyParameterManager;
            this.eventAggregator = eventAggregator;

            // Subscriptions are made only when an aggregator is given; without one the list is
            // filled at most once, from settings, in this constructor.
            if (eventAggregator != null)
            {
                (eventAggregator.GetEvent<ParameterGroupChangedEvent>())?.Subscribe(this.UpdateParameterList);
                (eventAggregator.GetEvent<ParameterDisplayStatusChangedEvent>())?.Subscribe(this.DisplayStatusChanged);
                (eventAggregator.GetEvent<ParametersetChangedEvent>())?.Subscribe(this.ParametersetChanged);
            }

            // Must be assigned before the initial fill, because UpdateParameterList reads
            // IsReadOnly from it for every item.
            this.commonSettings = commonSettings;
            if (this.commonSettings != null)
            {
                IParameterGroup parameterGroup = this.commonSettings.LastSelectedParameterGroup as IParameterGroup;
                // If no group is stored, the list starts empty until a ParameterGroupChangedEvent
                // arrives.
                if (parameterGroup != null)
                {
                    this.UpdateParameterList(parameterGroup);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this safety parameter is an i-Porter or i-Guard device.
        /// </summary>
        public bool IsISeriesDevice
        {
            // True when DeviceType begins with a lowercase "i", since StartsWith is
            // case-sensitive: a type beginning with "i" gives true, one beginning with "I" gives
            // false.
            get
            {
                //get engineering DeviceType from common settings
                if (this.commonSettings == null || this.commonSettings.DeviceInformation == null || this.commonSettings.DeviceInformation.DeviceType == null)
                {
                    // Missing settings, device information or device type count as not an i-series
                    // device.
                    return false;
                }

                //IO-Device i-Porter and logic device i-Guard have a special behavior with regards to safety parameters regarding the `enabled` flag
                return this.commonSettings.DeviceInformation.DeviceType.StartsWith("i");
            }
        }

        /// <summary>
        /// Width of the index column
        /// </summary>
        public int IndexColumnWidth
        {
            get
            {
                // Width 100 shows the index column for i-series devices; every other device gets a
                // width of 0.
                if(this.IsISeriesDevice)
                {
                    return 100;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        public ObservableCollection<SafetyParameterViewModel> Parameters
        {
            get
            {
                // The same collection instance is returned for the whole lifetime;
                // UpdateParameterList clears and refills it instead of replacing it, so bindings
                // stay attached without a property change notification.
                return this.parameterViewModels;
            }
        }

        internal void ShowHelp(SafetyParameterViewModel parameterViewModel)
        {
            IHostAdapter hostAdapter = this.AdapterController.GetAdapter<IHostAdapter>();
            // Nothing happens without a host adapter or device information; a missing item, value
            // or parameter falls back to the host's general help, and host exceptions are logged.
            if (hostAdapter != null && this.commonSettings!=null && this.commonSettings.DeviceInformation != null)
            {
                try
                {
                    if (parameterViewModel != null && parameterViewModel.ParameterValue != null && parameterViewModel.ParameterValue.Parameter != null)
                    {
                        hostAdapter.ShowHelp(this.commonSettings.DeviceInformation.EngineeringDevice, parameterViewModel.ParameterValue.Parameter.Id);
                    }
                    else
                    {
                        hostAdapter.ShowHelp();
                    }
                }
                catch (Exception exception)
                {
                    Logger.Error(CultureInfo.InvariantCulture, "Error when calling HostAdapter.ShowHelp: {0}", exception);
                }
            }        
        }

        /// <summary>
        /// Called when the parameter group has changed.
        /// </summary>
        /// <param name="parameterGroup">The new parameter group</param>
        private void UpdateParameterList(IParameterGroup parameterGroup)
        {
            // Both collections are cleared together so the dictionary always mirrors the items
            // shown.
            this.parameterViewModels.Clear();
            this.parameterMapping.Clear();

            List<IParameterValue> parameterValues;
            // With AllParameters the group's own list is ignored and every visible value is shown,
            // in the manager's order.
            if (parameterGroup.AllParameters)
            {
                parameterValues = this.safetyParameterManager.ParameterValues.Where(parameterValue => parameterValue.Parameter.IsVisible).ToList();
            }
            else
            {
                // Indexes the visible values by parameter; Dictionary.Add throws if
                // ParameterValues holds the same parameter twice.
                Dictionary<ISafetyParameter, IParameterValue> parameterDictionary = new Dictionary<ISafetyParameter, IParameterValue>();
                foreach (IParameterValue parameterValue in this.safetyParameterManager.ParameterValues)
                {
                    if(parameterValue.Parameter.IsVisible)
                    {
                        parameterDictionary.Add(parameterValue.Parameter, parameterValue);
                    }
                }

                parameterValues = new List<IParameterValue>();
                // Walking the group's parameters makes the result follow group order. Example: the
                // group lists P3, P1, P7 and P7 is hidden, so the list becomes P3, P1.
                foreach (ISafetyParameter parameter in parameterGroup.Parameters)
                {
                    if (parameterDictionary.ContainsKey(parameter))
                    {
                        parameterValues.Add(parameterDictionary[parameter]);
                    }
                }
            }

            foreach (IParameterValue parameterValue in parameterValues)
            {
                // The read-only flag from settings is passed to each item.
                SafetyParameterViewModel parameterViewModel = new SafetyParameterViewModel(parameterValue, this.safetyParameterManager, this, this.eventAggregator, this.commonSettings.IsReadOnly);

                // init display status
                ParameterDisplayState displayStateI2A = this.safetyParameterManager.GetParameterDisplayStatus(parameterValue.Parameter);
                // Without a stored display state, the item keeps its own default IsEnabled.
                if (displayStateI2A != null)
                {
                    parameterViewModel.IsEnabled = displayStateI2A.IsEnabled;
                }

                this.parameterViewModels.Add(parameterViewModel);
                // Same key rule as above: a parameter occurring twice in parameterValues would
                // make this Add throw.
                this.parameterMapping.Add(parameterValue.Parameter, parameterViewModel);
            }
        }

        /// <summary>
        /// Called when the parameter setted with new values.
        /// </summary>
        /// <param name="checksum"></param>
        private void ParametersetChanged(Checksum checksum)
        {
            // The checksum is not used. Each current value whose parameter is in the list replaces
            // the old value object, matched by parameter; values for parameters not shown are
            // skipped.
            foreach (IParameterValue parameterValue in this.safetyParameterManager.ParameterValues)
            {
                if (this.parameterMapping.ContainsKey(parameterValue.Parameter))
                {
                    // UI update
                    this.parameterMapping[parameterValue.Parameter].ParameterValue = parameterValue;
                }
            }
        }

        /// <summary>
        /// Called when the parameter display status has changed.
        /// </summary>
        /// <param name="parameterDisplayStatusChangedEvent">The display status event data.</param>
        private void DisplayStatusChanged(ParameterDisplayStatusChangedEvent parameterDisplayStatusChangedEvent)
        {
            // Parameters not in the current list are skipped here; they pick up their state from
            // GetParameterDisplayStatus when the list is next rebuilt.
            foreach (ParameterDisplayState displayState in parameterDisplayStatusChangedEvent.DisplayStates)
            {
                // UI update
                if (this.parameterMapping.ContainsKey(displayState.Parameter))
                {
                    this.parameterMapping[displayState.Parameter].IsEnabled = displayState.IsEnabled;
                }
            }
        }
    }
}
