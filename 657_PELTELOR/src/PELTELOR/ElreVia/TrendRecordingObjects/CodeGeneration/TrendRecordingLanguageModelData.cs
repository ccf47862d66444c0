using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.IO;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration
{
    [TypeGuid("{9F9702CF-3F39-45D3-BB11-69C02CBE37D2}")]
    [StorageVersion("3.5.5.0")]
    sealed internal class TrendRecordingLanguageModelData : GenericObject2
    {
        [DefaultSerialization("FbInstanceGuid")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        Guid _fbInstanceGuid = Guid.NewGuid();
        internal Guid FbInstanceGuid
        {
            get { return _fbInstanceGuid; }
        }

        /// <summary>
        /// The serialization key FB_InitGuid differs from both the field and property names, so
        /// renaming the field leaves the stored key unchanged.
        /// </summary>
        [DefaultSerialization("FB_InitGuid")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        Guid _methodFB_InitGuid = Guid.NewGuid();
        internal Guid MethodFB_InitGuid
        {
            get { return _methodFB_InitGuid; }
        }

        [DefaultSerialization("FbInhibitOnlineChangeInstanceGuid")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        Guid _fbInhibitOnlineChangeInstanceGuid = Guid.NewGuid();
        internal Guid FbInhibitOnlineChangeInstanceGuid
        {
            get { return _fbInhibitOnlineChangeInstanceGuid; }
        }

        [DefaultSerialization("FbGetInitializeVersionInstanceGuid")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        Guid _fbGetInitializeVersionInstanceGuid = Guid.NewGuid();
        internal Guid FbGetInitializeVersionInstanceGuid
        {
            get { return _fbGetInitializeVersionInstanceGuid; }
        }

        /// <summary>
        /// Empty body; the field initializers have already assigned all four Guids by the time it
        /// runs.
        /// </summary>
        public TrendRecordingLanguageModelData()
        {
        }
    }
}
