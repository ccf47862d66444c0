/*
 * Declares a single dispatch method that receives a short tag, an internal command parameter
 * object and the global context, and returns a long result.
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
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IInternCommandManagerBase)]
    public interface IInternCommandManagerBase 
    {
        long ExecuteByTag(short iTag,
            IVisu_InternCommandParameters parameters,
            IGlobalContext globalContext);
    }
}
