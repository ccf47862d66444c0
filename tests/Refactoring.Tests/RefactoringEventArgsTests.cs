using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Refactoring;
using Xunit;

public class RefactoringEventArgsTests
{
    // The performer hands its own collectors to the event args: dependent operations added by a
    // provider, failures and structural callbacks marked by a supporter must reach them.
    [Fact]
    public void HandlersReachThePerformersCollectors()
    {
        var added = new List<IRefactoringOperation>();
        var collect = new RefactoringCollectDependingRefactoringsEventArgs(1, null, added.Add);
        collect.AddOperation(null);
        Assert.Single(added);

        var failed = new Dictionary<Guid, Exception>();
        var callbacks = new List<StructuralRefactoringCallback>();
        var perform = new RefactoringExecutionPerformerEventArgs(1, 2, null, null, true,
            (guid, reason) => failed.Add(guid, reason), callbacks.Add);
        Guid objectGuid = Guid.NewGuid();
        var error = new InvalidOperationException();
        perform.MarkAsFailure(objectGuid, error);
        perform.AddStructuralRefactoringCallback((e, mos) => { });
        Assert.Same(error, failed[objectGuid]);
        Assert.Single(callbacks);

        // Outside a performing pass nobody records failures.
        new RefactoringCommittedEventArgs(1, 2, null, null).MarkAsFailure(objectGuid, error);
    }
}
