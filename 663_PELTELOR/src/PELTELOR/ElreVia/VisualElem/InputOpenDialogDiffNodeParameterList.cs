/*
 * A diff node for the parameter list of an open-dialog action. Any two such lists compare
 * flat-equal, and accepted list changes are applied by rebuilding the action's parameters from the
 * inserted members.
 */
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
	internal class InputOpenDialogDiffNodeParameterList : InputActionModifiableDiffNodeBase, 
														  IDiffGenericListNode
	{
		internal InputOpenDialogDiffNodeParameterList(InputActionsDiffSnippetProviderBase provider,
													  IDiffGenericSnippetContext ctx)
		:
			base(provider, ctx)
		{
		}

		#region IDiffGenericListNode implementation
		public void InsertAndDeleteFromList(IObject modifiableObject,
											IEnumerable<IDiffGenericListMemberNode> insertions, 
											IEnumerable<IDiffGenericListMemberNode> deletions)
		{
			InputOpenDialogAction action = GetInputAction(modifiableObject) as InputOpenDialogAction;
			Debug.Assert(action != null, "action != null");

			// The parameters become exactly the insertions, mapped in order to name/value pairs;
			// each member must be an InputOpenDialogDiffNodeParameter or the cast throws.
			// AcceptParamsAndDialogName queues each right-side parameter as an insertion.
			action.Parameters = Fun.Map(
									new Fun1<IDiffGenericListMemberNode, KeyValuePair<string, string>>(
										listMember => ((InputOpenDialogDiffNodeParameter)listMember).ValueAsArg2ValuePair),
									insertions);
		}
		#endregion

		#region IDiffGenericNode implementation
		/// <summary>
		/// Type-only equality: any two parameter lists count as flat-equal regardless of their
		/// members.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			return other is InputOpenDialogDiffNodeParameterList;
		}

		public override string GetString()
		{
			return Strings.DialogParameterName_Label;
		}
		#endregion
	}
}
