/*
 * Data handed to pin updates: the signature before and after a change, and a name.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface IRefactoringUpdatePinsContext
    {
        ISignature OldSignature { get; }
        ISignature NewSignature { get; }
        string Name { get; }
    }
}
