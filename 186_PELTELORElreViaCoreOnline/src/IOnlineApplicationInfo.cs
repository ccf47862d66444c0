using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Infos about an application on a device.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplicationInfo
	{
		/// <summary>
		/// Name of the project the application was built from.
		/// </summary>
		string ProjectName
		{
			get;
		}

		/// <summary>
		/// Version string of the application as reported by the device.
		/// </summary>
		string Version
		{
			get;
		}

		string Author
		{
			get;
		}

		string Description
		{
			get;
		}

		/// <summary>
		/// Profile the application was built against.
		/// </summary>
		string Profile
		{
			get;
		}

		/// <summary>
		/// Time of the last modification of the application.
		/// </summary>
		DateTime LastModification
		{
			get;
		}
	}

	/// <summary>
	/// see IOnlineApplicationInfo
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplicationInfo2: IOnlineApplicationInfo
	{
		/// <summary>
		/// Compiler version that was used to build the downloaded application on the target device.
		/// </summary>
		string CompilerVersion
		{
			get;
		}
	}
}
