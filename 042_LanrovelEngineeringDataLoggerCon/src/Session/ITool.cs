/*
 * A disposable tool that is initialised with a session, hands out its WinForms control with show,
 * hide and stop calls, and lists shortcuts paired with action names that ExecuteAction takes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lanrovel.Engineering.DataLogger.Contracts.Session
{
    public interface ITool : IDisposable
    {
        void Initialize(ISession session);
        UserControl GetControl { get; }
        void ShowControl();
        void HideControl();
        bool IsDeviceSpecific { get; set; }
        void StopControl(bool showWarning);
        IEnumerable<KeyValuePair<Shortcut, string>> Shortcuts { get; }
        void ExecuteAction(string actionName);
    }
}
