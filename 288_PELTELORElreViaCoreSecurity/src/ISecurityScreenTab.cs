/*
 * Contracts for tabs of a security screen: a provider serves an array of tabs, each supplying a
 * WinForms control, a name and a notification sink.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Security
{
    [ReleasedInterface]
    public interface ISecurityScreenTab
    {
        Control TabControl { get; }
        /// <summary>
        /// Receives SecurityScreenNotification values such as parent handle changes and visibility.
        /// </summary>
        void Notify(SecurityScreenNotification notification);
        String TabName { get; }

    }

    [ReleasedInterface]
    public interface ISecurityScreenTabProvider
    {
        ISecurityScreenTab[] ServeTabs();
    }
}
