using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using Xunit;

public class IntelliSenseBuilderTests
{
    /// <summary>The plug-in (512) sits beside the tests, where the host's component manager looks for plug-ins.</summary>
    static IntelliSenseBuilderTests()
    {
        ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(IntelliSenseBuilderTests).Assembly.Location));
        ComponentManager.SetRelativePlugInsFolder(".");
    }

    // The editors ask the host for a new IntelliSense builder (APEnvironment.CreateIntelliSenseBuilder): it is 512's
    // builder, and it lists nothing before it has categories or without a typed access path.
    [Fact]
    public void TheHostCreatesTheIntelliSenseBuilder()
    {
        var builder = (IIntelliSenseBuilder)ComponentManager.Singleton.CreateInstanceOf(typeof(IIntelliSenseBuilder));

        Assert.Equal("PELTELOR.ElreVia.InputAssistant.IntelliSenseBuilder", builder.GetType().FullName);
        Assert.Null(builder.GetItems("x", 0, System.Guid.Empty));
        builder.Categories = new IInputAssistantCategory[0];
        Assert.Null(builder.GetItems(null, 0, System.Guid.Empty));
    }

    // The editors' input assistant command asks the host for an input assistant service: it is 512's service, which
    // opens the dialog on the categories given, and refuses to open it on none.
    [Fact]
    public void TheHostCreatesTheInputAssistantService()
    {
        var service = (IInputAssistantService)ComponentManager.Singleton.CreateInstanceOf(typeof(IInputAssistantService));

        Assert.Equal("PELTELOR.ElreVia.InputAssistant.InputAssistantService", service.GetType().FullName);
        Assert.Throws<System.ArgumentNullException>(() => service.Invoke(null, null, null, null, null, null, 0, System.Guid.Empty, null));
    }
}
