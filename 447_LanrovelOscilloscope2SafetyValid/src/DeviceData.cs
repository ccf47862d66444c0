using System.IO;
using System.Xml.Serialization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;

namespace Lanrovel.Oscilloscope2.SafetyValidation
{
    /// <summary>
    /// The data of the device under test that the device data view takes and keeps as DeviceData.xml in the active
    /// device's output folder, where the protocol's DeviceData placeholders read its elements.
    /// </summary>
    public class DeviceData : IDeviceData
    {
        internal const string FileName = "DeviceData.xml";

        public string AcceptanceTestNo { get; set; }

        public string CarriedOutBy { get; set; }

        public string SystemSystempart { get; set; }

        public string MotorEncoderType { get; set; }

        public string LoadEncoderType { get; set; }

        public bool EncoderCombinationReleased { get; set; }

        public bool FirstCommissioning { get; set; }

        public bool Recommissioning { get; set; }

        public bool SerialCommissioning { get; set; }

        public bool FunctionChange { get; set; }

        public decimal TotalTransmission { get; set; }

        public decimal FeedConstant { get; set; }

        public decimal MaxPermittedVelocity { get; set; }

        public decimal MaxPermittedAccDec { get; set; }

        /// <summary>The device data kept in the folder, or null where none is kept there yet.</summary>
        internal static DeviceData Load(string folder)
        {
            string path = Path.Combine(folder ?? string.Empty, FileName);
            if (!File.Exists(path))
            {
                return null;
            }
            using (var stream = File.OpenRead(path))
            {
                return (DeviceData)new XmlSerializer(typeof(DeviceData)).Deserialize(stream);
            }
        }

        internal void Save(string folder)
        {
            Directory.CreateDirectory(folder);
            using (var stream = File.Create(Path.Combine(folder, FileName)))
            {
                new XmlSerializer(typeof(DeviceData)).Serialize(stream, this);
            }
        }
    }
}
