/*
 * Code-behind for the welcome window, which owns its view model and hands it a close callback. On
 * load it fills the tab pages, sizes the window from stored configuration, caps that size at the
 * parent's size, and keeps the window on screen. On closing it saves the size at machine level and
 * notifies the view model. Dispose disposes the view model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.MaintenanceTool.WelcomeDialog.ViewModels;

namespace Lanrovel.MaintenanceTool.WelcomeDialog.Views
{
    /// <summary>
    /// Interaction logic for WelcomeWindow.xaml
    /// </summary>
    public partial class WelcomeWindow : IDisposable
    {
        private readonly int parentWidth;
        private readonly int parentHeight;
        private const string OptionWelcomeDialogWidth = "WelcomeDialogWidth";
        private const string OptionWelcomeDialogHeight = "WelcomeDialogHeight";

        public WelcomeWindow()
        {
            InitializeComponent();

            // The view model receives DoClose so it can close the window without referencing it.
            DataContext = new WelcomeWindowViewModel(DoClose);
        }

        public WelcomeWindow(int parentWidth, int parentHeight):
            this()
        {
            this.parentWidth = parentWidth;
            this.parentHeight = parentHeight;
        }

        private void DoClose()
        {
            // Dispatcher.Invoke runs the close on the window's thread, so the view model may call
            // DoClose from another thread.
            Dispatcher.Invoke(CloseWindow);
        }

        private void WelcomeWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            ((WelcomeWindowViewModel) DataContext).SetTabpages();

            var configuration = SystemManager.GetService<IConfiguration>();
            // Falls back to 1024 by 768 when nothing is stored.
            Width = (double)configuration.GetValue(OptionWelcomeDialogWidth, 1024);
            Height = (double)configuration.GetValue(OptionWelcomeDialogHeight, 768);
            // A parent size of zero, as with the parameterless constructor, means no cap; for
            // example, a stored width of 1280 with a parent width of 1024 becomes 1024.
            if (parentWidth > 0 && Width > parentWidth)
            {
                Width = parentWidth;
            }
            if (parentHeight > 0 && Height > parentHeight)
            {
                Height = parentHeight;
            }

            // A negative position is pulled back to 0 so the window's corner stays on screen.
            if (Left < 0)
            {
                Left = 0;
            }
            if (Top < 0)
            {
                Top = 0;
            }
        }

        private void WelcomeWindow_OnClosing(object sender, CancelEventArgs e)
        {
            var configuration = SystemManager.GetService<IConfiguration>();
            // The size is rounded to whole pixels before saving, so 1023.6 is stored as 1024.
            configuration.SetValue(StorageOption.Machine, OptionWelcomeDialogWidth, Convert.ToInt32(Width));
            configuration.SetValue(StorageOption.Machine, OptionWelcomeDialogHeight, Convert.ToInt32(Height));

            ((WelcomeWindowViewModel)DataContext).Closing();
        }

        private void CloseWindow()
        {
            Close();
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only a WelcomeWindowViewModel is disposed; any other DataContext is left alone.
                var dataContext = DataContext as WelcomeWindowViewModel;
                dataContext?.Dispose();
            }
        }

        #endregion
    }
}
