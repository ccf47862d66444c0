/*
 * Stores data for a pin that is tied to one application object: the application's guid plus the
 * pin's name, revision, CRC and creation date, all held as strings except the guid. Each field
 * carries its own serialization key, a storage version and deep duplication.
 * CreateSerialisablePinInfo builds this form from an SK1.SosPinInfo, and CreateSosPinInfo builds
 * the reverse. Both copy the same five properties.
 */
using System;
using System.Xml.Serialization;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SafetyOnline
{
    [TypeGuid("{9CF7754A-C246-4A0D-BCA0-7C109DEA8C65}")]
    [StorageVersion("3.4.4.70")]
    public class PinInfo : GenericObject2
    {
        #region Data / Constructors

        /// <summary>
        /// Every field starts as Guid.Empty or an empty string, so a PinInfo made with the
        /// parameterless constructor holds no pin data until its properties are set.
        /// </summary>
        [DefaultSerialization("_appguid")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        Guid _guidApplicationObject = Guid.Empty;

        [DefaultSerialization("_pinname")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        string _stPinName = String.Empty;

        [DefaultSerialization("_pinrevision")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        string _stPinRevision = String.Empty;

        [DefaultSerialization("_pincrc")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        string _stPinCrc = String.Empty;

        [DefaultSerialization("_pincreatedate")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        string _stPinCreateDate = String.Empty;

        public PinInfo() { }

        /// <summary>
        /// The application guid comes from the first argument rather than from sosInfo, so this
        /// constructor can attach copied pin data to a different application. The other four values
        /// are copied as they are.
        /// </summary>
        public PinInfo(Guid guidApplication, PinInfo sosInfo)
        {
            _guidApplicationObject = guidApplication;
            _stPinCrc = sosInfo.PinCrc;
            _stPinCreateDate = sosInfo.PinCreateDate;
            _stPinName = sosInfo.PinName;
            _stPinRevision = sosInfo.PinRevision;
        }

        #endregion

        #region Accessors

        public Guid ApplicationObjectGuid
        {
            get { return _guidApplicationObject; }
            set { _guidApplicationObject = value; }
        }

        public string PinName
        {
            get { return _stPinName; }
            set { _stPinName = value; }
        }

        public string PinRevision
        {
            get { return _stPinRevision; }
            set { _stPinRevision = value; }
        }

        public string PinCrc
        {
            get { return _stPinCrc; }
            set { _stPinCrc = value; }
        }

        public string PinCreateDate
        {
            get { return _stPinCreateDate; }
            set { _stPinCreateDate = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Uses an object initializer on the parameterless constructor. If sosInfo holds a null
        /// string, that null replaces the empty-string default.
        /// </summary>
        internal static PinInfo CreateSerialisablePinInfo(SafetyOnline.SK1.SosPinInfo sosInfo)
        {
            return new PinInfo {
                        ApplicationObjectGuid = sosInfo.ApplicationObjectGuid,
                        PinCrc = sosInfo.PinCrc,
                        PinCreateDate = sosInfo.PinCreateDate,
                        PinName = sosInfo.PinName,
                        PinRevision = sosInfo.PinRevision
                   };
        }

        /// <summary>
        /// Does the inverse of CreateSerialisablePinInfo with the same five properties, so a round
        /// trip through both methods keeps every value.
        /// </summary>
        internal static SafetyOnline.SK1.SosPinInfo CreateSosPinInfo(PinInfo info)
        {
            return new SafetyOnline.SK1.SosPinInfo
                   {
                       ApplicationObjectGuid = info.ApplicationObjectGuid,
                       PinCrc = info.PinCrc,
                       PinCreateDate = info.PinCreateDate,
                       PinName = info.PinName,
                       PinRevision = info.PinRevision
                   };
        }

        #endregion

    }
}
