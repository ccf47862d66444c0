/*
 * Starts the static SystemManager with one module per test and checks the services it provides.
 * The add-in module registers a test add-in through its callback, starts it, returns its control
 * descriptions in order and shuts it down. The notification module provides one shared
 * favorite-change notifier whose two events are raised separately. Both test classes belong to the
 * "SystemManager" xUnit collection, so they never run in parallel with each other while each one
 * reinitializes the shared manager.
 */
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Notification.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Implementations.Notification;
using Xunit;

namespace Engineering.Tests
{
    [Collection("SystemManager")]
    public class ModuleTests
    {
        /// <summary>
        /// Records whether it has been started and offers two control descriptions, listed in the
        /// opposite order to the one in which the manager returns them.
        /// </summary>
        private class DeviceAddIn : IAddIn
        {
            public bool Started { get; private set; }

            public void StartUpAddIn() => Started = true;

            public void ShutDownAddIn() => Started = false;

            public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
            {
                // The manager is looked up from the running SystemManager, so this works only
                // after Startup.
                var manager = SystemManager.GetService<IAddInManager>();
                return new ReadOnlyCollection<IAddInControlDescription>(new[]
                {
                    manager.CreateAddInControlDescription(this, "Diagnosis", "Diagnosis", 20, null),
                    manager.CreateAddInControlDescription(this, "Parameters", "Parameters", 10, null),
                });
            }

            public IAddInControl GetControl(IAddInControlDescription controlDescription, object context) => null;

            public void ReleaseAddInControl(IAddInControl addInControl)
            {
            }
        }

        [Fact]
        public void AddInModuleRegistersTheAddInsAndOrdersTheirControls()
        {
            var addIn = new DeviceAddIn();
            // The module is given a callback that receives the add-in manager; the add-in is
            // registered there, before Startup starts it.
            SystemManager.Initialize().Add(new AddInManagerModule(manager => manager.RegisterAddIn(addIn)));
            SystemManager.Startup();

            var addInManager = SystemManager.GetService<IAddInManager>();
            Assert.True(addIn.Started);
            Assert.Contains(addIn, addInManager.AddIns);
            // With a null context, no descriptions are returned.
            Assert.Empty(addInManager.GetAddInControlDescriptions(null));
            // With a context, Parameters (10) comes before Diagnosis (20), although the add-in
            // lists Diagnosis first.
            Assert.Equal(new[] { "Parameters", "Diagnosis" }, addInManager.GetAddInControlDescriptions("drive").Select(d => d.SystemName));

            // Shutting down stops the add-in and removes it from the manager's list.
            addInManager.ShutDown();
            Assert.False(addIn.Started);
            Assert.Empty(addInManager.AddIns);
        }

        [Fact]
        public void FavoriteChangesReachOnlyTheirOwnSubscribers()
        {
            SystemManager.Initialize().Add(new NotificationModule());
            SystemManager.Startup();

            var notifier = SystemManager.GetService<IFavoriteChangeNotifier>();
            // Repeated lookups give the same notifier, so handlers attached through one lookup see
            // events raised through another.
            Assert.Same(notifier, SystemManager.GetService<IFavoriteChangeNotifier>());
            int menu = 0, monitor = 0;
            notifier.MenuFavoritesModified += (s, e) => menu++;
            notifier.MonitorWindowFavoritesModified += (s, e) => monitor++;
            notifier.RaiseMenuFavoritesModified();
            Assert.Equal(1, menu);
            Assert.Equal(0, monitor);
        }
    }
}
