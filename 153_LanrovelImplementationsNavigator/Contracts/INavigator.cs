/*
 * Declares the navigator service through which other code reads and changes the selection of
 * project elements and devices, gets sorted children and display texts, and is told of selection
 * and text changes; a navigation control joins through Register and leaves through Unregister.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Navigator.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Engineering.Navigator.Contracts.Services
{
    /// <summary>
    /// The selection of project elements and devices in the registered navigation control.
    /// </summary>
    [Service]
    public interface INavigator
    {
        ReadOnlyCollection<IProjectElement> SelectedElements { get; }

        IList<IProjectElement> GetSortedElements(IProjectElement parent);

        /// <summary>
        /// Selected devices are offered as one whole set and also split into online and offline
        /// ones, next to the roots of the online and offline device folders.
        /// </summary>
        ReadOnlyCollection<IDevice> SelectedDevices { get; }

        ReadOnlyCollection<IDevice> SelectedOnlineDevices { get; }

        ReadOnlyCollection<IDevice> SelectedOfflineDevices { get; }

        void SelectElement(IProjectElement element);

        void SelectElements(IEnumerable<IProjectElement> elements);

        event EventHandler<EventArgs> SelectionChanged;

        void Register(INavigationControl navigationControl);

        void Unregister(INavigationControl navigationControl);

        string GetDisplayText(IProjectElement element);

        event EventHandler DisplayTextsChanged;

        IOnlineFolder RootOfOnlineDevices { get; }

        IOfflineFolder RootOfOfflineDevices { get; }
    }
}
