using System;
using System.ComponentModel;

namespace Lanrovel.Implementations.Communication
{
    /// <summary>
    /// Lets the components post to <see cref="Lanrovel.Engineering.SystemManager.Main"/> with the
    /// arguments listed, as on a WinForms control.
    /// </summary>
    internal static class SynchronizeInvokeExtensions
    {
        public static IAsyncResult BeginInvoke(this ISynchronizeInvoke target, Delegate method, params object[] args)
        {
            return target.BeginInvoke(method, args);
        }
    }
}
