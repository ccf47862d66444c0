/*
 * Per-package settings such as duration, icon path, mode flags and ids. Feature titles are kept as
 * Translation objects in a list created empty by the constructor, and FeatureTitles exposes that
 * list as ITranslation.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Frame.Engine.Model
{
    public class PackageSettings : IPackageSettings
    {
        public PackageSettings()
        {
            FeatureTitleList = new List<Translation>();
        }

        public TimeSpan Duration { get; set; }

        public List<Translation> FeatureTitleList { get; }

        public IEnumerable<ITranslation> FeatureTitles => FeatureTitleList;

        public string IconFilepath { get; set; }

        public string MasterId { get; set; }

        public PackageModeFlags Mode { get; set; }

        public string TranslationForId { get; set; }
    }
}
