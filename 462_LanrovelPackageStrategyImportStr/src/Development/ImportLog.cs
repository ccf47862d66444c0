namespace Lanrovel.PackageStrategy.ImportStrategyLibrary.Development
{
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// The log file of a developer import: each line is written at once, so the file tells how far
    /// an import got even when it stops.
    /// </summary>
    internal class ImportLog
    {
        private readonly StreamWriter writer;

        public ImportLog(FileInfo logFile)
        {
            this.writer = new StreamWriter(logFile.FullName, false) { AutoFlush = true };
        }

        public void WriteLine(string text, params object[] args)
        {
            this.writer.WriteLine(args == null || args.Length == 0 ? text : string.Format(CultureInfo.InvariantCulture, text, args));
        }

        public void CloseFile()
        {
            this.writer.Dispose();
        }
    }
}
