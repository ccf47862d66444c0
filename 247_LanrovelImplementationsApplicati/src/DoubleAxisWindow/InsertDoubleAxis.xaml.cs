/*
 * Dialog code-behind that reports the user's choice through WindowInputEntered and then closes the
 * window. Cancel reports no insert and no double axis, while Insert reports an insert together
 * with the checkbox state. Closing the window any other way raises no event.
 */
using System;
using System.Windows;

namespace Lanrovel.Implementations.ApplicationLogic.DoubleAxisWindow
{
    /// <summary>
    /// Interaction logic for InsertDoubleAxis.xaml
    /// </summary>
    public partial class InsertDoubleAxis
    {
        public InsertDoubleAxis()
        {
            InitializeComponent();
        }

        public event EventHandler<DoubleAxisWindowEventArgs> WindowInputEntered;

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            var eventArgs = new DoubleAxisWindowEventArgs { doInsert = false, isDoubleAxisSelected = false };
            OnWindowInputEntered(eventArgs);
            Close();
        }

        private void Insert_OnClick(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) checkbox state counts as not selected.
            var eventArgs = new DoubleAxisWindowEventArgs { doInsert = true, isDoubleAxisSelected = DoubleAxis.IsChecked ?? false };
            OnWindowInputEntered(eventArgs);
            Close();
        }

        protected virtual void OnWindowInputEntered(DoubleAxisWindowEventArgs e)
        {
            WindowInputEntered?.Invoke(this, e);
        }
    }
}
