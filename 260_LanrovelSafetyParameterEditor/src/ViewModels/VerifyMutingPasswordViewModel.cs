/*
 * View model behind the muting password check dialog. Initialize must succeed before the dialog is
 * used: it reads the stored password hash and shows an error, returning false, when the read fails
 * or the hash is zero. The verify command checks the entered password through IMuting and sets
 * DialogResult to true only on success, while a failure leaves a message in Comment. The Comment
 * setter also turns the error icon on or off, and the text-changed command clears the message as
 * the user types.
 */
using Lanrovel.Safety.Common;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.View;
using Lanrovel.SafetyParameterEditor.Properties;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CommonResources = Lanrovel.Safety.Common.Properties.Resources;

namespace Lanrovel.SafetyParameterEditor.ViewModels
{
  /// <summary>
  /// Non-shared, so each composition import gets its own instance and no password or result carries
  /// over from an earlier dialog.
  /// </summary>
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class VerifyMutingPasswordViewModel : Observable<VerifyMutingPasswordViewModel>
  {
    #region --structors 

    public VerifyMutingPasswordViewModel(IMuting muting, IDialogService dialogservice)
    {
      this.Muting = muting;
      this.DialogService = dialogservice;
    }

    #endregion

    #region --properties

    private IMuting Muting { get; set; }

    private bool? dialogResult;

    private string password = string.Empty;

    private ImageSource messageImageSource;

    /// <summary>
    /// Error icon bitmap, converted once from the system icon; the Comment setter assigns it
    /// whenever a message is shown.
    /// </summary>
    private BitmapSource bs = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Error.Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

    internal IDialogService DialogService { get; set; }

    #endregion

    #region --publicMethods

    public bool Initialize()
    {
      var result = this.Muting.GetMutingPasswordHash(true);
      if (!result.Success || result.ResultObject == 0)
      {
        this.DialogService.ShowMessage(Resources.MutingPasswordVerificationError, Resources.MutingPasswordVerificationTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        return false;
      }
      return true;
    }

    public ICommand VerifyMutingPasswordCommand
    {
      get
      {
        // Each read of this property builds a new RelayCommand, and TextChangedCommand does the
        // same.
        return new RelayCommand((obj) =>
        {
          EnterPassword_OK();
        });
      }
    }

    private void EnterPassword_OK()
    {
      // An empty password never reaches the device: only the message is set, and DialogResult
      // keeps its current value.
      if (string.IsNullOrEmpty(Password))
      {
        Comment = CommonResources.PasswordNotEmpty;
        return;
      }

      Comment = string.Empty;
      var verifyPasswordResult = Muting.VerifyMutingPassword(this.Password, true);
      if (!verifyPasswordResult.Success)
      {
        Comment = CommonResources.VerifyPasswordFailed;
        // A failure sets DialogResult to null rather than false, so the outcome stays undecided.
        DialogResult = null;
        return;
      }

      Comment = string.Empty;
      DialogResult = true;
    }

    public ICommand TextChangedCommand
    {
      get
      {
        return new RelayCommand((obj) =>
        {
          BlankString_OK();
        });
      }
    }

    private void BlankString_OK()
    {
      // The check avoids a redundant change notification and icon reset when there is no message
      // to clear.
      if (!string.IsNullOrEmpty(Comment))
      {
        Comment = string.Empty;
      }
    }

    #endregion

    #region --properties

    public string Password
    {
      get
      {
        return password;
      }

      set
      {
        password = value;
        OnPropertyChanged(PasswordProperty);
      }
    }

    public ImageSource MessageImageSource
    {
      get
      {
        return messageImageSource;
      }

      set
      {
        messageImageSource = value;
        OnPropertyChanged(MessageImageSourceProperty);
      }
    }

    public string Comment
    {
      get
      {
        return comment;
      }
      set
      {
        comment = value;
        OnPropertyChanged(CommentProperty);
        // For example, setting PasswordNotEmpty shows the error icon and setting an empty string
        // hides it, so the text and the icon stay in step.
        if (string.IsNullOrEmpty(comment))
        {
          MessageImageSource = null;
        }
        else
        {
          this.MessageImageSource = this.bs;
        }
      }
    }

    private string comment = string.Empty;

    public bool? DialogResult
    {
      get
      {
        return dialogResult;
      }

      set
      {
        dialogResult = value;
        OnPropertyChanged(DialogResultProperty);
      }
    }
    #endregion

    #region --propertySpecifications

    /// <summary>
    /// Event args are built once per property and reused by every setter notification.
    /// </summary>
    private static readonly PropertyChangedEventArgs PasswordProperty = CreateArgs(x => x.Password);

    private static readonly PropertyChangedEventArgs DialogResultProperty = CreateArgs(x => x.DialogResult);

    private static readonly PropertyChangedEventArgs MessageImageSourceProperty = CreateArgs(x => x.MessageImageSource);

    private static readonly PropertyChangedEventArgs CommentProperty = CreateArgs(x => x.Comment);

    #endregion
  }
}
