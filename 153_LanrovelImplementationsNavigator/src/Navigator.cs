/*
 * Navigator serves selection, sorting and display-text queries by forwarding them to the one
 * navigation control that is currently registered, and returns empty or default results while no
 * control is registered. Register and Unregister swap that control and move this object's event
 * subscriptions with it, so the control's SelectionChanged and DisplayTextsChanged are raised
 * again as this navigator's own events. The device members sort selected elements by connection
 * state through ConnectionManager and expand selected online or offline folders recursively
 * through ProjectManager. Those members need the Dependency-marked properties set first, which is
 * what the InjectServices call in StartUp is for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Model;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.ProjectManager;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;

namespace Lanrovel.Implementations.Navigator
{
    [Engineering.Component()]
    internal class Navigator : INavigator, Engineering.IComponent
    {
        private readonly Engineering.ITracing tracing;

        /// <summary>
        /// The control that currently receives all forwarded calls. It is null before the first
        /// Register and after its own Unregister, and every forwarding member checks for that.
        /// </summary>
        private INavigationControl currentNavigationControl;

        public Navigator()
        {
            // The tracing object is bound to this instance and wraps each public member in
            // EnterService and LeaveService calls.
            this.tracing = Engineering.SystemManager.GetTracing(this);
        }

        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        [Dependency]
        public IProjectManager ProjectManager { get; set; }

        public void StartUp()
        {
            Engineering.SystemManager.InjectServices(this);
        }

        public Engineering.ReadOnlyCollection<IProjectElement> SelectedElements
        {
            get
            {
                this.tracing.EnterService();

                // The control's selection is copied into a new list, so the result shows the
                // selection at the moment of the call. With no control it is an empty collection,
                // never null.
                List<IProjectElement> elements = new List<IProjectElement>();
                if (null != this.currentNavigationControl)
                {
                    elements.AddRange(this.currentNavigationControl.SelectedElements);
                }

                this.tracing.LeaveService(elements);
                return new Engineering.ReadOnlyCollection<IProjectElement>(elements);
            }
        }

        public IList<IProjectElement> GetSortedElements(IProjectElement parent)
        {
            this.tracing.EnterService();
            IList<IProjectElement> elements;
            if (null != this.currentNavigationControl)
            {
                // Here the control's own list is returned as it is. With no control, a new empty
                // list is returned instead, so callers never get null.
                elements = this.currentNavigationControl.GetSortedElements(parent);
            }
            else
            {
                elements = new List<IProjectElement>();
            }

            this.tracing.LeaveService(elements);
            return elements;
        }

        public Engineering.ReadOnlyCollection<IDevice> SelectedDevices
        {
            get
            {
                this.tracing.EnterService();
                List<IDevice> devices = new List<IDevice>();
                // Online devices come first, then offline ones. A directly selected device falls
                // into exactly one of the two lists, because one side tests the connection state
                // for equality with its default and the other for inequality. Devices found inside
                // folders are not filtered by state and are not checked against the directly
                // selected ones.
                devices.AddRange(this.SelectedOnlineDevices);
                devices.AddRange(this.SelectedOfflineDevices);
                this.tracing.LeaveService(devices);
                return new Engineering.ReadOnlyCollection<IDevice>(devices);
            }
        }

        public Engineering.ReadOnlyCollection<IDevice> SelectedOnlineDevices
        {
            get
            {
                this.tracing.EnterService();
                List<IDevice> devices = new List<IDevice>();
                if (null != this.currentNavigationControl)
                {
                    foreach (IProjectElement element in this.currentNavigationControl.SelectedElements)
                    {
                        IDevice device = element as IDevice;
                        // A device counts as online when its connection state differs from the
                        // default value of ConnectionState. The Contains check stops a device that
                        // is selected twice from being listed twice.
                        if (null != device && !devices.Contains(device) && this.ConnectionManager.GetConnectionState(device) != default(ConnectionState))
                        {
                            devices.Add(device);
                        }

                        // The folder test is separate from the device test above, so both can
                        // apply to the same element. Folder contents are added without a state
                        // check or a Contains check.
                        IOnlineFolder folder = element as IOnlineFolder;
                        if (null != folder)
                        {
                            devices.AddRange(this.GetIncludedDevices(folder));
                        }
                    }
                }

                this.tracing.LeaveService(devices);
                return new Engineering.ReadOnlyCollection<IDevice>(devices);
            }
        }

        public Engineering.ReadOnlyCollection<IDevice> SelectedOfflineDevices
        {
            get
            {
                this.tracing.EnterService();
                List<IDevice> devices = new List<IDevice>();
                if (null != this.currentNavigationControl)
                {
                    foreach (IProjectElement element in this.currentNavigationControl.SelectedElements)
                    {
                        IDevice device = element as IDevice;
                        // This is the mirror of the online test: only devices whose connection
                        // state equals the default value are kept.
                        if (null != device && !devices.Contains(device) && this.ConnectionManager.GetConnectionState(device) == default(ConnectionState))
                        {
                            devices.Add(device);
                        }

                        IOfflineFolder folder = element as IOfflineFolder;
                        if (null != folder)
                        {
                            devices.AddRange(this.GetIncludedDevices(folder));
                        }
                    }
                }

                this.tracing.LeaveService(devices);
                return new Engineering.ReadOnlyCollection<IDevice>(devices);
            }
        }

        public void SelectElement(IProjectElement element)
        {
            this.tracing.EnterService();
            if (null != this.currentNavigationControl)
            {
                // A single element is wrapped in a one-item array so that it goes through the same
                // SelectElements path as the plural overload. A null element is passed on inside
                // that array.
                this.currentNavigationControl.SelectElements(new IProjectElement[] { element });
            }

            this.tracing.LeaveService();
        }

        public void SelectElements(IEnumerable<IProjectElement> elements)
        {
            this.tracing.EnterService();
            if (null != this.currentNavigationControl)
            {
                this.currentNavigationControl.SelectElements(elements);
            }

            this.tracing.LeaveService();
        }

        public event EventHandler<EventArgs> SelectionChanged;

        public void Register(INavigationControl navigationControl)
        {
            this.tracing.EnterService(navigationControl);
            // The argument is checked before any state changes, so a null call leaves the current
            // control and its subscriptions untouched.
            if (null == navigationControl)
            {
                throw new ArgumentNullException("navigationControl");
            }

            // The old control is unsubscribed before it is replaced, so its events stop reaching
            // this navigator. Registering the same control again unsubscribes and then
            // resubscribes it, so its handlers are not doubled.
            if (null != this.currentNavigationControl)
            {
                // deregister from current navigation control
                this.currentNavigationControl.SelectionChanged -= new EventHandler<EventArgs>(this.NavigationControl_SelectionChanged);
                this.currentNavigationControl.DisplayTextsChanged -= this.NavigationControlOnDisplayTextsChanged;
            }

            this.currentNavigationControl = navigationControl;
            this.currentNavigationControl.SelectionChanged += new EventHandler<EventArgs>(this.NavigationControl_SelectionChanged);
            this.currentNavigationControl.DisplayTextsChanged += this.NavigationControlOnDisplayTextsChanged;

            this.tracing.LeaveService();
        }

        public void Unregister(INavigationControl navigationControl)
        {
            this.tracing.EnterService(navigationControl);
            if (null == navigationControl)
            {
                throw new ArgumentNullException("navigationControl");
            }

            // Only the current control is detached. Unregistering any other control does nothing,
            // and the current one stays in place.
            if (navigationControl == this.currentNavigationControl)
            {
                // de-register from current navigation
                this.currentNavigationControl.SelectionChanged -= new EventHandler<EventArgs>(this.NavigationControl_SelectionChanged);
                this.currentNavigationControl.DisplayTextsChanged -= this.NavigationControlOnDisplayTextsChanged;

                this.currentNavigationControl = null;
            }

            this.tracing.LeaveService();
        }

        public string GetDisplayText(IProjectElement element)
        {
            this.tracing.EnterService(element);
            // A null element throws here on the DisplayName access. The control's text wins only
            // when it is non-empty: with DisplayName "Pump" and the control returning "", the
            // result is "Pump".
            string displayText = element.DisplayName;
            if (this.currentNavigationControl != null)
            {
                string text = this.currentNavigationControl.GetDisplayText(element);
                if (!string.IsNullOrEmpty(text))
                {
                    displayText = text;
                }
            }

            return displayText;
        }

        public event EventHandler DisplayTextsChanged;

        public IOnlineFolder RootOfOnlineDevices
        {
            get
            {
                // The first online folder of the current project is taken as the root. If the
                // project has none, the result is null.
                Engineering.ReadOnlyCollection<IOnlineFolder> onlineFolders = this.ProjectManager.GetElementsByType<IOnlineFolder>(this.ProjectManager.CurrentProject, false);
                if (onlineFolders.Count > 0)
                {
                    return onlineFolders[0];
                }

                return null;
            }
        }

        public IOfflineFolder RootOfOfflineDevices
        {
            get
            {
                // This works the same way as RootOfOnlineDevices, but for offline folders.
                Engineering.ReadOnlyCollection<IOfflineFolder> offlineFolders = this.ProjectManager.GetElementsByType<IOfflineFolder>(this.ProjectManager.CurrentProject, false);

                if (offlineFolders.Count > 0)
                {
                    return offlineFolders[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Invokes the <see cref="DisplayTextsChanged"/> event.
        /// </summary>
        protected virtual void OnDisplayTextsChanged()
        {
            // The null-conditional call skips raising the event when nobody has subscribed.
            DisplayTextsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles the <see cref="INavigationControl.DisplayTextsChanged"/> event.
        /// </summary>
        private void NavigationControlOnDisplayTextsChanged(object sender, EventArgs eventArgs)
        {
            // The control's event is raised again with this navigator as the sender.
            this.OnDisplayTextsChanged();
        }

        /// <summary>
        /// Handles the SelectionChanged event of the currentNavigationControl object.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void NavigationControl_SelectionChanged(object sender, EventArgs e)
        {
            this.tracing.EnterMethod(sender, e);
            if (this.SelectionChanged != null)
            {
                // Subscribers get this navigator as the sender, together with the control's
                // original EventArgs.
                this.SelectionChanged.Invoke(this, e);
            }

            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Gets all devices included in the directory (recursively).
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <returns>All deices included in the folder (recursively)</returns>
        private IEnumerable<IDevice> GetIncludedDevices(IProjectElement folder)
        {
            this.tracing.EnterMethod(folder);
            List<IDevice> devices = new List<IDevice>();

            // The walk is depth-first. Each child that is a device is added, and then every child
            // is searched recursively whatever its type; the recursion stops where GetElements
            // returns nothing. For example, folder F holding device D1 and subfolder S with device
            // D2 yields [D1, D2]. The Contains check only covers this level, before the nested
            // results are appended.
            foreach (IProjectElement element in this.ProjectManager.GetElements(folder))
            {
                IDevice device = element as IDevice;
                if (null != device && !devices.Contains(device))
                {
                    devices.Add(device);
                }

                devices.AddRange(this.GetIncludedDevices(element));
            }

            this.tracing.LeaveMethod(devices);
            return devices;
        }
    }
}
