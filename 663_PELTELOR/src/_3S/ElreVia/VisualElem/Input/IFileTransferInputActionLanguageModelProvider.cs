#region Using Directives

#region Visu standard namespaces

using _3S.ElreVia.STObject;
using PELTELOR.ElreVia.DeviceObject;

#endregion

#endregion

namespace PELTELOR.ElreVia.VisualElem.Input
{
    /// <summary>
    /// Interface to define or provide the language model addition to element fb for file transfer input events.
    /// </summary>
    internal interface IFileTransferInputActionLanguageModelProvider
    {
        /// <summary>
        /// Get the IEC code structur string.
        /// </summary>
        /// <returns>The IEC code</returns>
        string Provide();

        /// <summary>
        /// Get (optional) additional IEC code
        /// </summary>
        /// <param name="forInitMethod">True if the code must be appended to the FB init method.</param>
        /// <param name="data">IEC code input action data.</param>
        /// <returns>The IEC code or null</returns>
        string ProvideAdditionalCode(bool forInitMethod, IInputCodeGenerationData data, ICodeGenContext context, int elemId);
    }
}
