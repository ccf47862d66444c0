using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View
{
    /// <summary>
    /// A DataGrid that exposes its selection through a bindable SelectedItemsList, because
    /// DataGrid.SelectedItems cannot be bound.
    /// </summary>
    public class LogbookDataGrid : DataGrid
    {
        public LogbookDataGrid()
        {
            SelectionChanged += CustomDataGrid_SelectionChanged;
        }

        private void CustomDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This assigns the grid's own live SelectedItems collection, so the bound value tracks
            // later selection changes too.
            SelectedItemsList = SelectedItems;
        }

        public static readonly DependencyProperty SelectedItemsListProperty =
          DependencyProperty.Register("SelectedItemsList", typeof(IList),
          typeof(LogbookDataGrid), new PropertyMetadata(null));

        public IList SelectedItemsList
        {
            get { return (IList)GetValue(SelectedItemsListProperty); }
            set { SetValue(SelectedItemsListProperty, value); }
        }

        public static readonly DependencyProperty CanUpdateEventColumnWidthProperty =
         DependencyProperty.Register("CanUpdateEventColumnWidth", typeof(bool),
         typeof(LogbookDataGrid), new PropertyMetadata(CanUpdateEventColumnWidthPropertyChanged));

        public bool CanUpdateEventColumnWidth
        {
            get { return (bool)GetValue(CanUpdateEventColumnWidthProperty); }
            set { SetValue(CanUpdateEventColumnWidthProperty, value); }
        }

        //EventText has the defined width of="*" in xaml. However when the grid is initialized the column is too short.
        //However when moving this event column this issue is fixed. This code does the same without overriding the columns widh value set in the xaml.
        private static void CanUpdateEventColumnWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Background priority runs the resize after layout, when ActualWidth holds the
            // measured width.
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                LogbookDataGrid grid = (LogbookDataGrid)d;
                // Index 5 must remain the event text column; reordering the columns in xaml would
                // resize the wrong one.
                grid.Columns[5].Width = new DataGridLength(grid.Columns[5].ActualWidth, DataGridLengthUnitType.Star);
            }, DispatcherPriority.Background);
        }
    }
}
