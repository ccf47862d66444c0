using System;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Visitor for the generation of a list of visualization element members.
	/// </summary>
	public class VisualElemMemberListGeneratorVisitor : ITypeNodeVisitor
	{
		private VisualElemMemberList _visualElemMemberList;
		public VisualElemMemberListGeneratorVisitor(VisualElemMemberList memberlist)
		{
			_visualElemMemberList = memberlist;
		}

		/// <summary>
		/// Called once per node; at most one member is added, and a later rule overrides an earlier
		/// one: the colour/font member is replaced by the basic-value member, which is replaced by
		/// the cloned-node member for polygon, table and frame nodes.
		/// </summary>
		public void CreateVisualElemMember(ITypeNode node)
		{
			// Create VisualElemMember depending on node type
			VisualElemMember elemMember = null;

			#region ExpressionAllowed
			
			// Only the exact string "True" enables expressions; a missing attribute or any other
			// spelling counts as false.
			bool bExpressionAllowed = false;
			if (node.Attributes.HasAttribute("ExpressionAllowed"))
				bExpressionAllowed = node.Attributes.GetAttributeValue("ExpressionAllowed").Equals("True");
			#endregion ExpressionAllowed

			#region Color
			
			string strEditorType = string.Empty;
			if (node.Attributes.HasAttribute("EditorType"))
			{
				strEditorType = node.Attributes.GetAttributeValue("EditorType");
				
				// only a color without ExpressionAllowed can have generated members here. A "custom" ExpressionAllowed
				if (!bExpressionAllowed || !strEditorType.Equals("Color"))
				{
					// A colour node that allows expressions never reaches this branch, so it gets
					// no list-valued member here.
					if (strEditorType.Equals("Color"))
					{
						if (node is IBasicTypeNode)
						{
							IBasicTypeNode pNoTrans = (node as IBasicTypeNode);
							System.Collections.ArrayList alValues = new System.Collections.ArrayList();
							// A colour without a value is stored as the unsigned default 16777215
							// so the member list always holds exactly one entry.
							if (pNoTrans.Value != null)
								alValues.Add(pNoTrans.Value);
							else
								alValues.Add(16777215u);
							// The colour is wrapped in an ArrayList; on assignment only element 0
							// is written back.
							elemMember = new VisualElemMember(node.CRCIdNumber, node.CompletePath, alValues);
						}
					}
					#endregion Color

					#region Font
					else if (strEditorType.Equals("Font"))
					{
						if (node is IStructuredTypeNode)
						{
							System.Collections.ArrayList alFontValues = new System.Collections.ArrayList();
							// If any basic child of the font has no value, the font gets no list
							// member at all rather than a partial one.
							bool bValidFont = true;
							// Values are collected in child order; the assign visitor hands them
							// back to the children in the same order.
							foreach (ITypeNode fontNode in node)
							{
								if (fontNode is BasicTypeNode)
								{
									IBasicTypeNode pNoTrans = (fontNode as IBasicTypeNode);
									if (pNoTrans.Value != null)
										alFontValues.Add(pNoTrans.Value);
									else
										bValidFont = false;
								}
							}
							if (bValidFont)
								elemMember = new VisualElemMember(node.CRCIdNumber, node.CompletePath, alFontValues);
						}
					}
				}
			}
			#endregion Font

			// Basic types will be stored in a visual elem member regardless of their value
			if (node is BasicTypeNode)
			{
				// A basic node with a null value adds nothing here, but a colour member set above
				// for the same node still stands.
				IBasicTypeNode pNoTrans = (node as IBasicTypeNode);
				if (pNoTrans.Value != null)
					elemMember = new VisualElemMember(node.CRCIdNumber, node.CompletePath, pNoTrans.Value);
			}

			// Polygon and table columns are stored in a visual elem member regardless of their value
			if (node.Attributes.HasAttribute("PolygonPoints") || node.Attributes.HasAttribute("TableColumns") || node.Attributes.HasAttribute("FrameReferences"))
			{
				// The clone keeps a snapshot of the whole subtree, children included; later edits
				// to the live tree do not change the stored member.
				elemMember = new VisualElemMember(node.CRCIdNumber, node.CompletePath, (node as TypeNode).Clone());
			}

			// Add visual element member to the list
			if (elemMember != null)
				_visualElemMemberList.Add(elemMember);
		}

		#region ITypeNodeVisitor Member

		/// <summary>
		/// Visitor for a basic type node.
		/// </summary>
		/// <param name="node">Current node</param>
		public void visit(IBasicTypeNode node)
		{
			(node as TypeNode).UpdateCRCIdNumber();
			// The CRC id is refreshed before the member is created because the member is keyed by
			// it.
			CreateVisualElemMember(node);
		}

		/// <summary>
		/// Visitor for a pointer node.
		/// </summary>
		/// <param name="node">Current node</param>
		public void visit(IPointerTypeNode node)
		{
			(node as TypeNode).UpdateCRCIdNumber();
			CreateVisualElemMember(node);
			
			// Children are visited after the parent, so a child's member is added after its
			// parent's.
			foreach (object childNodeObj in node)
				(childNodeObj as ITypeNode).Accept(this);
		}

		/// <summary>
		/// Visitor for a array node.
		/// </summary>
		/// <param name="node">Current node</param>
		public void visit(IArrayTypeNode node)
		{
			(node as TypeNode).UpdateCRCIdNumber();
			CreateVisualElemMember(node);
			
			foreach (object childNodeObj in node)
				(childNodeObj as ITypeNode).Accept(this);
		}

		/// <summary>
		/// Visitor for a structured node.
		/// </summary>
		/// <param name="node">Current node</param>
		public void visit(IStructuredTypeNode node)
		{
			(node as TypeNode).UpdateCRCIdNumber();
			CreateVisualElemMember(node);
			
			foreach (object childNodeObj in node)
				(childNodeObj as ITypeNode).Accept(this);
		}

		/// <summary>
		/// Visitor for a dynamic array node.
		/// </summary>
		/// <param name="node">Current node</param>
		public void visit(IDynamicArrayNode node)
		{
			(node as TypeNode).UpdateCRCIdNumber();
			CreateVisualElemMember(node);
			
			foreach (object childNodeObj in node)
				(childNodeObj as ITypeNode).Accept(this);
		}
		
		
		/// <summary>
		/// Visitor for a visualization node.
		/// </summary>
		/// <param name="node">Current node</param>
		public void visit(IVisualizationNode node)
		{
			(node as TypeNode).UpdateCRCIdNumber();
			CreateVisualElemMember(node);
			
			foreach (object childNodeObj in node)
				(childNodeObj as ITypeNode).Accept(this);
		}
		#endregion ITypeNodeVisitor Member
	}

}
