using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Utilities;

using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Implementation of the interface <see cref="IVisualFrameInfo">IVisualFrameInfo</see>
	/// </summary>
	[TypeGuid("{7FD6515D-F891-4717-B53F-B14197C6706C}")]
	[StorageVersion("3.3.0.0")]
	public class VisualFrameInfo : GenericObject2, IVisualFrameInfo5, IVisualFrameInfo4, IVisualFrameInfo3
	{
		#region fields

		/// <summary>
		/// visualizations as array of guids
		/// </summary>
		[DefaultSerialization("ContainedVisualizations")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ArrayList _alContainedVisualizationsOld = new ArrayList();

		/// <summary>
		/// Visualizationnames
		/// </summary>
		[DefaultSerialization("ContainedVisualizations33")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string[] _stsReferencedVisualizations = new string[]{};

		/// <summary>
		/// dynamic array node to manage referenced visualizations
		/// </summary>
		private DynamicArrayNode _danReferences;

		/// <summary>
		/// the structure array node to manage the visualization tab control informations in referenced visualizations
		/// </summary>
		private DynamicArrayNode _danReferencesTab;

		/// <summary>
		/// the owner visualisation
		/// </summary>
		private GenericVisualElem _owner;
		#endregion

		#region serialization / deserialization

		/// <summary>
		/// gets called after the deserialisation of the objects is complete
		/// necessary if some objects are referenced in other objects to be deserialized
		/// </summary>
		public override void AfterDeserialize()
		{
			// The base class must finish deserializing before the legacy list is converted into
			// names.
			base.AfterDeserialize();

			// convert the _alContainedVisualizationsOld guids to the new string name reference array
			if (_stsReferencedVisualizations.Length == 0 && _alContainedVisualizationsOld.Count > 0)
			{
				_stsReferencedVisualizations = new string[_alContainedVisualizationsOld.Count];

				for (int i = 0; i < _alContainedVisualizationsOld.Count; i++)
				{
					string stComplete = (string)_alContainedVisualizationsOld[i];
					// A three-part dotted entry keeps only its last part; for example
					// "A.B.Screen1" becomes "Screen1". Any other shape is kept whole.
					string[] staSplit = stComplete.Split('.');

					if (staSplit.Length == 3)
						_stsReferencedVisualizations[i] = staSplit[2];
					else
						_stsReferencedVisualizations[i] = stComplete;
				}
			}
		}
		#endregion

		/// <summary>
		/// Properties Get/Set access to own description TypeNode tree
		/// </summary>
		public KeyValuePair<DynamicArrayNode, GenericVisualElem> FrameElementInfo
		{
			set
			{
				this._danReferences = value.Key;
				this._owner = value.Value;
			}
		}

		/// <summary>
		/// Properties Get/Set access to own description TypeNode tree
		/// </summary>
		public KeyValuePair<DynamicArrayNode, GenericVisualElem> FrameElementInfoTab
		{
			set
			{
				this._danReferencesTab = value.Key;
			}
		}

		/// <summary>
		/// gets/sets the names of referenced visualizations
		/// </summary>
		/// <remarks>
		/// Note: Setting the visualization names will not trigger an event that the visualization has changed. Additionally, no update or validation of the frame element is done through this method.
		/// </remarks>
		[DefaultSerialization("ContainedGuids")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public ArrayList ContainedGuids
		{
			// The getter always returns a new empty list, so saving writes no GUIDs; only the
			// setter matters, and only when older project data is loaded.
			get
			{
				// For some reason, the guid array has to be serialized/deserialized for backwards compatibility with previous projects...
				return new ArrayList();
			}

			set
			{
				// An empty list leaves the legacy names untouched instead of clearing them.
				if (value.Count == 0)
					return;

				_alContainedVisualizationsOld.Clear();

				foreach (Guid gRef in value)
				{
					// GUIDs that resolve to no object in any open project are skipped, so the
					// legacy list can end up shorter than the input.
					IMetaObjectStub visu = Utilities.FindMetaObjectStubInAllProjects((Guid)gRef);
					if (visu != null)
						_alContainedVisualizationsOld.Add(visu.Name);
				}
			}
		}

		/// <summary>
		/// Gets/sets the names of referenced visualizations. 
		/// </summary>
		public string[] ContainedVisualizations
		{
			get
			{
				// A copy is returned so callers cannot change the stored array without going
				// through the setter.
				return (string[])this._stsReferencedVisualizations.Clone();
			}
			set
			{
				// The -1 handle and empty GUID are passed on unchanged to each node's
				// SetReferencedVisualization.
				this.AssignVisualizationsIntern(value, -1, Guid.Empty);
			}
		}

		/// <summary>
		/// Is raised after the references of the used visualizations have changed.
		/// </summary>
		public event FrameReferenceChangeHandler FrameReferenceChanged;

		#region private methods

		/// <summary>
		/// After a visu reference has changed, update the dynamic node tree and
		/// visu the change.
		/// </summary>
		private void OnAfterFrameReferenceChange_OldInterface(int nProjectHandle, Guid gdApp)
		{
			// The owner must have bound the frame through FrameElementInfo before any reference
			// change.
			Debug.Assert(_danReferences != null);

			// i counts the leading child nodes that already match the new names in order; those
			// nodes are kept and all later ones are rebuilt.
			int i = 0;

			// remove already contained elements
			// following "i" elements are needed for given reference
			// twice added references are removed
			if (CompilerVersions.GE_34_3)
			{
				// After the first mismatch, every later child is removed. RemoveChild(i) always
				// targets the first node past the kept prefix, because the later nodes shift down
				// each time.
				bool visuReferenceFound = false;
				string stPath = this._danReferences.CompletePath;
				// nMax is read once before the loop, while RemoveChild shrinks the child count
				// during it; later indices then refer to positions that have already shifted.
				for (int j = 0, nMax = this._danReferences.ChildCount; j < nMax; j++)
				{
					// To access the ITypeNode from the current Children Count or Index Node we use the visuelemmember. We need 
					// this here, because ITypeNodes do not provide the CRCIdnumber feature and therefore we cannot access it
					// with a GetVisualElemMember().
					string complPath = string.Format("{0}.[{1}]", stPath, j);
					IVisualElemMember member = this._owner.GetVisualElemMember(complPath);
					Debug.Assert(member != null, "member != null");

					IVisualizationNode tv = (IVisualizationNode)member.Value;
					if (!visuReferenceFound && (i < this._stsReferencedVisualizations.Length) && (tv.ReferencedVisualization == this._stsReferencedVisualizations[i]))
						i++;
					else
					{
						visuReferenceFound = true;
						// do the visu update stuff
						this._owner.MemberList.Remove(member);
						// Remove the child node. Therefore all member connected with this node will be eliminated too
						// If we not removed the node, the description tree would contain a node without a correct member reference.
						this._danReferences.RemoveChild(i);
					}
				}
			}
			else
			{
				foreach (ITypeNode tv in this._danReferences)
				{
					if ((i >= this._stsReferencedVisualizations.Length) || (((IVisualizationNode)tv).ReferencedVisualization != this._stsReferencedVisualizations[i]))
						break;

					i++;
				}

				// remove residual reference nodes
				while (this._danReferences.ChildCount > i)
					this._danReferences.RemoveChild(i);
			}
            
            // add new reference nodes (only needed ones)
			this._danReferences.AddChildren(this._stsReferencedVisualizations.Length - i);

			this.AssignVisualizations( nProjectHandle, gdApp );

			// The counter node is reported so that listeners can refresh the array size.
			if (FrameReferenceChanged != null)
				FrameReferenceChanged(this._danReferences.CounterNode);
		}
        
		/// <summary>
		/// Assigns the new visu references (names) to the dynamic array fetch node
		/// </summary>
		private void AssignVisualizations(int nProjectHandle, Guid gdApp)
		{
			// Requires exactly one child node per name, because index i pairs names[i] with child
			// i.
			System.Diagnostics.Debug.Assert(_stsReferencedVisualizations.Length == _danReferences.ChildCount);

			if (CompilerVersions.GE_34_3)
			{
				string stPath = this._danReferences.CompletePath;
				for (int i = 0; i < this._danReferences.ChildCount; i++)
				{
					// To access the ITypeNode from the current Children Count or Index Node we use the visuelemmember. We need 
					// this here, because ITypeNodes do not provide the CRCIdnumber feature and therefore we cannot access it
					// with a GetVisualElemMember().
					string complPath = string.Format("{0}.[{1}]", stPath, i);
					// With create set to true, a missing member is created from child i, so every
					// index gets a member.
					IVisualElemMember member = this._owner.GetVisualElemMember(complPath, true, _danReferences.GetChild(i));
					Debug.Assert(member != null, "member != null");
					IVisualizationNode tv = (IVisualizationNode)member.Value;
					if (tv is VisualizationNode)
						(tv as VisualizationNode).SetReferencedVisualization(this._stsReferencedVisualizations[i], nProjectHandle, gdApp, this._owner, this._danReferencesTab, i);
					else
						Debug.Assert(false, "May not happen, the dynamic array contains a wrong typenode, only visualizationnodes are accepted");
				}
			}
			else
			{
				int i = 0;
				foreach (ITypeNode tv in _danReferences)
				{
					if (tv is VisualizationNode)
						(tv as VisualizationNode).SetReferencedVisualization(this ._stsReferencedVisualizations[i], nProjectHandle, gdApp, this._owner, this._danReferencesTab, i);
					else
						Debug.Assert(false, "May not happen, the dynamic array contains a wrong typenode, only visualizationnodes are accepted");

					i++;
				}
			}
		}
		#endregion
		#region IVisualFrameInfo4 Members

		/// <summary>
		/// Update the name of the referenced Visualisations
		/// </summary>
		/// <param name="stsNewNames">The new names.</param>
		public void UpdateReferenceNames(string[] stsNewNames)
		{
			this.UpdateReferenceNamesInternal(stsNewNames, false);
		}
		
		/// <summary>
		/// Internally used to update the referenced visualizations. Participates DynamicArray; 
		/// and, optionally, the names of the referenced visualiztions.
		/// </summary>
		/// <param name="stsNewNames">The names of the referenced visualizations.</param>
		/// <param name="bOnlyAssignToList">If true, only the list is updated where the names of the 
		/// referenced visualizations are stored. That is the case, if the DynamicArray was bound with
		/// resources beforehands.</param>
		private void UpdateReferenceNamesInternal(string[] stsNewNames, bool bOnlyAssignToList)
		{
			if (stsNewNames == null)
				throw new ArgumentNullException("stsNewNames");

			// Unless only the list is being assigned, the count must stay the same, because
			// existing nodes are renamed in place and none are added or removed.
			if (!bOnlyAssignToList && stsNewNames.Length != _stsReferencedVisualizations.Length)
				throw new ArgumentException("stsNewNames");

			//Assign new array with references
			_stsReferencedVisualizations = stsNewNames;

			// prepare for older projects
			this._alContainedVisualizationsOld.Clear();

			if( !bOnlyAssignToList)
			{
				Debug.Assert(_danReferences != null);
				Debug.Assert(_danReferences.ChildCount == _stsReferencedVisualizations.Length);

				for (int i = 0; i < _danReferences.ChildCount; i++)
				{
					IVisualizationNode3 vn3 = (IVisualizationNode3)_danReferences.GetChild(i);
					vn3.UpdateReferencedVisualization( _stsReferencedVisualizations[i] );
					// Both the type node and the owner's member copy of it are renamed, since in
					// newer versions they can be separate objects.
					IVisualElemMember visuMember = this._owner != null ? this._owner.GetVisualElemMember(((ITypeNode)vn3).CompletePath) : null;
					IVisualizationNode3 dynamicVisuNode = visuMember != null ? visuMember.Value as IVisualizationNode3 : null;
					if (dynamicVisuNode != null)
						dynamicVisuNode.UpdateReferencedVisualization(_stsReferencedVisualizations[i]);
				}
			}
		}

		/// <summary>
		/// Assign the new visu references and update the frame element. The assignment 
		/// involves the dynamic array, i.e. changes the type tree. 
		/// </summary>
		/// <param name="stsNewVisus">New visu references.</param>
		/// <param name="nProjectHandle">Needed for visu update.</param>
		/// <param name="gdUsingApplication">Needed for visu update</param>
		private void AssignVisualizationsIntern(string[] stsNewVisus, int nProjectHandle, Guid gdUsingApplication)
		{
			// Neither DynamicArray nor String array changes through structure tab assignment
			UpdateReferenceNamesInternal(stsNewVisus, true);

			// Call visu update functions
			OnAfterFrameReferenceChange_OldInterface(nProjectHandle, gdUsingApplication);

		}

		/// <summary>
		/// Sets the names of the contained visualizations, updates the underlying resources.
		/// </summary>
		/// <param name="stsNewVisus">The new visualization names.</param>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="gdUsingApplication">The application id of the current visualization.</param>
		public void SetContainedVisualizations(string[] stsNewVisus, int nProjectHandle, Guid gdUsingApplication)
		{
			AssignVisualizationsIntern(stsNewVisus, nProjectHandle, gdUsingApplication);
		}

		/// <summary>
		/// types nodes of visualisationnodes and tab control nodes.
		/// </summary>
		private List<IVisualizationNode> ReferencedNodes
		{
			get
			{
				Debug.Assert(this._danReferences != null, "_danReferences != null");
				List<IVisualizationNode> result = new List<IVisualizationNode>();
				if (CompilerVersions.GE_34_3)
				{
					string stPath = this._danReferences.CompletePath;
					for (int i = 0; i < this._danReferences.ChildCount; i++)
					{
						// To access the ITypeNode from the current Children Count or Index Node we use the visuelemmember. We need 
						// this here, because ITypeNodes do not provide the CRCIdnumber feature and therefore we cannot access it
						// with a GetVisualElemMember().
						string complPath = string.Format("{0}.[{1}]", stPath, i);
						IVisualElemMember member = this._owner.GetVisualElemMember(complPath);
						Debug.Assert(member != null, "member != null");
						result.Add((IVisualizationNode)member.Value);
					}
				}
				else
				{
					foreach (ITypeNode visuRef in this._danReferences)
					{
						result.Add((IVisualizationNode)visuRef);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// types nodes of visualisations and tab control nodes.
		/// </summary>
		private List<IStructuredTypeNode> ReferencedNodesTab
		{
			get
			{
				if (this._danReferencesTab == null)
					return null;

				List<IStructuredTypeNode> result = new List<IStructuredTypeNode>();
				if (CompilerVersions.GE_34_3)
				{
					//CR 59996: Type Conversion because of 3.5.3.10

					// Possibly, the type informations had to be rebuilt. This can lead to a leak of a 
					// virtual description node children; compare reference 62402. You need to make sure,
					// that the virtual nodes added to the DynamicArrayNode at this moment are not orphaned.
					while (this._danReferencesTab.ChildCount < this._danReferences.ChildCount)
					{
						this._danReferencesTab.AddChild();
					}
					while (this._danReferencesTab.ChildCount > this._danReferences.ChildCount)
						this._danReferencesTab.RemoveChild(this._danReferencesTab.ChildCount - 1);


					string stPath = this._danReferencesTab.CompletePath;
					for (int i = 0; i < this._danReferencesTab.ChildCount; i++)
					{
						// To access the ITypeNode from the current Children Count or Index Node we use the visuelemmember. We need 
						// this here, because ITypeNodes do not provide the CRCIdnumber feature and therefore we cannot access it
						// with a GetVisualElemMember().
						string completePathTitle = string.Format("{0}.[{1}].pstTabTitle", stPath, i);
						IVisualElemMember memberTitle = this._owner.GetVisualElemMember(completePathTitle);

						string completePathTextId = string.Format("{0}.[{1}].sTextId", stPath, i);
						IVisualElemMember memberTextId = this._owner.GetVisualElemMember(completePathTextId);

						string completePathImageId = string.Format("{0}.[{1}].sImageId", stPath, i);
						IVisualElemMember memberImageId = this._owner.GetVisualElemMember(completePathImageId);

						// A clone is filled with the current member values, so reading tab info
						// never changes the stored tab nodes.
						StructuredTypeNode node = (StructuredTypeNode)((StructuredTypeNode)this._danReferencesTab.GetChild(i)).Clone();
						if (memberTitle != null)
						{
							((BasicTypeNode)node.GetChild(0)).Value = memberTitle.Value;
						}
						if (memberTextId != null)
						{
							((BasicTypeNode)node.GetChild(1)).Value = memberTextId.Value;
						}
						if (memberImageId != null)
						{
							((BasicTypeNode)node.GetChild(2)).Value = memberImageId.Value;
						}

						result.Add((IStructuredTypeNode)node);
					}
				}
				else
				{
					foreach (ITypeNode visuTabRef in this._danReferencesTab)
					{
						result.Add((IStructuredTypeNode)visuTabRef);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Find the "TabControl"-Node of the given visualization node recursively.
		/// The or structure for the Tab-Control have to be flaged with the StructuredNode flag ContainedStuff.
		/// More than one or structure individuals are not permitted.
		/// Each entry in the "referenced visualizations list" has its own control tab infos list,
		/// so it is important that the info entry node is not part of the visualization node.
		/// Frame has its own infos for each visualisation.
		/// </summary>
		private StructuredTypeNode FindTabNodeInVisNode(VisualizationNode visNode)
		{
			for (int i = 0; i < visNode.ChildCount; i++)
			{
				ITypeNode node = visNode.GetChild(i);
				// The first structured child whose first child carries the ContainedStuff flag is
				// returned; null means the screen node has no tab structure.
				if (node is StructuredTypeNode && node.ChildCount > 0)
				{
					ITypeNode childNode = node.GetChild(0);
					if (childNode is BasicTypeNode && ((BasicTypeNode)childNode).HasFlag(BasicTypeNodeFlags.ContainedStuff))
					{
						return node as StructuredTypeNode;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Adds the nodes, which are needed for an tab control inside an frame.
		/// </summary>
		private void AddTabControlNodes(ITypeNode nodeTab, ITypeNode nodeVis, int iIndex)
		{
			StructuredTypeNode tabInfos = nodeTab as StructuredTypeNode;//or structure!
			BasicTypeNode tabTitleNode = tabInfos.GetChild(0) as BasicTypeNode;
			BasicTypeNode tabTextIdNode = tabInfos.GetChild(1) as BasicTypeNode;
			BasicTypeNode tabImageIdNode = tabInfos.GetChild(2) as BasicTypeNode;

			string strPath = this._danReferencesTab.CompletePath;

			// Null values are replaced with empty strings, so the members created below always
			// start out with a string.
			if (tabTitleNode.Value == null)
				tabTitleNode.Value = string.Empty;
			if (tabTextIdNode.Value == null)
				tabTextIdNode.Value = string.Empty;
			if (tabImageIdNode.Value == null)
				tabImageIdNode.Value = string.Empty;

			string completePathTitle = string.Format("{0}.[{1}].pstTabTitle", strPath, iIndex);
			IVisualElemMember memberTitle = this._owner.GetVisualElemMember(completePathTitle, true, tabTitleNode.Value);
			if (memberTitle != null)
			{
				memberTitle.Value = tabTitleNode.Value;
			}

			string completePathTextId = string.Format("{0}.[{1}].sTextId", strPath, iIndex);
			IVisualElemMember memberTextId = this._owner.GetVisualElemMember(completePathTextId, true, tabTextIdNode.Value);
			if (memberTextId != null)
			{
				memberTextId.Value = tabTextIdNode.Value;
			}

			string completePathImageId = string.Format("{0}.[{1}].sImageId", strPath, iIndex);
			IVisualElemMember memberImageId = this._owner.GetVisualElemMember(completePathImageId, true, tabImageIdNode.Value);
			if (memberImageId != null)
			{
				memberImageId.Value = tabImageIdNode.Value;
			}

			// The element name "[i]" must match the indexed paths used for member lookup.
			tabInfos.Name = string.Format("[{0}]", iIndex);

			//nodes of "or" structure
			for (int i = 0; i < tabInfos.ChildCount; i++)
			{
				((BasicTypeNode)tabInfos.GetChild(i)).Flags &= ~BasicTypeNodeFlags.ContainedStuff;//remove flag which is necessary for find function
			}

			tabInfos.UpdateCRCIdNumber();

			for (int i = 0; i < tabInfos.ChildCount; i++)
			{
				((BasicTypeNode)tabInfos.GetChild(i)).Flags |= BasicTypeNodeFlags.ContainedStuff;//readd flag which is necessary for find function
			}

			VisualizationNode visInfos = nodeVis as VisualizationNode;
			visInfos.Name = string.Format("[{0}]", iIndex);

			StructuredTypeNode visTabInfos = this.FindTabNodeInVisNode(visInfos);

			if (visTabInfos == null)
			{
				//handle older projects without _TabControlInfo array in _DescriptionInfo stucture
				ITypeNodeTree descTree = _owner.DescriptionTree;
				DynamicArrayNode danTabs = null;
				foreach (ITypeNode typeNode in descTree.TypeNodes)
				{
					if ((typeNode is IStructuredTypeNode) && (typeNode.Name == "Tabs") && 
						(typeNode.GetChild(0) is DynamicArrayNode))
					{
						danTabs = typeNode.GetChild(0) as DynamicArrayNode;
						break;
					}
				}
				if (danTabs != null)
				{
					//Add first a Tab element, otherwise the or structure for the tabcontrolstuff will be missing.
					//If another TabNode is already setted and will be replaced by an clone or structure array, the added element will cause not problems.
					visTabInfos = danTabs.ChildTemplate as StructuredTypeNode;
					// One must preserve position of child nodes
					var buf = new List<ITypeNode>();
					for (int i = 0; i < visInfos.ChildCount; i++)
						buf.Add(visInfos.GetChild(i));
					visInfos.RemoveAllChilds();
					visInfos.AddChild(visTabInfos);//->add to tab infos
					foreach (TypeNode node in buf)
						visInfos.AddChild(node);//add to vis
				}
			}

			for (int i = 0; i < visInfos.ChildCount; i++)
			{
				StructuredTypeNode node = visInfos.GetChild(i) as StructuredTypeNode;
				if (node != null)
				{
					node.Name = string.Format("[{0}]", iIndex);
				}
			}

			visInfos.UpdateCRCIdNumber();

			if (visTabInfos != null)
			{
				// The screen's tab structure is refilled with the same child node objects as
				// tabInfos, so both structures share those children.
				visTabInfos.RemoveAllChilds();
				//nodes of "or" structure
				for (int i = 0; i < tabInfos.ChildCount; i++)
				{
					BasicTypeNode childNode = (BasicTypeNode)tabInfos.GetChild(i);
					childNode.Flags = childNode.Flags | BasicTypeNodeFlags.ContainedStuff;//readd flag which is necessary for find function
					visTabInfos.AddChild(childNode);
				}
			}

			// Both arrays receive a child at the same index, which keeps them aligned.
			_danReferencesTab.AddChild(tabInfos);
			_danReferences.AddChild(visInfos);
		}

		private void AssignParameterNodes(IEnumerable<IVisualFrameReference> newReferencedVisualizations)
		{
			Debug.Assert(newReferencedVisualizations != null, "newReferencedVisualizations != null");
			Debug.Assert(this._danReferences != null, "_danReferences != null");

			// This step ensures that all prior converted visualization nodes are removed.
			_danReferences.RemoveAllChilds();
			if (this._danReferencesTab != null)
				this._danReferencesTab.RemoveAllChilds();

			// This adds empty children or adds the visualization node given as parameter info. 
			int i = 0;
			foreach (IVisualFrameReference visuRef in newReferencedVisualizations)
			{
				VisualFrameReferenceParameterInfo visuRefNode = visuRef.Parameters as VisualFrameReferenceParameterInfo;
				VisualFrameReferenceParameterInfoTab visuRefInfo = visuRef.Parameters as VisualFrameReferenceParameterInfoTab;
				if (visuRefNode != null)
					_danReferences.AddChild(visuRefNode.Node);
				else if (visuRefInfo != null)
					this.AddTabControlNodes(visuRefInfo.NodeTab, visuRefInfo.Node, i);
				else //frames without previous tab control infos
				{
					// A reference with no parameter info still gets a default child, and its tab
					// entries are reset to empty strings if those members already exist; none are
					// created here.
					_danReferences.AddChild();
					//frames without previous tab control infos
					if (this._danReferencesTab != null)
					{
						string strPath = this._danReferencesTab.CompletePath;

						string completePathTitle = string.Format("{0}.[{1}].pstTabTitle", strPath, i);
						IVisualElemMember memberTitle = this._owner.GetVisualElemMember(completePathTitle, false, null);
						if (memberTitle != null)
						{
							memberTitle.Value = string.Empty;
						}

						string completePathTextId = string.Format("{0}.[{1}].sTextId", strPath, i);
						IVisualElemMember memberTextId = this._owner.GetVisualElemMember(completePathTextId, false, null); ;
						if (memberTextId != null)
						{
							memberTextId.Value = string.Empty;
						}

						string completePathImageId = string.Format("{0}.[{1}].sImageId", strPath, i);
						IVisualElemMember memberImageId = this._owner.GetVisualElemMember(completePathImageId, false, null); ;
						if (memberImageId != null)
						{
							memberImageId.Value = string.Empty;
						}
						_danReferencesTab.AddChild();
					}
				}
				i++;
			}

			// This adds the abobe created nodes to the visualization member
			if (CompilerVersions.GE_34_3)
			{
				string stPath = this._danReferences.CompletePath;
				int j = 0;
				foreach (IVisualFrameReference visuRef in newReferencedVisualizations)
				{
					string complPath = string.Format("{0}.[{1}]", stPath, j);
					IVisualElemMember member = this._owner.GetVisualElemMember(complPath);

					VisualFrameReferenceParameterInfo visuRefNode = visuRef.Parameters as VisualFrameReferenceParameterInfo;
					if (visuRefNode != null)
					{
						if (member != null)
						{
							// The existing member is pointed at the supplied node, and members
							// left from that node's children are dropped.
							member.Value = visuRefNode.Node;
							this.RemoveReferenceChildNode(visuRefNode.Node);
						}
						else
							member = this._owner.GetVisualElemMember(complPath, true, visuRefNode.Node);
					}
					else if (member != null) // If no frame reference is given as parameter, the corresponding element is removed
					{
						// References without a parameter node lose their member and its child
						// members; the default node added above is kept.
						this._owner.MemberList.Remove(member);

						// A visulization node is also added to the memberlist as IVisualizationMember. this member has no childs.
						// If so we need remove the members of this node too
						IVisualizationNode visuNode = member.Value as IVisualizationNode;
						if (visuNode != null)
						{
							foreach (ITypeNode visuRefChildNode in (IEnumerable)visuNode)
							{
								IVisualElemMember visuRefNodeChildMember = _owner.GetVisualElemMember(
									visuRefChildNode.CRCIdNumber,
									(string)null,
									false,
									null);

								if (visuRefNodeChildMember != null)
								{
									this._owner.MemberList.Remove(visuRefNodeChildMember);
								}
							}
						}
					}
					j++;
				}
			}
		}

		/// <summary>
		/// This method removes all visunode children known bij the ownder via an ElementMember
		/// </summary>
		/// <param name="frameVisualizationNode">The node, for which the children have to be removes</param>
		private void RemoveReferenceChildNode(ITypeNode frameVisualizationNode)
		{
			for (int i = 0; i < frameVisualizationNode.ChildCount; i++)
			{
				ITypeNode childNode = frameVisualizationNode.GetChild(i);
				IVisualElemMember member = this._owner.GetVisualElemMember(childNode.CompletePath);
				if (member != null)
				{
					this._owner.Remove(member);
				}
			}
		}

		/// <summary>
		/// Gets the references visualizations the technology object
		/// </summary>
		public IEnumerable<IVisualFrameReference> ReferencedVisualizations
		{
			get
			{
				List<IVisualFrameReference> result = new List<IVisualFrameReference>();

				List<IVisualizationNode> referencedNodes = this.ReferencedNodes;
				List<IStructuredTypeNode> referencedNodesTab = this.ReferencedNodesTab;

				// Parameters are paired only when the node count matches the name count; otherwise
				// every reference is returned with null parameters.
				if (referencedNodes.Count == _stsReferencedVisualizations.Length)
				{
					for (int i = 0; i < referencedNodes.Count; i++)
					{
						// A null tab list means the frame has no tab array, so plain parameter
						// info is used.
						if (referencedNodesTab == null)
							result.Add(new VisualFrameReference(
								_stsReferencedVisualizations[i],
								new VisualFrameReferenceParameterInfo(referencedNodes[i])));
						else
							result.Add(new VisualFrameReference(
								_stsReferencedVisualizations[i],
								new VisualFrameReferenceParameterInfoTab(referencedNodes[i], referencedNodesTab[i])));
					}
				}
				else
				{
					foreach (string stVisu in _stsReferencedVisualizations)
					{
						result.Add(new VisualFrameReference(stVisu, null));
					}
				}
				return result;
			}
		}
		#endregion

		#region IVisualFrameInfo3 Members

		/// <summary>
		/// Sets the new set of references to visualizations.
		/// </summary>
		/// <param name="newReferencedVisualizations">All new references to visualizations.</param>
		/// <param name="projectHandle">Needed for visu update</param>
		/// <param name="usingApplication">Needed for visu update</param>
		public void SetReferencedVisualizations(IEnumerable<IVisualFrameReference> newReferencedVisualizations, int projectHandle, Guid usingApplication)
		{
			// Null is treated as an empty set, which removes all references.
			if (newReferencedVisualizations == null)
				newReferencedVisualizations = new IVisualFrameReference[] { };

			// Names are assigned first, in list-only mode, because the node arrays are rebuilt
			// afterwards and their counts may change.
			this.UpdateReferenceNamesInternal(Fun.ToArr<string>
				(
					Fun.Map<IVisualFrameReference, string>
					(
						delegate(IVisualFrameReference visuRef)
						{
							return visuRef.ReferencedVisualization;
						},
						newReferencedVisualizations
					)
				),
				true);

			// Assign the parameters
			this.AssignParameterNodes(newReferencedVisualizations);
			
			//Call visu update functions
			this.AssignVisualizations(projectHandle, usingApplication);

			if (FrameReferenceChanged != null)
				FrameReferenceChanged(this._danReferences.CounterNode);
		}

		/// <summary>
		/// Sets the contained visualizations but does not update any structures etc.
		/// </summary>
		/// <param name="stsNewVisus">The new visualization names.</param>
		public void OnlySetContainedVisualizations(string[] stsNewVisus)
		{
			// Only the names are replaced; the node arrays are not touched and can fall out of
			// step with the names. A null argument throws.
			this._stsReferencedVisualizations = (string[])stsNewVisus.Clone();
		}

		#endregion
	}

	/// <summary>
	/// Extension for "visualization reference parameters" for the access to the 
	/// visualization node appended after the deserialization process to realize backward 
	/// compatibility.
	/// </summary>
	internal class VisualFrameReferenceParameterInfo : IVisualFrameReferenceParameters2
	{
		/// <summary>
		/// Gets/sets the node representing the visualization inside the parameter node tree.
		/// </summary>
		internal TypeNode Node { get; set; }

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		/// <param name="node">The type node of the visualization.</param>
		internal VisualFrameReferenceParameterInfo(IVisualizationNode node)
		{
			// Only TypeNode implementations are accepted; any other node causes the cast below to
			// throw.
			Debug.Assert(node is TypeNode, "node is TypeNode");
			this.Node = (TypeNode)node;
		}

		/// <summary>
		/// Gets the visualization node.
		/// </summary>
		public IVisualizationNode VisualizationNode
		{
			get { return this.Node as IVisualizationNode; }
		}
	}

	/// <summary>
	/// Combines visualization reference and parameters.
	/// </summary>
	internal class VisualFrameReference : IVisualFrameReference
	{
		private string _path;
		private IVisualFrameReferenceParameters _parameters;

		/// <summary>
		/// Initializes a new object of this type.
		/// </summary>
		/// <param name="path">path of its visualization.</param>
		/// <param name="paramsInfo">a parameter object.</param>
		internal VisualFrameReference(string path, IVisualFrameReferenceParameters paramsInfo)
		{
			this._path = path;
			this._parameters = paramsInfo;
		}

		/// <summary>
		/// Path of the visualisation.
		/// </summary>
		public string ReferencedVisualization
		{
			get { return this._path; }
		}

		/// <summary>
		/// Reference to a visualization parameter object.
		/// </summary>
		public IVisualFrameReferenceParameters Parameters
		{
			get { return this._parameters; }
		}
	}
}
