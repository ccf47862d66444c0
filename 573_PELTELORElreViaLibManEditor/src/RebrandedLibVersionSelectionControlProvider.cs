/*
 * Supplies the version selection control for rebranded libraries: every GetControl call returns a
 * new RebrandedLibVersionSelectionControl, and the provider is named by the rebranded libraries
 * string.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManEditor
{
    [TypeGuid("{88888888-46a5-460c-9315-d66e213f142b}")]
    public class RebrandedLibVersionSelectionControlProvider : IVersionSelectionControlProvider
    {
        // ----------------------------- interface IVersionSelectionControlProvider -----------------------------
        public UserControl GetControl()
        {
            // A fresh control is created on each call, never reused.
            return new RebrandedLibVersionSelectionControl();
        }

        public string ProviderName
        {
            get
            {
                return Strings.RebrandedLibraries;
            }
        }

        /// <summary>
        /// Holds the same value as the TypeGuid attribute on this class, so the two must be kept in
        /// step.
        /// </summary>
        internal static readonly Guid GUID = new Guid("{88888888-46a5-460c-9315-d66e213f142b}");
    }
}
