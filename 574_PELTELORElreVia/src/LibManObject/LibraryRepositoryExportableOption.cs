/*
 * Describes the library repository settings as an exportable option: a localized name plus the
 * per-user HKCU path made of the subkey that OptionsHelper stores its values under.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    using System.Collections.Generic;
    using Core;
    using Core.Options;
    using Core.Components;

    [TypeGuid("{44008649-A660-42DE-83B3-39A0F715F165}")]
    public class LibraryRepositoryExportableOption : IExportableOption
    {
        private static readonly string[] PATH = new [] { OptionsHelper.SUB_KEY };

        public string Name
        {
            get { return Strings.ExportableOption_Name; }
        }

        public IEnumerable<string> Path
        {
            get { return PATH; }
        }

        public OptionRoot Root
        {
            get { return OptionRoot.HKCU; }
        }
    }
}
