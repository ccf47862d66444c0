using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Utilities
{
  /// <summary>
  /// Helpers around the controls of the user interface.
  /// </summary>
  public static class UIHelper
  {
    /// <summary>
    /// The elements of the requested type on the focus path: the control that has the focus first,
    /// then its parents up to the form that contains it. Empty when no open form has the focus.
    /// </summary>
    public static IEnumerable<T> GetFocusedUiElements<T>() where T : class
    {
      Control focused = null;
      foreach (Form form in Application.OpenForms)
      {
        if (form.ContainsFocus)
        {
          focused = form;
          break;
        }
      }
      // Descend to the innermost control that holds the focus.
      bool bDescended = focused != null;
      while (bDescended)
      {
        bDescended = false;
        foreach (Control child in focused.Controls)
        {
          if (child.ContainsFocus)
          {
            focused = child;
            bDescended = true;
            break;
          }
        }
      }
      for (Control control = focused; control != null; control = control.Parent)
      {
        T element = control as T;
        if (element != null)
          yield return element;
      }
    }

    /// <summary>
    /// The first element of the requested type on the focus path, or null where none is.
    /// </summary>
    public static T GetFirstFocusedUiElement<T>() where T : class
    {
      foreach (T element in GetFocusedUiElements<T>())
        return element;
      return null;
    }

    /// <summary>
    /// A form that lies on no screen's working area (e.g. saved on a screen that is gone) is moved
    /// onto the primary screen and made to fit it.
    /// </summary>
    public static void AssureFormIsVisibleOnScreen(Form form)
    {
      Rectangle bounds = form.Bounds;
      foreach (Screen screen in Screen.AllScreens)
      {
        if (screen.WorkingArea.IntersectsWith(bounds))
          return;
      }
      Rectangle area = Screen.PrimaryScreen.WorkingArea;
      form.Bounds = new Rectangle(area.Left, area.Top, Math.Min(bounds.Width, area.Width), Math.Min(bounds.Height, area.Height));
    }
  }
}
