/*
 * Describes an exportable option set: its localized display name, a one-element path holding a
 * fixed Guid string, and the current-user option root.
 */
#region Using Directives

using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{01A867FC-B71B-4A4D-A031-891ADF6F3C66}")]
    public class VisualElemRepositoryExportableOption : IExportableOption
    {
        /// <summary>
        /// Single-segment option path; every Path read returns this same array instance.
        /// </summary>
        static readonly string[] PATH = new string[] { "{B6FEF690-1BC4-498E-A213-4CD8FE008BF3}" };

        #region IExportableOption Members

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
            get { return OptionRoot.CurrentUser; }
        }

        #endregion
    }
}
