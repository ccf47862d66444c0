using Engineering.Model.IoLink.Menu;
using Iodd;
using Iodd.Abstractions;
using Lanrovel.Engineering;
using System.Collections.Generic;
using System.IO;

namespace Engineering.Services.IoLink
{
	/// <summary>
	/// Builds IODD menus for a user role.
	/// </summary>
	[Service]
	public interface IIoLinkMenuManager
	{
		/// <summary>
		/// Gets the menu view of the given user role.
		/// </summary>
		/// <param name="fileInfo">The description</param>
		/// <param name="userRole">The view</param>
		/// <returns>The menu</returns>
		Engineering.Model.IoLink.Menu.Menu GetMenu(FileInfo fileInfo, Iodd.UserRole userRole);

		/// <summary>
		/// Frees what is held for the given IODD identifier.
		/// </summary>
		void Release(IoddIdentifier identifier);

		/// <summary>
		/// Resolves the parameters a menu points to within the given description.
		/// </summary>
		IList<Engineering.Model.IoLink.IoLinkParameter> GetReferencedParameters(Engineering.Model.IoLink.Menu.Menu menu, IoLinkDeviceDescription ioLinkDeviceDescription);
	}
}
