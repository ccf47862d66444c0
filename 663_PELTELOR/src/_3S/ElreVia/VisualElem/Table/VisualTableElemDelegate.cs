using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.Table.RendererEditor;
using PELTELOR.ElreVia.VisualElem.Table.VisualEditActions;
using PELTELOR.ElreVia.VisualElem.Table.ComplexPropertyChangeListener;
using PELTELOR.ElreVia.VisualElem.Table.Merge;

namespace PELTELOR.ElreVia.VisualElem.Table
{
	/// <summary>
	/// Defines the delegate code for a table object.
	/// </summary>
	[TypeGuid("{BC2A4FA5-14BB-4918-8204-CD9A59198925}")]
	public sealed class VisualTableElemDelegate : IVisualElemDelegate3, IVisualElemDelegateNotifySubElements
	{
		#region Fields

		/// <summary>
		/// Contains a mapping between crc32 and xml paths to properties that are supposed to be
		/// copied from template to column widget.
		/// </summary>
		// At the moment this is a static Hashtable, which will not change over time.
		// Why? The paths are hardcoded in a file and can at the moment not changed, so loading
		// it per VE-instance would be absurd performance-exhaustive.
		private static readonly System.Collections.Hashtable IDS_TO_COPY;

		/// <summary>
		/// How many columns shall be analyzed at most for copying text variables?
		/// </summary>
		private static readonly int MAX_COUNT_COLUMNS = 100;

		/// <summary>
		/// Gets all the columns as the index is increasing.
		/// </summary>
		private static readonly string[] PATHS_TO_COPY = new string[] {"Columns.Column.[{0}].Template.m_pTextChanges..pVarText",
			"Columns.Column.[{0}].Template.m_StaticTexts.pstText"};
        /// <summary>
        /// CRC of the TEXT_VARIABLE_PATTERN
        /// </summary>
        private static readonly long TEXT_VARIABLE_CRC;
	
		#endregion

        /// <summary>
        /// Precomputes the CRC32 of every template path that may be copied, for columns 0 to 99 and
        /// for each pattern in PATHS_TO_COPY, so BeforeGetSubElements can test a member id with one
        /// hash lookup. A column index of 100 or more gets no entry, and its template texts are
        /// never copied.
        /// </summary>
        static VisualTableElemDelegate()
        {
            string stPath = null;
            long lCrcPath = 0;
            IDS_TO_COPY = new System.Collections.Hashtable();
            for(int i = 0;i < MAX_COUNT_COLUMNS;i++)
            {
                for(int j = 0;j < PATHS_TO_COPY.Length;j++)
                {
                    // The pattern's "{0}" takes the column index, so column 3 with the first
                    // pattern gives "Columns.Column.[3].Template.m_pTextChanges..pVarText".
                    stPath = string.Format(PATHS_TO_COPY[j], i);
                    lCrcPath = Utilities.CalculateCrc32(stPath);
                    // Hashtable.Add throws on a duplicate key, so two generated paths with the
                    // same CRC32 would fail the static constructor and make the type unusable.
                    IDS_TO_COPY.Add(lCrcPath, stPath);
                }
            }
            // Cached once so NotifySubElementMemberChanged can recognise a text variable change by
            // comparing ids alone.
            TEXT_VARIABLE_CRC = Utilities.CalculateCrc32(TreeBuilder.TEXT_VARIABLE_PATTERN);
        }
		#region Ctor

		/// <summary>
		/// initialize a new instance of the VisualTableElemDelegate class.
		/// </summary>
		public VisualTableElemDelegate()
		{
		}

		#endregion

		#region IVisualElemDelegate Members

