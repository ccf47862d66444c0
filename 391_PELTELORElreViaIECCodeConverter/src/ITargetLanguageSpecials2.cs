using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// A configurable target language variant.
    /// </summary>
    [ReleasedInterface]
    public interface ITargetLanguageSpecials2 : ITargetLanguageSpecials
    {
        /// <summary>
        /// .Add, .add
        /// </summary>
        string HashtableAddMethod { get; }

        /// <summary>
        /// IecObjectExtension.Get(__ep, "xxxxx", g_TON), IecObjectExtension.get(__ep, "xxxxx", g_TON)
        /// </summary>
        string ExtensionAccess(string stVariableName, string stTypeName, string stTypeName2, string stMethodName, string stParameters);

        /// <summary>
        /// op.set(2, this, "xxxxx");
        /// </summary>
        string AddExtensionInstance(bool bIecString, string stVariableName, string stTypeName);
    }
}
