namespace PELTELOR.ElreVia.VisualElem
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualElemRepository;

	using System;
	using System.Diagnostics;


	/// <summary>
	/// This class implements the <see cref="ITypeNodeTree"/> interface and provides optimized caching
	/// <see cref="TypeNodeID"/>s for dynamic array nodes and its children. <br/>
	/// Thereby if instances of the <see cref="TypeNodeTree"/> is cached this should result in recalculating the next available
	/// <see cref="TypeNodeID"/>s if dynamic array nodes are visited. <br/>
	/// This class may encapsulate instances of <see cref="TypeNodeTree"/>.<br/>
	/// See <see cref="TypeNodeTree"/>
	/// </summary>
	public class OptimizedTypeNodeTree : ITypeNodeTree
	{
		private TypeNodeTree m_typeNodeTree;

		#region construction

		/// <summary>
		/// Gets optimized tree for element class or dummy element with given name.<br/>
		/// </summary>
		/// <param name="stTypeName">Name of element class or dummy element.</param>
		/// <returns>Optimized type node tree for given element or <c>null</c>.</returns>
		public static OptimizedTypeNodeTree TreeForElement(string stTypeName)
		{
			IVisualElementIdentification id = APEnvironment.VisualElementRepository.FindInstalledElement(stTypeName);
			if (id == null)
			{
				return null;
			}

			ITypeNodeTree typeNodeTree = id.GenericElementTree;

			if (typeNodeTree == null || !(typeNodeTree is TypeNodeTree))
			{
				return null;
			}

			// The overlay optimization is applied to every element type except VisuFbElemSimple.
			if (Utilities.IsOverlayVisuActive && !stTypeName.Equals("VisuFbElemSimple"))
			{
				typeNodeTree = Utilities.OptimizeTypeNodeForOverlay(typeNodeTree);
			}

			return new OptimizedTypeNodeTree((TypeNodeTree)typeNodeTree);
		}

		/// <summary>
		/// Gets optimized tree for input with given name.<br/>
		/// </summary>
		/// <param name="stInputName">Name of input.</param>
		/// <returns>Optimized type node tree for given input or <c>null</c>.</returns>
		public static OptimizedTypeNodeTree TreeForInput(string stInputName)
		{
			IVisualElementInputInformation id = APEnvironment.VisualElementRepository.FindInstalledInput(stInputName);
			if (id == null)
			{
				return null;
			}

			ITypeNodeTree typeNodeTree = id.GenericInputTree;

			if (typeNodeTree == null || !(typeNodeTree is TypeNodeTree))
			{
				return null;
			}

			return new OptimizedTypeNodeTree((TypeNodeTree)typeNodeTree);
		}

		private OptimizedTypeNodeTree(TypeNodeTree tnt)
		{
			if (tnt == null)
			{
				throw new ArgumentNullException("tnt");
			}

			m_typeNodeTree = tnt;
		}
		#endregion

		#region ITypeNodeTree implementation

		public string Name
		{
			get
			{
				if (m_typeNodeTree != null)
				{
					return m_typeNodeTree.Name;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		public ITypeNode[] TypeNodes
		{
			get
			{
				if (m_typeNodeTree != null)
				{
					return m_typeNodeTree.TypeNodes;
				}
				else
				{
					return null;
				}
			}
		}

		private void AssureUniqueNodeIds(ITypeNode typeNode, ref int iNextID, bool bUseInvalidtypeNodeID)
		{
			// Once a node carries this attribute, it and its whole subtree get ID 0 and do not
			// consume numbers.
			if (typeNode.Attributes.HasAttribute(TypeNodeIDManager.ATTRIBTE_USE_INVALID_TYPE_NODE_ID))
			{
				bUseInvalidtypeNodeID = true;
			}

			if (bUseInvalidtypeNodeID)
			{
				(((TypeNode)typeNode)).IdNumberUnique = 0;
			}
			else
			{
				(((TypeNode)typeNode)).IdNumberUnique = (short)iNextID++;
			}

			for (int i = 0; i < typeNode.ChildCount; i++)
			{
				AssureUniqueNodeIds(typeNode.GetChild(i), ref iNextID, bUseInvalidtypeNodeID);
			}
		}

		private void AssureUniqueNodeIds(TypeNodeTree typeNodeTree, IVisualElem visualElem)
		{
			// Numbering starts at 1 because 0 is used as the invalid ID.
			int iNextID = 1;

			bool bUseInvalidtypeNodeID = false;

			// Sub-element input nodes continue the same counter after the tree's own nodes, so IDs
			// stay unique across the element and all its sub-elements.
			foreach (ITypeNode typeNode in typeNodeTree.TypeNodes)
			{
				AssureUniqueNodeIds(typeNode, ref iNextID, bUseInvalidtypeNodeID);
			}
			IVisualElem8 visuElem8 = visualElem as IVisualElem8;
			if (visuElem8 != null)
			{
				IVisualElemList elementList = visuElem8.GetSubElements();
				if (elementList != null && 0 < elementList.Count)
				{
					foreach (IVisualElem subElem in elementList)
					{
						foreach (IComplexInput input in subElem.InputConfiguration.ComplexInputs)
						{
							if (input is ComplexInput)
							{
								foreach (ITypeNode typeNode in ((ComplexInput)input).GetTypeNodes())
								{
									AssureUniqueNodeIds(typeNode, ref iNextID, bUseInvalidtypeNodeID);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The call form of the complex inputs: their members belong to no element and are assigned for the
		/// development system's view (VisualTargetType.ElreVia), without a prefix.
		/// </summary>
		public ITypeNodeTree GetTypeNodeTreeByInstance(IVisualElemMemberList elemMemberList)
		{
			return GetTypeNodeTreeByInstance(elemMemberList, null, VisualTargetType.ElreVia, null);
		}

		public ITypeNodeTree GetTypeNodeTreeByInstance(IVisualElemMemberList elemMemberList, IVisualElem elem, VisualTargetType targetType, string stPrefix)
		{
			if (m_typeNodeTree != null)
			{
				// Works on a clone so the shared cached tree is never changed by member assignment
				// or renumbering.
				TypeNodeTree typeNodeTree = (TypeNodeTree)m_typeNodeTree.Clone();

				VisualElemMemberAssignVisitor assigner;

				if (stPrefix == null)
				{
					assigner = new VisualElemMemberAssignVisitor(targetType, elem);
				}
				else
				{
					assigner = new VisualElemMemberAssignVisitorWithPrefix(targetType, stPrefix, elem);
				}

				foreach (VisualElemMember member in elemMemberList)
				{
					member.ParentElement = elem;
					assigner.AddMember(member);
				}

				assigner.AssignToTree(typeNodeTree);

				// Renumbering is only needed when a dynamic array node was found and an element is
				// given to collect sub-element inputs from.
				if (elem != null && assigner.DynamicArrayNodeFound)
				{
					AssureUniqueNodeIds(typeNodeTree, elem);
				}

				return typeNodeTree;
			}
			else
			{
				return null;
			}
		}

		public void Accept(ITypeNodeVisitor vis)
		{
			// Visitors see a clone, so any change they make does not reach the cached tree.
			TypeNodeTree typeNodeTreeClone = (TypeNodeTree)m_typeNodeTree.Clone();
			Debug.Assert(typeNodeTreeClone.TypeNodes != null);
			foreach (ITypeNode node in typeNodeTreeClone.TypeNodes)
			{
				(((TypeNode)node)).Accept(vis);
			}
		}

		public void MergeWithLanguageModel(PELTELOR.ElreVia.Core.LanguageModel.ISignature newRootSign)
		{
			m_typeNodeTree.MergeWithLanguageModel(newRootSign);
		}
		#endregion
	}
}
