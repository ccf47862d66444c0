/*
 * Holds what the description box shows for the parameter selected in the parameter list. The
 * constructor subscribes to the list's selection event, and each event replaces both the parameter
 * value and the parameter view model. The view model's tooltip text is split at line breaks: the
 * first line becomes the identifier and the remaining lines become the additional information.
 */
using System;
using System.Linq;
using Lanrovel.Safety.Events;
using Lanrovel.Safety.Model;
using Prism.Events;

namespace Lanrovel.Safety.EditorModule.ViewModels
{
    public class DescriptionBoxViewModel : Observable<DescriptionBoxViewModel>
    {
        private SafetyParameterViewModel parameterViewModel;
        private IParameterValue parameterValue;

        public DescriptionBoxViewModel(IEventAggregator eventAggregator) 
        {
            EventAggregator = eventAggregator;
            // The handler runs for every published selection, including ones whose value or view
            // model is null.
            EventAggregator.GetEvent<ParameterListSelectionChangedEvent>().Subscribe(ParameterListSelectionChanged);
        }

        internal IEventAggregator EventAggregator { get; set; }

        public SafetyParameterViewModel ParameterViewModel
        {
            get
            {
                return this.parameterViewModel;
            }
            set
            {
                // Both texts are recomputed from the tooltip on each read, so changing the view
                // model raises change notices for them.
                this.parameterViewModel = value;
                OnPropertyChanged("AdditionalTooltipInformation");
                OnPropertyChanged("IdName");
            }
        }

        public IParameterValue ParameterValue
        {
            get
            {
                return this.parameterValue;
            }
            set
            {
                this.parameterValue = value;
                OnPropertyChanged("ParameterDescriptionVisibilty");
            }
        }

        private bool ParameterDescriptionVisibilty
        {
            get
            {
                // True when no parameter value is selected.
                return this.parameterValue == null;
            }
        }

        public string ToolTipText
        {
            get
            {
                // With no selection the two texts below split an empty string and so return empty.
                if (this.parameterViewModel == null)
                {
                    return string.Empty;
                }
                return this.parameterViewModel.ToolTipText;
            }
        }

        public string IdName
        {
            get
            {
                var splitStrings = ToolTipText.Split('\n');
                // Text with no line break yields one part and counts as having no identifier. For
                // example, "A\r\nB\r\nC" gives IdName "A" and additional information "B" and "C"
                // on separate lines.
                if(splitStrings.Count() <= 1)
                {
                    return string.Empty;
                }
                return splitStrings[0].Replace("\r", string.Empty);
            }
        }

        public string AdditionalTooltipInformation
        {
            get
            {
                var splitStrings = ToolTipText.Split('\n');
                if (splitStrings.Count() <= 1)
                {
                    return string.Empty;
                }
                // Each part is stripped of '\r', because splitting at '\n' leaves the carriage
                // return of Windows line endings on every part.
                return string.Join(System.Environment.NewLine, splitStrings.Skip(1).Select(x => x.Replace("\r", string.Empty)));
            }
        }

        private void ParameterListSelectionChanged(ParameterListSelectionChangedEvent e)
        {
            ParameterValue = e.ParameterValue;
            // The value is set before the view model. A selected item that is not a
            // SafetyParameterViewModel becomes null.
            ParameterViewModel = e.ParameterViewModel as SafetyParameterViewModel;
        }
    }
}
