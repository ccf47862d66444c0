/*
 * Carries the checked state of the browse radio button to handlers of its change event.
 */
using System;

namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
    public class BrowseRadioButtonCheckChangedEventArgs : EventArgs
    {
        public bool BrowseRadioButtonChecked { get; private set; }

        internal BrowseRadioButtonCheckChangedEventArgs(bool isChecked)
        {
            this.BrowseRadioButtonChecked = isChecked;
        }
    }
}
