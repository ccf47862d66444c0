/*
 * Dialog windows for changing and entering passwords, for muting, for a busy indicator and for
 * importing a parameter list, plus a control that shows an initialization error. Each dialog wraps
 * its view model: the view model becomes both the data context and the content, and ShowControl
 * opens the window. Dialogs whose view models need preparing call Initialize on them just before
 * the window opens. The progress dialog is the only one shown without blocking, and its caller
 * ends it with CloseControl.
 */
using System.Windows;
using System.Windows.Controls;
using Lanrovel.Safety.Common;
using Lanrovel.Safety.Services;
using Lanrovel.SafetyParameterEditor.ViewModels;

namespace Lanrovel.SafetyParameterEditor.Views
{
    /// <summary>
    /// A dialog window on its view model: the view model is the data context, the window is shown
    /// modally over the host window, and its result is the dialog result.
    /// </summary>
    public abstract class EditorDialog : Window, IDialogControl
    {
        /// <summary>
        /// The view model is placed inside a ContentPresenter, so WPF draws it with whatever data
        /// template matches its type.
        /// </summary>
        protected EditorDialog(object viewModel)
        {
            DataContext = viewModel;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            Content = new ContentPresenter { Content = viewModel };
            WindowExtensions.SetOwner(this);
        }

        public virtual void ShowControl()
        {
            ShowDialog();
        }

        /// <summary>
        /// In WPF, setting DialogResult on a window opened with ShowDialog also closes that window.
        /// </summary>
        public bool? ControlResult
        {
            get => DialogResult;
            set => DialogResult = value;
        }
    }

    public class ChangePasswordDialog : EditorDialog, IChangePasswordDialog
    {
        public ChangePasswordDialog(ChangePasswordViewModel viewModel)
            : base(viewModel)
        {
        }
    }

    public class ChangeMutingPasswordDialog : EditorDialog, IChangeMutingPasswordDialog
    {
        private readonly ChangeMutingPasswordViewModel viewModel;

        public ChangeMutingPasswordDialog(ChangeMutingPasswordViewModel viewModel)
            : base(viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// Initialize runs on every ShowControl call, before ShowDialog blocks until the window
        /// closes.
        /// </summary>
        public override void ShowControl()
        {
            viewModel.Initialize();
            ShowDialog();
        }
    }

    public class EnterPasswordDialog : EditorDialog, IEnterPasswordDialog
    {
        public EnterPasswordDialog(EnterPasswordViewModel viewModel)
            : base(viewModel)
        {
        }

        public bool CheckDefaultPassword { get; set; }
    }

    public class MutingDialog : EditorDialog, IMutingDialog
    {
        private readonly MutingViewModel viewModel;

        public MutingDialog(MutingViewModel viewModel)
            : base(viewModel)
        {
            this.viewModel = viewModel;
            // The muting procedure must be ended before the window closes.
            Closing += (s, e) => e.Cancel = !viewModel.CanClose();
        }

        public override void ShowControl()
        {
            viewModel.Initialize();
            ShowDialog();
        }
    }

    public class ProgressBarDialog : EditorDialog, IProgressBarDialog
    {
        /// <summary>
        /// The progress bar itself is passed to the base as the view model, so it is both the data
        /// context and the visible content.
        /// </summary>
        public ProgressBarDialog()
            : base(new ProgressBar { IsIndeterminate = true, Width = 200, Height = 20, Margin = new Thickness(10) })
        {
            WindowStyle = WindowStyle.None;
        }

        /// <summary>
        /// Show returns at once, so the caller keeps working while the bar runs until it calls
        /// CloseControl.
        /// </summary>
        public override void ShowControl()
        {
            Show();
        }

        public void CloseControl()
        {
            Close();
        }
    }

    public class ParameterListImportWindow : Safety.View.SafetyWindowBase, IParameterListImportWindow
    {
        private ParameterListImportViewModel viewModel;

        public ParameterListImportWindow(ParameterListImportViewModel viewModel)
        {
            ViewModel = viewModel;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            WindowExtensions.SetOwner(this);
        }

        public ParameterListImportViewModel ViewModel
        {
            get => viewModel;
            // Each assignment rebuilds the title and the list. A null view model gives no title
            // and an empty list.
            set
            {
                viewModel = value;
                DataContext = value;
                Title = value?.WindowTitle;
                Content = new ListBox { ItemsSource = value?.Parameters, DisplayMemberPath = nameof(ImportParameter.DisplayName) };
            }
        }
    }

    /// <summary>
    /// Shown in place of the editor when it could not be initialized: the error text.
    /// </summary>
    public class InitializationErrorControl : UserControl
    {
        public InitializationErrorControl(string error)
        {
            Content = new TextBlock { Text = error, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(10) };
        }
    }
}
