using System;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>device repository access interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceRepository
    {
        /// <summary>
        /// <para>Creates a device identification</para>
        /// </summary>
        /// <param name="nType">device type</param>
        /// <param name="stId">Device Id (product name)</param>
        /// <param name="stVersion">version</param>
        /// <returns>device identification</returns>
        IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion);

        /// <summary>
        /// <para>Create a module identification</para>
        /// </summary>
        /// <param name="nType">module type (0 aka container, 2 aka io-module, 3 aka plugin)</param>
        /// <param name="stId">Device Id (product name)</param>
        /// <param name="stVersion">version</param>
        /// <param name="stModuleId">Module Id</param>
        /// <returns>module identification</returns>
        IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId);

        /// <summary>
        /// <para>Gets all the sources.</para>
        /// </summary>
        IRepositorySourceCollection Sources { get; }

        /// <summary>
        /// <para>Import an device description file to the device repository</para>
        /// </summary>
        /// <param name="stFile">Name of the source file</param>
        /// <param name="src">Storage location</param>
        /// <returns>device identification of the imported file or null if import failed</returns>
        /// <remarks>
        /// <para>file can be any of the supported formats (can be auto-recognized)</para>
        /// </remarks>
        IDeviceIdentification ImportDevice(string stFile, IRepositorySource src);

		/// <summary>
		/// <para>Import an device description from a stream to the device repository</para>
		/// </summary>
		/// <param name="stream">source stream</param>
		/// <param name="src">storage location</param>
		/// <param name="stSourcePath">source path (not always the source file path, if streamed from any source)</param>
		/// <returns>device identification of the imported file or null if import failed</returns>
		/// <remarks>
		/// <para>description can be any of the supported formats (can be auto-recognized)</para>
		/// </remarks>
		IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath);

        /// <summary>
        /// <para>Import an vendor specific element description to the device repository</para>
        /// </summary>
        /// <param name="stFile">Name of the source file</param>
        /// <param name="src">Storage location</param>
        /// <returns>vendor specific element description</returns>
        IVendorDescription ImportVendorDescription(string stFile, IRepositorySource src);

		/// <summary>
		/// <para>Import an vendor specific element description to the device repository</para>
		/// </summary>
		/// <param name="stream">source stream</param>
		/// <param name="src">storage location</param>
		/// <param name="stSourcePath">source path (not always the source file path, if streamed from any source)</param>
		/// <returns>vendor specific element description</returns>
		IVendorDescription ImportVendorDescription(Stream stream, IRepositorySource src, string stSourcePath);

        /// <summary>
        /// <para>Remove a specific device description</para>
        /// </summary>
        /// <param name="device">device identification</param>
        /// <param name="src">repository source</param>
        /// <remarks>only uninstalled devices can be removed</remarks>
        void RemoveDevice(IDeviceIdentification device, IRepositorySource src);

        /// <summary>
        /// <para>Remove vendor specific element description</para>
        /// </summary>
        /// <param name="nVendorId">id of vendor specific description (e.g. Id of PLCOpen)</param>
        /// <param name="src">repository source</param>
        void RemoveVendorDescription(int nVendorId, IRepositorySource src);

        /// <summary>
        /// <para>Increments the reference counter on the device </para>
        /// </summary>
        /// <param name="device">device identification</param>
        /// <param name="guidObject">GUIDs of device object</param>
        void AddReference(IDeviceIdentification device, Guid guidObject);

        /// <summary>
        /// <para>Decrements the reference counter on the device </para>
        /// </summary>
        /// <param name="device">device identification</param>
        /// <param name="guidObject">GUIDs of device object</param>
        void RemoveReference(IDeviceIdentification device, Guid guidObject);

        /// <summary>
        /// <para>Return a device</para>
        /// </summary>
        /// <param name="device">device identification</param>
        /// <returns>device description (null if device cannot be found)</returns>
        IDeviceDescription GetDevice(IDeviceIdentification device);

		/// <summary>
		/// <para>Return a device</para>
		/// </summary>
		/// <param name="device">device identification</param>
		/// <param name="source">repository source (OUT)</param>
		/// <returns>device description (null if device cannot be found)</returns>
		IDeviceDescription GetDevice(IDeviceIdentification device, out IRepositorySource source);

        /// <summary>
        /// <para>Return a vendor specific element description</para>
        /// </summary>
        /// <param name="nVendorId">id of vendor specific description (e.g. Id of PLCOpen)</param>
        /// <returns>Description of vendor specific element (null if not installed)</returns>
        IVendorDescription GetVendorDescription(int nVendorId);

		/// <summary>
		/// <para>Return a vendor specific element description</para>
		/// </summary>
		/// <param name="nVendorId">id of vendor specific description (e.g. Id of PLCOpen)</param>
		/// <param name="source">repository source</param>
		/// <returns>Description of vendor specific element (null if not installed)</returns>
		IVendorDescription GetVendorDescription(int nVendorId, out IRepositorySource source);

        /// <summary>
        /// <para>Return all device descriptions in the repository</para>
        /// </summary>
        /// <remarks>
        /// <para>device descriptions can appear several times, if located in different storages</para>
        /// </remarks>
        IDeviceCollection GetAllDevices();

        /// <summary>
        /// <para>Return all device descriptions in the repository for specific context</para>
        /// </summary>
        /// <remarks>
        /// <para>device descriptions can appear several times, if located in different storages</para>
        /// </remarks>
        IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId);

        /// <summary>
        /// <para>Return all device descriptions in the repository of a given storage</para>
        /// </summary>
        IDeviceCollection GetAllDevices(IRepositorySource source);

        /// <summary>
        /// <para>Return all device descriptions in the repository for context and source</para>
        /// </summary>
        /// <param name="contextDeviceId">device context or null</param>
        /// <param name="source">source location or null</param>
        /// <returns>all descriptions matching <paramref name="contextDeviceId"/> and located in <paramref name="source"/></returns>
        /// <remarks>
        /// <para>pass <c>null</c> for <paramref name="contextDeviceId"/> to allow all device ids</para>
        /// <para>pass <c>null</c> for <paramref name="source"/> to allow all sources</para>
        /// </remarks>
        IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId, IRepositorySource source);

        /// <summary>
        /// <para>Return all vendor specific element descriptions</para>
        /// </summary>
        /// <returns>Description of vendor specific elements</returns>
        IVendorDescription[] GetAllVendorDescriptions();

        /// <summary>
        /// <para>Return all vendor specific element descriptions corresponding to...</para>
        /// </summary>
        /// <param name="source">repository storage</param>
        /// <returns>Description of vendor specific elements</returns>
        IVendorDescription[] GetAllVendorDescriptions(IRepositorySource source);

        /// <summary>
        /// <para>Obsolete. Do not use</para>
        /// </summary>
        /// <param name="device">device identification</param>
        /// <returns>reader pointing to root element of device description (null if device cannot be found)</returns>
        [Obsolete("Obsolete! Do not use anymore")]
        XmlReader GetXmlDeviceDescription(IDeviceIdentification device);

        /// <summary>
        /// <para>Return the root element of a device description</para>
        /// </summary>
        /// <param name="device">device identification</param>
        /// <returns>root element of device description (null if device cannot be found)</returns>
        XmlNode GetXmlDeviceNode(IDeviceIdentification device);

		/// <summary>
		/// <para>Return a node from the global area of the device description</para>
		/// </summary>
		/// <param name="device">device identification</param>
		/// <param name="stNodeName">name of node</param>
		/// <returns>node from global area of device description (null if device cannot be found)</returns>
		XmlNode GetXmlGlobalNode(IDeviceIdentification device, string stNodeName);

		/// <summary>
		/// <para>Return a device category</para>
		/// </summary>
		/// <param name="typeGuid">GUID of category</param>
		IDeviceCategory GetDeviceCategory(Guid typeGuid);

		/// <summary>
		/// <para>Return a device category</para>
		/// </summary>
		/// <param name="nDeviceCategory">id of category</param>
		/// <returns>category for the id or null</returns>
		IDeviceCategory GetDeviceCategory(int nDeviceCategory);

		/// <summary>
		/// <para>Return a device family</para>
		/// </summary>
		/// <param name="stFamily">name of a family</param>
		IDeviceFamily GetDeviceFamily(string stFamily);
	}
}
