namespace Lanrovel.OSLoader
{
    /// <summary>
    /// Result of the minimal consistency check of a firmware against the device: passed, or the
    /// failed check with the device's and the file's value where the check compared two.
    /// </summary>
    internal class ConsistentCheckResult
    {
        public ConsistentCheckResult(bool result)
        {
            this.Result = result;
            this.Error = CodeCheckErrors.None;
        }

        public ConsistentCheckResult(CodeCheckErrors error) : this(error, string.Empty, string.Empty)
        {
        }

        public ConsistentCheckResult(CodeCheckErrors error, string deviceValue, string fileValue)
        {
            this.Result = false;
            this.Error = error;
            this.DeviceValue = deviceValue;
            this.FileValue = fileValue;
        }

        public bool Result { get; private set; }

        public CodeCheckErrors Error { get; private set; }

        public string DeviceValue { get; private set; }

        public string FileValue { get; private set; }
    }
}
