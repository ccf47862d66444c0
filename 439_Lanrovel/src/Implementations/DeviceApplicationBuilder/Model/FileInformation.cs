using ElviLia.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;

namespace Lanrovel.Implementations.DeviceApplicationBuilder.Model
{
    /// <summary>
    /// A file of a device application, named by its archive, name and file type.
    /// </summary>
    internal class FileInformation : IFileInformation
    {
        public FileInformation(LDA lda, string fileName, FileType fileType)
        {
            Lda = lda;
            FileName = fileName;
            FileType = fileType;
        }

        /// <summary>
        /// The LDA archive that holds the file.
        /// </summary>
        public LDA Lda { get; }

        public string FileName { get; }

        public FileType FileType { get; }
    }
}
