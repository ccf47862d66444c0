/*
 * Combines two filter controls, one on each tab, into a single user control. SetContext hands the
 * same host to both filters. The selection-changed and double-click events of either child are
 * re-raised from this control, so a subscriber handles one source whichever tab is active.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

#pragma warning disable 0618 // disable warnings caused by old IMetaObjectStub
namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    public partial class AvailableVisusControl : UserControl
    {
        #region fields & ctor & methods
        public AvailableVisusControl()
        {
            InitializeComponent();
        }

        public void SetContext(IVisuSelectionHost host)
        {
            _byVisu.SetContext(host);
            _byTypeInstance.SetContext(host);
        }
        #endregion
        #region properties
        [Browsable(false)]
        public FilterControlBase ActiveFilterControl
        {
            get
            {
                // Each tab page holds its filter control as its only child, so the first control
                // of the selected page is the active filter.
                return (FilterControlBase) (_tab.TabPages[_tab.SelectedIndex].Controls[0]);
            }
        }
        [Browsable(false)]
        public bool SelectByVisuName
        {
            get
            {
                // Index 0 is the visu tab because it is added to the tab control first.
                return _tab.SelectedIndex == 0;
            }
            set
            {
                _tab.SelectedIndex = value ? 0 : 1;
            }
        }
        #endregion
        #region events
        /// <summary>
        /// Both child filters are wired to this handler, and it re-raises with this control as
        /// sender, so subscribers never see which child fired.
        /// </summary>
        void OnContentDoubleClick(object sender, EventArgs e)
        {
            if (ContentDoubleClick != null)
            {
                ContentDoubleClick(this, e);
            }
        }
        public event EventHandler ContentDoubleClick;

        void OnContentSelectionChanged(object sender, EventArgs e)
        {
            if (ContentSelectionChanged != null)
            {
                ContentSelectionChanged(this, e);
            }
        }
        public event EventHandler ContentSelectionChanged;
        #endregion
    }
}
#pragma warning restore
