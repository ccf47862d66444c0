/*
 * A variant of the binary parameter-set format that differs from the base only through its hooks:
 * another file type value, and ten zero software-type bytes before the data header, which moves
 * the data header offset to 46.
 */
using Lanrovel.Safety.Services;
using System.IO;

namespace Lanrovel.Safety.ParametersetManager.Formatter
{
    public class BinaryFormatterISeriesMotec : BinaryFormatterISeries
    {
        public BinaryFormatterISeriesMotec(IDescriptionManager descriptionManager, IChecksumCalculation checksumCalculation, IParameterValueFactory parameterValueFactory, ICommonSettings commonSettings)
            : base(descriptionManager, checksumCalculation, parameterValueFactory, commonSettings)
        {
        }

        public override string Name
        {
            get { return this.GetType().Name; }
        }

        protected override bool VerifyFileType(uint fileTypeValue) => fileTypeValue == 0x29E;

        protected override uint DataHeaderOffset => 46;

        protected override uint FileTypeValue => 0x29E;

        protected override void WriteSoftwareType(BinaryWriter writer)
        {
            // The data header offset of 46 assumes exactly these ten bytes after the 36-byte
            // header.
            var softwareType = new byte[10];
            writer.Write(softwareType);
        }
    }
}
