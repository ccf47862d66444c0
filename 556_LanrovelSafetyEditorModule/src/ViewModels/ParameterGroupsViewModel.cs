/*
 * Builds the top-level tree of parameter-group view models from the safety option description and
 * keeps a single selection across it. Each node gets OnSelectedParameterGroupChanged as its
 * callback. Setting IsSelected on any node clears the selection elsewhere, publishes
 * ParameterGroupChangedEvent and remembers the group for ShowHelp. At construction a group is
 * selected again from common settings, or a default is picked, so the event aggregator and
 * settings must be assigned first. SetSelectedParameterGroup searches the tree recursively,
 * expands the path to the match and writes the match back to the settings.
 */
namespace Lanrovel.Safety.EditorModule.ViewModels
{
    using Lanrovel.Safety.Events;
    using Lanrovel.Safety.Integration.Adapters;
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;
    using NLog;
    using Prism.Commands;
    using Prism.Events;
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;

    /// <summary>
    /// View model for the parameter groups.
    /// </summary>
    public class ParameterGroupsViewModel : Observable<ParameterGroupsViewModel>
    {
        /// <summary>
        /// Logger instance.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger("ParameterGroupsViewModel");

        /// <summary>
        /// Description manager.
        /// </summary>
        private readonly IDescriptionManager deviceDescription;

        /// <summary>
        /// The event aggregator instance. 
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Parameter group view models.
        /// </summary>
        private ObservableCollection<ParameterGroupViewModel> groups;

