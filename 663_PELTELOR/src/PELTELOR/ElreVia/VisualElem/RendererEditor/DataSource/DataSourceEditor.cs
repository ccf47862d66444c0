/*
 * Provides the drop-down editor for a data-source property cell. BeginEdit collects the data
 * sources that sit under the single application owning the edited object and whose provider
 * supports a configured feature. It offers them in an icon combo box, after a fixed first entry
 * for the local application. AcceptEdit turns the chosen entry back into stored text and hands the
 * chosen data source, or the owning application stub, to an optional post-processor. The original
 * cell value travels from BeginEdit to AcceptEdit in the combo box's Tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.DataSource
{
    internal sealed class DataSourceEditor : IPropertyViewEditor
    {
        /// <summary>
        /// Icon for data-source entries, given by the caller, and icon for the local application
        /// entry, loaded from resources.
        /// </summary>
        private Icon _iconDataSource, _iconAplication;
        /// <summary>
        /// Project handle and object guid used in each edit to look up the owning application and
        /// its data sources.
        /// </summary>
        private int _iProjectHandle;
        private Guid _owningObjectGuid;
        /// <summary>
        /// Feature a data source's provider must support to be listed; when it equals
        /// EFeatures.None, BeginEdit lists no data sources, only the local application entry.
        /// </summary>
        private EFeatures _eRequiredFeature;
        private GenericVisualElem _genericVisualElem;
        /// <summary>
        /// May be null, in which case AcceptEdit skips post-processing.
        /// </summary>
        private IAcceptEditPostProcessor _acceptEditPostProcessor;

        internal DataSourceEditor(Icon icon, int iProjectHandle, Guid owningObjectGuid, string stRequiredFeature, GenericVisualElem genericVisualElem, IAcceptEditPostProcessor acceptEditPostProcessor)
        {
            _iProjectHandle = iProjectHandle;
            _owningObjectGuid = owningObjectGuid;
            _iconDataSource = icon;
            _iconAplication = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ApplicationSmall.ico");
            // Default that stays in place when the parse below fails.
            _eRequiredFeature = 0;
            _genericVisualElem = genericVisualElem;
            _acceptEditPostProcessor = acceptEditPostProcessor;
            try
            {
                // Enum.Parse throws on a null, empty or unknown name; the empty catch keeps the
                // zero default instead of failing construction.
                _eRequiredFeature = (EFeatures)Enum.Parse(typeof(EFeatures), stRequiredFeature);
            }
            catch { }
        }

        #region IPropertyViewEditor Members

        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            List<IDataSourceObject> dataSources = new List<IDataSourceObject>();
            // Without a required feature nothing is collected, so the combo box holds only the
            // local application entry.
            if (EFeatures.None != _eRequiredFeature)
            {
                // get the required application
                List<IMetaObjectStub> applications = ((IObjectManagerUtilities2)APEnvironment.ObjectMgrUtilities).FindOwningObjects(_iProjectHandle, _owningObjectGuid, typeof(IApplicationObject));
                // get the data source meta object stub
                if (null != applications && 1 == applications.Count)
                {
                    // Runs only when exactly one owning application is found, and then expects
                    // exactly one data-sources container below it; zero or several of either leave
                    // the list empty.
                    List<IMetaObjectStub> datasources = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllMetaObjectStubs(_iProjectHandle, typeof(IDataSourcesObject), applications[0].ObjectGuid);
                    // get the data source object
                    if (null != datasources && 1 == datasources.Count)
                    {
                        IObject[] dsSources = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllObjects(_iProjectHandle, typeof(IDataSourceObject), datasources[0].ObjectGuid).ToArray();
                        foreach (IObject item in dsSources)
                        {
                            IDataSourceObject obj = item as IDataSourceObject;
                            // Keeps only data sources whose provider settings support the required
                            // feature; the cast assumes every returned object is an
                            // IDataSourceObject.
                            if (obj.ProviderSettings.SupportsFeature(_eRequiredFeature))
                            {
                                dataSources.Add(obj);
                            }
                        }
                    }
                }
            }
            IconComboBox comboBox = new IconComboBox();
            comboBox.Bounds = nodeDescription.Bounds;
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            // List.Sort with the default comparer fixes the display order and requires the data
            // source objects to be comparable.
            dataSources.Sort();
            object value = nodeDescription.Value;
            // Index 0 is the local application entry added below, so data source entries start at
            // index 1.
            int i = 1;
            int iSelIndex = -1;
            // The local application entry carries string.Empty as its tag, which AcceptEdit
            // recognises by its string type.
            comboBox.Items.Add(new IconComboBoxItem(Strings.LocalApplication_Text, _iconAplication, string.Empty));
            foreach (IDataSourceObject item in dataSources)
            {
                string tag = item.MetaObject.Name;
                // Matches only when the cell value is a string equal to the name; with duplicate
                // names the last match wins.
                if (tag.Equals(value))
                {
                    iSelIndex = i;
                }
                IconComboBoxItem comboBoxItem = new IconComboBoxItem(tag, _iconDataSource, item);
                comboBox.Items.Add(comboBoxItem);
                i++;
            }
            // With no match this code sets no index, so no entry is preselected.
            if (0 <= iSelIndex)
            {
                comboBox.SelectedIndex = iSelIndex;
            }

            // AcceptEdit reads this back as the old text; a non-string value makes AcceptEdit
            // return this Tag unchanged.
            comboBox.Tag = value;

            return comboBox;
        }

        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            string oldText = control.Tag as string;
            IconComboBox comboBox = control as IconComboBox;
            object selectionPrerequisites = null;
            // If any check fails, for example nothing is selected, the original value is returned
            // unchanged at the end.
            if (null != oldText && null != comboBox && comboBox.SelectedItem is IconComboBoxItem)
            {
                IconComboBoxItem iconItem = comboBox.SelectedItem as IconComboBoxItem;
                string stApplication = GetApplication();
                string newText = string.Empty;
                // A data source entry yields its name, and the object itself is passed on as the
                // selection.
                if (iconItem.Tag is IDataSourceObject)
                {
                    IDataSourceObject datasource = (IDataSourceObject)iconItem.Tag;
                    newText = datasource.MetaObject.Name;
                    selectionPrerequisites = datasource;
                }
                else if (iconItem.Tag is string)
                {
                    // The local application entry yields its string tag; the selection is the
                    // owning application's stub, or null unless exactly one owning application is
                    // found.
                    newText = (string)iconItem.Tag;
                    IMetaObjectStub mos = null;
                    List<IMetaObjectStub> applications = ((IObjectManagerUtilities2)APEnvironment.ObjectMgrUtilities).FindOwningObjects(_iProjectHandle, _owningObjectGuid, typeof(IApplicationObject));
                    if (null != applications && 1 == applications.Count)
                    {
                        mos = applications[0];
                    }
                    selectionPrerequisites = mos;
                }
                if (null != _acceptEditPostProcessor)
                {
                    // The first argument is always null; the post-processor gets the selection
                    // (data source, application stub or null) as its second argument.
                    _acceptEditPostProcessor.PostProcess(null, selectionPrerequisites);
                }

                return newText;
            }
            return control.Tag;
        }

        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Returns the m_sApplication member's value as text, or null when the member is missing,
        /// has no value or holds a non-string.
        /// </summary>
        private string GetApplication()
        {
            string stApplication = null;

            IVisualElemMember vem = _genericVisualElem.GetVisualElemMember("m_sApplication");
            if (null != vem && null != vem.Value)
            {
                stApplication = vem.Value as string;
            }
            return stApplication;
        }

        private void SetApplication(string stApplication)
        {
            IVisualElemMember vem = _genericVisualElem.GetVisualElemMember("m_sApplication", true, stApplication);
            if (null != vem)
            {
                vem.Value = stApplication;
            }
        }
    }
}
