/*
 * Implements IVersionSelectionControlProvider: GetControl builds a
 * PlaceholderVersionSelectionControl and ProviderName reads its label from the resource strings.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManEditor
{
    [TypeGuid("{7C1B5739-27F4-436E-B102-83462E99C024}")]
    public class PlaceholderVersionSelectionControlProvider : IVersionSelectionControlProvider
    {

        #region IVersionSelectionControlProvider Members

        /// <summary>
        /// A new control is created on every call, so no two callers share one instance.
        /// </summary>
        public UserControl GetControl()
        {
            return new PlaceholderVersionSelectionControl();
        }

        public string ProviderName
        {
            get { return Strings.PlaceholderVersionSelectionControlProviderName; }
        }

        #endregion

        /// <summary>
        /// Holds the same value as the TypeGuid attribute above, so internal code gets this type's
        /// identifier without reading the attribute.
        /// </summary>
        internal static readonly Guid GUID = new Guid("{7C1B5739-27F4-436E-B102-83462E99C024}");
    }

}
