using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// A context (an editor or view) in which automatic refactorings can be switched on or off.
    /// </summary>
    [ReleasedInterface]
    public interface IAutomaticRefactoringOperationContext
    {
        // Read by the refactoring plug-in's configuration (254), which implements it.
        Guid Id { get; }
        string Description { get; }
        ICollection<Guid> AvailableOperations { get; }
    }

    /// <summary>
    /// An automatic refactoring operation that the configuration can enable per context.
    /// </summary>
    [ReleasedInterface]
    public interface IAutomaticRefactoringOperationInfo
    {
        Guid Id { get; }
        string Description { get; }
    }

    /// <summary>
    /// Plug-ins define their automatic refactoring contexts and operations, and which operation is available in which context.
    /// </summary>
    [ReleasedInterface]
    public interface IAutomaticRefactoringOperationDefiner
    {
        IEnumerable<KeyValuePair<Guid, string>> DefinedContexts { get; }
        IEnumerable<KeyValuePair<Guid, string>> DefinedOperations { get; }
        IEnumerable<KeyValuePair<Guid, Guid>> AvailableOperations { get; }
    }

    /// <summary>
    /// What an automatic refactoring query came to: performed by the refactoring, aborted by the user,
    /// or not applicable (the caller performs its standard operation).
    /// </summary>
    public enum AutomaticRefactoringQueryResult
    {
        [ReleasedEnumMember] NotApplicable,
        [ReleasedEnumMember] Performed,
        [ReleasedEnumMember] Aborted,
        // The names the unit conversion editor (658) gives Performed and NotApplicable.
        Done = Performed,
        OmittedOrSkipped = NotApplicable,
        // The name the auto-declare service (021) gives NotApplicable: nothing was refactored, it edits itself.
        DontRefactor = NotApplicable,
        // The refactoring (254) failed: nothing was changed.
        [ReleasedEnumMember] Error = 3
    }
}
