using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.SafetyParameterEditor;

namespace Lanrovel.Safety.Integration.EditorFactory
{
    /// <summary>
    /// What a host tells the factory about the device to edit: its information, its description
    /// file and the adapters the editor talks to it through.
    /// </summary>
    public class SafetyEditorInformation
    {
        public SafetyEditorInformation(ISafetyDeviceInformation deviceInformation, FileInfo descriptionFile, IEnumerable<ISafetyAdapter> adapters)
        {
            DeviceInformation = deviceInformation;
            DescriptionFile = descriptionFile;
            Adapters = adapters ?? new List<ISafetyAdapter>();
        }

        public ISafetyDeviceInformation DeviceInformation { get; }

        public FileInfo DescriptionFile { get; }

        public IEnumerable<ISafetyAdapter> Adapters { get; }
    }

    /// <summary>
    /// The editor the factory created, or why there is none: unavailable (no description file for
    /// the device) or an error.
    /// </summary>
    public class FactoryResult
    {
        public ISafetyEditor SafetyEditor { get; set; }

        public bool HasError { get; set; }

        public bool IsUnavailable { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Creates the safety parameter editor for a host.
    /// </summary>
    public static class SafetyEditorFactory
    {
        public static FactoryResult CreateSafetyEditor(SafetyEditorInformation information, SafetyEditorProperties properties, DirectoryInfo directory)
        {
            if (information?.DescriptionFile == null || !information.DescriptionFile.Exists)
            {
                return new FactoryResult { IsUnavailable = true, Message = $"No safety description for {information?.DeviceInformation?.DeviceName}." };
            }

            try
            {
                var editor = SafetyParameterEditorFactory.CreateSafetyEditor(information.DeviceInformation, information.DescriptionFile, properties ?? new SafetyEditorProperties());
                foreach (var adapter in information.Adapters)
                {
                    editor.RegisterAdapter(adapter);
                }

                return new FactoryResult { SafetyEditor = editor, HasError = editor.InitializationError != null, Message = editor.InitializationError };
            }
            catch (Exception e)
            {
                return new FactoryResult { HasError = true, Message = e.Message };
            }
        }
    }
}
