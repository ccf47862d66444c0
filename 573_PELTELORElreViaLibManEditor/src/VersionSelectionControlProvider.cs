/*
 * Supplies a new LibVersionSelectionControl and its display name to the version compatibility
 * framework.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManEditor
{
    [TypeGuid("{D2961266-D6B7-4363-B1A5-3314FA2E798C}")]
    public class VersionSelectionControlProvider : IVersionSelectionControlProvider
    {
        /// <summary>
        /// Same value as the TypeGuid attribute above.
        /// </summary>
        internal static readonly Guid GUID = new Guid("{D2961266-D6B7-4363-B1A5-3314FA2E798C}");

        public VersionSelectionControlProvider()
        {
        }

        public UserControl GetControl()
        {
            // A new control is created on every call.
            return new LibVersionSelectionControl();
        }

        public string ProviderName => Strings.VersionSelectionProviderName;
    }
}
