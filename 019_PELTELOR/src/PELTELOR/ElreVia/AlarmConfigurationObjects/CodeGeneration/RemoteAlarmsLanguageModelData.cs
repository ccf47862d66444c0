/*
 * Holds seven identifiers, each filled by Guid.NewGuid when an instance is constructed and read
 * only through a getter property. Every field carries the same four attributes: a serialization
 * key, a storage version, an ignorable marker and the NewGuid duplication method. The class adds
 * no methods of its own.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    [TypeGuid("{913DA976-84C2-47C4-B2DD-A7C77376F5F5}")]
    [StorageVersion("3.5.16.0")]
    internal sealed class RemoteAlarmsLanguageModelData : GenericObject2
    {
        /// <summary>
        /// Each NewGuid initializer runs per instance, so separately constructed objects start with
        /// distinct values.
        /// </summary>
        [DefaultSerialization("FbInstanceGuid")]
        [StorageVersion("3.5.16.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        Guid _fbInstanceGuid = Guid.NewGuid();
        /// <summary>
        /// Getter only; within this class the field is assigned solely by its initializer.
        /// </summary>
        internal Guid FbInstanceGuid => _fbInstanceGuid;

        /// <summary>
        /// The serialization key need not match the field name: "FB_InitGuid" backs
        /// _methodFB_InitGuid.
        /// </summary>
        [DefaultSerialization("FB_InitGuid")]
        [StorageVersion("3.5.16.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        Guid _methodFB_InitGuid = Guid.NewGuid();
        internal Guid MethodFB_InitGuid => _methodFB_InitGuid;

        [DefaultSerialization("FB_ExitGuid")]
        [StorageVersion("3.5.16.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        Guid _methodFB_ExitGuid = Guid.NewGuid();
        internal Guid MethodFB_ExitGuid => _methodFB_ExitGuid;

        [DefaultSerialization("GetStorageGuid")]
        [StorageVersion("3.5.16.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        Guid _methodGetStorageGuid = Guid.NewGuid();
        internal Guid MethodGetStorageGuid => _methodGetStorageGuid;

        [DefaultSerialization("HasStorageGuid")]
        [StorageVersion("3.5.16.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        Guid _methodHasStorageGuid = Guid.NewGuid();
        internal Guid MethodHasStorageGuid => _methodHasStorageGuid;

        [DefaultSerialization("GVLGuid")]
        [StorageVersion("3.5.16.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        Guid _gvlGuid = Guid.NewGuid();
        internal Guid GVLGuid => _gvlGuid;

        [DefaultSerialization("GVLConstantsGuid")]
        [StorageVersion("3.5.16.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        Guid _gvlConstantsGuid = Guid.NewGuid();
        /// <summary>
        /// Last of the seven identifiers; like the others it has no setter here.
        /// </summary>
        internal Guid GVLConstantsGuid => _gvlConstantsGuid;
    }
}
