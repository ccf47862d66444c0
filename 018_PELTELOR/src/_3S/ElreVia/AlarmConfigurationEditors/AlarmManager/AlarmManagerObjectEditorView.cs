/*
 * Shows an alarm manager object in two tabs, alarm instances and settings, and passes each editor
 * call to the page behind the selected tab, found through that tab's Tag. SetObject stores the
 * project handle and object GUID. The control keeps a single meta object for them and hands it out
 * through GetObjectToRead and GetObjectToModify. The cached object can be read-only or modifiable.
 * Save writes back a modifiable object and empties the cache, and Reload drops or refetches the
 * object and then reloads every page.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.AlarmManagerEditorView;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager
{
    // Edit settings of the alarm manager
    // and the alarm instances.
    public partial class AlarmManagerObjectEditorView : UserControl, IEditorView, IEditor
    {
        public AlarmManagerObjectEditorView()
        {
            // The pages are built before InitializeComponent because they only need this.
            // AddEditorTabPage must run after it, since it uses _tabControl and _iconImages. The
            // order of the two calls sets the tab indices: instances at 0 and settings at 1, as
            // INSTANCES_PAGE_IDX and SETTINGS_PAGE_IDX expect.
            _alarmInstancesEditorPage = new AlarmManagerInstancesEditorPage(this);
            _alarmSettingsEditorPage = new AlarmManagerSettingsEditorPage(this);
            InitializeComponent();
            AddEditorTabPage(_alarmInstancesEditorPage);
            AddEditorTabPage(_alarmSettingsEditorPage);
        }

        /// <summary>
        /// Wraps the page's control in a new TabPage so it fills the tab. Tag holds the page
        /// itself, which lets SelectedEditorPageIf map the selected tab back to its page.
        /// </summary>
        private void AddEditorTabPage(IAlarmManagerObjectEditorViewListener page)
        {
            Debug.Assert(page != null);
            var pageControl = new TabPage {Text = page.PageName};
            page.Control.Dock = DockStyle.Fill;
            pageControl.Controls.Add(page.Control);
            if (page.Icon != null)
            {
                // The count is read before Add, so it is the index of the appended image. For
                // example, with one image already in the list, the new icon gets index 1.
                var iIcon = _iconImages.Images.Count;
                _iconImages.Images.Add(page.Icon);
                pageControl.ImageIndex = iIcon;
            }
            pageControl.Tag = page;
            _tabControl.TabPages.Add(pageControl);
        }


        private readonly AlarmManagerInstancesEditorPage _alarmInstancesEditorPage;

        private readonly AlarmManagerSettingsEditorPage _alarmSettingsEditorPage;

        #region IEditorView Members

        public IEditor Editor => this;

        public Control Control => this;

        public Control[] Panes => new Control[0];

        /// <summary>
        /// Caption and Description ask the object manager on every call using the stored handle and
        /// GUID, so they depend on SetObject having been called.
        /// </summary>
        public string Caption => APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;

        public string Description => APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid);

        public System.Drawing.Icon SmallIcon => AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmConfigurationSmall");


        public System.Drawing.Icon LargeIcon => SmallIcon;

        public DockingPosition DefaultDockingPosition => DockingPosition.Document;


        public DockingPosition PossibleDockingPositions => DockingPosition.Document;


        /// <summary>
        /// Only the page in the selected tab is asked. This returns false when no tab is selected
        /// or its Tag is not a listener.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            var page = SelectedEditorPageIf;
            return page != null && page.CanExecuteStandardCommand(commandGuid);
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            // nothing to do, this editor has no positions
            return 0;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            var page = SelectedEditorPageIf;
            if (page != null)
            {
                page.ExecuteStandardCommand(commandGuid);
            }
        }

        /// <summary>
        /// With no page to ask, the selection is reported as position 0 and length 0.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            var page = SelectedEditorPageIf;
            if (page != null)
            {
                page.GetSelection(out nPosition, out nLength);
            }
            else
            {
                nPosition = 0;
                nLength = 0;
            }
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
            // nothing to do, this editor has no mark
        }

        public void Select(long nPosition, int nLength)
        {
            // The tab is switched first, so the page that gets Select is the one matching the
            // position.
            HighlightSelectedPage((EditorPosition) nPosition);
            var page = SelectedEditorPageIf;
            if (page != null)
            {
                page.Select(nPosition, nLength);
            }
        }

        /// <summary>
        /// Two settings positions map straight to a tab, and note that the alarm presentation
        /// position goes to the instances tab. Any other position is split by the position
        /// calculator. An alarm instance subelement selects the instances tab, an instance reaction
        /// selects the settings tab, and anything else falls back to the instances tab.
        /// </summary>
        private void HighlightSelectedPage(EditorPosition position)
        {
            if (position == EditorPosition.ALARMMANAGER_SETTINGS_ALARMPRESENTATION)
            {
                _tabControl.SelectedIndex = INSTANCES_PAGE_IDX;
                return;
            }
            if (position == EditorPosition.ALARMMANAGER_SETTINGS_GLOBALREACTIONS)
            {
                _tabControl.SelectedIndex = SETTINGS_PAGE_IDX;
                return;
            }

            EmbeddedSubelement subelement;
            int nRow;
            byte nColumn;
            ((IEditorPositionCalculator)APEnvironment.EditorPositionCalculator).DetermineEditorPosition(position, out subelement,
                out nRow, out nColumn);
            
            if (subelement == EmbeddedSubelement.EMBEDDEDSUBELEMENT_ALARMINSTANCE)
            {
                _tabControl.SelectedIndex = INSTANCES_PAGE_IDX;
            }
            else if (subelement == EmbeddedSubelement.EMBEDDEDSUBELEMENT_ALARMINSTANCE_REACTION)
            {
                _tabControl.SelectedIndex = SETTINGS_PAGE_IDX;
            }
            else
            {
                _tabControl.SelectedIndex = INSTANCES_PAGE_IDX;
            }
        }
        public void UnmarkAll(object tag)
        {
            // nothing to do, this editor has no mark
        }

        public override int GetHashCode()
        {
            // Hash and equality both use only the project handle and object GUID, so two views of
            // the same object are equal and hash the same.
            return ProjectHandle.GetHashCode() ^ ObjectGuid.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var view = obj as AlarmManagerObjectEditorView;
            return view != null && ObjectGuid == view.ObjectGuid && ProjectHandle == view.ProjectHandle;
        }

        #endregion

        /// <summary>
        /// Returns null when no tab is selected or the tab's Tag is not a page listener.
        /// </summary>
        private IAlarmManagerObjectEditorViewListener SelectedEditorPageIf
        {

            get
            {
                if (_tabControl.SelectedTab != null)
                {
                    return _tabControl.SelectedTab.Tag as IAlarmManagerObjectEditorViewListener;
                }
                return null;
            }
        }

        #region IEditor Members

        public int ProjectHandle => _nProjectHandle;

        public Guid ObjectGuid => _objectGuid;

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Clearing the cache first makes GetObjectToRead fetch the new object instead of
            // returning the one cached for the old ids.
            _metaObject = null;
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            GetObjectToRead();
        }

        public void Reload()
        {
            // Reload is ignored while Save is running and while the instances controller is
            // executing edit actions.
            if (_bDuringSave)
            {
                return;
            }
            if (GetInstancesController != null && GetInstancesController.DuringExecuteEditActions)
            {
                return;
            }
            // A cached object is expected to be read-only here. It is only dropped, so the next
            // GetObjectToRead fetches it fresh. With nothing cached, it is read at once.
            if (_metaObject != null)
            {
                Debug.Assert(!_metaObject.IsToModify);
                _metaObject = null;
            }
            else
            {
                GetObjectToRead();
            }
            // Every page reloads, not just the selected one.
            foreach (var page in _tabControl.TabPages)
            {
                var p = (page as TabPage)?.Tag as IAlarmManagerObjectEditorViewListener;
                p?.Reload();
            }
        }

        public void Save(bool bCommit)
        {
            try
            {
                // The flag is reset in finally, so Reload works again even if SetObject throws.
                _bDuringSave = true;
                if (_metaObject != null)
                {
                    // Only a modifiable object is written. A read-only cached object stays cached.
                    if (_metaObject.IsToModify)
                    {
                        APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
                        // Emptying the cache after writing makes later reads fetch the stored
                        // state.
                        _metaObject = null;
                    }
                }
            }
            finally
            {
                _bDuringSave = false;
            }
        }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead()
        {
            // Whatever is cached is returned, even a modifiable object from GetObjectToModify.
            if (_metaObject == null)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            }
            return _metaObject;
        }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify()
        {
            try
            {
                // An already modifiable cached object is reused. Otherwise the cache is replaced
                // by a modifiable one.
                if (_metaObject != null && _metaObject.IsToModify)
                {
                    return _metaObject;
                }
                _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                return _metaObject;
            }
            catch
            {
                // no object to modify
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Reload reads this controller to see whether edit actions are in progress.
        /// </summary>
        internal AlarmManagerInstancesEditorController GetInstancesController => _alarmInstancesEditorPage.GetController;

        private int _nProjectHandle;
        private Guid _objectGuid;
        private IMetaObject _metaObject;
        /// <summary>
        /// Set only inside Save, so Reload can tell it is running.
        /// </summary>
        private bool _bDuringSave = false;

        private const int DEFAULT_PAGE_IDX = 0;
        /// <summary>
        /// These must match the order in which the constructor adds the pages.
        /// </summary>
        private const int INSTANCES_PAGE_IDX = 0;
        private const int SETTINGS_PAGE_IDX = 1;
    }
}
