using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Supplies the left and right trees of a text list compare and records accepted inserts,
	/// deletions and value changes in a modifications table, which Finish writes back to the left
	/// object. Changes always go to the left side.
	/// </summary>
	internal abstract class TextListBaseDiffContentProvider : IDiffGenericContentProvider, IDiffGenericContentProviderBase, IDiffGenericContentProviderBlockAccept
	{
		#region Data members

			// First objects that's being compared, projectInfo, ItemID, Guid and fileInfoHandle
			protected readonly int _nLeftProjectHandle;

			// Second object that's being compared, projectInfo, ItemID, Guid and fileInfoHandle
			protected readonly int _nRightProjectHandle;
			protected readonly Guid _leftObjectGuid;
			protected readonly Guid _rightObjectGuid;


			// Diff-Engine internal stuff
			protected IDiffGenericViewer _parentViewer;
			/// <summary>
			/// Created once per provider, so every accept made through this provider collects in
			/// the same table until Finish.
			/// </summary>
			protected readonly IDiffGenericModificationsTable _modifications;
			// needed for Language Values
			protected List<AdditionalLanguageValues> _additionalLanguageValues = new List<AdditionalLanguageValues>();
			abstract protected IDiffGenericNode GetTree(int projectHandle, Guid objectGuid);

		#endregion Data members

			/// <summary>
			/// When null, GetTextListObject falls back to casting the object itself.
			/// </summary>
			protected ITextListObjectProvider _textListObjectProvider= null;

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
			internal TextListBaseDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid,
													 int nRightProjectHandle, Guid rightObjectGuid, ITextListObjectProvider textListObjectProvider)
			{
                _nLeftProjectHandle = nLeftProjectHandle;
                _leftObjectGuid = leftObjectGuid;

                _nRightProjectHandle = nRightProjectHandle;
                _rightObjectGuid = rightObjectGuid;

				_textListObjectProvider = textListObjectProvider;

				// The table starts empty, so IsDirty reports false until something is accepted.
				_modifications = APEnvironment.CreateDiffModificationsTable();
			}

		#endregion Constructor

		#region IDiffGenericContentProvider Members

			/// <summary>
			/// Gets or sets the <see cref="IDiffGenericViewer"/>, to which this
			/// <see cref="IDiffGenericContentProvider"/> is attached (of which this is a content provider).
			/// </summary>
			/// <remarks>
			/// This property must be set by the con <see cref="IDiffGenericViewer"/> at a time
			/// when the content provider is clearly defined. Typically, this occurs when selecting
			/// content providers for the tree-parts.</remarks>
			public IDiffGenericViewer ParentViewer
			{
				get
				{
					return _parentViewer;
				}
				set
				{
					// Rejecting null here keeps GetParentNode and the block accept code, which use
					// the viewer without checks, from failing later.
					if (value == null)
					{
						throw new ArgumentNullException("ContainingViewer");
					}
					_parentViewer = value;
				}
			}

		/// <summary>
		/// Gets the tree of the left object.
		/// </summary>
			public IDiffGenericNode GetLeftTree()
			{
				return GetTree(_nLeftProjectHandle, _leftObjectGuid);
			}

		/// <summary>
		/// Gets the tree of the right object.
		/// </summary>
			public IDiffGenericNode GetRightTree()
			{
				return GetTree(_nRightProjectHandle, _rightObjectGuid);
			}

		#endregion //IDiffGenericContentProvider Members

		#region Handle before/after operations

		/// <summary>
		/// Determines whether a node can be inserted.
		/// </summary>
		/// <param name="node">The node in question.</param>
		/// <returns><c>True</c> for a node that is allowed to be added.</returns>
			private bool CanInsert(IDiffGenericNode node)
			{
				Debug.Assert(node != null, "node != null");

				IDiffGenericNodePair parent = GetParentNode(node);
				// An insert is only allowed when the parent already exists on the left side,
				// because Insert adds the node to that left parent's list.
				if (parent == null || parent.Left == null)
				{
					/*
					 * New in a new category is not allowed.
					 */
					return false;
				}

				IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_nLeftProjectHandle, _leftObjectGuid);
				// Enumeration text lists have a fixed set of items, so no item may be inserted
				// into them.
				if (typeof(ITextListEnumerationObject).IsAssignableFrom(metaObject.ObjectType))
				{
					return false;
				}

				// Only whole items can be inserted; IDs, defaults and language values cannot be
				// inserted on their own.
				return node is TextListItemNode;
			}
		/// <summary>
		/// Determines whether a node can be deleted.
		/// </summary>
		/// <param name="node">The node in question.</param>
		/// <returns><c>True</c> for a node that is allowed to be deleted.</returns>
			private bool CanDelete(IDiffGenericNode node)
			{
				Debug.Assert(node != null, "node != null");

				IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_nLeftProjectHandle, _leftObjectGuid);

				// Items of an enumeration cannot be removed either.
				if (typeof(ITextListEnumerationObject).IsAssignableFrom(metaObject.ObjectType))
				{
					return false;
				}

				return node is TextListItemNode;
			}

		#endregion //Handle before/after operations



		#region IDiffGenericContentProviderBlockAccept Members

		/// <summary>
		/// Determines whether the selected node can be accepted once in the tree, directly selected (node will be highlighted).
		/// </summary>
		/// <param name="selection">The node selected in any tree.</param>
		/// <returns><c>True</c> if the node can be accepted once in the tree.</returns>
		/// <remarks>
		/// For constant presence of a child of a node, the node itself must be accepted
		/// separately.
		/// Use <see cref="AcceptSingle"/> to accept the
		/// selected node once.
		/// </remarks>
		public bool CanAcceptSingle(IDiffGenericNodePair selection)
		{
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            // A missing left node marks an entry present only on the right, so accepting it means
            // inserting it.
            if (selection.Left == null)
			{
				// null for left means insert
				return CanInsert(selection.Right);
			}
			else if (selection.Right == null)
			{
				// null for right means delete
				return CanDelete(selection.Left);
			}
			else
			{
				// For a pair present on both sides, acceptance depends on the node types; a pair
				// of mismatched types is never accepted.
				IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_nLeftProjectHandle, _leftObjectGuid);
				// for enumerations the items must not be modified
				if(typeof(ITextListEnumerationObject).IsAssignableFrom(metaObject.ObjectType)
                    && selection.Left is TextListItemNode 
                    && selection.Right is TextListItemNode)
				{
					return false;
				}

				if(selection.Left is ValueDiffNode
					&& selection.Right is ValueDiffNode)
				{
					return true;
				}

				if(selection.Left is TextListItemNode
					&& selection.Right is TextListItemNode)
				{
					return true;
				}

				if(selection.Left is TextListIdNode
					&& selection.Right is TextListIdNode)
				{
					return true;
				}

				if(selection.Left is TextListDefaultNode
					&& selection.Right is TextListDefaultNode)
				{
					return true;
				}

				if(selection.Left is LanguageValueNode
					&& selection.Right is LanguageValueNode)
				{	
					return true;
				}

				if(selection.Left is SentinelCategoryDiffNode
					&& selection.Right is SentinelCategoryDiffNode)
				{	
					return true;
				}
				return false;
			}
		}

        /// <summary>
        /// Gets the parent of a node.
        /// </summary>
        /// <param name="node">A node, which will be used to retrieve it's parent.</param>
        /// <returns>The parent node pair, or <c>null</c> for nodes that don't have a parent.</returns>
        private IDiffGenericNodePair GetParentNode(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");
            Debug.Assert(ParentViewer != null, "ParentViewer != null");
            return ParentViewer.GetParentNode(node);
        }

		/// <summary>
		/// Inserts the specified node.
		/// </summary>
		/// <param name="nodeToInsert">The node to insert.</param>
		private void Insert(IDiffGenericNode nodeToInsert)
		{
			Debug.Assert(nodeToInsert != null, "nodeToInsert != null");
			// The node must be a list member and its parent's left side a list node, or the table
			// cannot record the insertion; CanInsert checks the parent side first.
			IDiffGenericListMemberNode listMemberNode = nodeToInsert as IDiffGenericListMemberNode;
			Debug.Assert(listMemberNode != null, "listMemberNode != null");

			IDiffGenericNodePair parent = GetParentNode(nodeToInsert);
			Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");
			IDiffGenericListNode listNode = parent.Left as IDiffGenericListNode;
			Debug.Assert(listNode != null, "listNode != null");

			// This only records the insertion; the object is changed later in Finish.
			_modifications.AcceptInsertionToList(listNode, listMemberNode);
		}
		/// <summary>
		/// Deletes the specified node.
		/// </summary>
		/// <param name="nodeToDelete">The node to delete.</param>
		private void Delete(IDiffGenericNode nodeToDelete)
		{
			Debug.Assert(nodeToDelete != null, "nodeToDelete != null");
			IDiffGenericListMemberNode listMemberNode = nodeToDelete as IDiffGenericListMemberNode;
			Debug.Assert(listMemberNode != null, "listMemberNode != null");

			IDiffGenericNodePair parent = GetParentNode(nodeToDelete);
			Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");
			IDiffGenericListNode listNode = parent.Left as IDiffGenericListNode;
			Debug.Assert(listNode != null, "listNode != null");

			// Recorded only; the left object is changed when Finish commits.
			_modifications.AcceptDeletionFromList(listNode, listMemberNode);
		}


		/// <summary>
		/// AcceptSingle
		/// </summary>
		public bool AcceptSingle(IDiffGenericNodePair selection)
		{
			if(selection == null)
			{
				throw new ArgumentNullException("selection");
			}
			
			if (selection.Left == null)
			{
				// null for left means insert
				Insert(selection.Right);
			}
			else if (selection.Right == null)
			{
				// null for right means delete
				Delete(selection.Left);
			}
			else
			{
				_modifications.AcceptValueModification(selection);
			}

			// Always true, because every branch above records its change without reporting
			// failure.
			return true;
		}


		/// <summary>
		/// Determines whether the current differences have been changed (accepted).
		/// </summary>
		/// <returns><c>True</c> for any changes, which can be saved to the object.</returns>
		public bool IsDirty()
		{
			return _modifications.IsDirty();
		}

		/// <summary>
		/// Adds an additional language value, which is a value for a not (yet) existing language in the original var decl
		/// </summary>
		/// <param name="addValue">AdditionalLanguageValues object with all data</param>
		internal void AddAdditionalLanguageValue(AdditionalLanguageValues addValue)
		{
			// Duplicates are not filtered, so the same row and language can appear twice; the
			// later entry is applied last and wins.
			_additionalLanguageValues.Add(addValue);
		}
		
		/// <summary>
		/// Sets the TextListObject provider in case the compare is just on  the existing object
		/// </summary>
		/// <param name="textListObjectProvider">instance of a provider to provide the TextListObject</param>
		public void SetTextListObjectProvider(ITextListObjectProvider textListObjectProvider)
		{
			_textListObjectProvider = textListObjectProvider;
		}
		/// <summary>
		/// Gets the ItextListObject from the base object, either just passing through if it is already of the right interface, 
		/// or by calling the ITextListObjectProvider which normally uses the LM instead
		/// </summary>
		/// <param name="obj">base object</param>
		/// <returns>ItextListObject instance</returns>
		public ITextListObject GetTextListObject(IObject obj)
		{
			ITextListObject textListObj = null;

			if(this._textListObjectProvider != null)
			{
				textListObj = _textListObjectProvider.GetTextListObject(obj);
			}
			else if(obj is ITextListObject)
			{
				textListObj = obj as ITextListObject;
			}

			return textListObj;
		}

		/// <summary>
		/// Complete the acceptance of all modifications.
		/// </summary>
		public void Finish(bool commit)
		{
			// Nothing is written when the caller cancels or nothing was accepted, so the object is
			// never opened for writing in those cases.
			if (!commit || !IsDirty())
			{
				return;
			}

			IMetaObject metaObject = null;
			try
			{
				metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);
				// Cleared before AssignModifications so the list holds only values produced by
				// this commit, never leftovers from an earlier one.
				_additionalLanguageValues.Clear();
				_modifications.AssignModifications(metaObject.Object);
	
				if(_additionalLanguageValues.Count > 0)
				{
					// if its the enumeration use LM object function ChangeLanguageText
					if(metaObject.Object is ITextListObject || metaObject.Object is ITextListEnumerationObject)
					{
						ITextListObject textList = GetTextListObject(metaObject.Object);
						Debug.Assert(textList != null, "textList != null");

						ArrayList languages = textList.Languages;

						foreach(AdditionalLanguageValues addValues in _additionalLanguageValues)
						{
							int row = -1;
							// Rows are found by ID rather than by position, because accepted
							// inserts and deletions may have shifted the row indexes.
							if(textList.ContainsText(addValues.RowId, 0, out row))
							{
								ITextListRow textListRow = textList.GetTextListRowAt(row);

								// i is the column index in LanguageTexts matching the position of
								// the language in textList.Languages.
								int i = 0;
								foreach(string language in languages)
								{
									if(language == addValues.Language)
									{
										if(i < textListRow.LanguageTexts.Count)
										{
											// The value goes into an existing column; a short
											// row is first padded up to the column, then the
											// value is appended.
											textListRow.LanguageTexts[i] = addValues.Value.ToString();
										}
										else
										{
											while(textListRow.LanguageTexts.Count < i)
											{
												textListRow.LanguageTexts.Add("");
											}
											textListRow.LanguageTexts.Add(addValues.Value.ToString());
										}
									}
									i++;
								}
								// Pads the row with empty texts, so a row with 1 text in a list of
								// 3 languages ends up with 3 entries.
								while(textListRow.LanguageTexts.Count < languages.Count)
								{
									textListRow.LanguageTexts.Add("");
								}
							}
						}
					}
				}
			}
			finally
			{
				// Runs in finally so the object taken for modification is always handed back, even
				// when an assignment throws.
				if(metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(metaObject, commit, this);
				}
			}
		}


		/// <summary>
		/// Determines whether the selected node can be accepted once in the tree, directly selected (node will be highlighted).
		/// </summary>
		/// <param name="selection">The node selected in any tree.</param>
		/// <returns><c>True</c> if the node can be accepted once in the tree.</returns>
		/// <remarks>
		/// For constant presence of a child of a node, the node itself must be accepted
		/// separately.
		/// Use <see cref="AcceptSingle"/> to accept the
		/// selected node once.
		/// </remarks>
		public bool CanAcceptBlock(IDiffGenericNodePair selection)
		{
			if(selection == null)
			{
				throw new System.ArgumentNullException("selection");
			}

			bool canAccept = false;

			// A language node is block-acceptable only as a heading under the list's languages,
			// not when it sits below an item.
			if(selection.Left != null && selection.Left is LanguageDiffNode
				&& !((LanguageDiffNode)selection.Left).ChildOfItemNode)
			{
				canAccept = true;
			}
			else if(selection.Right != null && selection.Right is LanguageDiffNode
				&& ! ((LanguageDiffNode)selection.Right).ChildOfItemNode)
			{
				canAccept = true;
			}

			// A whole item can always be block-accepted, including its children.
			if(selection.Left != null && selection.Left is TextListItemNode)
			{
				canAccept = true;
			}
			else if(selection.Right != null && selection.Right is TextListItemNode)
			{
				canAccept = true;
			}
			return canAccept;
		}

		private void AcceptLanguageNode(IDiffGenericNodePair selection,
										IDiffGenericNodePair languageNode,
										Dictionary<IDiffGenericNodePair, bool> acceptedNodes)
		{
			LanguageDiffNode languageNodeIn = null;
			LanguageDiffNode languageNodeCheck = null;

			// A selection with no right node is a deletion, so the left sides are compared;
			// otherwise the right sides are.
			if(selection.Right == null)
			{
				languageNodeIn = selection.Left as LanguageDiffNode;
				languageNodeCheck = languageNode.Left as LanguageDiffNode;
			}
			else
			{
				languageNodeIn = selection.Right as LanguageDiffNode;
				languageNodeCheck = languageNode.Right as LanguageDiffNode;
			}

			Debug.Assert(languageNodeIn != null, "languageNodeIn != null");

			// Only language nodes with the same text as the selected one are included; each is
			// recorded as accepted.
			if(languageNodeCheck != null && languageNodeIn.EqualsFlat(languageNodeCheck))
			{
				// Dictionary.Add throws if the same node pair is reached twice in one block
				// accept.
				acceptedNodes.Add(languageNode, true);
				foreach(IDiffGenericNodePair child in _parentViewer.GetChildren(languageNode))
				{
					// This checks languageNode rather than child, so for an insert or delete the
					// same node is recorded once for each child.
					if (languageNode.Left == null)
					{
						// null for left means insert
						Insert(languageNode.Right);
					}
					else if (languageNode.Right == null)
					{
						// null for right means delete
						Delete(languageNode.Left);
					}
					else
					{
						_modifications.AcceptValueModification(child);
					}
				}
			}
		}
		/// <summary>
		/// Accepts the selected modifications and all contained 
		/// modifications as well.
		/// </summary>
		/// <param name="selection">The selected node</param>
		/// <returns>
		/// A <see cref="Dictionary&lt;IDiffGenericNodePair, bool&gt;"/>, which contains all
		/// handled node pairs with their status (<c>True</c> for accepted, <c>false</c>
		/// for any difference) after the operation.
		/// </returns>
		public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>>
		AcceptBlock(IDiffGenericNodePair selection)
		{
			// The selection itself is always accepted first, exactly as in AcceptSingle.
			if (selection.Left == null)
			{
				// null for left means insert
				Insert(selection.Right);
			}
			else if (selection.Right == null)
			{
				// null for right means delete
				Delete(selection.Left);
			}
			else
			{
				_modifications.AcceptValueModification(selection);
			}

			Dictionary<IDiffGenericNodePair, bool> acceptedNodes = new Dictionary<IDiffGenericNodePair, bool>();
			// An item is accepted as a whole, so there is no need to search for matching language
			// nodes in other items.
			if((selection.Left != null && selection.Left is TextListItemNode)
				|| (selection.Right != null && selection.Right is TextListItemNode))
			{
				acceptedNodes.Add(selection, true);
				return acceptedNodes;
			}
			// The grandparent is the category node holding both the items list and the languages
			// list.
			IDiffGenericNodePair parent = _parentViewer.GetParentNode(selection);
			IDiffGenericNodePair grandParent = _parentViewer.GetParentNode(parent);

			// Walks category, items list, each item, its languages node and each language node,
			// accepting every language node that matches the selection.
			foreach(IDiffGenericNodePair child in _parentViewer.GetChildren(grandParent))
			{
				if(child.Left != null && child.Right != null
					&& child.Left is TextListItemsDiffNode
					&& child.Right is TextListItemsDiffNode)
				{
					// iterate over TextListItemsDiffNode
					foreach(IDiffGenericNodePair itemsnodepair in _parentViewer.GetChildren(child))
					{
						foreach(IDiffGenericNodePair node in _parentViewer.GetChildren(itemsnodepair))
						{
							if(node.Left != null && node.Right != null
								&& node.Left is LanguagesDiffNode && node.Right is LanguagesDiffNode)
							{
								// iterate over LanguagesDiffNode
								foreach(IDiffGenericNodePair langnode in _parentViewer.GetChildren(node))
								{
									AcceptLanguageNode(selection, langnode, acceptedNodes);
								}
							}
						}
					}
				}
			}

			// Added last, because a selection that is itself a language node would not match any
			// node within the items.
			acceptedNodes.Add(selection, true);
			return acceptedNodes;
		}

		#endregion
	}
}
