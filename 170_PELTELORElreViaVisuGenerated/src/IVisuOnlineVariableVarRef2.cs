/*
 * Adds access to the underlying IOnlineVarRef from the online core, with no context argument.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;

    
    // IVisuOnlineVariableVarRef2
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(false)]
    public interface IVisuOnlineVariableVarRef2 : PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariableVarRef
    {
        PELTELOR.ElreVia.Core.Online.IOnlineVarRef GetOnlineVarRef();
    }
}
