/*
 * Per-package settings: duration, icon path, mode flags, two ids and a list of feature title
 * translations. FeatureTitles returns that same list typed as contract items, so titles added to
 * FeatureTitleList appear there.
 */
namespace Lanrovel.Setup.Frame.Engine.Model
{
    using System;
    using System.Collections.Generic;
    using Contracts;

    public class PackageSettings : IPackageSettings
    {
        public PackageSettings()
        {
            this.FeatureTitleList = new List<Translation>();
        }

        public TimeSpan Duration { get; set; }

        public List<Translation> FeatureTitleList { get; }

        public IEnumerable<ITranslation> FeatureTitles => this.FeatureTitleList;

        public string IconFilepath { get; set; }

        public string MasterId { get; set; }

        public PackageModeFlags Mode { get; set; }

        public string TranslationForId { get; set; }
    }
}
