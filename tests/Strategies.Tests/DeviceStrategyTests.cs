
/*
 * Shows that device strategies reach the strategy manager in two ways: UserMenuLibraryRegistrar
 * registers UserMenuCode600 explicitly, while UserMenuCode517 is picked up only through its
 * [StrategyComponent] mark when the assembly is registered. DeviceStrategyManager maps a device to
 * its LXD through a fake description manager and hands out the strategy that the LXD names.
 * UserMenuComponent then builds on that manager to answer the user menu questions for a device.
 * The static constructor registers the test assembly once, before any test runs.
 */
using DorsaVo;
using Engineering.ComponentModel.DeviceStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.UserMenu.Contracts.Strategies;
using Lanrovel.Implementations.Device;
using Lanrovel.Implementations.UserMenu;
using Lanrovel.Model.Device;
using Xunit;

namespace Strategies.Tests
{
    /// <summary>A strategy library of two user menu strategies, as a device family ships it: one
    /// registered by its registrar, one by its [StrategyComponent] mark alone.</summary>
    public class UserMenuLibraryRegistrar : IDeviceStrategiesRegistrar
    {
        public void RegisterDeviceStrategies()
        {
            // Registered under IUserMenu by type; the tests below find it under its class name.
            SystemManager.RegisterStrategyComponent<IUserMenu, UserMenuCode600>();
        }
    }

    [StrategyComponent]
    public class UserMenuCode517 : IUserMenu
    {
        public IDevice Device { get; set; }

        public bool RefreshUserMenuOnShow => true;

        /// <summary>
        /// A single parameter, code 517 subcode 1.
        /// </summary>
        public ReadOnlyCollection<ParameterId> ReadUserMenu() => new ReadOnlyCollection<ParameterId>(new ParameterId[] { new CodeId(517, 1) });
    }

    public class UserMenuCode600 : IUserMenu
    {
        public IDevice Device { get; set; }

        public bool RefreshUserMenuOnShow => false;

        /// <summary>
        /// Two parameters, 600/1 and 600/2; the UserMenuComponent test drops the second.
        /// </summary>
        public ReadOnlyCollection<ParameterId> ReadUserMenu() => new ReadOnlyCollection<ParameterId>(new ParameterId[] { new CodeId(600, 1), new CodeId(600, 2) });
    }

    public class DeviceStrategyTests
    {
        /// <summary>
        /// Two distinct fakes, told apart only by reference in CreateManager's lookup.
        /// </summary>
        private static readonly IDevice Device9400 = Fake<IDevice>.Create();
        private static readonly IDevice DeviceWithoutUserMenu = Fake<IDevice>.Create();

        static DeviceStrategyTests()
        {
            // Runs the registrar and also picks up marked classes such as UserMenuCode517.
            SystemManager.RegisterStrategyComponents(typeof(UserMenuLibraryRegistrar).Assembly);
        }

        /// <summary>The LXD of the 9400 names its user menu strategy in its AdapterUsing list (as PDB2LXD writes it).</summary>
        private static DeviceStrategyManager CreateManager()
        {
            var lxd9400 = new LXDDevice(new LXD());
            new LXDAdapterUsing(lxd9400).AddService("IUserMenu", "UserMenuCode600");
            var lxdPlain = new LXDDevice(new LXD());
            // Devices are matched by reference; the 9400 gets the LXD that names UserMenuCode600,
            // the plain device gets an LXD with no entry, and any other device gets null.
            return new DeviceStrategyManager
            {
                LxdDescriptionManager = Fake<ILxdDescriptionManager>.Create((method, args) => args[0] == Device9400 ? lxd9400 : args[0] == DeviceWithoutUserMenu ? lxdPlain : null),
            };
        }

        [Fact]
        public void RegisteredLibraryStrategyNamedByTheDeviceDescriptionIsHandedOutForTheDevice()
        {
            var manager = CreateManager();

            var strategy = manager.GetStrategy<IUserMenu>(Device9400);

            Assert.IsType<UserMenuCode600>(strategy);
            // The manager sets Device on the strategy it hands out.
            Assert.Same(Device9400, ((UserMenuCode600)strategy).Device);
            Assert.Null(manager.GetStrategy<IUserMenu>(DeviceWithoutUserMenu));
            // An unknown name yields null rather than throwing.
            Assert.Null(SystemManager.GetStrategy<IUserMenu>("UserMenuUnknown"));
            Assert.IsType<UserMenuCode517>(SystemManager.GetStrategy<IUserMenu>("UserMenuCode517"));
        }

        [Fact]
        public void UserMenuListsTheParametersOfTheDeviceUserMenuStrategy()
        {
            // Connection state is always Ok, and the parameter manager returns null for subcode 2,
            // so of the strategy's two codes only 600/1 becomes a parameter.
            var userMenu = new UserMenuComponent
            {
                DeviceStrategyManager = CreateManager(),
                ConnectionManager = Fake<IConnectionManager>.Create((method, args) => ConnectionState.Ok),
                ParameterManager = Fake<IParameterManager>.Create((method, args) => ((CodeId)args[1]).SubCode == 2 ? null : Fake<IParameter>.Create()),
            };

            Assert.True(userMenu.SupportsUserMenu(Device9400));
            Assert.Equal(1, userMenu.GetParameters(Device9400).Count);
            // The value comes from UserMenuCode600, whose RefreshUserMenuOnShow is false.
            Assert.False(userMenu.RefreshUserMenuOnShow(Device9400));
            Assert.False(userMenu.SupportsUserMenu(DeviceWithoutUserMenu));
            // A device with no user menu strategy gets an empty list, not null.
            Assert.Equal(0, userMenu.GetParameters(DeviceWithoutUserMenu).Count);
        }
    }
}
