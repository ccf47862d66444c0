using System;
using System.Windows.Forms;

namespace Lanrovel.Gui.DeviceInsertion.Common
{
    /// <summary>
    /// The base of the pages that insert devices found online: it tells its dialog when its
    /// insertion state changes (written from the page that derives from it).
    /// </summary>
    public class OnlineInsertionPage : UserControl
    {
        public event EventHandler<DialogStateChangedEventsArgs> InsertionStateChanged;

        protected virtual void OnInsertionStateChanged(DialogStateChangedEventsArgs e)
        {
            this.InsertionStateChanged?.Invoke(this, e);
        }
    }
}
