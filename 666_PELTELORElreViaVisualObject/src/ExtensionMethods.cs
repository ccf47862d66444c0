/*
 * Extension helpers that copy statements from one sequence statement into another and find values
 * by attribute in a visual element's type-node tree. Lookups check a node first, then search its
 * descendants depth-first and take the first match. SetValueByTypeNodeAttribute walks the
 * description tree's top-level nodes and writes into the first basic type node it reaches this
 * way.
 */
#region using Directives

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.LanguageModel;

#endregion

namespace PELTELOR.ElreVia.VisualObject
{
	internal static class ExtensionMethods
	{
		internal static void AddSequenceStatement(this ISequenceStatement seqStmt, ISequenceStatement seqStmtToAdd)
		{
			foreach (IStatement stmt in seqStmtToAdd.Statements)
			{
				seqStmt.AddStatement(stmt);
			}
		}

		internal static void SetValueByTypeNodeAttribute(this IVisualElem elem, string stAttribute, object value)
		{
			ITypeNode[] tns = elem?.DescriptionTree?.TypeNodes;
			if (tns != null)
			{
				foreach (ITypeNode tn in tns)
				{
					IBasicTypeNode btn;
					// The descendants are searched when the node lacks the attribute, or has it
					// but is not a basic node; only the first hit receives the value, then the
					// loop ends.
					if (!tn.Attributes.HasAttribute(stAttribute) || (btn = tn as IBasicTypeNode) == null)
					{
						if ((btn = FindChildNodeByAttribute(tn, stAttribute) as IBasicTypeNode) == null)
							continue;
					}

					btn.Value = value;
					break;
				}
			}
		}

		internal static object FindValueByAttribute(this ITypeNode tn, string stAttribute)
		{
			if (tn.Attributes.HasAttribute(stAttribute))
				return (tn as IBasicTypeNode)?.Value;

			return FindChildNodeValueByAttribute(tn, stAttribute);
		}

		private static object FindChildNodeValueByAttribute(this ITypeNode tn, string stAttribute)
		{
			return (FindChildNodeByAttribute(tn, stAttribute) as IBasicTypeNode)?.Value;
		}

		/// <summary>
		/// Pre-order depth-first search: each child is tested before its own children, so a match
		/// deep in an earlier child wins over a later sibling. Returns null when no node carries
		/// the attribute.
		/// </summary>
		private static ITypeNode FindChildNodeByAttribute(this ITypeNode tn, string stAttribute)
		{
			foreach (ITypeNode tn2 in tn)
			{
				if (tn2.Attributes.HasAttribute(stAttribute))
				{
					return tn2;
				}
				else
				{
					ITypeNode tnDirectChilde = FindChildNodeByAttribute(tn2, stAttribute);
					if (tnDirectChilde != null)
					{
						return tnDirectChilde;
					}
				}
			}
			return null;
		}
	}
}
