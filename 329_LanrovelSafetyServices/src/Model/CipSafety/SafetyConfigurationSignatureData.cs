namespace Lanrovel.Safety.Model.CipSafety
{
    public class SafetyConfigurationSignatureData
    {
        /// <summary>
        /// The signature's bytes: the parameter set checksum (4 bytes) and the time it was taken
        /// (6 bytes, milliseconds since 1972).
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// The signature as the user reads it.
        /// </summary>
        public string Text { get; set; }

    }
}
