/*
 * Declares a factory contract that maps a type name string, within a global context, to an IEC
 * visual element.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Used by generated visualization.
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IGeneratedElementObjectFactory)]
    public interface IGeneratedElementObjectFactory 
    {
        /// <summary>
        /// Whatever an unknown type name yields is decided by the implementation, since the
        /// signature itself has no failure result.
        /// </summary>
        IVisualElementIEC CreateElement(string stTypeName, IGlobalContext globalContext);
    }
}
