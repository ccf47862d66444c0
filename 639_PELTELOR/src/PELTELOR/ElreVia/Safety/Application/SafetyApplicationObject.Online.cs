// The safety application object as an online application (IOnlineApplicationObject3, named by its class header):
// written as the standard application object answers, from the safety application's meta object.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Safety.Application
{
    public partial class SafetyApplicationObject
    {
        /// <summary>The safety application's own object guid.</summary>
        public Guid ApplicationGuid
        {
            get { return MetaObject != null ? MetaObject.ObjectGuid : Guid.Empty; }
        }

        /// <summary>The device above the safety application, or empty.</summary>
        public Guid DeviceGuid
        {
            get
            {
                IDeviceObject devObj = MetaObject != null ? ObjectsCommon.FindParentDeviceObject(this) : null;
                return devObj != null && devObj.MetaObject != null ? devObj.MetaObject.ObjectGuid : Guid.Empty;
            }
        }

        /// <summary>A safety application runs on its own, under no other application.</summary>
        public Guid ParentApplicationGuid
        {
            get { return Guid.Empty; }
        }

        public string Name
        {
            get { return ApplicationName; }
        }

        public string ApplicationName
        {
            get { return MetaObject != null ? MetaObject.Name : string.Empty; }
        }

        /// <summary>A safety application is always downloaded whole.</summary>
        public bool OnlineChangePossible
        {
            get { return false; }
        }

        /// <summary>The network and stack position of a code offset of an instance: -1 where no monitoring
        /// information knows it.</summary>
        public void GetNetworkAndStackPosition(long lOffset, string stInstance, out int iNetworkIx, out int iStackPosition)
        {
            iNetworkIx = -1;
            iStackPosition = -1;
        }
    }
}
