/*
 * Maps one device file path to a local disk file and a read delay in milliseconds.
 */
using System.IO;

namespace Lanrovel.Adapters.Communication.Simulation.FileHandler
{
    public class DiskFileHandler
    {
        public string DeviceFilePath { get; set; }

        public FileInfo DiskFile { get; set; }

        public int Delay { get; set; }
    }
}
