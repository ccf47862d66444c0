using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// The cross references of a refactoring, grouped by the signature (object) that holds them;
    /// each node maps to the operation that changes it.
    /// </summary>
    [ReleasedInterface]
    public interface ICrossRefCollection : IReadOnlyList<ICrossReferenceNode>
    {
        bool ContainsKey(Guid key);
        ICollection<Guid> AffectedSignatureGuids { get; }
        bool TryGetForSignature(Guid key, out ICrossRefCollection value);
        ICrossRefCollection this[Guid key] { get; }
        IRefactoringOperation GetOperationFor(ICrossReferenceNode node);
        IRefactoringOperation this[ICrossReferenceNode node] { get; }
        ICrossRefCollection GetUnion(ICrossRefCollection other);
        IDictionary<long, ICrossRefCollection> SplitByPositionId();
    }
}
