using System.IO;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Integration.EditorFactory;

namespace Lanrovel.SafetyParameterEditor
{
    /// <summary>
    /// Creates the editor of this assembly; its folder is the editor's base safety directory.
    /// </summary>
    public static class SafetyParameterEditorFactory
    {
        public static SafetyEditor CreateSafetyEditor(ISafetyDeviceInformation deviceInformation, FileInfo descriptionFile, SafetyEditorProperties properties) =>
            new SafetyEditor(deviceInformation, descriptionFile, properties);
    }
}
