using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Prism.Commands;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.Dialogs.ConfirmationDialog;

/// <summary>
/// ViewModel for the <see cref="ConfirmationDialogView"/>.
/// </summary>
public class ConfirmationDialogViewModel : BindableBase
{
    #region Private Fields

    private readonly IDialogService dialogService;
    // Dont't set the default to YesNo, it creates a problem with NotifyOnly Dialogs,
    // you don't see any buttons.
    private DialogButtons buttons;
    private string caption;
    private DialogIcon icon;
    private string message;

    #endregion Private Fields

    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ConfirmationDialogViewModel"/> class.
    /// </summary>
    /// <param name="dialogService">The dialog service.</param>
    public ConfirmationDialogViewModel(IDialogService dialogService)
    {
        this.dialogService = dialogService;

        CopyTermsCommand = new DelegateCommand(CopyTerms);
        DownloadTermsCommand = new DelegateCommand(SaveTerms);
    }

    #endregion Public Constructors

    #region Public Properties

    /// <summary>
    /// Gets a value indicating the buttons to display on this modal.
    /// </summary>
    public DialogButtons Buttons
    {
        get => buttons;
        set
        {
            // The Show* properties are computed from Buttons, so every one of them has to be
            // re-raised here or the bound button visibility stays stale.
            if (SetProperty(ref buttons, value))
            {
                RaisePropertyChanged(nameof(ShowCancel));
                RaisePropertyChanged(nameof(ShowCopy));
                RaisePropertyChanged(nameof(ShowSave));
                RaisePropertyChanged(nameof(ShowClose));
                // ShowOk is just the inverse of ShowYesNo, so an OK button appears whenever YesNo
                // is not in the flags, including for Buttons left at its default.
                RaisePropertyChanged(nameof(ShowYesNo));
                RaisePropertyChanged(nameof(ShowOk));
            }
        }
    }

    /// <summary>
    /// Gets the caption displayed at the top of this modal.
    /// </summary>
    public string Caption
    {
        get => caption;
        set => SetProperty(ref caption, value);
    }

    /// <summary>
    /// Gets the copy terms command.
    /// </summary>
    /// <value>
    /// The copy terms command.
    /// </value>
    public ICommand CopyTermsCommand { get; }

    /// <summary>
    /// Gets the download terms command.
    /// </summary>
    /// <value>
    /// The download terms command.
    /// </value>
    public ICommand DownloadTermsCommand { get; }

    /// <summary>
    /// Gets the icon which should be displayed to give the user a hint of the nature of the message.
    /// </summary>
    /// <value>
    /// The icon.
    /// </value>
    public DialogIcon Icon
    {
        get => icon;
        set => SetProperty(ref icon, value);
    }

    /// <summary>
    /// Gets the message displayed in the 'body' of this modal.
    /// </summary>
    public string Message
    {
        get => message;
        set => SetProperty(ref message, value);
    }

    /// <summary>
    /// Gets a value indicating whether [show cancel].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [show cancel]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowCancel => Buttons.HasFlag(DialogButtons.Cancel);

    /// <summary>
    /// Gets a value indicating whether [show close].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [show close]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowClose => Buttons.HasFlag(DialogButtons.Close);

    /// <summary>
    /// Gets a value indicating whether [show copy].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [show copy]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowCopy => Buttons.HasFlag(DialogButtons.CopyMessage);

    /// <summary>
    /// Gets a value indicating whether [show ok].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [show ok]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowOk => !ShowYesNo;

    /// <summary>
    /// Gets a value indicating whether [show save].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [show save]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowSave => Buttons.HasFlag(DialogButtons.SaveMessage);

    /// <summary>
    /// Gets a value indicating whether [show yes no].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [show yes no]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowYesNo => Buttons.HasFlag(DialogButtons.YesNo);

    #endregion Public Properties

    #region Private Methods

    [ExcludeFromCodeCoverage]
    private void CopyTerms() => Clipboard.SetText(Message);

    [ExcludeFromCodeCoverage]
    private void SaveTerms()
    {
        // ShowSaveFileDialog writes the chosen path back through the ref argument; when the dialog
        // is cancelled or the service is null, nothing is written to disk.
        var file = "";
        if (dialogService?.ShowSaveFileDialog(ref file, TextData.FileFilter) == DialogResult.OK)
        {
            File.WriteAllText(file, Message);
        }
    }

    #endregion Private Methods
}
