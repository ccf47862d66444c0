/*
 * Code-behind for the device list. It creates the view model as the DataContext and sizes a
 * three-row grid from it. Row 0 holds the online tree and row 2 the offline tree; row 1 is a
 * separator between them. The rows are sized again whenever either tree's elements change. It also
 * strips the toolbar's overflow area and margin, and closes the link drop-down after a button
 * click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Lanrovel.Gui.DeviceTree.ViewModels;

namespace Lanrovel.Gui.DeviceTree.Views
{
    /// <summary>
    /// Interaction logic for DeviceListControl.xaml
    /// </summary>
    public partial class DeviceListControl
    {
        private readonly DeviceListViewModel viewModel;

        public DeviceListControl()
        {
            this.InitializeComponent();

            this.viewModel = new DeviceListViewModel();
            this.DataContext = this.viewModel;

            // These handlers are added after the view model's own ElementsChanged handlers.
            this.viewModel.OnlineFolders.ElementsChanged += this.OnlineFoldersOnElementsChanged;
            this.viewModel.OfflineFolders.ElementsChanged += this.OfflineFoldersOnElementsChanged;

            // Sets the first layout, because no ElementsChanged event has happened yet.
            this.UpdateGridSizes();
        }

        private void OfflineFoldersOnElementsChanged(object sender, EventArgs eventArgs)
        {
            this.UpdateGridSizes();
        }

        private void OnlineFoldersOnElementsChanged(object sender, EventArgs eventArgs)
        {
            this.UpdateGridSizes();
        }

        private void UpdateGridSizes()
        {
            // Example: with no online folders and some offline ones, row 0 gets height 0, row 2
            // gets one star with a 50 minimum, and row 1 gets height 0.
            if (!this.viewModel.HasOnlineFolders)
            {
                this.DeviceTreesGrid.RowDefinitions[0].Height = new GridLength(0);
                this.DeviceTreesGrid.RowDefinitions[0].MinHeight = 0;
            }
            else
            {
                this.DeviceTreesGrid.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                this.DeviceTreesGrid.RowDefinitions[0].MinHeight = 50;
            }

            if (!this.viewModel.HasOfflineFolders)
            {
                this.DeviceTreesGrid.RowDefinitions[2].Height = new GridLength(0);
                this.DeviceTreesGrid.RowDefinitions[2].MinHeight = 0;
            }
            else
            {
                this.DeviceTreesGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
                this.DeviceTreesGrid.RowDefinitions[2].MinHeight = 50;
            }

            // The 3-pixel separator shows only when both trees have folders.
            if (this.viewModel.HasOfflineFolders && this.viewModel.HasOnlineFolders)
            {
                this.DeviceTreesGrid.RowDefinitions[1].Height = new GridLength(3, GridUnitType.Pixel);
            }
            else
            {
                this.DeviceTreesGrid.RowDefinitions[1].Height = new GridLength(0);
            }
        }

        private void Toolbar_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Other senders are ignored.
            if (!(sender is ToolBar toolBar))
            {
                return;
            }

            // Template parts are looked up by name, and each change is skipped if that part is
            // missing.
            if (toolBar.Template.FindName("OverflowGrid", toolBar) is FrameworkElement overflowGrid)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }

            if (toolBar.Template.FindName("MainPanelBorder", toolBar) is FrameworkElement mainPanelBorder)
            {
                mainPanelBorder.Margin = new Thickness();
            }
        }

        private void DropDownButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes the drop-down once a button inside it is clicked.
            this.LinkDropDown.IsOpen = false;
        }
    }
}
