/*
 * Shows the engine's message dialogs through the standard Windows Forms message box. Information,
 * Warning and Error differ only in their icon and use the caption given at construction. The
 * three-argument Prompt translates the engine's PromptChoice and PromptResult into
 * MessageBoxButtons and a default button, then maps the DialogResult back. Every captioned dialog
 * is owned by the window that ParentControl picks. The multi-item Prompt only shows a plain notice
 * without caption and returns Cancel.
 */
using PELTELOR.ElreVia.Core;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualTools
{
  internal class MessageService : IMessageService
  {
    public MessageService (string stCaption)
    {
      this.Caption = stCaption;
    }

      internal string Caption { get; }

    public void Information (string stMessage)
    {
      // A null message is rejected before any dialog appears, as in Warning, Error and the
      // three-argument Prompt.
      if (stMessage == null)
        throw new ArgumentNullException("stMessage");
      MessageBox.Show(this.ParentControl, stMessage, this.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
    }

    public void Warning (string stMessage)
    {
      if (stMessage == null)
        throw new ArgumentNullException("stMessage");
      MessageBox.Show(this.ParentControl, stMessage, this.Caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
    }

    public void Error (string stMessage)
    {
      if (stMessage == null)
        throw new ArgumentNullException("stMessage");
      MessageBox.Show(this.ParentControl, stMessage, this.Caption, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
    }

    public PromptResult Prompt (
      string stMessage,
      object[] items,
      PromptChoice choice,
      PromptResult defaultResult,
      out bool[] selection)
    {
      MessageBox.Show("Not supported prompt operation: " + stMessage);
      // The selection array has one entry per item, all false, so callers can index it as if
      // nothing was chosen.
      selection = new bool[items.Length];
      return PromptResult.Cancel;
    }

    public PromptResult Prompt (
      string stMessage,
      PromptChoice choice,
      PromptResult defaultResult)
    {
      if (stMessage == null)
        throw new ArgumentNullException("stMessage");
      MessageBoxButtons buttons;
      switch (choice)
      {
        case PromptChoice.AbortRetryIgnore:
          buttons = MessageBoxButtons.AbortRetryIgnore;
          break;
        case PromptChoice.OK:
          buttons = MessageBoxButtons.OK;
          break;
        case PromptChoice.OKCancel:
          buttons = MessageBoxButtons.OKCancel;
          break;
        case PromptChoice.RetryCancel:
          buttons = MessageBoxButtons.RetryCancel;
          break;
        case PromptChoice.YesNo:
          buttons = MessageBoxButtons.YesNo;
          break;
        case PromptChoice.YesNoCancel:
          buttons = MessageBoxButtons.YesNoCancel;
          break;
        default:
          // An unknown choice throws before any dialog is shown.
          throw new InvalidEnumArgumentException();
      }
      // The default button is a position, not a result, so one result maps to different positions.
      // Cancel is the second button in OKCancel and RetryCancel but the third in YesNoCancel and
      // AbortRetryIgnore. Retry is second in AbortRetryIgnore but first in RetryCancel.
      MessageBoxDefaultButton defaultButton;
      switch (defaultResult)
      {
        case PromptResult.Abort:
          defaultButton = MessageBoxDefaultButton.Button1;
          break;
        case PromptResult.Cancel:
          defaultButton = choice == PromptChoice.OKCancel || choice == PromptChoice.RetryCancel ? MessageBoxDefaultButton.Button2 : MessageBoxDefaultButton.Button3;
          break;
        case PromptResult.Ignore:
          defaultButton = MessageBoxDefaultButton.Button3;
          break;
        case PromptResult.No:
          defaultButton = MessageBoxDefaultButton.Button2;
          break;
        case PromptResult.OK:
          defaultButton = MessageBoxDefaultButton.Button1;
          break;
        case PromptResult.Retry:
          defaultButton = choice == PromptChoice.AbortRetryIgnore ? MessageBoxDefaultButton.Button2 : MessageBoxDefaultButton.Button1;
          break;
        case PromptResult.Yes:
          defaultButton = MessageBoxDefaultButton.Button1;
          break;
        default:
          throw new InvalidEnumArgumentException();
      }
      switch (MessageBox.Show(this.ParentControl, stMessage, this.Caption, buttons, MessageBoxIcon.Question, defaultButton))
      {
        case DialogResult.Abort:
          return PromptResult.Abort;
        case DialogResult.Cancel:
          return PromptResult.Cancel;
        case DialogResult.Ignore:
          return PromptResult.Ignore;
        case DialogResult.No:
          return PromptResult.No;
        case DialogResult.OK:
          return PromptResult.OK;
        case DialogResult.Retry:
          return PromptResult.Retry;
        case DialogResult.Yes:
          return PromptResult.Yes;
        // Any other DialogResult, such as None, is reported as Cancel.
        default:
          return PromptResult.Cancel;
      }
    }

    /// <summary>
    /// An IWin32Window stored under Frame/MessageServiceParentControl in the OEM customization wins
    /// when the engine implements IEngine3. Otherwise the application's active form owns the
    /// dialog, or the frame form when no form is active.
    /// </summary>
    private IWin32Window ParentControl
    {
      get
      {
        if (SystemInstances.Engine is IEngine3 && ((IEngine3) SystemInstances.Engine).OEMCustomization.HasValue("Frame", "MessageServiceParentControl") && ((IEngine3) SystemInstances.Engine).OEMCustomization.GetValue("Frame", "MessageServiceParentControl") is IWin32Window win32Window)
          return win32Window;
        return Form.ActiveForm ?? (IWin32Window) SystemInstances.FrameForm;
      }
    }
  }
}
