/*
 * Hosts the editor's view model and arranges a shared grid holding the plausibility check area and
 * the description box. Two flags record whether a list entry with a value is selected and whether
 * the last plausibility check failed. Each event updates its flag and then recomputes the row
 * heights and description visibility from both flags.
 */
using Lanrovel.Safety.Events;
using Lanrovel.Safety.EditorModule.ViewModels;
using Prism.Events;
using System.Windows.Controls;
using System.Windows;

namespace Lanrovel.Safety.EditorModule.Views
{
    /// <summary>
    /// Interaction logic for EditorControl.xaml
    /// </summary>
    public partial class EditorControl : UserControl
    {
        /// <summary>
        /// Both flags start false, so the layout stays as defined in XAML until the first event
        /// arrives.
        /// </summary>
        bool HasPlausibilityErrors = false;
        bool ShowDescriptionBox = false;

        public EditorControl(EditorViewModel viewmodel, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            InitializeComponent();
            ViewModel = viewmodel;
            EventAggregator.GetEvent<ParameterListSelectionChangedEvent>().Subscribe(ParameterListSelectionChanged);
            EventAggregator.GetEvent<PlausibilityCheckEvent>().Subscribe(PlausibilityCheckFinished);
        }

        public IEventAggregator EventAggregator { get; set; }

        public EditorViewModel ViewModel
        {
            get { return DataContext as EditorViewModel; }
            set { DataContext = value; }
        }

        private void ParameterListSelectionChanged(ParameterListSelectionChangedEvent parameterListSelectionChangedEvent)
        {
            // A selected item without a parameter value counts as no selection.
            ShowDescriptionBox = parameterListSelectionChangedEvent.ParameterValue != null ? true : false;
            UpdateRegionForDescriptionAndPlausibilty();
        }

        private void PlausibilityCheckFinished(PlausibilityCheckEvent args)
        {
            HasPlausibilityErrors = !args.IsPlausible;
            UpdateRegionForDescriptionAndPlausibilty();
        }

        private void UpdateRegionForDescriptionAndPlausibilty()
        {
            // Invoke runs the layout change on the control's UI thread, so the handlers work
            // whichever thread published the event.
            Dispatcher.Invoke(() =>
            {
                var rowdefinitions = descriptionPlausibiityContainerGrid.RowDefinitions;
                // Row 0 holds the plausibility area, row 2 the description and row 1 the splitter.
                // With both flags set, each area gets half of the remaining height and the
                // splitter gets 10 pixels.
                if(ShowDescriptionBox == true && HasPlausibilityErrors == true)
                {// Set the shared Grid rows height to star and set splitter visible
                    rowdefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                    rowdefinitions[1].Height = new GridLength(10, GridUnitType.Pixel);
                    rowdefinitions[2].Height = new GridLength(1, GridUnitType.Star);
                    descriptionRegionControl.Visibility = Visibility.Visible;
                }
                else if(ShowDescriptionBox == true)
                {
                    // Description only: it takes the whole height, and the plausibility row and
                    // splitter shrink to zero.
                    descriptionRegionControl.Visibility = Visibility.Visible;
                    rowdefinitions[0].Height = new GridLength(0, GridUnitType.Pixel);
                    rowdefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
                    rowdefinitions[2].Height = new GridLength(1, GridUnitType.Star);
                }
                else if (HasPlausibilityErrors == true)
                {
                    // Errors only: row 0 takes the whole height, and the description control's
                    // visibility is left as it was.
                    rowdefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                    rowdefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
                    rowdefinitions[2].Height = new GridLength(0, GridUnitType.Pixel);
                }
                else
                {
                    // Neither flag set: only the description control is collapsed, and the row
                    // heights keep their previous values.
                    descriptionRegionControl.Visibility = Visibility.Collapsed;
                }
            });            
        }
    }
}
