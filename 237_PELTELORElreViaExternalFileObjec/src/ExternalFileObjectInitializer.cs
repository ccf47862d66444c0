/*
 * Carries the settings for a file reference that is not yet created: the path, the reference mode,
 * the auto-update mode and, optionally, the file's bytes.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ExternalFileObject
{
    [TypeGuid("{444FFF25-09FB-45ec-B39C-B10C1854DBA2}")]
    [StorageVersion("3.3.0.0")]
    public class ExternalFileObjectInitializer : GenericObject2
    {
        [DefaultDuplication(DuplicationMethod.NewId)]
        public string Path;

        [DefaultDuplication(DuplicationMethod.NewId)]
        public ReferenceMode ReferenceMode;

        [DefaultDuplication(DuplicationMethod.NewId)]
        public AutoUpdateMode AutoUpdateMode;

        /// <summary>
        /// When non-empty, these bytes are what InitFileReference uses to create an embedded
        /// reference through IFileReferenceManager3.
        /// </summary>
        [StorageVersion("3.5.22.0")]
        [DefaultDuplication(DuplicationMethod.NewId)]
        [StorageDefaultValue(null)]
        public byte[] EmbeddedData;
    }
}
