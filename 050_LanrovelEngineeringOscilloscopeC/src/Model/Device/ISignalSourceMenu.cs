/*
 * A tree of signal source menu entries. Each entry has a label, the addresses it offers and nested
 * submenus. It also has expanded and selected flags that callers can set.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device
{
    public interface ISignalSourceMenu
    {
        string Text { get; }
        ICollection<IAddress> SignalSourceAddresses { get; }
        ICollection<ISignalSourceMenu> SubMenus { get; }
        bool IsExpanded { get; set; }
        bool IsSelected { get; set; }
    }
}
