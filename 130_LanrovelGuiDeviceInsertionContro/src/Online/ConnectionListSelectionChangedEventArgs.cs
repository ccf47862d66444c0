/*
 * Reports whether any connection is checked in the connection list and whether exactly a single
 * connection is checked; the second flag defaults to false.
 */
using System;

namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
    public class ConnectionListSelectionChangedEventArgs : EventArgs
    {
        public bool IsAnyConnectionChecked { get; private set; }
        public bool IsSingleConnectionChecked { get; private set; }

        public ConnectionListSelectionChangedEventArgs(bool isAnyConnectionChecked, bool isSingleConnectionChecked = false)
        {
            IsAnyConnectionChecked = isAnyConnectionChecked;
            IsSingleConnectionChecked = isSingleConnectionChecked;
        }
    }
}
