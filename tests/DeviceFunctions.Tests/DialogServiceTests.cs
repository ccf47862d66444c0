/*
 * Starting the engineering system with only the WPF dialog service module must resolve the dialog
 * service contract to its DialogService implementation.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.WpfDialogService.Contracts.Services;
using Lanrovel.Implementations.WpfDialogService;
using Xunit;

namespace DeviceFunctions.Tests
{
    public class DialogServiceTests
    {
        [Fact]
        public void ModuleHandsOutTheWpfDialogService()
        {
            SystemManager.Initialize().Add(new WpfDialogServiceModule());
            SystemManager.Startup();

            Assert.IsType<DialogService>(SystemManager.GetService<IDialogService>());
        }
    }
}
