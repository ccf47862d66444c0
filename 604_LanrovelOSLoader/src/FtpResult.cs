namespace Lanrovel.OSLoader
{
    /// <summary>
    /// Result of reading a file from an FTP server: the data, or the error number and the
    /// exception text of the failure.
    /// </summary>
    internal class FtpResult
    {
        public bool Success { get; set; }

        public byte[] DataBuffer { get; set; }

        public int ErrorNumber { get; set; }

        public string EthernetExceptionText { get; set; }
    }
}
