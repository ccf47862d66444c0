using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Gui.DeviceInsertionControls.Files;
using Resources = Lanrovel.MaintenanceTool.WelcomeDialog.Properties.Resources;

namespace Lanrovel.MaintenanceTool.WelcomeDialog.ViewModels
{
    /// <summary>
    /// The welcome window's view model (in no part, written from its callers: the window and the
    /// tabs' SelectionControlViewModel): one tab per insertion control, the action and close
    /// buttons that the selected tab's state sets, and the close request handed to the window.
    /// </summary>
    public class WelcomeWindowViewModel : BindableObject, IDisposable
    {
        private readonly Action closeAction;
        private SelectionControlViewModel selectedTab;
        private string actionText;
        private string closeText = Resources.Close;
        private bool insertEnabled;
        private bool cancelEnabled = true;
        private bool inserting;

        public WelcomeWindowViewModel(Action closeAction)
        {
            this.closeAction = closeAction;
            ActionCommand = new DelegateCommand(DoAction, () => InsertEnabled);
            CloseCommand = new DelegateCommand(DoClose, () => CancelEnabled);
        }

        public ObservableCollection<SelectionControlViewModel> Tabs { get; } = new ObservableCollection<SelectionControlViewModel>();

        public DelegateCommand ActionCommand { get; }

        public DelegateCommand CloseCommand { get; }

        /// <summary>Gets or sets the form shown while a running insertion is being stopped.</summary>
        public Form StoppingForm { get; set; }

        public SelectionControlViewModel SelectedTab
        {
            get => selectedTab;
            set
            {
                if (value == selectedTab) return;
                foreach (var tab in Tabs)
                {
                    tab.IsSelected = tab == value;
                }

                selectedTab = value;
                OnPropertyChanged();
                selectedTab?.Initialize();
            }
        }

        public string ActionText
        {
            get => actionText;
            set
            {
                if (value == actionText) return;
                actionText = value;
                OnPropertyChanged();
            }
        }

        public string CloseText
        {
            get => closeText;
            set
            {
                if (value == closeText) return;
                closeText = value;
                OnPropertyChanged();
            }
        }

        public bool InsertEnabled
        {
            get => insertEnabled;
            set
            {
                if (value == insertEnabled) return;
                insertEnabled = value;
                OnPropertyChanged();
                ActionCommand.RaiseCanExecuteChanged();
            }
        }

        public bool CancelEnabled
        {
            get => cancelEnabled;
            set
            {
                if (value == cancelEnabled) return;
                cancelEnabled = value;
                OnPropertyChanged();
                CloseCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>Gets or sets a value indicating whether a tab is inserting devices; no tab can be chosen meanwhile.</summary>
        public bool Inserting
        {
            get => inserting;
            set
            {
                if (value == inserting) return;
                inserting = value;
                foreach (var tab in Tabs)
                {
                    tab.IsEnabled = !value || tab == selectedTab;
                }

                OnPropertyChanged();
            }
        }

        /// <summary>Creates the tabs once, when the window is loaded: the device files tab, selected.</summary>
        public void SetTabpages()
        {
            if (Tabs.Count > 0) return;
            var files = new SelectionControlViewModel(new SelectFileControl(), Resources.OpenFromFile, this) { IsVisible = true };
            Tabs.Add(files);
            SelectedTab = files;
        }

        /// <summary>An insertion has finished: the window closes once the devices are in.</summary>
        public void NotifyFinished(bool success)
        {
            if (success)
            {
                closeAction?.Invoke();
            }
        }

        /// <summary>The window is closing: each tab's control is told.</summary>
        public void Closing()
        {
            foreach (var tab in Tabs)
            {
                tab.DeviceInsertionControl.Closing();
            }
        }

        public void Dispose()
        {
            StoppingForm?.Dispose();
            foreach (var tab in Tabs)
            {
                tab.DeviceInsertionControl.Dispose();
            }
        }

        private void DoAction()
        {
            selectedTab?.DeviceInsertionControl.StartInsertDevices(false);
        }

        /// <summary>Close stops a running insertion where the control allows it, else closes the window.</summary>
        private void DoClose()
        {
            var control = selectedTab?.DeviceInsertionControl;
            if (Inserting && control != null)
            {
                if (!control.DoCancel()) return;
                StoppingForm = new Form { Text = Resources.Stopping, StartPosition = FormStartPosition.CenterScreen };
                StoppingForm.Show();
                control.Abort();
                return;
            }

            closeAction?.Invoke();
        }
    }
}
