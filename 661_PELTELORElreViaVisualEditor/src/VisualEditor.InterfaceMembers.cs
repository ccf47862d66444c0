/*
 * Implements the editor's host-facing interfaces on the visual editor control. CallFunction
 * decodes named XML requests and sends them to the expansion-persistence methods, which keep
 * expanded and topmost property-view nodes in option keys chosen by a Guid. VisualElemListNodes
 * builds a table of toolbox icons and then walks CurrentVisualElemList recursively through
 * CreateElemNode to build nodes; ChangeSelection maps the chosen nodes back to elements by Id.
 * Keys are passed to the online renderer only while it exists, and online help is gathered from
 * the installed element types of the current selection. The Check*Moving and Check*Position
 * helpers shrink or compute offsets so that moved elements stay inside a device-image or content
 * rectangle.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Media;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.VisualEditor
{
	public partial class VisualEditor :
		UserControl,
		IVisualEditor3,
		IVisualEditor2,
		IVisualEditor,
		IEditorView,
		IPropertyViewModelProvider4,
		IPropertyViewModelProvider3,
		IPropertyViewModelProvider2,
		IPropertyViewModelProvider,
		IHasOnlineMode2,
		IHasOnlineMode,
		IHasTagToolBoxItems,
		IHasToolBoxItems2,
		IHasToolBoxItems,
        IGenericInterfaceExtensionProvider,
        IKeyHandlingView,
		IVisualElemListProvider,
		IHasAssociatedOnlineHelpTopic2,
		IHasAssociatedOnlineHelpTopic,
		INotifyOnVisibilityChanged,
		PELTELOR.ElreVia.PropertyView.IPropertyViewModelProviderSaveWhenFocusedConditionally,
		IVisualEditorCopyPasteCounter,
       PELTELOR.ElreVia.PropertyView2.IPropertyView2Support
	{
		#region IGenericInterfaceExtensionProvider Members

		/// <summary>
		/// Each call returns a new document whose root is "Output", and any unknown function name
		/// gets that empty root back. Get requests read the Guid from a child "Value", while Set
		/// requests read it from "PersistenceGuid" along with "ExpandedNodes" or "TopmostNode". A
		/// missing child makes the XmlElement indexer return null, and the call then throws.
		/// </summary>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			if (functionData == null)
				throw new ArgumentNullException("functionData");

            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateElement("Output"));

            // Stays empty for the three requests that need no Guid; every other case overwrites it
            // from the input.
            Guid guidPersistence = Guid.Empty;


            switch (stFunction)
            {
                case "DoNotSaveProvider":
                    bool doNotSaveProvider = true;
                    // Always answers true, written as the XmlConvert boolean text "true".
                    document.DocumentElement.InnerText = XmlConvert.ToString(doNotSaveProvider);
                    break;
                case "GetExpansionType":
                    // The enum is sent as its integer value, so the caller must cast it back.
                    document.DocumentElement.InnerText = XmlConvert.ToString((int)ExpansionType);
                    break;
                case "GetPersistenceGuid":
                    document.DocumentElement.InnerText = XmlConvert.ToString(PersistenceGuid);
                    break;
                case "GetExpandedNodes":
                    // The list goes into a StringList child of Output rather than into InnerText,
                    // and ReadStringListFromXmlElement reads that same shape back.
                    guidPersistence = XmlConvert.ToGuid(functionData.DocumentElement["Value"].InnerText);
                    AddStringListToXmlElement(document, document.DocumentElement, this.GetExpandedNodes(guidPersistence));
                    break;
                case "SetExpandedNodes":
                    guidPersistence = XmlConvert.ToGuid(functionData.DocumentElement["PersistenceGuid"].InnerText);
                    string[] stringList = ReadStringListFromXmlElement(functionData.DocumentElement["ExpandedNodes"]);
                    this.SetExpandedNodes(guidPersistence, stringList);
                    break;
                case "GetTopmostNode":
                    guidPersistence = XmlConvert.ToGuid(functionData.DocumentElement["Value"].InnerText);
                    // EncodeName escapes characters that are not valid in XML names, for example a
                    // space becomes "_x0020_". SetTopmostNode reverses this with DecodeName, so
                    // callers must send the name in the same encoded form.
                    document.DocumentElement.InnerText = XmlConvert.EncodeName(this.GetTopmostNode(guidPersistence));
                    break;
                case "SetTopmostNode":
                    guidPersistence = XmlConvert.ToGuid(functionData.DocumentElement["PersistenceGuid"].InnerText);
                    string topmostNode = XmlConvert.DecodeName(functionData.DocumentElement["TopmostNode"].InnerText);
                    this.SetTopmostNode(guidPersistence, topmostNode);
                    break;
            }


			return document;
		}

        /// <summary>
        /// Writes &lt;StringList&gt; with one &lt;String&gt; per entry, in array order, and appends
        /// it to element; an empty array still produces an empty StringList.
        /// </summary>
        private void AddStringListToXmlElement(XmlDocument document, XmlElement element, string[] strings)
        {
            XmlElement stringsElement = document.CreateElement("StringList");

            foreach (string str in strings)
            {
                XmlElement subElement = document.CreateElement("String");
                subElement.InnerText = str;
                stringsElement.AppendChild(subElement);
            }

            element.AppendChild(stringsElement);
        }

        /// <summary>
        /// GetElementsByTagName matches every descendant named "String" in document order, not only
        /// direct children, so a nested list would also be collected.
        /// </summary>
        private string[] ReadStringListFromXmlElement(XmlElement element)
        {
            List<string> strings = new List<string>();
            foreach (XmlElement child in element.GetElementsByTagName("String"))
            {
                strings.Add(child.InnerText);
            }
            return strings.ToArray();
        }
		#endregion

        #region IKeyHandlingView Members

        /// <summary>
        /// Keys are intercepted only while an online renderer exists, keyboard usage is active, and
        /// the Win32 focus lies in this editor's Control.
        /// </summary>
        public bool InterceptKeys
        {
            get
            {
                if (_onlineRenderer != null && KeyboardUsageActive)
                {
                    IntPtr focusedHandle = User32.GetFocus();
                    // FromChildHandle returns the managed control that owns the handle or its
                    // nearest managed parent, so focus on a native child window still counts as
                    // this control.
                    Control focusedctrl = focusedHandle == IntPtr.Zero ? null : Control.FromChildHandle(focusedHandle);
                    return focusedctrl == this.Control;
                }

                return false;
            }
        }

        /// <summary>
        /// The press flag true marks a key-down for HandleKeyQueued; while offline, false is
        /// returned so the host handles the key itself.
        /// </summary>
        public bool HandleKeyDown(KeyEventArgs key)
        {
            if( _onlineRenderer != null )
                return HandleKeyQueued(true, key.KeyCode, key.Modifiers);
            return false;
        }

        public bool HandleKeyUp(KeyEventArgs key)
        {
            // Same as HandleKeyDown, but false marks a key-up.
            if( _onlineRenderer != null )
                return HandleKeyQueued(false, key.KeyCode, key.Modifiers);
            return false;
        }

        #endregion

        #region IVisualElemListProvider Members

        // little helper recursive function for generating a tree from the VisualElemList
        private void CreateElemNode(ref int iIndex, IVisualElem elem, IVisualElemListNodeItemFactory factory, Hashtable htImages, ArrayList alNodes, IVisualElemListNode parent)
        {
            // iIndex is the position among siblings. For top-level A with nested B and C, followed
            // by D, the indices are B=0, C=1, A=0, D=1, because nested children restart at 0 and
            // the parent's counter is restored before the parent takes its own index.
            IVisualElemListNode node = factory.CreateVisualElemListNode();
            IVisualElemListItem2 item = (IVisualElemListItem2)factory.CreateVisualElemListItem();
            IVisualElem6 elem6 = elem as IVisualElem6;

            if (elem.Selected)
                node.Selected = true;

            // RectangleType is copied only when both the element and the item support the newer
            // interfaces; otherwise the item keeps its default.
            if (elem is IVisualElem17 && item is IVisualElemListItem3)
            {
                ((IVisualElemListItem3)item).RectangleType = ((IVisualElem17)elem).RectangleType;
            }

            if (elem6 != null)
            {
                // set id
                item.Id = elem6.Id;
                if (elem6.NestedElements != null && elem6.NestedElements.Length != 0)
                {
                    // The sibling counter is saved here and restored after the children, so that
                    // the nested elements' numbering does not shift the parent's position.
                    int iParentIndex = iIndex;
                    iIndex = 0;
                    foreach (IVisualElem nested in elem6.NestedElements)
                    {
                        CreateElemNode(ref iIndex, nested, factory, htImages, alNodes, node);
                    }
                    iIndex = iParentIndex;
                }
            }

            string stItemType = Utilities.FindTranslatedElementType(elem);
            Rectangle rect = new Rectangle();
            elem.GetRect(ref rect, true, true);
            item.Position = rect;
            item.Name = elem.InstanceName;
            item.Type = stItemType;
            // Assigned after the nested recursion, so the restored parent counter is the one used
            // and then advanced for the next sibling.
            item.Index = iIndex++;
            item.Image = GetElementItemImage(elem, htImages, stItemType);

            // One access-right entry other than Operable is enough to mark the item as limited;
            // the loop stops at the first one found.
            if (elem6 is IVisualElem14)
            {
                foreach (IVisuAccessRightInfo userAccessInfo in (elem6 as IVisualElem14).UserMgmtAccesRights)
                {
                    if (userAccessInfo.AccessRight != VisuAccessRightType.Operable)
                    {
                        item.LimitedAccessRights = true;
                        break;
                    }
                }
            }

            // Relies on BuildTabOrder having run first, as VisualElemListNodes does before the
            // walk.
            if ((elem6 is IVisualElem22) && (item is IVisualElemListItem4))
            {
                ((IVisualElemListItem4)item).TabOrder = _tabOrderManager.GetTabOrder(elem6).GetExistingIndex(elem6 as IVisualElem22, false);
            }

            node.Item = item;
            node.ParentNode = parent;
            // Top-level nodes have a null parent and are not appended anywhere; they reach the
            // caller only through alNodes.
            if (parent != null)
                parent.AppendChild(node);

            // Every node, nested or top-level, goes into the flat list, and children are added
            // before their parent.
            alNodes.Add(node);
        }

        /// <summary>
        /// The key is normally the translated type name, but HTML5 controls use their TypeName,
        /// which matches the key VisualElemListNodes uses when it fills the table. Returns null
        /// when no icon is stored, and otherwise a new Bitmap on each call.
        /// </summary>
        private Image GetElementItemImage(IVisualElem elem, Hashtable htImages, string stKey)
        {
            if (Utilities.IsHtml5Control(elem))
            {
                stKey = elem.TypeName;
            }

            if (htImages.ContainsKey(stKey))
            {
                Icon icon = (Icon)htImages[stKey];
                return icon.ToBitmap();
            }
            return null;
        }

		/// <summary>
		/// Rebuilds everything on each read: the icon table, the tab order and the element walk. If
		/// an exception is thrown, building stops and the nodes collected so far are returned,
		/// which may be an empty array.
		/// </summary>
		public IVisualElemListNode[] VisualElemListNodes
		{
			get 
			{
				ArrayList list = new ArrayList();
                try
                {
                    Hashtable hashtable = new Hashtable();
                    foreach (IToolBoxItem item in VisualObjectManager.Singleton.GetAvailableToolBoxItems(this, true, _htAvailableTargetVisualElements, _htAdditionalAvailableTargetVisualElements, _htNotAvailableTargetVisualElements, _htInverseAvailableTargetVisualElements, _visualInformationService2, 100, true))
                    {
                        VisualElemToolBoxItem visuToolBoxItem = item as VisualElemToolBoxItem;
                        string stTypeName = item.Name;
                        // HTML5 toolbox items are keyed by the element's TypeName so that
                        // GetElementItemImage can find them under the same key.
                        if (Utilities.IsHtml5ToolboxItem(visuToolBoxItem))
                        {
                            stTypeName = visuToolBoxItem.ElementIdentification.TypeName;           
                        }

                        // When several toolbox items share a key, the first one enumerated keeps
                        // its icon.
                        if (!hashtable.ContainsKey(stTypeName))
                        {
                            hashtable.Add(stTypeName, item.SmallIcon);
                        }
                    }

                    int iIndex = 0;
                    IVisualElemList visuElemList = this.CurrentVisualElemList;

                    IVisualElemListNodeItemFactory factory = APEnvironment.CreateVisualElemListNodeItemFactory();
                    _tabOrderManager.BuildTabOrder(); // Create tab order for new controls
                    for (int i = 0; i < visuElemList.Count; ++i)
                    {
                        CreateElemNode(ref iIndex, visuElemList.GetVisualElem(i), factory, hashtable, list, null);
                    }
                }
                catch(Exception e)
                {
                }

				IVisualElemListNode[] nodes = new IVisualElemListNode[list.Count];
				list.CopyTo(nodes);
				return nodes;
			}
		}

		/// <summary>
		/// Keyed by item.Name only, without the HTML5 TypeName substitution that
		/// VisualElemListNodes applies. It is rebuilt on every read and stays partly filled if
		/// enumeration throws.
		/// </summary>
		public Hashtable ImageHashtable
		{
			get 
			{
				Hashtable hashtable = new Hashtable();
                try
                {
                    foreach (IToolBoxItem item in VisualObjectManager.Singleton.GetAvailableToolBoxItems(this, true, _htAvailableTargetVisualElements, _htAdditionalAvailableTargetVisualElements, _htNotAvailableTargetVisualElements, _htInverseAvailableTargetVisualElements, _visualInformationService2, 100, true))
                    {
                        if (!hashtable.ContainsKey(item.Name))
                        {
                            hashtable.Add(item.Name, item.SmallIcon);
                        }
                    }
                }
                catch (Exception e)
                {
                }

				return hashtable;
			}
		}

		/// <summary>
		/// Depth-first search for the element whose Id equals the node's item Id. A match is
		/// selected, and its own nested elements are not searched further.
		/// </summary>
		private void SelectElementFromNodeId(IVisualElem elem, IVisualElemListNode node, ref int iSel)
		{
			if( !(elem is IVisualElem6) )
				return;
			IVisualElem6 visuel = (IVisualElem6)elem;
			if( visuel.Id == node.Item.Id )
			{
				visuel.Selected = true;
				// iSel stays 0 until a matching IVisualElem15 is marked FirstSelected, so at most
				// one element gets that mark during a ChangeSelection call.
				if( iSel == 0 && visuel is IVisualElem15 )
				{
					((IVisualElem15)visuel).FirstSelected = true;
					iSel++;
				}
			}
			else
			{
				if( visuel.NestedElements != null && visuel.NestedElements.Length != 0 )
				{
					foreach( IVisualElem6 nested in ((IVisualElem5)elem).NestedElements )
					{
						SelectElementFromNodeId(nested, node, ref iSel);
					}
				}
			}
		}

		/// <summary>
		/// A null array leaves the selection untouched, while an empty array clears it. Each node
		/// triggers a search over the whole element tree, so the cost grows with nodes times
		/// elements.
		/// </summary>
		public void ChangeSelection(IVisualElemListNode[] selectedNodes)
		{
			if (selectedNodes != null)
			{
				IVisualElemList visuElemList = this.CurrentVisualElemList;
				// Clearing first makes the result exactly the given nodes rather than adding them
				// to the old selection.
				visuElemList.SelectAll(false);

				int iSelCount = 0;
				foreach (IVisualElemListNode node in selectedNodes)
				{
					for (int i = 0; i < visuElemList.Count; ++i)
					{
						SelectElementFromNodeId(visuElemList.GetVisualElem(i), node, ref iSelCount);
					}
				}

				UpdatePropertyView();
				this.Invalidate();

                if (WebBasedEditorIf != null)
                {
                    // The web-based editor is cleared and then repainted from the list's resulting
                    // selection, so it mirrors the native view.
                    WebBasedEditorIf.RemoveAllSelections();
                    WebBasedEditorIf.PaintSelectedElements(CurrentVisualElemList.SelectedElements);
                }
			}
		}

		public event EventHandler VisualElemListUpdate;

		internal void RaiseVisualElemListUpdate()
		{
			if (VisualElemListUpdate != null)
				VisualElemListUpdate(this, System.EventArgs.Empty);
		}

		#endregion

		#region IOnlineRenderHost Members

		internal event EventHandler<EventArgs> OnlineModeChanged;
		/// <summary>
		/// Subscribers are told about the change before ClearControls runs.
		/// </summary>
		internal void RaiseOnlineModeChanged()
		{
			if (OnlineModeChanged != null)
				OnlineModeChanged(this, System.EventArgs.Empty);

			ClearControls();
		}

		#endregion

		#region private Utility Functions

		/// <summary>
		/// The offset is clamped only when offline and the renderer enforces a device image limit.
		/// The clamp uses the union of all selected rectangles against an area at (0,0) with the
		/// device image size.
		/// </summary>
		private void OffsetSelectionInElementList(int xOff, int yOff, bool shiftPressed, MessageType mtType)
		{
			if (_offlineRenderer != null && _offlineRenderer.IsDeviceImageLimit && !this.IsOnline())
			{
				Rectangle rect = Rectangle.Empty, rectOver = Rectangle.Empty, rectContent = Rectangle.Empty;
				bool bFirst = true;
				foreach (IVisualElem elem in CurrentVisualElemList.SelectedElements)
				{
					elem.GetRect(ref rectOver, true, true);
					if (bFirst)
						rect = rectOver;
					else
						rect = Rectangle.Union(rect, rectOver);
					bFirst = false;
				}
				rectContent.Size = _offlineRenderer.DeviceImageSize;

				// A single selected element that is not strictly smaller than the area on both
				// axes is moved without clamping, so an oversized element can still be dragged.
				if( CurrentVisualElemList.SelectedElements.Length > 1
					|| ( rect.Width < rectContent.Width && rect.Height < rectContent.Height ) )
				{
					xOff = CheckHorizontalMoving(xOff, rect, rectContent);
					yOff = CheckVerticalMoving(yOff, rect, rectContent);
				}
			}
			CurrentVisualElemList.OffsetSelection(xOff, yOff);
			// Grouping or ungrouping is decided only at the end of a drag, on the Up message, and
			// shiftPressed is passed on to that decision.
			if (mtType == MessageType.Up)
			{
				GroupOrUngroupIfNecessary(shiftPressed);
			}

			// Each moved element is sent to the web-based editor with the final offset and has its
			// cached paint output invalidated.
			foreach (IVisualElem elem  in CurrentVisualElemList.SelectedElements)
            {
                if( WebBasedEditorIf != null )
                    WebBasedEditorIf.MoveElement(elem, xOff, yOff);
				
				_offlineRenderer.InvalidatePaintCache(elem, true);
			}
		}


		/// <summary>
		/// rect is a copy, so the trial Offset never changes the caller's rectangle. With content
		/// 0..100: Left 5 and xOff -10 gives iDiff -5 and xOff -5, ending at Left 0. Right 90 and
		/// xOff 20 gives iDiff 10 and xOff 9, ending at Right 99. A rectangle already past the edge
		/// in the direction of travel gets 0.
		/// </summary>
		private int CheckHorizontalMoving(int xOff, Rectangle rect, Rectangle rectContent)
		{
			int iDiff;
			if( xOff < 0 )
			{
				if( rect.Left >= rectContent.Left )
				{
					rect.Offset(xOff, 0);
					iDiff = rect.Left - rectContent.Left;
					if( iDiff < 0 )
					{
						xOff -= iDiff;
					}
				}
				else
				{
					xOff = 0;
				}
			}
			if( xOff > 0 )
			{
				if( rect.Right < rectContent.Right )
				{
					rect.Offset(xOff, 0);
					iDiff = rect.Right - rectContent.Right;
					if( iDiff >= 0 )
					{
						xOff -= iDiff + 1;
					}
				}
				else
				{
					xOff = 0;
				}
			}
			return xOff;
		}

		/// <summary>
		/// Treats the Size as an area whose top-left corner is (0,0).
		/// </summary>
		private int CheckHorizontalMoving(int xOff, Rectangle rect, System.Drawing.Size rectContent)
		{
			Rectangle rectC = Rectangle.Empty;
			rectC.Size = rectContent;
			return CheckHorizontalMoving(xOff, rect, rectC);
		}


		/// <summary>
		/// Same rules as CheckHorizontalMoving on the Y axis: moving up stops at Top, and moving
		/// down stops with Bottom one less than the area's Bottom.
		/// </summary>
		private int CheckVerticalMoving(int yOff, Rectangle rect, Rectangle rectContent)
		{
			int iDiff;
			if( yOff < 0 )
			{
				if( rect.Top >= rectContent.Top )
				{
					rect.Offset(0, yOff);
					iDiff = rect.Top - rectContent.Top;
					if( iDiff < 0 )
					{
						yOff -= iDiff;
					}
				}
				else
				{
					yOff = 0;
				}
			}
			if( yOff > 0 )
			{
				if( rect.Bottom < rectContent.Bottom )
				{
					rect.Offset(0, yOff);
					iDiff = rect.Bottom - rectContent.Bottom;
					if( iDiff >= 0 )
					{
						yOff -= iDiff + 1;
					}
				}
				else
				{
					yOff = 0;
				}
			}
			return yOff;
		}

		/// <summary>
		/// Treats the Size as an area whose top-left corner is (0,0).
		/// </summary>
		private int CheckVerticalMoving(int yOff, Rectangle rect, System.Drawing.Size rectContent)
		{
			Rectangle rectC = Rectangle.Empty;
			rectC.Size = rectContent;
			return CheckVerticalMoving(yOff, rect, rectC);
		}

		internal void InvalidateCachedPaintCommands(IVisualElem elemToAdd)
		{
			_offlineRenderer.InvalidatePaintCache(elemToAdd, false);
		}

		/// <summary>
		/// Does nothing when the name equals the current object's name, ignoring case, or when the
		/// visualization cannot be found. The handle is set to the primary project first, but
		/// FindVisualization overwrites it through its out parameter.
		/// </summary>
		internal void SetOnlineVisualizationName(string name, Guid appGuid)
		{
			if (_metaObject != null && !string.Equals(_metaObject.Name, name, StringComparison.OrdinalIgnoreCase))
			{
				IVisualObjectSearchAlgorithms2 visuAlgorithm = APEnvironment.CreateVisualizationAlgorithmHelper();
				Guid visuGuid = Guid.Empty;
				int nProjectOrLibraryHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				if (visuAlgorithm.FindVisualization(name, APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid, out nProjectOrLibraryHandle, out visuGuid))
				{
					// Any open editor view whose caption matches the name, ignoring case, is
					// closed before this editor is retargeted.
					foreach(IEditorView editorView in APEnvironment.Engine.Frame.GetEditorViews())
					{
						if( string.Equals(((IView)editorView).Caption, name, StringComparison.OrdinalIgnoreCase) )
						{
							APEnvironment.Engine.Frame.CloseView(editorView);
						}
					}

					// After SetObject the editor reloads and the frame caption is refreshed;
					// IFrame8 frames are also told the active view changed.
					_compoundEditor.SetObject(nProjectOrLibraryHandle, visuGuid);
					_compoundEditor.Reload();
					APEnvironment.Engine.Frame.UpdateCaption(_compoundEditor);
					if( APEnvironment.Engine.Frame is IFrame8 )
					{
						((IFrame8)APEnvironment.Engine.Frame).RaiseActiveViewChanged();
					}
				}
			}
		}

		/// <summary>
		/// Empty while offline. Objects directly in the primary project return their plain name;
		/// objects with a parent object or from another project return a path built for the running
		/// application. The setter is ignored while offline.
		/// </summary>
		public string VisualizationName
		{
			get
			{
				if (_metaObject != null && _onlineRenderer != null && _onlineRenderer.Online)
				{
					string visuName = _metaObject.Name;
					if ((_metaObject.ParentObjectGuid != Guid.Empty) || (_metaObject.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle))
					{
						IVisualObjectSearchAlgorithms2 visuAlgorithm = APEnvironment.CreateVisualizationAlgorithmHelper();
						visuName = visuAlgorithm.GetVisualizationPathWithContext(_metaObject.ProjectHandle, _metaObject.ObjectGuid, APEnvironment.Engine.Projects.PrimaryProject.Handle, _onlineRenderer.ApplicationGuid);
					}
					return visuName;
				}
				return string.Empty;
			}
			set
			{ 
				if (_metaObject != null && _onlineRenderer != null && _onlineRenderer.Online)
				{
					SetOnlineVisualizationName(value, _onlineRenderer.ApplicationGuid);
				}
			}
		}

		#endregion

		#region IHasAssociatedOnlineHelp

		/// <summary>
		/// Returns the first non-empty keyword among the selected element types, in selection
		/// order, or null if none has one.
		/// </summary>
		public string GetOnlineHelpKeyword()
		{
			foreach (var elemIdent in GetCurrentlySelectedElementIdentsWithOnlineHelp())
			{
				var helpKeyword = elemIdent.GetOnlineHelpKeyword();
				if (!string.IsNullOrEmpty(helpKeyword))
				{
					return helpKeyword;
				}
			}

			return null;
		}

		public string GetOnlineHelpUrl()
		{
			// Takes the first non-null URL across all selected element types.
			return GetOnlineHelpUrls().FirstOrDefault(url => url != null);
		}

		public IEnumerable<string> GetOnlineHelpUrls()
		{
			// For each selected element return its URL help, URL help collection or simple URL help
			return GetCurrentlySelectedElementIdentsWithOnlineHelp().SelectMany(onlineHelp =>
				(onlineHelp is IHasAssociatedOnlineHelpTopic2)
					? ((IHasAssociatedOnlineHelpTopic2)onlineHelp).GetOnlineHelpUrls()
					: new[] { onlineHelp.GetOnlineHelpUrl() });
		}
		/// <summary>
		/// Lazy through yield, so each enumeration reads the current selection again. Only types
		/// that report a keyword or URLs are passed on, and the newer interface is checked first.
		/// </summary>
		private IEnumerable<IHasAssociatedOnlineHelpTopic> GetCurrentlySelectedElementIdentsWithOnlineHelp()
		{
			foreach (var elemIdent in GetCurrentlySelectedElementIdents())
			{
				var onlineHelp = elemIdent as IHasAssociatedOnlineHelpTopic2;
				if (onlineHelp != null)
				{
					if (onlineHelp.GetOnlineHelpKeyword() != null || onlineHelp.GetOnlineHelpUrls() != null)
					{
						yield return onlineHelp;
					}
				}
				else
				{
					var helpOnElement = elemIdent as IHasAssociatedOnlineHelpTopic;
					if (helpOnElement != null)
					{
						if (helpOnElement.GetOnlineHelpKeyword() != null || helpOnElement.GetOnlineHelpUrl() != null)
						{
							yield return helpOnElement;
						}
					}
				}
			}
		}

		/// <summary>
		/// Each TypeName is returned once, ignoring case. A name the repository cannot resolve is
		/// still marked as seen, so it is skipped quietly.
		/// </summary>
		private IEnumerable<IVisualElementIdentification> GetCurrentlySelectedElementIdents()
		{
			var alreadyReturnedIdents = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

			foreach (var elem in this.CurrentVisualElemList.SelectedElements)
			{
				if (!alreadyReturnedIdents.Contains(elem.TypeName))
				{
					alreadyReturnedIdents.Add(elem.TypeName);
					var elemIdent = APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName);
					if (elemIdent != null)
					{
						yield return elemIdent;
					}
				}
			}
		}

		#endregion

        #region IPropertyViewModelProvider Members

        public bool UseProviderOnlineHelp
        {
            get { return true; }
        }

        #endregion

        #region IPropertyViewModelProviderExpansionPersistence Members

        /// <summary>
        /// Guid to identify the PropertyViewState for a treeview node. Since we don't implement this interface for individual nodes, it returns the same Guid for every node ->
        /// We always store the expanded nodes to the same option key
        /// </summary>
        public System.Guid PersistenceGuid
        {
            // The same Guid for every node, so CallFunction's GetPersistenceGuid hands callers
            // this one option key.
            get { return GUID_EXPANSION_PERSISTENCE; }
        }

        public PropertyViewNodeExpansionType ExpansionType
        {
            get { return PropertyViewNodeExpansionType.EXPAND_AS_BEFORE; }
        }

        /// <summary>
        /// Returns a copy of the stored list. If the key has no ArrayList under "ExpandedObjects",
        /// an empty array is returned.
        /// </summary>
        public string[] GetExpandedNodes(Guid persistenceGuid)
        {
            if (OptionHelper.GetOptionKey(persistenceGuid).HasValue("ExpandedObjects", typeof(ArrayList)))
            {
                ArrayList alExpanded = (ArrayList)OptionHelper.GetOptionKey(persistenceGuid)["ExpandedObjects"];
                string[] stEntries = new string[alExpanded.Count];
                alExpanded.CopyTo(stEntries);
                return stEntries;
            }
            return new string[0];
        }

        public void SetExpandedNodes(Guid persistenceGuid, string[] expandedNodes)
        {
            // Replaces the whole stored list instead of merging it with the old one.
            OptionHelper.GetOptionKey(persistenceGuid)["ExpandedObjects"] = new ArrayList(expandedNodes);
        }

        private void SetTopmostNode(Guid persistenceGuid, string stTopmostNode)
        {
            OptionHelper.GetOptionKey(persistenceGuid)["TopmostNode"] = stTopmostNode;
        }

        /// <summary>
        /// An empty string means no topmost node has been stored as a string for this key.
        /// </summary>
        public string GetTopmostNode(Guid persistenceGuid)
        {
            if (OptionHelper.GetOptionKey(persistenceGuid).HasValue("TopmostNode", typeof(string)))
            {
                return (string)OptionHelper.GetOptionKey(persistenceGuid)["TopmostNode"];
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion

        #region Online event related methods
        /// <summary>
        /// Call out-of-process functions (online functions) in synchron event handlers might cause deadlock scenarios when called from within WPF. This is because the
        /// windows message pump is disabled during synchron event handling, but WPF still requires input from the windows message pump therefore querying data
        /// from the runtime will just hang.
        /// The point where the blockade really comes into play is when putting WPF code using online data within the synchron EvtMouseMove event handler. Mouse movement
        /// events arrive in very high frequence asking the editor to display new WPF elements all the time. These associated runtime queries often coincide with some
        /// synchron event that is also handled in VisualEditor which results in the deadlock -> Prevent online calls from within WPF callback functions by copying
        /// online message data into this plugin's process memory beforehand.
        /// </summary>
        private static bool AsyncEventOnlineHandling
        {
            // Read once from the OEM customization and cached in a static field, so it holds for
            // every editor in the process; later changes to the customization are not seen. It
            // defaults to false when the value is absent.
            get
            {
                if (!s_bAsyncEventOnlineHandling.HasValue)
                {
                    if (APEnvironment.Engine.OEMCustomization.HasValue("VisualEditor", "WPFOnlineAccessDuringEventsWorkaround"))
                    {
                        s_bAsyncEventOnlineHandling = APEnvironment.Engine.OEMCustomization.GetBoolValue("VisualEditor", "WPFOnlineAccessDuringEventsWorkaround");
                    }
                    else
                    {
                        s_bAsyncEventOnlineHandling = false;
                    }
                }
                return s_bAsyncEventOnlineHandling.Value;
            }
        }

        #endregion

        #region IVisualEditorCopyPasteCounter

        /// <summary>
        /// Works on the object being modified and clears its selection first. Each element strictly
        /// smaller than the area on both axes is moved inside it by a MoveVisualElemAction that is
        /// applied at once with Redo and then passed to PerformUndoActions. Array slots for
        /// elements that need no move stay null.
        /// </summary>
        public void MoveElemsWithinRectangle(Rectangle rectContent)
        {
            object oObject = GetObjectToModify().Object;
            PELTELOR.ElreVia.VisualObject.IVisualObject visuObj = (oObject as IVisualObject);
            if (visuObj != null)
            {
                IVisualElemList visuElemList = visuObj.VisualElemList;
                visuElemList.SelectAll(false);

                IUndoableAction[] actions = new IUndoableAction[visuElemList.Count];
                int iIndex = 0;
                foreach (IVisualElem visuelem in visuElemList)
                {
                    Rectangle rect = Rectangle.Empty;
                    visuelem.GetRect(ref rect, true, true);
                    // An element as wide or as tall as the area, or larger, is left where it is.
                    if( rect.Width < rectContent.Width && rect.Height < rectContent.Height )
                    {
                        int offsetX = CheckHorizontalPosition(rect, rectContent);
                        int offsetY = CheckVerticalPosition(rect, rectContent);
                        if( offsetX != 0 || offsetY != 0 )
                        {
                            Point start = Point.Empty, end = Point.Empty;
                            start.X = rect.X;
                            start.Y = rect.Y;
                            end = start;
                            end.Offset(offsetX, offsetY);
                            MoveVisualElemAction action = new MoveVisualElemAction(this, this.FindElementId(visuelem), start, end);
                            actions[iIndex++] = action;
                            action.Redo();
                        }
                    }
                }

                PerformUndoActions(actions, false);
                visuElemList.Update(0);
            }

            UpdateAutoScroll(Rectangle.Empty);
            base.Invalidate();
        }

        /// <summary>
        /// With content 0..100: X -10 and width 20 gives +10. X 90 and width 20 (Right 110) gives
        /// 100-110-1 = -11, so Right ends at 99. An element at least as wide as the area is aligned
        /// to the left edge.
        /// </summary>
        private int CheckHorizontalPosition(Rectangle rect, Rectangle rectContent)
        {
            int hMove = 0;
            if( rect.Left < rectContent.Left )
            {
                hMove = rectContent.Left - rect.Left;
            }
            else if (rect.Width >= rectContent.Width)
			{
				hMove = rectContent.Left - rect.Left;
			}
			else if (rect.Right >= rectContent.Right)
			{
				hMove = rectContent.Right - rect.Right - 1;
			}

            return hMove;
        }

        /// <summary>
        /// Same rules as CheckHorizontalPosition on the Y axis, using Top, Bottom and Height.
        /// </summary>
        private int CheckVerticalPosition(Rectangle rect, Rectangle rectContent)
        {
            int vMove = 0;
            if (rect.Top < rectContent.Top)
            {
                vMove = rectContent.Top - rect.Top;
            }
			else if (rect.Height >= rectContent.Height)
			{
                vMove = rectContent.Top - rect.Top;
			}
			else if (rect.Bottom >= rectContent.Bottom)
			{
                vMove = rectContent.Bottom - rect.Bottom - 1;
			}

            return vMove;
        }
        #endregion

        #region IHasTagToolBoxItems Members

        /// <summary>
        /// Queries the toolbox again with the requested image size, keeps the full result in
        /// _toolBoxItems, and returns only the tag items.
        /// </summary>
        public IEnumerable<ITagToolBoxItem> GetTagToolBoxItemsWithPreferedImageSize(int iPreferedImageSize)
        {
            _toolBoxItems = VisualObjectManager.Singleton.GetAvailableToolBoxItems(this, false, _htAvailableTargetVisualElements, _htAdditionalAvailableTargetVisualElements, _htNotAvailableTargetVisualElements, _htInverseAvailableTargetVisualElements, _visualInformationService2, iPreferedImageSize, false);
            List<ITagToolBoxItem> list = new List<ITagToolBoxItem>();

            foreach (IToolBoxItem item in _toolBoxItems)
            {
                if (item is ITagToolBoxItem)
                {
                    list.Add(item as ITagToolBoxItem);
                }
            }
            return list;
        }

        public bool HasTagToolBoxItems
        {
            // Depends on the toolbox view's type, not on whether any tag items are available.
            get { return _toolBoxView is ITagToolBoxView; }
        }

        public string TagConfiguration
        {
            get
            {
                // Stored through OptionHelper rather than on this instance.
                return OptionHelper.TagToolBoxTagConfiguration;
            }
            set
            {
                OptionHelper.TagToolBoxTagConfiguration = value;
            }
        }

        public int ZoomValue
        {
            get
            {
                // Stored through OptionHelper, like TagConfiguration.
                return OptionHelper.TagToolBoxZoomValue;
            }

            set
            {
                OptionHelper.TagToolBoxZoomValue = value;
            }
        }
        #endregion
    }
}
