namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// The input assistant's texts (Strings.resx beside it); the engine's resource manager reads
    /// them by this type and their names.
    /// </summary>
    internal class Strings
    {
    }
}
