/*
 * Backs a dialog that edits a user package ID: it wraps the given ID in a validated Property and
 * exposes OK and Cancel commands, both of which only raise CloseWindow so the view can close
 * itself.
 */
using System;
using System.Windows.Input;
using Lanrovel.MotorDescriptionEditor.Contract;
using Lanrovel.MotorDescriptionEditor.ViewModel.PropertyImplementations;
using Lanrovel.MotorDescriptionEditor.ViewModel.Validator;

namespace Lanrovel.MotorDescriptionEditor.ViewModel
{
  internal class EditUserPackageIdViewModel : ViewModelBase
  {
    private ICommand okCommand;
    private ICommand cancelCommand;
    private Property userPackageIdProperty;

    public EditUserPackageIdViewModel(string userPackageId)
    {
      // The ID passed in is stored as InititalValueFromLXD, while the Property itself starts from
      // an empty string.
      userPackageIdProperty = new Property(string.Empty, @"UserPackageId", @"UserPackageId", param => false, null)
      {
        InititalValueFromLXD = userPackageId
      };
      // Adds a length check with a lower bound of 1 and an upper bound of int.MaxValue.
      userPackageIdProperty.AddValidator(new StringLengthValidator(1, int.MaxValue));
    }

    public event EventHandler CloseWindow;
    public ICommand CancelCommand
    {
      get
      {
        if (cancelCommand == null)
          cancelCommand = new RelayCommand(OnCancelCommandExecute, (param) => true);
        return cancelCommand;
      }
    }
    public ICommand OkCommand
    {
      get
      {
        if (okCommand == null)
          okCommand = new RelayCommand(OnOkCommandExecute, (param) => true);
        return okCommand;
      }
    }
    public Property UserPackageId
    {
      get => userPackageIdProperty;
      set
      {
        userPackageIdProperty = value;
        InvokePropertyChanged("UserPackageId");
      }
    }

    private void CloseWindowHandler()
    {
      CloseWindow?.Invoke(this, new EventArgs());
    }

    private void OnCancelCommandExecute(object arg)
    {
      CloseWindowHandler();
    }

    private void OnOkCommandExecute(object arg)
    {
      CloseWindowHandler();
    }
  }
}
