namespace Lanrovel.OSLoader.LocalDownloadStrategies
{
    using System.IO;

    /// <summary>
    /// The rest of the OPC UA file transfer: a file on disk is written like memory data, under its
    /// own name in the target folder.
    /// </summary>
    public partial class ServerDownloadOpcUa
    {
        public bool WriteFileToServer(string targetDir, string filePath, int timeout, OldStyleLogFile oldStyleLogFile)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return false;
            }

            using (var stream = File.OpenRead(filePath))
            {
                return this.WriteMemoryDataToServer(stream, targetDir, string.Empty, Path.GetFileName(filePath), timeout, oldStyleLogFile);
            }
        }
    }
}
