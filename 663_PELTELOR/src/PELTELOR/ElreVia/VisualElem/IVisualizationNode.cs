using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using INT = System.Int32;
using PELTELOR.ElreVia.PropertyView;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Online;
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// part of <see cref="Constants"/>
    /// </summary>
    public partial class Constants
    {
        /// <summary>
        /// Name of the attribute that the "_stVisu" field is serialized for.
        /// </summary>
        public const string VISU_NODE_REFERENCE = "VisuNodeReference";
        /// <summary>
        /// Name of the attribute that the time for the "_stVisu" is serialized for.
        /// </summary>
        public const string VISU_NODE_REFERENCE_GUID = "VisuNodeReferenceGuid";

        /// <summary>
        /// Name of the attribute that the "_stVisu" field is serialized for.
        /// </summary>
        public const string VIS_NODE_REFS_33 = "VisNodeRefs33";

        /// <summary>
        /// Old GUID to be replaced with vis-name.
        /// </summary>
        public const string CONTROLLER_STATUS_VISU_GUID = "{7AE26F71-AC72-4548-8A01-934D70ED4F9F}";
    }

	#region class VisualizationNode

    /// <summary>
    /// See <see cref="IVisualizationNode"/>
    /// </summary>
    [TypeGuid("{F8DB32FF-BDD5-49E9-9014-6D9A6DEA5D8C}")]
    [StorageVersion("3.3.0.0")]
	public class VisualizationNode : TypeNode, IVisualizationNode5
	{
		#region Fields

        /// <summary>
        /// Old reference to the visualization, read from projects of older versions.
        /// </summary>
        [DefaultSerialization("VisuNodeReference"),
        StorageVersion("3.3.0.0"),
        DefaultDuplication(DuplicationMethod.Copy)]
        string _VisuOld = null;

        /// <summary>
        /// Name of the referenced visualization. Attention only name of referenced Visu, but not the whole Namespace of referenced Visu
        /// </summary>
        [DefaultSerialization(Constants.VIS_NODE_REFS_33),
        StorageVersion("3.3.0.0"),
        DefaultDuplication(DuplicationMethod.Copy)]
		string _stVisu = null;

        /// <summary>
        /// <see cref="IVisualizationNode.ReferencedVisualization"/> 
        /// </summary>
        IVisualElem _visualElem = null;

        /// <summary>
        /// ids manager used for the created children
        /// </summary>
        TypeNodeIDManager _ids = null;
        #endregion

        #region Ctor
        public VisualizationNode()
            : base()
		{
		}

        /// <summary>
        /// Constructor of visualistion node
        /// </summary>
		/// <param name="parent">Parent <see cref="ITypeNode"></see> of new node</param>
        /// <param name="type">Type of new node <see cref="ITypeNodeType"></see></param>
		/// <param name="stVar">Variable name</param>
		/// <param name="ids">ids manager</param>
        public VisualizationNode( TypeNode parent, ITypeNodeType type, string stVar, TypeNodeIDManager ids )
            : base( parent, type, stVar, ids, null )
		{
            _ids = ids;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Convert Visnode 3.2 to 3.3, should only happen if _stVisu is not set ( serialized )
        /// VisuNodeReference is serialized instead. VisuNodeReference normally is only saved for Global Visus.
        /// </summary>
        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            // Migration from older projects only runs when the current field was not stored. A
            // name read from the old attribute is carried over, so later saves write only the new
            // attribute.
            if (_stVisu == null)
            {
                // reason: old project 
                if (_VisuOld != null)
                {
                    // An old reference with exactly three dot-separated parts keeps only the last
                    // part, because the node stores the bare visualization name without its
                    // namespace. Any other number of parts, including one, is taken over
                    // unchanged.
                    string[] split = _VisuOld.Split('.');
                    if (split.Length == 3)
                    {
                        _stVisu = split[2];
                    }
                    else
                    {
                        _stVisu = _VisuOld;
                    }

                }
            }
        }

        /// <summary>
        /// The old reference to the global visualization by its guid. Setting it takes over the name of the found object.
        /// </summary>
        [DefaultSerialization(Constants.VISU_NODE_REFERENCE_GUID),
        StorageVersion("3.3.0.0"),
        DefaultDuplication(DuplicationMethod.Copy)]
        public Guid VisuNodeReferenceGuid
        {
            get
            {
                // The getter always returns Guid.Empty, so this property only has an effect when a
                // stored value is read back into the setter.
                return Guid.Empty;
            }
            set
            {
                // Guid.Empty is ignored. If no object with this guid is found in any project, the
                // old reference stays as it was.
                if (value != Guid.Empty)
                {
                    IMetaObjectStub stub = Utilities.FindMetaObjectStubInAllProjects(value);
                    if (stub != null)
                        _VisuOld = stub.Name;
                }
            }
        }

        /// <summary>
        /// <see cref="IVisualizationNode.ReferencedVisualization"/>
        /// </summary>
        public string ReferencedVisualization
        {
            get { return _stVisu; }

            set 
            {
                // Children are rebuilt only on an actual change. Assigning the same name again
                // keeps the existing child nodes.
                bool changed = value != _stVisu;
                _stVisu = value;
                _VisuOld = null; // due to migration from old project types old value is not considered any more, to get rid of obsolete serialization specifier.
                if (changed)
                {
                    // Project handle -1 and Guid.Empty make AddDescriptionInfo return early. They
                    // also make GetAssignableChildren look up the signature globally instead of in
                    // a project context.
                    AddInputChildren( -1 /* dummy project handle */, Guid.Empty /* dummy app*/, null, null, 0 );   
                }
            }
        }
        #region IVisHandler Members

        /// <summary>
        /// <see cref="ITypeNode.Accept"/>
        /// </summary>
        /// <param name="vis"><see cref="ITypeNodeVisitor"/></param>
        public override void Accept(ITypeNodeVisitor vis)
        {
            vis.visit(this);
        }

        #endregion
        #region IDuplicatableObject Members

        /// <summary>
        /// <see cref="ITypeNode.FlatCopy"/>
        /// </summary>
        public override ITypeNode FlatCopy
        {
            get
            {
                VisualizationNode tnClone = new VisualizationNode();
                // Assigning through the property, not the field, makes the copy build its own
                // input children from the referenced visualization.
                tnClone.ReferencedVisualization = this._stVisu;
                return tnClone;
            }
        }

        #endregion

        #region protected

        /// <summary>
        /// called in the merge operation
        /// </summary>
        /// <param name="tnOld">TypeNode of old visualization</param>
        protected override void MergeNode( TypeNode tnOld )
        {
            Debug.Assert( tnOld is VisualizationNode );
            VisualizationNode visNodeOld = (VisualizationNode)tnOld;
            // Only the visualization name is taken from the old node. Children are left to the
            // merge logic of the base class.
            this._stVisu = visNodeOld._stVisu;
        }

        protected override void OnBeforeMerge(TypeNode tnOld)
        {
            Debug.Assert(tnOld is VisualizationNode);
            VisualizationNode visNodeOld = (VisualizationNode)tnOld;
            this._stVisu = visNodeOld._stVisu;
            // The children are rebuilt with a dummy context before the merge, so the merge
            // compares against the current inputs of the referenced visualization.
            AddInputChildren( (INT)(-1), Guid.Empty, null, null, 0 );   
        }
        #endregion
        #endregion

        #region Internal
        /// <summary>
        /// Tell which global visu is referenced by this node. If in the context of another visu, add the referenced visu, if
        /// the global visu is in another project than the current one, add it.
        /// </summary>
        /// <param name="stVisu"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdApp"></param>
        /// <param name="visualElem"></param>
        /// <param name="danReferencesTab"></param>
        /// <param name="iPos"></param>
        internal void SetReferencedVisualization(string stVisu, INT nProjectHandle, Guid gdApp,IVisualElem visualElem, 
            DynamicArrayNode danReferencesTab, INT iPos)
        {
            // The element is stored even when the name did not change, because
            // GetAssignableChildren passes it to the frame interface scope.
            bool changed = stVisu != _stVisu;
            _stVisu = stVisu;
            _visualElem = visualElem;
            _VisuOld = null; // due to migration from old project types old value is not considered any more, to get rid of obsolete serialization specifier.
            if (changed)
            {
                AddInputChildren( nProjectHandle, gdApp, visualElem, danReferencesTab, iPos );
            }
            // This runs even when the name is unchanged, so the description and localization hints
            // follow the given context. On a change it runs a second time, after the one inside
            // AddInputChildren.
            AddDescriptionInfo( nProjectHandle, gdApp);

            // for referenced visu, the IVisualElem maybe has not been assigned the visu at the time of the call this method, so in such cases, 
            // the old visu value at the type node may be wrong
            if (changed && visualElem != null)
            {
                // Stored values are pushed only after the children were rebuilt, because the
                // member ids come from the new child nodes.
                UpdateChildrenStructuredTypeNode(this, visualElem as GenericVisualElem);
            }
        }

        /// <summary>
        /// Check if the referenced visu contains the description of hierarchical variables
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdApp"></param>
        private void AddDescriptionInfo(INT nProjectHandle, Guid gdApp)
        {
            // Without a project and without an application there is no context to search. The
            // attributes set by an earlier call are then left in place.
            if (nProjectHandle < (INT)0 && gdApp == Guid.Empty)
            {
                return;
            }
            INT nVisuHandle;
            Guid gdVis;
            IVisualObjectSearchAlgorithms2 helper = APEnvironment.CreateVisualizationAlgorithmHelper();
			
            bool visuExists = helper.FindVisualization(_stVisu, nProjectHandle, gdApp, out nVisuHandle, out gdVis);

            //Remove Entries if not necessary anymore
            m_Attributes.RemoveAttribute("HierarchicalPropertiesDescription");
            m_Attributes.RemoveAttribute("UseTextListLocalization");
            LocalizationInfo = null;
            if(visuExists)
            {
                // find visu object
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nVisuHandle, gdVis);
                IVisualObject9 visObject = metaObject?.Object as IVisualObject9;
				if (visObject != null)
                {
                    IHierarchicalProperties fic = visObject.FrameInterfaceConfiguration;
                    if (fic != null)
                    {
                        // Only the first description node of the interface configuration is read.
                        // If there is none, the hints stay cleared.
                        IHierarchicalDescriptionNode entry = fic.Entries.OfType<IHierarchicalDescriptionNode>().FirstOrDefault();
                        if (entry == null)
                        {
                            return;
                        }
                        if (!string.IsNullOrWhiteSpace(entry.DataEntry.DescriptionId))
                        {
                            // A non-blank description id switches the node to text list
                            // localization using that id.
                            LocalizationInfo = new LocalizationInfo(string.Empty, string.Empty, entry.DataEntry.DescriptionId, false);
							m_Attributes.AddAttribute("UseTextListLocalization");
                        }
                        // The cast requires the generic value to hold a string or null. Any other
                        // type throws here.
                        if (!string.IsNullOrWhiteSpace((string)entry.DataEntry.GenericValue.Value))
                        {
                            m_Attributes.AddAttribute("HierarchicalPropertiesDescription", (string)entry.DataEntry.GenericValue.Value);
                        }
                    }
                }
            }
        }

        private void AddInputChildren( INT nProjectHandle, Guid gdApp, IVisualElem visualElem, DynamicArrayNode danReferencesTab, INT iPos )
        {
            // A references tab is present only when called from SetReferencedVisualization with a
            // tab array.
            if (danReferencesTab != null)
            {
                // If the tab array does not yet have an entry at iPos, one is appended. This
                // assumes iPos is at most one past the end.
                if (danReferencesTab.ChildCount <= iPos)
                {
                    danReferencesTab.AddChild();
                }
                TypeNode tabChild = (TypeNode)danReferencesTab.GetChild(iPos);
                for (int i = 0; i < tabChild.ChildCount; i++)
                {
                    BasicTypeNode bscTn = tabChild.GetChild(i) as BasicTypeNode;
                    if (bscTn != null)
                    {
                        // The Handled flag on the tab entry's basic children is what
                        // FindTabNodeInVisNode uses later to recognise this entry among the
                        // children.
                        bscTn.Flags |= BasicTypeNodeFlags.Handled;
                    }
                }
                AddChild(tabChild);
            }
            // The tab entry is added before the input children, so it comes first among them.
            foreach (TypeNode node in GetAssignableChildren(nProjectHandle, gdApp))
            {
                AddChild(node);
            }

            //Check if the referenced visu contains the description of hierarchical variables
            AddDescriptionInfo(nProjectHandle, gdApp);
        }

        private TypeNode[] GetAssignableChildren(INT nProjectHandle, Guid gdApp)
        {
			#region build types from visu

            List<TypeNode> alResult = new List<TypeNode>( );
			// A node created without an id manager gets its own manager. Ids 0 to 254 are marked
			// as used, so generated children receive ids of 255 or more.
			if(_ids == null)
			{
				_ids = new TypeNodeIDManager();

				for(short n = 0; n < 255; n++)
					_ids.SetIDAlreadyUsed(n);
			}
			
            // These stay 0 and Guid.Empty when the visualization is looked up only by signature;
            // the object is then not read.
            INT nVisuHandle = 0;
            Guid gdVis = Guid.Empty;
            ISignature signature = null;
            bool referencedVisuFound = false;

            // context: project in which this globally referenced visu (<see cref="ReferencedVisualization"/>) resides. 
            // Note: this must not be the project of the current node. In a later step, the new type node will be 
            // assigned to the current type node and later to the instance fb. That is, a child type node of a visu node in a project P 
            // my reference a visualization (<see cref="ReferencedVisualization"/>), that is not contained in project P, but is contained 
            // in an inferenced profile/library/appl. This reference in type node child, which in turn is mapped into instance FB child through
            // BasicTypeNode.visit, block diagram editor. Therefore, the context of
            // the referenced visu is calculating by calling method
            // COntroller.FindVisualization(string stName, INT nProjectHandle, Guid gdApp, out INT nVisuHandle, out Guid gdVis)
            // with arg3 = Guid.Empty and real project handle as arg2.
            // Afterwards, the visu object gets the FIC (if available) and this FIC is used to derive hierarchical children, if contained
            if(nProjectHandle < 0 || gdApp != Guid.Empty && !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdApp))
            {
                // 3.5.9.0: in the scope of the application, the scope of a "referenced" library is regarded as the scope of the application itself,
                // this means, if the visu is in the referenced library, it is found in the application
                signature = LanguageModelUtilities.FindSignatureGlobally(_stVisu + Constants.VISU_FB_EXTENSION);
            }
            else
            {
                referencedVisuFound = APEnvironment.CreateVisualizationAlgorithmHelper().FindVisualization(_stVisu, nProjectHandle, gdApp, out nVisuHandle, out gdVis);
            }
            // Fallback use any global visualization
            if (!referencedVisuFound && signature == null)
            {
                // If the project context found neither an object nor a signature, any globally
                // known signature with the visualization's name is used.
                signature = LanguageModelUtilities.FindSignatureGlobally(_stVisu + Constants.VISU_FB_EXTENSION);
            }


            IMetaObject metaObject = referencedVisuFound ? APEnvironment.ObjectMgr.GetObjectToRead(nVisuHandle, gdVis) : null;
            Debug.Assert(!referencedVisuFound || metaObject != null);
            Debug.Assert(metaObject == null || metaObject.Object is IVisualObject);

            // The visual object stays null when the object manager returned no visual object,
            // for example when the visualization was looked up only by signature.
            IVisualObject visualObject = metaObject?.Object as IVisualObject;

            // attention: can be null: global references of type node (see VisualizationNode.FillSignature()) etc.
            IVisualObject9 visualObject9 = visualObject as IVisualObject9;

            // if the object (visu) could not be found but the signature has been retrieved through compile service, generate one
            if (referencedVisuFound && signature == null)
            {
                StringBuilder sb = new StringBuilder();
                // A function block header is prepended so the interface declaration can be parsed
                // as a complete function block.
                sb.Append( "FUNCTION_BLOCK TestPou\n" );
                IVisualInterfaceService2 viservice = APEnvironment.CreateVisualInterfaceService();
                viservice.Initialize(visualObject);
                sb.Append( viservice.GetDeclarationForLanguageModel() );

                string stExpr = sb.ToString();

                IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner( stExpr, false, false, true, false );
                scanner.AllowMultipleUnderlines = false;

                IParser parser = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser( scanner );
                signature = ((IParser3)parser).ParseInterface();
            }

            if (signature != null)
            {
                foreach (IVariable var in signature.AllInputs)
                {
                    // Inputs flagged as defined in the hierarchical interface are skipped here.
                    // The frame interface tree built below accounts for them.
                    if (!var.HasAttribute( "DefinedInHierarchicalInterface" ))
                    {
                        TypeNodeType varType = new TypeNodeType(var.Type);
                        // Structured or array inputs carrying "ExpandFully" become a full subtree.
                        // The parent node then allows expressions, and every non-basic node below
                        // it is marked not editable.
                        if ((var.Type.Class == TypeClass.Structured || var.Type.Class == TypeClass.Array) && var.HasAttribute( "ExpandFully" ))
                        {
                            TypeTreeGenerator gen = new TypeTreeGenerator( null );
                            this._Attributes.AddAttribute( VisuParameterAttributes.ExpressionAllowed );
                            TypeNode tnAssignable = gen.CreateTypeNodeByVar( this, var, null );
                            AddImplicitEditableFalse(tnAssignable);
                            tnAssignable._Attributes.AttributeConversionDone = true;
                            alResult.Add( tnAssignable );
                        }
                        else
                        {
                            BasicTypeNode tnAssignable = new BasicTypeNode( this, var.OrgName, varType, true, _ids, null, false );
                            if (var.Type is IReferenceType)
                                tnAssignable.Flags |= BasicTypeNodeFlags.Reference;
                            else
                                tnAssignable.Flags |= BasicTypeNodeFlags.Retain;

                            if (!IsVisuParamNodeVisibleForUser( var ))
                                tnAssignable._Attributes.AddAttribute( VisuParameterAttributes.Visible, false.ToString() );

                            this.CopyNecessaryAttributes( var, tnAssignable );
                            tnAssignable._Attributes.AttributeConversionDone = true;
                            alResult.Add( tnAssignable );
                        }
                    }
                }

                if (visualObject9 != null)
                {
                    IHierarchicalProperties fic = visualObject9.FrameInterfaceConfiguration;
                    if (fic != null)
                    {
                        FrameInterfaceVariablesScope ficScope = new FrameInterfaceVariablesScope( nProjectHandle, gdApp, _stVisu, _visualElem );
                        TypeTreeGeneratorHierarchical ficTreeGen = new TypeTreeGeneratorHierarchical( fic, alResult, visualObject9, ficScope );
                        // The hierarchical generator takes the flat list and returns the final
                        // child list, which replaces it.
                        alResult = ficTreeGen.BuildTree().ToList();
                    }
                }
            }

			#endregion

			return alResult.ToArray( );
        }

		private void CopyNecessaryAttributes( IVariable var, TypeNode node )
		{
            Debug.Assert(var != null);
            Debug.Assert(node != null);

            // Only attributes that VisuParameterAttributes accepts for copying are carried onto
            // the node.
            foreach (string stAttributeName in var.Attributes)
			{
                string stValue = var.GetAttributeValue(stAttributeName);
                { 
                    if (VisuParameterAttributes.CopyAttributeToNode(stAttributeName, stValue))
                    {
                        node._Attributes.AddAttribute(stAttributeName, stValue, false);
                    }
				}
			}
		}

        private bool IsVisuParamNodeVisibleForUser( IVariable var )
        {
            foreach (string stAttributeName in var.Attributes)
            {
				if (VisuParameterAttributes.IsHidingAttribute(stAttributeName, var.GetAttributeValue(stAttributeName)))
						return false;
			}
			return true;
		}

        /// <summary>
        /// adds implicit editable=false to all (transitive) children of tn.
        /// </summary>
        /// <param name="tnRoot"></param>
        private void AddImplicitEditableFalse(TypeNode tnRoot)
        {
            // Basic leaf nodes are left out. Only structured nodes and their descendants receive
            // the not-editable attribute.
            if (tnRoot is BasicTypeNode)
                return; 
            tnRoot._Attributes.AddAttribute(VisuParameterAttributes.Editable, false.ToString());
            foreach (TypeNode child in tnRoot)
            {
                AddImplicitEditableFalse(child);
            }
        }
		#endregion

        #region IDuplicatableObject Members

        public override object Clone()
        {
            VisualizationNode visNode = new VisualizationNode();
            this.CloneIntoTypeNode(visNode);

            // The name is set on the field, so a clone keeps the copied children instead of
            // rebuilding them.
            visNode._stVisu = this._stVisu;
            visNode.AfterClone();
            return visNode;
        }

        #endregion

        #region IVisualizationNode2 Members

        public IVisualizationNode2 GetDuplicateWithRecentChildren()
        {
            return this.GetDuplicateWithRecentChildren(-1, Guid.Empty);
        }



        /// <summary>
        /// Considering <paramref name="accordingNewNode"/> as actual visu, the children of this instance are removed 
        /// and the children of <paramref name="accordingNewNode"/> are added.
        /// </summary>
        /// <param name="accordingNewNode"></param>
        /// <param name="owningElem">the element (usually a generic visu element) for that this instance is type node, may not be <c>null</c></param>
        public void UpdateChildren(IVisualizationNode2 accordingNewNode, IVisualElem owningElem)
        {
            // Preconditions: both arguments are non-null, the new node references the same
            // visualization, and this node is already owned by exactly that element.
            if (accordingNewNode == null)
            {
                throw new ArgumentNullException("accordingNewNode");
            }

            if (accordingNewNode.ReferencedVisualization != this.ReferencedVisualization)
            {
                throw new ArgumentException("accordingNewNode");
            }

            if (owningElem == null)
            {
                throw new ArgumentNullException("owningElem");
            }

            if (this._owner == null)
            {
                // hm, maybe this behaviour might change in the future. Until then, use this exception to detect inappropriate usages.
                throw new InvalidOperationException("Unexpected call to IVisualizationNode.UpdateChildren  (_owner not assigned)");
            }

            if (this._owner != owningElem)
            {
                throw new InvalidOperationException("Inconsistent call to IVisualizationNode.UpdateChildren");
            }

       
            // The cast requires the owning element to be a GenericVisualElem.
            GenericVisualElem visElem = (GenericVisualElem)owningElem;

            #region Remove old parameter nodes from visu element member list and corresponding children type nodes

            // The stored members of the old children are removed while the old ids are still
            // known. After the children are replaced, those ids would no longer be found.
            foreach (TypeNode tnChild in this)
            {
                long crc = tnChild.CRCIdNumber;
                IVisualElemMember vem = visElem.GetVisualElemMember(crc, string.Empty , false, null);
                if (vem != null)
                {
                    visElem.VisualElemMemberList.Remove(vem);
                }
                if (tnChild.ChildCount > 0)
                {
                    RemoveOldTypeNodeElemMembers(tnChild, visElem);
                }
            }
            #endregion


            // set new type nodes
            IVisualElemMember vemParamAssignment = visElem.GetVisualElemMember(this.CRCIdNumber, string.Empty, false, null);
            TypeNode tnParamAssignment = vemParamAssignment != null ? vemParamAssignment.Value as TypeNode : null;

            // If the element holds no parameter assignment node, nothing is transferred. The old
            // members stay removed.
            if (tnParamAssignment != null)
            {
                #region Transfer new parameter type nodes from "source" node to destination node

                // The parent is set before the children are moved in, so that the new ids are
                // computed within the right hierarchy.
                tnParamAssignment.Parent = this.Parent;
                // remove old param type nodes from type node
                tnParamAssignment.RemoveAllChilds();

                foreach (TypeNode tnChild in (IEnumerable)accordingNewNode)
                {
                    tnParamAssignment.AddChild(tnChild);
                    // The id is recomputed after attaching, so the member lookup in
                    // UpdateTypeNodeValue uses the new id.
                    tnChild.UpdateCRCIdNumber();
                    object oValue = UpdateTypeNodeValue(tnChild, visElem);
                    // A node that has a value of its own does not have its children visited. Only
                    // nodes without a value are descended into.
                    if (tnChild.ChildCount > 0 && oValue == null)
                    {
                        // no value set and not a basic type: fb instance or structured variable -> iterate entire depth of type 
                        // node to update value
                        UpdateChildrenStructuredTypeNode(tnChild, visElem);
                    }
                }

                // The description hints are copied to the assignment node, not to this node.
                UpdateNodeDescriptionInfo(tnParamAssignment, accordingNewNode);

                #endregion

            }
        }

        private void UpdateNodeDescriptionInfo(TypeNode tnVisuNodeDest, IVisualizationNode2 accordingNewNodeSrc)
        {
            const string stHierarchicalPropertiesDescription = "HierarchicalPropertiesDescription";
            const string stUseTextListLocalization           = "UseTextListLocalization";

            tnVisuNodeDest._Attributes.RemoveAttribute(stHierarchicalPropertiesDescription);
            tnVisuNodeDest._Attributes.RemoveAttribute(stUseTextListLocalization);

            VisualizationNode visuNodeSrc = accordingNewNodeSrc as VisualizationNode;

            // Localization is copied only from a VisualizationNode source, since only that type
            // carries the LocalizationInfo used here.
            if (visuNodeSrc != null && accordingNewNodeSrc.Attributes.HasAttribute(stUseTextListLocalization))
            {
                tnVisuNodeDest._Attributes.AddAttribute(stUseTextListLocalization, accordingNewNodeSrc.Attributes.GetAttributeValue(stUseTextListLocalization));
                tnVisuNodeDest.LocalizationInfo = visuNodeSrc.LocalizationInfo;
            }

            if (accordingNewNodeSrc.Attributes.HasAttribute(stHierarchicalPropertiesDescription))
            {
                tnVisuNodeDest._Attributes.AddAttribute(stHierarchicalPropertiesDescription, accordingNewNodeSrc.Attributes.GetAttributeValue(stHierarchicalPropertiesDescription));
            }
        }

        private void RemoveOldTypeNodeElemMembers(ITypeNode tn, GenericVisualElem ve)
        {
            foreach (TypeNode tnChild in (IEnumerable)tn)
            {
                long crc = tnChild.CRCIdNumber;
                IVisualElemMember vem = ve.GetVisualElemMember(crc, string.Empty, false, null);
                if (vem != null)
                {
                    ve.VisualElemMemberList.Remove(vem);
                }
                if (tnChild.ChildCount > 0)
                {
                    RemoveOldTypeNodeElemMembers(tnChild, ve);
                }
            }
        }

        private object UpdateTypeNodeValue(ITypeNode tn, GenericVisualElem ve)
        {
            object oValue = null;
            IBasicTypeNode btn = tn as IBasicTypeNode;
            if (btn != null && btn.Value != null)
            {
                IBasicTypeNode2 btn2 = tn as IBasicTypeNode2;
                // The flags are compared for equality, so a reference node that carries any
                // additional flag takes its plain value.
                if (btn2 != null && btn2.Flags == BasicTypeNodeFlags.Reference)
                {
                    // Expression im Mapping-Source kann im Gegensatz zum Value-Attribut nicht für die Visu ausgewertert werden
                    // deshalb muss in diesem Fall der Ausdruck (Expression) verwendet werden
                    IConstantWithOptionalExpression rev = btn.Value as IConstantWithOptionalExpression;
                    if (rev != null)
                    {
                        oValue = rev.Expression;
                    }
                    else
                    {
                        oValue = btn.Value;
                    }
                }
                else
                {
                    oValue = btn.Value;
                }
            }

            // If a node is both basic and structured with a value, the structured value wins.
            IStructuredTypeNodeHasValue sn = tn as IStructuredTypeNodeHasValue;
            if (sn != null && sn.Value != null)
            {
                oValue = sn.Value;
            }

            // A member is written only for nodes that have a value. Nodes without a value leave
            // the element's member list untouched.
            if (oValue != null)
            {
                IVisualElemMember vem = ve.GetVisualElemMember(tn.CRCIdNumber, string.Empty, true, oValue);
                Debug.Assert(vem != null, "vemParamAssignment != null");
                vem.Value = oValue;

                // Only text editor controls are passed on to the element's text handling. This
                // keeps their text entries in step with the new value.
                if (tn.Attributes.HasAttribute(VisuParameterAttributes.Html5ControlEditorType)
                 && tn.Attributes.GetAttributeValue(VisuParameterAttributes.Html5ControlEditorType) == "EditorType.Text")
                {
                    ve.HandleTextChange(false, false, null, oValue, false, tn);
                }
            }

            return oValue;
        }

        private void UpdateChildrenStructuredTypeNode(ITypeNode tn, GenericVisualElem ve)
        {
            foreach (TypeNode tnChild in (IEnumerable)tn)
            {
                tnChild.UpdateCRCIdNumber();
                object oValue = UpdateTypeNodeValue(tnChild, ve);
                if (tnChild.ChildCount > 0 && oValue == null)
                {
                    // no value set and not a basic type: fb instance or structured variable -> iterate entire depth of type 
                    // node to update value
                    UpdateChildrenStructuredTypeNode(tnChild, ve);
                }
            }
        }
        #endregion

        public void UpdateReferencedVisualization(string stNewName)
        {
            _stVisu = stNewName;
        }

        private StructuredTypeNode FindTabNodeInVisNode(VisualizationNode visNode)
        {
            for (int i = 0; i < visNode.ChildCount; i++)
            {
                ITypeNode tnChild = visNode.GetChild(i);

                // The tab entry is recognised only by a structured child whose first child is a
                // basic node flagged Handled.
                if (tnChild is StructuredTypeNode && tnChild.ChildCount > 0)
                {
                    ITypeNode child = tnChild.GetChild(0);
                    if (child is BasicTypeNode && ((BasicTypeNode)child).HasFlag(BasicTypeNodeFlags.Handled))
                    {
                        return tnChild as StructuredTypeNode;
                    }
                }
            }

            return null; // no tab node found
        }


        #region IVisualizationNode3 Member

        public IVisualizationNode4 GetDuplicateWithRecentChildren(INT nProjectHandleContext, Guid gdAppContext)
        {
            VisualizationNode nodeClone = (VisualizationNode)this.Clone();
            StructuredTypeNode tn = FindTabNodeInVisNode(this);
            // The clone drops its children and keeps only the tab entry. Everything else is
            // rebuilt for the given context.
            nodeClone.RemoveAllChilds();
            if (tn != null)
            {
                nodeClone.AddChild(tn);
            }
            // Clearing the name makes SetReferencedVisualization see a change and rebuild the
            // children. This holds unless the referenced name is itself empty.
            nodeClone._stVisu = "";
            nodeClone.SetReferencedVisualization(this.ReferencedVisualization, nProjectHandleContext, gdAppContext, null, null, 0);

            return nodeClone;
        }
        #endregion

        #region IVisualizationnNode4 Member
        /// <summary>
        /// Considering <paramref name="accordingNewNode"/> as actual node type, the children of this instance are removed 
        /// and the children of <paramref name="accordingNewNode"/> are added.
        /// </summary>
        /// <param name="accordingNewNode">Node that references a visu with new children. This visu should be the visu on that the description should be computed. Not <c>null</c>.</param>
        internal void AssignChildrenForDescriptionTreeCreation(IVisualizationNode2 accordingNewNode)
        {
            Debug.Assert(accordingNewNode != null, "accordingNewNode != null");

            this._stVisu = accordingNewNode.ReferencedVisualization;

            this.RemoveAllChilds();
            foreach (TypeNode tnChild in (IEnumerable)accordingNewNode)
            {
                this.AddChild(tnChild);
                tnChild.UpdateCRCIdNumber();
            }
        }
        #endregion

        #region IVisualizationNode5 Member

        public void UpdateReferencedDeclaration(long cRCIdNumber, string stReplacedExpression, IVisualElem owningElem)
        {
            Debug.Assert(owningElem != null, "owningElem != null");

            TypeNode tnSrc = null;

            // Every child with the given id is renamed. If several match, the last one supplies
            // the new id for the member.
            foreach (TypeNode tn in m_alChildren)
            {
                if (tn.CRCIdNumber == cRCIdNumber)
                {
                    tn.Name = stReplacedExpression;
                    tnSrc = tn;
                    tn.UpdateCRCIdNumber();
                }
            }

            IVisualElem5 ve = owningElem as IVisualElem5;
            if (ve != null && tnSrc != null)
            {
                IVisualElemMemberList vmList = ve.MemberList;
                for (int i = 0; i < vmList.Count; i++)
                {
                    IVisualElemMember iv = vmList.GetVisualElemMember(i);
                    // The member is re-keyed under the new id of the renamed child. Its stored
                    // value is kept.
                    if (iv.Id == cRCIdNumber)
                    {
                        vmList.Remove(iv);
                        vmList.Add(new VisualElemMember(tnSrc.CRCIdNumber, null, iv.Value));
                    }
                }
            }

            // This node's own id is recomputed after the children changed. The element is
            // refreshed afterwards so the display picks up the new declaration.
            this.UpdateCRCIdNumber();
            owningElem.Update(VisualUpdateFlags.Visual);
            owningElem.UpdateChanges();
        }
        #endregion
    }
	#endregion
}
