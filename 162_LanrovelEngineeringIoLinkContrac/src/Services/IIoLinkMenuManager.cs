using System.Collections.Generic;
using System.IO;
using Iodd.Abstractions;
using Lanrovel.Engineering.IoLink.Contracts.Model.Menu;
using Lanrovel.Engineering.IoLink.Contracts.Model;

namespace Lanrovel.Engineering.IoLink.Contracts.Services
{
    /// <summary>
    /// Menus are built from a description file for a given user role, and Release frees what
    /// belongs to one description identifier.
    /// </summary>
    [Service]
    public interface IIoLinkMenuManager
    {
        /// <summary>
        /// The same description file can give a different menu for each user role.
        /// </summary>
        Menu GetMenu(FileInfo fileInfo, Iodd.UserRole userRole);
        void Release(IoddIdentifier identifier);

        /// <summary>
        /// Collects all <see cref="IoLinkParameter"/> that are referenced from within the given <paramref name="menu"/>.
        /// </summary>
        ///<remarks>All parameter collected here might be used for creating a menu's relevant view on a <see cref="IoLinkParameterValuePool"/>.</remarks>
        IList<IoLinkParameter> GetReferencedParameters(Menu menu, IoLinkDeviceDescription ioLinkDeviceDescription);
    }
}
