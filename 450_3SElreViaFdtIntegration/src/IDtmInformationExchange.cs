using System;
using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.FdtIntegration
{
    /// <summary>
    /// This interface provides a exchange in both directions. Implemented in a FDT DTM.
    /// </summary>
    [ReleasedInterface]
    public interface IDtmInformationExchange
    {
       /// <summary>
        /// Returns the name of the DTM.
        /// </summary>
        /// <value>The name of the DTM.</value>
        /// <returns>string DTM name</returns>
        /// <provisional>reviewed 20/10/2005</provisional>
        string DtmName { get; }

        /// <summary>
        /// Returns the name of the device, the DTM is made for.
        /// </summary>
        /// <value>The name of the device.</value>
        /// <returns>string device name</returns>
        /// <provisional>reviewed 20/10/2005</provisional>
        string DeviceName { get; }

        /// <summary>
        /// Returns the vendor name of the device, the DTM is made for.
        /// </summary>
        /// <value>The vendor name.</value>
        /// <returns>string vendor name</returns>
        /// <provisional>reviewed 20/10/2005</provisional>
        string Vendor { get; }

        /// <summary>
        /// Returns the type of this DTM.
        /// For example, Gateway, Device, IO-Modul...
        /// </summary>
        /// <returns>string type of the device</returns>
        /// <value>The type of DTM.</value>
        string DtmType { get; }

        /// <summary>
        /// Returns the ProgID of this DTM.
        /// For example, DeviceType.category_name.version
        /// </summary>
        /// <value>The ProgID of this DTM.</value>
        string ProgId { get; }

        /// <summary>
        /// Returns the version information of this DTM.
        /// For example, V1.0.0
        /// </summary>
        /// <returns>string device version</returns>
        string Version { get; }

        /// <summary>
        /// Returns the FDT-version that is used by the DTM.
        /// For example, 1.2
        /// </summary>
        /// <returns>string device version</returns>
        string FdtVersion { get; }

        /// <summary>
        /// Returns the image (icon) which represents the DTM in the hardware-catalog (and the Project-Tree).
        /// The icon has a resolution of 16 x 16 pixels.
        /// </summary>
        /// <returns>Bitmap an icon of the DTM (16x16 pixels)</returns>
        /// <remarks>
        /// <para><see cref="Bitmap">Bitmap</see> .</para>
        /// <para><see cref="Icon">Icon</see> .</para>
        /// </remarks>
        /// <provisional>reviewed 20/10/2005</provisional>
        Icon Icon { get; }

        /// <summary>
        /// Returns the image (icon) which represents the DTM in the hardware-catalog (and the Project-Tree).
        /// The icon has a resolution of 15 x 15 pixels.
        /// </summary>
        /// <value>The image of the DTM.</value>
        /// <returns>Bitmap an icon of the DTM (15x15 pixels)</returns>
        /// <remarks>
        /// <para><see cref="Bitmap">Bitmap</see> .</para>
        /// <para><see cref="Icon">Icon</see> .</para>
        /// </remarks>
        /// <provisional>reviewed 20/10/2005</provisional>
        Bitmap Bitmap { get; }

        /// <summary>
        /// Returns all the protocols that are supported by the DTM.
        /// For example, HART, PROFIDP, PROFIPA, MODBUS,...
        /// </summary>
        /// <value>The supported protocols.</value>
        /// <returns>string array with supported protocols</returns>
        IList<string> SupportedProtocols { get; }

        /// <summary>
        /// Raw description data of the component; FdtXmlType names which kind of data FdtXml holds.
        /// </summary>
        string FdtXml { get; }
        
        string FdtXmlType { get; }

        /// <summary>
        /// Device type description kept apart from FdtXml.
        /// </summary>
        string FdtDeviceTypeXml { get; }

        /// <summary>
        /// Software and hardware revisions of the device are separate from Version, which gives the
        /// revision of this component itself.
        /// </summary>
        string SoftwareRevision { get; }

        string HardwareRevision { get; }

        /// <summary>
        /// Identifies the device type, separately from the ProgId, which identifies the component.
        /// </summary>
        string DeviceTypeId { get; }
   }
}
