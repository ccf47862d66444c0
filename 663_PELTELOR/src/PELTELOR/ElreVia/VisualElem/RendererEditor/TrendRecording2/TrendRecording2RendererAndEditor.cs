/*
 * Renders and edits trend recording properties of a visual element in a property view. The
 * renderer draws a fixed icon followed by the value text, cut with an ellipsis to fit the cell. On
 * each BeginEdit the editor reads the element's configured Application and DataSource attributes
 * and then offers a drop-down. Without a DataSource it lists the trend recording objects under the
 * single trend recording manager of the owning application; with both attributes set it lists the
 * trend recordings that the named data source last reported for that application. AcceptEdit turns
 * the chosen item back into a name string, and each factory hands out one shared instance for
 * every guid.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.TrendRecording2
{

    internal sealed class TrendRecording2Renderer : IPropertyViewRenderer
    {
        Icon _icon;

        internal TrendRecording2Renderer(Icon icon)
        {
            _icon = icon;
        }

        /// <summary>
        /// Draws nothing when the value is null or its text is empty. The icon sits one pixel in
        /// from the top-left corner at its own size, and the text starts two pixels to the right of
        /// it and two pixels below the cell top. For example, a 16-pixel icon in a 120-pixel cell
        /// leaves 102 pixels for text.
        /// </summary>
        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            if (null != nodeDescription.Value)
            {
                string stImageAndName = GetStringRepresentation(nodeDescription, nColumnIndex);
                if (false == String.IsNullOrEmpty(stImageAndName))
                {
                    Rectangle rcLayout = nodeDescription.Bounds;
                    Rectangle rcIcon = nodeDescription.Bounds;
                    rcIcon.X += 1;
                    rcIcon.Y += 1;
                    rcIcon.Width = _icon.Width;
                    rcIcon.Height = _icon.Height;
                    g.DrawIcon(_icon, rcIcon);

                    rcLayout.X += _icon.Width + 2;
                    rcLayout.Y += 2;
                    rcLayout.Width -= _icon.Width + 2;

                    // The text is shortened to the remaining width before it is drawn.
                    stImageAndName = GetTruncatedText(stImageAndName, rcLayout.Width, nodeDescription.Font);

                    g.DrawString(stImageAndName, nodeDescription.Font, new SolidBrush(nodeDescription.ForeColor), rcLayout);
                }
            }
        }//end DrawCell

        /// <summary>
        /// The whole cell is the editable area.
        /// </summary>
        public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds;
        }//end GetEditableArea

        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            // The preferred width is just the current cell width, so the renderer never asks for
            // more room.
            return nodeDescription.Bounds.Width;
        }//end GetPreferredWidth

        public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            // DrawCell relies on this: a null value becomes an empty string, anything else its
            // ToString text.
            if (null == nodeDescription.Value)
            {
                return String.Empty;
            }
            return nodeDescription.Value.ToString();
        }//end GetStringRepresentation

        internal string GetTruncatedText(string stText, int iColWidth, Font font) 
        {
            // Returns the text unchanged if it fits. Otherwise "..." is appended, and characters
            // just before it are removed one at a time, measuring after each removal, until the
            // text fits or none are left. For example, a too-wide "ABCDEF" becomes "ABCDE...",
            // then "ABCD...", and so on; if even "..." is too wide, "..." is returned.
            int iVisTextLength = TextRenderer.MeasureText(stText, font).Width;
            if (iVisTextLength > iColWidth) 
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(stText).Append("...");
                for(int i = stText.Length - 1; (iVisTextLength > iColWidth && i >= 0 ); i--) 
                {
                    sb.Remove(i,1);
                    stText = sb.ToString();
                    iVisTextLength = TextRenderer.MeasureText(stText, font).Width;
                }
            }
            return stText;
        }//end GetTruncatedText
    }//end class TrendRecording2Renderer

    internal sealed class TrendRecording2RendererFactory : IPropertyViewRendererFactory
    {
        /// <summary>
        /// The one renderer holds only the icon, so every guid gets the same instance.
        /// </summary>
        TrendRecording2Renderer _renderer;

        internal TrendRecording2RendererFactory(Icon icon)
        {
            _renderer = new TrendRecording2Renderer(icon);
        }

        #region IPropertyViewRendererFactory Members

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _renderer;
        }

        #endregion
    }

    internal sealed class TrendRecording2Editor : IPropertyViewEditor
    {
        private Icon _icon;

        private int _iProjectHandle;

        /// <summary>
        /// Guid of the application that owns the visualization, or Guid.Empty when none is found;
        /// the object list needs it.
        /// </summary>
        private Guid _gdApplication;

        /// <summary>
        /// Set from the description tree on each BeginEdit; null when the attribute is missing or
        /// ambiguous.
        /// </summary>
        private string _stDataSource;

        private string _stApplication;

        private GenericVisualElem _genericVisualElem;

        /// <summary>
        /// Taken from the element on each BeginEdit, so every edit sees the element's current
        /// configuration.
        /// </summary>
        private ITypeNodeTree _descriptionTree;

        internal TrendRecording2Editor(Icon icon, int iProjectHandle, Guid gdVisualization, GenericVisualElem genericVisualElem)
        {
            _iProjectHandle = iProjectHandle;
            _icon = icon;
            _genericVisualElem = genericVisualElem;

            // Application ermitteln, zu der das Visu-Element gehört
            _gdApplication = Guid.Empty;
            // Searches upward from the visualization for an owning application object.
            IMetaObjectStub metaObj = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, gdVisualization, typeof(IApplicationObject));
            if (metaObj != null)
            {
                _gdApplication = metaObj.ObjectGuid;
            }
        }//end constructor TrendRecording2Editor

        /// <summary>
        /// Gets the configured value.
        /// </summary>
        /// <param name="stAttribute">The attribut name.</param>
        private string GetConfiguredValue(string stAttribute)
        {
            string stConfiguredValue = null;

            // A value is returned only when exactly one node carries the attribute and that node
            // is a basic node holding a string. No match, several matches, another node type or a
            // non-string value all give null.
            ITypeNode[] attributeNodes = Utilities.FindTypeNodesByAttribute(_descriptionTree, stAttribute);
            if (attributeNodes != null && 1 == attributeNodes.Length)
            {
                IBasicTypeNode attributeNode = attributeNodes[0] as IBasicTypeNode;
                if (attributeNode != null)
                {
                    stConfiguredValue = attributeNode.Value as string;                        
                }
            }
            return stConfiguredValue;
        }//end GetConfiguredValue

        /// <summary>
        /// Beginn edit on TrendRecordingObject(ITrendRecordingObject2) 
        /// List of TrendRecordingObjects (ITrendRecordingObject2) will be open.
        /// </summary>
        /// <param name="nodeDescription">The node description</param>
        private Control BeginEditSelectTrendRecordingObject(IPropertyViewNodeDescription nodeDescription)
        {    
            // Lists the trend recording objects under the single trend recording manager below the
            // owning application. It returns null when there is no application, when the manager
            // count is not exactly one, or when the object list is null; an empty object list
            // still yields an empty drop-down.
            if (Guid.Empty != _gdApplication)
            {
                // Hole alle natürlichen Kinder der Application (Instanz von TrendRecording-Manager)
                List<IMetaObjectStub> listTrendRecordingManager =
                    APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(
                                                        _iProjectHandle,
                                                        typeof(ITrendRecordingManagerObject),
                                                        _gdApplication);

                // Hole die Instanz (einzige)
                if (listTrendRecordingManager != null && 1 == listTrendRecordingManager.Count)
                {
                    // Holen der Kinder vom TrendRecordingObject (ITrendRecordingObject2)
                    List<IMetaObjectStub> listTrendRecordingObjects =
                        APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(
                                                            _iProjectHandle,
                                                            typeof(ITrendRecordingObject2),
                                                            listTrendRecordingManager[0].ObjectGuid);

                    // Füllen der Liste
                    if (listTrendRecordingObjects != null)
                    {
                        // Each item shows the object's name with the shared icon and keeps the
                        // object stub as its tag, which AcceptEdit reads back.
                        IconComboBox iconComboBox = new IconComboBox();
                        iconComboBox.Bounds = nodeDescription.Bounds;
                        iconComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        object curValue = nodeDescription.Value;

                        int i = 0;
                        int iIndexCurrentItem = -1;
                        foreach (IMetaObjectStub metaObj in listTrendRecordingObjects)
                        {
                            // Preselects by comparing names with the current value; a non-string
                            // value never matches. If names repeat, the last match wins, and with
                            // no match nothing is selected.
                            if (metaObj.Name.Equals(curValue))
                            {
                                iIndexCurrentItem = i;
                            }
                            IconComboBoxItem item = new IconComboBoxItem(metaObj.Name, _icon, metaObj);
                            iconComboBox.Items.Add(item);
                            ++i;
                        }

                        if (0 <= iIndexCurrentItem)
                        {
                            iconComboBox.SelectedIndex = iIndexCurrentItem;
                        }

                        // The Tag keeps the value from before editing; AcceptEdit uses it both for
                        // its acceptance test and as its fallback.
                        iconComboBox.Tag = curValue;

                        return iconComboBox;
                    }
                }
            }//end if
            return null;
        }//end BeginEditSelectTrendRecordingObject

        /// <summary>
        /// Beginn edit on TrendRecordings(TrendRecording2.ITrendRecording2) 
        /// List of TrendRecordings(TrendRecording2.ITrendRecording2) will be open.
        /// </summary>
        /// <param name="nodeDescription">The node description</param>
        private Control BeginEditSelectTrendRecordingManagerInfo(IPropertyViewNodeDescription nodeDescription)
        {
            // Returns null when there are no data source objects, none has the configured
            // DataSource name, or that object has no stored browse result.
            IDataSourceObject dataSourceObj = null;

            // 1. Hole alle DataSourceObjects
            List<IObject> listObject = APEnvironment.ObjectMgrUtilities.GetAllObjects(_iProjectHandle, typeof(PELTELOR.ElreVia.DataSourcesObject.IDataSourceObject));
            if (listObject != null && 0 < listObject.Count)
            {
                // 2. Finde das DataSourceObject, was vom TrendRecordingObject(ITrendRecordingObject2) über das DataSource-Property referenziert wird. 
                bool bDataSourceObjectFound = false;
                int i = 0;
                // The first data source object whose name equals _stDataSource exactly, including
                // case, is used.
                while (false == bDataSourceObjectFound && i < listObject.Count)
                {
                    if (listObject[i].MetaObject.Name.Equals(_stDataSource))
                    {
                        bDataSourceObjectFound = true;
                    }
                    else
                    {
                        i++;
                    }
                }// end while

                if (bDataSourceObjectFound)
                {
                    dataSourceObj = listObject[i] as IDataSourceObject;
                }//end if

                // 3. Hole den AdditionalBrowseInfo, wenn das DataSourceObject gefunden wurde.
                if (dataSourceObj != null)
                {
                    // Reads the browse result that the data source object last stored.
                    IEnumerable<IAdditionalBrowseInfo> enumAdditionalBrowseInfo = dataSourceObj.LastAdditionalBrowseInfoResult;
                    if (enumAdditionalBrowseInfo != null)
                    {
                        // 3.1 Finden des richtigen TrendRecordingManager vom richtigen Applikation.
                        List<ITrendRecordingInfo> listTrendRecordings = null;
                        // The first manager info whose Application equals the configured
                        // application, including case, supplies the recordings; any later ones are
                        // ignored.
                        foreach (IAdditionalBrowseInfo additionalBrowseInfo in enumAdditionalBrowseInfo)
                        {
                            if (additionalBrowseInfo is ITrendRecordingManagerInfo)
                            {
                                ITrendRecordingManagerInfo trendRecordingManagerInfo = additionalBrowseInfo as ITrendRecordingManagerInfo;
                                if (_stApplication.Equals(trendRecordingManagerInfo.Application))
                                {
                                    listTrendRecordings = new List<ITrendRecordingInfo>();
                                    listTrendRecordings.AddRange(trendRecordingManagerInfo.GetTrendRecordings());
                                    break;
                                }
                            }
                        }//end foreach

                        // 4. Einlesen der Datenliste für das DropDown.
                        IconComboBox iconComboBox = new IconComboBox();
                        iconComboBox.Bounds = nodeDescription.Bounds;
                        iconComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        object curValue = nodeDescription.Value;

                        int iIndexCurrentItem = -1;
                        // With no matching manager, the drop-down holds one preselected empty
                        // entry whose tag is an empty string, so AcceptEdit returns an empty name.
                        if (listTrendRecordings == null)
                        {
                            IconComboBoxItem item = new IconComboBoxItem(String.Empty, null, String.Empty);
                            iconComboBox.Items.Add(item);
                            iIndexCurrentItem = 0;
                        }
                        else
                        {
                            i = 0;
                            foreach (ITrendRecordingInfo trendRecording in listTrendRecordings)
                            {
                                // Names are matched against the current value as in the object
                                // list, and the recording info becomes the item's tag.
                                if (trendRecording.Name.Equals(curValue))
                                {
                                    iIndexCurrentItem = i;
                                }
                                IconComboBoxItem item = new IconComboBoxItem(trendRecording.Name, _icon, trendRecording);
                                iconComboBox.Items.Add(item);
                                ++i;
                            }
                        }//end else

                        if (0 <= iIndexCurrentItem)
                        {
                            iconComboBox.SelectedIndex = iIndexCurrentItem;
                        }

                        iconComboBox.Tag = curValue;

                        return iconComboBox;
                    }// end if
                }//end if(dataSourceObj != null)
            }//end if(listObject != null && 0 < listObject.Count)
            return null;
        }//end BeginEditSelectTrendRecordingManagerInfo

        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            Control control = null;

            // The tree and both attributes are re-read here, so the shared editor instance always
            // works from the element's current settings.
            _descriptionTree = _genericVisualElem.DescriptionTree;
            
            _stApplication = GetConfiguredValue("Application");
            _stDataSource = GetConfiguredValue("DataSource");

            // Wenn DataSource nicht gesetzt ist, dann lies die Liste der verfügbaren TrendRecording2.ITrendRecordingObject2 aus.
            if (String.IsNullOrEmpty(_stDataSource))
            {
                // No DataSource is configured, so trend recording objects are listed.
                control = BeginEditSelectTrendRecordingObject(nodeDescription);
            }
            //Wenn es zwei Properties gibt (Application und DataSource) dann lies die Liste der verfügbaren TrendRecording2.ITrendRecording2 aus.
            else if(false == String.IsNullOrEmpty(_stDataSource) && false == String.IsNullOrEmpty(_stApplication))
            {
                 // Both attributes are set, so trend recordings are listed. With a DataSource but
                 // no Application, neither branch runs and null is returned.
                 control = BeginEditSelectTrendRecordingManagerInfo(nodeDescription);
            }
            return control;
        }
        #region IPropertyViewEditor Members

        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            // The old value has to be a string or null for the selection to be accepted. Otherwise the old
            // Tag is returned and the cell keeps its value.
            string stOldValue = control.Tag as string;
            IconComboBox iconComboBox = control as IconComboBox;

            // Besides the old-value test, the control must be an IconComboBox whose selected item
            // is an IconComboBoxItem.
            if ((null != stOldValue || null == control.Tag) && null != iconComboBox && iconComboBox.SelectedItem is IconComboBoxItem)
            {
                // 1. Holen der Instance vom TrendRecordingObject (ITrendRecordingObject2).
                IconComboBoxItem item = iconComboBox.SelectedItem as IconComboBoxItem;
                // Tags are tried in the order the two list builders set them: object stub, then
                // recording info, then the empty-string tag. Any other tag yields null.
                IMetaObjectStub metaObj = item.Tag as IMetaObjectStub;
                if (metaObj != null)
                {
                    return metaObj.Name;
                }

                // 2. Holen der Instance vom TrendRecording (TrendRecording2.ITrendRecording2).
                ITrendRecordingInfo trendRecordingInfo = item.Tag as ITrendRecordingInfo;
                if (trendRecordingInfo != null)
                {
                    return trendRecordingInfo.Name;
                }

                // 3. Wenn die DataSource-Referenz nicht existiert. (diese ist optional)
                string stEmptyDataSource = item.Tag as string;
                if (stEmptyDataSource != null)
                {
                    return stEmptyDataSource;
                }

                return item.Tag as string;
            }
            return control.Tag;
        }

        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            // Returning true lets editing open on a single click.
            return true;
        }
        #endregion
    }//end class TrendRecording2Editor

    internal sealed class TrendRecording2EditorFactory : IPropertyViewEditorFactory
    {
        /// <summary>
        /// One editor is built at construction and returned for every guid, so its fields are
        /// shared by all cells this factory serves.
        /// </summary>
        TrendRecording2Editor _editor;

        internal TrendRecording2EditorFactory(Icon icon, int iProjectHandle, Guid gdVisualization, GenericVisualElem genericVisualElem)
        {
            _editor = new TrendRecording2Editor(icon, iProjectHandle, gdVisualization, genericVisualElem);
        }

        #region IPropertyViewEditorFactory Members

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;
        }

        #endregion
    }//end class TrendRecording2EditorFactory
}//end namespace PELTELOR.ElreVia.VisualElem.RendererEditor.TrendRecording2
