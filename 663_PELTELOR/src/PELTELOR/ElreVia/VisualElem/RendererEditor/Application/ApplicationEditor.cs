/*
 * Provides a drop-down editor for picking one application of a named data source in a property
 * view. BeginEdit looks up the data source by name among the project's data source objects and
 * keeps it in a field. It then fills an icon combo box with that data source's applications,
 * optionally thinned out by a filter. AcceptEdit reads the chosen item back, hands the data source
 * found by the last BeginEdit and the new name to the post processor, and returns the name.
 * BeginEdit must therefore run on the same instance before AcceptEdit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing;


namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
  internal sealed class ApplicationEditor : IPropertyViewEditor
  {
    // ----- fields --------------------------------------------------------

    private System.Drawing.Icon _icon;
    private int _iProjectHandle;
    private string _stDataSource;
    private IApplicationFilter _applicationFilter;
    private IAcceptEditPostProcessor _acceptEditPostProcessor;
    /// <summary>
    /// Set by each BeginEdit and read by AcceptEdit. It stays null when no data source has the
    /// configured name, and the combo box then opens empty.
    /// </summary>
    private IDataSourceObject _dataSourceWithApplications;


    // ----- constructors -------------------------------------------------

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="stDataSource">Name of the data source</param>
    /// <param name="acceptEditPostProcessor">Post processor when a value has been accepted.</param>
    internal ApplicationEditor(System.Drawing.Icon icon, int iProjectHandle, string stDataSource,IAcceptEditPostProcessor acceptEditPostProcessor,IApplicationFilter applicationFilter)
    {
      this._iProjectHandle = iProjectHandle;
      this._icon = icon;
      this._stDataSource = stDataSource;
      this._acceptEditPostProcessor = acceptEditPostProcessor;
      this._applicationFilter = applicationFilter;
    }


    // ----- IPropertyViewEditor interface ---------------------------------

    public System.Windows.Forms.Control BeginEdit(IPropertyViewNodeDescription nodeDescription, 
      int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {

      List<string> lstApps = new List<String>();

      _dataSourceWithApplications = null;
      List<IObject> lstDatasources = APEnvironment.ObjectMgrUtilities.GetAllObjects(_iProjectHandle, typeof(IDataSourceObject));
      if (lstDatasources != null && 0 < lstDatasources.Count)
      {
        // Find the desired data source
        bool bFound = false;
        int index = 0;
        // Linear search by exact, case-sensitive name. The first match wins, and index is left on
        // it so it can be read below.
        while (!bFound && index < lstDatasources.Count)
        {
          if (lstDatasources[index].MetaObject.Name.Equals(this._stDataSource))
          {
            bFound = true;
          }
          else
          {
            index++;
          }
        }

        if (bFound)
        {
          this._dataSourceWithApplications = lstDatasources[index] as IDataSourceObject;
        }
      }
      if (this._dataSourceWithApplications != null)
      {
        lstApps.AddRange(this._dataSourceWithApplications.Applications);
      }

      ElreVia.Controls.Controls.IconComboBox comboBox = new ElreVia.Controls.Controls.IconComboBox();
      comboBox.Bounds = nodeDescription.Bounds;
      comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

      object value = nodeDescription.Value;

      int iItem = 0;
      int iIndex = -1;

      foreach (string stApplication in lstApps)
      {
        // Only a string equal to the current value matches, so a value of any other type never
        // preselects an entry.
        if (stApplication.Equals(value))
        {
          iIndex = iItem;
        }

        bool bAdd = true;
        // Without a filter, every application of the data source is listed.
        if (_applicationFilter != null)
        {
          bAdd = _applicationFilter.IsRevelantApplication(stApplication, _dataSourceWithApplications);
        }

        if (bAdd)
        {
          // An empty application name is shown without an icon.
          ElreVia.Controls.Controls.IconComboBoxItem item = new ElreVia.Controls.Controls.IconComboBoxItem(
          stApplication, System.String.IsNullOrEmpty(stApplication) ? null : this._icon, stApplication);

          comboBox.Items.Add(item);
          iItem++;
        }
      }
      // When nothing matched, the combo box opens with no selection.
      if (0 <= iIndex)
      {
        comboBox.SelectedIndex = iIndex;
      }

      // The original value is kept in the Tag so that AcceptEdit can fall back to it.
      comboBox.Tag = value;

      return comboBox;
    }


    public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
    {
       string stApplicationOld = control.Tag as string ;
      
      ElreVia.Controls.Controls.IconComboBox comboBox = control as ElreVia.Controls.Controls.IconComboBox;

      // The edit is taken only when the original value was a string and an icon item is selected.
      // Otherwise the original value comes back unchanged, for example null when the property
      // started out null.
      if ((stApplicationOld != null) && (comboBox != null) && 
        (comboBox.SelectedItem is ElreVia.Controls.Controls.IconComboBoxItem))
      {
        string stApplicationNew = (comboBox.SelectedItem as ElreVia.Controls.Controls.IconComboBoxItem).Tag as string;

        // The post processor receives the data source looked up by the most recent BeginEdit
        // together with the newly chosen name.
        if (_acceptEditPostProcessor != null)
        {
          // Ask for post processing.
          _acceptEditPostProcessor.PostProcess(_dataSourceWithApplications, stApplicationNew);
        }

        return stApplicationNew;
      }
      return control.Tag;
    }

    public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
    {
      return true;
    }
  }
}
