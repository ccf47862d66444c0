/*
 * Models a tree of typed nodes, each holding a name, a type, an attribute set, localization ids
 * and two numeric ids, with subclasses for structured, array and pointer nodes plus small
 * enum-value holders. Nodes link downward through m_alChildren and upward through m_Parent, and
 * each attribute set is given the parent's attribute set through SetParent. A node's CRC id comes
 * from a ChecksumId attribute or from a hash of its dotted CompletePath, and a short id can be
 * derived from it. Renaming or adding a child recomputes these ids down the subtree. Clone and
 * deserialize paths rebuild the upward links in AfterClone and AfterDeserialize, and Merge pairs
 * the children of an older tree with this one's before merging the node itself.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Base of all node kinds; subclasses supply Accept, FlatCopy, MergeNode and Clone, and the
	/// shown Clone implementations call CloneIntoTypeNode and then AfterClone.
	/// </summary>
	[TypeGuid("{561DC3FA-56C0-4137-BBA0-0B51C64198B4}")]
	[StorageVersion("3.3.0.0")]
	public abstract class TypeNode : GenericObject2, ITypeNode, ITypeNode2, ITypeNode4, ITypeNode3, INodeWithDescription
	{
		/// <summary>
		/// Upward link; it carries no serialization attribute, so the parent's AfterClone and
		/// AfterDeserialize restore it.
		/// </summary>
		private TypeNode m_Parent;
		/// <summary>
		/// Visual element told about structural changes through Invalidate; pushed down to the
		/// children by SetOwner and AddChild.
		/// </summary>
		protected GenericVisualElem _owner;
		[DefaultSerialization("TypeNodeType")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		protected ITypeNodeType m_TypeNodeType = null;
        [DefaultSerialization("TypeNodeName")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		protected string m_stName;
		[DefaultSerialization("TypeNodeId")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		protected short _sId;
		[DefaultSerialization("TypeNodeIdLong")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		protected long _lId;
		[DefaultSerialization("LibraryId")]
		[StorageVersion("3.4.3.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		protected string _stLibraryId = null;
		[DefaultSerialization("ElementId")]
		[StorageVersion("3.5.14.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		protected string _stElementId = null;
		[DefaultSerialization("DisplayTextId")]
		[StorageVersion("3.4.3.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		protected string _stDisplayTextId = null;
		[DefaultSerialization("DescriptionTextID")]
		[StorageVersion("3.5.1.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		protected string _descriptionTextId = null;
		[DefaultSerialization("DescriptionUseParent")]
		[StorageVersion("3.5.1.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		protected bool _useParentDescription = false;
		/// <summary>
		/// True between BeforeUpdate and AfterUpdate, which turns UpdateCRCIdNumber into a no-op;
		/// AfterUpdate clears it and recomputes once.
		/// </summary>
		private bool _suppressUpdateCrC = false;
		public TypeNode ()
		{
		}
		/// <summary>
		/// Parent and name are stored before UpdateCRCIdNumber so the fallback hash covers the full
		/// dotted path; with null ids the short id keeps its default when the CRC step runs.
		/// </summary>
		public TypeNode ( TypeNode parent, ITypeNodeType typeNodeType, string stName, TypeNodeIDManager ids, LocalizationInfo localizationInfo )
		{
			m_Parent = parent;
			m_TypeNodeType = typeNodeType;
			m_stName = stName;
			if ( ids != null )
				_sId = ids.GetNextFreeID ( parent );
			UpdateCRCIdNumber();
			if ( m_Parent != null )
			{
				// Chains this node's attribute set to the parent's; the same link is rebuilt for
				// children in AfterClone and AfterDeserialize.
				m_Attributes.SetParent ( m_Parent._Attributes );
			}
			this.LocalizationInfo = localizationInfo;
		}

		/// <summary>
		/// Sets the owner on this node and recursively on every descendant, so the whole subtree
		/// reports to the same visual element.
		/// </summary>
		internal void SetOwner(GenericVisualElem genericVisualElem)
		{
            _owner = genericVisualElem;
            foreach (TypeNode child in m_alChildren)
            {
                child.SetOwner(_owner);
            }
        }
		
		/// <summary>
		/// Walks from parent up to the root and returns true at the first node whose attributes
		/// contain stAttribute; a null start yields false.
		/// </summary>
		protected bool HasAttributeRecursive ( ITypeNode parent, string stAttribute )
		{
			for ( ITypeNode tn = parent; tn != null; tn = tn.Parent )
				if ( tn.Attributes.HasAttribute ( stAttribute ) )
					return true;
			return false;
		}
		public string CompletePath
		{
			get
			{
				// Nodes flagged NoComplexPath use only their own name, and UpdateCRCIdNumber skips
				// them entirely.
				if (this is BasicTypeNode && ((BasicTypeNode)this).HasFlag(BasicTypeNodeFlags.NoComplexPath))
					return m_stName;
				string stResult = m_stName;
				// Prefixes each ancestor name with a dot, e.g. root Motor, child Drive, leaf Speed
				// gives Motor.Drive.Speed; ancestors' own NoComplexPath flags are not consulted.
				for ( ITypeNode tn = m_Parent; tn != null; tn = tn.Parent )
					stResult = tn.Name + "." + stResult;
				return stResult;
			}
		}
		public ITypeNode GetChild ( int iPos )
		{
			return this [ iPos ];
		}
		public int ChildCount
		{
			get { return m_alChildren.Count; }
		}
		/// <summary>
		/// Holds only TypeNode instances; the indexer and every loop over it cast each element to
		/// TypeNode.
		/// </summary>
		[DefaultSerialization("TypeNodeChildren")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		protected ArrayList m_alChildren = new ArrayList ();
		public TypeNode this [ int ind ]
		{
			get {
				// The ArrayList indexer throws ArgumentOutOfRangeException for an index outside
				// 0..ChildCount-1.
				return ( TypeNode )m_alChildren [ ind ];
			}
		}

        /// <summary>
        /// A parent can pin a child's checksum with an attribute named ChecksumIdChild plus the
        /// child's name, e.g. ChecksumIdChildSpeed for child Speed; its value is copied into the
        /// child's ChecksumId attribute when the child's attributes are a TypeNodeAttributes2, and
        /// then the child's ids are recomputed.
        /// </summary>
        void HandleChildChecksumIds(TypeNode child)
        {
            // Propagate ChecksumId from Attribute TypeNode
            if (Attributes.HasAttribute("ChecksumIdChild" + child.Name))
            {
                TypeNodeAttributes2 attIds = child.Attributes as TypeNodeAttributes2;
                string s = Attributes.GetAttributeValue("ChecksumIdChild" + child.Name);
                if (attIds != null)
                {
                    attIds.AddAttribute("ChecksumId", s, false);
                }

                // Runs even when the copy was skipped; the child then falls back to its own
                // ChecksumId or its path hash.
                child.UpdateCRCIdNumber();
            }
        }

		/// <summary>
		/// Parent is set before HandleChildChecksumIds so any recomputed path hash includes this
		/// node's path; the child is appended last and the owner is invalidated after that.
		/// </summary>
		public virtual void AddChild ( TypeNode child )
		{
			child.Parent = this;
            child.SetOwner(_owner);
            HandleChildChecksumIds(child);
			m_alChildren.Add ( child );
			Invalidate();
        }
		/// <summary>
		/// Tells the owning visual element that its description tree is stale; does nothing while
		/// no owner is set.
		/// </summary>
		protected void Invalidate ()
		{
			if ( _owner != null )
				_owner.InvalidateDescriptionTree ();
		}
		protected void RemoveChild ( int iNumber )
		{
			// Rejects indexes outside 0..ChildCount-1 with an IndexOutOfRangeException naming the
			// index.
			if ( iNumber < 0 || iNumber >= ChildCount )
				throw new IndexOutOfRangeException ( string.Format ( "Can't remove Treechild with index {0}", iNumber ) );
			m_alChildren.RemoveAt ( iNumber );
			Invalidate ();
		}
		/// <summary>
		/// Attribute set chained to the parent's through SetParent; CloneIntoTypeNode and FlatCopy
		/// replace it with a copy.
		/// </summary>
		[DefaultSerialization("TypeNodeAttributes")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		protected TypeNodeAttributes m_Attributes = new TypeNodeAttributes2 ();
		internal TypeNodeAttributes _Attributes
		{
			get { return m_Attributes; }
		}
		/// <summary>
		/// Drops all children without touching their Parent links, then invalidates the owner.
		/// </summary>
		public virtual void RemoveAllChilds ()
		{
			m_alChildren.Clear ();
			Invalidate ();
		}
		/// <summary>
		/// Relinks the direct children to this node and to its attribute set, because cloned
		/// children arrive without the upward link.
		/// </summary>
		public override void AfterClone()
		{
			base.AfterClone();
			// Set TreeNodeAttributes Parent and TypeNode Parent
			foreach ( TypeNode tn in m_alChildren )
			{
				tn._Attributes.SetParent ( m_Attributes );
				tn.m_Parent = this;
			}
		}
		
		/// <summary>
		/// Same relinking as AfterClone, needed because m_Parent is not serialized.
		/// </summary>
		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			// Set TreeNodeAttributes Parent and TypeNode Parent
			foreach ( TypeNode tn in m_alChildren )
			{
				tn._Attributes.SetParent ( m_Attributes );
				tn.m_Parent = this;
			}
		}
		/// <summary>
		/// Order matters: the hook runs first, then matching children merge recursively, then the
		/// node itself, so MergeNode sees children that are already merged.
		/// </summary>
		internal void Merge(TypeNode tnOld)
		{
			OnBeforeMerge(tnOld);
			MergeChildren(tnOld);
			MergeNode(tnOld);
        }
		protected abstract void MergeNode(TypeNode tnOld);
		public abstract void Accept(ITypeNodeVisitor vis);
		public abstract ITypeNode FlatCopy
		{
			get;
		}
		/// <summary>
		/// Each new child is paired with the old child returned by
		/// Utilities.FindEquivalentTypeNodeByNameAndType; new children without a match keep their
		/// state, and old children without a match are ignored.
		/// </summary>
		protected void MergeChildren(TypeNode tnOld)
		{
			foreach ( TypeNode tnNew in m_alChildren )
			{
				TypeNode tnBest = Utilities.FindEquivalentTypeNodeByNameAndType( tnOld.m_alChildren, tnNew );
				if ( tnBest != null )
					tnNew.Merge( tnBest );
            }
		}
		protected virtual void OnBeforeMerge(TypeNode tnOld)
		{
		}
		/// <summary>
		/// Copies children, type, name, attributes, ids and localization into tn; Parent, owner and
		/// the suppress flag are not copied, so callers follow with AfterClone to relink the
		/// children.
		/// </summary>
		protected virtual void CloneIntoTypeNode(TypeNode tn)
		{
			tn.m_alChildren = new ArrayList ( m_alChildren.Count );
			foreach ( TypeNode tnChild in m_alChildren )
			{
				tn.m_alChildren.Add ( CloneHelper.CloneTypeNode ( tnChild ) );
			}
			tn.m_TypeNodeType = CloneHelper.CloneTypeNodeType ( m_TypeNodeType );
			tn.m_stName = m_stName;
			tn.m_Attributes = CloneHelper.CloneTypeNodeAttributes ( m_Attributes );
			tn._sId = _sId;
			tn._sIdUnique = _sIdUnique;
			tn._lId = _lId;
			tn.LocalizationInfo = this.LocalizationInfo;
		}
        #region ITypeNode Member

        public ITypeNode Parent
        {
            get
            {
                return m_Parent;
            }
			set
			{
				// An ITypeNode that is not a TypeNode is stored as null.
				m_Parent = value as TypeNode;
			}
		}
        public string Name
        {
            get
            {
                return m_stName;
            }
            set
            {
                // Renaming changes CompletePath, so the CRC ids of this node and all its
                // descendants are recomputed unless suppressed.
                m_stName = value;
                UpdateCRCIdNumber();
            }
        }

		public ITypeNodeType Type
		{
			get
			{
				return m_TypeNodeType;
			}
			set
			{
				m_TypeNodeType = value;
			}
		}

        public ITypeNodeAttributes Attributes
        {
            get { return m_Attributes; }
        }

		/// <summary>
		/// Recursively compares runtime type and name level by level up to the roots, e.g. A.B
		/// against C.B fails when parents A and C are compared; paths of different depth fail once
		/// only one side reaches a null parent. A null tnOther throws.
		/// </summary>
		public bool PathEquals( ITypeNode tnOther )
		{
			if ( !(this.GetType().Equals ( tnOther.GetType())))
				return false;
			if ( this.Name != tnOther.Name )
				return false;
			if ( Parent == null && tnOther.Parent == null )
				return true;
			if ( (Parent == null && tnOther.Parent != null )  || ( Parent != null && tnOther.Parent == null ))
				return false;
			if ( Parent.PathEquals ( tnOther.Parent ) )
				return true;
			return false;
		}

        #endregion
		/// <summary>
		/// -1 means no unique id; any value of zero or more overrides _sId in IdNumber.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		protected short _sIdUnique = -1;
		/// <summary>
		/// The setter writes only _sId, so while IdNumberUnique is non-negative a set has no
		/// visible effect on the getter.
		/// </summary>
		public short IdNumber
		{
			get {
				if ( IdNumberUnique >= 0 )
					return IdNumberUnique;
				return _sId; }
			set { _sId = value; }
		}
		public short IdNumberUnique
		{
			get { return _sIdUnique; }
			set { _sIdUnique = value; }
		}
		public long CRCIdNumber
		{
			get { return _lId; }
		}

		/// <summary>
		/// Priority: a ChecksumId attribute, parsed as hex when it starts with 0x (0x1A gives 26)
		/// or else as decimal; without the attribute, or on any parse exception, the hash of
		/// CompletePath is used. Recurses into all children.
		/// </summary>
		public void UpdateCRCIdNumber()
		{
			if (_suppressUpdateCrC)
				return;
			if (this is BasicTypeNode && ((BasicTypeNode)this).HasFlag(BasicTypeNodeFlags.NoComplexPath))
				return;

			// Prio 1: CrcId
			if (this.Attributes.HasAttribute("ChecksumId"))
			{
				try
				{
					string id = this.Attributes.GetAttributeValue("ChecksumId");
					if (id.StartsWith("0x"))
					{
						_lId = long.Parse(id.Substring(2), System.Globalization.NumberStyles.HexNumber);
					}
					else
					{
						_lId = long.Parse(id);
					}
				}
				catch
				{
					// A malformed ChecksumId such as 12abc silently falls back to the path hash.
					_lId = Utilities.CalculateCrc32(CompletePath); 
				}
			}
			else
				_lId = Utilities.CalculateCrc32(CompletePath); 
			// Derives a short id in the range 0x800..0xFFF: e.g. _lId 0x12345678 keeps the low 16
			// bits 0x5678, masking gives 0x678, and setting 0x800 gives 0xE78.
			if (_sId == TypeTreeGenerator.INVALID_ID)
			{
				_sId = (short)_lId;
				_sId &= 0x0FFF;
				_sId |= 0x800;
			}
			// Children recompute after this node; their path hash depends on the ancestor names,
			// not on this node's new id.
			foreach ( TypeNode tn in m_alChildren )
				tn.UpdateCRCIdNumber ();
		}



		#region IEnumerable Member

        public IEnumerator GetEnumerator()
        {
            return new TreeEnumerator(m_alChildren);
        }

        #endregion

        #region TreeEnumerator
        /// <summary>
        /// Minimal enumerator over the live child list, with no snapshot and no modification check,
        /// so changes made during iteration are seen directly; Current before MoveNext or after the
        /// end throws from the ArrayList indexer.
        /// </summary>
        class TreeEnumerator : IEnumerator
        {
            int m_iIndex;
            ArrayList m_al;
            public TreeEnumerator(ArrayList al)
            {
                m_al = al;
                m_iIndex = -1;
            }

            #region IEnumerator Member

            public void Reset()
            {
                m_iIndex = -1;
            }

            public object Current
            {
                get
                {
                    return m_al[m_iIndex];
                }
            }

            public bool MoveNext()
            {
                m_iIndex++;
                return (m_iIndex < m_al.Count);
            }

            #endregion
        }
        #endregion
		#region ITypeNode2 Member
		public string LibraryId
		{
			get { return _stLibraryId; }
		}

		public string DisplayTextId
		{
			get { return _stDisplayTextId; }
		}
		#endregion
		public bool IsLocalizable
		{
			// Needs a display text id plus at least one of library id or element id.
			get { return ((_stLibraryId != null || _stElementId != null) && _stDisplayTextId != null); }
		}
		/// <summary>
		/// Unlike UpdateCRCIdNumber, ignores ChecksumId attributes, the NoComplexPath flag and the
		/// suppress flag, and leaves _sId unchanged; a null prefix throws before anything changes.
		/// </summary>
		public void UpdateCRCIdNumberWithPrefix(string stPrefix)
		{
			if (stPrefix == null)
				throw new ArgumentNullException("stPrefix");
			_lId = Utilities.CalculateCrc32(stPrefix + CompletePath);
			// Update child IDs
			foreach (TypeNode tn in m_alChildren)
				tn.UpdateCRCIdNumberWithPrefix(stPrefix);
		}
		#region ITypeNode4 Member

		public string DescriptionTextId
		{
			get { return _descriptionTextId; }
		}

		public virtual bool UseParentDescription
		{
			get
			{
				// A node without its own description id under an array, pointer or dynamic array
				// parent inherits the parent's description; in all other cases the stored flag
				// decides.
				if (string.IsNullOrEmpty(_descriptionTextId) && this.Parent != null)
				{
					if (this.Parent is IArrayTypeNode ||
						this.Parent is IPointerTypeNode ||
						this.Parent is IDynamicArrayNode)
                    {
						return true;
                    }
                }
				return _useParentDescription;
			}
		}

		#endregion
		public LocalizationInfo LocalizationInfo
		{
			// Builds a new LocalizationInfo from the five fields on each read; to change the
			// fields, assign a whole object to the setter.
			get { return new LocalizationInfo(this._stLibraryId, this._stDisplayTextId, this._descriptionTextId, this._useParentDescription, _stElementId); }
			set 
			{
				if (value != null)
				{
					_stLibraryId = value.LibraryId;
					_stDisplayTextId = value.DisplayTextId;
					_descriptionTextId = value.DescriptionTextId;
					_useParentDescription = value.UseParentDescription;
					_stElementId = value.ElementId;
				}
				else
				{
					_stLibraryId = null;
					_stDisplayTextId = null;
					_descriptionTextId = null;
					_useParentDescription = false;
					_stElementId = null;
				}
			}
		}
		public string ElementId
		{
			get { return _stElementId; }
		}

		/// <summary>
		/// Pair with AfterUpdate around a batch of edits, for example several renames, so ids are
		/// computed once at the end instead of after each edit.
		/// </summary>
		internal void BeforeUpdate()
		{
			_suppressUpdateCrC = true;
		}

		internal void AfterUpdate()
		{
			_suppressUpdateCrC = false; 
			UpdateCRCIdNumber();
		}
	}
	/// <summary>
	/// Composite node with an animation flag and an untyped Value; after cloning or loading it
	/// passes its children to Utilities.CheckForDynamicArray.
	/// </summary>
	[TypeGuid("{503C5B2E-E80E-4ee7-AE00-C5B93A62B1AA}")]
	[StorageVersion("3.3.0.0")]
	[System.Diagnostics.DebuggerDisplay("StructuredTypeNode: Childcount {ChildCount}, Type {Type.Name}")]
	public class StructuredTypeNode : TypeNode, IStructuredTypeNode, IStructuredTypeNodeHasValue2, IStructuredTypeNodeHasValue
	{
		[DefaultSerialization("StructuredTypeNodeIsAnimation")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		private bool m_bAnimationFb;
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		private object _Value;
		public StructuredTypeNode ()
		{
		}
		public StructuredTypeNode ( TypeNode parent, string stName, bool bAnim, ITypeNodeType type, TypeNodeIDManager ids, LocalizationInfo localizationInfo )
		: base ( parent, type, stName, ids, localizationInfo )
		{
			m_bAnimationFb = bAnim;
		}
		public override void AfterClone()
		{
			base.AfterClone();
			CheckForDynamicArray();
		}
		
		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			CheckForDynamicArray();
		}
		
		private void CheckForDynamicArray()
		{
			// Copies the children into a typed array for Utilities.CheckForDynamicArray; it runs
			// after the base relinking, so the children already point to this node.
			TypeNode[] childs = new TypeNode[m_alChildren.Count];
			for (int i = 0; i < m_alChildren.Count; i++)
				childs[i] = (TypeNode)m_alChildren[i];
			Utilities.CheckForDynamicArray ( childs );		
		}

		public bool IsAnimationFb
		{
			get
			{
				return m_bAnimationFb;
			}
		}
		
		public override void Accept ( ITypeNodeVisitor vis )
		{
			vis.visit ( this );
		}

        public override ITypeNode FlatCopy
		{
			get
			{
				// Built without children and with null parent and ids, so the constructor hashes
				// the bare name with a fresh attribute set; ids and attributes are copied
				// afterwards and the CRC is not recomputed.
				StructuredTypeNode stn = new StructuredTypeNode(null, m_stName, this.m_bAnimationFb, m_TypeNodeType, null, this.LocalizationInfo);
				stn._sId = this._sId;
				stn._sIdUnique = this._sIdUnique;
				stn.m_Attributes = m_Attributes.DeepCopy;
				return stn;
			}
		}

		/// <summary>
		/// Unlike the array and pointer clones, this also copies the Parent link, after AfterClone
		/// has relinked the children.
		/// </summary>
		public override object Clone()
		{
			StructuredTypeNode stn = new StructuredTypeNode();
			CloneIntoTypeNode(stn);
			stn.m_bAnimationFb = m_bAnimationFb;
			stn.AfterClone();
			stn.Parent = this.Parent;
			return stn;
		}

		protected override void MergeNode(TypeNode tnOld)
		{
			// NOP
		}

		public override string ToString()
		{
			string result = base.ToString();

			// Display text priority: the localized DisplayValueId when a library id exists (an
			// empty id gives an empty string), else the raw DisplayValue attribute, else an empty
			// string.
			if (Attributes.HasAttribute("DisplayValueId")
				&& this._stLibraryId != null)
			{
				string id = Attributes.GetAttributeValue("DisplayValueId");

				if (string.IsNullOrEmpty(id))
					return string.Empty;

				return LocalizedProperties.Singleton.GetLocalizedName(_stLibraryId, id);
			}
			else if (Attributes.HasAttribute("DisplayValue"))
			{
				return Attributes.GetAttributeValue("DisplayValue");
			}
			else
				return string.Empty;
		}

		public object Value
		{
			get
			{
				return _Value;
			}
			set
			{
				_Value = value;
			}
		}
	}
	/// <summary>
	/// Array node that stores lower and upper bounds; both FlatCopy and Clone copy them.
	/// </summary>
	[TypeGuid("{B39AD3ED-6BF4-4180-84F6-6072998A3DC1}")]
	[StorageVersion("3.3.0.0")]
	public class ArrayTypeNode : TypeNode, IArrayTypeNode
	{
		[DefaultSerialization("ArrayTypeNodeLowerBound")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		private int m_iLowerBound;
		[DefaultSerialization("ArrayTypeNodeUpperBound")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		private int m_iUpperBound;
		public int UpperBound
		{
			get { return m_iUpperBound; }
			set { m_iUpperBound = value; }
		}
		public int LowerBound
		{
			get { return m_iLowerBound; }
			set { m_iLowerBound = value; }
		}
		public ArrayTypeNode ()
		{
		}
		public ArrayTypeNode ( TypeNode parent, string stName, ITypeNodeType type, TypeNodeIDManager ids, LocalizationInfo localizationInfo )
		: base ( parent, type, stName, ids, localizationInfo )
		{
		}

		public override void Accept ( ITypeNodeVisitor vis )
		{
			vis.visit ( this );
		}
        public override ITypeNode FlatCopy
		{
			get
			{
				ArrayTypeNode atn = new ArrayTypeNode(null, m_stName, this.m_TypeNodeType, null, this.LocalizationInfo);
				atn._sId = this._sId;
				atn._sIdUnique = this._sIdUnique;
				atn.m_iLowerBound = this.m_iLowerBound;
				atn.m_iUpperBound = this.m_iUpperBound;
				atn.m_Attributes = m_Attributes.DeepCopy;
				return atn;
			}
		}

		public override object Clone()
		{
			ArrayTypeNode atn = new ArrayTypeNode();
			CloneIntoTypeNode(atn);
			atn.m_iLowerBound = this.m_iLowerBound;
			atn.m_iUpperBound = this.m_iUpperBound;
			atn.AfterClone();
			return atn;
		}

		protected override void MergeNode(TypeNode tnOld)
		{
			// NOP
		}
	}
	[TypeGuid("{AA028B23-5C08-40cd-8A4C-A7D7EC07C07D}")]
	[StorageVersion("3.3.0.0")]
	public class PointerTypeNode : TypeNode, IPointerTypeNode
	{
		[DefaultSerialization("PointerTypeNodeIsAnimation")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		private bool m_bAnimPointer;
		[DefaultSerialization("PointerTypeNodeAssignValue")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		private string m_stAssignValue;
		public PointerTypeNode ()
		{
		}
		public PointerTypeNode ( TypeNode parent, string stName, ITypeNodeType type, bool bAnimPointer, TypeNodeIDManager ids, LocalizationInfo localizationInfo )
		: base ( parent, type, stName, ids, localizationInfo )
		{
			m_bAnimPointer = bAnimPointer;
		}
		public bool IsPointerToAnimation
		{
			get
			{
				return m_bAnimPointer;
			}
		}
		#region IStructuredTypeNodeHasValue Member

		public object Value
		{
			get
			{
				return m_stAssignValue;
			}
			// Stores the value's string form, so reads return a string; a null value throws
			// NullReferenceException.
			set
			{
				m_stAssignValue = value.ToString ( );
			}
		}

		#endregion
		public override void Accept ( ITypeNodeVisitor vis )
		{
			vis.visit ( this );
		}
        public override ITypeNode FlatCopy
		{
			get
			{
				PointerTypeNode ptn = new PointerTypeNode(null, m_stName, this.m_TypeNodeType, this.m_bAnimPointer, null, this.LocalizationInfo);
				ptn._sId = this._sId;
				ptn._sIdUnique = this._sIdUnique;
				ptn.m_Attributes = m_Attributes.DeepCopy;
				return ptn;
			}
		}

		public override object Clone()
		{
			PointerTypeNode ptn = new PointerTypeNode();
			CloneIntoTypeNode(ptn);
			ptn.m_bAnimPointer = m_bAnimPointer;
			ptn.m_stAssignValue = this.m_stAssignValue;
			ptn.AfterClone();
			return ptn;
		}

		protected override void MergeNode(TypeNode tnOld)
		{
			// NOP
		}
	}

	/// <summary>
	/// Immutable enum member; a null value name becomes an empty string, and DisplayName stays null
	/// unless the four-argument constructor is used.
	/// </summary>
	class EnumValue : IEnumValue3
	{
		internal EnumValue(string stValueName, string stDisplayTextId, string stVisibilityAttributeValue)
		{
			if (stValueName == null)
				stValueName = string.Empty;
			this.ValueName = stValueName;
			this.DisplayTextId = stDisplayTextId;
			this.VisibilityAttributeValue = stVisibilityAttributeValue;
		}

		internal EnumValue(string stValueName, string stDisplayName, string stDisplayTextId, string stVisibilityAttributeValue)
			: this(stValueName, stDisplayTextId, stVisibilityAttributeValue)
		{
			this.DisplayName = stDisplayName;
		}

		public string ValueName { get; }

		public string DisplayTextId { get; }

		public string VisibilityAttributeValue { get; }

		public string DisplayName { get; }
	}

	/// <summary>
	/// Holds enum members in an array, in the order the collection enumerates them; EnumValues
	/// returns that same array, not a copy.
	/// </summary>
	class EnumValueInformation : IEnumValueInformation2, ICloneable
	{
		string _stLibId;
		IEnumValue[] _values;
		string _stDynamicEnumMemberVisibilityCheckerTypeGuid;
		public EnumValueInformation(ICollection<EnumValue> values, string stLibId, string stDynamicEnumMemberVisibilityCheckerTypeGuid)
		{
			_stLibId = stLibId;
			_values = new IEnumValue[values.Count];
			_stDynamicEnumMemberVisibilityCheckerTypeGuid = stDynamicEnumMemberVisibilityCheckerTypeGuid;
			int c = 0;
			foreach (EnumValue pair in values)
			{
				_values[c] = pair;
				c++;
			}
		}
		public string LibraryId
		{
			get { return _stLibId; }
		}

		public IEnumValue[] EnumValues
		{
			get { return _values; 
				
				}
		}

		public string DynamicEnumMemberVisibilityCheckerTypeGuid
		{
			get { return _stDynamicEnumMemberVisibilityCheckerTypeGuid; }
		}

		/// <summary>
		/// Creates a new holder over the same EnumValue instances; the members are shared, and
		/// EnumValue exposes only getters.
		/// </summary>
		public object Clone()
		{
			List < EnumValue> evs = new List<EnumValue>();
			foreach (EnumValue ev in _values)
			{
				evs.Add(ev);
			}
			return
				new EnumValueInformation(evs, _stLibId, _stDynamicEnumMemberVisibilityCheckerTypeGuid);
		}
	}

}
