/*
 * Shows the parameter list and reports each selection to the rest of the editor by publishing the
 * selected item with its parameter value. The description box and the editor layout react to that
 * event. The code-behind also forwards help requests and info image events to the item view
 * models. It keeps header columns at minimum widths and zeroes the two index columns when the view
 * model reports no I-Series device.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Lanrovel.Safety.Model;
using Lanrovel.Safety.Events;
using Lanrovel.Safety.EditorModule.ViewModels;

using Prism.Events;

namespace Lanrovel.Safety.EditorModule.Views
{
    /// <summary>
    /// Interaction logic for ParameterListControl.xaml
    /// </summary>
    public partial class ParameterListControl : UserControl
    {
        /// <summary>
        /// False until the subindex column's first size change has been forced to 58 pixels.
        /// </summary>
        private bool firstLoadOfSubIndexColumn;

        public ParameterListControl(ParameterListViewModel viewmodel, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            ViewModel = viewmodel;

            this.ParameterListView.SelectionChanged += ParameterListView_SelectionChanged;

            //Hide columns 'Index' and 'Subindex' for non I-Series devices
            this.HideShowIndexColumnsForNonISeries();
            EventAggregator = eventAggregator;
        }

        ~ParameterListControl()
        {
            this.ParameterListView.SelectionChanged -= ParameterListView_SelectionChanged;
        }

        void ParameterListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItem = this.ParameterListView.SelectedItem;
            // A selected item that is not a SafetyParameterViewModel is still published as the
            // view model, with a null value. A cleared selection publishes null for both.
            IParameterValue parameterValue = null;
            var safetyParameterViewModel = selectedItem as SafetyParameterViewModel;
            if(safetyParameterViewModel != null)
            {
                parameterValue = safetyParameterViewModel.ParameterValue;
            }
            EventAggregator.GetEvent<ParameterListSelectionChangedEvent>().Publish(new ParameterListSelectionChangedEvent()
            {
                ParameterValue = parameterValue,
                ParameterViewModel = selectedItem
            });
        }

        public IEventAggregator EventAggregator { get; set; }

        public ParameterListViewModel ViewModel
        {
            get { return DataContext as ParameterListViewModel; }
            set { DataContext = value; }
        }

        void DoShowHelp(object sender, ExecutedRoutedEventArgs e)
        {
            // Marking the command handled stops it from routing further. The view model receives
            // the selected item, or null if it is not a SafetyParameterViewModel.
            e.Handled = true;
            ViewModel.ShowHelp(this.ParameterListView.SelectedItem as SafetyParameterViewModel);
        }

        private void HideShowIndexColumnsForNonISeries()
        {
            // The view model's width is applied to both the index and subindex columns, so one
            // value hides or shows them together.
            indexColumn.Width = subIndexColumn.Width = ViewModel.IndexColumnWidth;
        }

        /// <summary>
        /// Responds to mouse entering from another UI element onto the ParamInfo image.
        /// </summary>
        private void ParamInfoImage_MouseEnter(object sender, MouseEventArgs e)
        {
            // Only images bound to a SafetyParameterViewModel are acted on; any other data context
            // is ignored.
            var vm = (sender as Image).DataContext as SafetyParameterViewModel;
            if (vm != null)
            {
                vm.UpdateUnRelatedParameterInfo();
            }
        }

        /// <summary>
        /// Responds to ParamInfo image content rendered.
        /// </summary>
        private void ParamInfoImage_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = (sender as Image).DataContext as SafetyParameterViewModel;
            if (vm != null)
            {
                // Records on the item that its info image has been rendered.
                vm.InfoImageContentRendered = true;
            }
        }

        /// <summary>
        /// Responds to resize events on the ListView header columns.
        /// </summary>
        private void HandleColumnHeaderSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            var headerPresenter = (sender as GridViewColumnHeader).Parent as GridViewHeaderRowPresenter;
            // The column's position in the header row decides the rule; positions 0 and 1 are
            // taken as the index and subindex columns.
            var columnIndex = headerPresenter.Columns.IndexOf((sender as GridViewColumnHeader).Column);

            // Without an I-Series device, resizing either of the first two columns forces both
            // index columns back to zero width.
            if (!ViewModel.IsISeriesDevice && columnIndex <= 1)
            {
                indexColumn.Width = 0;
                subIndexColumn.Width = 0;
            }
            else
            {
                //Set minimal size for all columns  
                if (sizeChangedEventArgs.NewSize.Width <= 50 && columnIndex != 1)
                {
                    // Columns other than subindex that shrink to 50 pixels or less are held at 50,
                    // so dragging one to 30 leaves it at 50.
                    sizeChangedEventArgs.Handled = true;
                    (sender as GridViewColumnHeader).Column.Width = 50;
                }
                if (columnIndex == 1)
                {
                    //Prevent minimizing subIndex column on first load (exact width depends on the number of displayed elements)
                    //It seems, all columns have to be loaded ones otherwise column widths will be set wrongly (see https://stackoverflow.com/a/11792285)
                    if (!firstLoadOfSubIndexColumn || sizeChangedEventArgs.NewSize.Width <= 58)
                    {
                        // The subindex column's first size change always sets it to 58 pixels.
                        // Later changes do so only when it shrinks to 58 or less, so 40 becomes 58
                        // while 80 stays.
                        firstLoadOfSubIndexColumn = true;
                        sizeChangedEventArgs.Handled = true;
                        (sender as GridViewColumnHeader).Column.Width = 58;
                    }
                }
            }
        }
    }
}
