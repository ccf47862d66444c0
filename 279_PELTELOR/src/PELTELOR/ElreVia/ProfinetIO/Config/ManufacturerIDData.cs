using System;
using System.IO;

using PELTELOR.ElreVia.ProfinetIO.IM;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The configuration controller's manufacturer table: read once (Init, when the scan view opens) from the file
    /// Man_ID_Table.xml beside the assembly; none where that file is missing or cannot be read, and the callers then
    /// show no manufacturer.
    /// </summary>
    internal class ManufacturerIDData
    {
        internal const string FileName = "Man_ID_Table.xml";

        private Man_ID_Table table;
        private bool loaded;

        internal string FilePath { get; set; } = Path.Combine(Path.GetDirectoryName(typeof(ManufacturerIDData).Assembly.Location), FileName);

        internal void Init()
        {
            if (loaded)
                return;
            loaded = true;
            try
            {
                if (File.Exists(FilePath))
                {
                    using (Stream stream = File.OpenRead(FilePath))
                        table = Man_ID_Table.Load(stream);
                }
            }
            catch (InvalidOperationException)
            {
                table = null;
            }
        }

        internal Man_ID_Table GetManIDTable()
        {
            Init();
            return table;
        }
    }
}
