/*
 * Holds one complex input of a visual element: its name, its description, its implementation type
 * name and a member list of the values a user has set. CreateComplexInput fills these fields from
 * input information and loads the type node tree for the type name. DescriptionTree later returns
 * that tree for this input's member list. CreatePropertyTree clears two lookup tables, builds a
 * property view subtree with PropertyTreeGeneratorVisitor and passes the tables to it.
 * PropertiesChanged then uses those tables to route edited values into member list entries.
 */
using System;
using PELTELOR.ElreVia.PropertyView;
using System.Collections;
using FENVAVEL3 = _3S.ElreVia;
using FENVAVEL = PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository;
using System.Xml;
using PELTELOR.ElreVia.Core.Platform;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;

using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualElem {

	[TypeGuid("{1DE566F6-72A7-494C-9353-9A418172C96E}")]
	[StorageVersion("3.3.0.0")]
	public class ComplexInput:GenericObject2, IComplexInput4
	{		
		#region attributes

		#region serialized attriutes, obsolete

		/// <summary>
		/// Older serialized form of the tree. When AfterDeserialize finds it non-null, its data is
		/// converted into _memberList and the field is set to null.
		/// </summary>
		[DefaultSerializationAttribute("DescriptionTree")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private ITypeNodeTree _DescriptionTree;	// available for projects with less than version 3.3.2.0

		#endregion

		/// <summary>
		/// Not serialized. Whenever it is null, DescriptionTree, GetTypeNodes and IsConfigured
		/// rebuild it from _stSignName through OptimizedTypeNodeTree.TreeForInput.
		/// </summary>
		private OptimizedTypeNodeTree _optimizedDescriptionTree;

		#region serialized attributes

		/// <summary>
		/// Persisted user values keyed by type node id. GetVisualElemMember appends an entry the
		/// first time an id without a member is requested and a property node exists for that id.
		/// </summary>
		[DefaultSerializationAttribute("VisualElemMemberList")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private VisualElemMemberList _memberList;

		[DefaultSerializationAttribute("SignatureName")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private string _stSignName;

		[DefaultSerializationAttribute("Name")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private string _stName;
		private string _stNameLocalized;

		[DefaultSerializationAttribute("Description")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private string _stDescription = string.Empty;
		
		#endregion

		/// <summary>
		/// Maps property item objects to type node ids. PropertiesChanged unboxes these ids with a
		/// (long) cast, so each id must be stored as a boxed long.
		/// </summary>
		private Hashtable _htPropertyItem2TypeNodeId = new Hashtable();
		/// <summary>
		/// Maps objects to property view nodes. GetPropertyViewNode reads it forward, GetTypeNode
		/// scans it in reverse, and GetVisualElemMember looks up a boxed id in it.
		/// </summary>
		private Hashtable _htObject2PropertyNode = new Hashtable();
		private string _stDescriptionLocalized;

		#endregion

		#region constructor

		public ComplexInput()
		{
		}

		/// <summary>
		/// Localization is applied only when info also implements IVisualElementInputInformation5.
		/// Otherwise LocalizedName and Description fall back to the unlocalized values.
		/// </summary>
		public static ComplexInput CreateComplexInput(IVisualElementInputInformation info)
		{
			if(info==null)
				throw new System.ArgumentNullException("info");

			ComplexInput ci = new ComplexInput();
			ci.Init(info);
			IVisualElementInputInformation5 info5 = info as IVisualElementInputInformation5;
			if(info5 != null)
				ci.UpdateLocalization(info5);
			return ci;
		}

		#endregion

		internal void UpdateLocalization(IVisualElementInputInformation5 info)
		{
			if(info == null)
				throw new System.ArgumentNullException("info");
			
			_stNameLocalized = info.LocalizedName;
			_stDescriptionLocalized = info.Description;
		}

		/// <summary>
		/// Returns TRUE, if at least one value in the member list is configured.
		/// </summary>
		public bool IsConfigured
		{
			get
			{
				if(CompilerVersions.GE_3_3_2_0)
				{
					IsConfiguredTypeNodeTreeVisitor visitor = new IsConfiguredTypeNodeTreeVisitor();;
					_optimizedDescriptionTree = OptimizedTypeNodeTree.TreeForInput(_stSignName);
					if(_optimizedDescriptionTree != null)
					{
						return visitor.IsConfigured(this.DescriptionTree);
					}
				}
				// Returns true as soon as any member value has a non-empty string form. For
				// example, a value 0 gives "0" and counts, while an empty string does not.
				for(int i=0;i<_memberList.Count;i++)
				{
					IVisualElemMember member = _memberList[i];
					if(member.Value!=null && member.Value.ToString().Length>0)
						return true;					
				}
				return false;
			}
		}

		public IPropertyViewNode GetPropertyViewNode(object obj)
		{
			if (obj == null)
				return null;
			IPropertyViewNode pvn =  (IPropertyViewNode)_htObject2PropertyNode[obj];
			return pvn;
		}

		public ITypeNode GetTypeNode(IPropertyViewNode propertyNode)
		{
			if(propertyNode==null) return null;
			// Reverse lookup by a linear scan. It returns the first key that is an ITypeNode and
			// whose node equals propertyNode, and hashtable order decides which key wins if
			// several match.
			foreach(object key in _htObject2PropertyNode.Keys)
			{
				if( _htObject2PropertyNode[key].Equals(propertyNode) && key is ITypeNode)
				{
					return key as ITypeNode;
				}
			}
			return null;
		}

		internal void InvalidatePropertyView()
		{
			// Both tables describe only the last built property tree. CreatePropertyTree calls
			// this method first, so no mappings to nodes from an earlier tree remain.
			_htObject2PropertyNode.Clear();
			_htPropertyItem2TypeNodeId.Clear();
		}

		#region properties

		public string Name
		{
			get
			{
				return _stName;
			}
		}

		public string Description
		{
			get
			{				
				return _stDescriptionLocalized ?? _stDescription;
			}
		}

		public string ImplementationName
		{
			get
			{
				return _stSignName;
			}
		}

		/// <summary>
		/// Sets the name of this complex input in IEC code.
		/// </summary>
		internal string ImplementationNameInternal
		{
			set
			{
				if(value == null)
					throw new System.ArgumentNullException("ImplementationNameInternal");
				_stSignName = value;
			}
		}

		public ITypeNodeTree DescriptionTree
		{
			get
			{
				// the following code enables operation on previous projects as ComplexInputs were persistent before
				if(_optimizedDescriptionTree == null)
					_optimizedDescriptionTree = OptimizedTypeNodeTree.TreeForInput(_stSignName);
				if(_optimizedDescriptionTree == null)
					return null;
				return _optimizedDescriptionTree.GetTypeNodeTreeByInstance(_memberList);
			}
		}

		internal ITypeNode[] GetTypeNodes()
		{
			// the following code enables operation on previous projects as ComplexInputs were persistent before
			if(_optimizedDescriptionTree == null)
				_optimizedDescriptionTree = OptimizedTypeNodeTree.TreeForInput(_stSignName);
			return _optimizedDescriptionTree.TypeNodes;
		}

		/// <summary>
		/// Returns the IVisualElemMember in the member list, that corresponds to the given TypeNode id.
		/// Creates a new IVisualElemMember and adds it to the list,
		/// if no member for the given TypeNode id exists in the list.		
		/// </summary>		
		public IVisualElemMember GetVisualElemMember(long id)
		{
			IVisualElemMember vem = _memberList.GetVisualElemMemberByTypeNodeId(id);
			// if the required member doesn't exist create a new one
			// that means the requested value hasn't been changed yet
			if(vem == null)
			{
				// The id is boxed as a long and used as a key. If no property tree has been built,
				// no node is found, null is returned and nothing is added.
				IPropertyViewNode pn = GetPropertyViewNode(id);
				if(pn != null)
					vem = new VisualElemMember(id, pn.Item.Name, pn.Item.DataObject);
				else
					return null;
				
				_memberList.Add(vem);
			}
			return vem;
		}

		#endregion

		public void CreatePropertyTree(IPropertyViewNode pnRoot, Guid owningObjectGuid, GenericVisualElem caller, bool forDiff)
		{
			this.InvalidatePropertyView();
			IPropertyViewNode pn = Utilities.CreatePropertyViewNode(this.LocalizedName, this.Description, 
																	@"", 
																	PropertyViewAccess.ReadOnly, 
																	PropertyViewType.String, 
																	null, this.Name);

			// When the node offers a SetId function, it is called with the XML
			// <Input><Value>name</Value></Input>, where the value is the node item's name.
			if (pn is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)pn).IsFunctionAvailable("SetId"))
			{
				XmlDocument doc = new XmlDocument();
				doc.AppendChild(doc.CreateElement("Input"));
				doc.DocumentElement.AppendChild(doc.CreateElement("Value"));
				doc.DocumentElement["Value"].InnerText = pn.Item.Name; // Complex input hat keine Id, deshalb muss der Name verwendet werden.
				((IGenericInterfaceExtensionProvider)pn).CallFunction("SetId", doc);
			}

			pnRoot.AppendChild(pn);
			pn.ParentNode = pnRoot;
			// The visitor receives both lookup tables and builds the children of pn once
			// DescriptionTree accepts it. DescriptionTree must therefore be non-null here.
			PropertyTreeGeneratorVisitor pgv = new PropertyTreeGeneratorVisitor(pn, null, _htPropertyItem2TypeNodeId, _htObject2PropertyNode, caller.ProjectHandleFromEditorContext, owningObjectGuid, null, null, String.Empty, null, forDiff);
			pgv.TagToSetInAllCreatedNodes = new ComplexInputTag(caller.Identification, this._stName);
			pgv.SetCaller(caller);
			this.DescriptionTree.Accept(pgv);

			// set up category of parent node, if category of children has changed
			IPropertyViewNode2 pv2 = pn as IPropertyViewNode2;
			if (pv2 != null)
			{
				// The parent's category combines its children's categories. If that combination is
				// empty, "Input|Standard" is assigned to this node and its subtree.
				pn.Item.Category = PropertyTreeUtilities.GetCategoryCombinationOfAllChildren(pv2);
				// if no category is available, set up standard category
				if (String.IsNullOrEmpty(pn.Item.Category))
				{
					PropertyTreeUtilities.AssignCategoryRecursively(pv2, "Input|Standard");
				}
			}
		}

		/// <summary>
		/// Returns the TypeNode id of the property item whose PropertyViewNode has the same
		/// non-empty id as the given PropertyViewNode.
		/// </summary>
		/// <param name="pn">PropertyViewNode to look for</param>
		/// <returns></returns>
		private object GetTypeNodeId(IPropertyViewNode pn)
		{
			// Used when a changed node's item is not a key of _htPropertyItem2TypeNodeId. Nodes
			// match when both implement IPropertyViewNode3 and return the same non-empty GetId
			// string, and the first match in table order wins.
			foreach(object obj in _htObject2PropertyNode.Keys)
			{				
				IPropertyViewNode pnCandidate = _htObject2PropertyNode[obj] as IPropertyViewNode;
				if (pnCandidate != null)
				{
					if (pnCandidate is IPropertyViewNode3
						&& pn is IPropertyViewNode3)
					{
						if ((pnCandidate as IPropertyViewNode3).GetId() == (pn as IPropertyViewNode3).GetId()
							&& !String.IsNullOrEmpty((pnCandidate as IPropertyViewNode3).GetId()))
						{
							return _htPropertyItem2TypeNodeId[pnCandidate.Item];
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// changedNodes and values are matched by index, and each changed node must be an
		/// IPropertyViewNode or the foreach cast throws. When a type node id is found and the new
		/// value is non-null, the member's old value is appended to the result, then the new value
		/// is written to the item and the member. A node with no id appends its item's current
		/// DataObject. A found id with a null value appends nothing, so the result can be shorter
		/// than changedNodes.
		/// </summary>
		public ArrayList PropertiesChanged(object[] changedNodes, ArrayList values)
		{
			int counter = 0;
			ArrayList valueList = new ArrayList();
			foreach(IPropertyViewNode pn in changedNodes)
			{
				object value = values[counter];
				object oTypeNodeId = _htPropertyItem2TypeNodeId[pn.Item];
				if (oTypeNodeId == null)
				{
					oTypeNodeId = GetTypeNodeId(pn);
				}

				if (oTypeNodeId != null)
				{
					long lTypeNodeId = (long)oTypeNodeId;
					IVisualElemMember vem = GetVisualElemMember(lTypeNodeId);
					System.Diagnostics.Debug.Assert(vem != null);
					if(vem != null && value!=null)
					{
                        valueList.Add(vem.Value);
						pn.Item.DataObject = value;
						vem.Value = value;
					}
				} 
				else
				{
					valueList.Add(pn.Item.DataObject);
				}
				counter++;
			}
			return valueList;
		}

		public string LocalizedName
		{
			get 
			{
                return _stNameLocalized ?? _stName;
			}			
		}

		public void CreateMemberListFromDescriptionTree()
		{
			// Replaces any existing list and requires _DescriptionTree to be non-null, which
			// AfterDeserialize checks before calling.
			_memberList = new VisualElemMemberList();
			VisualElemMemberListGeneratorVisitor visitor = new VisualElemMemberListGeneratorVisitor(_memberList);
			this._DescriptionTree.Accept(visitor);

			// Class data members aren't persistent anymore, data is put into the member list
			// so this is an unnecessary double storage
			_DescriptionTree = null;
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize ();
			// Only data that still carries the old tree is converted. Data saved with just the
			// member list is left as loaded.
			if(_DescriptionTree != null)
			{
				// convert deprecated data (_DescriptionTree) to valid data
				CreateMemberListFromDescriptionTree();
			}
		}

		#region internal properties

		internal System.Collections.Hashtable PropertyItem2TypeNodeIdTable
		{
			get
			{
				return _htPropertyItem2TypeNodeId;
			}
			set
			{
				_htPropertyItem2TypeNodeId = value;
			}
		}

		internal System.Collections.Hashtable Object2PropertyNodeTable
		{
			get
			{
				return _htObject2PropertyNode;
			}
			set
			{
				_htObject2PropertyNode = value;
			}
		}


		#endregion

		#region implementation

		/// <summary>
		/// The tree is loaded from info.TypeName here, so a new input does not wait for the lazy
		/// reload in DescriptionTree.
		/// </summary>
		private void Init(IVisualElementInputInformation info)
		{
			_stSignName = info.TypeName;
            _stName = info.Name;
			_stDescription = info.Description;
			_memberList = new VisualElemMemberList();
			_optimizedDescriptionTree = OptimizedTypeNodeTree.TreeForInput(info.TypeName);
		}

		#endregion
	}


	/// <summary>
	/// traverses a description tree to detect if one property was changed in the PropertyView.
	/// </summary>
	internal class IsConfiguredTypeNodeTreeVisitor : ITypeNodeVisitor
	{
		#region attributes

		private bool _isConfigured;
		private bool _bAllRequiredConfigured;
		#endregion

		/// <summary>
		/// Resets both flags so that one visitor can be used more than once. For example, one
		/// optional node set and one required node empty gives false, and no values at all also
		/// gives false.
		/// </summary>
		public bool IsConfigured(ITypeNodeTree tnt)
		{
			_isConfigured = false;
			_bAllRequiredConfigured = true;
			tnt.Accept(this);
			return _isConfigured && _bAllRequiredConfigured;
		}

		#region visitor methods

		public void visit(IVisualizationNode node)
		{
			VisitAllChildren(node);
		}

		public void visit(IDynamicArrayNode node)
		{
			VisitAllChildren(node);
		}

		/// <summary>
		/// A value counts when its string form is non-empty. An empty required node clears
		/// _bAllRequiredConfigured, and a filled required node also sets _isConfigured.
		/// </summary>
		public void visit(IBasicTypeNode node)
		{			
			bool valueConfigured = ((node.Value != null)
				&& (node.Value.ToString().Length > 0));

			if (node.Attributes.HasAttribute("RequiredConfiguration") && !valueConfigured)
			{
				_bAllRequiredConfigured = false;
				return;
			}

			_isConfigured |= valueConfigured;
		}

		public void visit(IPointerTypeNode node)
		{
			VisitAllChildren(node);
		}

		public void visit(IArrayTypeNode node)
		{
			VisitAllChildren(node);
		}

		public void visit(IStructuredTypeNode node)
		{
			VisitAllChildren(node);
		}

		#endregion

		#region implementation

		/// <summary>
		/// Container nodes only recurse, so only basic nodes affect the result.
		/// </summary>
		private void VisitAllChildren(ITypeNode tn)
		{
			foreach(ITypeNode child in tn)
			{
				child.Accept(this);
			}
		}

		#endregion
	}

	/// <summary>
	/// Set on every property node created for one complex input, where it records the element's
	/// GUID and the input's unlocalized name.
	/// </summary>
	internal class ComplexInputTag
	{
		#region attributes

		private Guid _gdElem;
		private string _stName;

		#endregion

		public ComplexInputTag(Guid gdVisualElemId, string stComplexInputName)
		{
			_gdElem = gdVisualElemId;
			_stName = stComplexInputName;
		}
		
		#region properties

		public Guid ElementIdentification
		{
			get
			{
				return _gdElem;
			}		
		}

		public string ComplexInputName
		{
			get
			{
				return _stName;
			}		
		}
		#endregion
	}
}
