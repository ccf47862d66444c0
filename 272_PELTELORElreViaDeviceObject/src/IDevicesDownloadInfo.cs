using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>Returns information about potential download of missing device descriptions </para>
	/// </summary>
	/// <remarks>
	/// <para>To integrate with the new features in ELREVIA, this interface has to be implmemented by standalone device descriptions (reference to plugin manifest).
	/// They will be able to return additional device description information from DeviceDescriptionInfo managed class.</para>
	/// </remarks>
	[ReleasedInterface]
	public interface IDevicesDownloadInfo
	{
		/// <summary>
		/// <para>Returns the device description (plugin) download URL</para>
		/// </summary>
		/// <remarks>
		/// <para>Return null if there is no url known</para>
		/// </remarks>
		System.Uri DownloadUrl { get; }
	}
}
