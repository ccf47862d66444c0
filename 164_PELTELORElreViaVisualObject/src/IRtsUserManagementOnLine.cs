using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Implemented by the visu editors user management page. Can be used for downloading the groups and settings rights / failed logon attempts.
    /// Object class implements IOnlineUserMgmt but this is not distinguishable in the interface. 
    /// </summary>
    [ReleasedInterface("VisualObject", null, null)]
    public interface IRtsUserManagementOnLine
    {
        /// <summary>
        /// Must be called before downloading groups or setting rights.
        /// </summary>
        void Initialize(IOnlineDevice onlineDevice,IVisualManagerObject vmo);        
        void DownloadGroups();
        void SetRights();
        /// <summary>
        /// testForEmpty checks for rights that are still empty.
        /// </summary>
        bool TestRights(bool testForEmpty);        
    }
}
