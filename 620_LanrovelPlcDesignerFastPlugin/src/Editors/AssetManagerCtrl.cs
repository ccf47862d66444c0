using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.Fast.Plugin.Properties;
using Lanrovel.PlcDesigner.Common;
using System.Drawing;
using Lanrovel.PlcDesigner.Common.Gui;

namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    /// <summary>
    /// Control used for Asset Manager tab page
    /// </summary>
    public partial class AssetManagerCtrl : UserControl, IEditorPage, IEditorPageAppearance, ILemEitor
    {
        /// <summary>
        /// Id of the host parameter that holds the asset manager setting; the same id is read when
        /// the page opens and written on commit.
        /// </summary>
        private const long AssetManagerSourceParameterId = 2147491840L;

        private IConnectorEditor editor;
        /// <summary>
        /// Holds "0" or "1" as set by the combo box handler, and is the value written by Save.
        /// </summary>
        private string assetManagerValue;

        /// <summary>
        /// Load using connector editor
        /// </summary>
        /// <param name="editor">A connector editor</param>
        public AssetManagerCtrl(IConnectorEditor editor)
        {
            this.editor = editor;
            InitializeComponent();
        }

        /// <summary>
        /// Control of this page
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Icon for editor page
        /// </summary>
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Name of page to display
        /// </summary>
        public string PageName
        {
            get
            {
                return Resources.TabPageAssetMngrTitle;
            }
        }

        /// <summary>
        /// Identifier for editor page
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return "AssetManagerTabPage";
            }
        }

        /// <summary>
        /// Overrides handle created 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            try
            {
                // Setting SelectedIndex here raises SelectedValueChanged, so assetManagerValue and
                // the LED also follow the stored parameter. The finally block runs the base
                // handler even if reading the parameter throws.
                this.GetComboBoxValue();
            }
            finally
            {
                base.OnHandleCreated(e);
            }
        }
        /// <summary>
        /// Overrides handle destroyed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Get Value from Parameters and  set the Combo box in the Asset Manager tab page with it
        /// </summary>
        private void GetComboBoxValue()
        {
            // get the connector
            IConnector connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);

            // get the parameter
            IDataElement asstManagerParam = (IDataElement)connector.HostParameterSet.GetParameter(AssetManagerSourceParameterId);

            // Only "0" maps to inactive; any other stored value shows as active. Index 0 and 1
            // follow the item order set in the designer.
            if (asstManagerParam.Value == "0")
            {
                this.cbAssetManager.SelectedIndex = 0;
                this.ledControl1.LedColor = LedControl.LedColorStyle.Red;
            }
            else
            {
                this.cbAssetManager.SelectedIndex = 1;
                this.ledControl1.LedColor = LedControl.LedColorStyle.Green;
            }
        }

        /// <summary>
        /// Change the color of LED according to the selected value in the combobox 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbAssetManager_SelectedValueChanged(object sender, EventArgs e)
        {
            // Both the item text and the index must match; otherwise neither the value nor the LED
            // changes.
            if (this.cbAssetManager.Text == "Inactive [False]" && this.cbAssetManager.SelectedIndex == 0)
            {
                this.assetManagerValue = "0";
                this.ledControl1.LedColor = LedControl.LedColorStyle.Red;
            }
            else if (this.cbAssetManager.Text == "Active [True]" && this.cbAssetManager.SelectedIndex == 1)
            {
                this.assetManagerValue = "1";
                this.ledControl1.LedColor = LedControl.LedColorStyle.Green;
            }

            IConnector connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true);
        }

        /// <summary>
        /// Save the Asset Manager value
        /// </summary>
        /// <param name="bCommit"></param>
        public void Save(Boolean bCommit)
        {
            // Only a committing save writes the parameter.
            if (!bCommit)
                return;

            IConnector connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true);

            // Without a connector, device object or meta object, nothing is written.
            if (connector?.GetDeviceObject()?.MetaObject == null)
                return;

            IParameter assetMngr = connector.HostParameterSet.GetParameter(AssetManagerSourceParameterId);
            // Nothing is written while the object guid is empty.
            if (connector.GetDeviceObject().MetaObject.ObjectGuid == Guid.Empty)
                return;
            
            try
            {
                // Any exception from the assignment is swallowed, so Save always returns normally.
                assetMngr.Value = this.assetManagerValue;
            }
            catch
            {
            }

        }

    }
}
