/*
 * Decides how changes to open-dialog input actions may be accepted in the project-compare view. A
 * nested navigator climbs a fixed two levels from a selected dialog-name or parameter node to the
 * action's root pair. Child 0 of that root is a category holding the single dialog-name pair, and
 * child 1 is the parameter list. A parameter may be accepted on its own only when both sides have
 * the same dialog name and every parameter pair has the same names on both sides. Otherwise the
 * block path accepts the dialog name, then inserts right-side parameters and deletes left-side
 * ones in the modifications table, yielding each touched UI pair.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.VisualElem
{
	internal class InputOpenDialogDiffBehaviourOverride : IInputActionDiffBehaviourOverride
	{
		#region Class NodeHierarchyNavigator
		/// <summary>
		/// Keeps the viewer and the root pair found at construction; each lookup re-reads the
		/// root's children from the viewer, so results follow the viewer's current tree.
		/// </summary>
		private class NodeHierarchyNavigator
		{
			private readonly IDiffGenericViewer _viewer;
			private readonly IDiffGenericNodePair _root;

			internal NodeHierarchyNavigator(IDiffGenericContentProviderBase provider, 
											IDiffGenericNodePair currentNode,
											uint numLayersUpForRoot)
			{
				Debug.Assert(provider != null, "provider != null");
				Debug.Assert(currentNode != null, "currentNode != null");

				this._viewer = InputsDiffUtils.GetParentViewer(provider);
				Debug.Assert(_viewer != null, "_viewer != null");

				// All callers here pass two layers: parameter to list to root, or dialog name to
				// category to root.
				for (uint u = 0; u < numLayersUpForRoot; u++)
				{
					currentNode = _viewer.GetParentNode(currentNode);
					Debug.Assert(currentNode != null, "currentNode != null");
				}

				this._root = currentNode;
			}

			/// <summary>
			/// The category pair is asserted to have exactly one child, the dialog-name pair.
			/// </summary>
			internal IDiffGenericNodePair GetDialogNameNodes()
			{
				IDiffGenericNodePair dialogCategory = GetRootChild(0);
				Debug.Assert(dialogCategory != null, "dialogCategory != null");

				IEnumerable<IDiffGenericNodePair> dialogName = this._viewer.GetChildren(dialogCategory);
				Debug.Assert(Fun.Count(dialogName) == 1, "Fun.Count(dialogName) == 1");

				return Fun.First(dialogName);
			}
			internal IDiffGenericNodePair GetParameterListNode()
			{
				// No "null == parameterList" check, because this node isn't as of now shown in UI
				// and thus can't have been modified
				return GetRootChild(1);
			}
			internal IEnumerable<IDiffGenericNodePair> GetParameterNodes()
			{
				IDiffGenericNodePair parameterList = GetRootChild(1);
				Debug.Assert(parameterList != null, "parameterList != null");
				return this._viewer.GetChildren(parameterList);
			}

			/// <summary>
			/// Fun.Nth picks by position, so the order of the root's children matters: 0 is the
			/// dialog-name category, 1 the parameter list.
			/// </summary>
			private IDiffGenericNodePair GetRootChild(int index)
			{
				IEnumerable<IDiffGenericNodePair> children = this._viewer.GetChildren(this._root);
				Debug.Assert(Fun.Count(children) > index, "Fun.Count(children) > index");
				return Fun.Nth(index, children);
			}
		}
		#endregion //end Class NodeHierarchyNavigator

		#region IInputActionDiffBehaviourOverride implementation
		/// <summary>
		/// A parameter pair with a missing side (added or removed parameter) is never accepted
		/// singly; CanAcceptBlock takes it instead.
		/// </summary>
		public bool CanAcceptSingle(InputActionsDiffSnippetProviderBase provider,
									IDiffGenericNodePair selection)
		{
			Debug.Assert(provider != null, "provider != null");

			if (!provider.CanAcceptSingle(selection))
			{
				return false;
			}

			InputOpenDialogDiffNodeParameter left = selection.Left as InputOpenDialogDiffNodeParameter;
			InputOpenDialogDiffNodeParameter right = selection.Right as InputOpenDialogDiffNodeParameter;
			if (left == null || right == null)
			{
				return false; // no pair of arguments to test...
			}

			NodeHierarchyNavigator navi = new NodeHierarchyNavigator(provider, 
																	 selection,
																	 2);
			IDiffGenericNodePair dialogName = navi.GetDialogNameNodes();
			Debug.Assert(dialogName != null, "dialogName != null");
			InputOpenDialogDiffNodeDialogName nameLeft = dialogName.Left as InputOpenDialogDiffNodeDialogName;
			InputOpenDialogDiffNodeDialogName nameRight = dialogName.Right as InputOpenDialogDiffNodeDialogName;
			Debug.Assert(nameLeft != null && nameRight != null, "nameLeft != null && nameRight != null");
			// If the dialog names differ, single accept is refused, and CanAcceptBlock then
			// returns true for this parameter pair.
			if (nameLeft.DialogName != nameRight.DialogName)
			{
				return false;
			}

			// Every parameter pair, not just the selected one, must exist on both sides with
			// matching names, though values may differ; one pair with a null side or differing
			// names makes the result false.
			foreach (IDiffGenericNodePair pair in navi.GetParameterNodes())
			{
				InputOpenDialogDiffNodeParameter pLeft = pair.Left as InputOpenDialogDiffNodeParameter;
				InputOpenDialogDiffNodeParameter pRight = pair.Right as InputOpenDialogDiffNodeParameter;
				if (pLeft == null || pRight == null)
				{
					return false;
				}

				if (!pLeft.AreArgumentsIdentical(pRight))
				{
					return false;
				}
			}

			return true;
		}

		public bool AcceptSingle(InputActionsDiffSnippetProviderBase provider,
								 IDiffGenericNodePair selection)
		{
			Debug.Assert(provider != null, "provider != null");

			return provider.AcceptSingle(selection);
		}

		/// <summary>
		/// A dialog-name pair qualifies whenever both sides exist. A parameter pair qualifies when
		/// at least one side is a parameter and either a side is missing or CanAcceptSingle refuses
		/// it. So a parameter pair goes to exactly one path: block if this returns true, single
		/// otherwise.
		/// </summary>
		public bool CanAcceptBlock(InputActionsDiffSnippetProviderBase provider,
								   IDiffGenericNodePair selection)
		{
			Debug.Assert(provider != null, "provider != null");

			InputOpenDialogDiffNodeDialogName nameLeft = selection.Left as InputOpenDialogDiffNodeDialogName;
			InputOpenDialogDiffNodeDialogName nameRight = selection.Right as InputOpenDialogDiffNodeDialogName;
			if (nameLeft != null && nameRight != null)
			{
				return true;
			}

			InputOpenDialogDiffNodeParameter paramLeft = selection.Left as InputOpenDialogDiffNodeParameter;
			InputOpenDialogDiffNodeParameter paramRight = selection.Right as InputOpenDialogDiffNodeParameter;
			return (paramLeft != null || paramRight != null) &&
				   (paramLeft == null || paramRight == null || !CanAcceptSingle(provider, selection));
		}

		/// <summary>
		/// Both kinds of selection build the same two-level navigator, and any other selection
		/// yields an empty sequence. The returned sequence is lazy, so nothing is written to the
		/// modifications table until it is enumerated.
		/// </summary>
		public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(InputActionsDiffSnippetProviderBase provider,
																				 IDiffGenericNodePair selection)
		{
			Debug.Assert(provider != null, "provider != null");

			NodeHierarchyNavigator navi = null;

			InputOpenDialogDiffNodeDialogName nameLeft = selection.Left as InputOpenDialogDiffNodeDialogName;
			InputOpenDialogDiffNodeDialogName nameRight = selection.Right as InputOpenDialogDiffNodeDialogName;
			if (nameLeft != null && nameRight != null)
			{
				navi = new NodeHierarchyNavigator(provider, selection, 2);
			}

			InputOpenDialogDiffNodeParameter paramLeft = selection.Left as InputOpenDialogDiffNodeParameter;
			InputOpenDialogDiffNodeParameter paramRight = selection.Right as InputOpenDialogDiffNodeParameter;
			if (paramLeft != null || paramRight != null)
			{
				navi = new NodeHierarchyNavigator(provider, selection, 2);
			}

			if (navi != null)
			{
				return AcceptParamsAndDialogName(provider, navi);
			}
			else
			{
				return new KeyValuePair<IDiffGenericNodePair, bool>[]{};
			}
		}
		#endregion

		/// <summary>
		/// Accepts the dialog name first, then walks every parameter pair, inserting each right
		/// member into the list and deleting each left member from it. Each parameter pair is
		/// yielded once. For pairs (A,A), (null,B) and (C,null): (A,A) is yielded after both insert
		/// and delete, (null,B) after its insert, and (C,null) after its delete.
		/// </summary>
		private IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptParamsAndDialogName(InputActionsDiffSnippetProviderBase provider,
													 											NodeHierarchyNavigator navi)
		{
			Debug.Assert(provider != null, "provider != null");
			Debug.Assert(navi != null, "navi != null");

			IDiffGenericNodePair dialogNameNodes = navi.GetDialogNameNodes();
			Debug.Assert(dialogNameNodes != null, "dialogNameNodes != null");
			provider.ModificationsTable.AcceptValueModification(dialogNameNodes);
			yield return new KeyValuePair<IDiffGenericNodePair, bool>(dialogNameNodes, false);

			IDiffGenericNodePair parameterListPair = navi.GetParameterListNode();
			Debug.Assert(parameterListPair != null, "parameterListPair != null");
			// The list node is taken from the left side, so the left action must have a parameter
			// list.
			IDiffGenericListNode list = parameterListPair.Left as IDiffGenericListNode;
			Debug.Assert(list != null, "list != null");

			// be aware that we shouldn't yield return here, because the list defines no
			// diff output node on its own, but only the list members define UI output nodes.
			foreach (IDiffGenericNodePair pair in navi.GetParameterNodes())
			{
				if (pair.Right != null)
				{
					IDiffGenericListMemberNode listMember = pair.Right as IDiffGenericListMemberNode;
					Debug.Assert(listMember != null, "listMember != null");

					provider.ModificationsTable.AcceptInsertionToList(list, listMember);
					if (pair.Left == null)
					{
						// we added this parameter
						yield return new KeyValuePair<IDiffGenericNodePair, bool>(pair, false);
					}
				}

				if (pair.Left != null) 
				{
					IDiffGenericListMemberNode listMember = pair.Left as IDiffGenericListMemberNode;
					Debug.Assert(listMember != null, "listMember != null");

					provider.ModificationsTable.AcceptDeletionFromList(list, listMember);

					yield return new KeyValuePair<IDiffGenericNodePair, bool>(pair, false);
				}
			}
		}
	}
}
