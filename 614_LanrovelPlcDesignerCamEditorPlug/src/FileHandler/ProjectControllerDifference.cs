using Lanrovel.PlcDesigner.Essential.Contracts.Loader;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.FileHandler
{
    /// <summary>
    /// A cam file that differs between the project and the controller, handed to the down/upload
    /// manager (in no part; written from CamFileHandler's calls).
    /// </summary>
    internal class ProjectControllerDifference : IProjectControllerDifference
    {
        public IFilesHandler FileHandler { get; set; }
        public string ConfigFileName { get; set; }
        public string TargetDirectory { get; set; }
        public IProjectControllerDifferenceInformation ProjectControllerDifferenceInformation { get; set; }
    }

    /// <summary>
    /// The file information of a cam file difference.
    /// </summary>
    internal class ProjectControllerDifferenceInformation : IProjectControllerDifferenceInformation
    {
        internal ProjectControllerDifferenceInformation(FileInformation fileInformation)
        {
            FileInformation = fileInformation;
        }

        internal FileInformation FileInformation { get; }
    }
}
