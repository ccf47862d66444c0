/*
 * Registers the property pages add-in through the AddInManagerModule callback. The add-in must
 * offer exactly one page, with its system name and text, for an IOfflineFolder and none for a
 * plain string; the manager is then shut down.
 */
using System.Linq;
using Lanrovel.AddIn.PropertyPages;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.ProjectManager;
using Xunit;

[Collection("SystemManager")]
public class PropertyPagesTests
{
    private class Folder : IOfflineFolder
    {
        public string Id => "offline";
        public string DisplayName => "Offline";
    }

    [Fact]
    public void AddInOffersItsPageForOfflineFoldersOnly()
    {
        SystemManager.Initialize().Add(new AddInManagerModule(manager => manager.RegisterAddIn(new PropertyPagesAddIn())));
        SystemManager.Startup();
        var addInManager = SystemManager.GetService<IAddInManager>();

        var page = addInManager.GetAddInControlDescriptions(new Folder()).Single();
        Assert.Equal("Lanrovel.AddIn.Properties.OfflineFolder", page.SystemName);
        Assert.Equal("Properties", page.Text);
        // A string is no IOfflineFolder, so no description is returned.
        Assert.Empty(addInManager.GetAddInControlDescriptions("device"));
        addInManager.ShutDown();
    }
}