		/// <summary>
		/// Called after a visual element was created in VisualEditor
		/// </summary>
		/// <param name="visualElemMemberProvider">The object of which the tree was created.</param>
		public void AfterCreate(IVisualElemMemberProvider visualElemMemberProvider)
		{
            // Creates the "Columns" member before any defaults are written, which puts the column
            // container in place on every new table.
            visualElemMemberProvider.GetVisualElemMember("Columns", true, null);

			// table widget is now only in visuel but the
			// ComboBoxTable, which uses this class, is in TargetVisu
			// so there are 2 versions of Neutral and 2 of Target
			IVisualElem17 v17 = visualElemMemberProvider as IVisualElem17;
			bool bModifyHeightAndWidth = true;

			if(v17 != null && Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 5, 0) && v17.ElementName == "ComboBoxTable")
			{
				// ComboBoxTable already has a good default width and height
				bModifyHeightAndWidth = false;
			}

			if (bModifyHeightAndWidth)
			{
				// Element size
				SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iHeight", 130 );
				SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iWidth", 230 );
			}

			//  Show the row header
			SetDefaultValue(visualElemMemberProvider, "ShowRowHeader", true );
			//  Show the column header
			SetDefaultValue(visualElemMemberProvider, "ShowColumnHeader", true );
			//  Row height in visual units
			SetDefaultValue(visualElemMemberProvider, "RowHeight", 20 );
			//  Size of vertical and horizontal scrollbar in visual units, 0 if no scrolling supported
			SetDefaultValue(visualElemMemberProvider, "ScrollbarSize", 20 );
			//  Width of the row header in visual units
			SetDefaultValue(visualElemMemberProvider, "RowHeaderWidth", 40 );
			//  Index of first visible data row 
			SetDefaultValue(visualElemMemberProvider, "FirstRowIndex", 0 );
			//  Fill color of the table
			SetDefaultValue(visualElemMemberProvider, "m_StaticColors.NormalColors.dwFillColor", 0xFFD4D0C8u );
		}

