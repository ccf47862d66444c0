/*
 * Dialog window that uses DeviceSelectionViewModel as its DataContext and sizes the grid rows for
 * the online and offline trees to what the view model holds. It closes with DialogResult true on
 * Apply or false on Cancel, and callers read SelectedDevice after ShowDialog returns.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Lanrovel.Gui.DeviceToolbox.DeviceDetails;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Gui.DeviceToolbox.DeviceSelection
{
    /// <summary>
    /// Interaction logic for DeviceSelectionWindow.xaml.
    /// </summary>
    public partial class DeviceSelectionWindow : Window
    {
        private readonly DeviceSelectionViewModel viewModel;

        public DeviceSelectionWindow(IOnlineFolder onlineFolder, IOfflineFolder offlineFolder, bool showCurrentDeviceName = false, bool recursive = true)
        {
            this.InitializeComponent();
            // CloseWindow is handed to the view model as its close action, so Apply ends the
            // dialog with a true result.
            viewModel = new DeviceSelectionViewModel(onlineFolder, offlineFolder, CloseWindow, showCurrentDeviceName, recursive);
            DataContext = viewModel;
            // Runs after the view model exists, because the row sizes depend on which trees it
            // built.
            this.UpdateGridSizes();
        }

        public DeviceSelectionWindow(IProjectElement activeDevice, IOnlineFolder onlineFolder, IOfflineFolder offlineFolder,
            IDictionary<IProjectElement, string> disabledElements, bool hideDisabled, bool showCurrentDeviceName = false, bool recursive = true) : this(onlineFolder, offlineFolder, showCurrentDeviceName, recursive)
        {
            // Applied only after the chained constructor has built both trees, since
            // SetDisabledElements walks the existing elements.
            viewModel.SetDisabledElements(activeDevice, disabledElements, hideDisabled);
        }

        /// <summary>
        /// The same without an active device (287's toolbar names it, to choose an online device to link).
        /// </summary>
        public DeviceSelectionWindow(IOnlineFolder onlineFolder, IOfflineFolder offlineFolder,
            IDictionary<IProjectElement, string> disabledElements, bool hideDisabled, bool showCurrentDeviceName = false, bool recursive = true)
            : this(null, onlineFolder, offlineFolder, disabledElements, hideDisabled, showCurrentDeviceName, recursive)
        {
        }

        public IDevice SelectedDevice => viewModel.SelectedDevice;

        /// <summary>
        /// Rows 1 and 3 hold the online and offline trees, and row 2 is the 3-pixel gap between
        /// them. A missing tree collapses its row to zero, and the gap appears only when both trees
        /// have content. For example, with only an offline folder, rows 1 and 2 are 0 while row 3
        /// takes the star height with a 50-pixel minimum.
        /// </summary>
        private void UpdateGridSizes()
        {
            if (!viewModel.HasOnlineElements)
            {
                this.DeviceTreesGrid.RowDefinitions[1].Height = new GridLength(0.0);
                this.DeviceTreesGrid.RowDefinitions[1].MinHeight = 0.0;
            }
            else
            {
                this.DeviceTreesGrid.RowDefinitions[1].Height = new GridLength(1.0, GridUnitType.Star);
                this.DeviceTreesGrid.RowDefinitions[1].MinHeight = 50.0;
            }
            if (!viewModel.HasOfflineElements)
            {
                this.DeviceTreesGrid.RowDefinitions[3].Height = new GridLength(0.0);
                this.DeviceTreesGrid.RowDefinitions[3].MinHeight = 0.0;
            }
            else
            {
                this.DeviceTreesGrid.RowDefinitions[3].Height = new GridLength(1.0, GridUnitType.Star);
                this.DeviceTreesGrid.RowDefinitions[3].MinHeight = 50.0;
            }
            if (viewModel.HasOfflineElements && viewModel.HasOnlineElements)
            {
                this.DeviceTreesGrid.RowDefinitions[2].Height = new GridLength(3.0, GridUnitType.Pixel);
            }
            else
            {
                this.DeviceTreesGrid.RowDefinitions[2].Height = new GridLength(0.0);
            }
        }


        private void CloseWindow()
        {
            // Setting DialogResult requires the window to have been shown with ShowDialog; true is
            // the value ShowDialog then returns to the caller.
            DialogResult = true;
            Close();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
