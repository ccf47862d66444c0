using System;

namespace Lanrovel.GuiToolbox.EditControls.IPAddress
{
    /// <summary>Tells whether the IP address typed is valid (written from the online insertion page, which raises it).</summary>
    public class IpAddressValidityChangedEventArgs : EventArgs
    {
        public IpAddressValidityChangedEventArgs(bool isValid)
        {
            this.IsValid = isValid;
        }

        public bool IsValid { get; }
    }
}
