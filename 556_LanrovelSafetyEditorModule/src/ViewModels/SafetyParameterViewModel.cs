/*
 * Wraps one IParameterValue so a parameter list can show and edit it. The view writes text into
 * EditedValue. The set command then verifies that text through the safety parameter manager and,
 * for select-list ranges, maps the display text back to its raw value. It encodes the value with
 * the list view model's ParameterCoder, stores the result in the manager and publishes
 * ParameterValueChangedEvent. The selection dictionary built in the constructor is shared by
 * display, verification and setting, and the read-only properties derive every display string from
 * the wrapped parameter.
 */
namespace Lanrovel.Safety.EditorModule.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using System.Globalization;

    using Prism.Events;

    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;
    using Common;
    using Events;

    /// <summary>
    /// Derives from Observable&lt;T&gt;, which supplies CreateArgs and OnPropertyChanged for the
    /// notifications raised below.
    /// </summary>
    public class SafetyParameterViewModel : Observable<SafetyParameterViewModel>
    {
        #region Properties
        /// <summary>
        /// Event args are built once per type from property expressions so each notification reuses
        /// them; SafetyValueProperty is raised whenever ParameterValue is replaced, because the
        /// shown value is derived from it.
        /// </summary>
        private static readonly PropertyChangedEventArgs SafetyValueProperty = CreateArgs<SafetyParameterViewModel>(x => x.SafetyValue);
        private static readonly PropertyChangedEventArgs IsValidValueProperty = CreateArgs<SafetyParameterViewModel>(x => x.IsValidValue);
        private static readonly PropertyChangedEventArgs IsEnabledProperty = CreateArgs<SafetyParameterViewModel>(x => x.IsEnabled);
        private static readonly PropertyChangedEventArgs EditedValueProperty = CreateArgs<SafetyParameterViewModel>(x => x.EditedValue);
        private readonly ISafetyParameterManager safetyParameterManager;
        /// <summary>
        /// Maps each raw value of a select list to its display text; it stays null for other
        /// ranges, and several members use that null as the "not a selection" test.
        /// </summary>
        private readonly Dictionary<object, string> selectableValues;
        private readonly ParameterListViewModel parameterListViewModel;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Stays false until a verification has run.
        /// </summary>
        private bool isValidValue;

        public SafetyParameterViewModel(IParameterValue parameterValue,
                                        ISafetyParameterManager safetyParameterManager,
                                        ParameterListViewModel parameterListViewModel,
                                        IEventAggregator eventAggregator,
                                        bool readOnly)
        {
            // Only parameterValue is checked here; the other dependencies are stored as given, and
            // a null event aggregator only skips publication later.
            if (parameterValue == null)
                throw new ArgumentNullException("parameterValue");

            this.ParameterValue = parameterValue;
            this.safetyParameterManager = safetyParameterManager;
            this.parameterListViewModel = parameterListViewModel;
            this.eventAggregator = eventAggregator;
            IsReadOnly = readOnly;

            SetParameterValueCommand = new RelayCommand(DoSetParameterValue);
            VerifyParameterValueCommand = new RelayCommand(DoVerifyParameterValue);
            HelpRequestedCommand = new RelayCommand(DoHelpRequested);

            var selectList = parameterValue.Parameter.ValueRange as ISelectList;
            if (selectList != null)
            {
                this.selectableValues = new Dictionary<object, string>();
                // Dictionary.Add throws if the select list yields the same value twice.
                foreach (object value in selectList.Values)
                {
                    string text = selectList.GetText(value);
                    this.selectableValues.Add(value, text);
                }
            }
        }

        public string Index
        {
            get
            {
                // For an id such as "I12.3" this splits on '.', takes "I12" and trims every
                // leading 'I', giving "12"; an id without a dot is trimmed as a whole.
                if (ParameterValue == null || ParameterValue.Parameter == null || ParameterValue.Parameter.Id == null)
                    return String.Empty;
                var index = this.ParameterValue.Parameter.Id.Split(new Char[] {'.'})[0].TrimStart('I');
                return index;
            }
        }

        public string SubIndex
        {
            get
            {
                if (ParameterValue == null || ParameterValue.Parameter == null || ParameterValue.Parameter.Id == null)
                    return String.Empty;
                // For "I12.3" this returns "3"; an id without a dot gives an empty string, and
                // only the second segment is returned, so "I1.2.3" gives "2".
                var subIndices = this.ParameterValue.Parameter.Id.Split(new Char[] {'.'});
                if (subIndices.Length < 2)
                    return String.Empty;

                return subIndices[1];
            }
        }

        internal IParameterValue ParameterValue
        {
            get { return parameterValue; }
            set
            {
                parameterValue = value;
                OnPropertyChanged(SafetyValueProperty);
            }
        }

        public string DisplayName
        {
            get { return this.ParameterValue.Parameter.DisplayName; }
        }

        public string Description
        {
            get { return this.ParameterValue.Parameter.Description; }
        }

        public string UnRelatedParameterToolTip
        {
            get
            {
                // Returns null until InfoImageContentRendered is set, so the manager is not
                // queried before that flag is true.
                if (!InfoImageContentRendered)
                    return null;

                RelatedParameterDisplayValue unRelatedParameter = safetyParameterManager.GetRelatedParameterDisplayValue(this.ParameterValue.Parameter);

                if (unRelatedParameter == null || unRelatedParameter.RelatedParameter == null)
                    return null;

                var parameterValueRange = unRelatedParameter.RelatedParameter.ValueRange;

                var list = parameterValueRange as ISelectList;
                if (list != null )
                {
                    // Collects the display texts of the related parameter's values that are not
                    // listed in ForValues; the deferred query runs when string.Join enumerates it,
                    // joining the texts with the localized "or" word.
                    var selectsStatusUnsafe = from y in list.Values
                                              where !unRelatedParameter.ForValues.Contains(y)
                                              select list.GetText(y);

                    var joinResults = string.Join(" " + Properties.Resources.Or + " ", selectsStatusUnsafe); 
                    // A related id such as "I7.2" becomes "7:2".
                    var relatedParameterAndSubIndex = unRelatedParameter.RelatedParameter.Id.Replace('.',':').TrimStart('I');    
                    var relatedParameterDisplayName = unRelatedParameter.RelatedParameter.DisplayName;                    
                    return string.Format(CultureInfo.CurrentUICulture, Properties.Resources.ParameterToolTipText, relatedParameterAndSubIndex, relatedParameterDisplayName, joinResults);
                }                
                // Related parameters whose range is not a select list produce no tooltip.
                return null;
            }      
        }


        public string ToolTipText
        {
            get
            {
                // Numeric ranges give the description followed by minimum, maximum, step and
                // default lines; each label gets one trailing space and each value is followed by
                // the unit with one leading space, so unit "ms" is appended as " ms".
                var valueRange = this.ParameterValue.Parameter.ValueRange as IValueRange;
                if (valueRange != null)
                {
                    var unit = string.IsNullOrEmpty(this.parameterValue.Parameter.Unit)
                        ? String.Empty
                        : this.parameterValue.Parameter.Unit.PadLeft(this.parameterValue.Parameter.Unit.Length + 1);

                    return ParameterValue.Parameter.Description + Environment.NewLine +
                           Properties.Resources.Minimum.PadRight(Properties.Resources.Minimum.Length + 1) +
                           valueRange.Minimum + unit + Environment.NewLine +
                           Properties.Resources.Maximum.PadRight(Properties.Resources.Maximum.Length + 1) +
                           valueRange.Maximum + unit + Environment.NewLine +
                           Properties.Resources.StepSize.PadRight(Properties.Resources.StepSize.Length + 1) +
                           valueRange.ValueStep + unit + Environment.NewLine +
                           Properties.Resources.DefaultValue.PadRight(Properties.Resources.DefaultValue.Length + 1) +
                           ParameterValue.Parameter.DefaultValue + unit;
                }

                // Select lists show the default value's text from the DescriptionManager; an empty
                // text or a missing DescriptionManager leaves only the description.
                if (ParameterValue.Parameter.ValueRange is ISelectList && this.parameterListViewModel.DescriptionManager != null)
                {
                    string defaultValueText = this.parameterListViewModel.DescriptionManager.GetSelectText(this.parameterValue.Parameter, this.parameterValue.Parameter.DefaultValue);
                    if (String.IsNullOrEmpty(defaultValueText))
                        return ParameterValue.Parameter.Description;
                    return ParameterValue.Parameter.Description + Environment.NewLine +
                           Properties.Resources.DefaultValue.PadRight(Properties.Resources.DefaultValue.Length + 1) + defaultValueText;
                }

                return ParameterValue.Parameter.Description;
            }
        }

  

        public string SafetyValue
        {
            get
            {
                // Shows the selection text when the raw value is a known key, otherwise the
                // value's own ToString.
                if (this.selectableValues != null && this.selectableValues.ContainsKey(ParameterValue.Value))
                    return this.selectableValues[ParameterValue.Value];

                return ParameterValue.Value.ToString();
            }
        }

        /// <summary>
        /// Wird von der View beim öfnnen des Editmodus mit dem aktuellen 
        /// SafetyValue des Paramerters gesetzt, wird von der View aktualisiert 
        /// sobald sich der Focus ändert.
        /// WICHTIG: Die View beschreibt ausschließlich diese Property, um den Wert im Model zu aktualisieren
        /// muss die methode DoSetParameterValue aufgerufen werden !!
        /// </summary>
        public string EditedValue
        {
            get { return editedValue; }
            set
            {
                // Writing this only records the text and notifies; nothing reaches the model until
                // SetParameterValueCommand runs.
                editedValue = value;
                OnPropertyChanged(EditedValueProperty);
            }
        }

        private bool isEnabled = true;
        private IParameterValue parameterValue;
        private string editedValue;

        public bool IsEnabled
        {
            get { return this.isEnabled; }
            internal set
            {
                this.isEnabled = value;
                OnPropertyChanged(IsEnabledProperty);
                // ShowHelpIcon is derived from isEnabled, so its notification is raised by name
                // here as well.
                OnPropertyChanged(nameof(this.ShowHelpIcon));
            }
        }

        /// <summary>
        /// Raises no notification, so UnRelatedParameterToolTip is re-read only after
        /// UpdateUnRelatedParameterInfo is called.
        /// </summary>
        public bool InfoImageContentRendered { get; set; }

        public bool ShowHelpIcon
        {
            // The help icon is shown exactly when the parameter is disabled.
            get { return this.isEnabled == false; }
        }

        public bool IsReadOnly { get; private set; }
        
        /// <summary>
        /// Indicates if the Valuerange is a Bitfield.
        /// </summary>
        public bool IsBitfield
        {
            // True only when the parameter id equals this exact string.
            get { return this.parameterValue.Parameter.Id == "ModulID"; }
        }
        


        public bool IsValidValue
        {
            get { return isValidValue; }
            set
            {
                isValidValue = value;
                OnPropertyChanged(IsValidValueProperty);
            }
        }

        public string Unit
        {
            get { return this.ParameterValue.Parameter.Unit; }
        }

        public ObservableCollection<string> AllowedValues
        {
            // Builds a new collection on each read, in the dictionary's enumeration order; null
            // when the range is not a select list.
            get { return (this.selectableValues != null) ? new ObservableCollection<string>(this.selectableValues.Values) : null; }
        }

   
        #endregion Properties

        #region Commands

        public ICommand SetParameterValueCommand { get; private set; }
        public ICommand VerifyParameterValueCommand { get; private set; }
        public RelayCommand HelpRequestedCommand { get; private set; }
 
        /// <summary>
        /// Nimmt den SafetyValue aus EditedValue entgegen, und speichert es in das Model.
        /// </summary>
        /// <param name="obj"></param>
        private void DoSetParameterValue(object obj)
        {
            // Without a loaded parameter set nothing is verified or stored, and IsValidValue keeps
            // its previous value.
            if (this.safetyParameterManager.HasParameterset == false)
                return;
      
            // Verification runs first and sets IsValidValue, which the view also sees; an invalid
            // value stops here before any encoding.
            DoVerifyParameterValue(obj);     
            if (this.IsValidValue == false)
                return;
             
            string textValue = obj as string;
            if (textValue != null)
            {
                IParameterValue parameterValue = null;
                ISafetyParameter parameter = this.ParameterValue.Parameter;
                if (selectableValues != null)
                {
                    // Display text is mapped back to its raw value; text that matches no entry
                    // leaves parameterValue null, so nothing is stored.
                    object selectValue = GetValueFromSelectText(textValue);
                    if (selectValue != null)
                    {
                        // A failed OperationResult also leaves parameterValue null, so no value is
                        // stored and no event is published.
                        OperationResult<IParameterValue> result = this.parameterListViewModel.ParameterCoder.EncryptValue(parameter, selectValue);
                        if (result.Success)
                            parameterValue = result.ResultObject;
                    }
                }
                else
                {
                    OperationResult<IParameterValue> result = this.parameterListViewModel.ParameterCoder.EncryptValue(parameter, textValue);
                    if (result.Success)
                        parameterValue = result.ResultObject;
                }

                if (parameterValue != null)
                {
                    // The value is stored before the event is raised, and the event carries the
                    // parameter rather than the new value; a missing aggregator or event skips
                    // publication.
                    this.safetyParameterManager.SetParameterValue(parameterValue);
                    this.eventAggregator?.GetEvent<ParameterValueChangedEvent>()?.Publish(parameter);
                }
            }

          
        }

        /// <summary>
        /// Linear search by ordinal string equality; the first match in enumeration order wins when
        /// two values share a text, and null is returned when none matches.
        /// </summary>
        private object GetValueFromSelectText(string selectText)
        {
            object selectValue = null;
            foreach (var kvp in this.selectableValues)
            {
                if (kvp.Value == selectText)
                {
                    selectValue = kvp.Key;
                    break;
                }
            }
            return selectValue;
        }

        /// <summary>
        /// For select lists the display text is replaced by its raw value's ToString before
        /// verification, so text "On" stored under key 1 is checked as "1"; text with no match is
        /// checked unchanged.
        /// </summary>
        private void DoVerifyParameterValue(object obj)
        {
            var textValue = obj as string;
            if (this.selectableValues != null)
            {
                object value = GetValueFromSelectText(textValue);
                if (value != null)
                    textValue = value.ToString();
            }

            if (textValue != null)
            {
                this.IsValidValue = this.safetyParameterManager.VerifyParameterValue(ParameterValue.Parameter, textValue);
                return;
            }

            // A null or non-string argument is always treated as invalid.
            this.IsValidValue = false;
        }

        public void UpdateUnRelatedParameterInfo()
        {
           
           //main cause for building this method is that the tooltiptext will never change 
           //once it has been set, even when involved values are changed   

           OnPropertyChanged(nameof(this.UnRelatedParameterToolTip));      
        }

        private void DoHelpRequested(object obj)
        {
            // Passes this view model itself so the list view model knows which parameter the help
            // request is for.
            this.parameterListViewModel.ShowHelp(this);
        }
        #endregion Commands
    }
}
