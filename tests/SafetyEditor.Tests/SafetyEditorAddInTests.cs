using System.Linq;
using Lanrovel.AddIn.SafetyEditor;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Implementations.ProjectManager;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace SafetyEditor.Tests
{
    /// <summary>
    /// The safety editor add-in (017) registered with the add-in manager; the safety manager is a Moq double. Its page
    /// hosts a WPF view, which Mono cannot load (nor the assembly's types as a whole), so the page is not opened here.
    /// </summary>
    public class SafetyEditorAddInTests
    {
        private static readonly Mock<ISafetyManager> SafetyManager = new Mock<ISafetyManager>();

        static SafetyEditorAddInTests()
        {
            SystemManager.Initialize()
                .Add(new ProjectManagerModule())
                .Add(new AddInManagerModule(addInManager => addInManager.RegisterAddIn(new SafetyEditorAddIn())));
            SystemManager.Startup();
            SystemManager.RegisterInstance(SafetyManager.Object);
        }

        [Fact]
        public void AddInManagerOffersTheSafetyTabOnlyForDevicesWithAParameterisedSafetyOption()
        {
            var withSafety = Mock.Of<IDevice>();
            var withoutSafety = Mock.Of<IDevice>();
            SafetyManager.Setup(m => m.HasParameterisedSafetyOption(withSafety, HostApplication.Engineering)).Returns(true);
            var addInManager = SystemManager.GetService<IAddInManager>();

            var description = addInManager.GetAddInControlDescriptions(withSafety).Single();

            Assert.Equal("Lanrovel.SafetyEditor", description.SystemName);
            Assert.Equal("Safety", description.Text);
            Assert.Same(addInManager.AddIns.OfType<SafetyEditorAddIn>().Single(), description.AddIn);
            Assert.Empty(addInManager.GetAddInControlDescriptions(withoutSafety));
            Assert.Same(description, addInManager.GetAddInControlDescriptions(withSafety).Single());
        }
    }
}
