using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>
    /// export IExportableOption for VisualStyles
    /// </summary>
    [TypeGuid("{D9BB9289-7E55-464B-A719-EFAFB06AD8F1}")]
    public class VisualStylesRepositoryExportableOption : IExportableOption
    {
        /// <summary>
        /// path of option for VisualStyles
        /// </summary>
        private static readonly string[] PATH = new string[] {OptionsHelper.SUB_KEY};

        #region IExportableOption Members

        /// <summary>
        /// name of VisualStyles export option
        /// </summary>
        public string Name
        {
            // Localized name shown for this option group during export.
            get { return Resources.Strings.ExportableOption_Name; }
        }

        /// <summary>
        /// the path
        /// </summary>
        public IEnumerable<string> Path
        {
            // Exports only the SUB_KEY node; user-level and visualization keys are not included.
            get { return PATH; }
        }

        /// <summary>
        /// root of VisualStyles export option
        /// </summary>
        public OptionRoot Root
        {
            // Machine root, matching where OptionsHelper stores the repository sources.
            get { return OptionRoot.CurrentMachine; }
        }

        #endregion
    }

}
