/*
 * Address info plus module type and instance, a long parameter id, bit offset and size, and type
 * name and compiled type.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.LanguageModel;

    internal interface IParameterAddressInfo : IAddressInfo
    {
        int ModuleType { get; }
        int ModuleInstance { get; }
        long ParameterId { get; }
        int BitOffset { get; }
        int BitSize { get; }
        string Type { get; }
        ICompiledType CompiledType { get; }
    }
}
