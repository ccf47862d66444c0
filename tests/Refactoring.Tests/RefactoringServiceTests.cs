using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Refactoring;
using Xunit;

public class RefactoringServiceTests
{
    /// <summary>The plug-in (254) sits beside the tests, where the host's component manager looks for plug-ins.</summary>
    static RefactoringServiceTests()
    {
        ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(RefactoringServiceTests).Assembly.Location));
        ComponentManager.SetRelativePlugInsFolder(".");
    }

    // The parts that refactor (021, 133, 472, ...) ask the host for the refactoring service's system instance:
    // it is 254's service, and it refuses to perform no operation.
    [Fact]
    public void TheHostCreatesTheRefactoringService()
    {
        var service = ComponentManager.Singleton.GetSystemInstance<IRefactoringService>();

        Assert.Equal("PELTELOR.ElreVia.Refactoring.RefactoringService", service.GetType().FullName);
        Assert.Throws<ArgumentNullException>(() => service.PerformRefactoring(null, null));
    }
}
