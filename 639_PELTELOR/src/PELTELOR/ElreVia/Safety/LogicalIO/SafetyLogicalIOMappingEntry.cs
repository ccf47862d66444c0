using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
	/// <summary>
	/// One row of the mapping grid: variable, channel, type, unit, comments and bit position. Root
	/// rows hold per-bit rows as children.
	/// </summary>
	public class SafetyLogicalIOMappingEntry : GenericObject2, ISafetyLogicalIOMappingEntry3
	{
    
		#region fields
		/// <summary>
		/// -1 until an Id is assigned.
		/// </summary>
		private long _lId = -1;
		private string _stVariable = String.Empty;
		private string _stChannel = String.Empty;
		private string _stType = String.Empty;
		private string _stUnit = String.Empty;
		private string _stDescription = String.Empty;
		private string _stUserComment = String.Empty;

		private int _nBitOffsetSub = 0;
		private int _nBitLengthSub = 0;
		private int _nBitOffsetBase = 0;
		private int _nBitLengthBase = 0;
		private int _nLevelInHierarchy = 0;
		private List<ISafetyLogicalIOMappingEntry> _children = new List<ISafetyLogicalIOMappingEntry>();

		private bool _bIsInput = false;
		private bool _bSigned = false;
		private bool _bIsRootEntry = false;

		private string _stCurrentLanguage = null;
		private Dictionary<string,Dictionary<string, string>> _dictLanguages = null;

		private bool _bOutCommented = false;


		
		#endregion

		#region ctor

		/// <summary>Initializes a new instance of the <see cref="SafetyLogicalIOMappingEntry"/> class.</summary>
		public SafetyLogicalIOMappingEntry()
		{
		}


		#endregion
		#region public methods

		#region override

		
		/// <summary>Clone this instance.</summary>
		/// <returns>the cloned object.</returns>
		public override object Clone()
		{
			SafetyLogicalIOMappingEntry clone =  new SafetyLogicalIOMappingEntry();
			clone._lId = _lId;
			clone._stVariable = _stVariable;
			clone._stChannel = _stChannel;
			clone._stType = _stType;
			clone._stUnit = _stUnit;
			clone._stDescription = _stDescription;
			clone._stUserComment = _stUserComment;
			
			clone._nBitOffsetSub = _nBitOffsetSub;
			clone._nBitLengthSub = _nBitLengthSub;
			clone._nBitOffsetBase = _nBitOffsetBase;
			clone._nBitLengthBase = _nBitLengthBase;
			clone._nLevelInHierarchy = _nLevelInHierarchy;
			clone._bIsInput = _bIsInput;
			clone._bSigned = _bSigned;
			clone._bIsRootEntry = _bIsRootEntry;
			// The deep copy built here is discarded by the assignment below. The clone ends up
			// sharing the source's children list.
			clone._children = new List<ISafetyLogicalIOMappingEntry>();
			foreach (SafetyLogicalIOMappingEntry entry in _children)
			{
				clone._children.Add((ISafetyLogicalIOMappingEntry)entry.Clone());
			}

			clone._stCurrentLanguage = _stCurrentLanguage;
			// The language table is shared with the source, not copied.
			clone._dictLanguages = _dictLanguages;

			clone._bOutCommented = _bOutCommented;
			
			clone._children = _children;
		
			return clone;
		}
		#endregion

		#region ISafetyLogicalIOMappingEntry3 Members

		
		/// <summary>Gets or sets the id.</summary>
		/// <value>The id.</value>
		public long Id
		{
			get
			{
				return _lId;
			}
			set
			{
				_lId = value;
			}
		}

		/// <summary>Gets or sets if row is out commented</summary>
		/// <value>_bOutCommented</value>
		public bool OutCommented
		{
			get
			{
				return _bOutCommented;
			}
			set
			{
				_bOutCommented = value;
			}
		}


		/// <summary>Returns the columns of the formular in the right order</summary>
		/// <returns>string array with the column entries.</returns>
		/// <remarks><list type="number" >
		/// <item>
		/// <description>Mapping Variable</description>
		/// </item>
		/// <item>
		/// <description>Channel</description>
		/// </item>
		/// <item>
		/// <description>Type</description>
		/// </item>
		/// <item>
		/// <description>Unit</description>
		/// </item>
		/// <item>
		/// <description>User comment</description>
		/// </item>
		/// <item>
		/// <description>Description</description>
		/// </item>
		/// </list></remarks>
		public string[] GetColumnContents()
		{   
			// The order must match the grid columns: variable, channel, type, unit, user comment,
			// description.
			return new string[] { _stVariable, 
				_stChannel,  
				_stType,  
				_stUnit,
				_stUserComment,
				_stDescription};

		}

		
		#endregion

		#region ISafetyLogicalIOMappingEntry Members

		/// <summary>Gets or sets a value indicating whether this instance is input or output.</summary>
		/// <value><c>true</c> if this instance is input; otherwise, <c>false</c>.</value>
		public bool IsInput
		{
			get
			{
				return _bIsInput;
			}
			set
			{
				_bIsInput = value;
			}
		}

		public bool Signed
		{
			get
			{
				return _bSigned;
			}
			set
			{
				_bSigned = value;
			}
		}

		/// <summary>Gets or sets the mapping variable.</summary>
		/// <value>The variable.</value>
		public string MappingVariable
		{
			get
			{
				return _stVariable;
			}
			set
			{
				_stVariable = value;
			}
		}

		/// <summary>Gets or sets the mapping channel.</summary>
		/// <value>The channel.</value>
		public string MappingChannel
		{
			get
			{
				return _stChannel;
			}
			set
			{
				_stChannel = value;
			}
		}
		/// <summary>Gets the mapping type.</summary>
		/// <value>The type.</value>
		public string MappingType
		{
			get
			{
				return _stType;
			}
			set
			{
				_stType = value;
			}
		}
		/// <summary>Gets the mapping unit.</summary>
		/// <value>The unit.</value>
		public string MappingUnit
		{
			get
			{
				return _stUnit;
			}
			set
			{
				_stUnit = value;
			}
				
		}
		/// <summary>Gets the mapping comment.</summary>
		/// <value>The comment.</value>
		public string MappingComment
		{
			get
			{
				// Reads go through the language lookup for the current language. Writes store the
				// raw text, so the getter may not return what was set.
				return IOHelpers.GetLanguageString(_stDescription, CurrentLanguage, Languages);
			}
			set
			{
				_stDescription = value;
			}
		}
		/// <summary>Gets the mapping user comment.</summary>
		/// <value>The comment.</value>
		public string MappingUserComment
		{
			get
			{
				return _stUserComment;
			}
			set
			{
				_stUserComment = value;
			}
		}
		
		/// <summary>Adds the child.</summary>
		/// <param name="child">The child.</param>
		public void AddChild(ISafetyLogicalIOMappingEntry child)
		{
			_children.Add(child);
		}

		/// <summary>Gets the children.</summary>
		/// <value>The children.</value>
		public List<ISafetyLogicalIOMappingEntry> Children
		{
			get
			{
				return _children;
			}
		}
		public bool IsRootEntry
		{
			get
			{
				return _bIsRootEntry;
			}
			set
			{
				_bIsRootEntry = value;
			}
		}
		/// <summary>Gets the sub-bit level offset.</summary>
		/// <value>The offset.</value>
		public int BitOffsetSub
		{
			get
			{
				return _nBitOffsetSub;
			}
			set
			{
				_nBitOffsetSub = value;
			}
		}

		/// <summary>Gets the base level offset.</summary>
		/// <value>The offset.</value>
		public int BitOffsetBase
		{
			get
			{
				return _nBitOffsetBase;
			}
			set
			{
				_nBitOffsetBase = value;
			}
		}
		/// <summary>Gets the sub-bit level base.</summary>
		/// <value>The base.</value>
		public int BitLengthSub
		{
			get
			{
				return _nBitLengthSub;
			}
			set
			{
				_nBitLengthSub = value;
			}
		}
		/// <summary>Gets the base-level base.</summary>
		/// <value>The base.</value>
		public int BitLengthBase
		{
			get
			{
				return _nBitLengthBase;
			}
			set
			{
				_nBitLengthBase = value;
			}
		}
		/// <summary>Gets the level in hierarchy.</summary>
		/// <value>The level in hierarchy.</value>
		public int LevelInHierarchy
		{
			get
			{
				return _nLevelInHierarchy;
			}
			set
			{
				_nLevelInHierarchy = value;
			}
		}
		public string CurrentLanguage
		{
			get
			{
				return _stCurrentLanguage;
			}
			set
			{
				_stCurrentLanguage = value;
			}
		}

		public Dictionary<string, Dictionary<string, string>> Languages
		{
			get{ return _dictLanguages; }
			set { _dictLanguages = value; }
		}
		#endregion

		#endregion

	}
}
