using Lanrovel.Engineering.ApplicationData.Contracts.Model;

namespace Lanrovel.Implementations.ApplicationData {
    /// <summary>
    /// Fixed description of a controller family, built from the download address in
    /// BinProgramData.TargetInfo.
    /// </summary>
    internal class TargetInfo : ITargetInfo {
        /// <summary>
        /// Display information
        /// </summary>
        /// <example>9300 Servo PLC</example>
        public string DisplayInfo { get; set; }

        /// <summary>
        /// Encoded type
        /// </summary>
        /// <example>9300I_</example>
        public string TargetType { get; set; }

        /// <summary>
        /// Not used version
        /// </summary>
        /// <example>x.x</example>
        public string Version { get; set; }
    }
}
