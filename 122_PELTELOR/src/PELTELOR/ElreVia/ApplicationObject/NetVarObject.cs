/*
 * Bundles an object's GUID with its network-variable properties, the owning application and a
 * sender flag, all fixed at construction. Target settings are not stored here but are read from
 * the application on each access.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public class NetVarObject
    {
        private Guid _objectGuid;
        readonly INetVarProperties _nwProps;
        readonly ApplicationObject _application;
        readonly bool _bIsSender;

        /// <summary>
        /// No argument is checked, so nulls are stored as given.
        /// </summary>
        public NetVarObject(Guid objectGuid, INetVarProperties nwProps, ApplicationObject appl, bool bIsSender)
        {
            _objectGuid = objectGuid;
            _nwProps = nwProps;
            _application = appl;
            _bIsSender = bIsSender;
        }

        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }

        }
        public INetVarProperties NetVarProperties
        {
            get
            {
                return _nwProps;
            }
        }

        /// <summary>
        /// Reads through to the application on every call, so it returns that application's current
        /// target settings rather than a copy held here.
        /// </summary>
        public INetVarTargetSettings NetVarTargetSettings
        {
            get
            {
                return _application.NetVarTargetSettings;
            }
        }

        public ApplicationObject Application
        {
            get
            {
                return _application;
            }
        }

        public bool IsSender
        {
            get
            {
                return _bIsSender;
            }
        }
           
    }
}
