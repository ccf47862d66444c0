using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is an enhancement of the interface <see cref="IOnlineApplication">IOnlineApplication</see>
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication4 : IOnlineApplication3
	{
		/// <summary>
		/// Gets information about the persistent data of the boot application
		/// </summary>
		/// <param name="uiCRC">CRC of the boot application</param>
		/// <param name="uiLength">Length of the persistent data part of the boot application</param>
		/// <exception cref="System.InvalidOperationException">Thrown when controller application does not need a reinit of its data area</exception>
		void GetPersistentInfo(out uint uiCRC, out uint uiLength);

		/// <summary>
		/// Performs an init of an application
		/// </summary>
		/// <param name="stParentAppName">Name of parent application, or String.Empty for child applications</param>
		/// <param name="bForceCreate">Whether the application is to be created in any case</param>
		void ReinitAppOnDevice(string stParentAppName, bool bForceCreate);
		
	}
}
