using System.Globalization;
using System.IO;
using DorsaVo;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Keys = Lanrovel.Engineering.Encoder.Contracts.Model.EncoderDescription;

namespace Lanrovel.Implementations.Encoder
{
    /// <summary>
    /// An encoder as its description (the encoder document of an installed LDP) gives it: the
    /// values are the data items named by the item keys of the encoder contracts.
    /// </summary>
    internal class EncoderDescription : IEncoderDescription
    {
        /// <summary>Data item with the encoder's boot time; the item keys of the contracts name none.</summary>
        private const string ItemKeyBootTime = "Boot time";

        public EncoderDescription(LXD lxd, FileInfo descriptionFile)
        {
            Lxd = lxd;
            LxdEncoder = lxd.Encoder;
            DescriptionFileName = descriptionFile.Name;
        }

        public string DescriptionFileName { get; private set; }

        public string EncoderId
        {
            get { return LxdEncoder.EncoderId; }
        }

        public LXD Lxd { get; private set; }

        public LXDEncoder LxdEncoder { get; private set; }

        public string EncoderInterface
        {
            get { return LxdEncoder.GetDataItem(Keys.ItemKeyEncoderInterface)?.Value; }
        }

        public double SupplyVoltage
        {
            get
            {
                double value;
                return double.TryParse(LxdEncoder.GetDataItem(Keys.ItemKeySupplyVoltage)?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
        }

        public int Increments
        {
            get { return GetInt(Keys.ItemKeyIncrementsPerRevolution); }
        }

        public int AbsoluteRevolutions
        {
            get { return GetInt(Keys.ItemKeyAbsoluteRevolutions); }
        }

        public int HiperfaceTypeId
        {
            get { return GetInt(Keys.ItemKeyHiperfaceTypeId); }
        }

        public int BootTime
        {
            get { return GetInt(ItemKeyBootTime); }
        }

        public EncoderMovement Movement
        {
            get { return LxdEncoder.Movement == LXDEncoder.KindOfMovement.Linear ? EncoderMovement.Linear : EncoderMovement.Rotative; }
        }

        /// <summary>A decimal or "0x" hexadecimal item value; 0 when the item is missing or not a number.</summary>
        private int GetInt(string itemKey)
        {
            string text = LxdEncoder.GetDataItem(itemKey)?.Value?.Trim();
            int value;
            if (text != null && text.StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
            {
                return int.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
