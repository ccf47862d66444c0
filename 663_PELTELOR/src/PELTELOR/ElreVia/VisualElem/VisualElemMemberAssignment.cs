using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Visitor that assigns visual element members to a type node tree.
	/// </summary>
	internal class VisualElemMemberAssignVisitor : ITypeNodeVisitor
	{
		#region child assignment helper class

		/// <summary>
		/// Helper class that stores values that are to be assigned to child nodes.
		/// </summary>
		private class ChildAssignment
		{
			public ChildAssignment(System.Collections.ArrayList alValues)
			{
				if (alValues == null)
					throw new ArgumentNullException("alValues");

				_alValues = alValues;
				// Values are handed out once, from index 0 upward; the list is never rewound.
				_nCurrentIndex = 0;
			}

			/// <summary>
			/// Gets the next value.
			/// </summary>
			/// <returns>The next value to be assigned.</returns>
			public object GetNextValue()
			{
				// Callers check IsFinished first; reading past the end throws.
				object val = _alValues[_nCurrentIndex];

				++_nCurrentIndex;

				return val;
			}

			/// <summary>
			/// Checks if all values are already returned.
			/// </summary>
			public bool IsFinished
			{
				get { return _nCurrentIndex >= _alValues.Count; }
			}

			private System.Collections.ArrayList _alValues;
			private int _nCurrentIndex;
		}

		#endregion child assignment helper class

		private ChildAssignment _childAssignment;
		private VisualTargetType _targetType;
		private bool _bDynamicArrayNodeFound;
		private readonly IVisualElem _elem;
		/// <summary>
		/// Keyed by CRC id; a later member with the same id replaces the earlier one.
		/// </summary>
		protected Dictionary<long, VisualElemMember> _dictMembersById = new Dictionary<long, VisualElemMember>();

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualElemMemberAssignVisitor"/> class.
		/// </summary>
		public VisualElemMemberAssignVisitor()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualElemMemberAssignVisitor"/> class.
		/// </summary>
		/// <param name="targetType">Type of the target.</param>
		/// <param name="elem">The visual element where the tree belongs to.</param>
		public VisualElemMemberAssignVisitor(VisualTargetType targetType,IVisualElem elem)
		{
			_targetType = targetType;
			_elem = elem;
		}

		/// <summary>
		/// Adds the visual element member.
		/// </summary>
		/// <param name="member">The member.</param>
		/// <exception cref="ArgumentNullException">Thrown when <paramref name="member"/> is
		/// <see langword="null"/>.
		/// </exception>
		[SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters",
			Justification = "The exception text is no UI text and thus does not need to be localized.")]
		public void AddMember(VisualElemMember member)
		{
			if (member == null) {
				throw new ArgumentNullException("member");}
			
			// Indexer assignment, so a duplicate id overwrites instead of throwing.
			_dictMembersById[member.Id] = member;
		}

		/// <summary>
		/// Assigns the values to a type node tree.
		/// </summary>
		/// <param name="tnt">The type node tree.</param>
		/// <exception cref="ArgumentNullException">Thrown when <paramref name="tnt"/> is
		/// <see langword="null"/>.
		/// </exception>
		[SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters",
			Justification = "The exception text is no UI text and thus does not need to be localized.")]
		public void AssignToTree(ITypeNodeTree tnt)
		{
			if (tnt == null) {
				throw new ArgumentNullException("tnt");}
			
			tnt.Accept(this);
		}
		
		/// <summary>
		/// Gets a value indicating whether a dynamic array node was found in the type node tree.
		/// </summary>
		internal bool DynamicArrayNodeFound
		{
			get { return _bDynamicArrayNodeFound; }
		}
		#region ITypeNodeVisitor Member

		/// <summary>
		/// Visitor for a structured node.
		/// </summary>
		/// <param name="node">Current node</param>
		public void visit(IStructuredTypeNode node)
		{
			bool bChildAssignment = false;
			
			VisualElemMember member;
			
			bool bStructAssign = false;
			
			GenericVisualElem elem = null;
			
			#region set type-node-tree properties structured
			if (_dictMembersById.TryGetValue(node.CRCIdNumber, out member))
			{
				IStructuredTypeNode typeNode = member.Value as IStructuredTypeNode;
				TypeNode typeNodeMember      = member.Value as TypeNode;
				System.Collections.ArrayList alValues     = member.Value as System.Collections.ArrayList;
				
				if (typeNode != null && typeNodeMember != null)
				{
					elem = member.ParentElement as GenericVisualElem;
					#region table with variable number of columns
					// A table with a variable number of columns is a structure of exactly two
					// children: the dynamic array of rows and the counter after it.
					if (typeNodeMember.ChildCount == 2 
					    && typeNodeMember.GetChild(0) is DynamicArrayNode 
					    && typeNodeMember.GetChild(1) is BasicTypeNode 
					    && elem != null)
					{
						// For frames the stored tree is merged first with member creation on, so
						// members for the sub-elements exist before they are looked up below.
						if (CompilerVersions.GE_34_3 && elem.IsFrame)
						{
							TypeNodeTreeValuesMerger typeNodeMerger = new TypeNodeTreeValuesMerger(node, typeNodeMember, elem, true);
							typeNodeMerger.Merge();
						}
						IVisualElemList lstFrameMembers = elem.GetSubElements();
						
						BasicTypeNode pCounterNodeBtn = (BasicTypeNode)typeNodeMember.GetChild(1);
						
						VisualElemMember pMemberCounter;
						if (_dictMembersById.TryGetValue(pCounterNodeBtn.CRCIdNumber, out pMemberCounter))
						{
							// A counter stored as its own member would later overwrite the count
							// derived from the array, so it is dropped from the element.
							Debug.WriteLine("The counter node must not be stored as visual elem member!!!");
							elem.Remove((IVisualElemMember)pMemberCounter);
						}
						
						if (pCounterNodeBtn.Value != null)
						{
							TypeSafeInteger vCounter = new TypeSafeInteger((IBasicTypeNode)pCounterNodeBtn);
							int nCount = vCounter.AsInt;
							
							DynamicArrayNode pDynAryNode = (DynamicArrayNode)typeNodeMember.GetChild(0);
							
							if (pDynAryNode.ChildTemplate == null)
							{
								// A row cannot be created without a template, so one is taken from
								// the type's template tree when the array has none.
								OptimizedTypeNodeTree templateTree = OptimizedTypeNodeTree.TreeForElement(elem.TypeName);
								if (templateTree != null)
								{
									pDynAryNode.ChildTemplate = Utilities.FindTemplateNode(pDynAryNode, templateTree.TypeNodes, pDynAryNode.CompletePath);
								}
							}
							
							// Rows are created only when the array is empty; an existing row count
							// is kept even if it differs from the counter.
							if (pDynAryNode.ChildCount == 0 && nCount != 0)
							{
								pDynAryNode.RemoveAllChilds();
								// The counter is reset because each AddChild call can advance it;
								// for a counter of 3 it ends at 3 after three rows are added.
								pDynAryNode.CounterNode.Value = 0;
								for (int i = 0; i < nCount; ++i)
									pDynAryNode.AddChild();
							}
							
							// Each row is matched to the frame sub-element whose instance name
							// contains the row's path; the first match wins and rows with no match
							// are skipped.
							if (lstFrameMembers.Count > 0)
							{
								for (int i = 0; i < nCount && i < pDynAryNode.ChildCount; ++i)
								{
									ITypeNode pChildNode = pDynAryNode.GetChild(i);
									VisualElemMemberList frameVemList = null;
									
									for (int j = 0; j < lstFrameMembers.Count; ++j)
									{
										GenericVisualElem frameElement = (GenericVisualElem)lstFrameMembers[j];
										
										// frame subelement instancename with table style [Title:30](Message:30)
										if (frameElement.InstanceName.Contains(pChildNode.CompletePath))
										{
											frameVemList = frameElement.VisualElemMemberList;
											break;
										}
									}
									
									if (frameVemList != null)
									{
										// A fresh visitor with only that sub-element's members, so
										// members of other rows or of the table itself cannot be
										// applied to this row.
										VisualElemMemberAssignVisitor pTableVisitor = new VisualElemMemberAssignVisitor();
										foreach (VisualElemMember vem in frameVemList)
										{
											pTableVisitor.AddMember(vem);
										}
										pChildNode.Accept(pTableVisitor);
									}
								}
							}
						}
					}
					#endregion table with variable number of columns
					// Newer compilers merge values into the existing node; older ones have their
					// children replaced wholesale by the stored children.
					if (CompilerVersions.GE_34_3)
					{									
						TypeNodeTreeValuesMerger typeNodeMerger = new TypeNodeTreeValuesMerger(node, typeNodeMember, elem, false);
						typeNodeMerger.Merge();

						// For tables the stored member is pointed at the live node after the
						// children are visited, so later reads see the merged tree.
						if (elem != null && (elem.ElementName == "Table" || elem.ElementName == "ComboBoxTable"))
							bStructAssign = true;
					}
					else
					{
						TypeNode pTyNode = (TypeNode)node;
						pTyNode.RemoveAllChilds();
						foreach (TypeNode added in typeNodeMember)
						{
							// The stored child nodes are moved in as-is, not copied.
							pTyNode.AddChild(added);
						}
					}
				}
				else if (alValues != null && node.ChildCount > 0)
				{
					StructuredTypeNode stn = node as StructuredTypeNode;
					if (stn != null)
						stn.Value = alValues;
					
					// The structure's basic children take their values from this list in visit
					// order until it runs out.
					_childAssignment = new ChildAssignment(alValues);
					bChildAssignment=true;
				}
				else if (member.Value is IConstantWithOptionalExpression)
				{
					IStructuredTypeNodeHasValue2 sthv2 = node as IStructuredTypeNodeHasValue2;
					if (sthv2 != null)
						sthv2.Value = member.Value;
				}
			}
			#endregion
			
			// Children are visited after the structure itself so that a pending child assignment
			// or a merged subtree applies to them.
			foreach (object childNodeObj in node)
				(childNodeObj as ITypeNode).Accept(this);
			
			if (bStructAssign && member != null)
				member.Value = node;

			// Clears only an assignment this call created; one still pending from an outer
			// structure would otherwise leak into later siblings.
			if (bChildAssignment)
				_childAssignment = null;
		}

		/// <summary>
		/// Visitor for a array node.
		/// </summary>
		/// <param name="node">Current node</param>
		public void visit(IArrayTypeNode node)
		{
			foreach (object childNodeObj in node)
				(childNodeObj as ITypeNode).Accept(this);
		}

		/// <summary>
		/// Visitor for a pointer node.
		/// </summary>
		/// <param name="node">Current node</param>
		public void visit(IPointerTypeNode node)
		{
			foreach (object childNodeObj in node)
				(childNodeObj as ITypeNode).Accept(this);
		}

		protected void AssignBasicTypeNodeValue(IBasicTypeNode node,VisualElemMember vem)
		{
			Debug.Assert(node != null, "node != null");
			Debug.Assert(vem != null, "vem != null");

			// The old value is kept so that a rejected value leaves the node as it was.
			object oriValue = node.Value;// NEEDED FOR OLDER COMPILERS => FALL BACK TO PREVIOUS VALUE IF NOT WORKING

			try
			{
				object val =  vem.Value;
				
				System.Collections.ArrayList alValues = val as System.Collections.ArrayList;
				// List members write only their first element; an empty list throws and the
				// original value is restored.
				if (alValues != null)
					val = alValues[0];
				BasicTypeNode pBasic = node as BasicTypeNode;
				if (pBasic!=null)
					pBasic.SetValueWithoutMemberAssign(val);
				else
					node.Value = val;
			}
			catch (Exception)
			{
				// NEEDED FOR OLDER COMPILERS
				node.Value = oriValue;
			}
		}

		/// <summary>
		/// Visitor for a basic type node.
		/// </summary>
		/// <param name="node">Current node</param>
		public virtual void visit(IBasicTypeNode node)
		{
			// On newer compilers a pending child assignment takes precedence even over a member
			// stored for the node's own id.
			if (_childAssignment != null && !_childAssignment.IsFinished && CompilerVersions.GE_V35_11_30)
			{
				ApplyChildAssignments(node);
				return;
			}

			#region set type-node-tree properties basic
			VisualElemMember member;
			if (_dictMembersById.TryGetValue(node.CRCIdNumber, out member))
			{
				bool bAssign = true;
				//CR57087: Do not set IFontSizeObject without Expression to the compiler
				if (CompilerVersions.GE_V35_12
				    && 2073431371L == node.CRCIdNumber
				    && member != null && member.Value is IFontSizeObject
				    && string.IsNullOrEmpty(((IFontSizeObject)member.Value).Expression))
				{
					bAssign=false;
				}
				if (bAssign)
					AssignBasicTypeNodeValue(node, member);
				
			}
			#endregion set type-node-tree properties basic
			else if (node.CRCIdNumber == 2322377816L)
			{
				// The value is derived from a boolean member: true gives "FRAME", anything else
				// "NO_FRAME_WITH_OFFSET". The second lookup runs afterwards, so its result wins
				// when both members exist.
				if (!CompilerVersions.GE_V35_9 && _dictMembersById.TryGetValue(1651471674L,out member))
				{
					node.Value="NO_FRAME_WITH_OFFSET";
					if (member.Value!=null && member.Value is bool && (bool)member.Value)
						node.Value="FRAME";
				}
				if (_dictMembersById.TryGetValue(394923068L, out member))
				{
					node.Value="NO_FRAME_WITH_OFFSET";
					if (member.Value!=null && member.Value is bool && (bool)member.Value)
						node.Value="FRAME";
				}
			}

			else if (node.Value==null && node.Name=="AlarmColor")
			{
				// An AlarmColor without a value takes its colour from a sibling node named "Font".
				CheckSetFontAlarmColorValue(node);
			}
			else if (_childAssignment != null)
			{
				ApplyChildAssignments(node);
			}
		}

		private void ApplyChildAssignments(IBasicTypeNode node)
		{
			if (!_childAssignment.IsFinished)
				node.Value = _childAssignment.GetNextValue();

			// Once the list is used up the assignment is dropped, so further basic nodes fall back
			// to their own members.
			if (_childAssignment.IsFinished)
				_childAssignment = null;
		}

		private void CheckSetFontAlarmColorValue(IBasicTypeNode node)
		{
			if(node.Parent==null) return;
			
			foreach(ITypeNode element in node.Parent)
			{
				if (SetFontAlarmColorValue(node,element))
					return;
			}
		}
		
		private bool SetFontAlarmColorValue(IBasicTypeNode node, ITypeNode childNode)
		{
			IStructuredTypeNodeHasValue pFont =childNode as IStructuredTypeNodeHasValue;
			if (pFont==null || childNode.Name != "Font")
				return false;

			// first chance -> get color out of FontDescription
			System.Collections.ArrayList values = pFont.Value as System.Collections.ArrayList;
			
			// The colour from the font description is tried first, and a Color child of the font
			// node only if none is found.
			if(values!=null && SetFontAlarmColorValueFromFontDesc(node,values))
				return true;
			
			// second chance -> get color out of FontNode
			foreach(object value in childNode)
			{
				IBasicTypeNode color = value as IBasicTypeNode;
				if (color!=null && color.Name == "Color") // V35
				{
					node.Value = color.Value;
					return true;
				}
			}
			return false;
		}
		
		private bool SetFontAlarmColorValueFromFontDesc(IBasicTypeNode node, System.Collections.ArrayList values)
		{
			foreach(object value in values)
			{
				IFontDescription val = value as IFontDescription;
				if (val!=null)
				{
					// A System.Drawing.Color is stored as its ARGB integer; any other colour value
					// is stored unchanged.
					node.Value = (val.Color is System.Drawing.Color) ? ((System.Drawing.Color)val.Color).ToArgb() : val.Color;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Visitor for a dynamic array node.
		/// </summary>
		/// <param name="node">Current node</param>
		public void visit(IDynamicArrayNode node)
		{
			_bDynamicArrayNodeFound = true;
			foreach (object childNodeObj in node)
				(childNodeObj as ITypeNode).Accept(this);
		}
		
		/// <summary>
		/// Visitor for a visualization node.
		/// </summary>
		/// <param name="node">Current node</param>
		public void visit(IVisualizationNode node)
		{
			foreach (object childNodeObj in node)
				(childNodeObj as ITypeNode).Accept(this);
			
			// Runs after the children so that the description attributes are the last thing
			// written to the node.
			UpdateVisuNodeDescription(node as VisualizationNode);
		}
		
		private void UpdateVisuNodeDescription(VisualizationNode dest)
		{
			if (dest == null) return;
			
			IVisualizationNode2 src = _elem?.GetVisualElemMember(dest.CompletePath)?.Value as IVisualizationNode2;
			if (src != null)
			{
				//clear old attributes that were stored in visuTree for detecting which visuElem this tree was read from
				dest._Attributes.RemoveAttribute("HierarchicalPropertiesDescription");
				dest._Attributes.RemoveAttribute("UseTextListLocalization");
				
				VisualizationNode typeNodeSrc = src as VisualizationNode;
				if (typeNodeSrc != null && src.Attributes.HasAttribute("UseTextListLocalization"))
				{
					dest._Attributes.AddAttribute("UseTextListLocalization", src.Attributes.GetAttributeValue("UseTextListLocalization"));
					dest.LocalizationInfo = typeNodeSrc.LocalizationInfo;
				}
				
				if (src.Attributes.HasAttribute("HierarchicalPropertiesDescription"))
				{
					dest._Attributes.AddAttribute("HierarchicalPropertiesDescription", src.Attributes.GetAttributeValue("HierarchicalPropertiesDescription"));
				}
			}
		}
	#endregion
	}
	
	/// <summary>
	/// Special visitor that sets only those nodes in a node tree that equal the specified visual element member id prefix.
	/// </summary>
	internal class VisualElemMemberAssignVisitorWithPrefix : VisualElemMemberAssignVisitor
	{
		public VisualElemMemberAssignVisitorWithPrefix(VisualTargetType targetType,string stPrefix, IVisualElem elem) : base(targetType,elem)
		{
			if (stPrefix == null) {
				throw new ArgumentNullException("stPrefix");}
			
			_stPrefix = stPrefix;
		}

		public override void visit(IBasicTypeNode node)
		{
			// Members whose id is the CRC of the prefix plus the path take priority; otherwise
			// normal id matching applies.
			long lCrc = Utilities.CalculateCrc32(_stPrefix + node.CompletePath);
			VisualElemMember member;
			if (_dictMembersById.TryGetValue(lCrc, out member))
			{
				AssignBasicTypeNodeValue(node, member);
			}
			else
			{
				base.visit(node);
			}
		}

		private string _stPrefix;
	}
	
	/// <summary>
	/// Merges the values from one type node tree to another.
	/// Both type node trees must be equally structured.
	/// </summary>
	internal class TypeNodeTreeValuesMerger : ITypeNodeVisitor
	{
		private readonly ITypeNode _rootNodeToMergeTo;
		private readonly ITypeNode _rootNodeToMergeFrom;
		private IVisualElem _elem;
		private bool _bCreateElemMembers;
		private ITypeNode _currentDestinationNode;
		
		internal TypeNodeTreeValuesMerger(ITypeNode rootNodeToMergeTo, ITypeNode rootNodeToMergeFrom, IVisualElem elem, bool bCreateElemMembers)
		{
			Debug.Assert(rootNodeToMergeTo != null, "rootNodeToMergeTo != null");
			Debug.Assert(rootNodeToMergeFrom != null, "rootNodeToMergeFrom != null");
			Debug.Assert(elem != null, "elem != null");
			
			_rootNodeToMergeTo = rootNodeToMergeTo;
			_rootNodeToMergeFrom = rootNodeToMergeFrom;
			
			_elem = elem;
			_bCreateElemMembers = bCreateElemMembers;
		}
		
		/// <summary>
		/// Merges the type node trees. <see cref="_rootNodeToMergeFrom"/> must have been created from
		/// <see cref="_rootNodeToMergeTo"/> before the tree was optimized.
		/// </summary>
		internal void Merge()
		{
			_currentDestinationNode = _rootNodeToMergeTo;
			_rootNodeToMergeFrom.Accept(this);
		}
		#region IVisitor Member
		
		private void MergeStructural(ITypeNode node)
		{
			ITypeNode destinationNode = _currentDestinationNode;
			// Without member creation, children are paired by index and merged only when names
			// match ignoring case; a source child beyond the destination's count is skipped.
			for (int i = 0; i < node.ChildCount; ++i)
			{
				ITypeNode nodeFrom = node.GetChild(i);
				if (_bCreateElemMembers)
				{
					nodeFrom.Accept(this);
				}
				else
				{
					if (i < destinationNode.ChildCount)
					{
						ITypeNode destinationChild = destinationNode.GetChild(i);
	
						if (nodeFrom.Name.Equals(destinationChild.Name, StringComparison.OrdinalIgnoreCase))
						{
							_currentDestinationNode = destinationChild;
							nodeFrom.Accept(this);
						}
					}
				}
			}
		}
		public void visit(IStructuredTypeNode node)
		{
			StructuredTypeNode structuredTypeNodeDest = _currentDestinationNode as StructuredTypeNode;
			if (structuredTypeNodeDest != null)
			{
				MergeStructural(node);
				
				IStructuredTypeNodeHasValue hasValue = node as IStructuredTypeNodeHasValue;
				if (hasValue != null && hasValue.Value != null)
				{
					// has to be set as standard type+hasValue only works if the _rootNodeToMergeFrom was created from _rootNodeToMergeTo
					structuredTypeNodeDest.Value = hasValue.Value;
				}
			}
		}

		public void visit(IArrayTypeNode node)
		{
			if (_currentDestinationNode is IArrayTypeNode)
				MergeStructural(node);
		}
		public void visit(IPointerTypeNode node)
		{
			if (_currentDestinationNode is IPointerTypeNode)
				MergeStructural(node);
		}

		public void visit(IBasicTypeNode node)
		{
			// A null source value never clears a destination value.
			if (_currentDestinationNode is BasicTypeNode && node.Value != null)
				((BasicTypeNode)_currentDestinationNode).SetValue(node.Value, true);
		}

		public void visit(IDynamicArrayNode node)
		{
			if (_bCreateElemMembers)
			{
				for (int i = 0; i < node.ChildCount; ++i)
				{
					node.GetChild(i).Accept(this);
				}
			}
			else
			{
				IDynamicArrayNode pDynAryDest = _currentDestinationNode as IDynamicArrayNode;
				if (pDynAryDest != null)
				{
					((TypeNode)pDynAryDest).RemoveAllChilds();
					for (int i = 0; i < node.ChildCount; ++i)
					{
						// this method allocs dynamic memory if possible
						pDynAryDest.AddChild();
						System.Diagnostics.Debug.Assert(pDynAryDest.ChildCount > i);
						// The current destination is switched to each new row before its source
						// row is visited.
						_currentDestinationNode = pDynAryDest.GetChild(i);
						node.GetChild(i).Accept(this);
					}
				}
			}
		}
		
		public void visit(IVisualizationNode node)
		{
			VisualizationNode dest = _currentDestinationNode as VisualizationNode;
			
			if (_bCreateElemMembers)
			{
				if (node != null && node is IVisualizationNode3)
					MergeStructural(node);

				((GenericVisualElem)_elem).GetVisualElemMember(node.CompletePath, true, node);
			}
			else
			{
				if (dest != null)
				{
					// The reference is updated before the children are merged.
					dest.UpdateReferencedVisualization(node.ReferencedVisualization);
					var vem = _elem.GetVisualElemMember(node.CompletePath);
					if (vem != null && vem.Value != null && vem.Value is IVisualizationNode2)
						dest.AssignChildrenForDescriptionTreeCreation((IVisualizationNode2)vem.Value);
					MergeStructural(node);
				}
			}
		}
		#endregion
	}
}
