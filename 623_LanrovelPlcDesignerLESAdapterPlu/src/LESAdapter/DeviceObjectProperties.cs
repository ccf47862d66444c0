/*
 * Carries two per-object settings, a flag for hiding the start-up parameter list and the GUID of
 * an original device object, and exposes them to the host's generic serialization under the names
 * "HSPL" and "ObjGuid". Values are read and written by those names, cloned into a fresh instance
 * with the same two values, and compared only for equality.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    [StorageVersion("3.2.0.0")]
    [TypeGuid("{29CC0B1F-897D-48e0-9E5A-A2F4029C1330}")]
    public class DeviceObjectProperties : GenericObject2, IObjectProperty, IGenericObject, IArchivable, ICloneable, System.IComparable
    {
        /// <summary>
        /// Same value as the TypeGuid attribute on the class, so both identify this type.
        /// </summary>
        public static readonly Guid My_Guid = new Guid("{29CC0B1F-897D-48e0-9E5A-A2F4029C1330}");

        /// <summary>
        /// The fields' DefaultSerialization attributes repeat these strings as literals, so
        /// renaming a value name means changing both places.
        /// </summary>
        private const string ValueHideStartUpParList = "HSPL";
        private const string ValueOriginalDeviceObjectGuid = "ObjGuid";

        [DefaultSerialization("HSPL")]
        [StorageVersion("3.2.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private bool hideStartUpParList = false;

        [DefaultSerialization("ObjGuid")]
        [StorageVersion("3.2.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private Guid originalDeviceObjectGuid = Guid.Empty;

        /// <summary>
        /// The default instance has the flag false and Guid.Empty, reached through the chain of
        /// constructors.
        /// </summary>
        public DeviceObjectProperties() : this(System.Guid.Empty)
        {
        }

        public DeviceObjectProperties(Guid originalDeviceObjectGuid)
            : this(false, originalDeviceObjectGuid)
        {
        }

        public DeviceObjectProperties(bool hideStartUpParList, Guid originalDeviceObjectGuid)
        {
            this.hideStartUpParList = hideStartUpParList;
            this.originalDeviceObjectGuid = originalDeviceObjectGuid;
        }

        public bool HideStartUpParList { get { return hideStartUpParList; } set { hideStartUpParList = value; } }
        public Guid OriginalDeviceObjectGuid { get { return originalDeviceObjectGuid; } set { originalDeviceObjectGuid = value; } }

        #region Implementation of GenericObject2

        /// <summary>
        /// An unknown name yields null rather than an exception.
        /// </summary>
        public override object GetSerializableValue(string stValueName)
        {
            switch (stValueName)
            {
                case ValueHideStartUpParList:
                    return hideStartUpParList;
                case ValueOriginalDeviceObjectGuid:
                    return originalDeviceObjectGuid;
                default:
                    return null;
            }
        }

        public override string[] SerializableValueNames
        {
            get
            {
                return new string[] { ValueHideStartUpParList, ValueOriginalDeviceObjectGuid };
            }
        }

        /// <summary>
        /// Unknown names are silently ignored; a null or wrongly typed value makes the unboxing
        /// cast throw.
        /// </summary>
        public override void SetSerializableValue(string stValueName, object value)
        {
            if (stValueName == ValueHideStartUpParList)
                hideStartUpParList = (bool)value;
            else if (stValueName == ValueOriginalDeviceObjectGuid)
                originalDeviceObjectGuid = (Guid)value;
        }
        #endregion

        #region ISerializable Members

        public override object Clone()
        {
            return new DeviceObjectProperties(hideStartUpParList, originalDeviceObjectGuid);
        }

        /// <summary>
        /// Works as an equality test only: 0 when obj is a DeviceObjectProperties with the same
        /// flag and GUID, otherwise -1, also for null or another type, so it gives no ordering
        /// between unequal instances.
        /// </summary>
        public override int CompareTo(object obj)
        {
            DeviceObjectProperties objProp = obj as DeviceObjectProperties;
            if (objProp != null && HideStartUpParList == objProp.HideStartUpParList && 
                OriginalDeviceObjectGuid == objProp.OriginalDeviceObjectGuid )
                return 0;
            else
                return -1;
        }

        #endregion
    }
}
