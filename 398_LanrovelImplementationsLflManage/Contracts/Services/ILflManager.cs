using System.IO;
using Lanrovel.Engineering.LflManagement.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.LflManagement.Contracts.Services
{
    /// <summary>
    /// Reads loader files (.lfl) into devices of the project and creates them; keeps the loader
    /// passwords of each device.
    /// </summary>
    [Service]
    public interface ILflManager
    {
        ILflPreview GetPreview(FileInfo lflFile);

        IDevice CreateDevice(ILflPreview lflPreview);

        ILoaderFile CreateLoaderFile();

        ILoaderPasswords GetPasswords(IDevice device);

        void SetPasswords(IDevice device, ILoaderPasswords passwords);

        /// <summary>False when the file names a type for the description but no version.</summary>
        bool IsValid(ILflPreview lflPreview, DescriptionType type);

        /// <summary>True when a description is installed for what the file names (or it names nothing).</summary>
        bool HasDescription(ILflPreview lflPreview, DescriptionType type);
    }
}
