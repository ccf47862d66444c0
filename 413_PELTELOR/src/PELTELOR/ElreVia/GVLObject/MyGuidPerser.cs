/*
 * Holds a guid together with an array of PersVariable entries as a persistable object; both fields
 * are serialized under the keys "guid" and "perser" for the listed storage versions and keep their
 * original values when duplicated.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.GVLObject
{
    [TypeGuid("{385BFEB1-7825-4545-BF5C-CA8E6D2574F4}")]
    [StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
    class MyGuidPerser : GenericObject2
    {
        [DefaultSerialization("guid")]
        [StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
        [DefaultDuplication(DuplicationMethod.Original)]
        internal Guid _guid;
        [DefaultSerialization("perser")]
        [StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
        [DefaultDuplication(DuplicationMethod.Original)]
        internal PersVariable[] _perser;
    }
}
