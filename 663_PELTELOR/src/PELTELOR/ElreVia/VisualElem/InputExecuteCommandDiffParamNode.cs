/*
 * Handles accept operations in the project-compare view for parameters of execute-command input
 * actions. Every parameter node returns one shared override with no state. Before delegating a
 * single accept to the provider, it climbs the viewer's node pairs to the enclosing command list
 * and refuses if the modifications table already holds a child replacement at that command's
 * index. Block accept records exactly such a replacement for the whole command, using the
 * selection's right node, so a command taken as a block stops later single accepts of its
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// A value-assignment node whose only addition is the shared override below; construction goes
	/// straight to the base.
	/// </summary>
	internal class InputExecuteCommandDiffParamNode : InputActionSimpleValueAssignmentNode,
													  IInputActionDiffBehaviourOverrideNode
	{
		internal InputExecuteCommandDiffParamNode(InputActionsDiffSnippetProviderBase provider,
												  IDiffGenericSnippetContext ctx,
												  object value,
												  InputActionValueAssignment assignment)
			:
			base(provider, ctx, value, assignment)
		{
		}

		#region IInputActionDiffBehaviourOverrideNode implementation
		public IInputActionDiffBehaviourOverride BehaviourOverride
		{
			get { return InputExecuteCommandBehaviourOverride.Singleton; }
		}
		#endregion
	}

	internal class InputExecuteCommandBehaviourOverride : IInputActionDiffBehaviourOverride
	{
		private InputExecuteCommandBehaviourOverride()
		{
		}

		#region IInputActionDiffBehaviourOverride implementation
		/// <summary>
		/// Single accept needs the provider's consent and no child replacement at the enclosing
		/// command's index. For example, once AcceptBlock has stored a replacement at index 2 of a
		/// command list, every parameter under command 2 of that list is refused here.
		/// </summary>
		public bool CanAcceptSingle(InputActionsDiffSnippetProviderBase provider,
									IDiffGenericNodePair selection)
		{
			Debug.Assert(provider != null, "provider != null");

			if (!provider.CanAcceptSingle(selection))
			{
				return false;
			}

			InputExecuteCommandDiffNodeList root;
			InputExecuteCommandDiffNode currentItemNode;
			// Both outputs are asserted non-null, so the selection must lie below a command list,
			// with a command node on the path between them.
			GetCurrentCommandRoot(provider, selection, out root, out currentItemNode);
			Debug.Assert(root != null, "root != null");
			Debug.Assert(currentItemNode != null, "currentItemNode != null");

			IEnumerable<IDiffGenericChildReplacement> replacements;
			if (provider.ModificationsTable.TryGetChildReplacements(root, out replacements))
			{
				foreach (IDiffGenericChildReplacement repl in replacements)
				{
					if (repl.ChildIndex == currentItemNode.Index)
					{
						return false;
					}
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
		/// True when the provider itself allows a block, or when either side of the selection is a
		/// command node, even if the other side is null because the command exists on one side
		/// only.
		/// </summary>
		public bool CanAcceptBlock(InputActionsDiffSnippetProviderBase provider,
								   IDiffGenericNodePair selection)
		{
			Debug.Assert(provider != null, "provider != null");

			if (provider.CanAcceptBlock(selection))
			{
				return true;
			}

			InputExecuteCommandDiffNode left = selection.Left as InputExecuteCommandDiffNode;
			InputExecuteCommandDiffNode right = selection.Right as InputExecuteCommandDiffNode;

			if (left != null || right != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// This is an iterator, so the asserts and the replacement run only when the caller
		/// enumerates the result; it yields one pair, the selection itself.
		/// </summary>
		public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(InputActionsDiffSnippetProviderBase provider,
																				 IDiffGenericNodePair selection)
		{
			Debug.Assert(provider != null, "provider != null");

			InputExecuteCommandDiffNode left = selection.Left as InputExecuteCommandDiffNode;
			InputExecuteCommandDiffNode right = selection.Right as InputExecuteCommandDiffNode;
			Debug.Assert(left != null || right != null, "left != null || right != null");

			IDiffGenericViewer viewer = InputsDiffUtils.GetParentViewer(provider);
			Debug.Assert(viewer != null, "viewer != null");
			IDiffGenericNodePair nodePair = viewer.GetParentNode(selection);
			Debug.Assert(nodePair != null, "nodePair != null");
			// The selection's direct parent must hold the command list on its left side, so block
			// accept works on a command node sitting immediately under the list.
			InputExecuteCommandDiffNodeList listNode = nodePair.Left as InputExecuteCommandDiffNodeList;
			Debug.Assert(listNode != null, "listNode != null");
			// The left index is used when present, otherwise the right one; e.g. with left null
			// and right.Index 4, child 4 of the list is recorded as replaced by selection.Right.
			provider.ModificationsTable.AcceptChildReplacements(listNode,  left != null ? left.Index : right.Index, selection.Right);
			yield return new KeyValuePair<IDiffGenericNodePair, bool>(selection, true);
		}
		#endregion

		/// <summary>
		/// Climbs from the selection through GetParentNode until a pair whose left side is the
		/// command list, and reports the last command node met on the way, the one closest to the
		/// list. At each level a left command node beats a right one. If the top is reached first,
		/// root stays null; if the selection is the list itself, diffNode stays null.
		/// </summary>
		private void GetCurrentCommandRoot(InputActionsDiffSnippetProviderBase provider,
										   IDiffGenericNodePair selection,
										   out InputExecuteCommandDiffNodeList root,
										   out InputExecuteCommandDiffNode diffNode)
		{
			IDiffGenericViewer viewer = InputsDiffUtils.GetParentViewer(provider);
			Debug.Assert(viewer != null, "viewer != null");

			root = null;
			diffNode = null;
			IDiffGenericNodePair walker = selection;
			while (!(walker.Left is InputExecuteCommandDiffNodeList))
			{
				InputExecuteCommandDiffNode tmpNode = walker.Left as InputExecuteCommandDiffNode;
				if (tmpNode != null)
				{
					diffNode = tmpNode;
				}
				tmpNode = walker.Right as InputExecuteCommandDiffNode;
				if (tmpNode != null && !(walker.Left is InputExecuteCommandDiffNode))
				{
					// The left side wins when both sides hold a command node.
					diffNode = tmpNode;
				}

				walker = viewer.GetParentNode(walker);
				if (walker == null)
				{
					return; // no root found
				}
			}

			root = (InputExecuteCommandDiffNodeList)walker.Left;
		}

		/// <summary>
		/// Only instance, since the constructor is private; the class has no instance state, so all
		/// parameter nodes share it.
		/// </summary>
		internal static readonly InputExecuteCommandBehaviourOverride Singleton = new InputExecuteCommandBehaviourOverride();
	}
}
