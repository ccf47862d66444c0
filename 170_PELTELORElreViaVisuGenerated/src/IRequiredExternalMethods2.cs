/*
 * Adds one method to the required external methods that returns the dynamic text language as a
 * string, the read side of DynamicTextChangeLanguage.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// IRequiredExternalMethodsV2. Contains added functionality
    /// to core IRequiredExternalMethods
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IRequiredExternalMethods2)]
    public interface IRequiredExternalMethods2 : IRequiredExternalMethods 
    {
        string DynamicTextGetCurrentLanguage();
    }
}
