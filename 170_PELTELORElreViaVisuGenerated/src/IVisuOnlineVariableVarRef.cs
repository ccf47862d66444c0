/*
 * Read-only view of an online variable's compiled type, owning element and instance path. No
 * member takes a global context.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;

    
    // IVisuOnlineVariableVarRef
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(false)]
    public interface IVisuOnlineVariableVarRef
    {
        /// <summary>
        /// All three members are get-only properties.
        /// </summary>
        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType Type
        {
            get;
        }
        PELTELOR.ElreVia.VisuGenerated.IVisualElementIEC OwningElement
        {
            get;
        }
        string InstancePath
        {
            get;
        }
    }
}
