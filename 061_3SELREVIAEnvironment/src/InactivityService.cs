/*
 * Tracks how long the user has been idle. Once all system instances exist, a message filter is
 * installed that resets a UTC start timestamp on clicks, wheel, key-down and real mouse moves.
 * Callers read the idle time in whole seconds, capped at int.MaxValue.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ELREVIA.Environment
{
  [TypeGuid("{CD3BB3B5-2DD7-4339-A671-A256A9105664}")]
  [SystemInterface("_3S.ELREVIA.Environment.IInactivityService")]
  public class InactivityService : IInactivityService, ISystemInstanceRequiresInitialization
  {
    public void OnAllSystemInstancesAvailable()
    {
      Application.AddMessageFilter(new UserActivity(this));
      ResetInactivity();
    }

    public int GetInactiveSeconds()
    {
      // The cast to long truncates, so 59.9 seconds reads as 59.
      var inactiveSeconds = (long) (DateTime.UtcNow - _timerStart).TotalSeconds;

      return inactiveSeconds > int.MaxValue ? int.MaxValue : (int) inactiveSeconds;
    }

    public void ResetInactivity() => _timerStart = DateTime.UtcNow;

    private DateTime _timerStart;
  }

  internal class UserActivity : IMessageFilter
  {
    private readonly IInactivityService _inactivityService;

    public UserActivity(IInactivityService inactivityService) => _inactivityService = inactivityService;

    public Boolean PreFilterMessage(ref Message m)
    {
      if (m.Msg == WM_LBUTTONDOWN ||
          m.Msg == WM_MBUTTONDOWN ||
          m.Msg == WM_RBUTTONDOWN ||
          m.Msg == WM_MOUSEWHEEL ||
          m.Msg == WM_MOUSEMOVE ||
          m.Msg == WM_KEYDOWN)
      {
        // Windows sends WM_MOUSEMOVE if a window is created at a stationary mouse position.
        if (m.Msg == WM_MOUSEMOVE)
        {
          // Point(int) takes x from the low 16 bits and y from the high 16 bits, and unchecked
          // lets a 64-bit LParam narrow without throwing.
          var currentMousePosition = new Point(unchecked((int) m.LParam.ToInt64()));
          // A move reported at the unchanged position is not counted as activity.
          if (_lastMousePosition == currentMousePosition)
          {
            _lastMousePosition = currentMousePosition;
            return false;
          }

          _lastMousePosition = currentMousePosition;
        }

        _inactivityService.ResetInactivity();
      }

      // Always returning false passes every message on, so the filter only observes.
      return false;
    }

    private const Int32 WM_LBUTTONDOWN = 0x201;
    private const Int32 WM_MBUTTONDOWN = 0x207;
    private const Int32 WM_RBUTTONDOWN = 0x204;
    private const Int32 WM_MOUSEWHEEL = 0x20A;
    private const Int32 WM_MOUSEMOVE = 0x200;
    private const Int32 WM_KEYDOWN = 0x100;

    private Point _lastMousePosition;
  }
}
