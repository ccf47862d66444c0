using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// GenericVisualElem
	/// </summary>
	public partial class GenericVisualElem : GenericObject2, IVisualElem, IVisualElem2, IVisualElem3, IVisualElem4, IVisualElem5, IVisualElem6, IVisualElem7, IVisualElem8, IVisualElem9, IVisualElem10, IVisualElem11, IVisualElem12, IVisualElem13, IVisualElem14, IVisualElem15, IVisualElem16, IVisualElem17, IVisualElem18, IVisualElem19, IVisualElem20, IVisualElem21, IVisualElem22, IVisualElem23, IVisualElem24, IVisualElem25, IVisualElem26, IVisualElemMemberProvider, IVisualElemSpecialPainting, IVisualElemUndoRedo, IVisualClientObject2
	{
		private bool IsUserManagementItemTagChange(IPropertyViewNode pn)
		{
			return pn.Item.Tag is UserManagementTag;
		}

		private bool IsComplexInputTagChange(IPropertyViewNode pn)
		{
			return pn.Item.Tag is ComplexInputTag;
		}

		private bool IsInputDataChange(IPropertyViewNode pn)
		{
			return pn.Item.Tag is PropertyViewItemTag && (PropertyViewItemTag)pn.Item.Tag == PropertyViewItemTag.InputData;
		}

		/// <summary>
		/// Routes one changed node to the handler element: object attributes when nTypeNodeId is a
		/// plain id, tag handlers when it is a property view node, and input, hotkey and string
		/// tags when it is null.
		/// </summary>
		private void PropertiesChanged(IPropertyViewNode pn, ITypeNode typeNode, object nTypeNodeId, ref object currentValue, ArrayList oldValues, object[] changedNodes, ArrayList values)
		{
			bool bSubelementExists;
			
			// Used to determine whether the combo box editors for all parent nodes are visible
			bool parentsExist = false;
			
			// Used in combination with "RebuildPropertiesOnChanges" attribute
			bool bChildLevelCrossed = false;

			// The handler is the sub-element owning the type node, or this element when there is
			// none.
			GenericVisualElem geHandler = GetChangeHandlingElement(typeNode, out bSubelementExists);
			
			if (nTypeNodeId != null)
			{
				// Normal TypeNode --> object attribute
				if (!(nTypeNodeId is IPropertyViewNode))
				{
					// A non-null id that is not a property view node is expected to be a boxed
					// long; any other type makes this cast throw.
					long lTypeNodeId = (long)nTypeNodeId;

					if (IsImageChange(lTypeNodeId, typeNode))
					{
						geHandler.HandleImageChange(ref currentValue, typeNode);
					}

					// The text variable check runs before the base-type change, so a text list
					// enumeration value is wrapped before it is stored.
					if (AcceptsTextListEnum(typeNode))
					{
						geHandler.HandleTextVarChange(pn.Item, ref currentValue);
					}

					// An object wrapper change sets parentsExist, and that flag later allows the
					// colour refresh below.
					if (IsObjectWrapperChange(pn, values))
					{
						geHandler.HandleObjectWrapperChange(pn, lTypeNodeId, typeNode, currentValue, oldValues);
						parentsExist = true;
					}
					else if (!IsValueToIgnore(currentValue))
					{
						// Returns true when the change crossed into child level, which forces a
						// property tree rebuild below.
						bChildLevelCrossed = geHandler.HandleBaseTypeChange(this, pn, lTypeNodeId, typeNode, ref currentValue, oldValues);
					}

					if (IsTextChange(typeNode))
					{
						geHandler.HandleTextChange(typeNode, pn, currentValue, bSubelementExists);
					}

                    // Invalidated after every attribute change so element members are refreshed.
                    _veVisualElem.Invalidate(InvalidationFlags.IF_ELEMMEMBER);
				}
				else if (IsPropertyViewItemTagChange(pn) && !IsValueToIgnore(currentValue))
				{
					// --> PropertyViewItemTags
                    geHandler.HandlePropertyViewItemTagChange(pn, ref currentValue, oldValues);
				}
				else if (IsUserManagementItemTagChange(pn))
				{
					// --> Group access rights
                    geHandler.HandleUserManagementItemTagChange(pn, ref currentValue, oldValues);
                    if(Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 5, 0))
                    {
                        VisualElementHotkeysPropertiesChangedHelper_AccessRights hotkeyPvHelper = new VisualElementHotkeysPropertiesChangedHelper_AccessRights(currentValue, _Id);
                        // An empty access-rights list is passed as null rather than as an empty
                        // list.
                        if (_userManagementAccessRights.Count == 0)
                        {
                            hotkeyPvHelper.HandlePropertiesChanged(null, this, currentValue, null);
                        }
                        else
                        {
                            hotkeyPvHelper.HandlePropertiesChanged(null, this, currentValue, _userManagementAccessRights);
                        }
                    }
				}
				else
				{
                    //AntialiasedDrawing Special case, since the value is not forwarded to the VisualElement by TypeNodeId
                    if (pn is IPropertyViewNode3 && "AntialiasedDrawing:" == ((IPropertyViewNode3)pn).GetId())
                    {
                        IVisualElemMember pEditMember = GetVisualElemMember("AntialiasedDrawing:");
                        if (pEditMember != null)
                        {
                            // Only a single value is applied; if several values arrive, the
                            // antialiasing setting is left unchanged.
                            if (values != null && 1 == values.Count)
                            {
                                pEditMember.Value = values[0];
                                CreatePropertyTree();
                            }
                        }
                    }
				}
			}
			else
			{
                if (IsComplexInputTagChange(pn))
                {
                    geHandler.HandleComplexInputTagChange(pn, oldValues, changedNodes, values, currentValue);
                }
                else if (IsInputDataChange(pn))
                {
                    geHandler.HandleInputDataChange(pn, currentValue); 
                }
                else
                {
                    VisualElementHotkeysPropertiesChangedHelper pvHelper = pn.Item.Tag as VisualElementHotkeysPropertiesChangedHelper;
                    if (pvHelper != null)
                    {
                        // This NodeItem defines a hotkey and possibly an access right for this hotkey
                        if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 5, 0))
                        {
                            if (_userManagementAccessRights.Count == 0)
                            {
                                // The helper's return value becomes the old value used for undo.
                                oldValues.Add( pvHelper.HandlePropertiesChanged(pn, this, currentValue, null) );
                            }
                            else
                            {
                                oldValues.Add(pvHelper.HandlePropertiesChanged(pn, this, currentValue, _userManagementAccessRights));
                            }
                        }
                        else
                        {
                            oldValues.Add(pvHelper.HandlePropertiesChanged(pn, this, currentValue, null));
                        }
                        
                        
                    }
                    else if(((null != (pn.Item.Tag as string)) && ("AnimationDuration".Equals(pn.Item.Tag as string))))
                    {
                        // This cast throws if the value is not a string, while BringToForeground
                        // below uses 'as' and stores null instead.
                        _animationDuration = (string)currentValue;
                        pn.Item.DataObject = _animationDuration;
                    }
                    else if((null != (pn.Item.Tag as string)) && ("BringToForeground".Equals(pn.Item.Tag as string)))
                    {
                        _bringToForeground = currentValue as string;
                        pn.Item.DataObject = _bringToForeground;
                    }
                    else
                    {
                        // Any tag not matched above records the item's current data object as its
                        // old value, so undo still gets one entry for this node.
                        oldValues.Add(pn.Item.DataObject);
                    }
                }
			}
            
            if (null != typeNode)
            {
                // Some properties want to change the property it/children have to display
                if (typeNode.Attributes.HasAttribute("RebuildPropertiesOnChanges") || bChildLevelCrossed)
                {
                    CreatePropertyTree();
                }
            }

            // Using hack to trigger a property view refresh, embed the parent attribute
            if (parentsExist 
                && (typeNode != null)
                && typeNode.Attributes.HasAttribute("EditorType") 
                && typeNode.Attributes.HasAttribute("ShowTransparencyNode")
                && typeNode.Attributes.GetAttributeValue("EditorType").Equals("Color")
                )
            {
                geHandler.CreatePropertyTree();

                uint? nColorValue = null;

                if (currentValue is object[])
                {
                    object[] objArrAttText = (object[])currentValue;
                    // An array needs at least two entries with a Color first; a one-element array
                    // is ignored.
                    if (objArrAttText != null &&
                        1 < objArrAttText.Length &&
                        objArrAttText[0] is Color)
                    {
                        Color color = (Color)objArrAttText[0];
                        // ToArgb returns a signed int; casting to uint keeps the bits, for example
                        // opaque red -65536 becomes 0xFFFF0000.
                        nColorValue = (uint)(color.ToArgb());
                    }
                }
                else if (currentValue is Color)
                {
                    nColorValue = (uint)((Color)currentValue).ToArgb();
                }

                if (nColorValue != null)
                {
                    // Search for child having opacity attribute
                    IPropertyViewNode2 ppn2 = pn as IPropertyViewNode2;
                    if ((ppn2 != null) && (0 < ppn2.ChildCount))
                    {
                        (ppn2.GetChild(0)).Item.Tag = nColorValue.Value;
                    }
                }
            }
		}

        private bool IsValueToIgnore(object value)
        {
            // Only an exact match of this marker string is ignored; it makes a properties-changed
            // pass run without the value being applied to the element.
            return (value is string && ((string)value).Equals("UGLYHACK_RaisePropertiesChanged_{6490893A-F058-4F9C-93A6-179A743A27E5}"));
        }

		#region GetTypeNodeId
		/// <summary>
		/// Gets the TypeNodeId to the given project object with heures cach
		/// </summary>
		/// <param name="pn">The project object</param>
		private object GetTypeNodeId(IPropertyViewNode pn)
		{
			// look for the same node in the cach
			foreach (object key in m_htObject2PropertyViewNode.Keys)
			{
				IPropertyViewNode node = m_htObject2PropertyViewNode[key] as IPropertyViewNode;
				if (node != null && node is IPropertyViewNode3 && (pn is IPropertyViewNode3)
					&& ((IPropertyViewNode3)node).GetId() == ((IPropertyViewNode3)pn).GetId()
					&& !string.IsNullOrEmpty(((IPropertyViewNode3)node).GetId()))
				{
					// if we find the same node in the cach, take the TypeNodeId for this Node
					return m_htPropertyViewItem2TypeNodeId[node.Item];
				}
			}
			return null;
		}
		#endregion

		#region PropertiesChanged
		/// <summary>
		/// Called from the property view to set or to change the properties
		/// of this project object.
		/// </summary>
		/// <param name="changedNodes">touched nodes</param>
		/// <param name="values">new values</param>
		/// <returns>old values</returns>
		public ArrayList PropertiesChanged(object[] changedNodes, ArrayList values)
		{
			//Because some ElementTypes change the storage information
			//because some additional scripts became visible in the PropertyView, the management and
			//Structure schempe in the VisualElement has not longer the same structur and informations
			//therefore the change of the properties has to be handled new. for further information
			//of what the script changed please read issue id 0010179
			AfterSerialize();//an vielen Stellen im Code wird m_Support.m_nTypeNodeID verwendet, welches aber für neue Objekte auf null steht und nicht wie benötigt für den neusten Eintrag im m_htTypeNodeIds-Array verwendet wird
			ArrayList alOldValues = new ArrayList();
            // A TypeNodeAction as the first value is a request to invalidate the preview, not an
            // edit: it clears _sentinel and returns an empty old-value list without touching any
            // node.
            if ((values != null)
                && (values.Count > 0)
                && (values[0] is TypeNodeAction))
            {
                // Invalidation of element preview due to enabling/disabling of element depending on topological
                // structure of object tree, see e.g. AE/UnitEngl, triggered by tab menu entry "Invalidate element"
                _sentinel = null;
                return alOldValues;
            }
			int i = 0;
			foreach (IPropertyViewNode pn in changedNodes)
			{
				// values is read by the same index as changedNodes, so it must have at least as
				// many entries as changedNodes.
				object value = values[i];
				object nTypeNodeId = m_htPropertyViewItem2TypeNodeId[pn.Item];
				// If the item has no direct mapping, the cache is searched for a node with the
				// same non-empty id; a node found that way takes the new value as its data object.
				if (nTypeNodeId == null)
				{
					nTypeNodeId = GetTypeNodeId(pn);
					if (nTypeNodeId != null && nTypeNodeId is IPropertyViewNode)
					{
						((IPropertyViewNode)nTypeNodeId).Item.DataObject = value;
					}
				}
				ITypeNode typeNode = GetTypeNode(pn);

				//Because the Tag value has been added to the item
				//the itemtag is not visual for the propertyViewNode if the node represents a
				//value of a parent node and is therfore defined in the itemtag attribute
				//and not as childnode
				if (typeNode == null && pn.Item.Type == PropertyViewType.ComboBoxIECObjectWrapper)
				{
					IPropertyViewNode pnParent = pn.ParentNode;
					typeNode = GetTypeNode(pnParent);
					if (typeNode != null)
					{
						nTypeNodeId = typeNode.CRCIdNumber;
					}
				}
				// value is passed by ref and may be replaced inside, for example by a text list
				// enumeration info, but the replacement is not written back to values.
				PropertiesChanged(pn, typeNode, nTypeNodeId, ref value, alOldValues, changedNodes, values);
				i++;
			}
			return alOldValues;
		}
		#endregion PropertiesChanged

		/// <summary>
		/// This method returns true if the property with the given path has the specified parent
		/// </summary>
		/// <param name="typeNode">TypeNode</param>
		/// <param name="stParentPath">Path of the parent</param>
		/// <returns>True if the typeNode has a parent with the name stParent</returns>
		private bool HasParent(ITypeNode typeNode, string stParentPath)
		{
			bool bParentFound = false;

			ITypeNode parent = typeNode.Parent;
			// Walks up the ancestors comparing complete paths; the node's own path is not
			// compared.
			while (!bParentFound && parent != null)
			{
				if (stParentPath.Equals(parent.CompletePath))
				{
					bParentFound = true;
				}
				else
				{
					parent = parent.Parent;
				}
			}
			return bParentFound;
		}


		/// <summary>
		/// Modifys a node which is object of an attachment. Creates a new node, if no one exists.
		/// </summary>
		/// <param name="node">attached node</param>
		/// <param name="currentValue">Current value of the attached node</param>
		internal bool ModifyAttachedNode(ITypeNode node, object currentValue)
		{
			//The changes of the node property have to be given to the other node too.
			bool bAttachedNodeModified = false;
			bool bDestNodeFound = false;
			ITypeNode root = Utilities.FindRoot(node);

			//Find the assigned object in this visu
			IVisualElemMember pEditMember = GetVisualElemMember(root.CRCIdNumber, string.Empty, false, null);
			if (pEditMember != null)
			{
				string completePath = node.CompletePath;

				//Find all nodes, which are assigned to a node
				ITypeNode[] nodes =
					Utilities.FindTypeNodesByAttribute(
						(ITypeNode)pEditMember.Value, "AssignDest");
				bDestNodeFound = false;
				int i = 0;
				if (nodes != null && nodes.Length > 0)
				{
					// Stops at the first AssignDest node under completePath, and i keeps that
					// node's index for the write below.
					while (!bDestNodeFound && i < nodes.Length)
					{
						//If the assignment belongs to the attached object, the checked object
						//has to be linked with the new object via the visu interpreter
						//therefore the node which represent the link, has to be writen with the
						//new node.

						//Try to find the assigment
						if (HasParent(nodes[i], completePath))
						{
							bDestNodeFound = true;
						}
						else
						{
							i++;
						}
					}
				}
				if (bDestNodeFound)
				{
					pEditMember = GetVisualElemMember(nodes[i].CRCIdNumber, String.Empty, true, currentValue);
					if (pEditMember != null)
					{
						pEditMember.Value = currentValue;
						bAttachedNodeModified = true;
					}
				}
			}
			//-------------------------------------------------
			// Disable subnodes like Attached to Node if the attachment is switched off
			//-------------------------------------------------
			if (currentValue != null && currentValue is bool)
			{
				bool bEnabled = (bool)currentValue;
				//Find the assigned object in this visu
				pEditMember = GetVisualElemMember(Utilities.FindRoot(node).CRCIdNumber, String.Empty, false, null);
				if (pEditMember != null && pEditMember.Value != null && pEditMember.Value is ITypeNode)
				{
					//Find the enabld node
					ITypeNode[] nodes =
						Utilities.FindTypeNodesByPath(
							(ITypeNode)pEditMember.Value, node.CompletePath);
					if (nodes != null && nodes.Length > 0)
					{
						// The child count is taken from the node found by path, but the children
						// enabled are those of node itself, so both are expected to have the same
						// structure.
						int nc = nodes[0].ChildCount;

						for (int j = 0; j < nc; j++)
						{
							Utilities.SetNodeEnabled(node.GetChild(j), bEnabled);
						}
					}
				}
			}
			return bAttachedNodeModified;
		}

		#region GetChangeHandlingElement
		/// <summary>
		/// Finds the sub-element that owns typeNode by walking its ancestors' paths in
		/// _subElements. A root node uses its TableSubElemTemplatePath attribute. Falls back to
		/// this element; the out flag is true only when a sub-element matched.
		/// </summary>
		private GenericVisualElem GetChangeHandlingElement(ITypeNode typeNode, out bool bSubelementExists)
		{
			GenericVisualElem geReturned = null;
			ITypeNode tnTableSubelement = null;

			if (null != typeNode)
			{
				tnTableSubelement = typeNode.Parent;
			}
			// The template path is used only when typeNode has no parent.
			if (null == tnTableSubelement && null != typeNode && typeNode.Attributes.HasAttribute("TableSubElemTemplatePath"))
			{
				string sTableSubelementTemplatePath = typeNode.Attributes.GetAttributeValue("TableSubElemTemplatePath");
				if (_subElements.ContainsKey(sTableSubelementTemplatePath))
				{
					geReturned = (GenericVisualElem)_subElements[sTableSubelementTemplatePath];
				}
			}
			else
			{
				while (null == geReturned && null != tnTableSubelement)
				{
					string stPath = tnTableSubelement.CompletePath;
					if (_subElements.ContainsKey(stPath))
					{
						geReturned = (GenericVisualElem)_subElements[stPath];
					}
					else
					{
						tnTableSubelement = tnTableSubelement.Parent;
					}
				}
			}
			bSubelementExists = (null != geReturned);
			if (!bSubelementExists)
			{
				// Default case
				geReturned = this;
			}
			return geReturned;
		}
		#endregion GetChangeHandlingElement


		private void HandleTextChangeForTextNode(ITypeNode typeNode, string sNewTextId)
		{
			string completeID = typeNode.CompletePath + VisuUtilities.TextParameterStructure.TEXT_ID_SUFFIX;
			// Ids are stored under the reference array; a path without that prefix is assumed to
			// belong to reference [0].
			if (!completeID.StartsWith("m_References.pReferences."))
			{
				completeID = "m_References.pReferences.[0]." + completeID;
			}

			// find the VisuElementMember for the language switch
			long crc = Utilities.CalculateCrc32(completeID);
			IVisualElemMember pEditMember = GetVisualElemMember(crc, completeID, true, sNewTextId);
			if (pEditMember != null)
			{
				pEditMember.Value = sNewTextId;
			}
		}


		/// <summary>
		/// HandleTextChange for a text or a tooltip change
		/// </summary>
		/// <param name="bTextChanged">True if the text changed</param>
		/// <param name="bTooltipChanged">True if the tooltip changed</param>
		/// <param name="pn">Old value</param>
		/// <param name="currentValue">New value</param>
		/// <param name="bAddToMemberlist"></param>
		/// <param name="typeNode"></param>
		internal void HandleTextChange(bool bTextChanged, bool bTooltipChanged, IPropertyViewNode pn, object currentValue, bool bAddToMemberlist, ITypeNode typeNode = null)
		{
			// currentValue must not be null here. With an object wrapper, the text is taken from
			// the wrapper's first list entry instead.
			string newTextString = currentValue.ToString();
			if (pn != null && null != pn.Item.ObjectWrapper)
			{
				pn.Item.ObjectWrapper.StandardObject = currentValue;
				newTextString = pn.Item.ObjectWrapper.ArrayListObject[0].ToString();
			}
			string newTextId = string.Empty;
			
			// The user has entered something new -> update the text list
			if (!string.IsNullOrEmpty(newTextString))
			{
				newTextId = Utilities.AddTextToGlobalTextList(_guidOwningObject, newTextString, newTextId, null);
				Utilities.AddSystemTextlistIfNecessary(_guidOwningObject, newTextString);
			}

			// Handle the new text
			if (bTextChanged)
			{
				TextId = newTextId;
			}
			else if (bTooltipChanged)
			{
				TooltipId = newTextId;
			}
			else if(null != typeNode)
			{
				// Style properties
				HandleTextChangeForTextNode(typeNode, newTextId);
			}

			string membername = null;
			if (bAddToMemberlist)
			{
				if (bTextChanged)
				{
					membername = "m_StaticTexts.pstText";
				}
				else if (bTooltipChanged)
				{
					membername = "m_StaticTexts.pstToolTip";
				}
				if (null != membername)
				{
					// update the corresponding values in the memberList as well
					long crc = Utilities.CalculateCrc32(membername);
					IVisualElemMember pEditMember = GetVisualElemMember(crc, membername, true, currentValue);
					if (pEditMember != null)
					{
						pEditMember.Value = currentValue;
					}
				}
			}
		}


		private void HandleTextChange(ITypeNode typeNode, IPropertyViewNode pn, object currentValue, bool bAddToMemberlist)
		{
			bool bTextChanged = typeNode.CompletePath.EndsWith("m_StaticTexts.pstText");
			bool bTooltipChanged = typeNode.CompletePath.EndsWith("m_StaticTexts.pstToolTip");

			HandleTextChange(bTextChanged, bTooltipChanged, pn, currentValue, bAddToMemberlist, typeNode);
		}


		private void HandleTextChange(ITypeNode typeNode, object currentValue)
		{
			string newTextString = currentValue.ToString();
			string newTextId = string.Empty;
			
			// The user has entered something new -> update the text list
			if (!string.IsNullOrEmpty(newTextString))
			{
				newTextId = Utilities.AddTextToGlobalTextList(_guidOwningObject, newTextString, newTextId, null);
			}
			
			// Search for the text-id subelement
			ITypeNode pParent = typeNode.Parent;
			bool bChanged = false;
			int i = 0;
			ITypeNode pSibling = null;
			if (typeNode.Parent != null)
			{
				int c = pParent.ChildCount;
				while (!bChanged && i < c)
				{
					pSibling = pParent.GetChild(i);
					if (null != pSibling && pSibling.Attributes.HasAttribute("I18nId"))
					{
						bChanged = true;
					}
					else
					{
						i++;
					}
				}
				if (bChanged && pSibling is IBasicTypeNode)
				{
					((IBasicTypeNode)pSibling).Value = newTextId;
					// update the corresponding values in the memberList as well
					IVisualElemMember pEditMember = GetVisualElemMember(pSibling.CRCIdNumber, pSibling.CompletePath, true, newTextId);
					if (pEditMember != null)
					{
						pEditMember.Value = newTextId;
					}
				}
			}
		}


		private void HandleInputDataChange(IPropertyViewNode pn, object currentValue)
		{
			// The input data belongs to the element two levels up; if that key is not in
			// _subElements, this element handles it.
			IPropertyViewNode parentParent = pn.ParentNode;
			if (null != parentParent)
			{
				parentParent = parentParent.ParentNode;
			}
			GenericVisualElem target = this;
			if (null != parentParent)
			{
				string key = Utilities.GetKey(parentParent);
				target = (GenericVisualElem)_subElements[key];
				if (null == target)
				{
					target = this;
				}
			}
			target.OnInputDataChanged(currentValue, pn);

			// Clearing _sentinel forces the element preview to rebuild.
			_sentinel = null;
		}

		private void HandleComplexInputTagChange(IPropertyViewNode pn, ArrayList oldValues, object[] changedNodes, ArrayList values, object currentValue)
		{
			IPropertyViewNode parentParent = GetParent3(pn);
			GenericVisualElem target = this;
			if (parentParent != null)
			{
				string key = Utilities.GetKey(parentParent);
				target = (GenericVisualElem)_subElements[key];
				if (target == null)
				{
					target = this;
				}
			}
			// Only the owning element applies the change to its complex inputs. Any other element
			// gets the single node again through the public PropertiesChanged.
			if (this.Equals(target))
			{
				var tag = (ComplexInputTag)pn.Item.Tag;
				// Complex inputs apply only when the tag names this element; every input whose
				// name matches receives all changed nodes and values.
				if (tag.ElementIdentification == Identification)
				{
					foreach (ComplexInput complexInput in _htConfiguredComplexInputs.Values)
					{
						if (complexInput.Name == tag.ComplexInputName)
						{
							oldValues.AddRange(complexInput.PropertiesChanged(changedNodes, values));
						}
					}
					UpdateToggleTabPlaceholder(pn);
				}
			}
			else
			{
				var list = new ArrayList();
				list.Add(currentValue);
				target.PropertiesChanged(new IPropertyViewNode[] { pn }, list);
			}
			_sentinel = null;
		}

		private void HandleTextVarChange(IPropertyViewItem pi, ref object currentValue)
		{
			VisualizationContext context = null;
			IMetaObjectStub p = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandleFromEditorContext, OwningObjectGuid);
			if (p != null)
			{
				context = new VisualizationContext(p);
			}
			if (context != null)
			{
				IPreCompileContext preCompContext = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(context.ApplicationGuid);
				// The current value is treated as an expression. If its type is a text list
				// enumeration, the value is replaced by an enumeration info built from the
				// expression text.
				if (preCompContext != null 
					&& IsTextListEnumeration(preCompContext.GetExpressionInfo(context.LanguageModelContextGuid, currentValue.ToString()), preCompContext, ProjectHandleFromEditorContext, context.LanguageModelContextGuid, out bool bForTable, out IType typeResult)
					)
				{
					// For TextListEnumeration
					var pTextListEnumInfo = APEnvironment.CreateTextListEnumerationInfo() as ITextListEnumerationInfo2;
					pTextListEnumInfo.Initialize(currentValue.ToString(), typeResult, bForTable);

					currentValue = pTextListEnumInfo;
				}
			}

		}

        /// <summary>
        /// For internal usage only, 
        /// veryfies QU1 and QU2 WARUM QU3 ist TextListEnumeration
        /// </summary>
        /// <param name="type">Type to be checked</param>
        /// <param name="pcc">Precompile context</param>
        /// <param name="nProjectHandle">The handle of the project</param>
        /// <param name="languageModelContextGuid">Context</param>
        /// <param name="typeResult">the identified type</param>
        /// <returns></returns>
        private static bool GetTextListEnumTypeWithResult(IType type, IPreCompileContext pcc, int nProjectHandle, Guid languageModelContextGuid, out IType typeResult)
        {
            bool bIsEnum = false;
            typeResult = type;
            if (type.Class == TypeClass.UserDef)
            {
                IPrecompileScope5 scope = pcc.CreatePrecompileScope(languageModelContextGuid) as IPrecompileScope5;
                if (scope != null)
                {
                    IIdentifierInfo[] infos = scope.GetIdentifierInfo(type.ToString());
                    if (infos.Length > 0 && (null != infos[0].Signature))
                    {
                        bIsEnum = (infos.Length > 0 && null != infos[0].Signature && infos[0].Signature.HasAttribute("textlistenumeration"));
                    }
                    // Workaround for 316653: Collect namespace information (Variable declaration type)
                    if (!bIsEnum)
                    {
                        // This cast assumes that a UserDef-class type implements IUserdefType;
                        // otherwise type2 is null and the next line throws.
                        IUserdefType type2 = type as IUserdefType;
                        var signature = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(type2.SignatureId);
                        if (signature != null)
                        {
                            bIsEnum = signature.HasAttribute("textlistenumeration");
                            if (bIsEnum 
                                && !string.IsNullOrEmpty(signature.LibraryPath)
                                && -1 == type2.ToString().IndexOf(".") // Type name is not fully qualified 
                                && NamespacesCache.GetNamespacesTable(Utilities.GetApplicationGuid(nProjectHandle, languageModelContextGuid)).TryGetValue(signature.LibraryPath, out IList<string> namespaces)
                                && namespaces.Count > 0
                                )
                            {
                                // Type name is not fully qualified -> use first found namespace
                                ILanguageModelBuilder languageModelBuilder = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateLanguageModelBuilder();
                                var chosenNamespace = namespaces[0];
                                // The prefix is compared case-insensitively, so a name that
                                // already starts with the namespace is not prefixed twice.
                                if (false == type2.ToString().ToUpperInvariant().StartsWith(chosenNamespace.ToUpperInvariant() + "."))
                                {
                                    typeResult = languageModelBuilder.ParseType(chosenNamespace + "." + type.ToString());
                                }
                            } 
                        }
                    } 
                }
            }

            return bIsEnum;
        }

        /// <summary>
        /// Arrays of a text list enumeration set bForTable and return the array type itself.
        /// Scalars go through the versioned check.
        /// </summary>
        private static bool IsTextListEnumeration(IExpressionInfo expInfo, IPreCompileContext pcc, int nProjectHandle, Guid languageModelContextGuid, out bool bForTable, out IType typeResult)
        {
            bool bIsEnum = false;
            bForTable = false;
            typeResult = null;

            if (expInfo != null && null != expInfo.Type)
            {
                if (expInfo.Type.Class == TypeClass.UserDef || expInfo.Type.Class == TypeClass.Array)
                {
                    
                    if (expInfo.Type.Class == TypeClass.Array)
                    {
                        IArrayType expInfoType = expInfo.Type as IArrayType;
                        if (expInfoType != null && expInfoType.Base.Class == TypeClass.UserDef)
                        {
                            bIsEnum = GetTextListEnumTypeWithResult(expInfoType.Base, pcc, nProjectHandle, languageModelContextGuid, out typeResult);
                            if (bIsEnum)
                            {
                                bForTable = true;
                            }
                        }
                        // For arrays typeResult is always the array type, overwriting anything the
                        // base-type check produced.
                        typeResult = expInfo.Type;
                        return bIsEnum;
                    }

                    // QU1/QU2
                    if (VisualizationProfileVersions.GE_V35_10)
                    {
                        bIsEnum = GetTextListEnumTypeWithResult(expInfo.Type, pcc, nProjectHandle, languageModelContextGuid, out typeResult);
                        return bIsEnum;
                    }
                    else
                    {
                        ISignature[] arSignatures = pcc.FindSignature(expInfo.Type.ToString());
                        bIsEnum = (arSignatures.Length > 0 && arSignatures[0].HasAttribute("textlistenumeration"));
                    }                
                }                
            }

            if (bIsEnum && null != expInfo)
            {
                typeResult = expInfo.Type;
            }

            return bIsEnum;
        }

        /// <summary>
        /// Special handling for boolean toggle tap variables
        /// </summary>
        /// <param name="pn">Property view node where change occurred</param>
        private void UpdateToggleTabPlaceholder(IPropertyViewNode pn)
        {
            IPropertyViewNode3 pn3 = pn as IPropertyViewNode3;
            if (null != pn3)
            {
                if (pn3.GetId().Equals("bTapFalse"))
                {
                    IVisualElemMemberList pList = MemberList;
                    for (int i = 0; i < pList.Count; i++)
                    {
                        IVisualElemMember pMember = pList.GetVisualElemMember(i);
                        // String has been specified and the property (bTabFalse) is the second string within the storage
                        if ((null != pMember.Value) && (pMember.Value is string))
                        {
                            // For Tab1: "<NOT toggle/tap variable>" -> "<toggle/tap variable>"
                            int nProjHandle = ProjectHandleFromEditorContext;
                            // Swapping to the NOT form needs the project's toggle/tap storage
                            // format to be up to date; swapping back has no such condition.
                            if ("<toggle/tap variable>".Equals(pMember.Value)
                                && (ToogleTapInvertedLinkStorageFormatUpdater.IsStorageFormatUpToDate(nProjHandle)))
                            {
                                pMember.Value = "<NOT toggle/tap variable>";
                            }
                            // For Tab1: "<toggle/tap variable>" -> "<NOT toggle/tap variable>"
                            else if ("<NOT toggle/tap variable>".Equals(pMember.Value))
                            {
                                pMember.Value = "<toggle/tap variable>";
                            }
                        }
                    }
                }
            }
        }

        private void HandlePropertyViewItemTagChange(IPropertyViewNode pn, ref object currentValue, ArrayList oldValues)
        {
            PropertyViewItemTag tag = (PropertyViewItemTag)pn.Item.Tag;
            switch (tag)
            {
                case PropertyViewItemTag.ElementName:
                    {
                        InstanceName = (string)currentValue;

                        // Do not change, because used for styles
                        if (null != pn.Item.DataObject &&
                            (string)pn.Item.DataObject != InstanceName)
                        {
                            m_htObject2PropertyViewNode.Remove(pn.Item.DataObject);
                            oldValues.Add(pn.Item.DataObject);
                            m_htObject2PropertyViewNode[InstanceName] = pn;
                            pn.Item.DataObject = currentValue;
                        }
                        break;
                    }
                case PropertyViewItemTag.InputData:
                    {
                        OnInputDataChanged(currentValue, pn);
                        break;
                    }
                case PropertyViewItemTag.InputActionData:
                    {
                        // The cast throws if the value is not InputActionData; it serves only as a
                        // type check.
                        InputActionData iad = (InputActionData)currentValue;
                        pn.Item.DataObject = currentValue;
                        break;
                    }
                case PropertyViewItemTag.TabOrder:
                    {
                        // A number sets the tab order, "default" clears it to null and an empty
                        // string gives -1. Any other text leaves it unchanged.
                        int taborder;
                        if (Int32.TryParse((string)currentValue, out taborder))
                        {
                            TabOrder = taborder;
                        }
                        else if ((string)currentValue == "default")
                        {
                            TabOrder = null;
                        }
                        else if ((string)currentValue == "")
                        {
                            TabOrder = -1;
                        }
                        break;
                    }
                default:
                    {
                        oldValues.Add(pn.Item.DataObject);
                        break;
                    }
            }
        }

        private void HandleUserManagementItemTagChange(IPropertyViewNode pn, ref object currentValue, ArrayList oldValues)
        {
            UserManagementAccessRights = (ArrayList)currentValue;
            // This compares the lists by reference, so an equal list given as a new instance is
            // still re-keyed.
            if (pn.Item.DataObject != null && (ArrayList)pn.Item.DataObject != UserManagementAccessRights)
            {
                m_htObject2PropertyViewNode.Remove(pn.Item.DataObject);
                oldValues.Add(pn.Item.DataObject);
                m_htObject2PropertyViewNode[UserManagementAccessRights] = pn;
                pn.Item.DataObject = currentValue;
            }
        }

		private bool IsPositionMember(IVisualElemMember vem)
		{
			IVisualElemMember[] positionMembers = _veVisualElem.GetPositionMembers();
			for (int j = 0; j < positionMembers.Length; j++)
			{
				if (vem.Id == positionMembers[j].Id)
				{
					return true;
				}
			}
			return false;
		}

		private bool IsCenterMember(IVisualElemMember vem)
		{
			IVisualElemMember[] centerMembers = _veVisualElem.GetCenterMembers();
			for (int j = 0; j < centerMembers.Length; j++)
			{
				if (vem.Id == centerMembers[j].Id)
				{
					return true;
				}
			}
			return false;
		}



		private void SetCorrectConstantValueForColor(IConstantWithOptionalExpression cwoe, IVisualElemMember vem)
		{
			if (vem.Value is uint)
			{
				cwoe.Constant = vem.Value;
			}
			else if (vem.Value is Color)
			{
				Color c = (Color)vem.Value;
				cwoe.Constant = (uint)c.ToArgb();
			}
			else
			{
				ArrayList vemValArr = vem.Value as ArrayList;
				if (vemValArr != null &&
					vemValArr.Count == 1 &&
					vemValArr[0] is uint)
				{
					cwoe.Constant = vemValArr[0];
				}
			}
		}


		/// <summary>
		/// Rebuilds the named colour from the old constant and uses the member's original colour,
		/// plain or inside a one-element list, as the fallback.
		/// </summary>
		private void SetCorrectConstantValueForNamedColor(IConstantWithOptionalExpression cwoe, IVisualElemMember vem)
		{
			// Changed value is a color -> reconstruct named color
			object[] arrOldVal = (object[])cwoe.Constant;
			NamedStyleColor nsc = new NamedStyleColor(NamedColorHelper.GetColor(arrOldVal),
				NamedColorHelper.GetCanonicalName(arrOldVal));

			// Try to find fallback color within old value
			NamedStyleColor nscOldVal = vem.Value as NamedStyleColor;
			if (nscOldVal != null)
			{
				nsc.SetFallbackColor(nscOldVal.OriginalColor);
			}
			else
			{
				// Try to find NamedStyleColor within array, that is sometimes generated in UnitConfversionTypesControl.cs
				ArrayList vemValArr = vem.Value as ArrayList;
				if (vemValArr != null && vemValArr.Count == 1)
				{
					NamedStyleColor nscOldValArr = vemValArr[0] as NamedStyleColor;
					if (nscOldValArr != null)
					{
						nsc.SetFallbackColor(nscOldValArr.OriginalColor);
					}
				}
			}

			cwoe.Constant = nsc;
		}


		private void SetCorrectConstantValueForEnum(IConstantWithOptionalExpression cwoe, IVisualElemMember vem, IPropertyViewItem item)
		{
			// For date and time types
			if (string.IsNullOrEmpty(vem.Value.ToString()))
			{
				ArrayList childItems = item.ObjectWrapper.ArrayListObject;
				cwoe.Constant = childItems[0];
			}
		}


		private void SetCorrectConstantValueForObject(IConstantWithOptionalExpression cwoe, ITypeNode typeNode)
		{
			if (typeNode.ChildCount == 1)
			{
				IStructuredTypeNodeHasValue child = typeNode.GetChild(0) as IStructuredTypeNodeHasValue;
				if (child != null)
				{
					cwoe.Constant = child.Value;
				}
			}
		}


		private void SetCorrectConstantValueForConstantWithOptionalExpression(object currentValue, IVisualElemMember vem, ITypeNode typeNode, IPropertyViewItem item)
		{
			IConstantWithOptionalExpression cwoe = currentValue as IConstantWithOptionalExpression;
			// Only runs when the member holds a plain value; the constant is seeded from it and
			// then adjusted by kind.
			if (cwoe != null && ! (vem.Value is IConstantWithOptionalExpression) )
			{
				cwoe.Constant = vem.Value;

				if (NamedColorHelper.IsNamedColor(cwoe.Constant))
				{
					SetCorrectConstantValueForNamedColor(cwoe, vem);
				}
				else if (cwoe.Constant is Color)
				{
					SetCorrectConstantValueForColor(cwoe, vem);
				}
				else if (item.Type == PropertyViewType.PlcEnumWrapper)
				{
					SetCorrectConstantValueForEnum(cwoe, vem, item);
				}
				else if (item.Type == PropertyViewType.ComplexPropertyParent)
				{
					SetCorrectConstantValueForObject(cwoe, typeNode);
				}
			}
		}


		private void ResetMemberForConstantWithOptionalExpressionIfNecessary(object currentValue, IVisualElemMember vem, ITypeNode typeNode)
		{
			// When the member held a constant-with-expression and the new value does not, the node
			// value is set to null and the member is dropped from the list.
			if (vem.Value is IConstantWithOptionalExpression && !(currentValue is IConstantWithOptionalExpression) )
			{
				IStructuredTypeNodeHasValue2 toSetNull = typeNode as IStructuredTypeNodeHasValue2;
				if(toSetNull != null)
				{
					toSetNull.Value = null;
					_memberList.Remove(vem);
				}
			}
		}

    }
}
