namespace Lanrovel.AddIn.Device9400.ApplicationUpload
{
    /// <summary>
    /// Options that the device application file of an uploaded 9400 is written with (declared by no part; written
    /// from the device application upload that reads them): which parameters stay out of the loader's download, and
    /// the loader password of the safety files.
    /// </summary>
    public class WriteDeviceApplicationFileOptions
    {
        public bool ExcludeCommunicationParameters { get; set; }

        public bool ExcludeMotorParameters { get; set; }

        public bool ExcludeSafeParameters { get; set; }

        /// <summary>
        /// The loader password of the safety files; null for none.
        /// </summary>
        public string LoaderPassword { get; set; }
    }
}
