namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Some properties are not listed often, these constants list most of these unlisted preoperties.
    /// </summary>
    abstract class CMPComplexTags
    {
        /// <summary>
        /// This is the value of the complex tag that defines type dongle in the result constainer of the query
        /// </summary>
        public const ushort CT_DONGLE = (ushort)129; // complex tag indicating the type dongle --> CmpName::CodeMeter::Dongle

        /// <summary>
        /// This is the value of the complex tag that defines type license in the result container of the query
        /// </summary>
        public const ushort CT_LICENSE = (ushort)129; // complex tag indicating the type license --> CmpName::CodeMeter::License
    }
}
