/*
 * Holds two persisted settings of an external file object: whether the file is downloaded, which
 * defaults to true, and a defined target path, which defaults to null.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ExternalFileObject
{
    [TypeGuid("{466523E9-0BAD-4212-ADC7-BFD6EB32B8AF}")]
    [StorageVersion("3.5.18.0")]
    public class ExternalFileObjectConfiguration : GenericObject2, IExternalFileConfiguration
    {
        [DefaultSerialization("Download")]
        [StorageVersion("3.5.18.0")]
        [StorageDefaultValue(true)]
        [DefaultDuplication(DuplicationMethod.NewId)]
        private bool _download = true;

        /// <summary>
        /// InitializeConfiguration in ExternalFileObject sets this to an empty string rather than
        /// leaving it null.
        /// </summary>
        [DefaultSerialization("DefinedTargetPath")]
        [StorageVersion("3.5.18.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.NewId)]
        private string _definedTargetPath;

        public bool Download { get => _download; set => _download = value; }

        public string DefinedTargetPath { get => _definedTargetPath; set => _definedTargetPath = value; }
    }
}
