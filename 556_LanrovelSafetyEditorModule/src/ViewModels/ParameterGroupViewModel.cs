namespace Lanrovel.Safety.EditorModule.ViewModels
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;
    using System;

    /// <summary>
    /// View model for a parameter group.
    /// </summary>
    public class ParameterGroupViewModel : Observable<ParameterGroupViewModel>
    {
        /// <summary>
        /// The property name for the is selected property.
        /// </summary>
        private static readonly PropertyChangedEventArgs IsSelectedProperty = CreateArgs(x => x.IsSelected);

        /// <summary>
        /// The property name for the is expanded property.
        /// </summary>
        private static readonly PropertyChangedEventArgs IsExpandedProperty = CreateArgs(x => x.IsExpanded);

        /// <summary>
        /// Description manager.
        /// </summary>
        private readonly IDescriptionManager descriptionManager;

        /// <summary>
        /// Event triggered on selected parameter group changed
        /// </summary>
        private readonly Action<IParameterGroup> onSelectedParameterGroupChanged;

        /// <summary>
        /// State of is selected.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// State of is expanded.
        /// </summary>
        private bool isExpanded;

        /// <summary>
        /// Sub group view models.
        /// </summary>
        private ObservableCollection<ParameterGroupViewModel> groups;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterGroupViewModel"/> class.
        /// </summary>
        /// <param name="descriptionManager">The device description manager.</param>
        public ParameterGroupViewModel(IDescriptionManager descriptionManager)
        {
            this.descriptionManager = descriptionManager;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterGroupViewModel"/> class.
        /// </summary>
        /// <param name="descriptionManager">The device description manager.</param>
        /// <param name="parameterGroup">The parameter group.</param>
        /// <param name="onSelectedParameterGroupChanged">Event triggered on selected parameter group changed.</param>
        public ParameterGroupViewModel(IDescriptionManager descriptionManager, IParameterGroup parameterGroup, Action<IParameterGroup> onSelectedParameterGroupChanged)
            : this(descriptionManager)
        {
            // Shared callback handed down to every subgroup, so any node's selection reaches the
            // same owner.
            this.onSelectedParameterGroupChanged = onSelectedParameterGroupChanged;
            this.ParameterGroup = parameterGroup;
        }

        /// <summary>
        /// Gets the parameter group.
        /// </summary>
        public IParameterGroup ParameterGroup { get; private set; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.ParameterGroup.DisplayName;
            }
        }

        /// <summary>
        /// Gets the sub groups.
        /// </summary>
        public ObservableCollection<ParameterGroupViewModel> Subgroups
        {
            get
            {
                if (this.groups == null)
                {
                    // Built lazily once; groups with no visible parameters are left out, so
                    // Subgroups can be shorter than the model's list.
                    this.groups = new ObservableCollection<ParameterGroupViewModel>();
                    if (this.ParameterGroup.Subgroups != null)
                    {
                        foreach (IParameterGroup group in this.ParameterGroup.Subgroups)
                        {
                            //exclude group, if it does not contain any parameter
                            if (this.descriptionManager.HasVisibleParameters(group))
                            {
                                this.groups.Add(new ParameterGroupViewModel(this.descriptionManager, group, this.onSelectedParameterGroupChanged));
                            }
                        }
                    }
                }

                return this.groups;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }

            set
            {
                if (this.isExpanded != value)
                {
                    this.isExpanded = value;
                    this.OnPropertyChanged(IsExpandedProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    this.OnPropertyChanged(IsSelectedProperty);
                    // Invoked on every real change, including deselection to false; a group
                    // created through the one-argument constructor has no callback and throws
                    // here.
                    this.onSelectedParameterGroupChanged.Invoke(this.ParameterGroup);
                }
            }
        }

        internal void ResetSelection()
        {
            // Sets the field directly so no PropertyChanged and no callback fire; the bound view
            // is not notified.
            this.isSelected = false;
        }

        /// <summary>
        /// Structural match: display name, parameter count and subgroup count must all agree; two
        /// different groups with equal values count as the same.
        /// </summary>
        public bool HasSameParameterGroup(IParameterGroup group)
        {
            if (group == null)
            {
                return false;
            }

            // Ordinal, case-sensitive compare; throws if this group's display name is null.
            if (!this.DisplayName.Equals(group.DisplayName))
            {
                return false;
            }

            int current = this.ParameterGroup.Parameters != null ? this.ParameterGroup.Parameters.Count() : 0;
            int other = group.Parameters != null ? group.Parameters.Count() : 0;
            if (!current.Equals(other))
            {
                return false;
            }

            // Compares the filtered view-model subgroups with the unfiltered model subgroups, so a
            // group with hidden subgroups never matches.
            current = this.Subgroups.Count;
            other = group.Subgroups != null ? group.Subgroups.Count() : 0;
            return current.Equals(other);
        }
    }
}
