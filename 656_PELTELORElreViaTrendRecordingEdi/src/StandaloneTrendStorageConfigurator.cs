/*
 * Opens the trend storage configuration dialog for a trend recording object that was passed in
 * earlier through Initialize. Initialize keeps the object only if it is an ITrendRecordingObject3,
 * and GetTrendStorageObject returns exactly what was kept. OpenTrendStorageDialog depends on
 * Initialize having stored an object. Without one, it asserts in debug builds and returns without
 * showing anything.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TrendRecordingEditors.TrendStorage;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TrendRecordingEditors
{
    /// <summary>
    /// TraceManager implementation of ITrendStorageConfigurator.
    /// </summary>
    [TypeGuid("{B6A246FF-EA70-4361-80F0-F4ED65C5A4C3}")]
    public sealed class StandaloneTrendStorageConfigurator : ITrendStorageConfigurator3
    {
        private ITrendRecordingObject3 _trendRecordingObject;

        /// <summary>
        /// Opens dialog for the trend storage.
        /// </summary>
        /// <param name="owner">Parent window for the dialog.</param>
        public void OpenTrendStorageDialog(IWin32Window owner)
        {
            if (_trendRecordingObject == null)
            {
                System.Diagnostics.Debug.Assert(false, "ITrendStorageConfigurator2.OpenTrendStorageDialog called before ITrendStorageConfigurator2.Initialize");
                return;
            }

            using (var dialog = new TrendStorageConfigDialog(_trendRecordingObject))
            {
                // The fixed GUID keys the saved window state, so the restore before showing and
                // the store after closing use the same entry. State is stored only when the dialog
                // ends with OK.
                Guid idDialog = new Guid("{C90C1785-8025-41C0-B779-F8143E237B26}");
                Form form = dialog;
                DialogHelper.RestoreStateWithPosition(form, idDialog);
                if (DialogResult.OK == dialog.ShowDialog(owner))
                {
                    DialogHelper.StoreState(form, idDialog);
                }
            }
        }

        /// <summary>
        /// Sets the TraceMgr object.
        /// </summary>
        /// <param name="obj">Must be TraceMgrObject.</param>
        public void Initialize(IObject obj)
        {
            // Any other object type, or null, leaves the field null. A later
            // OpenTrendStorageDialog then returns early.
            _trendRecordingObject = obj as ITrendRecordingObject3;
        }

        /// <summary>
        /// Returns the TraceMgrObject.
        /// </summary>
        /// <returns>IObject (TraceMgrObject).</returns>
        public IObject GetTrendStorageObject()
        {
            return _trendRecordingObject;
        }
    }
}