		/// <summary>
		/// Called after a visual element was deserialized in VisualEditor
		/// </summary>
		/// <param name="typeNodeTree">The tree of the ve.</param>
		/// <param name="visualElemMemberProvider">The object of which the tree was created.</param>
		public void AfterDeserialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider
									)
		{
			//no implementation necessary
		}

		/// <summary>
		/// Sets the member to the default value, creating it if necessary
		/// </summary>
		/// <param name="visualElemMemberProvider">The interface to the visual element</param>
		/// <param name="stPath">The typnode path of the member whose value shall be set to the defaul value</param>
		/// <param name="initValue">The value to use as default value</param>
		private void SetDefaultValue(IVisualElemMemberProvider visualElemMemberProvider, string stPath, object initValue)
		{
			// Passing initValue here means a member that doesn't exist yet is created with that
			// value. The assignment below then overwrites a member that already existed.
			IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(stPath, true, initValue);
			if (member != null)
			{
				member.Value = initValue;
			}
		}

		/// <summary>
		/// This function is called after a VisualElem's propertyView tree has been created. It can be used to
		/// insert code related nodes from subelements, like local or global variable references.
		/// </summary>
		/// <param name="subelements">HashTable containing all subelements, by key -> subelement</param>
		/// <param name="guidOwningObject">Guid of the instance of the VisualElement's objecthandler, needed when creating modell references.</param>
		/// <param name="htObject2PropertyViewNode">HashTable containing mapping of typenodes to propertyviewnodes. If new propertyviewnodes are created their entry must be added!</param>
		/// <param name="caller">Reference to the calling visualemlent</param>
		public System.Collections.Hashtable AfterCreatePropertyTree(System.Collections.Hashtable subelements, System.Guid guidOwningObject, System.Collections.Hashtable htObject2PropertyViewNode, IVisualElem caller)
		{
			// Stays null when the caller isn't a GenericVisualElem, and InsertInputNodes gets that
			// null.
			GenericVisualElem visuElem = null;

			if(caller is GenericVisualElem)
			{
				visuElem = (GenericVisualElem)caller;
			}
					
			return TreeBuilder.Instance.InsertInputNodes(htObject2PropertyViewNode, guidOwningObject, subelements, visuElem);
		}

		/// <summary>
		/// Called before obtaining the subelements of a <see cref="GenericVisualElem"/> object.
		/// </summary>
		/// <param name="subelements">Collection containing the subelements.</param>
        public void BeforeGetSubElements(Hashtable subelements, IVisualElem callingElem)
		{
			// This is a direct cast, so a caller that isn't a GenericVisualElem throws
			// InvalidCastException rather than being skipped.
			GenericVisualElem genericCaller = (GenericVisualElem)callingElem;

			IVisualElemMember sourceMember = null;
			Hashtable memberCache = null;

			// Only subelements that are GenericVisualElem instances under string keys are handled;
			// every other entry is skipped without notice.
			foreach (object obj in subelements.Keys)
			{
				GenericVisualElem subElement = subelements[obj] as GenericVisualElem;
				if(subElement != null)
				{
					string key = obj as string;
					if(key != null)
					{
                        // get the subelement member's values one time
                        // and not every time they are copied
                        VisualElemMemberList subVisualElemMemberList = subElement.VisualElemMemberList;
                        // Built fresh for each subelement so member lookups by id cost one hash
                        // probe. A duplicate Id inside one subelement's member list would make Add
                        // throw.
                        memberCache = new Hashtable();
                        foreach(IVisualElemMember subSubMember in subVisualElemMemberList)
                        {
                            memberCache.Add(subSubMember.Id, subSubMember);
                        }

						foreach(IVisualElemMember targetMember in genericCaller.VisualElemMemberList)
						{
						    // A value is copied only when the id is in this subelement and is also
						    // one of the precomputed template text paths. All other members of the
						    // caller are left alone.
						    if(memberCache.ContainsKey(targetMember.Id) && IDS_TO_COPY.ContainsKey(targetMember.Id))
                            {
								sourceMember = (IVisualElemMember)memberCache[targetMember.Id];

								if (sourceMember.Value != null)
								{
                                    string stringValue = sourceMember.Value as string;
                                    // A null value, or an empty string, never overwrites the
                                    // target, so an unset template text doesn't wipe out an
                                    // existing one. Non-string values are copied whenever they are
                                    // non-null.
                                    if (stringValue != null)
                                    {
                                        if (!string.IsNullOrEmpty(stringValue))
                                        {
                                            targetMember.Value = sourceMember.Value;
                                        }
                                    }
                                    else
                                    {
                                        targetMember.Value = sourceMember.Value;
                                    }
								}
							}
						}

						// copy text variable! (this idea is mainly concerned about the table widget)
						IVisualElemMember text_variable_member = callingElem.GetVisualElemMember(this.FullTextVariablePath(key));
						object value = null;
						if (text_variable_member != null)
						{
							value = text_variable_member.Value;
						}

                        // The member is created on the subelement even when the main element has
                        // no value, so the subelement always ends up with a text variable member.
                        text_variable_member = subElement.GetVisualElemMember(TreeBuilder.TEXT_VARIABLE_PATTERN, true, value);
                        if (value != null && text_variable_member != null)
						{
							text_variable_member.Value = value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Called by generic visu element to determine whether the delegate needs an AfterSerialize call back
		/// </summary>
		/// <returns>Requests AfterSerialize callback when true is returned</returns>
		public bool NeedsAfterSerialize()
		{
			// Always true, so AfterSerialize is always called back; here it only forwards to the
			// empty AfterDeserialize.
			return true;
		}

		/// <summary>
		/// Called after a visual element was serialized in VisualEditor
		/// </summary>
		/// <param name="typeNodeTree">The tree of the ve.</param>
		/// <param name="visualElemMemberProvider">The object of which the tree was created.</param>
		public void AfterSerialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider
									)
		{
			AfterDeserialize(typeNodeTree, visualElemMemberProvider);
		}

		/// <summary>
		/// Gives the GenericVisuElem the possibility to return some additional data.
		/// The data identification object whichData decides which data is requested.
		/// </summary>
		/// <param name="whichData">object identifying the type of data to return</param>
		/// <param name="visualElemMemberProvider">The IVisualElemMemberProvider providing the VisualElementMembers.</param>
		/// <returns></returns>
		public object GetAdditionalData(object whichData, IVisualElemMemberProvider visualElemMemberProvider)
		{
			object returnValue = null;
			if (whichData != null )
			{
				if(whichData is string )
				{
					// Only these two string keys return data. Any other request, a non-string
					// request or a null request returns null.
					if("ArrayVarType".Equals(whichData) || "OriginalArrayBounds".Equals(whichData))
					{
						// _DataArrayDesc is a hidden node, containing additional information
                        IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(DataArrayComplexPropertyChangeListener.ARRAY_TYPE_MEMBER, false, null);
						if(member != null)
						{
							DataVariableInformation dvi = null;
							// Returns null when the hidden array-description member is absent or
							// doesn't hold a DataVariableInformation.
							if( member.Value != null && member.Value is DataVariableInformation )
							{
								dvi = (DataVariableInformation)member.Value;

								if("ArrayVarType".Equals(whichData))
								{
									returnValue = dvi.DataArrayType;
								}
								else if("OriginalArrayBounds".Equals(whichData))
								{
									returnValue = dvi.ArrayBounds;
								}
							}
						}
					}
				}
			}
			return returnValue;
		}

		/// <summary>
		/// For the VisualElem's subElements the inputs of these element has to be mapped to the GenericVisualElems Input-Configuration.
		/// </summary>
		/// <param name="subelements">Hashtable containing the subelements, with key -> subelement</param>
		/// <returns>Complete Input-Configuration</returns>
		public IInputEvent[] GetInternalInputEvents(System.Collections.Hashtable subelements, IVisualElem callingElem)
		{
			IInputEvent [] returnValue = null;
			IInputEvent[] inputs = null;

			List<IInputEvent> allInputs = new List<IInputEvent>();
			
			// Events from all GenericVisualElem subelements are joined in the Hashtable's
			// enumeration order, which is not defined. Callers should not count on the order.
			foreach(object obj in subelements.Values)
			{
				GenericVisualElem subelem = obj as GenericVisualElem;
				if(subelem == null)
					continue;

				inputs = subelem.InputConfiguration.InputEvents;
				if(inputs != null && inputs.Length > 0)
					allInputs.AddRange(inputs);
			}

			// Always returns an array, which is empty rather than null when no subelement has
			// inputs.
			returnValue = new IInputEvent[allInputs.Count];
			allInputs.CopyTo(returnValue);
			
			return returnValue;
		}

		#endregion

		#region IVisualElemDelegate3 Members

		/// <summary>
		/// Returns true if the sub element is active, that means if the property dialog is to be shown or not.
		/// </summary>
		/// <param name="element">The main element.</param>
		/// <param name="subElement">The sub element.</param>
		/// <returns>True iff the subelement is active.</returns>
		public bool IsSubelementActive(IVisualElem element, IVisualElem subElement)
		{
		   bool returnValue = true;

		   // Any subelement whose instance name doesn't contain ".Template" counts as active. A
		   // template subelement is active only while its column's "Selected" member is true.
		   int templateIndex = subElement.InstanceName.IndexOf(".Template");
		   if(templateIndex >= 0)
		   {
			  // element is in template mode if value of column.Selected is true
			  string selectedParam = subElement.InstanceName.Substring(0, templateIndex) + ".Selected";
			  IVisualElemMember paramMember = element.GetVisualElemMember(selectedParam);

			  // A missing or non-bool Selected member makes the template inactive.
			  returnValue = false;

			  if(paramMember != null && paramMember.Value != null && paramMember.Value is bool )
			  {
				 returnValue = (bool) paramMember.Value;
			  }
		   }
		  
		   return returnValue;
		}

		/// <summary>
		/// Is called when a child was inserted into a dynamic array node.
		/// </summary>
		/// <param name="visualElemMemberProvider">The element member provider.</param>
		/// <param name="dynamicArrayNode">The dynamic array node.</param>
		/// <param name="child">The inserted child.</param>
		public void DynamicArrayChildInserted(IVisualElemMemberProvider visualElemMemberProvider, IDynamicArrayNode dynamicArrayNode, ITypeNode child)
		{
			// not implemented
		}

		/// <summary>
		/// Is called when a child was deleted from a dynamic array node.
		/// </summary>
		/// <param name="visualElemMemberProvider">The element member provider.</param>
		/// <param name="dynamicArrayNode">The dynamic array node.</param>
		/// <param name="iDeleteIndex">The index of the deleted child.</param>
		public void DynamicArrayChildDeleted(IVisualElemMemberProvider visualElemMemberProvider, IDynamicArrayNode dynamicArrayNode, int iDeleteIndex)
		{
			// not implemented
		}

		/// <summary>
		/// Called after a visual element was deserialized in VisualEditor
		/// </summary>
		/// <param name="visualElem">visualElem with the loaded data</param>
		/// <param name="visualElemMemberProvider">The object of which the tree was created.</param>
		public void AfterDeserialize2(IVisualElem visualElem, IVisualElemMemberProvider visualElemMemberProvider)
		{
			// not implemented
		}

		/// <summary>
		/// Called after a visual element was serialized in VisualEditor
		/// </summary>
		/// <param name="visualElem">visualElem that needs more serializaton</param>
		/// <param name="visualElemMemberProvider">The object of which the tree was created.</param>
		public void AfterSerialize2(IVisualElem visualElem, IVisualElemMemberProvider visualElemMemberProvider)
		{
			// not implemented
		}

		#endregion

        #region IVisualElemDelegateNotifySubElements Members

        /// <summary>
        /// This is called in the sub element if the value of the member owned by the this sub element has been changed.
        /// </summary>
        /// <param name="mainElem">The main visual element.</param>
        /// <param name="subElem">The sub element the member belongs to.</param>
        /// <param name="lMemberId">The id of the changed member in the owning sub element.</param>
        public void NotifySubElementMemberChanged(IVisualElem mainElem, IVisualElem subElem, long lMemberId)
        {
            if(mainElem == null)
            {
                throw new ArgumentNullException("mainElem");
            }
            if(subElem == null)
            {
                throw new ArgumentNullException("subElem");
            }

            GenericVisualElem gveMain = (GenericVisualElem)mainElem;
            GenericVisualElem gveSub = (GenericVisualElem)subElem;

            // Only a text variable change is passed up. Changes to any other sub member are
            // ignored.
            if(lMemberId == TEXT_VARIABLE_CRC)
            {
                foreach(DictionaryEntry de in gveMain.SubElements)
                {
                    // Looks up the subelement's key by reference equality, since the main-side
                    // path is built from that key.
                    if(de.Key is string && de.Value is IVisualElem && (IVisualElem)de.Value == subElem)
                    {
                        Debug.Assert(((string)de.Key) == subElem.InstanceName,
                            "(string)de.Key == subElem.InstanceName");

                        IVisualElemMember memberMain = gveMain.GetVisualElemMember(this.FullTextVariablePath((string)de.Key));

                        VisualElemMemberList memberListSub = (VisualElemMemberList)gveSub.MemberList;

                        // main does not have a TextVariable, so don't do anything about it
                        if(memberMain == null)
                        {
                            // Stops the search, because a subelement occurs under only one key, so
                            // no other entry can match.
                            break;
                        }
                        
                        IVisualElemMember memberSub = memberListSub.GetVisualElemMemberByTypeNodeId(lMemberId);
                        Debug.Assert(memberSub != null, "memberSub != null");
                        // This is the reverse of the copy in BeforeGetSubElements: a text variable
                        // edited in the subelement is written back to the main element.
                        memberMain.Value = memberSub.Value;
                        return;
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds the instance name of the sub element to the complete path to the text variable from the main element.
        /// </summary>
        /// <param name="stSubElemKey">The name of the element.</param>
        /// <returns>The full path to the text variable, starting from the main element.</returns>
        private string FullTextVariablePath(string stSubElemKey)
        {
            // For key "Columns.Column.[1].Template" this gives that key, then a dot, then
            // TreeBuilder.TEXT_VARIABLE_PATTERN.
            return string.Format("{0}.{1}", stSubElemKey, TreeBuilder.TEXT_VARIABLE_PATTERN);
        }
        #endregion
    }
}
