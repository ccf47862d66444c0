using System;
using System.IO;
using System.Windows.Forms;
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

    // A refactoring that fails while it is set up (this host has no project open, nor the services
    // to open one) fails the same way the next time, and does not leave the service refusing every
    // later one as a second, nested refactoring.
    [Fact]
    public void AFailedStartLeavesTheNextRefactoringFree()
    {
        var service = ComponentManager.Singleton.GetSystemInstance<IRefactoringService>();

        var first = Record.Exception(() => service.PerformRefactoring(new NoOperation(), null));
        var second = Record.Exception(() => service.PerformRefactoring(new NoOperation(), null));

        Assert.NotNull(first);
        Assert.Equal(first.Message, second.Message);
    }

    private sealed class NoOperation : IRefactoringOperation
    {
        public string Description => "No operation";
        public string ToolTip => null;
        public string Reason => null;
        public void FindCrossReferences(out ICrossRefCollection crossrefs) { crossrefs = null; }
        public bool Conflicts(IRefactoringOperation other) => false;
        public bool IsPreconfigured => true;
        public DialogResult ShowPreconfigurationDialog(IWin32Window parent) => DialogResult.OK;
        public Control HeaderPanel => null;
        public bool IsReconfigurable => false;
        public void ShowReconfigurationDialog(IWin32Window parent) { }
        public event EventHandler ConfigurationUpdated;
        public void Dispose() { }
    }
}
