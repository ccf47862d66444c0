/*
 * Holds the state of the license key editor: Enter clears the key and opens the editor, OK closes
 * it and reports the key through the key callback, and Cancel just closes it. Opening and closing
 * notify IsHeaderVisible and the open callback, and a new validation result refreshes the header
 * text and the error flag. The owning control sets both callbacks and drives the key, write flag
 * and validation state from outside.
 */
using System;
using System.Windows.Input;
using Lanrovel.Setup.Frame.Contracts.License;
using Prism.Commands;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.LicenseKey
{
  public class LicenseKeyViewModel : BindableBase
  {
    private bool isEditorVisible;
    private Action<bool> isOpenCallback;
    private bool isWriteEnable;
    private Action<string> keyCallback;
    private string licenseKey;
    private LicenseNumberValidationResult validationResult;

    public LicenseKeyViewModel()
    {
      this.licenseKey = "";
      // Starts true to match the owning control's default, whose change handler does not run for a
      // default value.
      this.isWriteEnable = true;
      this.EnterCommand = new DelegateCommand(this.OnButtonEnterPressed);
      this.OkCommand = new DelegateCommand(this.OnButtonOkPressed);
      this.CancelCommand = new DelegateCommand(this.OnButtonCancelPressed);
    }

    public ICommand CancelCommand { get; }

    public ICommand EnterCommand { get; }

    public string Headertext
    {
      get
      {
        // Any result other than ERROR and HIDDEN, including NONE, shows the no-license header.
        switch (this.ValidationResult)
        {
          case LicenseNumberValidationResult.ERROR:
            return TextData.HeaderInvalidLicense;

          case LicenseNumberValidationResult.NONE:
            return TextData.HeaderNoLic;

          case LicenseNumberValidationResult.HIDDEN:
            return TextData.HeaderIsHidden;

          default:
            return TextData.HeaderNoLic;
        }
      }
    }

    public virtual bool IsEditorVisible
    {
      get
      {
        return this.isEditorVisible;
      }
      private set
      {
        // Side effects happen only on a real change, so setting false twice calls the open
        // callback once.
        if (this.SetProperty(ref this.isEditorVisible, value))
        {
          this.RaisePropertyChanged(nameof(this.IsHeaderVisible));
          this.isOpenCallback?.Invoke(this.isEditorVisible);
        }
      }
    }

    public virtual bool IsHeaderVisible
    {
      get
      {
        return !this.IsEditorVisible;
      }
    }

    public bool IsValidationError
    {
      get
      {
        return this.ValidationResult == LicenseNumberValidationResult.ERROR;
      }
    }

    public bool IsWriteEnable
    {
      get
      {
        return this.isWriteEnable;
      }
      private set
      {
        this.SetProperty(ref this.isWriteEnable, value);
      }
    }

    public string LicenseKey
    {
      get
      {
        return this.licenseKey;
      }
      set
      {
        this.SetProperty(ref this.licenseKey, value);
      }
    }

    public ICommand OkCommand { get; }

    public LicenseNumberValidationResult ValidationResult
    {
      get
      {
        return this.validationResult;
      }
      private set
      {
        if (this.SetProperty(ref this.validationResult, value))
        {
          this.RaisePropertyChanged(nameof(this.Headertext));
          this.RaisePropertyChanged(nameof(this.IsValidationError));
        }
      }
    }

    public void OnLoaded()
    {
      this.IsEditorVisible = false;
    }

    public void SetIsOpenCallback(Action<bool> cb)
    {
      this.isOpenCallback = cb;
    }

    public void SetKey(string key)
    {
      this.LicenseKey = key;
    }

    public void SetKeyChangedCallback(Action<string> cb)
    {
      this.keyCallback = cb;
    }

    public void SetKeyState(LicenseNumberValidationResult e)
    {
      this.ValidationResult = e;
    }

    public void SetWriteEnable(bool isEnabled)
    {
      this.IsWriteEnable = isEnabled;
      // Any change to write permission also closes an open editor.
      this.IsEditorVisible = false;
    }

    private void OnButtonCancelPressed()
    {
      this.IsEditorVisible = false;
    }

    private void OnButtonEnterPressed()
    {
      // The editor opens on an empty key rather than the current one.
      this.LicenseKey = "";
      this.IsEditorVisible = true;
    }

    private void OnButtonOkPressed()
    {
      this.IsEditorVisible = false;
      string key = LicenseKey;
      // Caps the reported key at 99 characters: a 120-character entry is cut to its first 99, and
      // a 20-character one passes whole.
      string truncatedKey = key.Substring(0, Math.Min(99, key.Length));
      this.keyCallback?.Invoke(truncatedKey);
    }
  }

  internal class LicenseKeyViewModelMockup : LicenseKeyViewModel
  {
    /// <summary>
    /// Design-time data forces both the editor and the header visible at once, which the base class
    /// never does.
    /// </summary>
    public override bool IsEditorVisible => true;

    public override bool IsHeaderVisible => true;
  }
}