        /// <summary>
        /// Common settings.
        /// </summary>
        private readonly ICommonSettings commonSettings;
        /// <summary>
        /// Last group reported through OnSelectedParameterGroupChanged; ShowHelp reads it and does
        /// nothing while it is null.
        /// </summary>
        private IParameterGroup selectedParameterGroup;
        internal IAdapterController AdapterController { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterGroupsViewModel"/> class.
        /// </summary>
        /// <param name="deviceDescription">The device manager.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="commonSettings">The common settings.</param>
        public ParameterGroupsViewModel(IDescriptionManager deviceDescription, IEventAggregator eventAggregator, ICommonSettings commonSettings,IAdapterController adaptercontroller)
        {
            AdapterController = adaptercontroller;
            this.deviceDescription = deviceDescription;
            // Assigned before any selection below, because selecting a node runs
            // OnSelectedParameterGroupChanged, which publishes through this aggregator.
            this.eventAggregator = eventAggregator;
            this.commonSettings = commonSettings;
            if (this.commonSettings != null)
            {
                // The stored object is matched by HasSameParameterGroup (name and counts), not by
                // reference, so an equivalent group from another tree instance can still be found;
                // if nothing matches, nothing is selected.
                IParameterGroup lastSelectedGroup = this.commonSettings.LastSelectedParameterGroup as IParameterGroup;
                if (lastSelectedGroup != null)
                {
                    SetSelectedParameterGroup(this.ParameterGroups, lastSelectedGroup);
                }
                else
                {
                    // Uses the first subgroup of the first top-level group; an empty tree leaves
                    // nothing selected.
                    IParameterGroup defaultGroup = ParameterGroups.Count > 0 ? ParameterGroups[0].ParameterGroup.Subgroups.FirstOrDefault() : null;

                    SetSelectedParameterGroup(ParameterGroups, defaultGroup);
                }
            }

            this.ShowHelpCommand = new DelegateCommand(this.ShowHelp);
        }

        /// <summary>
        /// Gets the parameter groups.
        /// </summary>
        public ObservableCollection<ParameterGroupViewModel> ParameterGroups
        {
            get
            {
                // Built once, on first access, which the constructor's first read triggers; later
                // changes to the description do not rebuild this collection.
                if (this.groups == null)
                {
                    this.groups = new ObservableCollection<ParameterGroupViewModel>();
                    if (this.deviceDescription.SafetyOptionDescription != null)
                    {
                        foreach (IParameterGroup group in this.deviceDescription.SafetyOptionDescription.ParameterGroups)
                        {
                            //exclude root parameter group, if it does not contain parameters
                            if (this.deviceDescription.HasVisibleParameters(group))
                            {
                                this.groups.Add(new ParameterGroupViewModel(this.deviceDescription, group, this.OnSelectedParameterGroupChanged));
                            }
                        }
                    }
                }

                return this.groups;
            }
        }

        public ICommand ShowHelpCommand{get; private set;}

        private void ShowHelp()
        {
            if (selectedParameterGroup != null)
            {
                string helpTopicId = selectedParameterGroup.HelpTopicId;
                // Example: a selected parent with an empty HelpTopicId whose first subgroup has
                // topic X uses X; if that is empty as well, the generic help below is shown
                // instead.
                if (string.IsNullOrEmpty(helpTopicId) && selectedParameterGroup.Subgroups != null && selectedParameterGroup.Subgroups.Any())
                {
                    IParameterGroup firstSubGroup = selectedParameterGroup.Subgroups.ElementAt(0);
                    if (firstSubGroup != null)
                    {
                        helpTopicId = firstSubGroup.HelpTopicId;
                    }                    
                }

                IHostAdapter hostAdapter = this.AdapterController.GetAdapter<IHostAdapter>();
                // Help is shown only when a host adapter and device information are available; any
                // exception thrown by the host is logged rather than raised.
                if (hostAdapter != null && this.commonSettings.DeviceInformation != null)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(helpTopicId))
                        {
                            hostAdapter.ShowTopicHelp(this.commonSettings.DeviceInformation.EngineeringDevice, helpTopicId);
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
        }

        private void OnSelectedParameterGroupChanged(IParameterGroup parameterGroup)
        {
            // Clears every other node before publishing, so subscribers such as the parameter list
            // see exactly one selected group.
            ResetEnable(this.ParameterGroups, parameterGroup);
            this.eventAggregator.GetEvent<ParameterGroupChangedEvent>().Publish(parameterGroup);
            this.selectedParameterGroup = parameterGroup;
        }

        private static void ResetEnable(IEnumerable<ParameterGroupViewModel> parameterGroups, IParameterGroup selectedGroup)
        {
            foreach (ParameterGroupViewModel group in parameterGroups)
            {
                // Compared by reference, so only the exact group object that raised the change
                // stays selected. ResetSelection writes the field directly and raises neither
                // PropertyChanged nor the callback, which keeps this walk from re-entering
                // OnSelectedParameterGroupChanged.
                if (group.ParameterGroup != selectedGroup)
                {
                    group.ResetSelection();
                }
                // Reading Subgroups builds child view models lazily, so this walk creates every
                // node of the tree.
                ResetEnable(group.Subgroups, selectedGroup);
            }
        }

        /// <summary>
        /// Depth-first search in tree order in which the first node matched by
        /// HasSameParameterGroup wins. Example: for target C under B under A, C is selected and
        /// expanded, then B and A are expanded as the recursion unwinds. Returns false on null
        /// input or when no node matches.
        /// </summary>
        public bool SetSelectedParameterGroup(IEnumerable<ParameterGroupViewModel> parameterGroups, IParameterGroup parameterGroup)
        {
            if (parameterGroups == null || parameterGroup == null)
            {
                return false;
            }

            foreach (ParameterGroupViewModel group in parameterGroups)
            {
                if (group.HasSameParameterGroup(parameterGroup))
                {
                    // Runs the selection callback only if the node was not already selected,
                    // because the IsSelected setter ignores an unchanged value.
                    group.IsSelected = true;
                    group.IsExpanded = true;
                    // Stores the tree's own group object rather than the argument.
                    this.commonSettings.LastSelectedParameterGroup = group.ParameterGroup;
                    return true;
                }
                else if (this.SetSelectedParameterGroup(group.Subgroups, parameterGroup))
                {
                    group.IsExpanded = true;
                    return true;
                }
            }

            return false;
        }
    }
}
