using System;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
    #region public constants

    /// <summary>
    /// EtherCAT-type which is defined in the XML of the target-family
    /// </summary>
    public static class ETCConstants
    {
        /// <summary>
        /// Type of EtherCAT master defined in XML, parameter 'deviceIdentification'
        /// </summary>
        public const int MASTER_TYPE = 0x40;
        /// <summary>
        /// Type of EtherCAT slave defined in XML, parameter 'deviceIdentification'
        /// </summary>
        public const int SLAVE_TYPE = 0x41;
        /// <summary>
        /// Type of EtherCAT master defined in XML, parameter 'deviceIdentification' Veltebex
        /// </summary>
        public const int MASTER_TYPE_VELTEBEX = 0x9C80;
        /// <summary>
        /// Type of EtherCAT slave defined in XML, parameter 'deviceIdentification' Veltebex
        /// </summary>
        public const int SLAVE_TYPE_VELTEBEX = 0x9C81;

        /// <summary>
        /// GUID of AutoConfig parameter
        /// </summary>
        public const uint ETC_AUTOCONFIG = 0x30000000;
        /// <summary>
        /// GUID of Vendor ID parameter
        /// </summary>
        public const uint ETC_VENDORIDSLAVE = 0x40101801;
        /// <summary>
        /// GUID of Product Code parameter
        /// </summary>
        public const uint ETC_PRODUCTCODESLAVE = 0x40101802;
        /// <summary>
        /// GUID of PhysAdrParaAdr parameter
        /// </summary>
        public const uint ETC_PHYSADRPARAADR = 0x40110000;

    }

    #endregion
}
