/*
 * Each password call is answered by the IPasswordStrategy that the device strategy manager mock
 * returns for that device. A device with no strategy set up gets null from the loose mock; for it,
 * checks return false and changes return an error result. NotifyProtectionStateChanged stores the
 * state before raising ProtectionStateChanged, which the handler confirms by reading IsProtected
 * inside the event.
 */
using System;
using Lanrovel.Engineering.Password.Contracts.Model;
using Lanrovel.Engineering.Password.Contracts.Services;
using Lanrovel.Engineering.Password.Contracts.Strategies;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace ErrorHintsParameterGuiAndPassword.Tests
{
    /// <summary>
    /// The password manager as the status view and the device strategies use it: each password
    /// call goes to the device's password strategy, and the protection state comes from the
    /// notifications.
    /// </summary>
    public class PasswordManagerTests
    {
        [Fact]
        public void PasswordCalls_AreAnsweredByTheDevicesPasswordStrategy()
        {
            var device = ModulesSystem.Device("password-1");
            var strategy = new Mock<IPasswordStrategy>();
            strategy.Setup(s => s.HasPasswordFunctionality).Returns(true);
            var refused = new ProtectionStateResult(ProtectionState.Permanent, 3);
            strategy.Setup(s => s.DeactivateProtection("wrong")).Returns(refused);
            // The setup matches only this device object, so other tests' devices still get no
            // strategy.
            ModulesSystem.DeviceStrategyManager.Setup(m => m.GetStrategy<IPasswordStrategy>(device)).Returns(strategy.Object);
            var passwordManager = ModulesSystem.Get<IPasswordManager>();

            Assert.True(passwordManager.HasPasswordFunctionality(device));
            // CheckPassword is not set up on the strategy, so the mock answers false; the verify
            // confirms the call still reached it.
            Assert.False(passwordManager.CheckPassword(device, "wrong"));
            // The same instance comes back: the manager passes on the strategy's result without
            // building a new one.
            Assert.Same(refused, passwordManager.RemovePassword(device, "wrong"));
            strategy.Verify(s => s.CheckPassword("wrong"), Times.Once);
        }

        [Fact]
        public void WithoutStrategy_ChecksFailAndChangesReturnAnError()
        {
            var device = ModulesSystem.Device("password-2");
            var passwordManager = ModulesSystem.Get<IPasswordManager>();

            Assert.False(passwordManager.HasPasswordFunctionality(device));
            Assert.False(passwordManager.CheckPassword(device, "any"));
            var result = passwordManager.SetPassword(device, "any");
            Assert.Equal(ProtectionState.Error, result.Result);
            Assert.True(result.HasError);
            Assert.Throws<ArgumentNullException>(() => passwordManager.SetMasterPin(null));
        }

        [Fact]
        public void NotifyProtectionStateChanged_SetsTheStateAndTellsTheSubscribers()
        {
            var device = ModulesSystem.Device("password-3");
            var passwordManager = ModulesSystem.Get<IPasswordManager>();
            bool? protectedWhenNotified = null;
            EventHandler<ProtectionStateEventArgs> handler = (sender, e) =>
            {
                // The manager is shared by all tests, so events for other devices are ignored
                // here.
                if (e.Device == device)
                {
                    protectedWhenNotified = passwordManager.IsProtected(e.Device);
                }
            };
            passwordManager.ProtectionStateChanged += handler;
            try
            {
                Assert.False(passwordManager.IsProtected(device));

                passwordManager.NotifyProtectionStateChanged(device, ProtectionState.Protected);
                Assert.True(protectedWhenNotified);
                Assert.True(passwordManager.IsProtected(device));

                passwordManager.NotifyProtectionStateChanged(device, ProtectionState.NotProtected);
                Assert.False(protectedWhenNotified);
                Assert.False(passwordManager.IsProtected(device));
            }
            finally
            {
                // Unsubscribing keeps the handler off the shared manager for later tests.
                passwordManager.ProtectionStateChanged -= handler;
            }
        }
    }
}
