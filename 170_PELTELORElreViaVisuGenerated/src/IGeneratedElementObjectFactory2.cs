/*
 * Extends the element factory so that further factories can be attached, each under an extension
 * string.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IGeneratedElementObjectFactory2)]
    public interface IGeneratedElementObjectFactory2 : IGeneratedElementObjectFactory
    {
        /// <summary>
        /// The attached instance only needs the base factory type, not this extended one.
        /// </summary>
        void AddExtensionInstance(string stExtension, IGeneratedElementObjectFactory generatedElementObjectFactory);
    }
}
