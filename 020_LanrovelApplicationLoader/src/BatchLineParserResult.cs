namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// The arguments of a batch call as BatchHandler.EvaluateBatchLine reads them: the tag
    /// (BATCH or ETHERNET), the command and log file of /BATCH, the address, data file and loader
    /// password of /ETHERNET, and whether they were valid (else ResultValue holds the return code).
    /// </summary>
    public class BatchLineParserResult
    {
        public bool Result { get; set; }

        public int ResultValue { get; set; }

        public string Tag { get; set; }

        public string CmdFile { get; set; }

        public string LogFile { get; set; }

        public string Connection { get; set; }

        public string DataFile { get; set; }

        public string LoaderPassword { get; set; }
    }
}
