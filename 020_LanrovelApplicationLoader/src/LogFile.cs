namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// Message ids of the log file. Info ids select the text "Info_nnnn" of Resources.Texts
    /// (formatted with the line's data), error ids the text "Error_nnnn"; see
    /// ApplicationLoaderTextHandler.
    /// </summary>
    internal static class LogFile
    {
        public const int IdLdeviceLocation = 5;
        public const int IdLdeviceName = 6;
        public const int IdLstartOfDownload = 7;
        public const int IdLstartOfDataDownload = 8;
        public const int IdLcloseServerConnection = 9;

        public const int Error_InvalidWk5File = 8001;
        public const int Error_NoDataToDownload = 8002;
        public const int Error_NoPassword = 8005;
        public const int Error_WrongPassword = 8006;
    }
}
