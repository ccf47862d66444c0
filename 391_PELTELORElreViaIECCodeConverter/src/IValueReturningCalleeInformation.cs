/*
 * Exposes a single read-only member, the ISignature of a callee that returns a value.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IValueReturningCalleeInformation
    {
        ISignature Signature { get; }
    }
}
