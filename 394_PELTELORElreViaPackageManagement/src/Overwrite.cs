/*
 * Holds the overwrite rule parsed by FileItemBase: an OverwriteOption and an optional reference
 * Version.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
    using System;

    internal class Overwrite : IOverwrite
    {
        private OverwriteOption _option;
        private Version _version;

        /// <summary>
        /// Leaves Version null, which makes CheckOverwrite compare against the packaged file's own
        /// version for the TargetVersion options.
        /// </summary>
        public Overwrite(OverwriteOption option)
        {
            _option = option;
        }

        public Overwrite(OverwriteOption option, Version version)
        {
            _option = option;
            _version = version;
        }

        public OverwriteOption Option
        {
            get
            {
                return _option;
            }
            set
            {
                _option = value;
            }
        }

        public Version Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }
    }
}
